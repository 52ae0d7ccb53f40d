/*
 * Draws a localized "Paused" caption over a darkened screen while SystemGUI is in the "pause"
 * mode.
 */
using UnityEngine;

public class Pause : SystemGUIModule
{
	[Localizable]
	public const string kPauseKey = "Paused";
	
	public override string[] ActiveModes
	{
		get
		{
			return new string[]{"pause"};
		}
	}
	public override void DrawGUI()
	{
		GUIBlackout();
		
		GUISkin gskin = SystemGUI.GetGUISkin();	
		GUI.Label(new Rect(410,290,200,50), LocalText.Get (kPauseKey), gskin.GetStyle("InGame_Text_32"));		
	}
}

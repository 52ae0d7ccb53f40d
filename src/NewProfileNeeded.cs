/*
 * Shows a modal notice for the "newprofileneeded" SystemGUI mode: a darkened screen, an empty
 * background panel, a localized message and an OK button that plays a click and pops the SystemGUI
 * state.
 */
using UnityEngine;

public class NewProfileNeeded : SystemGUIModule
{
	[Localizable]
	public const string kLockoutMessage = "A new profile is needed to start a new game.";
	[Localizable]
	public const string kOkKey = "ok";
	
	public override string[] ActiveModes
	{
		get
		{
			return new string[]{"newprofileneeded"};
		}
	}
	public override void DrawGUI()
	{
		GUIBlackout();
		GUISkin gskin = SystemGUI.GetGUISkin();
		
		GUILayout.BeginArea(SystemGUI.CenteredRectFromSize(new Vector2(gskin.GetStyle("Quit_Background").fixedWidth, gskin.GetStyle("Quit_Background").fixedHeight)),gskin.GetStyle("Quit_Background"));
			GUILayout.BeginVertical(gskin.GetStyle("Quit_Background"));
			GUILayout.EndVertical();
		GUILayout.EndArea();
		
		GUI.Label(new Rect(310,360, 410,50), LocalText.Get(kLockoutMessage), gskin.GetStyle("InGame_Text_24"));
		
		GUI.Label(new Rect(430,450, 170, 45), LocalText.Get (kOkKey), gskin.GetStyle("InGame_Text_24"));
		// The textless button covers the OK label, which sits 5 pixels lower and provides the
		// caption.
		if(GUI.Button(new Rect(430,445, 170, 45), string.Empty,gskin.GetStyle("InGame_Text_32_Over")))
		{
			SystemGUI.PlayClick();
			SystemGUI.PopState();
		}
		
	}
}

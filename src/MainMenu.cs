/*
 * Draws the "main" mode as five text-less buttons at fixed positions. Three of them push the
 * settings, extras or profiles states; the other two only play the click sound.
 */
using UnityEngine;
using Veltalia;

public class MainMenu : SystemGUIModule
{
	//------------------------------------------------------------
	// SystemGUIModule
	
	public override string[] ActiveModes { get { return new string[]{"main"}; } }

	//------------------------------------------------------------
	// SystemGUIModule
	
	public override void DrawGUI()
	{
		GUISkin skin = SystemGUI.GetGUISkin();
		
		// These rectangles use normal-screen coordinates, which SystemGUI's GUI matrix scales to
		// the real screen.
		if(GUI.Button(new Rect(720,375,135,50),"", skin.GetStyle("InGame_Text_32")))
		{
			SystemGUI.PlayClick();
		}
		if(GUI.Button(new Rect(735,425,200,50),"", skin.GetStyle("InGame_Text_32")))
		{
			SystemGUI.PlayClick();
			
			SystemGUI.PushState("settings");
			Debug.Log("### View Menu Item (Options) ###");
			Veltalia.HogAnalytics.viewMenuItem("Options");
		}
		if(GUI.Button(new Rect(735,475,175,50),"", skin.GetStyle("InGame_Text_32")))
		{
			SystemGUI.PlayClick();
			
			SystemGUI.PushState("extras");
		}
		if(GUI.Button(new Rect(800,520,120,50),"", skin.GetStyle("InGame_Text_32")))
		{
			SystemGUI.PlayClick();
		}
		
		if(GUI.Button(new Rect(800,670,80,25),"", skin.GetStyle("InGame_Text_32")))
		{
			SystemGUI.PlayClick();
			
			SystemGUI.PushState("profiles");
		}
	}
}

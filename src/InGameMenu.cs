/*
 * Draws the pause menu for the "ingame" mode, which SystemGUI pushes on Escape during play.
 * Options, exit and resume buttons sit at fixed positions over a centred background.
 */
using UnityEngine;
using Veltalia;

public class InGameMenu : SystemGUIModule
{
	//------------------------------------------------------------
	// Constants

	[Localizable]
	public const string kOptionsKey  = "options";

	[Localizable]
	public const string kResumeKey  = "resume";

	[Localizable]
	public const string kExitKey  = "exit";
	
	//------------------------------------------------------------
	// SystemGUIModule
	
	public override string[] ActiveModes { get { return new string[]{"ingame"}; } }

	//------------------------------------------------------------
	// SystemGUIModule
	
	public override void DrawGUI()
	{
		GUIBlackout();
		
		GUISkin skin = SystemGUI.GetGUISkin();
		
		// The empty area and vertical group only paint the background style at its fixed size.
		GUILayout.BeginArea( SystemGUI.CenteredRectFromSize(new Vector2(skin.GetStyle("InGame_Background").fixedWidth, skin.GetStyle("InGame_Background").fixedHeight )), skin.GetStyle("InGame_Background") );
		GUILayout.BeginVertical(skin.GetStyle("InGame_Background"));
		
		GUILayout.EndVertical();
		GUILayout.EndArea ();
		
		
		
		if(GUI.Button(new Rect(410,290,200,50),LocalText.Get( kOptionsKey ), skin.GetStyle("InGame_Text_32")))
		{
			SystemGUI.PlayClick();
			
			// Settings is pushed on top of this menu, so leaving settings returns here rather than
			// to the game.
			SystemGUI.PushState("settings");
			Debug.Log("### View Menu Item (Options) ###");
			Veltalia.HogAnalytics.viewMenuItem("Options");
		}
		if(GUI.Button(new Rect(410,355,200,50), LocalText.Get( kExitKey ), skin.GetStyle("InGame_Text_32")))
		{
			SystemGUI.PlayClick();
			
			// The menu state is popped and the exit cleanup handlers run before the title scene
			// load starts.
			SystemGUI.PopState();
			SystemGUI.OnExitToTitle();
			SceneLoader.LoadSceneThroughBlack(SystemGUI.GetTitleSceneName());
		}
		if(GUI.Button(new Rect(410,445,200,50), LocalText.Get( kResumeKey ), skin.GetStyle("InGame_Text_32")))
		{
			SystemGUI.PlayClick();
			
			SystemGUI.PopState();
		}
		
	}
}

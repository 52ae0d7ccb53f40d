/*
 * Shows the notice for the "corruptedProfile" mode over a blacked-out screen, using fixed
 * rectangles in the normal-screen coordinates that SystemGUI sets up. Pressing ok revalidates the
 * profiles and clears the corruption flag, so ProfileErrorCheck stops forcing this mode. It then
 * rebuilds the state stack from whatever profiles remain.
 */
using UnityEngine;
using Veltalia;

public class CorruptProfileWindow : SystemGUIModule
{
	//------------------------------------------------------------
	// Constants

	[Localizable]
	public const string kCorruptProfileKey  = "one or more profiles are corrupted. the corrupted profiles have been lost.";

	[Localizable]
	public const string kOkKey  = "ok";
	
	//------------------------------------------------------------
	// Editor

	[SerializeField]
	protected float m_width;

	//------------------------------------------------------------
	// SystemGUIModule
	
	public override string[] ActiveModes { get { return new string[]{"corruptedProfile"}; } }

	//------------------------------------------------------------
	// SystemGUIModule
	
	public override void DrawGUI()
	{
		GUIBlackout();
		
		GUISkin skin = SystemGUI.GetGUISkin();
		
		// The area and vertical group are opened and closed empty, only to paint the background
		// style at its fixed size in the centre.
		GUILayout.BeginArea( SystemGUI.CenteredRectFromSize(new Vector2(skin.GetStyle("Quit_Background").fixedWidth, skin.GetStyle("Quit_Background").fixedHeight )), skin.GetStyle("Quit_Background") );
		GUILayout.BeginVertical(skin.GetStyle("Quit_Background"));

		GUILayout.EndVertical();
		GUILayout.EndArea ();
		
		GUI.Label(new Rect(315,350,400,45), LocalText.Get( kCorruptProfileKey ), skin.GetStyle("InGame_Text_18") );
		GUI.Label(new Rect(425,450,170,45), LocalText.Get( kOkKey ), skin.GetStyle("InGame_Text_24") );
		// A text-less button lies over the ok label, so clicking the label works.
		if(GUI.Button(new Rect(425,445,170,45),"", skin.GetStyle("InGame_Text_32_Over")))
		{
			SystemGUI.PlayClick();
			
			ProfileManager.EnsureProfilesValid();
			SystemGUI.NotifyProfilesCorrupted = false;
			// Example: with no current profile but two saved profiles, "profiles" goes on top of
			// "main" so the player can pick one. With none left, the create screen opens instead.
			if(ProfileManager.CurrentProfile != null)
			{
				SystemGUI.SetStateStack(new string[] { "main" });
			}
			else if(ProfileManager.Profiles.Length > 0)
			{
				SystemGUI.SetStateStack(new string[] { "main", "profiles" });
			}
			else
			{
				SystemGUI.SetStateStack(new string[] { "main", "profiles/createNew" });
			}
						
		}
	}
}

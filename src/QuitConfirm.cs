/*
 * Shows the confirmation dialog for the "quit" state. Yes calls Application.Quit, and no pops back
 * to the state that pushed "quit".
 */
using UnityEngine;

public class QuitConfirm : SystemGUIModule {
	#region Inspector
	
	[Localizable]
	public const string kQuitKey = "are you sure you want to quit?";
	
	[Localizable]
	public const string kYesKey = "yes";
	
	[Localizable]
	public const string kNoKey = "no";
	
	#endregion
	#region Properties
	
	public override string[] ActiveModes { get { return new string[] { "quit" }; } }
	
	#endregion
	
	public override void DrawGUI ()
	{
		GUIBlackout();
		GUISkin skin = SystemGUI.GetGUISkin();
		GUILayout.BeginArea( SystemGUI.CenteredRectFromSize( new Vector2( skin.GetStyle("Quit_Background").fixedWidth, skin.GetStyle ( "Quit_Background" ).fixedHeight) ), skin.GetStyle ( "Quit_Background" ));
		GUILayout.BeginVertical( skin.GetStyle ( "Quit_Background" ) );
		GUILayout.EndVertical();
		GUILayout.EndArea();
		
		// Each label is drawn separately, and an empty-text button with a hover style sits over
		// it, placed 5 pixels higher than the label.
		GUI.Label( new Rect( 310, 355, 410, 50), LocalText.Get(kQuitKey), skin.GetStyle("InGame_Text_24") );
		GUI.Label( new Rect( 360, 450, 170, 45), LocalText.Get(kYesKey), skin.GetStyle("InGame_Text_24") );
		if( GUI.Button( new Rect( 360, 445, 170, 45), string.Empty, skin.GetStyle("InGame_Text_32_Over") ) ){
			SystemGUI.PlayClick();
			// In the Unity editor Application.Quit does nothing, so the dialog stays open there.
			Application.Quit ();
		}
		
		GUI.Label( new Rect( 500, 450, 170, 45), LocalText.Get(kNoKey), skin.GetStyle("InGame_Text_24")  );
		if( GUI.Button( new Rect( 500, 445, 170, 45), string.Empty, skin.GetStyle("InGame_Text_32_Over") ) ){
			SystemGUI.PlayClick();
			SystemGUI.PopState ();
		}

	}
}

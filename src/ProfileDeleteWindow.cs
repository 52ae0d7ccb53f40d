/*
 * Shows the confirmation dialog for "profiles/confirmDelete", which deletes the profile held in
 * the static ProfileToDelete. ProfileMenu sets that property before pushing this state. Both
 * buttons pop back to the previous state, but only "yes" deletes.
 */
using UnityEngine;

public class ProfileDeleteWindow : SystemGUIModule {
	#region Inspector
	
	[Localizable]
	public const string kDeleteQueryKey = "are you sure you want to delete this profile?";
	
	[Localizable]
	public const string kOkKey = "yes";
	
	[Localizable]
	public const string kCancelKey = "no";
	
	[SerializeField]
	protected float m_width;
	
	#endregion
	
	#region Properties
	
	/// <summary>
	/// Static and shared with the caller, which must set it before pushing this state. It is read
	/// on every pass.
	/// </summary>
	public static UserProfile ProfileToDelete { get; set; }
	
	public override string[] ActiveModes { get { return new string[] { "profiles/confirmDelete" }; } }
	
	#endregion

	public override void DrawGUI ()
	{
		GUIBlackout();
		GUISkin skin = SystemGUI.GetGUISkin();
		// With no target the dialog closes itself at once instead of drawing.
		if(ProfileToDelete == null){SystemGUI.PopState();return;}
		GUILayout.BeginArea( SystemGUI.CenteredRectFromSize( new Vector2( skin.GetStyle("Profile_Delete_Background").fixedWidth, skin.GetStyle ( "Profile_Delete_Background" ).fixedHeight) ), skin.GetStyle ( "Profile_Delete_Background" ));
		GUILayout.BeginVertical( skin.GetStyle ( "Profile_Delete_Background" ) );
		GUILayout.EndVertical();
		GUILayout.EndArea();
		GUI.Label( new Rect( 310, 315, 410, 50), LocalText.Get(kDeleteQueryKey), skin.GetStyle("InGame_Text_20") );
		Color oldCol = GUI.color;
		// The red tint covers the profile name and the "yes" label and button. It is restored
		// before the "no" option is drawn.
		GUI.color = Color.red;
		GUI.Label( new Rect( 310, 375, 410, 50), ProfileToDelete.Name.ToLower(), skin.GetStyle("InGame_Text_20") );
		GUI.Label( new Rect( 360, 455, 170, 45), LocalText.Get(kOkKey), skin.GetStyle("InGame_Text_24") );
		if( GUI.Button( new Rect( 360, 450, 170, 45), string.Empty, skin.GetStyle("InGame_Text_32_Over") ) ){
			SystemGUI.PlayClick();
			ProfileToDelete.Delete();
			SystemGUI.PopState ();
		}
		GUI.color = oldCol;
		GUI.Label( new Rect( 500, 455, 170, 45), LocalText.Get(kCancelKey), skin.GetStyle("InGame_Text_24")  );
		if( GUI.Button( new Rect( 500, 450, 170, 45), string.Empty, skin.GetStyle("InGame_Text_32_Over") ) ){
			SystemGUI.PlayClick();
			SystemGUI.PopState ();
		}
	}
	
}

/*
 * Lists profiles in the "profiles" state as a column of slots, one per
 * ProfileManager.kMaxProfiles, and lets the player select, add or delete them. A filled slot makes
 * its profile current, and an empty slot pushes "profiles/createNew". Delete hands the current
 * profile to ProfileDeleteWindow through its static property before pushing the confirm state. OK
 * pops back and is offered only while a profile is current.
 */
using UnityEngine;

public class ProfileMenu : SystemGUIModule {
	#region Inspector
	
	[Localizable]
	public const string kChooseProfileInstructionsKey = "Choose a Profile";
	
	[Localizable]
	public const string kNewProfileKey = "add new profile";
	
	[Localizable]
	public const string kProfileKey = "profile";

	[Localizable]
	public const string kOKKey = "ok";
	
	[Localizable]
	public const string kDeleteKey = "delete";

	[Localizable]
	public const string kSelectKey = "select a profile";
	
	[Localizable]
	public const string kCancelKey = "Cancel";
	
	[SerializeField]
	protected float m_profilesWidth;

	[SerializeField]
	protected int m_maxProfiles;
			
	#endregion

	protected int CurrentProfile = 0;

	#region Properties

	public override string[] ActiveModes { get { return new string[] { "profiles" }; } }
	#endregion

	#region Functions
	
	public override void DrawGUI ()
	{
		GUIBlackout();
		GUISkin skin = SystemGUI.GetGUISkin();
		GUILayout.BeginArea( SystemGUI.CenteredRectFromSize( new Vector2( skin.GetStyle("Profile_Background").fixedWidth, skin.GetStyle ( "Profile_Background" ).fixedHeight) ), skin.GetStyle ( "Profile_Background" ));
		GUILayout.BeginVertical( skin.GetStyle ( "Profile_Background" ) );
		GUILayout.EndVertical();
		GUILayout.EndArea();
	
		UserProfile[] profs = ProfileManager.Profiles;
		// Slot i's button sits at y = 210 + 57*i, so slot 2 is at 324. The loop runs to the
		// maximum, not to the profile count, so every unused slot shows an add button.
		for(int i = 0; i<ProfileManager.kMaxProfiles; i++)
		{
			if(profs.Length > i)
			{
				// The current profile's slot uses the Profile_Selected style, and clicking it
				// reassigns the same profile.
				if(profs[i] == ProfileManager.CurrentProfile)
				{
					GUI.Label( new Rect( 350, 217+(57*i), 320, 50), profs[i].Name.ToLower(), skin.GetStyle("InGame_Text_18") );
					if ( GUI.Button( new Rect( 345, 210+(57*i), 320, 50), string.Empty, skin.GetStyle ( "Profile_Selected" ) ) ) {
						SystemGUI.PlayClick();
						ProfileManager.CurrentProfile = profs[i];
					}
				}
				else
				{
					GUI.Label( new Rect( 350, 217+(57*i), 320, 50), profs[i].Name.ToLower(), skin.GetStyle("InGame_Text_18") );
					if ( GUI.Button( new Rect( 345, 210+(57*i), 320, 50), string.Empty, skin.GetStyle ( "Profile_Over" ) ) ) {
						SystemGUI.PlayClick();
						ProfileManager.CurrentProfile = profs[i];
					}
				}
			}
			else
			{
			if ( GUI.Button( new Rect( 350, 215+(57*i), 320, 50), LocalText.Get(kNewProfileKey), skin.GetStyle("InGame_Text_14") ) ) {
				SystemGUI.PlayClick();
				SystemGUI.PushState("profiles/createNew");
			}
			}
		}

		// With no current profile only a prompt shows, so the player cannot leave this screen
		// through OK.
		if(ProfileManager.CurrentProfile != null)
		{
			if ( GUI.Button( new Rect( 440, 510, 150, 25), LocalText.Get(kDeleteKey), skin.GetStyle("InGame_Text_24") ) ) {
				SystemGUI.PlayClick();
				ProfileDeleteWindow.ProfileToDelete = ProfileManager.CurrentProfile;
				SystemGUI.PushState("profiles/confirmDelete");
			}

			GUI.Label( new Rect( 440, 558, 150, 40), LocalText.Get(kOKKey), skin.GetStyle("InGame_Text_32") );		
			if( GUI.Button( new Rect( 440, 553, 150, 40), string.Empty, skin.GetStyle("InGame_Text_32_Over") ) ){
				SystemGUI.PlayClick();
				SystemGUI.PopState ();
			}
		}
		else
		{
			GUI.Label( new Rect( 400, 505, 230, 40), LocalText.Get(kSelectKey), skin.GetStyle("InGame_Text_24") );		
		}
	}
	#endregion
}

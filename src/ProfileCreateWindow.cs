/*
 * Runs the name-entry dialog for the "profiles/createNew" state and creates a profile from what
 * the player types. On each GUI pass it resets its fields on entry, treats Enter or the OK button
 * as an accept request, and filters the text field through LiveSanitize. On acceptance it
 * validates the name and calls ProfileManager.CreateProfile. Success makes the new profile current
 * and leaves for the settings difficulty page. Failure shows a retry notice. m_active records that
 * the per-visit reset has happened, and Exit clears it so the next visit starts empty.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System;
using Veltalia;

public class ProfileCreateWindow : SystemGUIModule {
	
	#region Inspector
	
	[Localizable]
	public const string kEnterNameKey = "enter your name";
	
	[Localizable]
	public const string kNameFailedKey = "please choose a different name";
	
	[Localizable]
	public const string kOkKey = "ok";

	[Localizable]
	public const string kCancelKey = "cancel";
	
	[Localizable]
	public const string kPlayerKey = "player";
	
	[SerializeField]
	protected float m_newProfileWidth;
	
	[SerializeField]
	protected int m_maxNameLength;

	public int m_maxProfiles = ProfileManager.kMaxProfiles;
	
	#endregion
	
	protected string m_typedName = string.Empty;
	protected bool m_active = false;
	protected bool m_acceptName = false;
	protected bool m_invalidNotification = false;
	/// <summary>
	/// Set after Cancel or a successful creation, so further accept requests in the same visit do
	/// nothing until OnEnter clears it.
	/// </summary>
	protected bool m_disallowProfileCreation = false;
	/// <summary>
	/// Hides Cancel once this visit has created the very first profile.
	/// </summary>
	protected bool m_justCreatedFirstProfile = false;
	protected bool DifficultyAdvanced = false;

	#region Properties
	
	public override string[] ActiveModes { get { return new string[] { "profiles/createNew" }; } }
	
	#endregion
	
	#region Functions
	
	public override void DrawGUI () {
		GUIBlackout();
		// Called on every pass, but it resets only once per visit.
		OnEnter();

		// Enter is consumed before the text field is drawn so the field never sees it, and the
		// accept is handled later in this same pass.
		if(Event.current.type == EventType.KeyDown) { 
			if(Event.current.keyCode == KeyCode.Return || Event.current.keyCode == KeyCode.KeypadEnter) { 
				Event.current.Use(); 
				m_acceptName = true;
			}; 
		}

		GUISkin skin = SystemGUI.GetGUISkin();
		GUILayout.BeginArea( SystemGUI.CenteredRectFromSize( new Vector2( skin.GetStyle("EnterName_Background").fixedWidth, skin.GetStyle ( "EnterName_Background" ).fixedHeight) ), skin.GetStyle ( "EnterName_Background" ));
		GUILayout.BeginVertical( skin.GetStyle ( "EnterName_Background" ) );
		GUILayout.Space( 123 );
		// Naming the field and focusing it on every pass keeps keyboard input on it.
		GUI.SetNextControlName("Input");
		m_typedName = LiveSanitize(GUILayout.TextField( m_typedName, GUILayout.Height(50) ) );	
		GUI.FocusControl("Input");
		GUILayout.EndVertical();
		GUILayout.EndArea();
		GUI.Label( new Rect( 430, 470, 170, 45), LocalText.Get(kOkKey), skin.GetStyle("InGame_Text_18") );
		if( GUI.Button( new Rect( 430+ 43, 470-5, 170, 45), string.Empty, skin.GetStyle("EnterName_OKOver") ) ){
			SystemGUI.PlayClick();
			m_acceptName = true;
		}
		// Cancel appears only when some profile already exists and this visit has not just made
		// the first one, so the player cannot back out with no profile at all.
		if(ProfileManager.Profiles.Length > 0 && m_justCreatedFirstProfile == false){
			GUI.Label( new Rect( 430+ 3, 470-42, 170, 45), LocalText.Get(kCancelKey), skin.GetStyle("InGame_Text_14") );
				if( GUI.Button( new Rect( 430+ 30, 470-40, 170, 45), string.Empty, skin.GetStyle("EnterName_CancelOver") ) ){
				SystemGUI.PlayClick();
				
				m_disallowProfileCreation = true;
				Exit( false );
			}
		}
		GUI.Label( new Rect( 380, 290, 260, 40), LocalText.Get(kEnterNameKey), skin.GetStyle("InGame_Text_24") );
		if ( m_invalidNotification ) {
			GUI.Label( new Rect( 350, 325, 320, 40), LocalText.Get(kNameFailedKey), skin.GetStyle("InGame_Text_14") );
		}
		
		if ( m_acceptName && m_disallowProfileCreation == false) {
			m_typedName.Trim();
			if ( Validate( m_typedName ) ) {
				UserProfile newProfile = ProfileManager.CreateProfile(m_typedName);
				// A null result from CreateProfile gets the same notice as a failed validation.
				if ( newProfile == null ) {
					NotifyInvalid();
				} else {
					// A count of one right after creation means this was the first profile.
					if(ProfileManager.Profiles.Length == 1)
					{
						m_justCreatedFirstProfile = true;
					}
					ProfileManager.CurrentProfile = newProfile;
					m_invalidNotification = false;
					m_disallowProfileCreation = true;
					m_typedName = string.Empty;
					Exit ( true );
				}
			} else {
				NotifyInvalid();
			}
		}
		
		GUILayout.Space(10);
		// The accept request lasts only one pass. CommitName sets it so the next pass processes
		// the name.
		m_acceptName = false;
	}
	
	/// <summary>
	/// Lets other code submit a name, which the next DrawGUI handles unless creation is disallowed
	/// for this visit.
	/// </summary>
	public void CommitName( string name ) {
		m_typedName = name;
		m_acceptName = true;
	}
	
	protected void Awake() {
	}
	
	/// <summary>
	/// Caps the text at m_maxNameLength, strips everything but ASCII letters and digits, caps it at
	/// 8 and uppercases it. With a limit of 12, "ab c-12345678" becomes "ab c-1234567", then
	/// "abc1234567", then "ABC12345".
	/// </summary>
	protected string LiveSanitize(string s)
	{	
		s = s.Substring(0,Mathf.Min(s.Length,m_maxNameLength));
		if(s == " "){
			s = string.Empty;
		}
		s = Regex.Replace(s, "[^a-zA-Z0-9]",string.Empty);
		if(s.Length > 8)
			s = s.Substring(0,8);
		return s.ToUpper ();
	}
	
	/// <summary>
	/// Rejects empty or whitespace-only text. After LiveSanitize, only an empty name can fail.
	/// </summary>
	protected bool Validate( string s ) {
		return
			!Regex.IsMatch( s, @"^\s*$" );
	}
	
	protected void NotifyInvalid() {
		m_invalidNotification = true;
		m_acceptName = false;
	}
	
	/// <summary>
	/// While the dialog is inactive the typed name is cleared on every pass. The flags are reset
	/// only when GUI.enabled is true, so a disabled GUI delays the reset to a later pass.
	/// </summary>
	protected void OnEnter() {
		if( !m_active ) {
			m_typedName = string.Empty;
			if(GUI.enabled == true)
			{
				m_disallowProfileCreation = false;
				m_invalidNotification = false;
				m_active = true;
				m_justCreatedFirstProfile = false;
			}
		}
	}
	
	/// <summary>
	/// The m_active guard makes a second Exit in the same visit do nothing. Moving to settings
	/// requires a sibling named "Settings Screen" that carries a SettingsMenu.
	/// </summary>
	protected void Exit( bool movetosettings ) {
	if(m_active)
	{
		m_active = false;
			SystemGUI.SetStateStack( "main" );
			if(movetosettings == true)
			{
			SystemGUI.PushState ( "settings" );
			transform.parent.FindChild ("Settings Screen").GetComponent<SettingsMenu>().SetToDifficulty(true);
			Debug.Log("### View Menu Item (Difficulty) ###");
			HogAnalytics.viewMenuItem("Difficulty");
			}
		}
	}
	#endregion
}

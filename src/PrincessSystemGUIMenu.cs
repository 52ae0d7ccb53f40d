/*
 * Draws the main menu as fixed-position immediate-mode buttons, so DrawGUI runs on every GUI pass
 * and handles each click in the same call that draws the button. Play chooses between a fresh
 * start, resuming the scene stored in the profile-location variable, asking for a new profile once
 * the game is marked done, or repairing a corrupted profile. The other buttons push overlay states
 * onto SystemGUI or load the credits scene. The skin is cached in Start, which must run before the
 * first DrawGUI.
 */
using UnityEngine;
using System.Xml.Serialization;
using Veltalia;

/// <summary>
/// Main menu drawn while the GUI state is "main"; each button either pushes an overlay state or
/// loads a scene through black.
/// </summary>
public class PrincessSystemGUIMenu : SystemGUIModule {
	#region Inspector

	[SerializeField]
	protected string m_menuName;

	[SerializeField]
	protected string m_startScene;

	[SerializeField]
	protected string m_creditsScene;

	[SerializeField]
	protected StateString m_profileLocationVar;

	[SerializeField]
	protected StateBool m_GameDone;

	#endregion
	/// <summary>
	/// Null until Start assigns it, so every GetStyle call in the button methods would throw if
	/// DrawGUI ran before Start.
	/// </summary>
	GUISkin skin;
	#region Properties

	/// <summary>
	/// A new array is built on each read, and this module answers only to the "main" state.
	/// </summary>
	public override string[] ActiveModes { get { return new string[] { "main" }; } }

	#endregion

	protected void Start() {
		skin = SystemGUI.GetGUISkin();
	}

	public delegate void MenuButtonDrawFunction();


	public override  void DrawGUI () {
		PlayButton();
		OptionsButton();
		ProfilesButton();
		ExitButton();
		ExtraButton ();
		// An unlabelled hit area in the lower right that opens the profile screen like
		// ProfilesButton, but without the click sound.
		if ( GUI.Button( new Rect(830, 627, 120, 40), string.Empty,skin.GetStyle("InGame_Text_32") ) ) {
			SystemGUI.PushState( "profiles" );
		}
	}

	private void PlayButton() {
		if ( GUI.Button( new Rect(722, 376, 122, 44), string.Empty, skin.GetStyle("MainMenu_playButton") ) ) {

			SystemGUI.PlayClick();
			// A corrupted profile only triggers repair here, and the player has to press Play
			// again to start.
			if ( ProfileManager.CurrentProfile.Corrupted ) {
				ProfileManager.EnsureProfilesValid();
			} else {
			string startScene = m_profileLocationVar.Value;
			Debug.Log ("Scene to start in: " + startScene);
			// An empty stored scene means there is no saved progress, so the story starts from the
			// inspector's start scene after the state stack is reset.
			if ( startScene == string.Empty ) {
				SystemGUI.SetStateStack();
				Debug.Log("### Start Princess Main Story ###");
				HogAnalytics.startMainStory();
				SceneLoader.LoadSceneThroughBlack( m_startScene );
			} else {
				// A finished game with a stored scene is not reloaded, and an overlay asks for a
				// new profile instead. The click sounds twice on this path.
				if(m_GameDone.Value == true)
				{
					SystemGUI.PlayClick();
					SystemGUI.PushState("newprofileneeded");
				}
				else{
				SystemGUI.SetStateStack();
				SceneLoader.LoadSceneThroughBlack( startScene );
				}
			}
		}
		}

	}

	private void OptionsButton() {
	
			if ( GUI.Button( new Rect( 740, 430, 176, 39), string.Empty, skin.GetStyle ( "MainMenu_OptionsButton" ) ) ) {
			SystemGUI.PlayClick();
			SystemGUI.PushState( "settings" );
			Debug.Log("### View Menu Item (Options) ###");
			HogAnalytics.viewMenuItem("Options");
		}
	}

	private void ProfilesButton() {
		if ( GUI. Button( new Rect( 800, 668, 75, 24), string.Empty,skin.GetStyle ( "MainMenu_ProfileButton" )) ) {
			SystemGUI.PlayClick();
			SystemGUI.PushState( "profiles" );
		}
	}
	private void ExitButton() {
		if ( GUI.Button( new Rect( 813, 520, 95, 37), string.Empty, skin.GetStyle ( "MainMenu_ExitButton" )) ) {
			SystemGUI.PlayClick();
			SystemGUI.PushState( "quit" );
		}
	}
	private void ExtraButton() {
		if ( GUI.Button( new Rect( 735, 475, 148, 40), string.Empty, skin.GetStyle ( "MainMenu_CreditsButton" )) ) {
			SystemGUI.PlayClick();
			// Resets the state stack, as the other scene-loading paths do, before loading the
			// scene named "credits".
			SystemGUI.SetStateStack();
			SceneLoader.LoadSceneThroughBlack("credits");
		}
	}

}

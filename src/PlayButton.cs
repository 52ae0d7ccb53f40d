/*
 * Adds play/continue buttons to a menu. The saved location StateString decides which label shows
 * and, on start, which scene loads; an empty value means the fixed start scene.
 */
using UnityEngine;
using Veltalia;

public class PlayButton : MonoBehaviour
{
	//------------------------------------------------------------
	// Constants

	[Localizable]
	public const string kPlayButtonKey  = "Play";

	[Localizable]
	public const string kNewGameButtonKey = "New Game";

	[Localizable]
	public const string kContinueButtonKey = "Continue";
	
	//------------------------------------------------------------
	// Editor

	[SerializeField]
	protected SystemGUIMenuSignup m_menu;
	
	[SerializeField]
	protected string m_startScene;

	[SerializeField]
	protected StateString m_profileLocationVar;

	//------------------------------------------------------------
	protected virtual void Button()
	{
		// A game counts as new when multiple profiles are allowed or no location is saved. Only
		// otherwise does New Game appear, and it routes through the confirmation window.
		bool isNewGame = ProfileSettings.AllowMultipleProfiles || m_profileLocationVar.Value == "";
		
		if( GUILayout.Button( LocalText.Get(isNewGame ? kPlayButtonKey : kContinueButtonKey) ) )
		{
			SystemGUI.PlayClick();
			if(ProfileManager.CurrentProfile.Corrupted)
			{
				ProfileManager.EnsureProfilesValid();
			}
			else
			{
				StartGame();
			}
		}
		if(!isNewGame && GUILayout.Button( LocalText.Get( kNewGameButtonKey ) ) )
		{
			SystemGUI.PlayClick();
			// The delegate is handed over before the push so the confirm window can start the game
			// through this component.
			ConfirmNewGameWindow.StartGame = new ConfirmNewGameWindow.StartGameAction(StartGame);
			SystemGUI.PushState("confirmNewGame");
		}
	}//------------------------------------------------------------
	protected void Awake()
	{
		m_menu.menu.AddButton( new SystemGUIMenu.MenuButtonDrawFunction(Button), m_menu.drawOrder );
	}
	protected virtual void StartGame()
	{
		// Clearing the stack fades the menus out before the scene loads.
		SystemGUI.SetStateStack(new string[0]);
		
		string targetScene = m_profileLocationVar.Value;
		if( targetScene == "" )
		{
			Debug.Log("### Start Main Story ###");
			Veltalia.HogAnalytics.startMainStory();
			SceneLoader.LoadSceneThroughBlack(m_startScene);
		}
		else
		{
			SceneLoader.LoadSceneThroughBlack(targetScene);
		}
	}
}

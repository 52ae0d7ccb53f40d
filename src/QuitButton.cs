/*
 * Adds a localized Exit layout button to the signup menu during Awake. Clicking it calls
 * Application.Quit directly, with no confirmation state.
 */
using UnityEngine;

public class QuitButton : MonoBehaviour {
	
	#region Inspector
	
	[Localizable]
	public const string kExitKey = "Exit";
	
	[SerializeField]
	protected SystemGUIMenuSignup m_menu;
	
	#endregion
	
	#region Functions
	
	protected void Button() {
		if ( GUILayout.Button( LocalText.Get(kExitKey) ) ) {
			Application.Quit ();
		}
	}
	
	protected void Awake() {
		m_menu.menu.AddButton( new SystemGUIMenu.MenuButtonDrawFunction( Button ), m_menu.drawOrder );
	}
	
	#endregion
}

/*
 * Adds a localized "Resume Game" layout button to the signup menu during Awake. Clicking it pops
 * the top SystemGUI state.
 */
using UnityEngine;

public class ResumeButton : MonoBehaviour {
	
	#region Inspector
	
	[Localizable]
	public const string kResumeKey = "Resume Game";
	
	[SerializeField]
	protected SystemGUIMenuSignup m_menu;
	
	#endregion
	
	#region Functions
	
	protected void Button() {
		if ( GUILayout.Button( LocalText.Get(kResumeKey) ) ) {
			SystemGUI.PopState();
		}
	}
	
	protected void Awake() {
		m_menu.menu.AddButton( new SystemGUIMenu.MenuButtonDrawFunction( Button ), m_menu.drawOrder );
	}
	
	#endregion	
}

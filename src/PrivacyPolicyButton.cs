/*
 * Adds a localized privacy-policy layout button to the signup menu during Awake, at that menu's
 * draw order. Clicking it calls BFGLib.ShowPrivacyPolicy.
 */
using UnityEngine;

public class PrivacyPolicyButton : MonoBehaviour {

	#region Inspector

	[Localizable]
	public const string kButtonKey = "Privacy Policy";
	
	[SerializeField]
	protected SystemGUIMenuSignup m_menu;
	
	#endregion
	#region Functions

	protected void Button() {
		if ( GUILayout.Button( LocalText.Get(kButtonKey) ) ) {
			BFGLib.ShowPrivacyPolicy();
		}
	}
	protected void Awake() {
		m_menu.menu.AddButton( new SystemGUIMenu.MenuButtonDrawFunction( Button ), m_menu.drawOrder );
	}
	#endregion
}

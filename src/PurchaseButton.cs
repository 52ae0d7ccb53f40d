/*
 * Registers its Button callback with the signup menu during Awake, at that menu's draw order,
 * wrapped in a SystemGUIMenu.MenuButtonDrawFunction delegate.
 */
using UnityEngine;

public class PurchaseButton : MonoBehaviour {
	#region Inspector
	
	[Localizable]
	public const string kFullVersionKey = "Purchase";
	
	[SerializeField]
	protected SystemGUIMenuSignup m_menu;
	
	[SerializeField]
	protected OptionBool m_fullVersionOption;
	
	#endregion
	
	#region Functions

	protected void Button() {
	}
	
	protected void Awake() {
		m_menu.menu.AddButton( new SystemGUIMenu.MenuButtonDrawFunction( Button ), m_menu.drawOrder );
	}
	
	#endregion
}

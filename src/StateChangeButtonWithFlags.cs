/*
 * Overrides Awake without calling the base, so the button is added only when m_showOnDesktop is
 * set and, if m_BFGOnly is set, EnableBFGLib is true.
 */
using UnityEngine;

public class StateChangeButtonWithFlags : StateChangeButton {
	
	[SerializeField] protected bool m_showOnDesktop;
	[SerializeField] protected bool m_showOnIOS;
	[SerializeField] protected bool m_showOnAndroid;
	[SerializeField] protected bool m_BFGOnly;
	
	// Use this for initialization
	protected override void Awake () {
		if ( m_showOnDesktop )
		{
			if ( !m_BFGOnly || BFGLibSettings.EnableBFGLib )
			{
				m_menu.menu.AddButton( new SystemGUIMenu.MenuButtonDrawFunction( Button ), m_menu.drawOrder );
			}
		}
	}
}

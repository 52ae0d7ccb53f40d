/*
 * Adds a button to a SystemGUI menu in Awake; clicking it pushes m_statePushed, or pops the
 * current state when m_statePushed is empty.
 */
using UnityEngine;

public class StateChangeButton : MonoBehaviour {

	[SerializeField] protected TaggedText m_buttonLabel;
	[SerializeField] protected SystemGUIMenuSignup m_menu;
	[SerializeField] protected string m_statePushed = string.Empty;

	protected void Button()
	{
		if (GUILayout.Button(LocalText.Get(m_buttonLabel.text)))
		{
			if ( m_statePushed != string.Empty )
			{
				SystemGUI.PushState(m_statePushed);
			}
			else
			{
				SystemGUI.PopState();
			}
		}
	}
	
	// Use this for initialization
	protected virtual void Awake () {
		m_menu.menu.AddButton( new SystemGUIMenu.MenuButtonDrawFunction( Button ), m_menu.drawOrder );
	}
}

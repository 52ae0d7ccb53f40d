/*
 * Forwards a release to a CEButton's OnButtonPressed by message, and allows the hover glow, but in
 * both cases only while SystemGUI is in "main" mode.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class MainMenuCEButton : MonoBehaviour {

	public CEButton m_ceButton;

	public HoverGlow m_hoverGlow;
	
	public void OnInputUp()
	{
		if(m_ceButton != null && SystemGUI.GetCurrentMode() == "main")
			m_ceButton.SendMessage("OnButtonPressed");
	}
	
	public void Update()
	{
		if(SystemGUI.GetCurrentMode() == "main")
			m_hoverGlow.CanGlow = true;
		else
			m_hoverGlow.CanGlow = false;
	
	}
}

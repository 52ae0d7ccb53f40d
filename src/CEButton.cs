/*
 * Routes a menu button press to a single action, picked by the first branch whose field is set:
 * demo lockout, spawning a menu, showing a menu, hiding a menu, starting a non-critical action
 * queue, or moving to a scene. OnButtonPressed is private and takes no arguments, so it can be
 * reached by message, as MainMenuCEButton does with SendMessage. Spawning and showing happen only
 * when PlayCEContent is true or m_alwaysShowMenu is set. Otherwise the m_pushGUI state is pushed,
 * unless that state is empty or already current.
 */
using UnityEngine;

[RequireComponent(typeof(Button3D))]
[RequireComponent(typeof(BoxCollider))]
public class CEButton : MonoBehaviour {

    public GameObject m_menuObjectToSpawn = null;
	public GameObject m_menuObjectToShow = null;
	public GameObject m_menuObjectToHide = null;
	
	public ActionQueue	m_nonCriticalAQ = null;

    public string m_moveToScene;
	public string m_pushGUI;

	public bool m_alwaysGoToScene = false;
	public bool m_alwaysShowMenu = false;

	public bool m_ForceDemoLockout = false;

	public bool m_clearUIStack = false;

	public StateBool PlayCEContent;
	public StateBool DoneCEContent;
	public OptionBool m_isDemo;
	[SerializeField] protected StateString m_profileLocationVar;

	private void OnButtonPressed()
	{
		SystemGUI.PlayClick();
		
		// Demo lockout is checked first, so in a demo with lockout forced, every other setting on
		// the button is ignored.
		if(m_ForceDemoLockout && m_isDemo != null && m_isDemo.Value) {
			SystemGUI.PushState("demolockout");
		} else if(m_menuObjectToSpawn != null) {
			
			if((PlayCEContent != null && PlayCEContent.Value) || m_alwaysShowMenu)
				GameObject.Instantiate(m_menuObjectToSpawn);
			else if(m_pushGUI != string.Empty && SystemGUI.GetCurrentMode() != m_pushGUI)
				SystemGUI.PushState(m_pushGUI);
		
		} else if(m_menuObjectToShow != null) {
			
			if((PlayCEContent != null && PlayCEContent.Value) || m_alwaysShowMenu)
				m_menuObjectToShow.SetActiveRecursively(true);
			else if(m_pushGUI != string.Empty && SystemGUI.GetCurrentMode() != m_pushGUI)
				SystemGUI.PushState(m_pushGUI);
		
		} else if(m_menuObjectToHide != null) {
			
			m_menuObjectToHide.SetActiveRecursively(false);
	
		} else if(m_nonCriticalAQ != null) {
			
			m_nonCriticalAQ.StartActionQueue();
			
		} else if(m_moveToScene != string.Empty) {
			
			if(m_clearUIStack) {
				// The stack is emptied before any scene load or state push below, so a pushed
				// m_pushGUI ends up alone on the stack.
				SystemGUI.SetStateStack(new string[0]);
			}
			
			// With CE content on, m_alwaysGoToScene loads the fixed scene and finished CE content
			// asks for a new profile. Otherwise it loads the scene named by the profile location
			// variable, which is an empty name if that variable is unassigned.
			if(PlayCEContent != null && PlayCEContent.Value) {
				string location1 = m_profileLocationVar != null ? m_profileLocationVar.Value : string.Empty;
				if(m_alwaysGoToScene) {
					SceneLoader.LoadSceneThroughBlack(m_moveToScene);
				}
				else if(DoneCEContent != null && DoneCEContent.Value) {
					SystemGUI.PushState("newprofileneeded");
				}
				else {
					SceneLoader.LoadSceneThroughBlack(location1);
				}
			}
			else if(PlayCEContent != null && !PlayCEContent.Value) {
				// With CE content off, m_alwaysGoToScene suppresses the scene load here, leaving
				// only the GUI state push.
				if(!m_alwaysGoToScene)
					SceneLoader.LoadSceneThroughBlack(m_moveToScene);
                
				if(m_pushGUI != string.Empty && SystemGUI.GetCurrentMode() != m_pushGUI)
					SystemGUI.PushState(m_pushGUI);
			}
			else {
				// Reached only when PlayCEContent is unassigned, in which case the scene is loaded
				// unconditionally.
				SceneLoader.LoadSceneThroughBlack(m_moveToScene);
			}
		}
	}
}

using UnityEngine;

public class MainMenuMetaRenderer : MonoBehaviour {

	public StateBool m_visibility = null;
	public bool m_invert = false;

	// Update is called once per frame
	void Update () {
		// Toggle visibility per state var.
		if(m_visibility != null) {
			// With m_invert the renderer shows while the state bool is false.
			renderer.enabled = m_invert ? !m_visibility.Value : m_visibility.Value; 
		}
	}
}

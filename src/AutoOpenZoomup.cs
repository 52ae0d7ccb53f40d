/*
 * Opens a Zoomup when the scene starts, unless it is already the current one. If no reference is
 * set, it looks one up by name among root-level objects only, which is what the leading "/" in
 * Find does.
 */
using UnityEngine;

public class AutoOpenZoomup : MonoBehaviour {
	protected Zoomup m_zoomup = null;
	protected string m_zoomupName = string.Empty;

	void Start () {
		if(m_zoomup == null && m_zoomupName != string.Empty) {
			GameObject go = GameObject.Find("/" + m_zoomupName);
			if(go != null)
				m_zoomup = go.GetComponent<Zoomup>();
		}

		if (m_zoomup != null && Zoomup.Current != m_zoomup)
			m_zoomup.Open();
	}
}

/*
 * Pans the menu background sideways between its start position and an offset of 375 units, right
 * for the profile view and left for options. Each pan takes half a second with smoothstep easing.
 */
using UnityEngine;
using System.Collections;

public class MainMenuController : MonoBehaviour {

	UnityEngine.Vector3 m_Origin;
	UnityEngine.Vector3 m_End;

	// Use this for initialization
	void Start () {
		m_Origin = transform.position;
		m_End = m_Origin;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetProfileBackground() {
		m_End = m_Origin +  new Vector3(375, 0, 0);
		// The pan always starts from the origin, and the offset is stored so ResetBackground knows
		// where to return from.
		StartCoroutine(PanBackgroundCoroutine(m_Origin, m_End, 0.5f));
	}

	public void SetOptionsBackground() {
		m_End = m_Origin + new Vector3(-375, 0, 0);
		StartCoroutine(PanBackgroundCoroutine(m_Origin, m_End, 0.5f));
	}

	public void ResetBackground() {
		// This runs the last pan in reverse, from the stored end back to the origin.
		StartCoroutine(PanBackgroundCoroutine(m_End, m_Origin, 0.5f ));
	}

	IEnumerator PanBackgroundCoroutine(Vector3 origin, Vector3 end, float duration)
	{
		float elapsed = 0.0f;
		while(elapsed < duration)
		{
			// For example, 0.25 seconds into a 0.5 second pan gives u = 0.5, and smoothstep keeps
			// that at 0.5, so the position is halfway.
			float u = elapsed/duration;
			transform.position = Vector3.Lerp(origin,end,Mathf.SmoothStep(0.0f,1.0f,u));
			
			yield return 1;
			elapsed += Time.deltaTime;
		}
	}
	
}

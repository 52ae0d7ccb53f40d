/*
 * Destroys its own object once its animation stops or a skip is requested, showing the
 * character-dialog letterbox for that span when m_letterbox is set.
 */
using UnityEngine;
using System.Collections;

public class ZoomFocus : MonoBehaviour
{
	bool m_running = false;
	bool m_skip = false;
	public bool m_letterbox = true;

	private void Start()
	{
		// This guard keeps the self-destruct coroutine from being started twice.
		if(!this.m_running)
		{
			this.m_running = true;
			StartCoroutine(_SelfDestruct());
		}
	}
	private IEnumerator _SelfDestruct()
	{
		if(this.m_letterbox) { CharacterDialog.Show(true, false);}
		// The short wait comes before isPlaying is polled, so the animation can begin first.
		yield return new WaitForSeconds(0.1f);
		while(animation.isPlaying && !m_skip) {yield return null;}
		if(this.m_letterbox) { CharacterDialog.Hide(true, false);}
		Destroy(gameObject);
	}

	public void SpawnedObjectSkip()
	{
		this.m_skip = true;
	}
}

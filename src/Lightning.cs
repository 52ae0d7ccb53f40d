/*
 * Flashes a renderer at half alpha with a thunder sound, then fades it to invisible over
 * m_fadeTime. Automatic flashes recur after random delays between m_minDelay and m_maxDelay while
 * m_autoFlash is set. Each fade gets an id so that a newer Flash cancels the older fade.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Effects/Lightning")]
public class Lightning : MonoBehaviour
{
	public float m_minDelay = 2f;
	public float m_maxDelay = 8f;
	public float m_fadeTime = 0.5f;
	
	public AudioClip[] m_thunderSFX;
	
	public bool m_autoFlash = true;
	
	protected Sprite m_sprite;
	protected int m_currentID;
	protected float m_lastFlashTime;
	
	public void Flash()
	{
		m_lastFlashTime = Time.time;

        AudioManager.PlaySFX(m_thunderSFX, true);

        Color color = renderer.material.color;
        color.a = 0.5f;
        renderer.material.color = color;
        renderer.enabled = true;
        StartCoroutine(FadeOut(GetNewCoroutineID()));
	}
	
	protected void Awake()
	{
		m_sprite = GetComponent<Sprite>();
		StartCoroutine(DelayedFlash(Random.Range(m_minDelay, m_maxDelay)));
		renderer.enabled = false;
	}
	
	protected IEnumerator DelayedFlash(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		// An automatic flash is skipped when a flash happened within the last m_minDelay seconds.
		if (m_autoFlash && Time.time - m_lastFlashTime > m_minDelay)
		{
			Flash();
		}
        yield return new WaitForSeconds(m_fadeTime);
		// Each cycle starts a fresh coroutine for the next random wait.
		StartCoroutine(DelayedFlash(Random.Range(m_minDelay, m_maxDelay)));
	}
	
	protected IEnumerator FadeOut(int id)
	{
		float t = 0;
		while( t < m_fadeTime)
		{
            Color color = renderer.material.color;
            color.a = 0.5f * (1f - t / m_fadeTime);
            renderer.material.color = color;
			yield return 1;
			// A newer Flash has raised the id, so this fade stops rather than fight over alpha and
			// hide the new flash early.
			if( m_currentID != id ) yield break;
			t += Time.deltaTime;
		}
		renderer.enabled = false;
	}
	
	protected int GetNewCoroutineID()
	{
		return m_currentID += 1;
	}
}

/*
 * Runs one spawned hint. Start turns on every emitter and runs _ParticleLife, which marks the
 * InteractTip as hinted and waits for m_lifetime seconds or a StopEarly call. It then stops
 * emitting, clears the tip's hint, waits until each emitter has no particles left or is gone, and
 * destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HintParticleController : MonoBehaviour
{
	
	public float m_lifetime = 3.0f;
	public InteractTip m_interactTip;
	public List<ParticleEmitter> m_emitters = new List<ParticleEmitter>();
	
	
	private float m_runningTime = 0.0f;
	private bool m_stopEarly = false;
	
	
	void Start ()
	{
		foreach(ParticleEmitter pe in m_emitters) {
			pe.emit = true;
		}
		
		StartCoroutine(_ParticleLife());
	}
		
	public IEnumerator _ParticleLife()
	{
		if (m_interactTip != null) {
			m_interactTip.Hint(true);
		}
		
		// Elapsed time is summed from deltaTime, so a lifetime of 3 at 60 fps lasts about 180
		// frames.
		while(m_runningTime < m_lifetime && !m_stopEarly) {
			m_runningTime += Time.deltaTime;
			yield return null;	
		}

		foreach(ParticleEmitter pe in m_emitters) {
			if (pe != null) {
				pe.emit = false;
			}
		}
		
		if (m_interactTip != null) {
			m_interactTip.Hint(false);
		}
		
		int finishedParticles = 0;
		Debug.Log("Particles to KILL: " + m_emitters.Count);
		// The count is redone each frame, and destroyed emitters count as finished. An empty list
		// skips the wait entirely.
		while(finishedParticles < m_emitters.Count) {
			finishedParticles = 0;
			for (int i = 0; i < m_emitters.Count; i++) 
			{
				if (m_emitters[i] != null) {
					if (m_emitters[i].particleCount == 0) {
						finishedParticles++;
					}
				} else {
					finishedParticles++;
				}
			}
			
			yield return null;
		}
		
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Only sets a flag; the lifetime loop sees it on its next frame.
	/// </summary>
	public void StopEarly()
	{
		m_stopEarly = true;
	}
	
	
	
}

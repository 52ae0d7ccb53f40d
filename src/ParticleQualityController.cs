/*
 * Scales its emitter's min and max emission by DifficultyManager.s_quality. The original rates are
 * captured on the first call, so a quality of 0.5 always turns a rate of 10 into 5, however often
 * SetQuality runs.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleEmitter))]
public class ParticleQualityController : MonoBehaviour
{
	private bool m_haveDefaults = false;
	public float m_defaultMinEmitRate = 0.0f;
	public float m_defaultMaxEmitRate = 0.0f;
	
	private void Start()
	{
		SetQuality();
	}
	
	public void SetQuality()
	{
		if(!m_haveDefaults)
		{
			m_defaultMinEmitRate = particleEmitter.minEmission;
			m_defaultMaxEmitRate = particleEmitter.maxEmission;
			m_haveDefaults = true;
		}
		
		particleEmitter.minEmission = DifficultyManager.s_quality * m_defaultMinEmitRate;
		particleEmitter.maxEmission = DifficultyManager.s_quality * m_defaultMaxEmitRate;
	}
}

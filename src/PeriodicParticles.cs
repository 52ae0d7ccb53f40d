/*
 * After each random delay between min and max, plays m_sfx and emits a particle burst. The
 * emission is held back in m_missedDelay steps while a SkippableLockout is active or the current
 * meta state's flag is off. Syncing gives each new state a flag that defaults to true.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Effects/Periodic Particles")]
public class PeriodicParticles : MonoBehaviour, IMetaStateControlled
{
	public float m_minDelay = 2;
	public float m_maxDelay = 8;
	public float m_missedDelay = 1f;
    public AudioClip[] m_sfx;
	[HideInInspector] public LinkedBool[] m_info;
	
	protected ParticleEmitter m_emitter;
	
	protected MetaState m_controller;
	public MetaState Controller
	{
		get
		{
			if ((Application.isEditor && !Application.isPlaying) || !m_controller)
				m_controller = MetaState.FindController(transform);
			return m_controller;
		}
		set
		{
			m_controller = value;
		}
	}

	public void SyncToMetaState()
	{
		if (Controller != null)
		{
			Controller.StandardSync(this, ref m_info, delegate(LinkedBool lb) { lb.val = true; });
		}
	}
	public void OnMetaStateChange()
	{
	}
	
	protected IEnumerator Start()
	{
		m_emitter = GetComponent<ParticleEmitter>();
		
		while( true )
		{
			yield return new WaitForSeconds(Random.Range(m_minDelay, m_maxDelay));

            // m_info is indexed by the state number, so it must have been synced to the
            // controller's state list.
            while (SkippableLockout.Active || (Controller && !m_info[Controller.State].val))
            {
        		yield return new WaitForSeconds(m_missedDelay);
    		}
		
			AudioManager.PlaySFX(m_sfx);
            m_emitter.Emit();
		}
	}
}

/*
 * Drives a fairy's appearance from the hint bar phases reported by HintCompanion. While charging,
 * it holds the discharge animation on its last frame and shows the charging sprite. When full, it
 * cross-fades to the full animation and sprite while the wings flutter. On discharge, it fades
 * back. Start caches both sprites' UVs so they can be restored after being faded to null.
 */
using UnityEngine;
using System.Collections;

public class FairyHintCompanion : HintCompanion
{
	public Sprite m_fairyCharging;
	public Sprite m_fairyFull;
	
	public SpriteAnimation m_fairyWings;
	
	public AnimationClip m_dishargeAnim;
	public AnimationClip m_fullAnim;
	
	protected SpriteUV m_fairyChargingUV;
	protected SpriteUV m_fairyFullUV;
	
	protected bool m_charging = false;
	
	protected bool m_wingsFlutter = false;
	
	void Start()
	{
		m_fairyChargingUV = m_fairyCharging.GetSpriteUV();
		m_fairyFullUV = m_fairyFull.GetSpriteUV();
	}
	
	protected override void Charging(float fill)
	{
		if(m_charging == false)
		{
			// These steps pose the object at the discharge clip's final frame through a single
			// Sample, then disable the clip again so it is not left running. m_charging makes this
			// setup happen once per charge, although Charging is called every frame.
			animation.Stop();
			animation[m_dishargeAnim.name].normalizedTime = 1.0f;
			animation[m_dishargeAnim.name].weight = 1.0f;
			animation[m_dishargeAnim.name].enabled = true;
			
			animation.Sample();
			
			animation[m_dishargeAnim.name].enabled = false;
			animation[m_dishargeAnim.name].weight = 0.0f;
			
			// Each sprite fades only if it is not already in its target state, so repeated charges
			// do not restart fades.
			if(m_fairyCharging.GetSpriteUV() == null)
			{
				m_fairyCharging.FadeToSpriteUV(m_fairyChargingUV, 0.5f);
			}
			if(m_fairyFull.GetSpriteUV() != null)
			{
				m_fairyFull.FadeToSpriteUV(null, 0.5f);
			}
			m_fairyWings.Stop();
			m_charging = true;
		}
	}
	
	protected override void Full()
	{
		m_charging = false;
		
		animation.CrossFade(m_fullAnim.name);
		m_fairyCharging.FadeToSpriteUV(null, m_fullAnim.length);
		m_fairyFull.FadeToSpriteUV(m_fairyFullUV, m_fullAnim.length);
		
		StartCoroutine(_Wings());
	}
	
	protected IEnumerator _Wings()
	{
		// This guard keeps a second coroutine from starting while the wings are already fluttering
		// from an earlier Full.
		if(m_wingsFlutter == true) { yield break;}
		
		m_wingsFlutter = true;
		m_fairyWings.Play();
		// The wings keep playing for exactly as long as the full animation does.
		while(animation.IsPlaying(m_fullAnim.name)) { yield return null;}
		m_fairyWings.Stop();
		m_wingsFlutter = false;
	}
	
	protected override void Discharge()
	{
		m_charging = false;
		
		animation.CrossFade(m_dishargeAnim.name, m_dishargeAnim.length);
		m_fairyCharging.FadeToSpriteUV(m_fairyChargingUV, m_dishargeAnim.length);
		m_fairyFull.FadeToSpriteUV(null, m_dishargeAnim.length);
	}
}

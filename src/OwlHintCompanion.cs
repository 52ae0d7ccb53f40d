/*
 * Shows an owl's hint state: the owl sleeps while the bar charges, wakes and fades in a glow when
 * full, and fades the glow out on discharge.
 */
using UnityEngine;

public class OwlHintCompanion : HintCompanion
{

	public Animation m_headAnim;
	public AnimationClip m_sleepingClip;
	public AnimationClip m_awakeClip;

	public Sprite m_glowSprite;

	protected SpriteUV m_glowUV;

	public float m_fullTime = 0.5f;
	public float m_dischargeTime = 0.5f;

	void Start() {
		m_glowUV = m_glowSprite.GetSpriteUV();
		// The glow UV is cached first so it can be restored later; the sprite then starts hidden.
		m_glowSprite.FadeToSpriteUV(null, 0.0f);
	}
	
	/// <summary>
	/// Checking IsPlaying keeps the cross-fade from restarting on every frame that Charging is
	/// called.
	/// </summary>
	protected override void Charging(float fill) {
		// play sleeping animation if not already
		if (!m_headAnim.IsPlaying(m_sleepingClip.name))
			m_headAnim.CrossFade(m_sleepingClip.name, m_dischargeTime);
	}
	
	protected override void Full() {
		Debug.Log ("Fade In GlowSprite");

		m_headAnim.CrossFade(m_awakeClip.name, m_fullTime);
		m_glowSprite.FadeToSpriteUV(m_glowUV, m_fullTime);

	}
	
	protected override void Discharge() {
		Debug.Log ("Fade Out GlowSprite");
		m_glowSprite.FadeToSpriteUV(null, m_dischargeTime);

	}


}

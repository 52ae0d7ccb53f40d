/*
 * Makes a sprite blink at random: after a random start delay of up to a second, it loops showing
 * for m_minOn to m_maxOn seconds, fading out, hiding for m_minOff to m_maxOff seconds and fading
 * back to its starting look.
 */
using UnityEngine;
using System.Collections;

public class RandomVisibilty : MonoBehaviour {
	Sprite m_sprite;
	SpriteUV m_spriteUV;
	
	public float m_minOff = 0;
	public float m_minOn = 0;
	public float m_maxOff = 1;
	public float m_maxOn = 1;
	public float m_fadeTime = 0.25f;
	
	void Start () {
		m_sprite = GetComponent<Sprite>();
		
		if (m_sprite != null)
		{
			m_spriteUV = m_sprite.GetSpriteUV();
			StartCoroutine(_RandomVisibility());		
		}
		else
		{
			// Without a Sprite the component removes itself.
			Destroy(this);
		}
	}
	
	System.Collections.IEnumerator _RandomVisibility() {
		yield return new WaitForSeconds(Random.Range(0f, 1f));
		
		while (gameObject.active){
		
			yield return new WaitForSeconds(Random.Range(m_minOn, m_maxOn));
			yield return m_sprite.FadeToSpriteUV(null, m_fadeTime);
			yield return new WaitForSeconds(Random.Range(m_minOff, m_maxOff));
			yield return m_sprite.FadeToSpriteUV(m_spriteUV, m_fadeTime);
		}
	}
}

/*
 * Plays an optional sound and waits 2.5 seconds. It then lowers the sprite's alpha by 0.01 per
 * frame, 100 frames from full, and destroys its object.
 */
using UnityEngine;
using System.Collections;

public class Splat : MonoBehaviour 
{
	Sprite MySprite;
	public AudioClip SplatSFX;
	
	void Start () 
	{
		MySprite = gameObject.GetComponent<Sprite>();
		if(SplatSFX != null)
		{
			AudioManager.PlaySFX (SplatSFX);
		}
		StartCoroutine("FadeOut");
	}
	
	IEnumerator FadeOut()
	{
		yield return new WaitForSeconds(2.5f);
		MySprite.SyncTintColorStart();
		while(MySprite.m_adjustedColor.a > 0)
		{
			MySprite.m_adjustedColor.a -= 0.01f;
			yield return 0;
		}
		MySprite.SyncTintColorStop();
		yield return 0;
		Destroy(this.gameObject);
	}
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shows its sprites one by one, then hides them all together.
/// </summary>
public class ChainAppearance : MonoBehaviour {
	public List<Sprite> m_sprites;
	private List<SpriteUV> m_spriteUVs = new List<SpriteUV>();
	private int m_index=0;
	
	public float m_fade = 0.5f;
	public float m_chainDelay = 0.5f;
	
	
	void Start(){
		for(int i = 0; i < m_sprites.Count; i++){
			m_spriteUVs.Add(m_sprites[i].GetSpriteUV());
 			// Stores each sprite's UV and hides it, so the chain can fade it back in later.
 			m_sprites[i].FadeToSpriteUV(null, 0f);
		}
	}
	
	public void StartChain(){
		StartCoroutine(_Chain());
	}
	
	private IEnumerator _Chain(){
		// m_index is 1 while a chain runs, so a StartChain meanwhile starts no second chain.
		if(m_index>0){
			yield break;
		}
		m_index = 1;
		
		for(int i = 0; i < m_sprites.Count; i++){
			m_sprites[i].FadeToSpriteUV(m_spriteUVs[i], m_fade);
			yield return new WaitForSeconds(m_chainDelay);
		}
		
		for(int i = 0; i < m_sprites.Count; i++){
			m_sprites[i].FadeToSpriteUV(null, m_fade);
		}
		m_index = 0;
		
		yield return null;
	}
	
	void OnDisable(){
		// Deactivating the object stops the running chain, so the next StartChain may run again.
		m_index = 0;
	}
}

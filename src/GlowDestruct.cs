/*
 * Destroys its own GameObject once 1.1 seconds have passed and the first child's animation has
 * stopped. It needs a child with an Animation component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GlowDestruct : MonoBehaviour {
    private IEnumerator Destruct() {
        
        yield return new WaitForSeconds(1.1f);
        
        while(transform.GetChild(0).animation.isPlaying) {
            
            yield return null;
        }
        
        Destroy(gameObject);
    }
    
    private void Start() {
        StartCoroutine("Destruct");
    }
}

/*
 * Plays Idle from Awake, falling back to this object's own Animation. StartLine loops the
 * Talk_Name clip; EndLine sets it to play once and then plays EyeBlink.
 */
using UnityEngine;

public class DialogCharacterController : MonoBehaviour
{
    public Animation Idle;
 	public Animation Talk;
    public Animation EyeBlink;

    public string Talk_Name;

    // Use this for initialization
    void Awake() {
        if (Idle == null && animation != null)
            Idle = animation;

 		Idle.Play();
 	}

 	public void StartLine() {
 		if (Talk != null && !Talk.isPlaying) {
 			Talk[Talk_Name].wrapMode = WrapMode.Loop;
 			Talk.Play();
 		}
 	}
 	
 	public void EndLine() {
 		if (Talk != null) {
 			Talk[Talk_Name].wrapMode = WrapMode.Once;
 		}
 		
 		if (EyeBlink != null) {
 			EyeBlink.Play();
 		}
 	}
}

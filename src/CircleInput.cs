/*
 * Passes a release on one spinner to CircleController.Rotate with this spinner's ID, playing
 * SpinSound first. Lock and Unlock, sent during a turn, make it ignore releases.
 */
using UnityEngine;

public class CircleInput : MonoBehaviour {
    
    public CircleController Controller;
    
    public int ID;
    
    public bool Locked;
    
    public AudioClip SpinSound;
    
    private void OnInputUp() {
        if(!Locked) {
            if(SpinSound != null) {
                AudioManager.PlaySFX(SpinSound);
            }
            Controller.Rotate(ID);
        }
    }
    
    public void Lock() {
        Locked = true;
    }
    
    public void Unlock() {
        Locked = false;
    }
}

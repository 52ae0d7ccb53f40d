/*
 * Passes a release on a plank to BridgeController.GrabPiece and lets the controller turn its hover
 * glow off and on.
 */
using UnityEngine;

public class GrabPiece : MonoBehaviour {
    
    public BridgeController Controller;
    
    public HoverGlow Glow;
    
    private void OnInputUp() {
        Controller.GrabPiece(gameObject);
    }
    
    public void LockGlow() {
        Glow.CanGlow = false;
    }
    
    public void UnlockGlow() {
        Glow.CanGlow = true;
    }
}

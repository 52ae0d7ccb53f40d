/*
 * Handles one puzzle tile. It forwards taps to DoorBlockController.SetDial with its current board
 * position and reacts to controller messages: AllowGlow, SetCorrect, Swap, SetPosition and Lock.
 * Its glow sprite stays blank from Start until AllowGlow, and SetCorrect switches between the
 * hover glow and a steady glow.
 */
using UnityEngine;

public class DoorBlockTile : MonoBehaviour {
    public DoorBlockController Controller;
    public int CurrentPosition;
    bool Lockinput;
    public AudioClip SwapSound;
    HoverGlow hoverGlow;
    public Sprite GlowSprite;
    SpriteUV GlowUV;
    bool Correct = false;
	
	/// <summary>
	/// Saves the glow sprite's UV and then clears it, so nothing shows until AllowGlow restores the
	/// saved UV.
	/// </summary>
	void Start () {
        hoverGlow = transform.GetComponent<HoverGlow>();
        hoverGlow.enabled = false;
        GlowUV = GlowSprite.GetSpriteUV();
        GlowSprite.SetSpriteUV(null);
	}
    
    public void AllowGlow() {
        GlowSprite.SetSpriteUV(GlowUV);
        hoverGlow.CanGlow = true;
        hoverGlow.enabled = true;
    }
    
    public void SetCorrect(bool corr) {
        // Acts only on a change, so repeated checks do not restart the fade.
        if(Correct != corr) {
            Correct = corr;
            if(Correct) {
                hoverGlow.enabled = false;
                GlowSprite.GetComponent<Renderer>().enabled = true;
                GlowSprite.FadeToSpriteUV(GlowUV, 0.2f);
            }
            else {
                GlowSprite.GetComponent<Renderer>().enabled = false;
                hoverGlow.enabled = true;
            }
        }
    }
    
    void OnInputUp() {
        // Taps are ignored before the item is used, after completion, or once Lock has run.
        if(Controller.ItemUsed.Value && !Controller.Complete.Value && !Lockinput) {
            if(SwapSound!= null) AudioManager.PlaySFX(SwapSound);
            Controller.SetDial(transform, CurrentPosition);
        }
    }
    
    // Swaps at the end of a minigame
    public void Swap() {
        // Ignores Lockinput, so Skip can still move tiles after locking them all.
        if(SwapSound != null) AudioManager.PlaySFX(SwapSound);
        Controller.SetDial(transform, CurrentPosition);
    }
    
    /// <summary>
    /// Set by SwapTiles to the partner tile's old position.
    /// </summary>
    public void SetPosition(int position) {
        CurrentPosition = position;
    }
    
    public void Lock() {
        Lockinput = true;
    }
}

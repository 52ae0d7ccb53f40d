/*
 * Drives one slider by sampling a named animation at five poses, 0 to 4, a quarter of the clip
 * apart. Each step moves one pose and turns back at the ends, while every slider stays locked
 * through the controller. At the end of a step the slider snaps to its pose, shows or hides its
 * glow on reaching EndPos, and asks the controller to check for completion.
 */
using UnityEngine;
using System.Collections;

public class PortraitSliderInput : MonoBehaviour {
    public PortraitSliderController Controller;
    
    int CurrentPos;
    
    public int StartPos = 4;
    bool Direction = true;
    
    /// <summary>
    /// Must lie in 0 to 4, the poses MoveToNext can reach, or the controller's Skip never finishes.
    /// </summary>
    public int EndPos;
    
    public string AnimName;
    
    bool Transitioning = false;

    public bool Locked;
    
    public Sprite GlowSprite;
    SpriteUV GlowUV;
    bool Glowing;

    public AudioClip Click;
    public AudioClip Correct;

    void Start() {
    	// Keeps the glow's UV and clears the sprite, so the glow stays hidden until the slider
    	// reaches EndPos.
    	GlowUV = GlowSprite.GetSpriteUV();
    	
    	GlowSprite.SetSpriteUV(null);
    	CurrentPos = StartPos;
    	// Pose n sits at normalized time 0.25 × n, so the default StartPos 4 shows the end of the
    	// clip. Enabling the state for one Sample call and then disabling it holds that pose
    	// without playing the clip.
    	animation[AnimName].normalizedTime = 0.25f * CurrentPos;
    	animation[AnimName].weight = 1.0f;
		animation[AnimName].enabled = true;
		animation.Sample();
		animation[AnimName].enabled = false;
		animation[AnimName].weight = 0.0f;
    }
    
    void OnInputUp() {
    	// Clicks are ignored until the controller's ItemUsed flag is set; Skip moves without
    	// that check.
    	if(Controller.ItemUsed.Value) {
    		Skip();
    	}
    }
    
    public void Skip() {
    	if(!Locked) {
            if (Click != null) {
                AudioManager.PlaySFX(Click);
            }

    		Transitioning = true;
    		StartCoroutine("MoveToNext");
    	}
    }
    
    public bool IsTransitioning() {
    	return Transitioning;
    }
    
    public void LockInput() {
    	Locked = true;
    }
    
    public void UnlockInput() {
    	Locked = false;
    }
    
    IEnumerator MoveToNext() {
    	float NormalizedTime = animation[AnimName].normalizedTime;
    	float Speed = 0.5f;
    	
    	int OldPos = CurrentPos;
    	
    	Controller.LockInput();
    	// Steps back and forth: from pose 0 the next is 1, and from pose 4 it is 3, so a start at
    	// 4 runs 4, 3, 2, 1, 0, 1, 2.
    	if(Direction) {
    		CurrentPos--;
    		if(CurrentPos < 0) {
    			Direction = false;
    			CurrentPos = 1;
    		}
    	}
    	else {
    		CurrentPos++;
    		if(CurrentPos > 4) {
    			Direction = true;
    			CurrentPos = 3;
    		}
    	}
    	
    	// At 0.5 normalized units a second, a 0.25 step takes about half a second. The loop ends
    	// once the time passes the target pose, checked after each frame.
    	while(Transitioning) {
    		if(Direction) {
    			NormalizedTime-=Speed*Time.deltaTime;
    		}
    		else {
    			NormalizedTime+=Speed*Time.deltaTime;
    		}
    		
    		animation[AnimName].normalizedTime = NormalizedTime;
   			animation[AnimName].weight = 1.0f;
			animation[AnimName].enabled = true;
			animation.Sample();
			animation[AnimName].enabled = false;
			animation[AnimName].weight = 0.0f;
    		
    		yield return 0;
    		
    		if(CurrentPos > OldPos && NormalizedTime > 0.25f*CurrentPos) {
    			Transitioning = false;
    		}
    		else if(CurrentPos < OldPos && NormalizedTime < 0.25f*CurrentPos) {
    			Transitioning = false;
    		}
    	}
    	
    	// Snaps to the exact pose, because the last frame usually overshoots it.
    	NormalizedTime = 0.25f*CurrentPos;
    	
   		animation[AnimName].normalizedTime = NormalizedTime;
   		animation[AnimName].weight = 1.0f;
		animation[AnimName].enabled = true;
		animation.Sample();
		animation[AnimName].enabled = false;
		animation[AnimName].weight = 0.0f;
    	
   		if(CurrentPos == EndPos && !Glowing) {
   			Glowing = true;
   			
   			GlowSprite.FadeToSpriteUV(GlowUV, 0.2f);

            if (Correct != null) {
                AudioManager.PlaySFX(Correct);
            }
   		}
   		else if(CurrentPos != EndPos && Glowing) {
   			Glowing = false;
   			
   			GlowSprite.FadeToSpriteUV(null, 0.2f);
   		}
   		
    	Controller.UnlockInput();
    	Controller.CheckComplete();
    }
    
    public bool Complete() {
    	if(CurrentPos == EndPos) {
    		return true;
    	}
    	return false;
    }
}

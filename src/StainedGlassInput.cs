/*
 * Acts as one tile of the stained glass puzzle, holding its current and target positions and
 * forwarding clicks to the controller's SetSprite. A glow sprite is shown while the tile is
 * selected or in place. Start expects the tile sprite as the first child and the glow sprite as
 * that child's first child. The controller calls SwapSprite to hand it its partner's sprite and
 * position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StainedGlassInput : MonoBehaviour
{
	public StainedGlassController Controller;
	public int CurrentPosition;
	public int Side;
	public int FinalPosition;
	public AudioClip SwapSound;
	
	private Sprite Glows;
	private SpriteUV GlowUV;
	private HoverGlow Glow;
	private bool Lockinput;
	private bool Complete;
	private bool Selected;
	private bool ClearChoice;
	private bool Correct;
	private Sprite CurrentSprite;
	
	private void Start()
	{
		CurrentSprite = transform.GetChild(0).GetComponent<Sprite>();
		Glows = transform.GetChild(0).GetChild(0).GetComponent<Sprite>();
		Glow = transform.GetComponent<HoverGlow>();
		GlowUV = Glows.GetSpriteUV();
	}
	
  private void OnInputUp()
	{
	    
		// Clicks count only before completion, after ItemUsed is set and while the tile is not
		// locked.
		if (!Controller.Complete.Value && Controller.ItemUsed.Value && !Lockinput)
		{
			if (SwapSound != null)
			{
				AudioManager.PlaySFX (SwapSound);
			}

		    // The glow appears only when the controller accepts the tile into the selection.
		    if (Controller.SetSprite(transform, CurrentSprite.GetSpriteUV (), CurrentPosition, Side))
		    {
		        Glow.enabled = false;
		        Glows.renderer.enabled = true;
		        Glows.FadeToSpriteUV(GlowUV, 0.2f);
		        Selected = true;
		    }
		}
		else if (Selected)
		{
		    Selected = false;
		    Controller.SetSprite();
		    Glow.enabled = true;
		    Glows.FadeToSpriteUV(null, 0.2f);
		}
		else if (ClearChoice)
		{
		    Controller.SetSprite();
		}
	}
	
	/// <summary>
	/// Skip uses this to select the tile as if it had been clicked, without the lock and ItemUsed
	/// checks; the result of SetSprite is ignored.
	/// </summary>
	public void Swap()
	{
		if (SwapSound != null)
		{
			AudioManager.PlaySFX (SwapSound);
		}

	    Controller.SetSprite(transform, CurrentSprite.GetSpriteUV (), CurrentPosition, Side);
	    Glow.enabled = false;
	    Glows.renderer.enabled = true;
	    Glows.FadeToSpriteUV(GlowUV, 0.2f);
	}
	
	public void SwapSprite(SpriteUV ChangeSprite, int NewPos)
	{
	    Selected = false;
		CurrentPosition = NewPos;
		// Complete is recomputed from the new position, and the glow is hidden after the fade.
		CurrentSprite.FadeToSpriteUV(ChangeSprite, 0.2f);
		StartCoroutine("GlowFade");
        if (FinalPosition == CurrentPosition)
		{
            Complete = true;
		}
		else
        {
			Complete = false;
        }
	}
	
	public void ClearGlow()
	{
	    StartCoroutine("GlowFade");
	}
	
	private IEnumerator GlowFade()
	{
        yield return new WaitForSeconds(0.2f);
		Glow.renderer.enabled = false;
        Glow.enabled = true;
	}
	
	public void AllowGlow()
	{
	    Glows.SetSpriteUV(GlowUV);
	    Glow.CanGlow = true;
	    Glow.enabled = true;
	}
	
	public void SetCorrect(bool corr)
	{
        // Acts only when the value changes, so repeated isComplete calls do not restart the fade.
        if (Correct != corr)
        {
            Correct = corr;
            if (Correct)
            {
		        Glow.enabled = false;
                Glows.renderer.enabled = true;
                Glows.FadeToSpriteUV(GlowUV, 0.2f);
            }
            else
            {
                Glow.renderer.enabled = false;
                Glow.enabled = true;
            }
        }
	}
	
	/// <summary>
	/// Recomputes completeness from the positions and refreshes the correct-glow to match.
	/// </summary>
	public bool isComplete()
	{
	    if (FinalPosition == CurrentPosition)
		{
            Complete = true;
		}
		else
        {
			Complete = false;
        }
        SetCorrect(Complete);
        
        return Complete;
	}
	
	public void Lock()
	{
		Lockinput = true;
	}
	
	public void InactiveSide()
	{
		Lockinput = true;
		ClearChoice = true;
	}
	
	/// <summary>
	/// Also turns hover glow back on.
	/// </summary>
	public void Unlock()
	{
	    Glow.enabled = true;
		Lockinput = false;
		ClearChoice = false;
	}
}

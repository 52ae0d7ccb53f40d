/*
 * One tappable piece of the ring puzzle. It shows its image on its first child and a glow on that
 * child's own first child. It reports taps to CrowController.SetSprite with its position, ring and
 * FinalPosition, and takes a new image and position through SwapSprite. The controller switches
 * its input with Lock, InactiveCircle and Unlock through SendMessage.
 */
using UnityEngine;
using System.Collections;

public class CrowInput : MonoBehaviour
{
    public CrowController   Controller;

    public int    CurrentPosition;
    public int    Circle;

    public int    FinalPosition;

    public AudioClip SwapSound;

    Sprite  Glows;
    SpriteUV    GlowUV;

    bool Lockinput = false;

    bool Complete = false;

    bool ClearChoice = false;

    Sprite  CurrentSprite;

    void Start()
    {
        CurrentSprite = transform.GetChild(0).GetComponent<Sprite>();

        Glows = transform.GetChild(0).GetChild(0).GetComponent<Sprite>();

        GlowUV = Glows.GetSpriteUV();

        Glows.FadeToSpriteUV(null, 0f);
    }

    /// <summary>
    /// A locked piece acts only when InactiveCircle set ClearChoice; the tap then cancels the other
    /// ring's pick instead of picking this piece.
    /// </summary>
    void OnInputUp()
    {
        if (!Controller.Complete.Value && !Lockinput)
        {
            if (SwapSound != null)
            {
                AudioManager.PlaySFX(SwapSound);
            }

            Controller.SetSprite(transform, CurrentSprite.GetSpriteUV(), CurrentPosition, Circle, FinalPosition);

            Glows.FadeToSpriteUV(GlowUV, 0.1f);
        }
        else if (ClearChoice)
        {
            Controller.SetSprite();
        }
    }

    public void Swap()
    {
        if (SwapSound != null)
        {
            AudioManager.PlaySFX(SwapSound);
        }

        Controller.SetSprite(transform, CurrentSprite.GetSpriteUV(), CurrentPosition, Circle, FinalPosition);

        Glows.enabled = true;
        Glows.FadeToSpriteUV(GlowUV, 0.1f);
    }

    /// <summary>
    /// CurrentPosition is the value of the image now shown; the piece is solved when it equals
    /// FinalPosition, which isComplete recomputes.
    /// </summary>
    public void SwapSprite(SpriteUV ChangeSprite, int NewPos)
    {


        CurrentPosition = NewPos;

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

    /// <summary>
    /// Waits out the 0.2-second image fade before dimming the glow.
    /// </summary>
    IEnumerator GlowFade()
    {
        yield return new WaitForSeconds(0.2f);

        Glows.FadeToSpriteUV(null, 0.1f);
    }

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

        return Complete;
    }

    public void Lock()
    {
        Lockinput = true;
    }

    public void InactiveCircle()
    {
        Lockinput = true;
        ClearChoice = true;
    }

    public void Unlock()
    {
        Lockinput = false;
        ClearChoice = false;
    }
}

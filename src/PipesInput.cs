/*
 * Forwards clicks on one pipe to PipesController.SetPipe with the pipe's transform and 1-based
 * slot number. The controller rewrites that slot number through SetPosition after each swap.
 */
using UnityEngine;

public class PipesInput : MonoBehaviour {


    public PipesController Controller;
    public int CurrentPosition;
    private bool Lockinput;
    public AudioClip SwapSound;
    public AudioClip UpSound;

    void OnInputUp()
    {
        if (!Controller.PipesComplete.Value)
        {
            if (!Lockinput)
            {
                if (UpSound != null)
                {
                    AudioManager.PlaySFX(UpSound);
                }
             Controller.SetPipe(transform, CurrentPosition);   
            }
        }
    }

    /// <summary>
    /// Unlike a click, Swap skips the Lockinput and PipesComplete checks.
    /// </summary>
    public void Swap()
    {
        if (SwapSound != null)
        {
            AudioManager.PlaySFX(SwapSound);
        }

        Controller.SetPipe(transform, CurrentPosition);   
    }

    public void SetPosition(int position)
    {
        CurrentPosition = position;
    }

    public void Lock()
    {
        Lockinput = true;
    }

    public void Unlock()
    {
        Lockinput = false;
    }
}

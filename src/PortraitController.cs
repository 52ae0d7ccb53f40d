/*
 * Handles the portrait minigame's hint and completion. Update registers the component as the hint
 * user and logs the start while the zoom-up named in the current MinigameInfo is open, enabled and
 * not completed, and unregisters it otherwise. A hint runs Skip, which turns on each CompleteVars
 * flag in order, then sets CompletedBool, closes the zoom-up, plays the completion sound and
 * prompts CompletePL.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[Prompter(ComponentPrompterColor.Minigame)]
public class PortraitController : MonoBehaviour, IMetaStateControlled, IHintUser {

    private const string MinigameName = "Portrait MG";
    private bool isRegistered;

    // ----------------------------------------------------------
    // IMetaStateControlled
    #region IMetaStateControlled
    protected MetaState m_controller;
    private bool m_setCurrentState;
    public TaggedText Instructions;
    
    public MinigameInfo[] m_stateInfo = new MinigameInfo[0];
    
    /// <summary>
    /// Re-resolved in edit mode and whenever the cached reference tests false.
    /// </summary>
    public MetaState Controller
    {
        get
        {
            if ( ( Application.isEditor && !Application.isPlaying ) || !m_controller )
            {
                m_controller = MetaState.FindController( transform );
            }
            
            return m_controller;
        }
        set
        {
            m_controller = value;
        }
    }
    
    public void SyncToMetaState()
    {
    }

    public MinigameInfo CurrentStateInfo()
    {
        return m_stateInfo[Controller.State];
    }
    
    /// <summary>
    /// Checks that a controller exists and that its state has an entry in m_stateInfo; after the
    /// first valid call it has no further effect.
    /// </summary>
    public void OnMetaStateChange()
    {
        if ( Controller == null ) // for player with no Controller
        {
            Debug.LogWarning( name + " cannot handle callback without MetaState component" );
            return;
        }

        if ( Controller.State >= m_stateInfo.Length )
        {
            Debug.LogWarning( name + " lacks info for state " + Controller.State + ", is it synced?" );
            return;
        }
        if ( !m_setCurrentState )
        {
            m_setCurrentState = true;
        }
        else
        {
        }
    }
    #endregion
    // ----------------------------------------------------------

    #region IHintUser implementation

    public HintMode GetHintMode()
    {
        return HintMode.SKIP;
    }

    public HintUsageMode OnHintRequest()
    {
        // On a first hint, Skip clears RegisteredHintUser before its first yield, so the hint user
        // is dropped during this call.
        StartCoroutine("Skip");
        return HintUsageMode.CONSUME;
    }

    #endregion
 
    public StateBool[] CompleteVars;
    public StateBool CompletedBool;

    public AudioClip CompleteClip;
    public PromptableLauncher CompletePL;
    private bool SkipGame;

    IEnumerator Skip()
    {
        // A second hint while the skip runs is ignored.
        if (SkipGame)
            yield break;

        else
        {
            SkippableLockout.Add ();
            HintStatus.RegisteredHintUser = null;

            SkipGame = true;

            for (int i = 0; i < CompleteVars.Length; i++)
            {
                // Each flag fades in over 0.5 s, and the flags are set half a second apart. For
                // example, four flags take two seconds, followed by the further two-second pause.
                Appearance.CrossfadeTime = 0.5f;
                CompleteVars[i].Value = true;
                yield return new WaitForSeconds(0.5f);
            }

            yield return new WaitForSeconds(2.0f);
            // Clearing isRegistered means Update's unregister branch does not run for this close.
            isRegistered = false;
            CompletedBool.Value = true;
            
            if (Zoomup.Current != null)
            {
                Zoomup.Current.Close();
            }

            if (CompleteClip != null)
            {
                AudioManager.PlaySFX (CompleteClip);
            }

            // The lockout taken at the start is released before CompletePL is prompted.
            SkippableLockout.Subtract();
            
            if (CompletePL != null)
            {
                CompletePL.Prompt();
            }
        }
    }

    void Update ()
    {
        // The start is logged once per registration.
        if (Zoomup.Current != null && !isRegistered && Zoomup.Current.name == CurrentStateInfo().ZoomupName && CurrentStateInfo().enabled && !CurrentStateInfo().completed)
        {
            HintStatus.RegisteredHintUser = this;
            HintInstruction.ShowText(Instructions);
            isRegistered = true;
            
            Debug.Log ("### Start Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###" );
            Veltalia.HogAnalytics.startMinigame(MinigameName, DifficultyManager.GetDifficultyString());
        }

        else if (isRegistered)
        {
            if (Zoomup.Current == null || Zoomup.Current.name != CurrentStateInfo().ZoomupName || !CurrentStateInfo().enabled || CurrentStateInfo().completed)
            {
                isRegistered = false;
                HintStatus.RegisteredHintUser = null;
            }
        }
    }
}

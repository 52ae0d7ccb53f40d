/*
 * Runs a piano minigame in which keys must be pressed in the order listed in KeyIDs. PianoInput
 * keys call PressKey, which advances KeyIndex and CountState on a correct key and resets both on a
 * wrong one; the last correct key sets Complete and starts CompleteGame. Update makes this the
 * hint user while the current state's zoom-up is open, enabled and not completed. A hint runs
 * Skip, which sets SkipGame, replays the remaining keys and finishes the game itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[Prompter(ComponentPrompterColor.Minigame)]
public class PianoController : MonoBehaviour, IMetaStateControlled, IHintUser {

    private const string MinigameName = "Piano";
    private bool isRegistered;

    // ----------------------------------------------------------
    // IMetaStateControlled
    #region IMetaStateControlled
    protected MetaState m_controller;
    private bool m_setCurrentState;
    public TaggedText Instructions;
    
    public MinigameInfo[] m_stateInfo = new MinigameInfo[0];
    
    /// <summary>
    /// Re-resolved through FindController on every read in edit mode, and in play mode only when
    /// the cached reference tests false.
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
    /// The first valid callback sets m_setCurrentState; later ones change nothing, and neither do
    /// calls without a controller or without matching state info.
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

    /// <summary>
    /// Returns CONSUME even when Skip exits at once because a skip is already running.
    /// </summary>
    public HintUsageMode OnHintRequest()
    {
        HintStatus.RegisteredHintUser = null;
        StartCoroutine("Skip");

        return HintUsageMode.CONSUME;
    }

    #endregion

    public StateBool ItemUsed;
    public StateBool Complete;

    public StateInt CountState;
    public ActionQueue CompleteQueue;

    //Vars for game logic
    public List<int> KeyIDs;
    public List<PianoInput> SkipOrder;
    private bool SkipGame;
    /// <summary>
    /// Index into KeyIDs of the next expected key, which is also the count of correct presses in a
    /// row; Skip resumes from it.
    /// </summary>
    private int KeyIndex;

    public AudioClip CompleteClip;
    public AudioClip SwapClip;

    IEnumerator Skip()
    {
        if (SkipGame)
        {
            yield break;
        }
        SkippableLockout.Add ();

        HintStatus.RegisteredHintUser = null;

        SkipGame = true;

        // SkipOrder must list the keys in the same order as KeyIDs; the keys from KeyIndex on (those
        // not yet played) go through the normal input path, and the pauses are one second apart.
        for (int i = KeyIndex; i < SkipOrder.Count; i++)
        {
            // Goes through PianoInput.OnInputUp, so the key sound plays and PressKey runs; with
            // SkipGame set, PressKey neither resets on a mismatch nor finishes the game. Example:
            // at KeyIndex 2 of five keys, three keys play a second apart, then 1.5 seconds pass
            // before Complete is set.
            SkipOrder[i].Skip();
            yield return new WaitForSeconds(1f);
        }

        yield return new WaitForSeconds(1.5f);
        Complete.Value = true;
        
        if (CompleteClip != null)
        {
            AudioManager.PlaySFX (CompleteClip);
        }
        
        Debug.Log ("### End Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###" );
        Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
        
        if( Zoomup.Current != null )
        {
            Zoomup.Current.Close();
        }

        SkippableLockout.Subtract();
    }

    public void PressKey(int KeyID)
    {
        if (KeyID == KeyIDs[KeyIndex])
        {
            Appearance.CrossfadeTime = 0.2f;
            CountState.Value++;
            KeyIndex++;

            if (!SkipGame)
            {
                if (KeyIndex == KeyIDs.Count)
                {
                    // Set at once so PianoInput stops taking keys; CompleteGame sets it again
                    // after one second, then plays the sound, logs the end and closes the zoom-up.
                    Complete.Value = true;
                    StartCoroutine ("CompleteGame");
                }
            }
        }
        else
        {
            if (!SkipGame)
            {
                Appearance.CrossfadeTime = 0.2f;
                CountState.Value = 0;
                KeyIndex = 0;
            }
        }
    }

    IEnumerator CompleteGame()
    {
        yield return new WaitForSeconds(1f);
        Complete.Value = true;
    
        if (CompleteClip != null)
        {
            AudioManager.PlaySFX (CompleteClip);
        }
        
        Debug.Log ("### End Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###" );
        // PressKey starts this only while SkipGame is false, so this argument is normally true.
        Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
        
        if( Zoomup.Current != null )
        {
            Zoomup.Current.Close();
        }
    }

    void Update ()
    {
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
            // Zoomup.Current is tested first, so the name is never read from a null zoom-up; any
            // failed check unregisters.
            if (Zoomup.Current == null || Zoomup.Current.name != CurrentStateInfo().ZoomupName || !CurrentStateInfo().enabled || CurrentStateInfo().completed)
            {
                isRegistered = false;
                HintStatus.RegisteredHintUser = null;
            }
        }
    }

}

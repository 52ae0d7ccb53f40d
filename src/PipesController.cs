/*
 * Runs a pipe-swapping minigame in which Pipes holds the pipe transforms in slot order, and the
 * player swaps two pipes at a time until the slot names read Pipe 1 to 6 and back down to Pipe 1.
 * Clicks reach SetPipe, which stores the first pick in Pipe1 and the second in Pipe2 and starts
 * GlowOut for each. When both are set, GlowOut starts SwapTiles, which moves the pair, swaps their
 * list entries and slot numbers, then starts CheckTiles. CheckTiles records matching slots in
 * PlacedBools, clears both picks and finishes the game on a full match. A hint runs Skip, which
 * scripts the swaps itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[Prompter(ComponentPrompterColor.Minigame)]
public class PipesController : MonoBehaviour, IMetaStateControlled, IHintUser {

    private const string MinigameName = "Pipes";
    private bool isRegistered;

    // ----------------------------------------------------------
    // IMetaStateControlled
    #region IMetaStateControlled
    protected MetaState m_controller;
    private bool m_setCurrentState;
    public TaggedText Instructions;
    
    public MinigameInfo[] m_stateInfo = new MinigameInfo[0];
    
    /// <summary>
    /// Re-resolved in edit mode and whenever the cached reference tests false; otherwise the first
    /// lookup is reused.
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

    public List<Transform> Pipes;
    private List<Transform> StartPipes;
    public StateBool PipesComplete;
    public ActionQueue CompleteQueue;

    /// <summary>
    /// Pipe1 is the first pick and Pipe2 the second; both stay set through a swap until CheckTiles
    /// clears them, and Skip waits on Pipe1 becoming null.
    /// </summary>
    private Transform Pipe1;
    private Transform Pipe2;
    private bool Translating;

    /// <summary>
    /// 1-based slot numbers of the picks, handed to PipesInput.SetPosition after a swap.
    /// </summary>
    private int Pipe1Position;
    private int Pipe2Position;

    /// <summary>
    /// Set in normal play while a glow coroutine runs; SetPipe refuses clicks until GlowOut or
    /// GlowIn clears it.
    /// </summary>
    private bool GlowLock;
    private bool SkipGame;

    public AudioClip CompleteClip;
    public AudioClip SwapClip;

    /// <summary>
    /// One entry per slot, rewritten by CheckTiles after every swap; Skip reads it to avoid taking
    /// a pipe from a slot that already holds its expected name. CheckTiles reads slots 0 to 10, so
    /// both assume eleven slots.
    /// </summary>
    private bool[] PlacedBools = new bool[] {
        false,
        true,
        false,
        false,
        false,
        false,
        false,
        false,
        false,
        false,
        false,
    };

    IEnumerator Skip()
    {
        if (SkipGame)
            yield break;

        else
        {
            SkippableLockout.Add ();

            HintStatus.RegisteredHintUser = null;

            // A lone raised pick with no swap under way is lowered and dropped first, so the
            // scripted swaps start with nothing picked.
            if (Pipe1 != null && Pipe2 == null && !Translating)
            {
                Pipe1.GetChild(0).animation.Play("Lower");
                yield return new WaitForSeconds(Pipe1.GetChild(0).animation.GetClip("Lower").length);
                Pipe1 = null;
            }

              while (Translating)
              {
                   yield return 1;
              }

            SkipGame = true;
            // ID is the name expected in slot i. It counts up from 1, reaches 7 after slot 5, is
            // reset to 5 and then falls, giving 1,2,3,4,5,6,5,4,3,2,1 over the eleven slots, the
            // order CheckTiles tests.
            int ID = 1;
            bool IDDirection = true;

            for (int i = 0; i < Pipes.Count; i++)
            {
                Debug.Log("Pipe " + ID);

                // A misnamed slot becomes Pipe1 directly, bypassing SetPipe, and GlowOut raises
                // it.
                if (Pipes[i].name != ("Pipe " + ID))
                {
                    Pipe1 = Pipes[i];
                    Pipe1Position = i + 1;
                    StartCoroutine("GlowOut", 1);
                    Debug.Log("Pipe 1 Remove " + Pipes[i]);
                    yield return new WaitForSeconds(1.5f);

                    for (int j = 0; j < Pipes.Count; j++)
                    {
                        if (Pipes[j].name == ("Pipe " + ID))
                        {
                            // Takes the first slot with the expected name that PlacedBools does
                            // not mark as placed, so, for example, a Pipe 2 already correct in
                            // slot 1 is not pulled out to fill slot 9. Starting GlowOut for this
                            // second pick triggers SwapTiles.
                            if (!PlacedBools[j])
                            {
                                Pipe2 = Pipes[j];
                                Pipe2Position = j + 1;
                                StartCoroutine("GlowOut", 2);
                                Debug.Log("Pipe 2 Swap " + Pipes[j]);
                                yield return new WaitForSeconds(1.5f);
                                 break;
                            }
                        }
                    }
                }

                else
                {
                    Debug.Log("Pipe 1 Correct " + Pipes[i]);
                }

                // CheckTiles clears Pipe1 a quarter second after the swap ends, so each step waits
                // until its swap is done and checked; for a slot that was already correct, Pipe1
                // is normally null and this passes at once.
                while (Pipe1 != null)
                {
                    yield return 0;
                }

                if (IDDirection)
                {
                    ID++;
                }

                else
                {
                    ID--;
                }
                
                if (ID >= 7)
                {
                    ID = 5;
                    IDDirection = false;
                }
            }

            // CheckTiles does not finish the game in skip mode, so the sound, action queue and
            // analytics run here, with false as the analytics flag.
            yield return new WaitForSeconds(2.5f);

            if (CompleteClip != null)
            {
                AudioManager.PlaySFX( CompleteClip );
            }
            CompleteQueue.StartActionQueue();

            Debug.Log ("### End Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###" );
            Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);

            SkippableLockout.Subtract();
        }
    }

    public void SetPipe(Transform Pipe, int Position)
    {
        // While a glow animation or a swap is running, input is refused, but during skip playback
        // clicks are accepted.
        if ((PipesComplete.Value || GlowLock || Translating) && !SkipGame)
        {
            return;
        }


        if (SkipGame)
        {
            if (Pipe1 == null)
            {
                Pipe1 = Pipe;
                Pipe1Position = Position;
                StartCoroutine("GlowOut", 1);
            }

            else if (Pipe == Pipe1)
            {
                StopCoroutine("GlowOut");
                Pipe1.GetChild(0).animation.Play("Lower");
                StartCoroutine("GlowIn", 1);
                Pipe1 = null;
                Pipe1Position = 0;
            }

            else if (Pipe2 == null && Pipe != Pipe1)
            {
                Pipe2 = Pipe;
                Pipe2Position = Position;
                StartCoroutine("GlowOut", 2);
            }
        }

        else
        {
            // There are three cases. With no pick yet, this pipe becomes the first. The first pick
            // clicked again has its GlowOut stopped and is lowered and dropped, with GlowIn
            // lifting the lock after 0.25 s. Another pipe clicked while the second slot is empty
            // becomes the second pick. A click on a third pipe while both are set is dropped.
            if (Pipe1 == null)
            {
                Pipe1 = Pipe;
                Pipe1Position = Position;
                GlowLock = true;
                StartCoroutine("GlowOut", 1);
            }

            else if (Pipe == Pipe1)
            {
                GlowLock = true;
                StopCoroutine("GlowOut");
                Pipe1.GetChild(0).animation.Play("Lower");
                StartCoroutine("GlowIn", 1);
                Pipe1 = null;
                Pipe1Position = 0;
            }

            else if (Pipe2 == null && Pipe != Pipe1)
            {
                GlowLock = true;
                Pipe2 = Pipe;
                Pipe2Position = Position;
                StartCoroutine("GlowOut", 2);
            }
        }
    }

    IEnumerator GlowIn(int position)
    {   
        yield return new WaitForSeconds(0.25f);
        GlowLock = false;
    }

    /// <summary>
    /// The pipe is captured before the first yield, so a caller can clear Pipe1 right after
    /// starting this and that pipe still rises.
    /// </summary>
    IEnumerator GlowOut(int position)
    {
        Transform Pipe = Pipe1;

        if (position == 1)
        {
            Pipe = Pipe1;
            position = Pipe1Position;
        }

        else if (position == 2)
        {
            Pipe = Pipe2;
            position = Pipe2Position;
        }

        yield return new WaitForSeconds(0.25f);
        Pipe.GetChild(0).animation.Play("Rise");
        
        // For the second pick both are set here, so the swap starts.
        if (Pipe1 != null && Pipe2 != null)
        {
            StartCoroutine("SwapTiles");
        }
        
        yield return new WaitForSeconds(0.25f);
        GlowLock = false;
    }

    /// <summary>
    /// Outside skip mode, releasing with only a first pick raised drops it at once; GlowOut has
    /// already captured the pipe, so the rise still plays.
    /// </summary>
    void OnInputUp()
    {
        if (Pipe2 == null)
        {
            if (Pipe1 != null)
            {
                if (!SkipGame)
                {
                    StartCoroutine("GlowOut", 1);
                    Pipe1 = null;
                }
            }
        }
    }

    IEnumerator SwapTiles()
    {
        Translating = true;

        // Each pipe aims at the other's position but keeps its own height, read after the Rise
        // clip has played.
        Vector3 TargetPosition1 = Pipe2.position;
        Vector3 TargetPosition2 = Pipe1.position;

        if (SwapClip != null)
        {
            AudioManager.PlaySFX(SwapClip);
        }

        float DeltaTime = 0.0f;
        float smooth = 5.0f;
        yield return new WaitForSeconds(Pipe1.GetChild(0).animation.GetClip("Rise").length);
         TargetPosition1.y = Pipe1.position.y;
        TargetPosition2.y = Pipe2.position.y;

        // Each frame closes deltaTime*5 of the remaining gap for 1.2 seconds, so the pipes near
        // their targets rather than land on them exactly. Example: at 60 frames per second each
        // frame closes about 8.3% of the gap, and after 72 frames about 0.2% is left.
        while (DeltaTime < 1.2f)
        {
            DeltaTime += Time.deltaTime;
            Pipe1.position = Vector3.Lerp(Pipe1.transform.position, TargetPosition1, Time.deltaTime * smooth);
            Pipe2.position = Vector3.Lerp(Pipe2.transform.position, TargetPosition2, Time.deltaTime * smooth);
            yield return new WaitForSeconds(0.0f);
        }

        // Swapping the entries keeps Pipes in slot order, which CheckTiles and Skip rely on.
        for (int i = 0; i < Pipes.Count; i++)
        {
            if (Pipes[i] == Pipe1)
            {
                Pipes[i] = Pipe2;
            }

            else if (Pipes[i] == Pipe2)
            {
                Pipes[i] = Pipe1;
            }
        }

        int pipe2newpos = Pipe1Position;
        // SendMessage reaches PipesInput.SetPosition; each pipe takes the other's former slot
        // number, with pipe2newpos holding Pipe1Position.
        Pipe1.SendMessage("SetPosition", Pipe2Position);
        Pipe2.SendMessage("SetPosition", pipe2newpos);

        Pipe1.GetChild(0).animation.Play("Lower");
        Pipe2.GetChild(0).animation.Play("Lower");
        yield return new WaitForSeconds(Pipe1.GetChild(0).animation.GetClip("Lower").length);
        // Translating clears right after CheckTiles starts, while Pipe1 and Pipe2 stay set until
        // CheckTiles ends its quarter-second wait.
        StartCoroutine("CheckTiles");
        Translating = false;
    }

    IEnumerator CheckTiles()
    {
        if (PipesComplete.Value)
        {
            yield break;
        }

        yield return new WaitForSeconds(0.0f);
        
        // Starts true and any mismatch clears it; slots 0 to 10 must read Pipe 1 to 6, then 5 down
        // to 1.
        bool Complete = true;

        if (Pipes[0].name != ("Pipe " + 1))
        {
            Complete = false;
            PlacedBools[0] = false;
        }

        else
        {
             PlacedBools[0] = true;
        }
        
        if (Pipes[1].name != ("Pipe " + 2))
        {
            Complete = false;
           PlacedBools[1] = false;
        }

        else
        {
            PlacedBools[1] = true;
        }
        
        if (Pipes[2].name != ("Pipe " + 3))
        {
            Complete = false;
            PlacedBools[2] = false;
        }

        else
        {
            PlacedBools[2] = true;
        }
        
        if (Pipes[3].name != ("Pipe " + 4))
        {
            Complete = false;
            PlacedBools[3] = false;
        }

        else
        {
            PlacedBools[3] = true;
        }
        
        if (Pipes[4].name != ("Pipe " + 5))
        {
            Complete = false;
            PlacedBools[4] = false;
        }

        else
        {
            PlacedBools[4] = true;
        }
        
        if (Pipes[5].name != ("Pipe " + 6))
        {
            Complete = false;
            PlacedBools[5] = false;
        }

        else
        {
            PlacedBools[5] = true;
        }
        
        if (Pipes[6].name != ("Pipe " + 5))
        {
            Complete = false;
            PlacedBools[6] = false;
        }

        else
        {
            PlacedBools[6] = true;
        }
        
        if (Pipes[7].name != ("Pipe " + 4))
        {
            Complete= false;
            PlacedBools[7] = false;
        }

        else
        {
            PlacedBools[7] = true;
        }
        
        if (Pipes[8].name != ("Pipe " + 3))
        {
            Complete = false;
            PlacedBools[8] = false;
        }

        else
        {
            PlacedBools[8] = true;
        }
        
        if (Pipes[9].name != ("Pipe " + 2))
        {
            Complete = false;
            PlacedBools[9] = false;
        }

        else
        {
            PlacedBools[9] = true;
        }

        
        if (Pipes[10].name != ("Pipe " + 1))
        {
            Complete = false;
            PlacedBools[10] = false;
        }

        else
        {
            PlacedBools[10] = true;
        }

        yield return new WaitForSeconds(0.25f);
        Pipe1 = null;
        Pipe2 = null;

        // Finishes only in normal play; Skip does its own finish after all swaps.
        if (Complete)
        {
            if (!SkipGame)
            {
                if (CompleteClip != null)
                {
                    AudioManager.PlaySFX(CompleteClip);
                }
                CompleteQueue.StartActionQueue();
                
                Debug.Log ("### End Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###" );
                Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
            }
        }
    }

    void Update ()
    {
        // Registers as hint user only while the named zoom-up is open and its MinigameInfo is
        // enabled and not completed; the start is logged once per registration.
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

/*
 * Runs a bead-sliding lock minigame: beads in eight rows move between numbered slots, and each
 * move updates per-column bead counts that open or close one lock per column. MoveTo animates a
 * bead by sampling its row animation, converts the row-local slot to a shared column number and
 * passes the old and new columns to UpdateCount. UpdateCount flips LockBools when a column reaches
 * or leaves its RequiredCount, and Crossfade then ends the game once every lock is open. A hint
 * runs Skip, which drives beads through a fixed series of MoveTo calls and completes the game
 * itself; SkipGame turns off SetPosition and Crossfade's completion from then on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LockController : MonoBehaviour, IMetaStateControlled, IHintUser
{
    private const string MinigameName = "Lock";
    /// <summary>
    /// True while this controller is the registered hint user; set and cleared by Update and
    /// cleared by Skip.
    /// </summary>
    private bool isRegistered = false;
    protected MetaState m_controller;
    /// <summary>
    /// Set by the first OnMetaStateChange so later calls can tell the startup call from a real
    /// change.
    /// </summary>
    private bool m_setCurrentState = false;
    public TaggedText Instructions;
    public List<StateBool> LockBools;
    /// <summary>
    /// Beads per shared column, 0-based; built up by SetPosition and kept current by UpdateCount.
    /// </summary>
    public List<int> ColoumCount;
    /// <summary>
    /// Bead count each column needs for its lock to open; read only for indexes below
    /// LockBools.Count.
    /// </summary>
    public List<int> RequiredCount;
    /// <summary>
    /// Beads of each row in slot order; Skip moves index i toward slot 1+i and the mirrored index
    /// toward the far end.
    /// </summary>
    public List<Bead> Row1;
    public List<Bead> Row2;
    public List<Bead> Row3;
    public List<Bead> Row4;
    public List<Bead> Row5;
    public List<Bead> Row6;
    public List<Bead> Row7;
    public List<Bead> Row8;
    /// <summary>
    /// Set once by Skip and never cleared; it blocks SetPosition, Crossfade's completion and
    /// re-registration in Update.
    /// </summary>
    private bool SkipGame = false;
    public StateBool GameComplete;
    /// <summary>
    /// One entry per MetaState state, indexed by Controller.State.
    /// </summary>
    public MinigameInfo[] m_stateInfo = new MinigameInfo[0];
    public AudioClip CompleteClip;
    public AudioClip UnlockClip;
    public AudioClip LockClip;

    public HintMode GetHintMode()
    {
        return HintMode.SKIP;
    }
    public HintUsageMode OnHintRequest()
    {
        // Skip is started by name, and the hint is consumed whatever the skip then does.
        StartCoroutine("Skip");
        return HintUsageMode.CONSUME;
    }

    public MetaState Controller
    {
        get
        {
            // In the editor outside play mode the controller is looked up on every read; at
            // runtime only while none is cached.
            if ((Application.isEditor == true && Application.isPlaying == false)
                || !m_controller)
            {
                m_controller = MetaState.FindController(transform);
            }
            return m_controller;
        }
        set { m_controller = value; }
    }
    public void SyncToMetaState() { }
    public MinigameInfo CurrentStateInfo()
    {
        // Throws when State is not below m_stateInfo.Length; OnMetaStateChange tests that bound
        // before using it.
        return m_stateInfo[Controller.State];
    }

    // This is called by all MetaStates upon any state change!
    public void OnMetaStateChange()
    {
        if (Controller == null)
        {
            Debug.LogWarning(this.name + " cannot handle callback without MetaState component");
            return;
        }
        if (Controller.State >= m_stateInfo.Length)
        {
            Debug.LogWarning(name + " lacks info for state " + Controller.State + ", is it synced?");
            return;
        }

        // This is to skip animating state changes on startup, but show them after.
        if (!m_setCurrentState)
        {
            m_setCurrentState = true;
        }
        else
        {
    
        }
    }

    IEnumerator Skip()
    {
        if (SkipGame)
            yield break;

        // Two lockout holds are taken: one is released before completion is signaled and the other
        // after the zoomup closes, leaving the count where it started.
        SkippableLockout.Add();
        // Hint registration is dropped here, and with SkipGame set Update will not register again.
        isRegistered = false;
        HintStatus.RegisteredHintUser = null;
        SkipGame = true;
        SkippableLockout.Add();

        // First pass packs each row toward both ends: in a four-bead row, index 0 goes to slot 1,
        // index 3 to slot 4, index 1 to slot 2 and index 2 to slot 3. The far slot is the row's
        // size, 4 for rows 1 and 8, 6 for rows 2 and 7, 8 for the rest. Beads already in place are
        // not moved, and with an odd count the middle bead is left alone.
        for (int i = 0; i < Row1.Count / 2; i++)
        {
            if (Row1[i].CurrentPosition != 1 + i)
                yield return StartCoroutine(MoveTo(1 + i, Row1[i]));

            if (Row1[Row1.Count - (1 + i)].CurrentPosition != 4 - i)
                yield return StartCoroutine(MoveTo(4 - i, Row1[Row1.Count - (1 + i)]));
        }

        for (int i = 0; i < Row2.Count / 2; i++)
        {
            if (Row2[i].CurrentPosition != 1 + i)
                yield return StartCoroutine(MoveTo(1 + i, Row2[i]));

            if (Row2[Row2.Count - (1 + i)].CurrentPosition != 6 - i)
                yield return StartCoroutine(MoveTo(6 - i, Row2[Row2.Count - (1 + i)]));
        }

        for (int i = 0; i < Row3.Count / 2; i++)
        {
            if (Row3[i].CurrentPosition != 1 + i)
                yield return StartCoroutine(MoveTo(1 + i, Row3[i]));

            if (Row3[Row3.Count - (1 + i)].CurrentPosition != 8 - i)
                yield return StartCoroutine(MoveTo(8 - i, Row3[Row3.Count - (1 + i)]));
        }

        for (int i = 0; i < Row4.Count / 2; i++)
        {
            if (Row4[i].CurrentPosition != 1 + i)
                yield return StartCoroutine(MoveTo(1 + i, Row4[i]));

            if (Row4[Row4.Count - (1 + i)].CurrentPosition != 8 - i)
                yield return StartCoroutine(MoveTo(8 - i, Row4[Row4.Count - (1 + i)]));
        }

        for (int i = 0; i < Row5.Count / 2; i++)
        {
            if (Row5[i].CurrentPosition != 1 + i)
                yield return StartCoroutine(MoveTo(1 + i, Row5[i]));

            if (Row5[Row5.Count - (1 + i)].CurrentPosition != 8 - i)
                yield return StartCoroutine(MoveTo(8 - i, Row5[Row5.Count - (1 + i)]));
        }

        for (int i = 0; i < Row6.Count / 2; i++)
        {
            if (Row6[i].CurrentPosition != 1 + i)
                yield return StartCoroutine(MoveTo(1 + i, Row6[i]));

            if (Row6[Row6.Count - (1 + i)].CurrentPosition != 8 - i)
                yield return StartCoroutine(MoveTo(8 - i, Row6[Row6.Count - (1 + i)]));
        }

        for (int i = 0; i < Row7.Count / 2; i++)
        {
            if (Row7[i].CurrentPosition != 1 + i)
                yield return StartCoroutine(MoveTo(1 + i, Row7[i]));

            if (Row7[Row7.Count - (1 + i)].CurrentPosition != 6 - i)
                yield return StartCoroutine(MoveTo(6 - i, Row7[Row7.Count - (1 + i)]));
        }

        for (int i = 0; i < Row8.Count / 2; i++)
        {
            if (Row8[i].CurrentPosition != 1 + i)
                yield return StartCoroutine(MoveTo(1 + i, Row8[i]));

            if (Row8[Row8.Count - (1 + i)].CurrentPosition != 4 - i)
                yield return StartCoroutine(MoveTo(4 - i, Row8[Row8.Count - (1 + i)]));
        }

        // From the packed layout a fixed list of moves shifts chosen beads of rows 1, 2, 3 and 5;
        // it indexes Row1[0..1] and Row2, Row3 and Row5 [0..3], so those rows need that many
        // beads. Each move waits for the one before and updates counts and locks through
        // UpdateCount.
        yield return StartCoroutine(MoveTo(2, Row1[0]));
        yield return StartCoroutine(MoveTo(3, Row1[1]));
        yield return StartCoroutine(MoveTo(3, Row2[1]));
        yield return StartCoroutine(MoveTo(4, Row2[2]));
        yield return StartCoroutine(MoveTo(2, Row2[0]));
        yield return StartCoroutine(MoveTo(5, Row2[3]));
        yield return StartCoroutine(MoveTo(4, Row3[1]));
        yield return StartCoroutine(MoveTo(5, Row3[2]));
        yield return StartCoroutine(MoveTo(3, Row3[0]));
        yield return StartCoroutine(MoveTo(6, Row3[3]));
        yield return StartCoroutine(MoveTo(3, Row5[1]));
        yield return StartCoroutine(MoveTo(6, Row5[2]));
        yield return StartCoroutine(MoveTo(2, Row5[0]));
        yield return StartCoroutine(MoveTo(7, Row5[3]));

        // Crossfades started by the moves end within this wait, and with SkipGame set they return
        // without completing the game.
        yield return new WaitForSeconds(2.5f);

        SkippableLockout.Subtract();
        GameComplete.Value = true;
        Debug.Log("### End Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###");
        // SkipGame is true here, so the last argument reports the game as not solved by play.
        Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
        if (CompleteClip != null)
        {
            AudioManager.PlaySFX(CompleteClip);
        }

        if (Zoomup.Current != null)
        {
            Zoomup.Current.Close();
        }
        SkippableLockout.Subtract();
    }
    IEnumerator MoveTo(int position, Bead TargetBead)
    {
        float PositionMultiplyer = 0;
        float CurrentPos = 0;
        float TargetPos = 0;
        float speed = 5;
        // The row animation spans the slots evenly: the multiplier is about 1/(slots-1), so slot n
        // maps to normalized time (n-1) times it. An 8-slot bead moving from slot 2 to 5 starts at
        // 0.1428 and aims at 0.5712. Any other slot count leaves the multiplier at 0, so nothing
        // animates but the counts still update.
        switch (TargetBead.TotalPositions)
        {
            case 4:
                PositionMultiplyer = 0.3334f;
                break;
            case 6:
                PositionMultiplyer = 0.2f;
                break;
            case 8:
                PositionMultiplyer = 0.1428f;
                break;
        }
        CurrentPos = PositionMultiplyer * (TargetBead.CurrentPosition - 1);
        TargetPos = PositionMultiplyer * (position - 1);

        // The clip state is named after the bead's row, such as "Row 3", and is enabled at full
        // weight only while this method samples it by hand.
        TargetBead.animation["Row " + TargetBead.Row].weight = 1;
        TargetBead.animation["Row " + TargetBead.Row].enabled = true;
        // Each frame closes a deltaTime*5 share of the remaining gap, slowing as it nears; the
        // loop stops within 0.005 of the target and is skipped when the bead is already there.
        while (CurrentPos <= TargetPos - .005 || CurrentPos >= TargetPos + .005)
        {
            CurrentPos = Mathf.Lerp(CurrentPos, TargetPos, Time.deltaTime * speed);
            TargetBead.animation["Row " + TargetBead.Row].normalizedTime = CurrentPos;
            TargetBead.animation.Sample();
            yield return 1;
        }
        TargetBead.animation["Row " + TargetBead.Row].enabled = false;
        TargetBead.animation["Row " + TargetBead.Row].weight = 0;

        int oldpos = TargetBead.CurrentPosition;
        TargetBead.CurrentPosition = position;

        // Row slots become shared column numbers: rows 1 and 8 start two columns in, rows 2 and 7
        // one column in. Moving a row 1 bead from slot 2 to 3 calls UpdateCount(4, 5), moving one
        // count from index 3 to index 4. CurrentPosition keeps the unshifted slot.
        if (TargetBead.Row == 1 || TargetBead.Row == 8)
        {
            position += 2;
            oldpos += 2;
        }

        if (TargetBead.Row == 2 || TargetBead.Row == 7)
        {
            position += 1;
            oldpos += 1;
        }

        UpdateCount(oldpos, position);
    }
    void Update()
    {
        // Registers as the hint user only while its own zoomup is open, no skip runs and the current
        // state is enabled and not completed. The start analytics fire once per registration.
        if (Zoomup.Current != null && !isRegistered && !SkipGame)
        {
            if (Zoomup.Current.name == CurrentStateInfo().ZoomupName &&
                CurrentStateInfo().enabled == true &&
                CurrentStateInfo().completed == false)
            {
                HintStatus.RegisteredHintUser = this;
                HintInstruction.ShowText(Instructions);
                isRegistered = true;
                Debug.Log("### Start Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###");
                Veltalia.HogAnalytics.startMinigame(MinigameName, DifficultyManager.GetDifficultyString());
            }
        }
        else if (isRegistered)
        {
            // Registration ends when the zoomup closes or changes, or the current state becomes
            // disabled or completed.
            if (Zoomup.Current == null ||
                (Zoomup.Current.name != CurrentStateInfo().ZoomupName ||
                CurrentStateInfo().enabled == false ||
                CurrentStateInfo().completed == true))
            {
                isRegistered = false;
                HintStatus.RegisteredHintUser = null;
            }
        }
    }
    /// <summary>
    /// Adds one bead to a 1-based column, so 3 bumps ColoumCount[2]; ignored once a skip has begun.
    /// </summary>
    public void SetPosition(int Position)
    {
        if (SkipGame)
            return;

        Position--;
        ColoumCount[Position]++;
    }
    public void UpdateCount(int Old, int New)
    {
        // Both arguments are 1-based columns, so column 1 is index 0.
        Old--;
        New--;


        ColoumCount[Old]--;
        ColoumCount[New]++;
        bool LocksChecked = false;
        // Check which locks need to be complete

        for (int i = 0; i < LockBools.Count; i++)
        {
            if (ColoumCount[i] == RequiredCount[i] && !LockBools[i].Value)
            {
                // The shared crossfade time is raised before the flag changes; Crossfade sets it
                // back to 0 after 0.2 seconds.
                Appearance.CrossfadeTime = 0.2f;
                LockBools[i].Value = true;
                LocksChecked = true;
                if (UnlockClip != null)
                {
                    AudioManager.PlaySFX(UnlockClip);
                }
            }
            else if (ColoumCount[i] != RequiredCount[i] && LockBools[i].Value)
            {
                Appearance.CrossfadeTime = 0.2f;
                LockBools[i].Value = false;
                LocksChecked = true;
                if (LockClip != null)
                {
                    AudioManager.PlaySFX(LockClip);
                }
            }
        }
        if (LocksChecked)
        {
            StartCoroutine("Crossfade");
        }
    }
    IEnumerator Crossfade()
    {
        // Completion is judged from the lock flags as they stand when this starts, before the
        // wait.
        bool Complete = true;
        for (int i = 0; i < LockBools.Count; i++)
        {
            if (!LockBools[i].Value)
            {
                Complete = false;
            }
        }

        yield return new WaitForSeconds(0.2f);

        Appearance.CrossfadeTime = 0.0f;
        // During a skip this only resets the crossfade time; Skip signals completion itself.
        if (SkipGame)
            yield break;

        if (Complete)
        {
            GameComplete.Value = true;
            if (CompleteClip != null)
            {
                AudioManager.PlaySFX(CompleteClip);
            }
            Debug.Log("### End Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###");
            // SkipGame is false on this path, so the game is reported as solved by play.
            Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
            if (Zoomup.Current != null)
            {
                Zoomup.Current.Close();
            }
        }
    }
    void Start()
    {
        // A completed game keeps its saved lock flags; otherwise every lock starts closed.
        if (!GameComplete.Value)
        {
            for (int i = 0; i < LockBools.Count; i++)
            {
                LockBools[i].Value = false;
            }
        }
    }
}

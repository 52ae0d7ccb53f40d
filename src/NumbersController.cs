/*
 * Runs a dial-and-chain combination minigame. The player turns Spinner until it glows on the
 * current number and pulls a chain; NumbersChain plays PullSFX at once and calls Pull a second
 * later. Pull, if the dial still glows, sets the next SetBools flag, advances CompleteCount and
 * aims Spinner at the next number, while Next turns LockedSpinner one step; after the last number
 * CompleteGame finishes. Dial input is allowed only while isEnabled holds, and a hint runs Skip,
 * which turns and pulls through the remaining numbers itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NumbersController : MonoBehaviour, IMetaStateControlled, IHintUser
{
    private const string MinigameName = "Numbers";
    private bool isRegistered = false;
    protected MetaState m_controller;
    private bool m_setCurrentState = false;
    public TaggedText Instructions;
    public StateBool Complete;
    public StateBool ItemUsed;

    public List<StateBool> SetBools;
    /// <summary>
    /// Target number for each SetBools entry; number n is dial angle (n-1)*45, so 1 is 0 degrees
    /// and 3 is 90.
    /// </summary>
    public List<int> TargetInts;
    /// <summary>
    /// Index of the next number to solve; equals SetBools.Count once all are done.
    /// </summary>
    private int CompleteCount = 0;

    private bool SkipGame = false;

    public NumbersChain ChainInput1;
    public NumbersChain ChainInput2;
    public MinigameInfo[] m_stateInfo = new MinigameInfo[0];

    public AudioClip CompleteClip;
    public AudioClip ClickClip;
    public AudioClip PullSuccess;
    public AudioClip PullFail;

    public Sprite GlowSprite;
    /// <summary>
    /// The glow sprite's visible UV, saved in Start before the sprite is hidden; Next and UseItem
    /// fade back to it.
    /// </summary>
    private SpriteUV GlowUV;
    public NumbersInput Spinner;
    public NumbersInput LockedSpinner;

    public HintMode GetHintMode()
    {
        return HintMode.SKIP;
    }
    public HintUsageMode OnHintRequest()
    {
        StartCoroutine("Skip");
        return HintUsageMode.CONSUME;
    }

    public MetaState Controller
    {
        get
        {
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
        else if (CurrentStateInfo().HasActionQueue)
        {
            // After startup, each state change launches the new state's action queue when it has
            // one.
            Debug.Log("LAUNCHING AQ");
            CurrentStateInfo().aq.StartActionQueue();
        }
    }

    IEnumerator Skip()
    {
        if (SkipGame)
            yield break;

        SkippableLockout.Add();
        isRegistered = false;
        HintStatus.RegisteredHintUser = null;
        SkipGame = true;

        float speed = 2;

        // Both dials return to 0 before the remaining numbers are entered.
        LockedSpinner.RotateTo(0, false);
        Spinner.RotateTo(0, false);
        yield return new WaitForSeconds(1);

        // Starts at CompleteCount, so solved numbers are kept. Each pass turns Spinner to the
        // number, waits until the turn ends (RotateTo sets the glow on arrival), pulls the chain
        // for its animation and success sound, then sets the flag directly, since the chain's
        // later call to Pull returns at once while SkipGame is set.
        for (int i = CompleteCount; i < SetBools.Count; i++)
        {
            Spinner.RotateTo((TargetInts[i] - 1) * 45, false);
	
            while(Spinner.IsGlowing()== false)
            {
                yield return 0;
            }
            ChainInput1.Pull();
            yield return new WaitForSeconds(1.2f);
            Appearance.CrossfadeTime = 0.2f;
            SetBools[i].Value = true;
            LockedSpinner.RotateTo(45, true);
            yield return new WaitForSeconds(1);
        }
        if (CompleteClip != null)
        {
            AudioManager.PlaySFX(CompleteClip);
        }

        yield return new WaitForSeconds(2.5f);

        Complete.Value = true;
        Debug.Log("### End Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###");
        // Reported as not solved by play, since SkipGame is true.
        Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
        if (Zoomup.Current != null)
        {
            Zoomup.Current.Close();
        }
        SkippableLockout.Subtract();
    }
    public void PullSFX()
    {
        // The sound follows the glow at the moment of the press; Pull checks the glow again a
        // second later.
        if (Spinner.IsGlowing() == true)
        {
            if (PullSuccess != null)
            {
                AudioManager.PlaySFX(PullSuccess);
            }
        }
        else
        {
            if (PullFail != null)
            {
                AudioManager.PlaySFX(PullFail);
            }
        }
    }
    public void Pull()
    {
        // A pull after the last number is taken counts for nothing.
        if (SkipGame || CompleteCount >= SetBools.Count)
            return;

        if (Spinner.IsGlowing() == true)
        {
            
            // A null entry leaves CompleteCount unchanged, so that number cannot be passed.
            if (SetBools[CompleteCount] != null)
            {
                SetBools[CompleteCount].Value = true;
                CompleteCount++;
                // The next number is the dial's target at once (Next sets it again), so another
                // pull before Next runs needs the dial on that number.
                if (CompleteCount < TargetInts.Count)
                    Spinner.SetTarget((TargetInts[CompleteCount] - 1) * 45);
                StartCoroutine("Next");
            }
            // After the last number CompleteGame runs alongside Next.
            if (CompleteCount >= SetBools.Count)
            {
                StartCoroutine("CompleteGame");
            }
        }
    }

    IEnumerator Next()
    {
        if (GlowSprite != null)
        {
            GlowSprite.FadeToSpriteUV(GlowUV, 1.0f);
        }
        yield return new WaitForSeconds(2.0f);
        // Add is true, so the locked dial steps 45 degrees past wherever it stands.
        LockedSpinner.RotateTo(45, true);
        // Runs two seconds after the increment; after the last pull there is no next target.
        if (CompleteCount < TargetInts.Count)
            Spinner.SetTarget((TargetInts[CompleteCount] - 1) * 45);

        if (GlowSprite != null)
        {
            GlowSprite.FadeToSpriteUV(null, 1.0f);
        }
    }

    /// <summary>
    /// Glow shown on entering the puzzle: fades in over 0.25 seconds, holds for two, fades out over
    /// one.
    /// </summary>
    IEnumerator UseItem()
    {
        if (GlowSprite != null)
        {
            GlowSprite.FadeToSpriteUV(GlowUV, 0.25f);
        }
        yield return new WaitForSeconds(2.0f);
        if (GlowSprite != null)
        {
            GlowSprite.FadeToSpriteUV(null, 1.0f);
        }
    }

    IEnumerator CompleteGame()
    {
        // The lockout is held through the one-second wait and the zoomup close.
        SkippableLockout.Add();

        yield return new WaitForSeconds(1);
        Complete.Value = true;
        if (Zoomup.Current != null)
        {
            Zoomup.Current.Close();
        }
        Debug.Log("### End Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###");
        Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
        SkippableLockout.Subtract();
    }


    /// <summary>
    /// Dial input is allowed only after the item is used and before the game is complete;
    /// NumbersInput checks this on each press.
    /// </summary>
    public bool isEnabled()
    {
        if (ItemUsed.Value && !Complete.Value)
        {
            return true;
        }
        return false;
    }
	// Update is called once per frame
    void Update()
    {
        if (Zoomup.Current != null && !isRegistered && !SkipGame)
        {
            if (Zoomup.Current.name == CurrentStateInfo().ZoomupName &&
                CurrentStateInfo().enabled == true &&
                CurrentStateInfo().completed == false)
            {
                HintStatus.RegisteredHintUser = this;
                isRegistered = true;
                HintInstruction.ShowText(Instructions);
                // Entering the puzzle also plays the UseItem glow.
                StartCoroutine("UseItem");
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

    void Start()
    {
        // An unfinished game restarts from the first number with every flag cleared; a completed
        // one keeps them.
        if (!Complete.Value)
        {
            CompleteCount = 0;
            for (int i = 0; i < SetBools.Count; i++)
            {
                SetBools[i].Value = false;
            }
        }

        if (GlowSprite != null)
        {
            // The UV is saved before the instant fade-out hides the glow.
            GlowUV = GlowSprite.GetSpriteUV();
            GlowSprite.FadeToSpriteUV(null, 0.0f);
        }
    }
}

/*
 * Tracks a three-step minigame through CompleteCount. Each Done call lights and locks the
 * StateBools for the current step and advances the count; at three, it starts CompleteGame, which
 * sets Complete, reports the end and closes the open zoom-up. Hide and Show toggle the current
 * step's light, saving the profile unless it is locked. Update registers this controller as hint
 * user while its zoom-up is open, and a hint request runs Skip, which turns CrownParent back to no
 * rotation and calls Done for each remaining step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(MetaState))]
public class CrownController : MonoBehaviour, IMetaStateControlled, IHintUser 
{
	protected MetaState m_controller;
	private bool m_setCurrentState;
    private const string MinigameName = "NAME";
    private bool isRegistered = false;

    public TaggedText Instructions;


    // --------------------------------------------------------------------
    // Properties
    // --------------------------------------------------------------------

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
			if ((! Application.isEditor || Application.isPlaying) && m_controller)
				return m_controller;
			m_controller = MetaState.FindController (transform);
			return m_controller;
		}

		set 
		{
			m_controller = value;
		}
	}

	public void SyncToMetaState ()
	{

	}

	public MinigameInfo CurrentStateInfo ()
	{
		return m_stateInfo [Controller.State];
	}

	/// <summary>
	/// After the first accepted state change, each later one starts the state's action queue when
	/// it has one.
	/// </summary>
	public void OnMetaStateChange ()
	{
		if(Controller == null) {
			Debug.LogWarning(name + " cannot handle callback without MetaState component");
			return;
		}
		if(Controller.State >= m_stateInfo.Length) {
			Debug.LogWarning(name + " lacks info for state " + Controller.State + ", is it synced?");		
			return;
		}
		// Feel free to add special behavior per different states that contain different number of minigame
		if(!m_setCurrentState) {
			m_setCurrentState = true;
			
		} else if(CurrentStateInfo().HasActionQueue) {
            Debug.Log("LAUNCHING AQ");
			CurrentStateInfo().aq.StartActionQueue();
		}
	}

    /// <summary>
    /// SkipGame also stops Update from registering the controller again once a skip has begun;
    /// steps run from CompleteCount up to 2.
    /// </summary>
    IEnumerator Skip()
    {
        if (SkipGame)
            yield break;

        SkippableLockout.Add();

        isRegistered = false;
        HintStatus.RegisteredHintUser = null;

        SkipGame = true;
        float speed = 2f;
		for (int i = CompleteCount; i < 3; i++) {
	        // Loops while the z angle lies between 1 and 359 degrees: at 30 it keeps turning, at
	        // 0.5 or 359.5 it stops. Each frame Slerp covers deltaTime × 2 of the remaining turn,
	        // about 3% at 60 frames a second, so the rotation eases in.
	        while (CrownParent.eulerAngles.z > 1f && (CrownParent.eulerAngles.z - 360) < -1f)
	        {
	            CrownParent.rotation = Quaternion.Slerp(CrownParent.rotation, Quaternion.identity, Time.deltaTime * speed);
	            yield return null;
	        }
		
			// Done() is called once for each turn still open; no wait after the last, so the lockout is
			// given back before CompleteGame closes the zoom-up (and stops this coroutine).
			Done ();
			if (CompleteCount < 3) yield return new WaitForSeconds (3.5f);
		}
        if (CompleteClip != null)
        {
            AudioManager.PlaySFX(CompleteClip);
        }

        SkippableLockout.Subtract();
    }

    /// <summary>
    /// Hide and Show change only the light of the step at CompleteCount.
    /// </summary>
    public void Hide()
    {
        LightBools[CompleteCount].Value = false;

        if (!ProfileLock.Locked)
        {
            ProfileManager.CurrentProfile.Save();
        }
    }

    public void Show()
    {
        LightBools[CompleteCount].Value = true;

        if (!ProfileLock.Locked)
        {
            ProfileManager.CurrentProfile.Save();
        }
    }

    /// <summary>
    /// The profile is saved here only on the first two steps; on the third, CompleteGame takes
    /// over.
    /// </summary>
    public void Done()
    {
        LightBools[CompleteCount].Value = true;
        LockBools[CompleteCount].Value = true;

        CompleteCount++;

        if (LockSlide != null)
        {
            AudioManager.PlaySFX(LockSlide);
        }

        if (CompleteCount == 3)
        {
            StartCoroutine("CompleteGame");
        }
        else if (!ProfileLock.Locked)
        {
            ProfileManager.CurrentProfile.Save();
        }
    }

    IEnumerator CompleteGame()
    {
        SkippableLockout.Add();

        yield return new WaitForSeconds(1f);

        Complete.Value = true;

        Debug.Log("### End Minigame ( NAME, " + DifficultyManager.GetDifficultyString() + ") ###");
        Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);


        if (Zoomup.Current != null)
        {
            Zoomup.Current.Close();
        }

        SkippableLockout.Subtract();
    }

    /// <summary>
    /// True only while the item has been used and the game is not yet complete.
    /// </summary>
    public bool isEnabled()
    {
        if (ItemUsed.Value && !Complete.Value)
        {
            return true;
        }
        return false;
    }

    void Update()
    {
        if (!SkipGame && Zoomup.Current != null && !isRegistered && Zoomup.Current.name == CurrentStateInfo().ZoomupName && CurrentStateInfo().enabled && !CurrentStateInfo().completed)
        {
            CurrentStateInfo().enabled = true;

            HintStatus.RegisteredHintUser = this;
            HintInstruction.ShowText(Instructions);
            isRegistered = true;

            Debug.Log("### Start Minigame ( NAME, " + DifficultyManager.GetDifficultyString() + ") ###");
            Veltalia.HogAnalytics.startMinigame(MinigameName, DifficultyManager.GetDifficultyString());
        }
        else if (isRegistered && (Zoomup.Current == null || Zoomup.Current.name != CurrentStateInfo().ZoomupName || !CurrentStateInfo().enabled || CurrentStateInfo().completed))
        {
            isRegistered = false;
            HintStatus.RegisteredHintUser = null;
        }
    }

    public		MinigameInfo[]	m_stateInfo	= new MinigameInfo[0];

    public      StateBool       Complete;
    public      StateBool       ItemUsed;

    public      Transform       CrownParent;

    public		List<StateBool>			LightBools;
    public		List<StateBool>			LockBools;
    public      List<StateBool>			LockDoneBools;

    int         CompleteCount;

    bool        SkipGame;
    public AudioClip CompleteClip;
    public AudioClip ClickClip;
    public AudioClip LockSlide;

    /// <summary>
    /// A finished game keeps its saved lights and locks; otherwise all step flags are cleared and
    /// counting restarts at zero. LockBools is cleared over LockDoneBools' count, so it needs at
    /// least that many entries.
    /// </summary>
    void Start()
    {
        if (!Complete.Value)
        {
            CompleteCount = 0;

            for (int a = 0; a < LightBools.Count; a++)
            {
                LightBools[a].Value = false;
            }

            for (int a = 0; a < LockDoneBools.Count; a++)
            {
                LockDoneBools[a].Value = false;
                LockBools[a].Value = false;
            }
        }
    }
}

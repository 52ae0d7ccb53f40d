/*
 * Handles hint registration and skipping for a path minigame whose steps are StateBool flags in
 * SkipList. Update registers it as hint user while its zoomup is open for an enabled, uncompleted
 * state, and drops it when that stops holding. A hint runs Skip, which sets each unset flag in
 * turn with a 0.3-second crossfade and 1.5 seconds between them, then sets CompletedBool and
 * reports the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PathfinderController : MonoBehaviour, IMetaStateControlled, IHintUser
{
    private const string MinigameName = "Pathfinder";
    private bool isRegistered = false;
    protected MetaState m_controller;
    private bool m_setCurrentState = false;
    public TaggedText Instructions;
    /// <summary>
    /// Flags set one by one by Skip; any already true are passed over without a wait.
    /// </summary>
    public List<StateBool> SkipList;
    public StateBool CompletedBool;
    private bool SkipGame = false;


    public MinigameInfo[] m_stateInfo = new MinigameInfo[0];
    public AudioClip CompleteClip;

    public HintMode GetHintMode()
    {
        return HintMode.SKIP;
    }
    public HintUsageMode OnHintRequest()
    {
        // Hint registration is dropped before Skip starts, and Skip drops it again.
        HintStatus.RegisteredHintUser = null;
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
        else
        {

        }
    }

    IEnumerator Skip()
    {
        if (SkipGame)
            yield break;

        SkippableLockout.Add();
        HintStatus.RegisteredHintUser = null;
        SkipGame = true;

        // With three flags of which the second is already true, the skip waits 1.5 seconds after
        // each of the other two, then 2 seconds more.
        for (int i = 0; i < SkipList.Count;i++ )
        {
            if (SkipList[i].Value == false)
            {
                Appearance.CrossfadeTime = 0.3f;
                SkipList[i].Value = true;
                yield return new WaitForSeconds(1.5f);
            }
        }
        yield return new WaitForSeconds(2.0f);
        // isRegistered stays true until here, so Update's registration branch cannot run during
        // the skip.
        isRegistered = false;
        CompletedBool.Value = true;
        Debug.Log("### End Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###");
        // SkipGame is true here, so the game is reported as not solved by play.
        Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
        if (CompleteClip != null)
        {
            AudioManager.PlaySFX(CompleteClip);
        }
        SkippableLockout.Subtract();
    }

    void Update()
    {
        if (Zoomup.Current != null && !isRegistered)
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
}

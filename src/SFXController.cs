/*
 * Drives sound from a MetaState. Each state owns an ordered list of clip slots. A state change
 * either replays the whole list or, the first time, jumps to the list's final slot. A falling
 * state index picks the alternate lists when the controller is bidirectional. Sounds inside a
 * zoomup play only while it is open, which the zoomup open and close callbacks track. A sequence
 * in progress is cancelled by bumping a shared coroutine id. SFXControllerInfo keeps each state's
 * clip, delay and loop lists the same length.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SFXController : MonoBehaviour, IMetaStateControlled
{
    /// <summary>
    /// Indexed by MetaState state. m_altStateInfo is used instead only when m_isBiDirectional is
    /// set and the state index went down.
    /// </summary>
    public SFXControllerInfo[] m_stateInfo = new SFXControllerInfo[0];
    public SFXControllerInfo[] m_altStateInfo = new SFXControllerInfo[0];
    public bool m_isBiDirectional = false;

    public AudioType audioType = AudioType.SFX;
    protected bool m_useAltState = false;

    protected bool m_isInZoomup = false;
    protected bool m_zoomupIsOpen = false;

    /// <summary>
    /// Incremented for each _PlayClips run; a run stops once this no longer matches the id it took.
    /// </summary>
    protected int m_currentCoroutineID;
    protected int m_prevStateIndex = 0;

    /// <summary>
    /// Last AudioSource returned by AudioManager.PlaySFX. The code stops it and destroys its object
    /// 5 seconds later in three cases: before replacing a looping one, on an empty SFX slot, or on
    /// zoomup close.
    /// </summary>
    private AudioSource m_currentSource = null;
    /// <summary>
    /// False until the first handled state change, which then only jumps to the state's last slot;
    /// reset whenever a zoomup finishes opening.
    /// </summary>
    private bool m_setCurrentState = false;

    protected MetaState m_controller = null;

    protected void Awake()
    {
        // Climbs to the root transform. A root named "Zoomups" marks this controller as zoomup
        // audio, which uses the ZOOMUP layer and waits for the zoomup to open.
        Transform parent = transform;
        while (parent.parent != null)
        {
            if (parent.parent != null)
            {
                parent = parent.parent;
            }
            else
            {
                break;
            }
        }
        if (parent.name == "Zoomups")
            m_isInZoomup = true;
    }

    public void OnZoomupFinishedOpening()
    {
        // Clearing the flag makes the forced state change below jump to the final slot instead of
        // replaying every clip.
        m_setCurrentState = false;
        m_zoomupIsOpen = true;
        OnMetaStateChange();
    }

    public void OnZoomupStartedClosing()
    {
        // Later state changes are ignored until the zoomup opens again.
        m_zoomupIsOpen = false;
        SFXControllerInfo sfxci = CurrentStateInfo();
        switch (audioType)
        {
            case AudioType.SFX:
                // Only a looping source is cut off here; a one-shot is left to finish.
                if (m_currentSource != null && m_currentSource.loop)
                {
                    m_currentSource.Stop();
                    Destroy(m_currentSource.gameObject, 5f);
                }
                break;
            case AudioType.AMB:
                // A state with zero clips has nothing to cancel.
                if (sfxci.TotalClips > 0 && sfxci.m_clips[(sfxci.TotalClips - 1)] != null)
                { AudioManager.CancelAmb((int)AudioManager.Layer.ZOOMUP); }
                break;
            case AudioType.BGM:
                if (sfxci.TotalClips > 0 && sfxci.m_clips[(sfxci.TotalClips - 1)] != null)
                { AudioManager.CancelBGM((int)AudioManager.Layer.ZOOMUP); }
                break;
        }
    }

    protected int GetNewCoroutineID()
    {
        return (++m_currentCoroutineID);
    }

    protected int CurrentCoroutineID
    {
        get { return m_currentCoroutineID; }
    }

    private IEnumerator _PlayLastClip()
    {
        // Snaps to the state's resting sound. Only a looping last slot is started, and a null last
        // slot silences ambience or music. A non-looping last slot does nothing.
        SFXControllerInfo sfxci = CurrentStateInfo();
        // A state with zero clips plays nothing, as in _PlayClips.
        if (sfxci.TotalClips == 0)
            yield break;
        if (sfxci.m_clips[(sfxci.TotalClips - 1)] != null && sfxci.m_loop[(sfxci.TotalClips - 1)])
        {
            switch (audioType)
            {
                case AudioType.SFX:
                    if (sfxci.m_delay[(sfxci.TotalClips - 1)] > 0)
                    {
                        yield return new WaitForSeconds(sfxci.m_delay[(sfxci.TotalClips - 1)]);
                    }
                    m_currentSource = AudioManager.PlaySFX(sfxci.m_clips[(sfxci.TotalClips - 1)], false, sfxci.m_loop[(sfxci.TotalClips - 1)]);
                    break;
                case AudioType.AMB:
                    // Restarts ambience only when a different clip is playing, so an unchanged
                    // loop carries on without a gap.
                    if (AudioManager.AmbClip != sfxci.m_clips[(sfxci.TotalClips - 1)])
                    {
                        AudioManager.CancelAmb(m_isInZoomup ? (int)AudioManager.Layer.ZOOMUP : (int)AudioManager.Layer.SCENE);
                        AudioManager.PlayAmb(sfxci.m_clips[(sfxci.TotalClips - 1)], m_isInZoomup ? (int)AudioManager.Layer.ZOOMUP : (int)AudioManager.Layer.SCENE);
                    }
                    break;
                case AudioType.BGM:
                    if (AudioManager.BGMClip != sfxci.m_clips[(sfxci.TotalClips - 1)])
                    {
                        AudioManager.CancelBGM(m_isInZoomup ? (int)AudioManager.Layer.ZOOMUP : (int)AudioManager.Layer.SCENE);
                        AudioManager.PlayBGM(sfxci.m_clips[(sfxci.TotalClips - 1)], m_isInZoomup ? (int)AudioManager.Layer.ZOOMUP : (int)AudioManager.Layer.SCENE);
                    }
                    break;
            }
        }
        else if (sfxci.m_clips[(sfxci.TotalClips - 1)] == null)
        {
            switch (audioType)
            {
                case AudioType.AMB:
                    if (AudioManager.AmbClip != sfxci.m_clips[(sfxci.TotalClips - 1)])
                    {
                        AudioManager.CancelAmb(m_isInZoomup ? (int)AudioManager.Layer.ZOOMUP : (int)AudioManager.Layer.SCENE);
                    }
                    break;
                case AudioType.BGM:
                    if (AudioManager.BGMClip != sfxci.m_clips[(sfxci.TotalClips - 1)])
                    {
                        AudioManager.CancelBGM(m_isInZoomup ? (int)AudioManager.Layer.ZOOMUP : (int)AudioManager.Layer.SCENE);
                    }
                    break;
                default:
                    break;
            }
        }
        yield return null;
    }

    /// <summary>
    /// Plays each non-empty clip slot in order, with its own loop flag, waiting each slot's own
    /// clip length.
    /// </summary>
    private IEnumerator _PlayClips()
    {
        // Taking a new id makes any older _PlayClips run exit at its next check. The check repeats
        // after the SFX delay, since another state change may arrive during it.
        int id = GetNewCoroutineID();

        SFXControllerInfo sfxci = CurrentStateInfo();
        for (int i = 0; i < (sfxci.TotalClips); ++i)
        {
            if (id != CurrentCoroutineID)
                yield break;
            if (sfxci.m_clips[i] != null)
            {
                // Any looping source left from an earlier slot is stopped before the next clip
                // starts, whatever the audio type.
                if (m_currentSource != null && m_currentSource.loop)
                {
                    m_currentSource.Stop();
                    Destroy(m_currentSource.gameObject, 5f);
                }
                switch (audioType)
                {
                    case AudioType.SFX:
                        if (sfxci.m_delay[i] > 0)
                        {
                            yield return new WaitForSeconds(sfxci.m_delay[i]);
                            if (id != CurrentCoroutineID)
                                yield break;
                        }
                        m_currentSource = AudioManager.PlaySFX(sfxci.m_clips[i], false, sfxci.m_loop[i]);
                        break;
                    case AudioType.AMB:
                        if (AudioManager.AmbClip != sfxci.m_clips[i])
                        {
                            AudioManager.CancelAmb(m_isInZoomup ? (int)AudioManager.Layer.ZOOMUP : (int)AudioManager.Layer.SCENE);
                            AudioManager.PlayAmb(sfxci.m_clips[i], m_isInZoomup ? (int)AudioManager.Layer.ZOOMUP : (int)AudioManager.Layer.SCENE);
                        }
                        break;
                    case AudioType.BGM:
                        if (AudioManager.BGMClip != sfxci.m_clips[i])
                        {
                            AudioManager.CancelBGM(m_isInZoomup ? (int)AudioManager.Layer.ZOOMUP : (int)AudioManager.Layer.SCENE);
                            AudioManager.PlayBGM(sfxci.m_clips[i], m_isInZoomup ? (int)AudioManager.Layer.ZOOMUP : (int)AudioManager.Layer.SCENE);
                        }
                        break;
                }
                // Each slot holds for its clip's length, so a looping clip is cut off when the
                // next non-null slot starts. Example: slots A (2 s) and B give A 2 seconds before
                // B.
                yield return new WaitForSeconds(sfxci.m_clips[i].length);
            }
            else
            {
                switch (audioType)
                {
                    case AudioType.SFX:
                        if (m_currentSource != null)
                        {
                            m_currentSource.Stop();
                            Destroy(m_currentSource.gameObject, 5f);
                        }
                        break;
                    // An empty slot cancels ambience unless the state's last-slot clip is the one
                    // playing. With slots A, null, B, A is cancelled on the null slot and B then
                    // starts.
                    case AudioType.AMB:
                        if (AudioManager.AmbClip != sfxci.m_clips[(sfxci.TotalClips - 1)])
                        {
                            AudioManager.CancelAmb(m_isInZoomup ? (int)AudioManager.Layer.ZOOMUP : (int)AudioManager.Layer.SCENE);
                        }
                        break;
                    case AudioType.BGM:
                        if (AudioManager.BGMClip != sfxci.m_clips[(sfxci.TotalClips - 1)])
                        {
                            AudioManager.CancelBGM(m_isInZoomup ? (int)AudioManager.Layer.ZOOMUP : (int)AudioManager.Layer.SCENE);
                        }
                        break;
                    default:
                        break;
                }
            }
        }
    }

    #region IMetaStateControlled implementation

    public MetaState Controller
    {
        get
        {
            // In the editor outside play mode, the controller is looked up on every access. In
            // play it is looked up only while unset, using Unity's object truth test.
            if ((Application.isEditor && !Application.isPlaying) || !m_controller)
                m_controller = MetaState.FindController(transform);
            return m_controller;
        }
        set
        {
            m_controller = value;
        }
    }

    public void OnMetaStateChange()
    {
        if (Controller == null)
        {
            Debug.LogWarning(name + " cannot handle callback without MetaState component");
            return;
        }

        if (Controller.State >= m_stateInfo.Length)
        {
            Debug.LogWarning(name + " lacks info for state " + Controller.State + ", is it synced?");
            return;
        }

        // A closed zoomup defers playback; OnZoomupFinishedOpening replays the current state.
        if (m_isInZoomup && !m_zoomupIsOpen)
        { return; }

        if (!m_setCurrentState)
        {
            StartCoroutine(_PlayLastClip());
            m_setCurrentState = true;
        }
        else
        {
            // A lower state than before, e.g. 3 to 1, means moving backwards, which selects
            // m_altStateInfo when bidirectional.
            if (m_prevStateIndex > Controller.State) { m_useAltState = true; }
            else { m_useAltState = false; }
            StartCoroutine(_PlayClips());
        }
        // Stored even on the first jump so the next change compares against it.
        m_prevStateIndex = Controller.State;
    }

    public void SyncToMetaState()
    {
        if (Controller != null)
        {
            Controller.StandardSync(this, ref m_stateInfo);
            Controller.StandardSync(this, ref m_altStateInfo);
        }
    }

    #endregion

    public SFXControllerInfo CurrentStateInfo()
    {
        // Both the direction flag from OnMetaStateChange and m_isBiDirectional must hold to use
        // the alternate list.
        if (m_useAltState && m_isBiDirectional)
        { return m_altStateInfo[Controller.State]; }
        return m_stateInfo[Controller.State];
    }
}

[System.Serializable]
public class SFXControllerInfo : IMetaStateLinked
{
    public int msiID;
    /// <summary>
    /// Backing count for the parallel lists; change it through TotalClips so they are resized
    /// together.
    /// </summary>
    public int m_totalClips;
    public List<AudioClip> m_clips = new List<AudioClip>();
    public List<float> m_delay = new List<float>();
    public List<bool> m_loop = new List<bool>();

    #region IMetaStateLinked implementation
    public int StateID { get { return msiID; } set { msiID = value; } }
    #endregion

    public int TotalClips
    {
        get
        {
            return m_totalClips;
        }
        set
        {
            // Negative counts clamp to zero. Shrinking from 3 to 1 removes two entries from index
            // 1 in each list. Growing pads with a null clip, zero delay and no loop.
            if (value < 0)
                value = 0;

            if (value < m_totalClips)
            {
                m_clips.RemoveRange(value, m_totalClips - value);
                m_delay.RemoveRange(value, m_totalClips - value);
                m_loop.RemoveRange(value, m_totalClips - value);
            }
            else if (value > m_totalClips)
            {
                while (m_clips.Count < value)
                    m_clips.Add(null);
                while (m_delay.Count < value)
                    m_delay.Add(0);
                while (m_loop.Count < value)
                    m_loop.Add(false);
            }

            m_totalClips = value;
        }
    }
}

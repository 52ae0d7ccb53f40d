/*
 * Plays sprite animations from a MetaState. Each state holds an ordered list of sequence slots; a
 * state change either replays every slot or, the first time, jumps to the last one.
 * setCurrentSpriteAnimationState copies a slot's settings onto the SpriteAnimation and plays it.
 * _PlaySpriteSequences steps through the slots, and _LoopWatch restarts synced loops. A slot can
 * hold back the next state change until AllowTransition is called. Newer runs cancel older ones
 * through a shared coroutine id, and a falling state index picks the alternate slot list when
 * bidirectional.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpriteSequenceController : MonoBehaviour, IMetaStateControlled
{
    public SpriteSequenceControllerInfo[] m_stateInfo = new SpriteSequenceControllerInfo[0];
    public SpriteSequenceControllerInfo[] m_altStateInfo = new SpriteSequenceControllerInfo[0];
    public bool m_isBiDirectional = false;
    protected bool m_useAltState = false;

    /// <summary>
    /// Incremented per run of _PlaySpriteSequences and by a delayed change; a run exits when it no
    /// longer matches its id.
    /// </summary>
    protected int m_currentCoroutineID;
    protected int m_prevStateIndex = 0;

    private Sprite m_refSprite = null;
    private SpriteAnimation m_refSpriteAnim = null;
    private bool m_setCurrentState = false;

    protected MetaState m_controller = null;

    /// <summary>
    /// Copied from the slot that last started; while true, the next state change waits for
    /// AllowTransition.
    /// </summary>
    protected bool m_delayTransition = false;
    /// <summary>
    /// Cleared by _DelayTransition and set again by AllowTransition.
    /// </summary>
    protected bool m_allowTransition = true;

    protected int GetNewCoroutineID()
    {
        return (++m_currentCoroutineID);
    }

    protected int CurrentCoroutineID
    {
        get { return m_currentCoroutineID; }
    }

    private Sprite m_sprite
    {
        get
        {
            if (m_refSprite == null)
            {
                m_refSprite = GetComponent<Sprite>();
            }
            return m_refSprite;
        }
    }

    /// <summary>
    /// Cached on first use. _PlaySpriteSequences reads m_refSpriteAnim directly, which
    /// setCurrentSpriteAnimationState fills through this getter first.
    /// </summary>
    private SpriteAnimation m_spriteAnimation
    {
        get
        {
            if (m_refSpriteAnim == null)
            {
                m_refSpriteAnim = gameObject.GetComponent<SpriteAnimation>();
            }
            return m_refSpriteAnim;
        }
    }

    /// <summary>
    /// Used both by the slot-by-slot run and by the first-change jump, which passes the last index.
    /// </summary>
    private void setCurrentSpriteAnimationState(int index)
    {
        SpriteSequenceControllerInfo sci = CurrentStateInfo();
        // The running animation is stopped before its settings are replaced.
        if (m_spriteAnimation.m_sequence != null)
        {
            m_spriteAnimation.Stop();
        }

        // An empty slot resets the animation to the same defaults the slot lists are padded with.
        // It also clears any delay request and fades the sprite to a null UV using the slot's
        // fading factor.
        if (sci.m_spriteSequences[index] == null)
        {
            m_spriteAnimation.m_sequence = null;
            m_spriteAnimation.m_secondsPerFrame = 0.5f;
            m_spriteAnimation.m_fadingFactor = 0f;
            m_spriteAnimation.m_syncAnim = null;
            m_spriteAnimation.m_syncClip = null;
            m_spriteAnimation.m_loop = false;
            m_spriteAnimation.m_useOffsets = false;
            m_delayTransition = false;
            m_sprite.FadeToSpriteUV(null, sci.m_fadingFactor[index]);
        }
        else
        {
            // Snap to the stored local position before the new sequence starts.
            if(sci.m_fixPosition[index])
            {
                transform.localPosition = sci.m_fixedPosition[index];
            }

            m_spriteAnimation.m_sequence = sci.m_spriteSequences[index];
            m_spriteAnimation.m_secondsPerFrame = sci.m_secondsPerFrame[index];
            m_spriteAnimation.m_fadingFactor = sci.m_fadingFactor[index];
            m_spriteAnimation.m_syncAnim = sci.m_syncAnim[index];
            m_spriteAnimation.m_syncClip = sci.m_syncClip[index];
            m_spriteAnimation.m_loop = sci.m_loop[index];
            m_spriteAnimation.m_useOffsets = sci.m_useOffsets[index];
            // When true, this slot blocks the next state change until AllowTransition; empty slots
            // always clear it.
            m_delayTransition = sci.m_delayTransition[index];
            m_spriteAnimation.Play();

            // A looping animation synced to an Animation clip needs a watcher to restart it
            // whenever that clip starts again; the previous slot's watcher is stopped first.
            if (m_spriteAnimation.m_loop && m_spriteAnimation.m_syncAnim != null && m_spriteAnimation.m_syncClip != null)
            {
                StopCoroutine("_LoopWatch");
                StartCoroutine("_LoopWatch");
            }
        }
    }

    private IEnumerator _LoopWatch()
    {
        // Watches the synced clip's playing flag. On each false-to-true change it replays the
        // sprite animation, then waits one animation duration. Example: a clip restarting every 3
        // s restarts the sprites every 3 s. It ends once looping is turned off or a sync reference
        // is cleared.
        AnimationState playingState = m_spriteAnimation.m_syncAnim[m_spriteAnimation.m_syncClip.name];

        bool isPlaying = m_spriteAnimation.m_syncAnim.IsPlaying(playingState.name);
        while(m_spriteAnimation.m_loop && (m_spriteAnimation.m_syncAnim != null && m_spriteAnimation.m_syncClip != null))
        {
            if(isPlaying != m_spriteAnimation.m_syncAnim.IsPlaying(playingState.name))
            {
                isPlaying = m_spriteAnimation.m_syncAnim.IsPlaying(playingState.name);
                if(isPlaying)
                {
                    m_spriteAnimation.Play();
                    yield return new WaitForSeconds(m_spriteAnimation.Duration);
                }
            }
            yield return null;
        }
    }

    private IEnumerator _PlaySpriteSequences()
    {
        // Taking a new id ends any older run at its next check.
        int id = GetNewCoroutineID();

        SpriteSequenceControllerInfo ssci = CurrentStateInfo();
        for (int i = 0; i < (ssci.TotalSpriteSequences); ++i)
        {
            if (id != CurrentCoroutineID)
                yield break;

            setCurrentSpriteAnimationState(i);

            // With a sync Animation set, the slot waits until its clip is playing, then gives the
            // sprites their Duration before the next slot. An empty slot moves on after one frame.
            if (m_spriteAnimation.m_sequence != null)
            {
                if (m_refSpriteAnim.m_syncAnim != null)
                {
                    AnimationState playingState = m_refSpriteAnim.m_syncAnim[m_refSpriteAnim.m_syncClip.name];
                    while (playingState != null && !m_refSpriteAnim.m_syncAnim.IsPlaying(playingState.name))
                    {
                        if (id != CurrentCoroutineID)
                            yield break;
                        yield return null;
                    }
                }
                yield return new WaitForSeconds(m_spriteAnimation.Duration);
            }
            else
            {
                yield return null;
            }
        }
    }

    #region IMetaStateControlled implementation

    public MetaState Controller
    {
        get
        {
            if((Application.isEditor && !Application.isPlaying) || !m_controller)
                m_controller = MetaState.FindController(transform);
            return m_controller;
        }
        set
        {
            m_controller = value;
        }
    }

    /// <summary>
    /// Releases a change held by _DelayTransition.
    /// </summary>
    public void AllowTransition()
    {
        if(!m_allowTransition)
        {
            m_allowTransition = true;
        }
    }

    protected IEnumerator _DelayTransition()
    {
        // The state is read only after release, so the sequence played is the one for the state
        // current at that moment, not at the time of the change.
        m_allowTransition = false;
        while(!m_allowTransition)
        {
            yield return null;
        }
        if (m_prevStateIndex > Controller.State) { m_useAltState = true; }
        else { m_useAltState = false; }
        StartCoroutine(_PlaySpriteSequences());
        m_prevStateIndex = Controller.State;
    }

    public void OnMetaStateChange()
    {
        if(Controller == null)
        {
            Debug.LogWarning(name + " cannot handle callback without MetaState component");
            return;
        }

        if(Controller.State >= m_stateInfo.Length)
        {
            Debug.LogWarning(name + " lacks info for state " + Controller.State + ", is it synced?");
            return;
        }

        // The previous sequence asked to delay; the change is queued instead of played now, and
        // the running sequence goes no further.
        if(m_delayTransition)
        {
            // Bumping the id stops the running _PlaySpriteSequences; m_prevStateIndex is left for
            // _DelayTransition to update.
            GetNewCoroutineID();
            StartCoroutine(_DelayTransition());
            return;
        }

        if (!m_setCurrentState)
        {
            SpriteSequenceControllerInfo ssci = CurrentStateInfo();
            // First change: jump to the last slot instead of playing every slot.
            int index = (ssci.TotalSpriteSequences - 1);
            // A state with no sequences leaves the sprite as it is.
            if (index >= 0)
                setCurrentSpriteAnimationState(index);
            // A non-looping final sequence is stopped right after starting. With offsets, the
            // object is moved to the last sprite's offset, keeping z; e.g. 8 sprites use
            // offsets[7].
            if (index >= 0 && ssci.m_spriteSequences[index] != null && !ssci.m_loop[index])
            {
                m_spriteAnimation.Stop();
                if (ssci.m_useOffsets[index])
                {
                    int spriteIndex = ssci.m_spriteSequences[index].sprites.Length - 1;
                    m_spriteAnimation.transform.localPosition = new Vector3(ssci.m_spriteSequences[index].offsets[spriteIndex].x, ssci.m_spriteSequences[index].offsets[spriteIndex].y,
                        m_spriteAnimation.transform.localPosition.z);
                }
            }

            m_setCurrentState = true;
        }
        else
        {
            // A lower state than the previous one, e.g. 4 to 2, selects m_altStateInfo when
            // m_isBiDirectional is set.
            if (m_prevStateIndex > Controller.State) { m_useAltState = true; }
            else { m_useAltState = false; }

            StartCoroutine(_PlaySpriteSequences());
        }
        // Recorded even on the first jump so the next change compares against it.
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

    public SpriteSequenceControllerInfo CurrentStateInfo()
    {
        // Needs both the direction flag and m_isBiDirectional; indexed without a range check.
        if (m_useAltState && m_isBiDirectional)
        { return m_altStateInfo[Controller.State]; }
        return m_stateInfo[Controller.State];
    }
}

[System.Serializable]
public class SpriteSequenceControllerInfo : IMetaStateLinked
{
    public int msiID;
    /// <summary>
    /// Count for the ten parallel per-slot lists; change it through TotalSpriteSequences so all are
    /// resized together.
    /// </summary>
    public int m_totalSpriteSequences;
    public List<SpriteSequence> m_spriteSequences = new List<SpriteSequence>();
    public List<float> m_secondsPerFrame = new List<float>();
    public List<float> m_fadingFactor = new List<float>();
    public List<Animation> m_syncAnim = new List<Animation>();
    public List<AnimationClip> m_syncClip = new List<AnimationClip>();
    public List<bool> m_loop = new List<bool>();
    public List<bool> m_useOffsets = new List<bool>();

    public List<bool> m_delayTransition = new List<bool>();
    public List<bool> m_fixPosition = new List<bool>();
    public List<Vector3> m_fixedPosition = new List<Vector3>();

    #region IMetaStateLinked implementation
    public int StateID { get { return msiID; } set { msiID = value; } }
    #endregion

    public int TotalSpriteSequences
    {
        get
        {
            return m_totalSpriteSequences;
        }
        set
        {
            // Negative counts clamp to zero. Shrinking removes the tail of each list, e.g. 4 to 2
            // removes two entries from index 2. Growing pads with null sequences, 0.5 seconds per
            // frame, zero fading, false flags and a zero position.
            if (value < 0)
                value = 0;

            if (value < m_totalSpriteSequences)
            {
                m_spriteSequences.RemoveRange(value, m_totalSpriteSequences - value);
                m_secondsPerFrame.RemoveRange(value, m_totalSpriteSequences - value);
                m_fadingFactor.RemoveRange(value, m_totalSpriteSequences - value);
                m_syncAnim.RemoveRange(value, m_totalSpriteSequences - value);
                m_syncClip.RemoveRange(value, m_totalSpriteSequences - value);
                m_loop.RemoveRange(value, m_totalSpriteSequences - value);
                m_useOffsets.RemoveRange(value, m_totalSpriteSequences - value);
                m_delayTransition.RemoveRange(value, m_totalSpriteSequences - value);
                m_fixPosition.RemoveRange(value, m_totalSpriteSequences - value);
                m_fixedPosition.RemoveRange(value, m_totalSpriteSequences - value);
            }
            else if (value > m_totalSpriteSequences)
            {
                while (m_spriteSequences.Count < value)
                    m_spriteSequences.Add(null);
                while (m_secondsPerFrame.Count < value)
                    m_secondsPerFrame.Add(0.5f);
                while (m_fadingFactor.Count < value)
                    m_fadingFactor.Add(0.0f);
                while (m_syncAnim.Count < value)
                    m_syncAnim.Add(null);
                while (m_syncClip.Count < value)
                    m_syncClip.Add(null);
                while (m_loop.Count < value)
                    m_loop.Add(false);
                while (m_useOffsets.Count < value)
                    m_useOffsets.Add(false);
                while (m_delayTransition.Count < value)
                    m_delayTransition.Add(false);
                while (m_fixPosition.Count < value)
                    m_fixPosition.Add(false);
                while (m_fixedPosition.Count < value)
                    m_fixedPosition.Add(Vector3.zero);
            }

            m_totalSpriteSequences = value;
        }
    }
}

/*
 * A sprite glint used as a hint, with a GlintInfo entry per meta state saying whether it glints in
 * that state. On a state change it adds itself to GlintController's static list or asks the
 * controller to purge disabled glints. Play resets its position and floats it from the start
 * position to start + m_endOffset over the animation's duration. SyncToMetaState rebuilds
 * m_glintInfo to match the controller's states by msiID.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(SpriteAnimation))]
public class Glint : MonoBehaviour, IMetaStateControlled
{
    public GlintInfo[] m_glintInfo = new GlintInfo[0];

	protected MetaState m_controller;

    private SpriteAnimation m_animation;
    private Vector3 m_startPos;
    private Vector3 m_curPos;
    private Vector3 m_endPos;
    public Vector3 m_endOffset;

    public MetaState Controller
	{
		get
		{
			// In the editor outside play mode the controller is looked up on every access; in play
			// mode it is cached once found.
			if ((Application.isEditor && !Application.isPlaying) || !m_controller)
				m_controller = MetaState.FindController(transform);
			return m_controller;
		}
		set
		{
			m_controller = value;
		}
	}
	
	/// <summary>
	/// Registers with GlintController in each enabled state (it is listed once). On disable, the
	/// controller drops every glint whose current state is disabled.
	/// </summary>
	public void OnMetaStateChange()
	{
		if (Controller == null) return;

		// m_glintInfo is indexed by the state number, so it must have been synced to the
		// controller's state list first.
		GlintInfo metaStateInfo = m_glintInfo[Controller.State];
        if (metaStateInfo.enabled)
        {
			GlintController.AddGlint(this, Application.loadedLevel);
			metaStateInfo.managed = true;
		}
        else if (!metaStateInfo.enabled)
        {
            GlintController.RemoveGlints();
            metaStateInfo.managed = false;
        }
    }
    public void SyncToMetaState()
    {
        // Rebuilds the list in state order and keeps an existing entry whose msiID matches.
        // Entries for states that no longer exist are dropped, and new states get a fresh
        // GlintInfo, which is enabled.
        GlintInfo[] sceneState = new GlintInfo[Controller.States.Length];
        for (int i = 0; i < Controller.States.Length; i++ )
        {
            GlintInfo info = null;
            for (int j = 0; j < m_glintInfo.Length; j++)
            {
                if (m_glintInfo[j].msiID == Controller.States[i].id)
                {
                    info = m_glintInfo[j];
                    break;
                }
            }

            if (info == null)
            {
                info = new GlintInfo();
                info.msiID = Controller.States[i].id;
            }

            sceneState[i] = info;
        }

        m_glintInfo = sceneState;
    }

    private void Start()
    {
        m_animation = transform.GetComponent<SpriteAnimation>();

        // The start position is captured once here, and Play always snaps back to it.
        m_startPos = m_curPos = transform.localPosition;
        m_endPos = m_startPos + m_endOffset;
    }

    private void OnDestroy()
    {
		if (Controller == null) return;

        GlintInfo info = m_glintInfo[Controller.State];
        // Marked disabled first so that RemoveGlints, which tests each glint's current state,
        // drops this one.
        info.enabled = false;
        GlintController.RemoveGlints();
        info.managed = false;
    }

    /// <summary>
    /// Serves as the controller's removal predicate: it is true when the glint is disabled in the
    /// current state.
    /// </summary>
    public bool RemoveGlint()
    {
        return !m_glintInfo[Controller.State].enabled;
    }

    public void Play()
    {
        transform.localPosition = m_startPos;
        m_animation.Play();

        StartCoroutine(_GlintFloat());
    }

    private IEnumerator _GlintFloat()
    {
  		float endTime = Time.time + m_animation.Duration;
        while (endTime > Time.time)
        {
        	// The fraction of duration elapsed: with a 2 s animation and 1.5 s remaining, t = 1 -
        	// 1.5/2 = 0.25.
        	m_curPos = Vector3.Lerp(m_startPos, m_endPos, 1 - ((endTime - Time.time) / m_animation.Duration));
        	transform.localPosition = m_curPos;
        	yield return null;
        }
        yield return null;
    }
}

[System.Serializable]
public class GlintInfo
{
    /// <summary>
    /// msiID pairs the entry with a meta state id; managed records whether the glint was last added
    /// to or removed from the controller.
    /// </summary>
    public int msiID = 0;
    public bool managed = false;

    public bool enabled = true;

    public bool Visible { get { return (enabled); } }
}

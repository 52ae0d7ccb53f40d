using System;
using UnityEngine;

[AddComponentMenu("Activity/Assembly/Puzzle")]
public class AssemblyPuzzle : Puzzle
{
	public float m_dragZ = -900f;
	public AssemblyReaction[] m_reactions;
	public AssemblyPart[] m_parts;
	protected AssemblyPart m_held = null;

	public AssemblyPart Held
	{
		get { return m_held; }
		set { m_held = value; }
	}

	/// <summary>
	/// What to do when a part is picked up, or dropped
	/// </summary>
	public void OnUse(AssemblyPart part)
	{
		bool failed = true;
		foreach (AssemblyReaction reaction in m_reactions)
		{
			if (reaction.Doable)
			{
				if (reaction.CheckParts(part, m_held))
				{
					failed = false;
					reaction.Do();
					if (m_held)
					{
						m_held.Drop();
						m_held = null;
					}
					break;
				}
			}
		}

		if (failed)
		{
			//Drop currently Held object upon failing to use it at any assembly point
			if (m_held)
			{
				GiveHint(m_held, part);
				m_held.Drop();
				m_held = null;
			}
			//Or lift up part
			else
			{
				m_held = part;
				HybridInput.TouchscreenOffset = part.m_touchscreenDragOffset;
				// The held part is put on the ignore layer so input falls through it to the part
				// beneath the cursor.
				Layer.SetLayerRecursive(m_held.gameObject, Layer.GetIgnore(m_held.gameObject));
			}
		}
		else
		{
			// The puzzle is complete only when every reaction's effect is set, not just the one
			// that fired.
			if (Array.TrueForAll(m_reactions, (AssemblyReaction reaction) => { return reaction.m_effect.Value; }))
			{
				StartCoroutine(OnCompleted());
			}
		}
	}

	#region Extends Puzzle
	public override bool HelpAvailable
	{
		get { return true; }
	}

	public override void OnHelpRequest()
	{
		if (!Subtitles.IsPlaying)
			GiveHint();
	}
	#endregion

	/// <summary>
	/// Does all remaining reactions.
	/// </summary>
	public override void Skip()
	{
		// Sets every effect flag, including ones already set, then runs completion without any
		// reaction's action queue or sound.
		for (int i = 0; i < m_reactions.Length; i++)
		{
			m_reactions[i].m_effect.Value = true;
		}
		StartCoroutine(OnCompleted());
	}

	protected override void Start()
	{
		foreach (AssemblyPart part in m_parts)
			part.ParentPuzzle = this;

		// The puzzle only becomes active if at least one reaction is still undone, so a restored
		// finished state does not reopen it.
		if (Array.Exists(m_reactions, (AssemblyReaction reaction) => { return !reaction.m_effect.Value; }))
			Active = true;

		base.Start();
	}

	protected override void Update()
	{
		base.Update();

		// Letting go of the drag anywhere drops the held part back to rest with a hint about it.
		if ((!HybridInput.Dragging) && m_held)
		{
			GiveHint(m_held);
			m_held.Drop();
			m_held = null;
		}
		else if (m_held)
		{
			// The held part follows the pointer plus its own offset, at the fixed m_dragZ depth.
			m_held.transform.position = new Vector3(HybridInput.LastInputPosition.x + m_held.m_dragOffset.x, HybridInput.LastInputPosition.y + m_held.m_dragOffset.y, m_dragZ);
		}
	}

	/// <summary>
	/// Gets the next hint. Priority is a list of parts to give a hint about or related to.
	/// </summary>
	protected void GiveHint(params AssemblyPart[] priority)
	{
		for (int i = 0; i < priority.Length; i++)
		{
			for (int j = 0; j < m_reactions.Length; j++)
			{
				if (m_reactions[j].RelevantTo(priority[i]))
				{
					if (m_reactions[j].IsSensibleHint)
					{
						Subtitles.PlaySubtitle(m_reactions[j].m_hint);
						return;
					}
				}
			}
		}
		for (int i = 0; i < m_reactions.Length; i++)
		{
			if (m_reactions[i].IsSensibleHint)
			{
				Subtitles.PlaySubtitle(m_reactions[i].m_hint);
				return;
			}
		}
	}

	[ContextMenu("AutoName All")]
	protected void AutoName()
	{
		for (int i = 0; i < m_reactions.Length; i++)
		{
			m_reactions[i].AutoName();
		}
	}
}

[Serializable]
public class AssemblyReaction
{
	public string name;
	public AssemblyPart m_activatedPart;
	public AssemblyPart m_heldPart;
	public bool m_orViceVersa = false;
	public StateBool[] m_requirements;
	public StateBool m_effect;
	public AudioClip m_sfx;
	public ActionQueue m_actionLaunch;
	public SubtitledAudio m_hint;

	#region Properties
	/// <summary>
	/// Whether all requirements are met to do this reaction.
	/// </summary>
	public bool Doable
	{
		get
		{
			// A reaction whose effect is already set is never doable again, so each reaction fires
			// at most once.
			return (!m_effect.Value && Array.TrueForAll(m_requirements, (StateBool x) => x.Value));
		}
	}

	/// <summary>
	/// Whether to give this as a hint or not.
	/// </summary>
	public bool IsSensibleHint
	{
		get
		{
			return Doable && (m_hint != null);
		}
	}
	#endregion

	public bool RelevantTo(AssemblyPart part)
	{
		return m_activatedPart == part || m_heldPart == part;
	}

	public bool CheckParts(AssemblyPart active, AssemblyPart held)
	{
		// With m_orViceVersa, clicking the held part onto the activated part also matches. A null
		// m_heldPart matches clicks with nothing held.
		return (m_activatedPart == active && m_heldPart == held)
			|| (m_orViceVersa && m_activatedPart == held && m_heldPart == active);
	}

	public void AutoName()
	{
		if (m_effect != null)
		{
			// Keeps the text from the last space onward, including the space; a name with no space
			// gets the whole name.
			name = m_effect.name.Substring(Math.Max(0, m_effect.name.LastIndexOf(" ")));
		}
		else
		{
			name = string.Empty;
		}
	}

	/// <summary>
	/// Phase this reaction. Works only if it's doable.
	/// </summary>
	public void Do()
	{
		m_effect.Value = true;
		if (m_actionLaunch)
			m_actionLaunch.StartActionQueue();
		if (m_sfx)
			AudioManager.PlaySFX(m_sfx);
	}
}

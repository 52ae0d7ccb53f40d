/*
 * Keeps an assembly part's sprite and raycast layer in step with its state requirements and passes
 * clicks on the part to its parent puzzle. Start records the rest position and subscribes to every
 * requirement, so any state change re-runs OnStateChange. Drop snaps the part back to that rest
 * position and re-applies its state layer, undoing the ignore layer the puzzle gives a lifted
 * part.
 */
using System;
using UnityEngine;

[AddComponentMenu("Activity/Assembly/Part")]
public class AssemblyPart : MonoBehaviour, IStateListener
{
	public PartState[] m_states;
	public bool m_canLift = false;
	public Vector2 m_dragOffset = new Vector2(0f, 0f);
	public Vector2 m_touchscreenDragOffset = new Vector2(0f, 0f);

	public AssemblyPuzzle ParentPuzzle
	{
		get;
		set;
	}

	protected Vector3 m_restPosition;

	public void OnStateChange()
	{
		// Scans from the last state down, so when several states match, the highest index wins; if
		// none match, sprite and layer stay as they were.
		for (int i = m_states.Length - 1; i >= 0; i--)
		{
			if (m_states[i].RequirementsMet())
			{
				if (Appearance.CrossfadeTime <= 0f)
					GetComponent<Sprite>().SetSpriteUV(m_states[i].m_appearance);
				else
					GetComponent<Sprite>().FadeToSpriteUV(m_states[i].m_appearance, Appearance.CrossfadeTime);

				if (m_states[i].m_disabled)
					Layer.SetLayerRecursive(gameObject, Layer.GetIgnore(gameObject));
				else
					Layer.SetLayerRecursive(gameObject, Layer.GetDefault(gameObject));
				break;
			}
		}
		if (m_states.Length == 0)
		{
			Layer.SetLayerRecursive(gameObject, Layer.GetDefault(gameObject));
		}
	}

	public void Drop()
	{
		transform.position = m_restPosition;
		OnStateChange();
	}

	protected void Start()
	{
		m_restPosition = transform.position;

		//Subscribe
		foreach (PartState state in m_states)
		{
			foreach (StateBool stateBool in state.m_requirements)
			{
				StateManager.Subscribe(stateBool, this);
			}
		}

		OnStateChange();
	}

	protected void OnDestroy()
	{
		//Unsubscribe
		foreach (PartState state in m_states)
		{
			foreach (StateBool stateBool in state.m_requirements)
			{
				StateManager.Unsubscribe(stateBool, this);
			}
		}
	}

	protected void OnInputDown()
	{
		if (m_canLift)
		{
			ParentPuzzle.OnUse(this);
		}
	}

	protected void OnInputUp()
	{
		// A release reaches the puzzle only for parts that cannot be lifted or while another part
		// is held, so the drop lands on this part.
		if (!m_canLift || ParentPuzzle.Held)
		{
			ParentPuzzle.OnUse(this);
		}
	}
}

[Serializable]
public class PartState
{
	public string m_stateName;
	public StateBool[] m_requirements;
	public bool m_disabled;
	public SpriteUV m_appearance;

	public bool RequirementsMet()
	{
		// TrueForAll is true for an empty array, so a state with no requirements always matches.
		return Array.TrueForAll(m_requirements, (StateBool sb) => { return sb.Value; });
	}
}

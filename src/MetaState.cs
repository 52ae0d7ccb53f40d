using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// State machine of a scene object: its State is the last of its States whose checks all pass
/// (state 0 when none does; a state without checks always passes). It watches the checked
/// variables, and whenever State changes it calls OnMetaStateChange on every active
/// IMetaStateControlled whose Controller it is, below it or moved away from there (also once at Start).
/// </summary>
public class MetaState : MonoBehaviour, IStateListener
{
	/// <summary>
	/// One state: an id that per-state info arrays link to (IMetaStateLinked), and its conditions.
	/// </summary>
	[System.Serializable]
	public class StateInfo
	{
		public int id;
		public StateVariableChecker[] checks = new StateVariableChecker[0];
	}

	public StateInfo[] m_states = new StateInfo[0];

	protected int m_state = -1;

	/// <summary>The IMetaStateControlled components it has found below it, in the order found.</summary>
	protected List<MonoBehaviour> m_controlled = new List<MonoBehaviour>();

	public StateInfo[] States { get { return m_states; } }

	public int State
	{
		get
		{
			if (m_state < 0) m_state = PickState();
			return m_state;
		}
	}

	/// <summary>
	/// The MetaState on t or its nearest ancestor, or null.
	/// </summary>
	public static MetaState FindController(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			MetaState ms = t.GetComponent<MetaState>();
			if (ms != null) return ms;
		}
		return null;
	}

	/// <summary>
	/// Rebuilds info to one entry per state, in state order: entries are kept by StateID, a state
	/// without one gets a new T with that id, passed to init if given.
	/// </summary>
	public void StandardSync<T>(IMetaStateControlled owner, ref T[] info) where T : IMetaStateLinked, new()
	{
		StandardSync(owner, ref info, null);
	}

	public void StandardSync<T>(IMetaStateControlled owner, ref T[] info, System.Action<T> init) where T : IMetaStateLinked, new()
	{
		T[] synced = new T[m_states.Length];
		for (int i = 0; i < m_states.Length; ++i)
		{
			int id = m_states[i].id;
			T found = System.Array.Find(info ?? new T[0], x => x != null && x.StateID == id);
			if (found == null)
			{
				found = new T();
				found.StateID = id;
				if (init != null) init(found);
			}
			synced[i] = found;
		}
		info = synced;
	}

	/// <summary>
	/// Recomputes State when a watched variable is set (before Start, Start subscribes and picks).
	/// </summary>
	public void OnStateChange()
	{
		if (m_state < 0) return;
		int state = PickState();
		if (state != m_state)
		{
			m_state = state;
			TellControlled();
		}
	}

	protected void Start()
	{
		foreach (StateInfo s in m_states)
			foreach (StateVariableChecker c in s.checks)
				if (c.m_variable != null) StateManager.Subscribe(c.m_variable, this);
		m_state = PickState();
		TellControlled();
	}

	protected void OnDestroy()
	{
		foreach (StateInfo s in m_states)
			foreach (StateVariableChecker c in s.checks)
				if (c.m_variable != null) StateManager.Unsubscribe(c.m_variable, this);
	}

	protected int PickState()
	{
		for (int i = m_states.Length - 1; i > 0; --i)
		{
			if (System.Array.TrueForAll(m_states[i].checks, c => c.Check())) return i;
		}
		return 0;
	}

	protected void TellControlled()
	{
		foreach (MonoBehaviour b in GetComponentsInChildren<MonoBehaviour>())
		{
			IMetaStateControlled c = b as IMetaStateControlled;
			if (c != null && c.Controller == this && !m_controlled.Contains(b)) m_controlled.Add(b);
		}
		// Told by the list, so a component that moved out from below it (MetastateTransform) still hears.
		foreach (MonoBehaviour b in m_controlled.ToArray())
		{
			if (b && b.gameObject.activeInHierarchy && ((IMetaStateControlled)b).Controller == this)
				((IMetaStateControlled)b).OnMetaStateChange();
		}
	}
}

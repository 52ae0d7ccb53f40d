using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A scripted sequence: the Action components on this GameObject, run in component order each
/// time StartActionQueue is called. Skippable queues end early when the player skips
/// (ActionProcessor.SkipAll); lockout queues hold the skippable lockout while they run; queues
/// that require the profile lock keep the profile from being saved until they end, then save it.
/// </summary>
[AddComponentMenu("Action/Action Queue")]
public class ActionQueue : MonoBehaviour
{
	public bool m_skippable = true;
	public bool m_lockout;
	public bool m_requiresProfileLock;

	public bool RequiresProfileLock {
		get { return m_requiresProfileLock; }
	}

	/// <summary>
	/// The actions in the order they run.
	/// </summary>
	public IEnumerable<Action> GetActionFeed()
	{
		return GetComponents<Action>();
	}

	/// <summary>
	/// Starts a run; the coroutine ends when the last waited-on action (and every queue it
	/// launched with waiting) is done. Each call starts a run of its own.
	/// </summary>
	public Coroutine StartActionQueue()
	{
		ActionProcessor processor = new ActionProcessor(this, name, GetActionFeed(), m_skippable, m_lockout, RequiresProfileLock);
		return StartCoroutine(processor.Run());
	}

	/// <summary>
	/// Whether running this queue needs the profile lock: its own flag, or any action that needs or
	/// hands on the lock (including, through LaunchActionAction, the queues it launches). Also leaves
	/// each action's ErrorDetected/ErrorText. A queue already in visited is a launch cycle and
	/// adds nothing.
	/// </summary>
	public bool RecursiveRequiresProfileLock(ProfileLockRequirement incoming, HashSet<ActionQueue> visited)
	{
		if (!visited.Add(this)) {
			return false;
		}
		bool requires = m_requiresProfileLock;
		ProfileLockRequirement state = incoming;
		foreach (Action action in GetActionFeed()) {
			ProfileLockRequirement requirement = action.CheckProfileLockRequirement(state, visited);
			if (requirement != ProfileLockRequirement.None) {
				requires = true;
			}
			// Once an action has given the lock away, the later ones run without it.
			if (requirement == ProfileLockRequirement.Consumes) {
				state = ProfileLockRequirement.Consumes;
			}
		}
		return requires;
	}

	/// <summary>
	/// Reports the problems the profile-lock check finds in this queue's actions.
	/// </summary>
	protected void Start()
	{
		RecursiveRequiresProfileLock(ProfileLockRequirement.None, new HashSet<ActionQueue>());
		foreach (Action action in GetActionFeed()) {
			if (action.ErrorDetected) {
				Debug.LogError("Action queue " + name + ": " + action.ErrorText);
			}
		}
	}

	/// <summary>
	/// A queue destroyed mid-run (e.g. by a level load) still gives back its lockout and profile
	/// lock.
	/// </summary>
	protected void OnDestroy()
	{
		ActionProcessor.AbortRunsOf(this);
	}
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One run of an action feed (a queue started with StartActionQueue, or one spawned by an action).
/// Waited-on actions are run one after another, the others alongside; a skip plays the rest of the
/// feed through each action's Skip instead. The coroutines run on the MonoBehaviour that started
/// the first run.
/// </summary>
public class ActionProcessor : ISkippable
{
	static readonly List<ActionProcessor> s_running = new List<ActionProcessor>();

	readonly MonoBehaviour m_host;
	readonly string m_name;
	readonly IEnumerable<Action> m_feed;
	readonly bool m_skippable;
	readonly bool m_lockout;
	readonly bool m_requiresProfileLock;

	bool m_holdsLock;
	bool m_skipping;
	bool m_done;
	Action m_waitingOn;
	readonly List<Action> m_playing = new List<Action>();
	readonly List<ActionProcessor> m_waitedChildren = new List<ActionProcessor>();

	public ActionProcessor(MonoBehaviour host, string name, IEnumerable<Action> feed, bool skippable, bool lockout, bool requiresProfileLock)
	{
		m_host = host;
		m_name = name;
		m_feed = feed;
		m_skippable = skippable;
		m_lockout = lockout;
		m_requiresProfileLock = requiresProfileLock;
	}

	/// <summary>
	/// The player's skip: every running skippable run skips (runs whose host is gone are left).
	/// </summary>
	public static void SkipAll()
	{
		foreach (ActionProcessor processor in s_running.ToArray()) {
			if (processor.m_host) {
				processor.Skip();
			}
		}
	}

	/// <summary>
	/// Ends a skippable run early: the action being waited on gets SkipWhilePlaying, actions still
	/// running alongside get SkipPostPlay, and the ones not reached yet get Skip.
	/// </summary>
	public void Skip()
	{
		if (!m_skippable || m_skipping || m_done) {
			return;
		}
		Debug.Log("Skipping action queue " + m_name);
		m_skipping = true;
		foreach (Action action in m_playing.ToArray()) {
			if (action == m_waitingOn) {
				action.SkipWhilePlaying(this);
			} else {
				action.SkipPostPlay(this);
			}
		}
	}

	/// <summary>
	/// Runs another feed from inside this one. A feed that needs the profile lock takes over the
	/// lock this run holds (the run goes on without it); one spawned during a skip is skipped too.
	/// With waits, this run goes on only once the spawned one has ended.
	/// </summary>
	public void Spawn(string name, IEnumerable<Action> feed, bool skippable, bool lockout, bool requiresProfileLock, bool waits)
	{
		ActionProcessor child = new ActionProcessor(m_host, name, feed, skippable, lockout, requiresProfileLock);
		if (requiresProfileLock && m_holdsLock) {
			m_holdsLock = false;
			child.m_holdsLock = true;
		}
		child.m_skipping = m_skipping && skippable;
		if (waits) {
			m_waitedChildren.Add(child);
		}
		m_host.StartCoroutine(child.Run());
	}

	/// <summary>
	/// Saves the profile and frees the profile lock, if this run holds it.
	/// </summary>
	public void SaveAndDropProfileLock()
	{
		if (!m_holdsLock) {
			return;
		}
		m_holdsLock = false;
		if (ProfileManager.CurrentProfile != null) {
			ProfileManager.CurrentProfile.Save();
		}
		ProfileLock.Unlock();
	}

	public IEnumerator Run()
	{
		s_running.Add(this);
		if (m_lockout) {
			SkippableLockout.Add();
		}
		if (m_requiresProfileLock && !m_holdsLock) {
			while (ProfileLock.Locked) {
				yield return null;
			}
			ProfileLock.Lock();
			m_holdsLock = true;
		}

		foreach (Action action in m_feed) {
			if (m_skipping) {
				Coroutine skip = action.Skip(this);
				if (skip != null) {
					yield return skip;
				}
			} else if (action.Waits) {
				m_waitingOn = action;
				m_host.StartCoroutine(Play(action));
				while (m_playing.Contains(action) && !m_skipping) {
					yield return null;
				}
				m_waitingOn = null;
			} else {
				m_host.StartCoroutine(Play(action));
			}
			while (m_waitedChildren.Exists(c => !c.m_done)) {
				yield return null;
			}
			m_waitedChildren.Clear();
		}

		SaveAndDropProfileLock();
		Finish();
	}

	/// <summary>
	/// Ends the runs whose coroutines stop with the destroyed host, giving back what they hold.
	/// </summary>
	public static void AbortRunsOf(MonoBehaviour host)
	{
		foreach (ActionProcessor processor in s_running.ToArray()) {
			if (ReferenceEquals(processor.m_host, host)) {
				processor.SaveAndDropProfileLock();
				processor.Finish();
			}
		}
	}

	IEnumerator Play(Action action)
	{
		m_playing.Add(action);
		yield return action.StartAction(this);
		m_playing.Remove(action);
	}

	void Finish()
	{
		if (m_lockout) {
			SkippableLockout.Subtract();
		}
		foreach (Action action in m_feed) {
			IRewindableAction rewindable = action as IRewindableAction;
			if (rewindable != null) {
				rewindable.Rewind(m_skipping);
			}
		}
		m_done = true;
		s_running.Remove(this);
	}
}

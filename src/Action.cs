using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One step of an ActionQueue. The steps of a queue are the Action components on the queue's
/// GameObject, run in component order by an ActionProcessor. A global class on purpose: it hides
/// the System.Action delegate from the files that use both.
/// </summary>
public abstract class Action : MonoBehaviour
{
	/// <summary>
	/// When set, the queue waits for this action to finish before starting the next one; when
	/// clear, the action runs alongside the following ones.
	/// </summary>
	public bool m_waits = true;

	/// <summary>
	/// Set by actions that end their own coroutine early when skipped.
	/// </summary>
	protected bool m_skipping;

	public abstract string ActionName { get; }

	/// <summary>
	/// What this action does with the profile lock of the queue that runs it.
	/// </summary>
	public virtual ProfileLockRequirement LockRequirement {
		get { return ProfileLockRequirement.None; }
	}

	/// <summary>
	/// Actions that must always be waited on, whatever m_waits says.
	/// </summary>
	public virtual bool AlwaysWaits {
		get { return false; }
	}

	public bool Waits {
		get { return m_waits || AlwaysWaits; }
	}

	public bool ConsumesProfileLock {
		get { return LockRequirement == ProfileLockRequirement.Consumes; }
	}

	/// <summary>
	/// Result of the last CheckProfileLockRequirement.
	/// </summary>
	public bool ErrorDetected { get; set; }
	public string ErrorText { get; set; }

	/// <summary>
	/// Runs the action as a coroutine of its own component.
	/// </summary>
	public Coroutine StartAction(ActionProcessor processor)
	{
		return StartCoroutine(_StartAction(processor));
	}

	protected abstract IEnumerator _StartAction(ActionProcessor processor);

	/// <summary>
	/// Called instead of StartAction on an action the queue had not reached when it was skipped;
	/// applies whatever end state the action must leave. By default an unplayed action is dropped.
	/// </summary>
	public virtual Coroutine Skip(ActionProcessor processor)
	{
		return null;
	}

	/// <summary>
	/// Called on the action the queue was waiting on when it was skipped.
	/// </summary>
	public virtual void SkipWhilePlaying(ActionProcessor processor)
	{
	}

	/// <summary>
	/// Called on an action that was started without waiting and is still running when the queue is
	/// skipped.
	/// </summary>
	public virtual void SkipPostPlay(ActionProcessor processor)
	{
	}

	/// <summary>
	/// Check of the queue's profile-lock use. incoming is what the earlier actions of the queue left
	/// (Consumes once one of them gave the lock away); returns this action's own requirement and
	/// records an error when it needs a lock that is already gone.
	/// </summary>
	public virtual ProfileLockRequirement CheckProfileLockRequirement(ProfileLockRequirement incoming, HashSet<ActionQueue> visited)
	{
		ErrorDetected = false;
		ErrorText = "";
		ProfileLockRequirement requirement = LockRequirement;
		if (requirement != ProfileLockRequirement.None && incoming == ProfileLockRequirement.Consumes) {
			ErrorDetected = true;
			ErrorText = "Cannot perform action \"" + ActionName + "\", criticality is removed by a prior action\n";
		}
		return requirement;
	}
}

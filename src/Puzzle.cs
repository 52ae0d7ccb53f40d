using UnityEngine;
using System.Collections;

/// <summary>
/// Base of the drag-and-drop puzzles (assembly, jigsaw). While Active and enabled it is the hint
/// button's user: with help available the full hint meter first gives the puzzle's help, and from
/// then on (or with no help to give) the full skip bar skips it. OnCompleted ends it once.
/// </summary>
public abstract class Puzzle : PuzzleBase, IHintUser
{
	/// <summary>
	/// Set when the puzzle is solved or skipped.
	/// </summary>
	public StateBool m_completed;

	/// <summary>
	/// Started when the puzzle is solved or skipped.
	/// </summary>
	public ActionQueue m_onCompleted;

	private bool m_helped;

	public abstract bool HelpAvailable { get; }

	public abstract void OnHelpRequest();

	/// <summary>
	/// Solves what is left and completes the puzzle.
	/// </summary>
	public abstract void Skip();

	protected virtual void Start()
	{
		SyncHintUser();
	}

	protected virtual void Update()
	{
		SyncHintUser();
	}

	protected void OnDisable()
	{
		if (HintStatus.RegisteredHintUser == (IHintUser)this)
			HintStatus.RegisteredHintUser = null;
	}

	/// <summary>
	/// Registers with the hint button while active, leaves it when not.
	/// </summary>
	private void SyncHintUser()
	{
		bool registered = HintStatus.RegisteredHintUser == (IHintUser)this;
		if (Active && !registered)
			HintStatus.RegisteredHintUser = this;
		else if (!Active && registered)
			HintStatus.RegisteredHintUser = null;
	}

	public HintMode GetHintMode()
	{
		return HelpAvailable && !m_helped ? HintMode.HINT : HintMode.SKIP;
	}

	public HintUsageMode OnHintRequest()
	{
		if (GetHintMode() == HintMode.HINT)
		{
			m_helped = true;
			OnHelpRequest();
		}
		else
			Skip();
		return HintUsageMode.CONSUME;
	}

	/// <summary>
	/// Ends the puzzle: no longer active, the completed flag set and the completion queue started.
	/// Does nothing if the puzzle is not active, so it runs once.
	/// </summary>
	protected IEnumerator OnCompleted()
	{
		if (!Active)
			yield break;
		Active = false;
		SyncHintUser();
		if (m_completed)
			m_completed.Value = true;
		if (m_onCompleted)
			yield return m_onCompleted.StartActionQueue();
	}
}

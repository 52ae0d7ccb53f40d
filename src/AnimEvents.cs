/*
 * Handlers meant to be called from animation events. Most of them set, toggle or step StateBool
 * and StateInt values, then start a SaveState coroutine so the current profile is saved once
 * ProfileLock is free. The others start ActionQueues by index, add or subtract skippable lockouts,
 * let every child controller transition, and start or stop tint syncing on m_sprites. Each state
 * change starts its own save coroutine, so several changes in one frame queue several saves.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Miscellaneous/Animation Utils/(Veltalia) Animation Events")]
public class AnimEvents : AnimationEvents
{
	// Used to start actionqueues via animation events
	public ActionQueue[] m_actionQueues;
	
	// instead of constantly calling GetComponentsInChildren, cache the first time it's called
	private SpriteSequenceController[] SSCs;
	private AnimationController[] ACs;
	public Sprite[] m_sprites = new Sprite[0];

	/// <summary>
	/// Checks ProfileLock.Locked once per frame and saves the current profile as soon as it reads
	/// false.
	/// </summary>
	private IEnumerator SaveState()
	{
		while (ProfileLock.Locked) {
			yield return null;	
		}
		ProfileManager.CurrentProfile.Save();
	}
	
	public void SetStateBool(AnimationEvent ae)
	{
		// objectReferenceParameter must hold a StateBool, or the cast throws.
		var stateBool = (StateBool)ae.objectReferenceParameter;
		
		// Only 0 gives false; any other value, such as 2 or -1, gives true.
		switch (ae.intParameter) {
		case 0: // false
			stateBool.Value = false;
			break;
		default: // true
			stateBool.Value = true;
			break;
		}
		StartCoroutine(SaveState());
	}
	public void ToggleStateBool(StateBool stateBool)
	{
		stateBool.Value = !stateBool.Value;
		StartCoroutine(SaveState());
	}
	public void EnableStateBools(StateBool[] stateBools)
	{
		foreach(var stateBool in stateBools) {
			stateBool.Value = true;
		}
		StartCoroutine(SaveState());
	}
	public void DisableStateBools(StateBool[] stateBools)
	{
		foreach(var stateBool in stateBools) {
			stateBool.Value = false;
		}
		StartCoroutine(SaveState());
	}
	
	public void SetStateInt(AnimationEvent ae)
	{
		var stateInt = (StateInt)ae.objectReferenceParameter;
		
		stateInt.Value = ae.intParameter;
		StartCoroutine(SaveState());
	}
	public void IncrementStateInt(StateInt stateInt)
	{
		stateInt.Value++;
		StartCoroutine(SaveState());
	}
	/// <summary>
	/// Clamped at zero: decrementing 0 gives -1, which is reset to 0, but the save still runs.
	/// </summary>
	public void DecrementStateInt(StateInt stateInt)
	{
		stateInt.Value--;
		if (stateInt.Value < 0)
			stateInt.Value = 0;
		StartCoroutine(SaveState());
	}

	public void StartActionQueue(int aqIndex)
	{
		StartCoroutine(_StartActionQueue(aqIndex));
	}
	
	/// <summary>
	/// aqIndex must lie within m_actionQueues, and null entries are skipped. Queues flagged
	/// m_requiresProfileLock first wait, frame by frame, until the lock is released.
	/// </summary>
	public IEnumerator _StartActionQueue(int aqIndex)
	{
		if (m_actionQueues[aqIndex] != null) {
			// Wait for the lock
			if (m_actionQueues[aqIndex].m_requiresProfileLock) {
				while (ProfileLock.Locked) {
					yield return null;	
				}
			}
			m_actionQueues[aqIndex].StartActionQueue();
		}
	}
	
	public void AddLockout()
	{
		Debug.Log(gameObject.name + " Added a Lockout");
		SkippableLockout.Add();
	}
	public void SubtractLockout()
	{
		Debug.Log(gameObject.name + " Subtracted a Lockout");
		SkippableLockout.Subtract();
	}
	
	public void AllowTransitions() {
		// Child controllers are looked up once and cached, so ones added later are not reached.
		if (SSCs == null) {
			SSCs = GetComponentsInChildren<SpriteSequenceController>();
		}
		foreach(var cont in SSCs) {
			cont.AllowTransition();
		}
		if (ACs == null) {
			ACs = GetComponentsInChildren<AnimationController>();
		}
		foreach(var cont in ACs) {
			cont.AllowTransition();
		}
		
		
	}
	public void StartTintSync() {
		// m_sprites starts as an empty array, so both tint loops do nothing until it is filled.
		for (int i = 0; i < m_sprites.Length; i++) {
			m_sprites[i].SyncTintColorStart();
		}
	}
	public void StopTintSync() {
		for (int i = 0; i < m_sprites.Length; i++) {
			m_sprites[i].SyncTintColorStop();
		}
	}
}

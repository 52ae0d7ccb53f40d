using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/* These are all examples of actions. These can all be tweaked to your hearts content.
 * Most notable properties that can be modified are StartAction and Skip
 */

/// <summary>
/// Gives the player an item, or a journal page when no item is set,
/// and sets the state variable that enables it.
/// </summary>
[AddComponentMenu("")]
public class GetItemAction : Action {

	public Sprite m_sprite;
	public InventoryItem m_item;
	public StateBool m_stateVar; // state to enable

	public override string ActionName {
		get { return "Get Item"; }
	}

	public override ProfileLockRequirement LockRequirement {
		get { return ProfileLockRequirement.Requires; }
	}

	/// <summary>
	/// Reads the sprite's UV and material before anything else so the acquisition animation starts
	/// from what the sprite currently shows.
	/// </summary>
	protected override IEnumerator _StartAction(ActionProcessor processor) {
		SpriteUV uv = m_sprite.GetSpriteUV();
		SpriteMaterial mat = m_sprite.SpriteMaterial;

		// The state variable is set before any animation runs, so the item counts as gained even
		// if the queue is cut short mid-animation.
		m_stateVar.Value = true;
		if (m_item) {
			// A variable that is not one of the item's enablers only logs an error here; the item
			// is still displayed or animated.
			if (!Array.Exists(m_item.m_enablers, x => x == m_stateVar)) {
				Debug.LogError("Variable " + m_stateVar.name + " is not an enabler for " + m_item.name);
			}

			bool ho = m_item.m_isHOItem;
			// Ordinary items are handed to the presentation without waiting, while hidden-object
			// items block the queue until their fly-to-inventory animation ends.
			if (!ho) {
				ItemPresentation.DisplayItem(m_item, m_stateVar);
			} else if (ho) {
				yield return InventoryDisplay.AnimateItemAcquisition(m_item, m_sprite.transform, uv, mat, m_stateVar);
			}
		} else { //in thise case we're getting a page
			yield return BookButton.CollectJournalItem(m_sprite.transform, uv, mat);
		}
	}

	// this is what happens when the player is pressing that button or whatever
	public override Coroutine Skip(ActionProcessor processor) {
		// Skipping sets only the state variable; no item presentation or page collection happens.
		m_stateVar.Value = true;
		return null;
	}

	public override ProfileLockRequirement CheckProfileLockRequirement(ProfileLockRequirement incoming, HashSet<ActionQueue> visited) {
		ProfileLockRequirement requirement = base.CheckProfileLockRequirement(incoming, visited);
		if (m_stateVar == null) {
			ErrorDetected = true;
			ErrorText += "GetItemAction has no variable";
		}
		// Mirrors the runtime enabler check so the mismatch also shows up in the editor check, not
		// only during play.
		if (m_stateVar && m_item && !System.Array.Exists(m_item.m_enablers, x => x == m_stateVar)) {
			ErrorDetected = true;
			ErrorText += m_stateVar.name + " is not an enabler for " + m_item.name;
		}
		return (requirement);
	}
}

/// <summary>
/// Gives a hint on the challenge graph.
/// </summary>
[AddComponentMenu("")]
public class GiveDagHintAction : Action {

	public override string ActionName {
		get { return "Give DAG Hint"; }
	}

	protected override IEnumerator _StartAction(ActionProcessor processor) {
		HintStatus.GiveChallengeGraphHint(true);
		yield break;
	}

	// what's supposed to happen when we are skipping
	public override Coroutine Skip(ActionProcessor processor) {
		HintStatus.GiveChallengeGraphHint(true);
		return null;
	}

}

/// <summary>
/// This one requires user input to continue before the item goes into the inventory.
/// </summary>
[AddComponentMenu("")]
public class ItemPickupAction : Action, IInputListener {

	public InventoryItem m_item;
	public bool m_forcepickup;
	bool m_pickup;

	public bool m_overwriteAnimTargetEntry;
	public Vector3 m_animTargetEntry = Vector3.zero;

	public override string ActionName {
		get { return "Pickup Item"; }
	}

	public override bool AlwaysWaits {
		get { return true; }
	}

   	protected override IEnumerator _StartAction(ActionProcessor processor) {
		Debug.Log ("Item Pickup Action Start");

		// With forced pickup the wait loop below never runs; otherwise any input release ends the
		// wait.
		m_pickup = m_forcepickup;
		HybridInput.AddListener(this);
		while (!m_pickup) {
			yield return null;
		}
		yield return null; // this makes it delayed by one more frame so we stop getting the same input on the inventory icon

        if (m_overwriteAnimTargetEntry)
        {
            InventoryDisplay.AddAnimatingItemTargetEntry(m_item, m_animTargetEntry);
        }
        else
        {
            InventoryDisplay.AddAnimatingItemTargetEntry(m_item, transform.position);
        }
        
		InventoryDisplay.CurrentlySelectedItem = m_item;
		InventoryDisplay.PleaseRebuildDisplay();

		// The listener is removed only after the item is queued, so a release during the extra
		// frame above just sets the flag again.
		HybridInput.RemoveListener(this);
		yield return null; // a little more delay to make sure the player sees the items animating
    }

	public void InputDown(Vector2 inputPosition, GameObject hitObject) {}

	public void InputDrag(Vector2 inputPosition, GameObject hitObject) {}

	public void InputUp(Vector2 inputPosition, GameObject hitObject) {
		m_pickup = true;
	}

}

/// <summary>
/// This one notifies the journal of a new page.
/// </summary>
[AddComponentMenu("")]
public class JournalEntryAction : Action {

	public override string ActionName {
		get { return "Journal Entry Action"; }
	}

	protected override IEnumerator _StartAction(ActionProcessor processor) {
		JournalNotification.NewPage();

		yield break;
	}

}

/// <summary>
/// This one spawns another scene action queue and includes a few utility functions.
/// </summary>
[AddComponentMenu("")]
public class LaunchActionAction : Action {

	public ActionQueue m_actionQueueToLaunch;

	public override string ActionName {
		get { return "Launch Action"; }
	}

	/// <summary>
	/// This action consumes the profile lock only when the queue it launches needs one; with no
	/// queue it reports None.
	/// </summary>
	public override ProfileLockRequirement LockRequirement {
		get {
			if (CanLaunchCritical()) {
				return ProfileLockRequirement.Consumes;
			} else {
				return ProfileLockRequirement.None;
			}
		}
	}

	public ActionQueue ActionQueueToLaunch {
		get { return m_actionQueueToLaunch; }
	}

    protected override IEnumerator _StartAction(ActionProcessor processor)
    {
		ActionQueue launching = ActionQueueToLaunch;
        if (launching != null) {
            // The spawned queue inherits this action's Waits, so the caller either waits on it or
            // runs alongside it.
            processor.Spawn(launching.name, launching.GetActionFeed(), launching.m_skippable, launching.m_lockout, launching.RequiresProfileLock, Waits);
        } else if (ConsumesProfileLock) {
            processor.SaveAndDropProfileLock();
        }
		yield break;
	}

	public override Coroutine Skip(ActionProcessor processor) {
		// Skipping launches the queue just as playing would, since the spawned queue handles its
		// own skipping.
		return StartAction(processor);
	}

	public override ProfileLockRequirement CheckProfileLockRequirement(ProfileLockRequirement incoming, HashSet<ActionQueue> visited) {
		// Error state is reset here rather than appended to, so each check reports only this
		// action's current problem.
		ErrorDetected = false;
		ErrorText = "";
		if (RecursiveRequiresProfileLock(incoming, visited)) {
			// A prior action has already consumed the lock, so launching a queue that needs it
			// again is reported as an error.
			if (incoming == ProfileLockRequirement.Consumes) {
				ErrorDetected = true;
				ErrorText = "Cannot perform action \"" + ActionName + "\", criticality is removed by a prior action\n";
			}
			return ProfileLockRequirement.Consumes;
		}
		return ProfileLockRequirement.None;
	}

	protected bool RecursiveRequiresProfileLock(ProfileLockRequirement incoming, HashSet<ActionQueue> visited) {
		if (ActionQueueToLaunch == null) {
			return false;
		}

		// Each branch gets its own copy of the visited set, so a queue reached by two paths is
		// still checked on both, while a cycle along one path stops.
		HashSet<ActionQueue> visitedCopy = new HashSet<ActionQueue>(visited);
		if (ActionQueueToLaunch.RecursiveRequiresProfileLock(incoming, visitedCopy)) {
			return true;
		}

		return false;
	}

	protected bool CanLaunchCritical() {
		if (ActionQueueToLaunch == null) {
			return false;
		}
		if (ActionQueueToLaunch.RequiresProfileLock) {
			return true;
		}
		return false;
	}

}

/// <summary>
/// This calls lightning's public properties to give it a little kick.
/// </summary>
[AddComponentMenu("")]
public class LightningControlAction : Action {

	public Lightning m_lightning;

	public bool m_flashImmediate;
	public bool m_autoFlash;

	public override string ActionName {
		get { return "Control Lightning"; }
	}

	protected override IEnumerator _StartAction(ActionProcessor processor) {
		// Auto flash is assigned every time, so leaving it unchecked turns automatic flashing off.
		m_lightning.m_autoFlash = m_autoFlash;
		if (m_flashImmediate) {
			m_lightning.Flash();
		}
		yield break;
	}

	public override Coroutine Skip(ActionProcessor processor) {
		m_lightning.m_autoFlash = m_autoFlash;
		if (m_flashImmediate) {
			m_lightning.Flash();
		}
		return null;
	}

}

/// <summary>
/// This opens the book at the most recent journal entry.
/// </summary>
[AddComponentMenu("")]
public class OpenBookAction : Action {

	public override string ActionName {
		get { return "Open Book"; }
	}

	protected override IEnumerator _StartAction(ActionProcessor processor) {
		Book.Open = true;
		Book.ShowMostRecentJournalEntry();
		yield break;
	}

	public override Coroutine Skip(ActionProcessor processor) {
		Book.Open = true;
		Book.ShowMostRecentJournalEntry();
		return null;
	}
}

/// <summary>
/// This sends a message, go figure.
/// </summary>
[AddComponentMenu("")]
public class SendMessageAction : Action, IInputListener {

	public GameObject Target;
	public string TargetName;
	public string FunctionName;

	public override string ActionName {
		get { return "Send Message"; }
	}

	public override bool AlwaysWaits {
		get { return true; }
	}

    protected override IEnumerator _StartAction(ActionProcessor processor)
    {
    	// A target found by name is kept in Target, so later runs reuse it and skip the search.
    	if ( Target == null ) {
    		Target = GameObject.Find(TargetName);
    	}

		// With DontRequireReceiver a target lacking the method is not an error; a missing target
		// is still dereferenced.
		Target.SendMessage(FunctionName, SendMessageOptions.DontRequireReceiver);

		// Waits one frame so the receiver's work starts before the queue moves on.
		yield return null;
    }

	public void InputDown(Vector2 inputPosition, GameObject hitObject) {}

	public void InputDrag(Vector2 inputPosition, GameObject hitObject) {}

	public void InputUp(Vector2 inputPosition, GameObject hitObject) {}

}

/// <summary>
/// This sets a sprite's UV, fading to it over time when a time is given.
/// </summary>
[AddComponentMenu("")]
public class SetSpriteUVAction : Action {

	public Sprite m_target;
	public SpriteUV m_uv;
	public float m_time;

	public override string ActionName {
		get { return "Set Sprite UV"; }
	}

	protected override IEnumerator _StartAction(ActionProcessor processor) {
		// A time of zero or less sets the UV at once with no fade.
		if (m_time > 0f) {
			// When not waiting, the fade is started and the queue continues while it runs.
			if ( Waits ) {
				yield return m_target.FadeToSpriteUV(m_uv, m_time);
			} else {
				m_target.FadeToSpriteUV(m_uv, m_time);
			}
		} else {
			m_target.SetSpriteUV(m_uv);
		}
	}

	public override void SkipWhilePlaying(ActionProcessor processor) {
		m_target.SetSpriteUV(m_uv);
	}

	public override Coroutine Skip(ActionProcessor processor) {
		m_target.SetSpriteUV(m_uv);
		return null;
	}

}

/// <summary>
/// This spawns an object and waits for it to destroy itself, with some shameful sendmessage trickery.
/// </summary>
[AddComponentMenu("")]
public class SpawnObjectAction : Action {

	public GameObject m_objectToSpawn;
	GameObject m_spawnedObject;

	public override string ActionName {
		get { return "Spawn Object Action"; }
	}

  	protected override IEnumerator _StartAction(ActionProcessor processor) {
		m_spawnedObject = (GameObject) Instantiate(m_objectToSpawn);
	
		// Ends when the spawned object destroys itself or a skip sets the flag.
		while (m_spawnedObject != null && !m_skipping) {
			yield return null;
		}

		// The flag is cleared so the next run of this action is not skipped at once.
		m_skipping = false;

		yield break;
	}


	public override void SkipPostPlay (ActionProcessor processor) {
		m_skipping = true;
		// A spawned object still there must answer SpawnedObjectSkip; SendMessage here requires a
		// receiver. One that has already destroyed itself needs no skip.
		if (m_spawnedObject != null)
			m_spawnedObject.SendMessage("SpawnedObjectSkip");
	}

	public override void SkipWhilePlaying(ActionProcessor processor) {
		m_skipping = true;
		if (m_spawnedObject != null)
			m_spawnedObject.SendMessage("SpawnedObjectSkip");
	}

}

/// <summary>
/// This one calls one of the Wand class's functions, but it's derived from Action.
/// </summary>
[AddComponentMenu("")]
public class WandAction : Action {

	public WandActionType m_wandActionType;

	public override string ActionName {
		get { return "Wand Action"; }
	}

  	protected override IEnumerator _StartAction(ActionProcessor processor) {
		switch (m_wandActionType) {
			case WandActionType.StartWand: Wand.MonitorWand(); break;
			case WandActionType.ResetWand: Wand.ResetCharges(); break;
			case WandActionType.DropWand: Wand.DropWand(); break;
			case WandActionType.UseWand: Wand.UseWand(); break;
		}
		yield break;
	}

}

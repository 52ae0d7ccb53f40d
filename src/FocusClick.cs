using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps input capture to itself and lets releases through only on objects whose names are in
/// m_focusNames.
/// </summary>
public class FocusClick : MonoBehaviour, IInputInterloper {
	public List<string> m_focusNames;
	
	protected void Start() {
		HybridInput.RegisterInterloper(this);
	}
	
	protected void Update() {
		/// If the user clicks off of this, restore focus to this.
		if(HybridInput.CurrentInterloper != this) {
			Debug.Log("Focus Click Lost Focus... Focus Restored");
			// Re-registers every frame, so another interloper can hold focus for at most one
			// frame.
			HybridInput.RegisterInterloper(this);
		}
	}

	protected void OnDestroy() {
		/// if, by any chance, this is destroyed, and still has focus,
		/// make sure to give it up.
		if(HybridInput.CurrentInterloper != null && HybridInput.CurrentInterloper == this) {
			HybridInput.RegisterInterloper(null);
		}
	}
	
	#region IInterloper implementation
	/// <summary>
	/// Returns false to let input pass; true absorbs it.
	/// </summary>
	public bool InputUp(Vector2 inputPosition, GameObject hitObject) {
		// Allow input if the object clicked is in the focus list.
		if(hitObject!= null && m_focusNames.Contains(hitObject.name))
			return false;
		else {
			Debug.Log("FC Absorb Input");
			return true;
		}
	}
	
	public bool InputDown(Vector2 inputPosition, GameObject hitObject) {
		return false;
	}
	
	public bool InputDrag(Vector2 inputPosition, GameObject hitObject) {
		return false;
	}
	#endregion
}

/*
 * Adding a Fullscreen blocker to this prevents input from continuing below this screen.
 */
 
[RequireComponent(typeof(BoxCollider))]
public class FullscreenBlocker : MonoBehaviour, IInputInterloper {
	/// <summary>
	/// Blocks every release except the one right after LetPassthrough, then blocks again.
	/// </summary>
	private bool m_blockInput = true;
	
	protected void Start() {
		transform.position = new Vector3(0.0f,0.0f,transform.position.z);
		// The collider covers the screen in pixels, which assumes one world unit per screen pixel.
		GetComponent<BoxCollider>().size = new Vector3(Screen.width, Screen.height, 0.0f);
	}
	
	public void LetPassthrough() {
		m_blockInput = false;
	}

	#region IInterloper implementation
	public bool InputUp(Vector2 inputPosition, GameObject hitObject) {
		Debug.Log("FSBlocker: " + m_blockInput);
		if(m_blockInput) {
			return true;
		} else {
			m_blockInput = true;
			return false;
		}
	}
	
	public bool InputDown(Vector2 inputPosition, GameObject hitObject) {
		return false;
	}
	
	public bool InputDrag(Vector2 inputPosition, GameObject hitObject) {
		return false;
	}
	#endregion
}

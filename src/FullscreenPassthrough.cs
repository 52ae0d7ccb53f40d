/*
 * An input interloper that, on release, tells the linked FullscreenBlocker to let the next release
 * through.
 */
using UnityEngine;

public class FullscreenPassthrough : MonoBehaviour, IInputInterloper {
	public FullscreenBlocker m_blocker;

	#region IInterloper implementation
	public bool InputUp(Vector2 inputPosition, GameObject hitObject) {
		if(m_blocker != null) {
			Debug.Log("FS Let Passthrough");
			m_blocker.LetPassthrough();
		}
		Debug.Log("FS Passthrough");
		// It always returns false, so the release is never absorbed here and continues on to other
		// handlers.
		return false;
	}
	
	public bool InputDown(Vector2 inputPosition, GameObject hitObject) {
		return false;
	}
	
	public bool InputDrag(Vector2 inputPosition, GameObject hitObject) {
		return false;
	}
	#endregion
}

using UnityEngine;

/// <summary>
/// Any click on this object restarts the string puzzle through its controller.
/// </summary>
public class StringReset : MonoBehaviour
{
	public StringController Controller;					// Parent script to notify when selected, Attatched to string controller object.
	
	// input function to set this scripts target
	void OnInputUp() {
		Controller.Reset();
	}

}

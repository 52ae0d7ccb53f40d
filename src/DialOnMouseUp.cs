/*
 * Forwards taps on one dial to DialController.SetDial, together with the 1-based slot the
 * controller last assigned through SetPosition.
 */
using UnityEngine;

public class DialOnMouseUp : MonoBehaviour {
	public DialController Controller;
	public int CurrentPosition;
	private bool Lockinput = false;
	public AudioClip SwapSound;

	void OnInputUp () {
		if ( Controller.ElementPlaced.Value && !Controller.ElementCompleted.Value && !Lockinput && SkippableLockout.Count == 0)
		{
			if ( SwapSound != null )
				AudioManager.PlaySFX(SwapSound);
			
			Controller.SetDial( transform, CurrentPosition );
		}
	}

	/// <summary>
	/// Skip calls this through SendMessage; unlike OnInputUp, it ignores Lock and the lockout.
	/// </summary>
	public void Swap() {
		if ( SwapSound != null )
			AudioManager.PlaySFX(SwapSound);
		
		Controller.SetDial( transform, CurrentPosition );
	}

	public void SetPosition( int position )
	{
		CurrentPosition = position;
	}

	public void Lock()
	{
		Lockinput = true;
	}
}

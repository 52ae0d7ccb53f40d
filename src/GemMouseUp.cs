/*
 * Forwards an unlocked, available click to GemController.UpdateStates.
 */
using UnityEngine;
using Convert = System.Convert;

public class GemMouseUp : MonoBehaviour
{
	public GemController controller;
	public StateBool Lock;
	public StateBool Available;
	public AudioClip OnMouseUp;
	
	void OnInputUp()
	{
		if(!Lock.Value && Available.Value)
		{
			// The third '_'-separated part of the name, e.g. A_B_3 gives 3.
			int Position = Convert.ToInt32(gameObject.name.Split('_')[2]);
			controller.UpdateStates(Position);
			if(OnMouseUp != null)
				AudioManager.PlaySFX(OnMouseUp);
		}
	}
}

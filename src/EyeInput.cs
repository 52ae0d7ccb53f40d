using UnityEngine;

/// <summary>
/// One selectable eye. It forwards clicks to the controller with its current slot and beam colour.
/// </summary>
public class EyeInput : MonoBehaviour {
	
	public EyeController Controller;
	//Current position of eye, updated on swap
	public int CurrentPosition;
	bool Lockinput;
	public AudioClip SwapSound;
	public int Colour;
	
	int StartID;
	
	//Reset position on failures
	Vector3 StartPos;
	
	void Start()
	{
		// The reset target sits 50 units above the starting position.
		StartPos = new Vector3(transform.position.x, transform.position.y + 50, transform.position.z);
		StartID = CurrentPosition;
	}
	
	//Skip script to cleanup any leftover selections
	public void Reset()
	{
		transform.position = StartPos;
		CurrentPosition = StartID;
		
		// After a reset the eye stays locked until the controller unlocks it.
		Lockinput = true;
	}
	
	void OnInputUp()
	{
		if(Controller.EyesPlaced() && !Controller.EyeCompleted.Value && !Lockinput)
		{
			if(SwapSound != null){AudioManager.PlaySFX(SwapSound);}
			Controller.SetEye(transform, CurrentPosition, Colour);
		}
	}
	
	//For skipping
	public void Swap()
	{
		if(SwapSound != null){AudioManager.PlaySFX(SwapSound);}
		Controller.SetEye(transform, CurrentPosition, Colour);
	}
	
	//Needs to be called on offsets because rotations change some eyes order
	public void SetPosition(int position)
	{
		CurrentPosition = position;
	}
	
	public void Lock()
	{
		Lockinput = true;
	}
	
	public void Unlock()
	{
		Lockinput = false;
	}
}

/*
 * Passes a tile's clicks to DialThroneController.SetDial with its CurrentPosition and handles the
 * controller's messages. Swap is a scripted click that ignores the Lock flag. SetPosition stores a
 * new slot, and AllowGlow and LockGlow toggle the HoverGlow that Start finds and disables.
 */
using UnityEngine;

public class DialThroneInput : MonoBehaviour
{
	public DialThroneController Controller;
	
	public int CurrentPosition;
	
	private bool Lockinput;
	
	public AudioClip SwapSound;
	
	HoverGlow Glow;
	
	void OnInputUp()
	{
		if(!Controller.Complete.Value && Controller.ItemUsed.Value && !Lockinput)
		{
			if(SwapSound != null) { AudioManager.PlaySFX(SwapSound); }
			Controller.SetDial(transform, CurrentPosition);
		}
	}
	
	public void Swap()
	{
		if(SwapSound != null) { AudioManager.PlaySFX(SwapSound); }
			Controller.SetDial(transform, CurrentPosition);
	}
	
	public void SetPosition(int position)
	{
		CurrentPosition = position;
	}
	
	public void Lock()
	{
		Lockinput = true;
	}
	
	public void AllowGlow()
	{
		Glow.CanGlow = true;
	}
	
	public void LockGlow()
	{
		Glow.CanGlow = false;
	}
	
	void Start()
	{
		Glow = transform.GetComponent<HoverGlow>();
		Glow.CanGlow = false;
	}
}

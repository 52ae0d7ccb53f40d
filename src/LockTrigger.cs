/*
 * Reports rod contacts to the SliderController: touching a rod sets the matching lock true and
 * leaving it sets the lock false. SwapMask toggles this object between its starting layer and the
 * layer held in Mask.
 */
using UnityEngine;


public class LockTrigger : MonoBehaviour 
{
	
	public SliderController Controller;
	
	public LayerMask Mask;
	
	private LayerMask NormalLayer;
	
	public void SwapMask()
	{
		
		
		// Mask holds one layer as a bit; its layer index is that bit's position.
		if(gameObject.layer == (int)Mathf.Log(Mask, 2))
		{
			gameObject.layer = NormalLayer;
		}
		
		else if (gameObject.layer == NormalLayer)
		{
			gameObject.layer = (int)Mathf.Log(Mask, 2);
		}
		
	}
	
	// Use this for initialization
	void Start () 
	{
		// Captured here, so SwapMask only toggles correctly after Start has run.
		NormalLayer = gameObject.layer;
	}
	
	
	void OnCollisionEnter(Collision Other)
	{   
		
		if (Other.gameObject.name.Contains("Rod"))
		{
			
			// The digit checks run in order, so a name holding both 1 and 3 maps to lock 1.
			if(Other.gameObject.name.Contains("1"))
			{
				Controller.UpdateLocks(1, true);
				
			}
			
			else if (Other.gameObject.name.Contains("2"))
			{
				Controller.UpdateLocks(2, true);
				
			}
			
			else if (Other.gameObject.name.Contains("3"))
			{
				
				Controller.UpdateLocks(3, true);
			}
			
		}
		
		
	}
	
	void OnCollisionExit(Collision Other)
	{
		
		if (Other.gameObject.name.Contains("Rod"))
		{
			
			if(Other.gameObject.name.Contains("1"))
			{
				Controller.UpdateLocks(1, false);
				
				
			}
			
			else if (Other.gameObject.name.Contains("2"))
			{
				Controller.UpdateLocks(2, false);
				
				
			}
			
			else if (Other.gameObject.name.Contains("3"))
			{
				
				Controller.UpdateLocks(3, false);
			}
			
		}
	}
	
	
}

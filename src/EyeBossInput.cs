/*
 * Passes a tree's ID to the controller's Block. Try first requires the tree to be neither grown,
 * burnt nor locked, and marks it grown. Grow skips those checks and leaves Grown unchanged.
 */
using UnityEngine;

public class EyeBossInput : MonoBehaviour 
{
	public EyeBossController Controller;
	public StateBool Grown;
	public StateBool Burnt;
	
	public int ID;
	bool Lockinput = false;
	public AudioClip GrowSound;
	
	public void Try()
	{
		if(!Grown.Value && !Burnt.Value && !Lockinput)
		{
			if(GrowSound != null)
			{
				AudioManager.PlaySFX (GrowSound);
			}
			Grown.Value = true;
			Controller.Block(ID);
		}
	}
	public void Grow()
	{
		if(GrowSound != null)
		{
			AudioManager.PlaySFX (GrowSound);
		}
		Controller.Block(ID);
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

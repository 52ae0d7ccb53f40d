/*
 * Tells its parent, through LockSnake and UnlockSnake messages, when a body from another parent
 * enters or leaves this trigger.
 */
using UnityEngine;

public class PassThrough : MonoBehaviour {
	
	public int ID;
	
	public bool Locked;
	
	void OnTriggerEnter(Collider other)
	{
		
		if(other.name.Contains("Body"))
		{
			// A body under the same parent is ignored, so a piece never locks itself.
			if(this.transform.parent != other.transform.parent)
			{
				this.transform.parent.SendMessage("LockSnake", ID, SendMessageOptions.DontRequireReceiver);
				Locked = true;
			}
			
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		
		if(other.name.Contains("Body"))
		{
			if(this.transform.parent != other.transform.parent)
			{
				this.transform.parent.SendMessage("UnlockSnake", ID, SendMessageOptions.DontRequireReceiver);
				Locked = false;
			}
		}
	}
}

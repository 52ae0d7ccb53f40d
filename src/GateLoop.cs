/*
 * Counts body or mask colliders inside this trigger loop and reports the loop's lock state to the
 * GateController.
 */
using UnityEngine;

public class GateLoop : MonoBehaviour {

	public GateController Controller;
	public int ID;
	public int LockedCount;
	
	void OnTriggerEnter(Collider Other)
	{
		// Matches by collider name only.
		if(Other.name.Contains("Body")||Other.name.Contains("Mask"))
		{
			LockedCount++;
			Controller.UpdateLocks(ID, true);
		}
	}
	void OnTriggerExit(Collider Other)
	{
		if(Other.name.Contains("Body")||Other.name.Contains("Mask"))
		{
			LockedCount--;
			// Stays locked while another body is still inside.
			Controller.UpdateLocks(ID, LockedCount > 0);
		}
	}
}

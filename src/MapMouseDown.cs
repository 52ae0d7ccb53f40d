using UnityEngine;
using System.Collections;

/// <summary>
/// Put on each map node. It forwards clicks to the controller and holds the action queue to run on
/// arrival.
/// </summary>
public class MapMouseDown : MonoBehaviour 
{
	
	public MapController Controller;
	public ActionQueue Queue;
	
	void OnInputUp() 
	{
		Controller.SelectedPosition(gameObject);
	}
	
	// will be called by the MapController script
	public void StartAQ() 
	{
		// Nodes with no queue assigned simply do nothing on arrival.
		if(Queue != null)
			Queue.StartActionQueue();
	}
	
}

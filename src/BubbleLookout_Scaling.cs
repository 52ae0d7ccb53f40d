using UnityEngine;

public class BubbleLookout_Scaling : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		// Scaling from lossyScale sets the local scale from the world scale, so a scaled parent is
		// counted twice.
		transform.localScale = transform.lossyScale*0.6606452f; // Similar to the Bubble scale.
		Debug.Log("NAME:[" + name + "] " + transform.position.y);
		// Moves the position about 34% toward the origin in x and y; 0.3393548 is 1 minus the
		// scale factor.
		Vector3 pos = new Vector3(transform.position.x - transform.position.x*0.3393548f,transform.position.y - transform.position.y*0.3393548f,transform.position.z);
		transform.position = pos;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

/*
 * Lets the player drag one flute piece. A press on the top piece of its pole makes it follow the
 * pointer, and on release the drop point is mapped to a pole and the move is handed to
 * FluteController.UpdateStates.
 */
using UnityEngine;
using System.Collections;
public class FlutePiece : MonoBehaviour {
	
	private bool MouseDown = false;
	
	public FluteController Controller;
	
	public int Size;
	public int CurrentPole;
	
	public LayerMask Pole_Layer;
	
	public AudioClip PickupSound;
	public AudioClip DropSound;
	
	
	
	void Update () {
		
		
		if(MouseDown)
		{
			Vector2 LastPos = HybridInput.LastInputPosition;
			transform.position = new Vector3(LastPos.x, LastPos.y, transform.position.z);
		}
	}
	
	
	
	
	void OnInputUp()
	{
		if(MouseDown)
		{
			Controller.ResetLayer();
			StartCoroutine("UpdatePosition");
			
			if(DropSound != null)
			AudioManager.PlaySFX(DropSound);
			
			MouseDown = false;
			
		}
	}
	
	IEnumerator UpdatePosition()
	{
		collider.enabled = false;
		yield return new WaitForSeconds(0.0f);
		Vector3 Position = transform.position;
		int PoleNumber = 0;
		// Drop zones are x in (-70, 0), (50, 120) and (180, 250) for poles 1 to 3, each with y in
		// (-100, 100).
		if(Position.x < 0  && Position.x > -70)
		{
			if(Position.y > -100 && Position.y < 100)
			{
				PoleNumber = 1;
			}
		}
		else if(Position.x < 120  && Position.x > 50)
		{
			if(Position.y > -100 && Position.y < 100)
			{
				PoleNumber = 2;
			}
		}
		else if(Position.x < 250  && Position.x > 180)
		{
			if(Position.y > -100 && Position.y < 100)
			{
				PoleNumber = 3;
			}
		}
		
		
		
		if(PoleNumber != 0)
		{
			// Dropping onto its own pole compares equal sizes and is refused, so the piece snaps
			// back through the Size 6 path.
			if(Controller.poleData[PoleNumber-1].TopSize < Size)
			{
				Controller.UpdateStates(Size, PoleNumber, CurrentPole, gameObject);
			}
			else
			{
				Controller.UpdateStates(6, CurrentPole, CurrentPole, gameObject);
			}
		}
		else
		{
			Controller.UpdateStates(6, CurrentPole, CurrentPole, gameObject);
		}
		collider.enabled = true;
	}
	
	void OnInputDown()
	{
		if(!Controller.CanMove(CurrentPole, Size, gameObject))
		{ Debug.Log("Cant move that one yet"); return; }
			
		if(PickupSound != null)
		{
			AudioManager.PlaySFX(PickupSound);
		}
		MouseDown = true;	
	}
}

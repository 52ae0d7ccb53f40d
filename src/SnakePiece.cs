/*
 * Makes a snake piece slide along one axis under the pointer: along x when XLock is false, along y
 * when it is true. On press it raycasts both ways along that axis against Mask to find how far the
 * collider can go. Update clamps the drag to that range and loops a sliding sound while the piece
 * moves. PassThrough triggers lock the piece through LockSnake, and a release reports to
 * GateController.Deselcted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SnakePiece : MonoBehaviour {

	public bool XLock;
	public bool ShowRays;
	
	public LayerMask Mask;
	private bool Selected;
	private bool Locked;
	private bool Locked2;
	
	private float MouseOffset;
	private float MaxPos;
	private float MinPos;
	private float ColliderOffset;
	
	public GateController Controller;
	public List<Vector3> FinishVectors;
	private Vector3 StartVector;
	
	private bool LockInput;
	private float LastPos;
	void Start () {
		// Reset returns the piece to 50 units above where it began.
		StartVector = transform.position;
		StartVector.y += 50;
		if(!XLock)
		{
			LastPos = transform.position.x;
		}
		else
		{
			LastPos = transform.position.y;
		}
	}
	
	/// <summary>
	/// LockInput is set here and nothing in this class clears it, so a reset piece ignores presses
	/// and releases from then on.
	/// </summary>
	public void Reset()
	{
		LockInput = true;
		this.transform.position = StartVector;
	}
	
	/// <summary>
	/// Eases toward FinishVectors[0] for one second with a per-frame factor of deltaTime*5, so it
	/// closes in rather than landing exactly: at 60 fps about 0.5% of the distance is left. The
	/// entry is then removed.
	/// </summary>
	public IEnumerator MoveTo()
	{
		float Speed = 5;
		float time = 0;
		
		while(time < 1)
		{
			time += Time.deltaTime;
			this.transform.position = Vector3.Lerp(this.transform.position, FinishVectors[0], Time.deltaTime*Speed);
			yield return 1;
			
		}
		FinishVectors.RemoveAt(0);
	}
	
	void Update () {
		if(!HybridInput.Dragging && Selected)
		OnInputUp();
		
		
		if(Selected)
		{
			if(!XLock)
			{
				this.transform.position = new Vector3(HybridInput.LastInputPosition.x + MouseOffset, this.transform.position.y, this.transform.position.z);
				// Clamps to one unit inside the raycast limits.
				if(this.transform.position.x >= MaxPos)
				{
					this.transform.position = new Vector3(MaxPos-1, this.transform.position.y, this.transform.position.z);
				}
				else if(this.transform.position.x <= MinPos)
				{
					this.transform.position = new Vector3(MinPos+1, this.transform.position.y, this.transform.position.z);
				}
				
				// A move of more than 0.01 since LastPos starts the looping slide sound, and
				// standing still turns looping off so the current play ends. LastPos follows only
				// real moves.
				if(LastPos + 0.01f < this.transform.position.x || LastPos - 0.01f > this.transform.position.x)
				{
					if(!this.audio.isPlaying)
					{
						this.audio.Play();
						this.audio.loop = true;
					}
					LastPos = this.transform.position.x;
				}
				else
				{
					if(this.audio.isPlaying)
					this.audio.loop = false;
				}
				
			}
			else
			{
				this.transform.position = new Vector3(this.transform.position.x, HybridInput.LastInputPosition.y + MouseOffset, this.transform.position.z);
				if(this.transform.position.y >= MaxPos)
				{
					this.transform.position = new Vector3(this.transform.position.x, MaxPos-1, this.transform.position.z);
				}
				else if(this.transform.position.y <= MinPos)
				{
					this.transform.position = new Vector3(this.transform.position.x, MinPos+1, this.transform.position.z);
				}
				
				
				if(LastPos + 0.01f < this.transform.position.y || LastPos - 0.01f > this.transform.position.y)
				{
					if(!this.audio.isPlaying)
					{
						this.audio.Play();
						this.audio.loop = true;
					}
					LastPos = this.transform.position.y;
				}
				else
				{
					if(this.audio.isPlaying)
					this.audio.loop = false;
				}
			}
		}
	}
	
	
	/// <summary>
	/// Changes only objects named exactly Body, at any depth, including obj itself.
	/// </summary>
	void SetLayerRecursively(GameObject obj, int newLayer)
	{
		if (null == obj)
		{
			return;
		}
		if(obj.name == "Body")
		obj.layer = newLayer;
		
		foreach (Transform child in obj.transform)
		{
			if (null == child)
			{
				continue;
			}
			SetLayerRecursively(child.gameObject, newLayer);
		}
	}
	void OnInputDown() {
		
		// Either PassThrough lock, or a reset, blocks picking up the piece.
		if(!Locked && !Locked2 && !LockInput)
		{
			Selected = true;
			// Body objects go to layer 9 for the raycasts and to layer 15 afterwards.
			SetLayerRecursively(this.gameObject, 9);
			Ray ray;
			Ray ray2;
			RaycastHit LoopCheck = new RaycastHit();
			if(!XLock)
			{
				ColliderOffset = collider.bounds.center.x - transform.position.x;
				MouseOffset = transform.position.x - HybridInput.LastInputPosition.x;
				ray = new Ray(new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z-10), Vector3.right);
				ray2 = new Ray(new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z-10), Vector3.left);
				
				
				
				if (Physics.Raycast(ray, out LoopCheck, Mathf.Infinity, Mask))
				{
					// Limits apply to the pivot, so the collider's edge stops at the hit. Example:
					// a hit at x 100, extents 20 and a center 5 right of the pivot give MaxPos 75,
					// which puts the right edge at 100. A ray that misses leaves the previous
					// limit.
					MaxPos = LoopCheck.point.x;
					MaxPos -= collider.bounds.extents.x + ColliderOffset;
					
				}
				if (Physics.Raycast(ray2, out LoopCheck, Mathf.Infinity, Mask))
				{
					MinPos = LoopCheck.point.x;
					MinPos += collider.bounds.extents.x - ColliderOffset;
				}
				
				
				
			}
			else
			{
				ColliderOffset = collider.bounds.center.y - transform.position.y;
				MouseOffset = transform.position.y - HybridInput.LastInputPosition.y;
				ray = new Ray(new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z-10), Vector3.up);
				ray2 = new Ray(new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z-10), Vector3.down);
				
				if (Physics.Raycast(ray, out LoopCheck, Mathf.Infinity, Mask))
				{
					MaxPos = LoopCheck.point.y;
					MaxPos -= collider.bounds.extents.y + ColliderOffset + 1;
					
					
				}
				if (Physics.Raycast(ray2, out LoopCheck, Mathf.Infinity, Mask))
				{
					MinPos = LoopCheck.point.y;
					MinPos += collider.bounds.extents.y - ColliderOffset + 1;
				}
				
			}
			
			
			
			SetLayerRecursively(this.gameObject, 15);
		}
		
	}
	
	void OnInputUp() {
		if(!LockInput)
		{
			Controller.Deselcted();
			Selected = false;
			// Update stops tending the sliding sound once released, so its loop ends here.
			this.audio.loop = false;
		}
	}
	
	/// <summary>
	/// ID 1 sets Locked and any other ID sets Locked2; either way an active drag is dropped.
	/// </summary>
	public void LockSnake(int ID)
	{
		Selected = false;
		if(ID == 1)
		{
			Locked = true;
		}
		else
		{
			Locked2 = true;
		}
		
	}
	
	public void UnlockSnake(int ID)
	{
		Selected = false;
		if(ID == 1)
		{
			Locked = false;
		}
		else
		{
			Locked2 = false;
		}
	}
}

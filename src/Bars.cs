/*
 * Makes a bar that the player drags along x only, with travel limited by raycasts to the nearest
 * obstacles on each side, and reports to its SliderController whether its release position lies
 * inside CompleteMin..CompleteMax. OnInputDown records the grab offset and the travel limits.
 * Update then makes the bar follow the input x and clamps it. OnInputUp runs when a drag ends or
 * the bar hits something; it reports the bar's lock ID and then asks the controller to check for
 * completion. Reset and MoveTo serve the controller's skip: Reset blocks all further input and
 * lifts the bar, and MoveTo glides it to each finish point in turn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Bars : MonoBehaviour 
{ 
	
	private bool Selected = false;
	
	/// <summary>
	/// Input x minus bar x at grab time, so the bar keeps its grip point instead of snapping its
	/// pivot to the pointer.
	/// </summary>
	private float MouseOffset = 0;
	
	
	/// <summary>
	/// Pivot x limits found by OnInputDown; Update keeps x strictly between them.
	/// </summary>
	private float MaxPos;
	private float MinPos;
	
	private float ColliderOffset = 0;
	
	public SliderController Controller;
	
	
	/// <summary>
	/// Targets consumed one per MoveTo call, front first.
	/// </summary>
	public List<Vector3> FinishVectors;
	
	private Vector3 StartVector;
	/// <summary>
	/// Stays false until Reset and nothing sets it back, so after a Reset both OnInputDown and
	/// OnInputUp do nothing.
	/// </summary>
	private bool LockInput;
	
	private float LastPos;	
	
	/// <summary>
	/// Release x range that reports this bar's lock as true; a release outside it reports the lock
	/// as false.
	/// </summary>
	public float CompleteMax = 0;
	public float CompleteMin = 0;
	
	public int ID;
	
	public AudioClip m_slideSFX;
	
	/// <summary>
	/// Distance the pointer must pull away from the bar before the slide sound plays, once per
	/// grab.
	/// </summary>
	public float m_sensitivity = 5;
	
	private bool played = false;
	
	
	// Use this for initialization
	void Start () 
	{
		
		StartVector = transform.position;
		
		// Reset puts the bar 50 units above where it started.
		StartVector.y += 50;
		
		
		LastPos = transform.position.x;
		
	}
	
	
	
	public void Reset()
	{
		LockInput = true;
		
		transform.position = StartVector;
	}
	
	
	
	/// <summary>
	/// Each frame moves 5 × deltaTime of the remaining gap toward FinishVectors[0] for about one
	/// second, then drops that entry. At 60 fps that is about 8.3% per frame, leaving roughly 0.5%
	/// of the gap, so the bar ends close to the target but not exactly on it. FinishVectors must
	/// hold an entry when this runs.
	/// </summary>
	public IEnumerator MoveTo()
	{
		
		float Speed = 5;
		
		
		
		float time = 0;
		
		
		while(time < 1.0f)
		{
			time += Time.deltaTime;
			
			transform.position = Vector3.Lerp(transform.position, FinishVectors[0], Time.deltaTime * Speed);
			
			yield return 1;
		}
		
		FinishVectors.RemoveAt(0);
	}
	
	
	void OnCollisionEnter (Collision Other)
	{
		
		OnInputUp();
		
	}
	
	
	
	void Update () {
		
		
		// Releases the bar if the drag ended while it was still selected.
		if(!HybridInput.Dragging && Selected == true)
		{
			OnInputUp();
		}
		
		if(Selected == true)
		{
			
			
			if(m_slideSFX != null && !played)
			{
				if(Mathf.Abs(Vector3.Distance(transform.position, new Vector3(HybridInput.LastInputPosition.x + MouseOffset, transform.position.y, transform.position.z))) > m_sensitivity)
				{
					played = true;
					AudioManager.PlaySFX(m_slideSFX);
				}	
			}
			
			transform.position = new Vector3(HybridInput.LastInputPosition.x + MouseOffset, transform.position.y, transform.position.z);
			
			
			
			// Clamping to one unit inside the limit stops the bar resting exactly on MaxPos or
			// MinPos.
			if(transform.position.x >= MaxPos)
			{
				transform.position = new Vector3(MaxPos - 1, transform.position.y, transform.position.z);
			}
			
			else if(transform.position.x <= MinPos)
			{
				transform.position = new Vector3(MinPos + 1, transform.position.y, transform.position.z);
			}
			
		}
		
		
	}
	
	
	void OnInputDown()
	{
		if(LockInput == false)
		{
			
			Selected = true;
			
			
			
			Ray r1, r2;
			RaycastHit hit;
			hit = new RaycastHit();
			
			float r1HitDistance = 0;
			
			r1 = new Ray(new Vector3(transform.position.x,transform.position.y, transform.position.z), Vector3.right);
			r2 = new Ray(new Vector3(transform.position.x,transform.position.y, transform.position.z), Vector3.left);
			
			
			float r2HitDistance = 0;
			
			float r3HitDistance = 0;
			float r4HitDistance = 0;
			float r5HitDistance = 0;
			float r6HitDistance = 0;	
			
			// Offset of the collider center from the pivot, used to turn hit points into pivot
			// limits.
			ColliderOffset = collider.bounds.center.x - transform.position.x ;
			
			MouseOffset = transform.position.x - HybridInput.LastInputPosition.x;
			
			
			// A right-side hit minus half width and offset gives the pivot x at which the right
			// face touches: hit 100, half width 10 and offset 2 give 88.
			if (Physics.Raycast(r1, out hit, Mathf.Infinity))  
			{
				r1HitDistance = hit.point.x;
				r1HitDistance -= collider.bounds.extents.x + ColliderOffset;
			}
			
			if (Physics.Raycast(r2, out hit, Mathf.Infinity))  
			{
				
				r2HitDistance = hit.point.x;
				r2HitDistance += collider.bounds.extents.x - ColliderOffset;
				
			}	
			
			
			
			
			
			// The second ray pair runs 0.1 below the top edge and the third 0.1 above the bottom
			// edge, so obstacles that overlap only part of the bar's height are still found.
			r1 = new Ray(new Vector3(transform.position.x,transform.position.y + collider.bounds.extents.y - 0.1f, transform.position.z), Vector3.right);
			r2 = new Ray(new Vector3(transform.position.x,transform.position.y + collider.bounds.extents.y - 0.1f, transform.position.z), Vector3.left);
			
			
			if (Physics.Raycast(r1, out hit, Mathf.Infinity))  
			{
				r3HitDistance = hit.point.x;
				r3HitDistance -= collider.bounds.extents.x + ColliderOffset;
			}
			
			if (Physics.Raycast(r2, out hit, Mathf.Infinity))  
			{
				
				r4HitDistance = hit.point.x;
				r4HitDistance += collider.bounds.extents.x - ColliderOffset;
				
			}	
			
			
			
			
			
			r1 = new Ray(new Vector3(transform.position.x,transform.position.y - collider.bounds.extents.y + 0.1f, transform.position.z), Vector3.right);
			r2 = new Ray(new Vector3(transform.position.x,transform.position.y - collider.bounds.extents.y + 0.1f, transform.position.z), Vector3.left);
			
			
			if (Physics.Raycast(r1, out hit, Mathf.Infinity))  
			{
				r5HitDistance = hit.point.x;
				r5HitDistance -= collider.bounds.extents.x  + ColliderOffset;
			}
			
			if (Physics.Raycast(r2, out hit, Mathf.Infinity))  
			{
				
				r6HitDistance = hit.point.x;
				r6HitDistance += collider.bounds.extents.x - ColliderOffset;
				
			}	
			
			
			// MaxPos is the smallest right-side limit and MinPos the largest left-side one; a ray
			// that hits nothing leaves its value at 0, which still takes part in the comparison.
			if(r1HitDistance < r3HitDistance)
			{
				if(r1HitDistance < r5HitDistance)
				{
					MaxPos = r1HitDistance;
				}
				
				else
				{
					MaxPos = r5HitDistance;
				}
				
			}
			
			else if (r3HitDistance < r5HitDistance)
			{
				MaxPos = r3HitDistance;
			}
			
			else
			{
				MaxPos = r5HitDistance;
			}
			
			
			
			
			if(r2HitDistance > r4HitDistance)
			{
				if(r2HitDistance > r6HitDistance)
				{
					MinPos = r2HitDistance;
				}
				
				else
				{
					MinPos = r6HitDistance;
				}
				
			}
			
			else if (r4HitDistance > r6HitDistance)
			{
				MinPos = r4HitDistance;
			}
			
			
			else
			{
				MinPos = r6HitDistance;
			}
			
			
		}
		
		
	}
	
	
	void OnInputUp()
	{
		
		if(LockInput == false)
		{
		
			// UpdateLocks runs before Deselcted so the completion check sees this bar's new state.
			if(CompleteMax < transform.position.x || CompleteMin > transform.position.x)
			{
				Controller.UpdateLocks(ID, false);
				 
			}
			
			else
				{
					
					Controller.UpdateLocks(ID, true);
					
				}
			
			played = false;
		
			Controller.Deselcted();
			Selected = false;
		}
		
	}
	
	
	
}

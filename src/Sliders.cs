/*
 * Makes a block the player drags along one axis, x when XLock is false and y when it is true, with
 * travel limited by raycasts to the nearest obstacles on both sides. OnInputDown records the grab
 * offset and the limits for the chosen axis. Update makes the block follow the pointer on that
 * axis and clamps it. OnInputUp asks the SliderController to check completion without reporting
 * any lock itself. Reset and MoveTo serve the controller's skip: Reset blocks input and lifts the
 * block 50 units, and MoveTo glides it to each finish point in turn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Sliders : MonoBehaviour 
{
	/// <summary>
	/// False slides along x and true along y; every axis choice below follows it.
	/// </summary>
	public bool XLock;
	
	private bool Selected = false;
	
	/// <summary>
	/// Pointer-to-block offset on the active axis, set at grab time.
	/// </summary>
	private float MouseOffset = 0;
	
	
	/// <summary>
	/// Pivot limits on the active axis; Update keeps the position strictly between them.
	/// </summary>
	private float MaxPos;
	private float MinPos;
	
	private float ColliderXOffset = 0;
	private float ColliderYOffset = 0;
	
	public SliderController Controller;
	
	
	public List<Vector3> FinishVectors;
	
	private Vector3 StartVector;
	/// <summary>
	/// Set only by Reset and never cleared, so after a skip the block ignores input.
	/// </summary>
	private bool LockInput;
	
	private float LastPos;	
	
	public AudioClip m_slideSFX;
	
	/// <summary>
	/// How far the pointer must pull away from the block before the slide sound plays, once per
	/// grab.
	/// </summary>
	public float m_sensitivity = 5;
	
	private bool played = false;
	
	// Use this for initialization
	void Start () 
	{
		
		StartVector = transform.position;
		
		// Reset places the block 50 units above its start.
		StartVector.y += 50;
		
		if(XLock == false)
		{
			LastPos = transform.position.x;
			
		}
		
		else
		{
			LastPos = transform.position.y;
		}
		
	}
	
	
	
	public void Reset()
	{
		LockInput = true;
		
		transform.position = StartVector;
	}
	
	
	
	/// <summary>
	/// Each frame covers 5 × deltaTime of the remaining gap to FinishVectors[0] for about a second,
	/// then drops that entry, so n calls need n entries. At 60 fps about 0.5% of the gap is left at
	/// the end.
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
	
	
	void OnColliderEnter (Collider Other)
	{
		
		OnInputUp();
		
	}
	
	
	
	void Update () {
		
		
		// Releases the block if dragging stopped while it was still selected.
		if(!HybridInput.Dragging && Selected == true)
		{
			OnInputUp();
		}
		
		if(Selected == true)
		{
			
			if(XLock == false)
			{
				if(m_slideSFX != null && !played)
				{
					// Compares the pointer target with the current position along x only, so only
					// horizontal pull counts.
					if(Mathf.Abs(Vector3.Distance(transform.position, new Vector3(HybridInput.LastInputPosition.x + MouseOffset, transform.position.y, transform.position.z))) > m_sensitivity)
					{
						played = true;
						AudioManager.PlaySFX(m_slideSFX);
					}	
				}
				
				transform.position = new Vector3(HybridInput.LastInputPosition.x + MouseOffset, transform.position.y, transform.position.z);
				
				
				// Clamping one unit inside the limit keeps the block off MaxPos and MinPos
				// themselves.
				if(transform.position.x >= MaxPos)
				{
					transform.position = new Vector3(MaxPos - 1, transform.position.y, transform.position.z);
				}
				
				else if(transform.position.x <= MinPos)
				{
					transform.position = new Vector3(MinPos + 1, transform.position.y, transform.position.z);
				}
				
			}
			
			else
			{
				if(m_slideSFX != null && !played)
				{
					// The same check on y for a vertical block.
					if(Mathf.Abs(Vector3.Distance(transform.position, new Vector3(transform.position.x,HybridInput.LastInputPosition.y + MouseOffset, transform.position.z))) > m_sensitivity)
					{
						played = true;
						AudioManager.PlaySFX(m_slideSFX);
					}	
				}
				
				transform.position = new Vector3(transform.position.x, HybridInput.LastInputPosition.y + MouseOffset, transform.position.z);
				
				
				if(transform.position.y >= MaxPos)
				{
					transform.position = new Vector3(transform.position.x, MaxPos - 1, transform.position.z);
				}
				
				else if(transform.position.y <= MinPos)
				{
					transform.position = new Vector3(transform.position.x, MinPos + 1, transform.position.z);
				}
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
			
			float r2HitDistance = 0;
			
			float r3HitDistance = 0;
			float r4HitDistance = 0;
			float r5HitDistance = 0;
			float r6HitDistance = 0;
			
			
			// Collider center offsets from the pivot, used to turn hit points into pivot limits.
			ColliderXOffset = collider.bounds.center.x - transform.position.x ;
			ColliderYOffset = collider.bounds.center.y - transform.position.y ;
			
			if(XLock == false)
			{
				// In the horizontal case, rays go right and left from center height, from 0.1
				// below the top edge and from 0.1 above the bottom edge, so a partly overlapping
				// obstacle is still found.
				MouseOffset = transform.position.x - HybridInput.LastInputPosition.x;
				
				
				r1 = new Ray(new Vector3(transform.position.x,transform.position.y, transform.position.z), Vector3.right);
				r2 = new Ray(new Vector3(transform.position.x,transform.position.y, transform.position.z), Vector3.left);
				
				
				
				
				if (Physics.Raycast(r1, out hit, Mathf.Infinity))  
				{
					r1HitDistance = hit.point.x;
					// Unlike Bars, an extra unit is kept from the obstacle: hit x 100, half width
					// 10 and offset 2 give 100 - 13 = 87.
					r1HitDistance -= collider.bounds.extents.x + ColliderXOffset + 1;
				}
				
				if (Physics.Raycast(r2, out hit, Mathf.Infinity))  
				{
					
					r2HitDistance = hit.point.x;
					r2HitDistance += collider.bounds.extents.x - ColliderXOffset + 1;
					
				}	
				
				
				
				
				
				r1 = new Ray(new Vector3(transform.position.x,transform.position.y + collider.bounds.extents.y - 0.1f, transform.position.z), Vector3.right);
				r2 = new Ray(new Vector3(transform.position.x,transform.position.y + collider.bounds.extents.y - 0.1f, transform.position.z), Vector3.left);
				
				
				if (Physics.Raycast(r1, out hit, Mathf.Infinity))  
				{
					r3HitDistance = hit.point.x;
					r3HitDistance -= collider.bounds.extents.x + ColliderXOffset + 1;
				}
				
				if (Physics.Raycast(r2, out hit, Mathf.Infinity))  
				{
					
					r4HitDistance = hit.point.x;
					r4HitDistance += collider.bounds.extents.x - ColliderXOffset + 1;
					
				}	
				
				
				
				
				
				r1 = new Ray(new Vector3(transform.position.x,transform.position.y - collider.bounds.extents.y + 0.1f, transform.position.z), Vector3.right);
				r2 = new Ray(new Vector3(transform.position.x,transform.position.y - collider.bounds.extents.y + 0.1f, transform.position.z), Vector3.left);
				
				
				if (Physics.Raycast(r1, out hit, Mathf.Infinity))  
				{
					r5HitDistance = hit.point.x;
					r5HitDistance -= collider.bounds.extents.x  + ColliderXOffset + 1;
				}
				
				if (Physics.Raycast(r2, out hit, Mathf.Infinity))  
				{
					
					r6HitDistance = hit.point.x;
					r6HitDistance += collider.bounds.extents.x - ColliderXOffset + 1;
					
				}	
				
				
				// MaxPos is the smallest of the three forward limits and MinPos the largest of the
				// three backward ones; a ray that hits nothing leaves 0 in play.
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
				
				// Shrinks the range by another 0.1 on each side: with MaxPos 87, the block's x is
				// held below 86.9 and set to 85.9 when it reaches that.
				MaxPos -= 0.1f;
				MinPos += 0.1f;
				
				collider.enabled = true;
			}
			
			else
			{
				// In the vertical case, rays go up and down from the center and from just inside
				// the right and left edges.
				MouseOffset = transform.position.y - HybridInput.LastInputPosition.y;
				
				
				r1 = new Ray(new Vector3(transform.position.x,transform.position.y, transform.position.z), Vector3.up);
				r2 = new Ray(new Vector3(transform.position.x,transform.position.y, transform.position.z), Vector3.down);
				
				
				
				
				if (Physics.Raycast(r1, out hit, Mathf.Infinity))  
				{
					r1HitDistance = hit.point.y;
					// A hit at y 200 with half height 10 and offset 0 leaves 200 - 11 = 189 as the
					// highest pivot y before the 0.1 trim.
					r1HitDistance -= collider.bounds.extents.y + ColliderYOffset + 1;
				}
				
				if (Physics.Raycast(r2, out hit, Mathf.Infinity))  
				{
					
					r2HitDistance = hit.point.y;
					// A downward hit plus half height minus offset plus 1 gives the lowest pivot
					// y: hit 0, half height 10 and offset 0 give 11.
					r2HitDistance += collider.bounds.extents.y - ColliderYOffset + 1;
					
				}	
				
				
				
				
				
				// Side rays are cast just inside the right and left edges, at x plus and minus the
				// half width less 0.1, keeping the center height.
				r1 = new Ray(new Vector3(transform.position.x + collider.bounds.extents.x - 0.1f,transform.position.y, transform.position.z), Vector3.up);
				r2 = new Ray(new Vector3(transform.position.x + collider.bounds.extents.x - 0.1f,transform.position.y, transform.position.z), Vector3.down);
				
				
				if (Physics.Raycast(r1, out hit, Mathf.Infinity))  
				{
					r3HitDistance = hit.point.y;
					r3HitDistance -= collider.bounds.extents.y + ColliderYOffset + 1;
				}
				
				if (Physics.Raycast(r2, out hit, Mathf.Infinity))  
				{
					
					r4HitDistance = hit.point.y;
					r4HitDistance += collider.bounds.extents.y - ColliderYOffset + 1;
					
				}	
				
				
				
				
				
				r1 = new Ray(new Vector3(transform.position.x - collider.bounds.extents.x + 0.1f,transform.position.y, transform.position.z), Vector3.up);
				r2 = new Ray(new Vector3(transform.position.x - collider.bounds.extents.x + 0.1f,transform.position.y, transform.position.z), Vector3.down);
				
				
				if (Physics.Raycast(r1, out hit, Mathf.Infinity))  
				{
					r5HitDistance = hit.point.y;
					r5HitDistance -= collider.bounds.extents.y + ColliderYOffset + 1;
				}
				
				if (Physics.Raycast(r2, out hit, Mathf.Infinity))  
				{
					
					r6HitDistance = hit.point.y;
					r6HitDistance += collider.bounds.extents.y - ColliderYOffset + 1;
					
				}	
				
				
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
				
				MaxPos -= 0.1f;
				MinPos += 0.1f;
				
				collider.enabled = true;
				
			}
			
		}
	}
	
	/// <summary>
	/// Unlike Bars, reports no lock; it only asks the controller to check completion and resets the
	/// per-grab sound flag.
	/// </summary>
	void OnInputUp()
	{
		if(LockInput == false)
		{
			Controller.Deselcted();
			Selected = false;
			
			played = false;
		}
		
	}
	
	
}

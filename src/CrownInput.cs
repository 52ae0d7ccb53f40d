/*
 * Lets the player drag the parent object round its own position and snaps it to the nearest
 * SnapValue step on release. OnInputDown starts InputWatch only when the controller is enabled.
 * Each frame, InputWatch turns the parent by the change in pointer angle. It calls Show on
 * reaching step 0 and Hide on leaving it, and loops a move sound while the angle changes. Update
 * plays the reset clip while the parent's animation runs. The shared m_src and Selected keep
 * Update and the drag from both stopping that sound.
 */
using UnityEngine;
using System.Collections;

public class CrownInput : MonoBehaviour
{
	public float SnapValue = 22.5f;
	
	public CrownController Controller;
	
	private Vector2 CurrPos;
	private Vector2 LastPos;
	private Vector2 PivotPoint;
	public AudioClip ResetClip;
	public AudioClip MoveClip;
	
	private float LastAngle;
	private float CurrAngle;
	
	private bool Shown;
	private bool Selected;
	
	AudioSource m_src;
	
	void OnInputDown()
	{
		if(Controller.isEnabled())
		{
			StartCoroutine("InputWatch");
			// Selected stops Update from ending the move sound that the drag owns.
			Selected = true;
		}
	}
	
	void Update()
	{
		// m_src is only replaced when null, so the reset clip starts once per animation run; its
		// object is destroyed one second after the animation stops while nothing is selected.
		if(transform.parent.animation.isPlaying)
		{
			if(m_src == null)
			{
				m_src = AudioManager.PlaySFX(ResetClip);
			}
		}
		else if(!Selected && m_src != null)
		{
			m_src.loop = false;
			Destroy(m_src.gameObject, 1);
			m_src = null;
		}
	}
	
	IEnumerator InputWatch()
	{
		// A full turn is 16 steps of 22.5 degrees: modulo 16 maps 360 degrees onto 0, so 352.5 and
		// 359 degrees (rounded to step 16) both land on step 0.
		int DivideValue = Mathf.RoundToInt(CurrAngle / SnapValue) % 16;
		
		CurrPos = HybridInput.LastInputPosition;
		LastPos = HybridInput.LastInputPosition;
		PivotPoint = transform.parent.position;
		
		float oldAngle = transform.parent.eulerAngles.z;
		
		while(HybridInput.Dragging)
		{
			CurrPos = HybridInput.LastInputPosition;
			oldAngle = transform.parent.eulerAngles.z;	
			// The difference between this and the previous pointer angle is the turn to apply.
			// Moving from 80 to 95 degrees turns the parent by 15, and a jump across ±180 such as
			// 179 to -179 gives -358, which turns the same as 2.
			CurrAngle = Mathf.Atan2(CurrPos.y - PivotPoint.y, CurrPos.x - PivotPoint.x) * Mathf.Rad2Deg;
			LastAngle = Mathf.Atan2(LastPos.y - PivotPoint.y, LastPos.x - PivotPoint.x)  * Mathf.Rad2Deg;
			transform.parent.Rotate(0, 0, CurrAngle - LastAngle);
			LastPos = CurrPos;
			
			yield return null;
			
			// After the yield, CurrAngle holds the parent's z angle (0 to 360), so the snap step
			// follows the real rotation.
			CurrAngle = transform.parent.eulerAngles.z;
			DivideValue = Mathf.RoundToInt(CurrAngle / SnapValue) % 16;
			
			if(DivideValue == 0 && !Shown)
			{
				Shown = true;
				Controller.Show();
			}
			else
			if(DivideValue != 0 && Shown)
			{
				Shown = false;
				Controller.Hide();
			}
			
			// oldAngle was read before this frame's Rotate, so more than half a degree of change
			// counts as moving.
			if(CurrAngle - oldAngle > 0.5f || CurrAngle - oldAngle < -0.5f)
			{
				if(m_src == null && m_src == null)
				{
					m_src = AudioManager.PlaySFX(MoveClip, false, true);
				}
			}
			else
			if(m_src != null)
			{
				m_src.loop = false;
				Destroy(m_src.gameObject, 1);
				m_src = null;
			}
		}
		
		if(m_src != null)
		{
			m_src.loop = false;
			Destroy(m_src.gameObject, 1);
			m_src = null;
		}
		
		// On release the parent snaps to the last step: 50 degrees rounds to step 2 and is set to
		// 45. Step 0 reports completion.
		transform.parent.eulerAngles = new Vector3(0, 0, DivideValue * SnapValue);
		
		if(DivideValue == 0)
		{
			Controller.Done();
		}
		
		Selected = false;
	}
}

/*
 * Drives a claw machine. A drop button grabs an egg at the claw's horizontal position, or drops
 * the egg already held. A move button slides the claw left or right for as long as a drag lasts.
 * While moving, it stops at a limit on x and plays looping cog animations and a looping move
 * sound, then ends the loops on release.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class ClawDrop : MonoBehaviour
{
	public EggController Controller;
	public StateBool GotEgg;
	
	public AudioClip ClawDropSFX;
	
	void OnInputDown()
	{
		if (ClawDropSFX != null) AudioManager.PlaySFX(ClawDropSFX);
		if (GotEgg.Value)
		{
			Controller.DropEgg(transform.parent.position.x);
		}
		else
		{
			Controller.Grab(transform.parent.position.x);
		}
	}
}

public class ClawInput : MonoBehaviour
{
	public Transform Claw;
	/// <summary>
	/// Limit on x: the right-moving button stops one unit below it and the left-moving one one unit
	/// above it.
	/// </summary>
	public float Max;
	
	public bool Right = true;
	public List<Animation> Cogs;
	
	public Renderer OnRenderer;
	public Renderer OffRenderer;
	
	public AudioClip MoveClip;
	private AudioSource m_src;
	
	void OnInputDown()
	{
		OnRenderer.enabled = true;
		OffRenderer.enabled = false;
		StartCoroutine("Move");
	}
	
	/// <summary>
	/// Each frame moves the claw by deltaTime*2 of the way toward a point 50 units ahead, about 100
	/// units a second, or roughly 1.7 units per frame at 60 frames a second.
	/// </summary>
	private IEnumerator Move()
	{
		float smooth = 2f;
		
		for (int i = 0; i < Cogs.Count; i++)
		{
			if (Right)
			{
				// Cogs turn only when the claw is more than one unit inside the limit, and the
				// clamp below leaves it exactly one unit inside.
				if (Claw.position.x < Max - 1f)
				{
					Cogs[i]["CogRight"].wrapMode = WrapMode.Loop;
					Cogs[i].Play("CogRight");
				}
			}
			else
			{
				if (Claw.position.x > Max + 1f)
				{
					Cogs[i]["CogLeft"].wrapMode = WrapMode.Loop;
					Cogs[i].Play("CogLeft");
				}
			}
		}
	
		while (HybridInput.Dragging)
		{
			if (Right)
			{
				Claw.position = Vector3.Lerp(Claw.position, new Vector3(Claw.position.x + 50f, Claw.position.y, Claw.position.z), Time.deltaTime * smooth);
				if (Claw.position.x > Max)
				{
					Claw.position = new Vector3(Max - 1f, Claw.position.y, Claw.position.z);
					break;
				}
			}
			else
			{
				Claw.position = Vector3.Lerp(Claw.position, new Vector3(Claw.position.x - 50f, Claw.position.y, Claw.position.z), Time.deltaTime * smooth);
				if (Claw.position.x < Max)
				{
					Claw.position = new Vector3(Max + 1f, Claw.position.y, Claw.position.z);
					break;
				}
			}
			
			if (m_src == null && m_src == null)
			{
				m_src = AudioManager.PlaySFX(MoveClip, false, true);
			}
			yield return 1;
		}
		
		// The looping sound stops repeating and its object is removed after one second.
		if (m_src != null)
		{
			m_src.loop = false;
			Destroy(m_src.gameObject, 1f);
			m_src = null;
		}
		for (int i = 0; i < Cogs.Count; i++)
		{
			if (Right)
			{
				// Setting Once lets each cog finish its current cycle and then stop.
				Cogs[i]["CogRight"].wrapMode = WrapMode.Once;
			}
			else
			{
				Cogs[i]["CogLeft"].wrapMode = WrapMode.Once;
			}
		}
		OnRenderer.enabled = false;
		OffRenderer.enabled = true;
	}
}

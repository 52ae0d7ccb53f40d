using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// A draggable bead on a row. Its position is a 1-based slot mapped onto the normalized time of the
/// "Row N" animation.
/// </summary>
public class Bead : MonoBehaviour {

	public int TotalPositions;
	public int CurrentPosition;
	private int LastPosition;
	public int BeginPos;
	public int EndPos;					//X Coordinate to be animating between
	
	public int SkipPos;
	
	public int Row;
	
	public LockController LockControl;
	
	private bool Selected = false;
	private bool Returning = false;
	
	private bool SkipGame = false;
	private float LastPos;
	void Start()
	{
		//Determine how many positions the row has and adjust the AnimStep calculation accordingly
		//Store the starting position
		//Find the animation of the row, activate it and set the Normalized Time to the StartingPosition
		
		float AnimMultiplyer = 0;
		switch(TotalPositions)
		{
			case 4:
				// The slot spacing is about 1/(TotalPositions-1), so for 4 positions slot 3 sits
				// at 0.6668. Other totals leave the spacing at 0 and pin the bead at the row
				// start.
				AnimMultiplyer = 0.3334f;
				break;
			case 6:
				AnimMultiplyer = 0.20f;
				break;
			case 8:
				AnimMultiplyer = 0.1428f;
				break;
		}
		
		float Anim = AnimMultiplyer * (CurrentPosition - 1);
		LastPos = Anim;
		animation["Row " + (Row).ToString()].normalizedTime = Anim;
		animation["Row " + (Row).ToString()].weight = 1;
		animation["Row " + (Row).ToString()].enabled = true;
		// Sampling with the clip briefly enabled poses the bead without letting the animation
		// play.
		animation.Sample();
		animation["Row " + (Row).ToString()].enabled = false;
		animation["Row " + (Row).ToString()].weight = 0;
		//Call the position Check for Rows 1 & 8 because they skip the middles positions for the locks
		if(Row == 1 || Row == 8)
			LockControl.SetPosition(CurrentPosition+2);
		else if(Row == 2 || Row == 7)
			LockControl.SetPosition(CurrentPosition+1);
		else
			//Update the Lock Positions
			LockControl.SetPosition(CurrentPosition);
		
		LastPosition = CurrentPosition;
	}
	
	void OnCollisionEnter(Collision collision)
	{
		//If the Collider is another bead and is currently selected and Not Returning then it Stops
		//This prevents the previously selected bead from granularly slowing down. It will instantly jump back to its previous position
		if(collision.transform.name.Contains("Bead") && Selected && !SkipGame)
		{
			// Snaps next to the bead it hit, on the side it came from. For example, hitting a bead
			// at 5 while moving up from 3 places this bead at 4.
			int OtherBeadPosition = collision.transform.GetComponent<Bead>().CurrentPosition;
			Selected = false;
			Returning = true;
			if(OtherBeadPosition > LastPosition)
				CurrentPosition = OtherBeadPosition - 1;
			else
				CurrentPosition = OtherBeadPosition + 1;
			StartCoroutine("ReturnToLast", CurrentPosition);
		}
	}
	
	void Update()
	{
		//Will only work if the collider is active
		if(collider)
		{
			if(Selected && HybridInput.Dragging)
			{
				//Get the Xposition of the touch, drag or mousebutton
				Vector2 InputPos = HybridInput.LastInputPosition;
				//If the current position is within the beginning and endpoint of the row it will move the bead
				if(InputPos.x > BeginPos - 15 && InputPos.x < EndPos + 15)
				{
					//Determine how far the touch is between the beginning and end and set that percentage as the Normalized Time
					float AnimStep = (InputPos.x - BeginPos) / (EndPos - BeginPos);
					
					animation["Row " + (Row).ToString()].normalizedTime = AnimStep;
			
					animation["Row " + (Row).ToString()].weight = 1;
					animation["Row " + (Row).ToString()].enabled = true;
					animation.Sample();
					animation["Row " + (Row).ToString()].enabled = false;
					animation["Row " + (Row).ToString()].weight = 0;
					
					//Determine at what position the animstep is currently at
					CheckPosition(AnimStep);
					// The loop sound plays only while the bead actually moves more than 0.001 per
					// frame.
					if(LastPos + 0.001f < AnimStep || LastPos - 0.001f > AnimStep)
					{
						if(!audio.isPlaying)
						{
							audio.Play();
							audio.loop = true;
						}
						LastPos = AnimStep;
					}
					else
					{
						if(audio.isPlaying)
							audio.loop = false;
					}
				}
				else if(InputPos.x < BeginPos - 15)
				{
					animation["Row " + (Row).ToString()].normalizedTime = 0;
					animation["Row " + (Row).ToString()].weight = 1;
					animation["Row " + (Row).ToString()].enabled = true;
					animation.Sample();
					animation["Row " + (Row).ToString()].enabled = false;
					animation["Row " + (Row).ToString()].weight = 0;
					CurrentPosition = 1;
				}
				else if(InputPos.x > EndPos + 15)
				{
					animation["Row " + (Row).ToString()].normalizedTime = 1;
					animation["Row " + (Row).ToString()].weight = 1;
					animation["Row " + (Row).ToString()].enabled = true;
					animation.Sample();
					animation["Row " + (Row).ToString()].enabled = false;
					animation["Row " + (Row).ToString()].weight = 0;
					CurrentPosition = TotalPositions;
				}
			}
			else if(Selected)	//If the touch ends while the bead is still held it would stay selected. This fixes that.
			{
				OnInputUp();
			}
		}
	}

	void CheckPosition(float AnimStep)
	{
		//Will check the AnimStep of the row and determine which number position user is placing it at. 1-4 or 1-8
		float AnimMultiplyer = 0;
		switch(TotalPositions)
		{
			case 4:
				AnimMultiplyer = 0.3334f;
				break;
			case 6:
				AnimMultiplyer = 0.20f;
				break;
			case 8:
				AnimMultiplyer = 0.1428f;
				break;
		}
		// Each slot covers ± half a spacing around its centre; for 4 positions, slot 2 covers
		// 0.1667 up to 0.5001.
		if( 0 <= AnimStep && AnimStep < ((AnimMultiplyer / 2)))
			CurrentPosition = 1;
		else if( 	((AnimMultiplyer / 2)) <= AnimStep 
				&& AnimStep < ((AnimMultiplyer / 2) + AnimMultiplyer))
			CurrentPosition = 2;
		else if( 	((AnimMultiplyer / 2) + AnimMultiplyer) <= AnimStep 
				&& AnimStep < (((AnimMultiplyer / 2) + AnimMultiplyer*2)))
			CurrentPosition = 3;
		else if( 	((AnimMultiplyer / 2) + AnimMultiplyer*2) <= AnimStep 
				&& AnimStep < (((AnimMultiplyer / 2) + AnimMultiplyer*3)))
			CurrentPosition = 4;
		else if( 	((AnimMultiplyer / 2) + AnimMultiplyer*3) <= AnimStep 
				&& AnimStep < (((AnimMultiplyer / 2) + AnimMultiplyer*4)))
			CurrentPosition = 5;
		else if( 	((AnimMultiplyer / 2) + AnimMultiplyer*4) <= AnimStep 
				&& AnimStep < (((AnimMultiplyer / 2) + AnimMultiplyer*5)))
			CurrentPosition = 6;
		else if( 	((AnimMultiplyer / 2) + AnimMultiplyer*5) <= AnimStep 
				&& AnimStep < (((AnimMultiplyer / 2) + AnimMultiplyer*6)))
			CurrentPosition = 7;
		else if( 	((AnimMultiplyer / 2) + AnimMultiplyer*6) <= AnimStep 
				&& AnimStep < 1f)
			CurrentPosition = 8;
		
	}
	
	public void Skip()
	{
		SkipGame = true;
	}
	
	IEnumerator ReturnToLast(int TargetPosition)
	{
		float PositionMultiplyer = 0;
			switch(TotalPositions)
		{
			case 4:
				PositionMultiplyer = 0.3334f;
				break;
			case 6:
				PositionMultiplyer = 0.20f;
				break;
			case 8:
				PositionMultiplyer = 0.1428f;
				break;
		}
		animation["Row " + (Row).ToString()].normalizedTime = PositionMultiplyer * (TargetPosition - 1);
		animation["Row " + (Row).ToString()].weight = 1;
		animation["Row " + (Row).ToString()].enabled = true;
		animation.Sample();
		animation["Row " + (Row).ToString()].enabled = false;
		animation["Row " + (Row).ToString()].weight = 0;
		int Old = LastPosition;
		int New = CurrentPosition;
		// Rows 1 and 8 are offset by 2, and rows 2 and 7 by 1, so the lock sees positions on a
		// shared scale.
		if(Row == 1 || Row == 8)
		{
			Old = LastPosition + 2;
			New = CurrentPosition + 2;
		}
		if(Row == 2 || Row == 7)
		{
			Old = LastPosition + 1;
			New = CurrentPosition + 1;
		}
		LockControl.UpdateCount(Old, New);
		
		Returning = false;
		LastPosition = CurrentPosition;
		yield return 0;
	}
	//On the Touch up it will snap the bead back to its LastPosition
	void OnInputUp()
	{
		if(!Returning && !SkipGame)
		{
			Selected = false;
			StartCoroutine("ReturnToLast", CurrentPosition);
		}
	}
	//On Touch down it will initialize the variables necessary for moving the beads around
	void OnInputDown()
	{
		if(!Returning && !SkipGame)
		{
			LastPosition = CurrentPosition;
			Selected = true;
		}
	}
}

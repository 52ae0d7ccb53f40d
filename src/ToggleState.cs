/*
 * Moves one leaf tile between its inserted and removed positions for LeafController. A click is
 * passed to UpdateStates by ID unless RequiredBool is false or the controller is locked; Insert
 * and Remove start a move that Update eases each frame, and on arrival the tile reports to
 * UpdateFinishedCount.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ToggleState : MonoBehaviour {
	
	public StateBool RequiredBool;
	public StateBool ToggleBool;	//This bool will trigger an Insert Effect if it is true or the Remove effect if it is false
	public LeafController Controller;
	public int ID;
	public AudioClip moveSFX;
	
	private bool FinishedMove = true;
	private float smooth = 5.0f;
	
	private bool Inserting = false;
	
	public Vector3 InsertPos;
	public Vector3 RemovePos;
	
	public void OnInputUp()
	{
		if(RequiredBool != null)
		{
			if(!RequiredBool.Value)
				return;
		}
		
		if(Controller.IsLocked())	//Click Protection. Move needs to finish before another click is accepted.
			return;
		else
			Controller.UpdateStates(ID);
	}
	
	void Update()
	{
		if(!FinishedMove)
		{
			if(Inserting)
			{
				// Each frame covers about deltaTime*5 of the remaining distance, roughly 8% at 60
				// fps, so it never lands exactly; being within 1 unit in x and y ends the move.
				transform.position = Vector3.Lerp(transform.position, InsertPos, Time.deltaTime * smooth);
				if(transform.position.x < InsertPos.x + 1 && transform.position.x > InsertPos.x - 1)
				{
					if(transform.position.y < InsertPos.y + 1 && transform.position.y > InsertPos.y - 1)
					{
						// The toggle turns true only on arrival, whereas Remove clears it at once.
						ToggleBool.Value = true;
						FinishedMove = true;
						Controller.UpdateFinishedCount();
						StartCoroutine("Fade");
					}
				}
			}
			else
			{
				transform.position = Vector3.Lerp(transform.position, RemovePos, Time.deltaTime * smooth);
				if(transform.position.x < RemovePos.x + 1 && transform.position.x > RemovePos.x - 1)
				{
					if(transform.position.y < RemovePos.y + 1 && transform.position.y > RemovePos.y - 1)
					{
						FinishedMove = true;
						Controller.UpdateFinishedCount();
					}
				}
			}
		}
	}
	
	//Starts the Leaves below the game
	public void MoveStart(bool Out)
	{
		if(Out)
			transform.position = new Vector3(RemovePos.x, RemovePos.y-50, RemovePos.z);
		else
			transform.position = new Vector3(InsertPos.x, InsertPos.y-50, InsertPos.z);
	}
	
	protected IEnumerator Fade()
    {
        // Sets the shared crossfade time for 0.25s, then back to 0.
        Appearance.CrossfadeTime = 0.25f;
        float endTime = Time.time + Appearance.CrossfadeTime;
        while(Time.time < endTime)
        {
            yield return 1;
        }
        Appearance.CrossfadeTime = 0;
    }
	
	public void Insert()
	{
		FinishedMove = false;
		Inserting = true;
		if(moveSFX != null)
			AudioManager.PlaySFX(moveSFX);
	}
	public void Remove()
	{
		StartCoroutine("Fade");
		ToggleBool.Value = false;
		FinishedMove = false;
		Inserting = false;
		if(moveSFX != null)
			AudioManager.PlaySFX(moveSFX);
	}
}

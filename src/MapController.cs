/*
 * Reveals a route on a three-stop map (Dock, Shack, Whale) and then starts the destination's
 * queue. Start deactivates the current scene's AQ node and shows its X, so the one inactive node
 * marks where the player is. SelectedPosition picks the sprite list linking that stop to the
 * clicked node, and FadeIn reveals it piece by piece, moves the X, waits half a second and sends
 * StartAQ.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MapController : MonoBehaviour 
{
	// gameobjects for piecing together the paths
	public GameObject DockAQ;
	public GameObject ShackAQ;
	public GameObject WhaleAQ;
	
	// x coordinates for finished directions
	public GameObject DockX;
	public GameObject ShackX;
	public GameObject WhaleX;
	
	public List<Sprite> DockToWhale;
	public List<Sprite> DockToShack;
	public List<Sprite> ShackToWhale;
	
	
	/// <summary>
	/// Set on every click and read only when a fade finishes, so the latest click decides the
	/// target.
	/// </summary>
	private GameObject SelectedObject;
	
	void Start() 
	{
		// A scene other than these three leaves every node and X as placed in the scene.
		string CurrentLevel = Application.loadedLevelName;
		if(CurrentLevel == "Scene08_Dock") 
		{
			DockAQ.SetActiveRecursively(false);
			ShackAQ.SetActiveRecursively(true);
			WhaleAQ.SetActiveRecursively(true);
			
			DockX.active = true;
			ShackX.active = false;
			WhaleX.active = false;
		}
		else if(CurrentLevel == "Scene09_Shack") 
		{
			DockAQ.SetActiveRecursively(true);
			ShackAQ.SetActiveRecursively(false);
			WhaleAQ.SetActiveRecursively(true);
			
			DockX.active = false;
			ShackX.active = true;
			WhaleX.active = false;
		}
		else if(CurrentLevel == "Scene10_Whale") 
		{
			DockAQ.SetActiveRecursively(true);
			ShackAQ.SetActiveRecursively(true);
			WhaleAQ.SetActiveRecursively(false);
			
			DockX.active = false;
			ShackX.active = false;
			WhaleX.active = true;
		}
	}
	
	public void SelectedPosition(GameObject ClickedObject) 
	{
		StopCoroutine("FadeIn");
		SelectedObject = ClickedObject;
		// The active check ignores clicks on the current stop; the inner tests find which other
		// node is inactive, meaning the current stop.
		if(DockAQ == ClickedObject && DockAQ.active) 
		{
			if(!ShackAQ.active) 
			{
				// Reverse works in place and the order persists between clicks, so the first
				// sprite's name is checked to make the list run from the current stop toward the
				// clicked one.
				if(DockToShack[0].name == "1")
					DockToShack.Reverse();
				// Started by string name so that StopCoroutine("FadeIn") above cancels it when
				// another destination is clicked.
				StartCoroutine("FadeIn",DockToShack);
			}
			else if(!WhaleAQ.active) 
			{
				if(DockToWhale[0].name == "1")
					DockToWhale.Reverse();
				StartCoroutine("FadeIn",DockToWhale);
			}
		}
		else if(ShackAQ == ClickedObject && ShackAQ.active) 
		{
			if(!DockAQ.active) 
			{
				if(DockToShack[0].name == "14")
					DockToShack.Reverse();
				StartCoroutine("FadeIn",DockToShack);
			}
			else if(!WhaleAQ.active) 
			{
				if(ShackToWhale[0].name == "1")
					ShackToWhale.Reverse();
				StartCoroutine("FadeIn",ShackToWhale);
			}
		}
		else if(WhaleAQ == ClickedObject && WhaleAQ.active) 
		{
			if(!ShackAQ.active) 
			{
				if(ShackToWhale[0].name == "9")
					ShackToWhale.Reverse();
				StartCoroutine("FadeIn",ShackToWhale);
			}
			else if(!DockAQ.active) 
			{
				if(DockToWhale[0].name == "8")
					DockToWhale.Reverse();
				StartCoroutine("FadeIn",DockToWhale);
			}
		}
	}
	
	IEnumerator FadeIn(List<Sprite> Points) 
	{
		int CurrentPiece = 0;
		Color AdjustedColour = new Color(0.5f,0.5f,0.5f,0.0f);
		// Each sprite's grey tint gains 0.05 alpha per frame until it reaches 0.5, about ten
		// frames, before the next sprite starts; the loop ends once the last sprite is at 0.5.
		while(Points[Points.Count-1].m_tintColor.a < 0.5) 
		{
			while(Points[CurrentPiece].m_tintColor.a < 0.5) 
			{
				AdjustedColour.a += 0.05f;
				Points[CurrentPiece].m_tintColor = AdjustedColour;
				yield return 0;
			}
			AdjustedColour.a = 0.0f;
			CurrentPiece++;
		}
			
		// Hides all three X markers, then shows only the destination's.
		DockX.active = false;
		ShackX.active = false;
		WhaleX.active = false;
		
		if(DockAQ == SelectedObject)
			DockX.active = true;
		else if(ShackAQ == SelectedObject)
			ShackX.active = true;
		else if(WhaleAQ == SelectedObject)
			WhaleX.active = true;
		
		yield return new WaitForSeconds(0.5f);
		
		// The receiver is the destination node's MapMouseDown.StartAQ. SelectedObject is cleared
		// afterwards; a click made during the fade stops this fade and starts its own.
		SelectedObject.SendMessage("StartAQ", SendMessageOptions.DontRequireReceiver);
		SelectedObject = null;
		
	}
	
}

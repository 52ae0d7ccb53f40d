/*
 * Runs a gate puzzle of sliding snake pieces whose bodies can sit inside three trigger loops.
 * GateLoop reports each loop through UpdateLocks, and once all three are clear Completed is set.
 * The puzzle then finishes on the next piece release, when SnakePiece calls Deselcted. A hint
 * request runs Skip instead, which resets every snake and plays the scripted CompleteList moves
 * before marking the puzzle complete.
 */
using UnityEngine;
using Veltalia;
using System.Collections;
using System.Collections.Generic;

public class GateController : MonoBehaviour,IMetaStateControlled,IHintUser{
	
	private const string MinigameName = "Gate"; 
	
	private bool isRegistered;
	protected MetaState m_controller;
	private bool m_setCurrentState;
	
	public TaggedText Instructions;
	
	/// <summary>
	/// Each is true while the matching GateLoop has a body or mask inside it.
	/// </summary>
	public bool Lock1;
	public bool Lock2;
	public bool Lock3;
	
	public List<SnakePiece> CompleteList;
	public List<SnakePiece> Snakes;
	
	/// <summary>
	/// Set by UpdateLocks once all three locks are false, and never cleared here.
	/// </summary>
	private bool Completed;
	public StateBool CompletedBool;
	
	private bool SkipGame;
	public StateBool PlaySound;
	public AudioClip CompleteClip;
	
	public HintMode GetHintMode()
	{ return HintMode.SKIP; }
	
	public HintUsageMode OnHintRequest()
	{
		StartCoroutine("Skip");
		return HintUsageMode.CONSUME;
	}
	
	public MetaState Controller{
		get {
			if ((Application.isEditor && !Application.isPlaying) || !m_controller )
				m_controller = MetaState.FindController(transform);
			return m_controller;
		
		}
		set {
			m_controller = value; 
		}
	}
	public void SyncToMetaState()
	{
	}
	
	public MinigameInfo CurrentStateInfo()
	{
		return m_stateInfo[Controller.State];
	}
	
	public MinigameInfo[] m_stateInfo = new MinigameInfo[0];
	
	public void OnMetaStateChange()
	{
		if( Controller == null )
		{
			Debug.LogWarning(name + " cannot handle callback without MetaState component");
			return;
		}
		
		if( Controller.State >= m_stateInfo.Length ) 
		{ 
			Debug.LogWarning(name + " lacks info for state " + Controller.State + ", is it synced?");
			return;
		}
		
		if(!m_setCurrentState)
		{
			m_setCurrentState = true;
			return;
		}
	}
	
	private IEnumerator Skip()
	{
		if(SkipGame)
			yield break;
		
		SkippableLockout.Add();
		HintStatus.RegisteredHintUser = null;
		SkipGame = true;
		// Reset also sets each snake's LockInput, so the player can no longer move them while the
		// scripted moves run.
		for(int i = 0; i < Snakes.Count; i++)
		{
			Snakes[i].Reset();
		}
		
		
		// Runs each MoveTo to its end before starting the next. Each run consumes the snake's
		// first FinishVectors entry, so a snake listed twice goes to its next vector the second
		// time.
		for(int i = 0; i < CompleteList.Count; i++)
		{
			yield return CompleteList[i].StartCoroutine("MoveTo");
		}
		yield return new WaitForSeconds(2.5f);
		isRegistered = false;
		
		CompletedBool.Value = true;
		Debug.Log("### End Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###");
		HogAnalytics.endMinigame( MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame );
		
		if(Zoomup.Current != null)
			Zoomup.Current.Close();
		
		if(CompleteClip != null)
			AudioManager.PlaySFX(CompleteClip);
		
		SkippableLockout.Subtract();		
		
	}
	
	/// <summary>
	/// Finishes the puzzle only if UpdateLocks has already seen all three locks clear.
	/// </summary>
	public void Deselcted()
	{
		if(Completed)
		{
			CompletedBool.Value = true;
			if(Zoomup.Current != null)
			Zoomup.Current.Close();
			
			Debug.Log("### End Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###");
			HogAnalytics.endMinigame( MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame );
			
			if(CompleteClip != null)
				AudioManager.PlaySFX(CompleteClip);
		}
	}
	
	void Update () {
		
		if(Zoomup.Current != null && !isRegistered && Zoomup.Current.name == CurrentStateInfo().ZoomupName && CurrentStateInfo().enabled && !CurrentStateInfo().completed)
		{ 
			HintStatus.RegisteredHintUser = this;
			HintInstruction.ShowText(Instructions);
			isRegistered = true; 
			
			Debug.Log("### Start Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###");
			HogAnalytics.startMinigame( MinigameName, DifficultyManager.GetDifficultyString());
		}
		else if(isRegistered)
		{
			if(Zoomup.Current == null || Zoomup.Current.name != CurrentStateInfo().ZoomupName || !CurrentStateInfo().enabled || CurrentStateInfo().completed)
			{ 
				isRegistered = false; 
				HintStatus.RegisteredHintUser = null;
			}
		}
	}
	
	public void UpdateLocks(int Lock, bool Value)
	{
		if(SkipGame)
		return;
		
		// IDs other than 1 to 3 change no lock but still reach the completion check.
		switch(Lock)
		{
			case 1:
				Lock1 = Value;
				break;
			case 2:
				Lock2 = Value;
				break;
			case 3:
				Lock3 = Value;
				break;
		}
		if(!Lock1 && !Lock2 && !Lock3)
		{
			Completed = true;
		}
		
	}
	
	
}

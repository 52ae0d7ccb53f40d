/*
 * Runs the slider minigame's completion and skip. Update registers it as hint user and shows
 * Instructions while the open zoomup matches the current state's entry and that entry is enabled
 * and unfinished; it unregisters when this stops holding. Bars, LockTrigger and Sliders report
 * lock changes through UpdateLocks and call Deselcted on release, which finishes the game once all
 * three locks are open. A hint request runs Skip instead, which animates every piece into place
 * and finishes without the locks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class SliderController : MonoBehaviour, IMetaStateControlled, IHintUser
{
	
	private const string MinigameName = "Slider";
	
	private bool isRegistered = false;
	
	/// <summary>
	/// Looked up again through Controller in the editor outside play mode, or whenever it is unset.
	/// </summary>
	protected MetaState m_controller;

	public MinigameInfo[] m_stateInfo = new MinigameInfo[0];
	
	public TaggedText Instructions;
	
	
	private bool m_setCurrentState = false;
	
	
	
	
	
	public List<Sliders> SliderList;
	
	
	public List<Sliders> SkipOrder;
	
	public List<Bars> SkipBars;
	
	private bool Completed = false;
	
	public StateBool CompletedBool;
	
	
	public StateBool PlaySound;
	
	
	
	private bool SkipGame = false;
	
	
	public HintMode GetHintMode()
	{
		return HintMode.SKIP;
	}
	
	public HintUsageMode OnHintRequest()
	{
		// Skip returns at once if it has already started, so a repeated hint is still consumed but
		// does not replay.
		StartCoroutine("Skip");
		
		return HintUsageMode.CONSUME;
	}
	
	
	//Lockouts
	private bool Locked1 = true;
	
	private bool Locked2 = true;
	
	private bool Locked3 = true;
	
	
	public AudioClip CompleteClip;
	
	public MetaState Controller 
	{
		get 
		{
			if ((Application.isEditor && !Application.isPlaying) || !m_controller) 
			{
				m_controller = MetaState.FindController(transform);
			}
			return m_controller;
		}
		set { m_controller = value; }
	}
	
	public void SyncToMetaState() 
	{
		
	}
	
	/// <summary>
	/// Requires Controller.State to be a valid index into m_stateInfo.
	/// </summary>
	public MinigameInfo CurrentStateInfo() 
	{
		return m_stateInfo[Controller.State];
	}
	
	public void OnMetaStateChange()
	{
		if (Controller == null)
		{
			Debug.LogWarning(name + " cannot handle callback without MetaState component");
			return;
		}
		
		if (Controller.State >= m_stateInfo.Length) 
		{
			Debug.LogWarning(name + " lacks info for state " + Controller.State + ", is it synced?");
			return;
		}
		
		if (!m_setCurrentState) 
		{
			m_setCurrentState = true;
		} 
	}
	
	
	IEnumerator Skip()
	{
		
		if(SkipGame)
			yield break;
		
		// The lockout is added here and subtracted only at the end, bracketing the whole
		// animation.
		SkippableLockout.Add();

		HintStatus.RegisteredHintUser = null;
		
		SkipGame = true;
		
		
		// Reset lifts every piece and blocks its input before any piece moves.
		for(int i=0; i<SkipBars.Count; i++)
		{
			
			SkipBars[i].Reset();
			
		}
		
		for(int i=0; i<SliderList.Count; i++)
		{
			
			SliderList[i].Reset();
			
		}
		
		
		// Yielding each MoveTo coroutine waits for it, so the sliders and then the bars move one
		// at a time.
		for(int i=0; i<SkipOrder.Count; i++)
		{
			
			yield return SkipOrder[i].StartCoroutine("MoveTo");
		}
		
		
		for(int i=0; i<SkipBars.Count; i++)
		{
			
			yield return SkipBars[i].StartCoroutine("MoveTo");
		}
		
		
		yield return new WaitForSeconds(2.5f);
		
		
		
		isRegistered = false;
		
		
		
		CompletedBool.Value = true;
		
		
		Debug.Log("### End Minigame ( "+MinigameName+", "+DifficultyManager.GetDifficultyString()+") ###");
		// The last argument is false here, marking the game as skipped.
		Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
		
		if(Zoomup.Current != null)
		{
			Zoomup.Current.Close();
		}
		
		if(CompleteClip != null)
		{
			AudioManager.PlaySFX(CompleteClip);
		}
		
		SkippableLockout.Subtract();
		
		
		
	}
	
	
	
	public void Deselcted()
	{
		
		
		// Completed is set only by UpdateLocks, so the outcome depends on which locks were
		// reported before this call.
		if(Completed == true)
		{
			CompletedBool.Value = true;
			
			Debug.Log("### End Minigame ( "+MinigameName+", "+DifficultyManager.GetDifficultyString()+") ###");
			Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
			
			if(Zoomup.Current != null)
			{
				Zoomup.Current.Close();
			}
			
			if(CompleteClip != null)
			{
				AudioManager.PlaySFX(CompleteClip);
			}			
		}
		
		
	}
	
	
	void Update () 
	{
		if(Zoomup.Current != null && !isRegistered && Zoomup.Current.name == CurrentStateInfo().ZoomupName && CurrentStateInfo().enabled == true && CurrentStateInfo().completed == false)
		{
			
			HintStatus.RegisteredHintUser = this;
			
			HintInstruction.ShowText(Instructions);
			
			isRegistered = true;
			
			Debug.Log("### Start Minigame ( "+MinigameName+", "+DifficultyManager.GetDifficultyString()+") ###");
			Veltalia.HogAnalytics.startMinigame(MinigameName, DifficultyManager.GetDifficultyString());
			
			
		}
		
		else if (isRegistered == true)
		{
			
			if(Zoomup.Current == null || Zoomup.Current.name != CurrentStateInfo().ZoomupName || CurrentStateInfo().enabled == false || CurrentStateInfo().completed == true)
			{
				isRegistered = false;
				HintStatus.RegisteredHintUser = null;
			}
			
		}
		
	}
	
	/// <summary>
	/// Lock ids 1 to 3 map to Locked1..3 and other ids change nothing. Completed is true only while
	/// all three locks are false, and after a skip no change is accepted.
	/// </summary>
	public void UpdateLocks(int Lock, bool Value)
	{
		
		if(SkipGame)
		{
			return;	
		}
		
		
		Debug.Log("Locks " + Lock + " " + Value);
		
		switch (Lock)
		{
		case 1:
			
			Locked1 = Value;
			
			break;
			
		case 2:
			
			Locked2 = Value;
			
			break;
			
		case 3:
			
			Locked3 = Value;
			
			break;
			
		}
		
		
		if(Locked1 == false && Locked2 == false && Locked3 == false)
		{
			
			Completed = true;
			
		}
		else
		{
			Completed = false;
		}
		
		
	}
	
	
}

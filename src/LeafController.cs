/*
 * Runs a ring puzzle of leaves where clicking one toggles it and its two neighbours, solved when
 * every StateBool is true. ToggleState forwards a click to UpdateStates, which sends Insert or
 * Remove to three leaves and sets ClickLock; each leaf calls UpdateFinishedCount when its move
 * ends, and the third call unlocks clicks and checks for completion. Update registers as hint user
 * while this state's zoom-up is open and sets the starting layout, and a hint request runs Skip,
 * which rearranges the board and replays SkipList clicks.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class LeafController : MonoBehaviour, IMetaStateControlled, IHintUser {	
	
	private const string MinigameName = "Leaf";
	
	private bool isRegistered = false;
	
	protected MetaState m_controller;
	private bool m_setCurrentState;
	
	public TaggedText Instructions;
	
	public StateBool CompleteBool;
	/// <summary>
	/// Leaves and StateBools are parallel, indexed by ID - 1; UpdateStates treats them as a ring of
	/// 16 with index 15 next to index 0.
	/// </summary>
	public List<Transform> Leaves;
	public List<StateBool> StateBools;
	
	public StateBool ItemUsed;
	
	/// <summary>
	/// Finished moves since the last click; three complete a normal click.
	/// </summary>
	private int UpdateCount = 0;
	
	/// <summary>
	/// Held for a whole three-leaf move; while set, UpdateStates returns at once and ToggleState
	/// drops clicks.
	/// </summary>
	private bool ClickLock = false;
	/// <summary>
	/// Set once either start-layout path in Update has run, so neither runs again.
	/// </summary>
	private bool StartGamePositions = false;
	private bool SkipGame = false;
	
	public ActionQueue m_completeAQ;
	
	public HintMode GetHintMode()
	{
		return HintMode.SKIP;
	}

	public HintUsageMode OnHintRequest()
	{
		StartCoroutine("Skip");
		return HintUsageMode.CONSUME;
	}
	
	public List<ToggleState> SkipList;
		
	public AudioClip CompleteClip;
	
	public AudioClip ClickClip;
	
	// Array specifying MinigameInfo for each MetaState
	public MinigameInfo[] m_stateInfo = new MinigameInfo[0];
	
	public MetaState Controller
	{
		get
		{
			if((Application.isEditor && !Application.isPlaying) || !m_controller)
				m_controller = MetaState.FindController(transform);
			return m_controller;
			
		}
		set
		{
			m_controller = value;
		}
	}
	
	public void SyncToMetaState(){}
	
	public MinigameInfo CurrentStateInfo()
	{
		return m_stateInfo[Controller.State];
	}
	
	public void OnMetaStateChange()
	{
		if(Controller == null)
		{
			Debug.LogWarning(name + " cannot handle callback without MetaState component");
			return;
		}
		
		if(Controller.State >= m_stateInfo.Length)
		{
			Debug.LogWarning(name + " lacks info for state " + Controller.State + ", is it synced?");
			return;
		}
		
		// Indexes 3, 7, 11 and 15 are set whenever the state is live and unfinished.
		if(CurrentStateInfo().enabled && !CurrentStateInfo().completed) {
			StateBools[3].Value =true;
			StateBools[7].Value = true;
			StateBools[11].Value = true;
			StateBools[15].Value = true;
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
		
		isRegistered = false;
		HintStatus.RegisteredHintUser = null;
		SkipGame = true;
		
		// Brings the board to one layout before the replayed clicks: every set leaf except indexes
		// 7 and 15 is removed, and those two are inserted if unset; yield return 5 waits one frame
		// between messages.
		for(int i = 0; i < Leaves.Count; i++)
		{
			if(i != 7 && i != 15)
			{
				if(StateBools[i].Value)
				{
					Leaves[i].SendMessage("Remove", SendMessageOptions.DontRequireReceiver);
					yield return 5;
				}
			}
			else if(StateBools[i].Value == false)
			{
				Leaves[i].SendMessage("Insert", SendMessageOptions.DontRequireReceiver);
                  yield return 5;
			}
		}
		
		yield return new WaitForSeconds(1f);
		
		// Each click goes through ToggleState.OnInputUp, so it is dropped if its RequiredBool is
		// false or ClickLock is still set; after a second the loop also waits for the lock to
		// clear.
		for(int i = 0; i < SkipList.Count; i++)
		{
			
			SkipList[i].OnInputUp();
			yield return new WaitForSeconds(1f);
			while(ClickLock)
			{
				yield return 1;		
			}
		}
		
		if(CompleteClip != null)
			AudioManager.PlaySFX(CompleteClip);
		
		yield return new WaitForSeconds(2.5f);
		
		CompleteBool.Value = true;
		
		StartCoroutine(_CompleteAQ());
		Debug.Log("### End Minigame ( Leaf, " + DifficultyManager.GetDifficultyString() + ") ###");
		// SkipGame is true here, so endMinigame receives false.
		Veltalia.HogAnalytics.endMinigame(MinigameName,
			DifficultyManager.GetDifficultyString(), !SkipGame);
		
		SkippableLockout.Subtract();
	}
	
	public void UpdateStates(int ID)
	{
		if(ClickLock)
			return;
		
		// Starts the count of arrivals that UpdateFinishedCount checks; ID is 1-based, from 1 to
		// 16.
		UpdateCount = 0;
		ClickLock = true;
		
		//Which Board State are we on? Insert(false) or Remove(true)
		if(StateBools[ID-1].Value)
		{
			Leaves[ID-1].SendMessage("Remove", SendMessageOptions.DontRequireReceiver);
		}
		else {
			Leaves[ID-1].SendMessage("Insert", SendMessageOptions.DontRequireReceiver);
		}
		
		//Plays the Click sound
		if(ClickClip != null)
		    AudioManager.PlaySFX(ClickClip);
		
		//Do the corners first because they have a different position order
		if((ID == 1 || ID == 16))
		{
			// The ring wraps: ID 1 also toggles indexes 1 and 15, and ID 16 toggles 15, 14 and 0.
			if(ID == 1)
			{
				if(StateBools[ID].Value)
				{
					Leaves[ID].SendMessage("Remove", SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					Leaves[ID].SendMessage("Insert", SendMessageOptions.DontRequireReceiver);
				}
				if(StateBools[15].Value)
				{
					Leaves[15].SendMessage("Remove", SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					Leaves[15].SendMessage("Insert", SendMessageOptions.DontRequireReceiver);
				}
			}
			else
			{
				if(StateBools[ID-2].Value)
				{
					Leaves[ID-2].SendMessage("Remove", SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					Leaves[ID-2].SendMessage("Insert", SendMessageOptions.DontRequireReceiver);
				}
				if(StateBools[0].Value)
				{
					Leaves[0].SendMessage("Remove", SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					Leaves[0].SendMessage("Insert", SendMessageOptions.DontRequireReceiver);
				}
			}
		}  
		else 
		{
			// Any other ID toggles its neighbours ID-2 and ID, e.g. ID 5 toggles indexes 4, 3 and
			// 5.
			if(StateBools[ID-2].Value)
			{
				Leaves[ID-2].SendMessage("Remove", SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				Leaves[ID-2].SendMessage("Insert", SendMessageOptions.DontRequireReceiver);
			}
			if(StateBools[ID].Value)
			{
				Leaves[ID].SendMessage("Remove", SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				Leaves[ID].SendMessage("Insert", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	void Update()
	{
		if(Zoomup.Current != null && !isRegistered && !SkipGame && Zoomup.Current.name == CurrentStateInfo().ZoomupName
			&& CurrentStateInfo().enabled && !CurrentStateInfo().completed) {
            CurrentStateInfo().enabled = true;
			HintStatus.RegisteredHintUser = this;
			HintInstruction.ShowText(Instructions);
			isRegistered = true;
			// On the first registration without an earlier start layout, indexes 3 and 11 are sent
			// Remove.
			if(!StartGamePositions)
			{
				Leaves[3].SendMessage("Remove", SendMessageOptions.DontRequireReceiver);
				Leaves[11].SendMessage("Remove", SendMessageOptions.DontRequireReceiver);
			}
			StartGamePositions = true;
			Debug.Log("### Start Minigame ( Leaf, " + DifficultyManager.GetDifficultyString() + ") ###");
			Veltalia.HogAnalytics.startMinigame(MinigameName, DifficultyManager.GetDifficultyString());
		}
		else
		{
			if(isRegistered)
			{
				if(Zoomup.Current == null || Zoomup.Current.name != CurrentStateInfo().ZoomupName
						|| !CurrentStateInfo().enabled || CurrentStateInfo().completed)
				{
					isRegistered = false;
					HintStatus.RegisteredHintUser = null;
					// Returning here skips the ItemUsed check for this frame.
					return;
				}
			}
			// Indexes 3 and 11 are placed below their removed spots and 7 and 15 below their
			// inserted spots; MoveStart only sets a position and starts no move.
			if(ItemUsed.Value && !StartGamePositions)
			{
				StartGamePositions = true;
				Leaves[3].SendMessage("MoveStart", true, SendMessageOptions.DontRequireReceiver);
				Leaves[7].SendMessage("MoveStart", false, SendMessageOptions.DontRequireReceiver);
				Leaves[11].SendMessage("MoveStart", true, SendMessageOptions.DontRequireReceiver);
				Leaves[15].SendMessage("MoveStart", false, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	public bool IsLocked()	{return ClickLock;}
	
	public void UpdateFinishedCount()
	{
		// During a skip each finished move clears the lock at once, so replayed clicks need not
		// wait for all three leaves.
		if(SkipGame)
		{
			ClickLock = false;
			return;
		}
		
		UpdateCount++;
		if(UpdateCount == 3)
		{
			ClickLock = false;
			
			UpdateCount = 0;
			
			// The loop returns at the first false flag, so reaching AllSame means every StateBool
			// is true.
			bool AllSame = true;
			for(int i = 0; i < StateBools.Count; i++)
			{
				if(!StateBools[i].Value)
				{
					AllSame = false;
					return;
				}
			}
			if(AllSame)
			{
				CompleteBool.Value = true;
				if(CompleteClip!=null)
					AudioManager.PlaySFX(CompleteClip);
				StartCoroutine(_CompleteAQ());
				Debug.Log("### End Minigame ( Leaf, " + DifficultyManager.GetDifficultyString() + ") ###");
				Veltalia.HogAnalytics.endMinigame(MinigameName,
					DifficultyManager.GetDifficultyString(), !SkipGame);
			}
			
		}
	}
	
	/// <summary>
	/// Waits while ProfileLock.Locked, then starts the queue if one is assigned.
	/// </summary>
	private IEnumerator _CompleteAQ()
	{
		while(ProfileLock.Locked) yield return null;
		if(m_completeAQ != null) m_completeAQ.StartActionQueue();
	}
}

/*
 * Runs a five-piece stacking puzzle on three poles, kept in poleData as one list per pole with the
 * last entry as the top piece. A piece may go onto a pole only when its Size is at least every
 * Size already there, so Size grows from bottom to top. Player drops arrive through UpdateStates.
 * A hint request runs Skip instead, which resets the stacks and replays legal moves through
 * MovePole. Both paths set FluteStateBools[Size-1] true when that piece lands on pole 2 and false
 * elsewhere, and the puzzle is solved once all five are true.
 */
using UnityEngine;
using Veltalia;
using System.Collections;
using System.Collections.Generic;
public class FluteController : MonoBehaviour,IMetaStateControlled,IHintUser {
	
	/// <summary>
	/// One pole's state: PoleNumber is 1-based, TopSize is the Size of its top piece or 0 when the
	/// pole is empty, and FlutePieces runs from bottom to top.
	/// </summary>
	public struct PoleData{
		public int PoleNumber;
		public int TopSize;
		public List<FlutePiece> FlutePieces;
	}
	private const string MinigameName = "Flute"; 

	private bool isRegistered; 
	protected MetaState m_controller;
	private bool m_setCurrentState;
	
	public TaggedText Instructions;
	public PoleData[] poleData;
	/// <summary>
	/// Indexed by Size-1 and read at indices 0 to 4, so it needs at least five entries; entry k is
	/// true while the piece of Size k+1 was last placed on pole 2.
	/// </summary>
	public StateBool[] FluteStateBools;
	public StateBool Complete;
	public GameObject[] FlutePieces;
	
	private FlutePiece[] Disks;
	
	/// <summary>
	/// Set once Skip starts and never cleared here; it stops a second Skip, hint re-registration in
	/// Update and the player completion check in UpdateStates.
	/// </summary>
	private bool SkipGame;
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
		// Indexes by the MetaState's current state with no bounds check, so a state at or past
		// m_stateInfo.Length throws; OnMetaStateChange only logs that case.
		return m_stateInfo[Controller.State];
	}
	
	public MinigameInfo[] m_stateInfo = new MinigameInfo[0];
	/// <summary>
	/// Added to every computed piece height; with the default 50, the pole 1 slots sit at -15, 0,
	/// 15, 30 and 45.
	/// </summary>
	public Vector2 MGOffset = new Vector2(0f, 50f);
	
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
	
	
	/// <summary>
	/// Solves the puzzle automatically. SkippableLockout.Add here is balanced by Subtract only
	/// after all five pieces reach pole 2, and the hint registration is dropped first so Update
	/// does not restore it.
	/// </summary>
	private IEnumerator Skip()
	{
		if(SkipGame)
			yield break;
		
		SkippableLockout.Add();
		isRegistered = false;
		HintStatus.RegisteredHintUser = null;
		
		SkipGame = true;
		
		yield return StartCoroutine("Reset");
		
		
		
		bool FluteCompleted = false;
		int CycleCount = 0;
		
		// Cycles through the pole pairs 1-2, 1-3 and 2-3, making the one legal move within each
		// pair. CanMove refuses TopSize 0, so an empty pole is never the source. First step: pole
		// 2 is empty, so CanMove(1, 0) fails and the top of pole 1 (TopSize 5) moves onto pole 2.
		while(!FluteCompleted)
		{
			if(CycleCount == 0)
			{
				if(CanMove(poleData[0].PoleNumber, poleData[1].TopSize))
				{
					yield return StartCoroutine(	MovePole(	poleData[1].TopSize , poleData[0].PoleNumber, 
									      			poleData[1].PoleNumber, 	poleData[1].FlutePieces[poleData[1].FlutePieces.Count - 1].gameObject));
				}
				else if(CanMove(poleData[1].PoleNumber, poleData[0].TopSize))
				{
					yield return StartCoroutine(	MovePole(	poleData[0].TopSize , poleData[1].PoleNumber, 
									      			poleData[0].PoleNumber, 	poleData[0].FlutePieces[poleData[0].FlutePieces.Count - 1].gameObject));
				}
				
				CycleCount++;
			}
			else if(CycleCount == 1)
			{
				if(CanMove(poleData[0].PoleNumber, poleData[2].TopSize))
				{
					yield return StartCoroutine(	MovePole(	poleData[2].TopSize , poleData[0].PoleNumber, 
									      			poleData[2].PoleNumber, 	poleData[2].FlutePieces[poleData[2].FlutePieces.Count - 1].gameObject));
				}
				else if(CanMove(poleData[2].PoleNumber, poleData[0].TopSize))
				{
					yield return StartCoroutine(	MovePole(	poleData[0].TopSize , poleData[2].PoleNumber, 
									      			poleData[0].PoleNumber, 	poleData[0].FlutePieces[poleData[0].FlutePieces.Count - 1].gameObject));
				}
				
				CycleCount++;
			}
			else if(CycleCount == 2)
			{
				if(CanMove(poleData[1].PoleNumber, poleData[2].TopSize))
				{
					yield return StartCoroutine(	MovePole(	poleData[2].TopSize , poleData[1].PoleNumber, 
									      			poleData[2].PoleNumber, 	poleData[2].FlutePieces[poleData[2].FlutePieces.Count - 1].gameObject));
				}
				else if(CanMove(poleData[2].PoleNumber, poleData[1].TopSize))
				{
					yield return StartCoroutine(	MovePole(	poleData[1].TopSize , poleData[2].PoleNumber, 
									      			poleData[1].PoleNumber, 	poleData[1].FlutePieces[poleData[1].FlutePieces.Count - 1].gameObject));
				}
				CycleCount = 0;
			}
			// After each move, the loop ends only if all five FluteStateBools are true, meaning
			// every piece was last moved onto pole 2.
			yield return new WaitForSeconds(0.25f);
			FluteCompleted = true;
			
			int i = 0;
			while( i < 5 )
			{
				if(!FluteStateBools[i].Value)
				{ FluteCompleted = false; break; }
				i++;
				
			}
		
		}
		
		if(CompleteClip != null)
		AudioManager.PlaySFX(CompleteClip);
		
		SkippableLockout.Subtract();		
		Complete.Value = true;
		
		Debug.Log("### End Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###");
		HogAnalytics.endMinigame( MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame );
		
	}
	
	
	/// <summary>
	/// Puts all five pieces back on pole 1, clears their completion bools and snaps them to their
	/// stacked heights, then waits 1 second before the solver starts moving them.
	/// </summary>
	private IEnumerator Reset()
	{
		poleData[0].PoleNumber = 1;
		poleData[1].PoleNumber = 2;
		poleData[2].PoleNumber = 3;
		
		poleData[0].TopSize = 1;
		poleData[1].TopSize = 6;
		poleData[2].TopSize = 6;
		
		poleData[0].TopSize = 5;
		poleData[1].TopSize = 0;
		poleData[2].TopSize = 0;
		
		poleData[0].FlutePieces.Clear();
		poleData[1].FlutePieces.Clear();
		poleData[2].FlutePieces.Clear();
		
		int x = -30;
		float y = 0f;
		
		int i = 0;
		while(i < 5)
		{
			poleData[0].FlutePieces.Add(transform.Find("Flute_" + (i+1)).GetComponent<FlutePiece>());
			FluteStateBools[i].Value = false;
			switch(i)
			{
				case 0:
					y = -65 + MGOffset.y;
					break;
				case 1:
					y = -50 + MGOffset.y;
					break;
				case 2:
					y = -35 + MGOffset.y;
					break;
				case 3:
					y = -20 + MGOffset.y;
					break;
				case 4:
					y = -5 + MGOffset.y;
					break;
				case 5:
					y = -5 + MGOffset.y;
					break;
			}
			poleData[0].FlutePieces[i].transform.position = new Vector3( x, y, poleData[0].FlutePieces[i].transform.position.z);
			i++;	
		}
		yield return new WaitForSeconds(1f);
	}
	
	
	/// <summary>
	/// Animates the top piece from OldPole to TargetPole (both 1-based), then moves the old pole's
	/// last list entry, not the flutePiece argument, and updates TopSize and that Size's state
	/// bool.
	/// </summary>
	private IEnumerator MovePole(int Size, int TargetPole, int OldPole, GameObject flutePiece)
	{
		
		TargetPole--;
		OldPole--;
		
		int x = 0;
		float y = 0f;
		
		float Speed = 25;
		float time = 0;
		
		// The slot comes from how many pieces the target already holds, and each pole index lowers
		// it by 10. Example: one piece already on pole 3 gives y = -50 - 20 + MGOffset.y, which is
		// -20 with the default offset.
		int SwitchValue = poleData[TargetPole].FlutePieces.Count;
		if(Size > 5)
		{
			SwitchValue--;
		}
		switch(SwitchValue)
		{
			case 0:
				y = -65 + (TargetPole)*(-10) + MGOffset.y;
				break;
			case 1:
				y = -50 + (TargetPole)*(-10) + MGOffset.y;
				break;
			case 2:
				y = -35 + (TargetPole)*(-10) + MGOffset.y;
				break;
			case 3:
				y = -20 + (TargetPole)*(-10) + MGOffset.y;
				break;
			case 4:
				y = -5 + (TargetPole)*(-10) + MGOffset.y;
				break;
			case 5:
				y = -5 + (TargetPole)*(-10) + MGOffset.y;
				break;
		}
		
		switch(TargetPole)
		{
			case 0:
				x = -30;
				break;
			case 1:
				x = 90;
				break;
			case 2:
				x = 220;
				break;
		}
		
		// Lerps from the current position each frame with factor time/0.1, which reaches 1 after
		// 0.1 s, so the piece ends exactly on its slot.
		while(time < 0.1f)
		{
			time += Time.deltaTime;
			flutePiece.transform.position = Vector3.Lerp(flutePiece.transform.position, new Vector3(x, y, flutePiece.transform.position.z), time/0.1f);
			yield return 1;
			
		}
		
		
		poleData[TargetPole].FlutePieces.Add(poleData[OldPole].FlutePieces[poleData[OldPole].FlutePieces.Count - 1]);
		poleData[OldPole].FlutePieces.RemoveAt(poleData[OldPole].FlutePieces.Count - 1);
		poleData[TargetPole].FlutePieces[poleData[TargetPole].FlutePieces.Count - 1].CurrentPole = TargetPole + 1;
		
		if(poleData[OldPole].FlutePieces.Count > 0)
		{
			int LastPosition = poleData[OldPole].FlutePieces.Count - 1;
			poleData[TargetPole].TopSize = Size;
			poleData[OldPole].TopSize = poleData[OldPole].FlutePieces[LastPosition].Size;
		}
		else
		{
			poleData[TargetPole].TopSize = Size;
			poleData[OldPole].TopSize = 0;
		}
		// Pole 2 is the goal: landing there marks this Size done, while landing anywhere else
		// clears it.
		if(poleData[TargetPole].PoleNumber == 2)
		{
			FluteStateBools[Size-1].Value = true;
		}
		else
		{
			FluteStateBools[Size-1].Value = false;
		}
	}
	
	/// <summary>
	/// Rebuilds poleData from scratch, replacing any inspector values, with Flute_1 to Flute_5
	/// added to pole 1 in that order. It neither places the pieces nor clears FluteStateBools;
	/// Reset does both.
	/// </summary>
	void Start () {
		
		collider.enabled = false;
		
		poleData = new PoleData[3];
		
		
		poleData[0].PoleNumber = 1;
		poleData[1].PoleNumber = 2;
		poleData[2].PoleNumber = 3;
		
		poleData[0].TopSize = 1;
		poleData[1].TopSize = 6;
		poleData[2].TopSize = 6;
		
		poleData[0].TopSize = 5;
		poleData[1].TopSize = 0;
		poleData[2].TopSize = 0;
		
		poleData[0].FlutePieces = new List<FlutePiece>();
		poleData[1].FlutePieces = new List<FlutePiece>();
		poleData[2].FlutePieces = new List<FlutePiece>();
		
		for(int i=1;i<6;i++)
		{
			poleData[0].FlutePieces.Add(transform.Find("Flute_" + i).GetComponent<FlutePiece>());
		}
		
		
		
	}
	public void ResetLayer()
	{
		for(int i = 0; i < FlutePieces.Length; i++)
		{
			FlutePieces[i].gameObject.layer = 8;
		}
	}
	/// <summary>
	/// Returns true when Size is at least the largest Size on TargetPole (1-based); Size 0 is
	/// always refused and an empty pole accepts any other Size. FlutePiece passes its own pole,
	/// where equal sizes pass, so only that pole's top piece succeeds. On success every other piece
	/// is moved to layer 9 until ResetLayer.
	/// </summary>
	public bool CanMove(int TargetPole, int Size, GameObject myObject)
	{
		if(Size == 0)
		{
			return false;
		}
		TargetPole = TargetPole - 1;
		
		int Biggest = 0;
		
		for(int i = 0;i < poleData[TargetPole].FlutePieces.Count; i++)
		{
			if(Biggest < poleData[TargetPole].FlutePieces[i].Size)
			{
				Biggest = poleData[TargetPole].FlutePieces[i].Size;
			}
		}
		
		if(Size < Biggest)
		{
			return false;
		}
		
		
	
		for(int i = 0; i < FlutePieces.Length; i++)
		{
			
			if(FlutePieces[i].gameObject != myObject)
			{
				FlutePieces[i].gameObject.layer = 9;
			}
		}
		
		return true;
	}
	public bool CanMove(int TargetPole, int Size)
	{
		if(Size == 0)
		{
			return false;
		}
		TargetPole = TargetPole - 1;
		
		int Biggest = 0;
		
		for(int i = 0;i < poleData[TargetPole].FlutePieces.Count; i++)
		{
			if(Biggest < poleData[TargetPole].FlutePieces[i].Size)
			{
				Biggest = poleData[TargetPole].FlutePieces[i].Size;
			}
		}
		
		if(Size < Biggest)
		{
			return false;
		}

		return true;
	}	
	
	void Update () {
		
		// Registers for hints and logs the start once, when this puzzle's zoom-up opens while the
		// puzzle is enabled and not completed, unless a skip has started; registration is dropped
		// when any of those stops being true.
		if(!SkipGame && Zoomup.Current != null && !isRegistered && Zoomup.Current.name == CurrentStateInfo().ZoomupName && CurrentStateInfo().enabled && !CurrentStateInfo().completed)
		{ 
			HintStatus.RegisteredHintUser = this;
			isRegistered = true; 
			HintInstruction.ShowText(Instructions);
			
			Debug.Log("### Start Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###");
			HogAnalytics.startMinigame( MinigameName, DifficultyManager.GetDifficultyString());
		}
		else if(isRegistered)
		{
			if(Zoomup.Current == null || Zoomup.Current.name !=  CurrentStateInfo().ZoomupName || !CurrentStateInfo().enabled || CurrentStateInfo().completed)
			{ 
				isRegistered = false; 
				HintStatus.RegisteredHintUser = null;
			}
		}
	}
	/// <summary>
	/// Handles a drop from FlutePiece. Size 6 marks a refused drop: the piece snaps back to its
	/// slot on TargetPole and no list changes. Otherwise it does the same bookkeeping as MovePole,
	/// with slightly different x positions, and then checks for completion.
	/// </summary>
	public void UpdateStates(int Size, int TargetPole, int OldPole, GameObject flutePiece)
	{
		
		TargetPole--;
		OldPole--;
		int x = 0;
		float y = 0f;
		
		int SwitchValue = poleData[TargetPole].FlutePieces.Count;
		// On a refused drop the piece is still counted on its own pole, so one is subtracted to
		// find its own slot. Example: the top of five pieces on pole 1 gives 5 - 1 = 4, so y = -5
		// + MGOffset.y.
		if(Size > 5)
		{
			SwitchValue--;
		}
		switch(SwitchValue)
		{
			case 0:
				y = -65 + (TargetPole)*(-10) + MGOffset.y;
				break;
			case 1:
				y = -50 + (TargetPole)*(-10) + MGOffset.y;
				break;
			case 2:
				y = -35 + (TargetPole)*(-10) + MGOffset.y;
				break;
			case 3:
				y = -20 + (TargetPole)*(-10) + MGOffset.y;
				break;
			case 4:
				y = -5 + (TargetPole)*(-10) + MGOffset.y;
				break;
			case 5:
				y = -5 + (TargetPole)*(-10) + MGOffset.y;
				break;
		}
		
		switch(TargetPole)
		{
			case 0:
				x = -35;
				break;
			case 1:
				x = 88;
				break;
			case 2:
				x = 216;
				break;
		}
		
		flutePiece.transform.position = new Vector3(x, y, flutePiece.transform.position.z);
		
		if(Size == 6)
		{
			
		}
		else
		{
			poleData[TargetPole].FlutePieces.Add(poleData[OldPole].FlutePieces[poleData[OldPole].FlutePieces.Count - 1]);
			poleData[OldPole].FlutePieces.RemoveAt(poleData[OldPole].FlutePieces.Count - 1);
			poleData[TargetPole].FlutePieces[poleData[TargetPole].FlutePieces.Count - 1].CurrentPole = TargetPole + 1;
			
			if(poleData[OldPole].FlutePieces.Count > 0)
			{
				int LastPosition = poleData[OldPole].FlutePieces.Count - 1;
				poleData[TargetPole].TopSize = Size;
				poleData[OldPole].TopSize = poleData[OldPole].FlutePieces[LastPosition].Size;
			}
			else
			{
				poleData[TargetPole].TopSize = Size;
				poleData[OldPole].TopSize = 0;
			}
			if(poleData[TargetPole].PoleNumber == 2)
			{
				FluteStateBools[Size-1].Value = true;
			}
			else
			{
				FluteStateBools[Size-1].Value = false;
			}
			
			if(!SkipGame)
			{
				// This local shadows the Complete field, hence this.Complete below. The first
				// false bool returns at once, so the field is set only when all five are true.
				bool Complete = true;
				for(int i = 0; i < 5; i++)
				{
					if(!FluteStateBools[i].Value)
					{
						Complete = false;
						return;
					}
				}
				if(Complete)
				{
					this.Complete.Value = true;
					Debug.Log("### End Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###");
					HogAnalytics.endMinigame( MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame );
				}
			}
		}
		
				
	}
}

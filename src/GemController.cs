/*
 * Runs a four-level gem circle puzzle. GemMouseUp passes a clicked position to UpdateStates,
 * which, once the gem is placed, sets the piece flag and activates the matching object for the
 * current GemLevel and position, then moves GemLevel on; ResetGem rolls the circle back after a
 * mistake. Update marks the gem piece once GemUsed is set and registers with HintStatus while this
 * state's zoom-up is open and unfinished, and a hint request runs Skip to show the solution and
 * fire completion.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// Gem circle puzzle with hint-system skip support; each click advances GemLevel from 1 to 4, a
/// wrong choice on level 3 or 4 starts over, and level 4 position 1 completes the game.
/// </summary>
public class GemController : MonoBehaviour, IMetaStateControlled, IHintUser
{	
	private const string MinigameName = "Gem";
	
	protected MetaState m_controller;
	private bool m_setCurrentState;
	
	public TaggedText Instructions;
		
	private bool SkipGame = false;
	
	/// <summary>
	/// Index 0 is set when a zoom-up registers and indexes 1 to 3 as levels 1 to 3 are played;
	/// ResetGem clears only 1 to 3.
	/// </summary>
	public List<StateBool> CircleLevels = new List<StateBool>();
	/// <summary>
	/// Indexes 0 to 9 are used, and CircleObjects is read with the same index, so the two lists
	/// must stay parallel; piece 0 marks the placed gem and gates UpdateStates.
	/// </summary>
	public List<StateBool> CirclePieces = new List<StateBool>();
	
	public List<GameObject> CircleObjects = new List<GameObject>();
	
	public GameObject GemObject;
	public StateBool GemUsed;		//Did they use the Gem
	public StateBool GiveGem;		//BookShelf
	
	
	public ActionQueue CompleteQueue;
	private bool isRegistered = false;
	public AudioClip Failed;
	
	/// <summary>
	/// 1 to 4 while playing; ResetGem sets 0 so the pending increment gives 1, and after a finished
	/// level 4 later clicks reach no level branch.
	/// </summary>
	protected int GemLevel = 1;
		
	public AudioClip CompleteClip;
	
	// Array specifying MinigameInfo for each MetaState
	public MinigameInfo[] m_stateInfo = new MinigameInfo[0];
	
	
	public HintMode GetHintMode()
	{
		return HintMode.SKIP;
	}

	public HintUsageMode OnHintRequest()
	{
		// Skip returns at once if a skip is already running, but the hint is still consumed.
		StartCoroutine("Skip");
		return HintUsageMode.CONSUME;
	}
	
	public MetaState Controller
	{
		get
		{
			// Outside play mode in the editor the lookup runs on every access; in play it runs
			// only while no controller is cached.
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

		// The first valid callback only sets this flag; later ones have nothing further to do.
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
		// Add and the Subtract at the end bracket the whole skip, including the final 2.5s wait.
		SkippableLockout.Add();
		
		isRegistered = false;
		HintStatus.RegisteredHintUser = null;
		// Set before the pieces appear so UpdateStates ignores clicks and Update does not register
		// again; it also makes the endMinigame flag below false.
		SkipGame = true;
		
		// Pieces 2, 5 and 7 are the ones UpdateStates shows for position 3 on level 1, position 3
		// on level 2 and position 1 on level 3, revealed 0.25s apart.
		CirclePieces[2].Value = true;
		Appearance.CrossfadeTime = 0.25f;
		yield return new WaitForSeconds(0.25f);
		CirclePieces[5].Value = true;
		Appearance.CrossfadeTime = 0.25f;
		yield return new WaitForSeconds(0.25f);
		CirclePieces[7].Value = true;
        Appearance.CrossfadeTime = 0.25f;
		yield return new WaitForSeconds(0.25f);
		
		CompleteQueue.StartActionQueue();
		Debug.Log("### End Minigame ( Gem, " + DifficultyManager.GetDifficultyString() + ") ###");
		Veltalia.HogAnalytics.endMinigame(MinigameName,
			DifficultyManager.GetDifficultyString(), !SkipGame);
		if(CompleteClip != null)
			AudioManager.PlaySFX(CompleteClip);
		
		yield return new WaitForSeconds(2.5f);
		
		SkippableLockout.Subtract();
	}
	
	
	void Update()
	{
		// Writes only once, since the piece flag then stays set.
		if(GemUsed.Value && !CirclePieces[0].Value)
		{
			CirclePieces[0].Value = true;
		}
		
		// Registers as hint user only once per zoom-in, and only while this state's minigame is
		// enabled, not completed and not being skipped.
		if(Zoomup.Current != null && !isRegistered && !SkipGame && Zoomup.Current.name == CurrentStateInfo().ZoomupName
			&& CurrentStateInfo().enabled && !CurrentStateInfo().completed)
		{
			HintStatus.RegisteredHintUser = this;
			isRegistered = true;
			HintInstruction.ShowText(Instructions);
			CircleLevels[0].Value = true;
			Debug.Log("### Start Minigame ( Gem, " + DifficultyManager.GetDifficultyString() + ") ###");
			Veltalia.HogAnalytics.startMinigame(MinigameName, DifficultyManager.GetDifficultyString());
		}
		else if(isRegistered)
		{
			// Leaving the zoom-up, or the state turning disabled or completed, unregisters so a
			// later zoom-in can register again.
			if(Zoomup.Current == null || Zoomup.Current.name != CurrentStateInfo().ZoomupName
				|| !CurrentStateInfo().enabled || CurrentStateInfo().completed)
			{
				isRegistered = false;
				HintStatus.RegisteredHintUser = null;
			}
		}
	}
	

	/// <summary>
	/// Position comes from the clicked object's name. Positions not listed for levels 1 to 3 still
	/// advance GemLevel.
	/// </summary>
	public void UpdateStates(int Position)
	{
		// Clicks count only after the gem is placed (piece 0) and not during a skip.
		if(GemUsed.Value && CirclePieces[0].Value && !SkipGame)
		{
			if(GemLevel == 1)
			{
				switch(Position)
				{
					case 1:
						// Positions 1 and 4 share piece 3, so level 1 has no failing choice.
						CirclePieces[3].Value = true;
						CircleObjects[3].SetActiveRecursively(true);
						break;
					case 2:
						CirclePieces[1].Value = true;
						CircleObjects[1].SetActiveRecursively(true);
						break;
					case 3:
						CirclePieces[2].Value = true;
						CircleObjects[2].SetActiveRecursively(true);
						break;
					case 4:
						CirclePieces[3].Value = true;
						CircleObjects[3].SetActiveRecursively(true);
						break;
				}
				CircleLevels[1].Value = true;
			}
			else if(GemLevel == 2)
			{
				switch(Position)
				{
					case 1:
						// Positions 1, 2 and 5 all show piece 4; level 2 never resets.
						CirclePieces[4].Value = true;
						CircleObjects[4].SetActiveRecursively(true);
						break;
					case 2:
						CirclePieces[4].Value = true;
						CircleObjects[4].SetActiveRecursively(true);
						break;
					case 3:
						CirclePieces[5].Value = true;
						CircleObjects[5].SetActiveRecursively(true);
						break;
					case 4:
						CirclePieces[6].Value = true;
						CircleObjects[6].SetActiveRecursively(true);
						break;
					case 5:
						CirclePieces[4].Value = true;
						CircleObjects[4].SetActiveRecursively(true);
						break;
				}
				CircleLevels[2].Value = true;
			}
			else if(GemLevel == 3)
			{
				switch(Position)
				{
					// Only position 1 (piece 7) leads on to level 4; positions 2 and 3 show piece
					// 8 and positions 4 and 5 show piece 9 before the reset.
					case 1:
						CirclePieces[7].Value = true;
						CircleObjects[7].SetActiveRecursively(true);
						break;
					case 2:
						CirclePieces[8].Value = true;
						CircleObjects[8].SetActiveRecursively(true);
						StartCoroutine("ResetGem");
						break;
					case 3:
						CirclePieces[8].Value = true;
						CircleObjects[8].SetActiveRecursively(true);
						StartCoroutine("ResetGem");
						break;
					case 4:
					case 5:
						CirclePieces[9].Value = true;
						CircleObjects[9].SetActiveRecursively(true);
						StartCoroutine("ResetGem");
						break;
				}
				CircleLevels[3].Value = true;
			}
			else if(GemLevel == 4)
			{
				switch(Position)
				{
					case 1:
						// Completion sets no circle piece; endMinigame gets true because SkipGame
						// is false inside this guard.
						CompleteQueue.StartActionQueue();
		                Debug.Log("### End Minigame ( Gem, " + DifficultyManager.GetDifficultyString() + ") ###");
		                Veltalia.HogAnalytics.endMinigame(MinigameName,
		                    DifficultyManager.GetDifficultyString(), !SkipGame);
						if(CompleteClip != null)
							AudioManager.PlaySFX(CompleteClip);
						break;
					default:
						StartCoroutine("ResetGem");
						break;
				}
			}
			// After a mistake ResetGem has set GemLevel to 0, so this puts the puzzle back on level 1
			// at once while the pieces clear.
			GemLevel++;
		}
		
	}
	
	/// <summary>
	/// Clears the levels from the outermost inward, 0.1s apart. Piece 0 and level 0 are left set,
	/// so the gem stays placed. GemLevel goes to 0 at once, so the click that started the reset
	/// leaves the puzzle on level 1.
	/// </summary>
	private IEnumerator ResetGem()
	{
		GemLevel = 0;
		if(Failed != null)
			AudioManager.PlaySFX(Failed);
		yield return new WaitForSeconds(2.5f);
		CirclePieces[7].Value =false;
		CirclePieces[8].Value =false;
		CirclePieces[9].Value =false;
		CircleLevels[3].Value = false;
		yield return new WaitForSeconds(0.1f);
		CirclePieces[4].Value =false;
		CirclePieces[5].Value =false;
		CirclePieces[6].Value =false;
		CircleLevels[2].Value = false;
		yield return new WaitForSeconds(0.1f);
		CirclePieces[1].Value =false;
		CirclePieces[2].Value =false;
		CirclePieces[3].Value =false;
		CircleLevels[1].Value = false;
		yield return new WaitForSeconds(0.1f);
		GemLevel = 1;
	}
	
	void Start()
	{
		// Every level and piece flag starts false; CircleObjects activations are left as they are.
		for(int i = 0; i < CircleLevels.Count; i++)
		{
			CircleLevels[i].Value = false;
		}
		
		for(int i = 0; i < CirclePieces.Count; i++)
		{
			CirclePieces[i].Value = false;
		}
	}
	
}

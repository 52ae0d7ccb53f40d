/*
 * Runs a tile-swap puzzle. Through SetDial the player picks a tile, which rises, and then a
 * different tile. That starts SwapTiles, which slides the two into each other's places, exchanges
 * their Tiles slots and positions, lowers them and runs CheckTiles. CheckTiles sets Complete once
 * the slot names read Rook, Queen, King, Knight, Pawn. A hint request runs Skip, which plays the
 * same swaps through each tile's Swap message. Update enables tile glow and registers as the hint
 * user while the current state's zoom-up is open, enabled and not completed. GlowLock and
 * Translating drop picks while animations run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DialThroneController : MonoBehaviour, IMetaStateControlled, IHintUser
{
	private const string MinigameName = "Dial Throne";
	private bool isRegistered = false;
	
	#region MetaState
	
	protected MetaState m_controller = null;

	private bool m_setCurrentState = false;
	
	/// <summary>
	/// Indexed by Controller.State; OnMetaStateChange checks that state against the array length.
	/// </summary>
	public MinigameInfo[] m_stateInfo = new MinigameInfo[0];
	#endregion

	public TaggedText Instructions;
	public List<Transform> Tiles;
	
	public StateBool Complete;
	public StateBool ItemUsed;
	
	/// <summary>
	/// The first and second picked tiles; null means no pick in that slot.
	/// </summary>
	private Transform Dial1 = null;
	private Transform Dial2 = null;
	
	private bool Translating;
	
	private int Dial1Position = 0;
	private int Dial2Position = 0;
	
	private bool GlowLock;
	/// <summary>
	/// Set once a skip starts. From then on, SetDial picks without GlowLock and CheckTiles leaves
	/// completion to Skip.
	/// </summary>
	private bool SkipGame = false;

	public AudioClip CompleteClip;
	public AudioClip SwapClip;
	
	public HintMode GetHintMode()
	{
		return HintMode.SKIP;
	}
	
	public HintUsageMode OnHintRequest()
	{
		// Clears the hint registration and starts the scripted solve; the hint is always consumed.
		HintStatus.RegisteredHintUser = null;
		
		StartCoroutine("Skip");
		
		return HintUsageMode.CONSUME;
	}
	
	
	
	public MetaState Controller
		{
			get
			{
				// Unity's bool conversion makes !m_controller true for a missing or destroyed
				// component, so the lookup reruns then and on every editor read outside play mode.
				if((Application.isEditor && !Application.isPlaying) || !m_controller)
				{
					m_controller = MetaState.FindController(transform);
				}
				return m_controller;
			}
			set
			{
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
		
		if(!m_setCurrentState)
		{
			m_setCurrentState = true;
		}
	}
	
	IEnumerator Skip()
	{
		if(SkipGame)
		{
			yield break;
		}
		
		SkippableLockout.Add();
		HintStatus.RegisteredHintUser = null;
		
		// Lock blocks each tile's clicks but not its Swap message, which Skip uses below.
		for(int i = 0; i < Tiles.Count; i++) { Tiles[i].SendMessage("Lock", SendMessageOptions.DontRequireReceiver); }
		
		// A lone raised dial is lowered and cleared first, once its rise has ended, so the scripted
		// swaps start from an empty selection.
		while(GlowLock) { yield return 1; }
		if(Dial1 != null && Dial2 == null && !Translating) { Dial1.GetChild(0).animation.Play("Lower"); yield return new WaitForSeconds(Dial1.GetChild(0).animation.GetClip("Lower").length); Dial1 = null; }
		while(Translating) { yield return 1; }
		
		SkipGame = true;
		
		// For each of the first four slots holding the wrong tile, Skip sends Swap to it and then
		// to the tile with the wanted name, one second apart. Each acts as a pick, and the second
		// pick starts SwapTiles. With [Queen, Rook, King, Knight, Pawn], slot 0 swaps Queen and
		// Rook and the rest already match. The Pawn slot is right once the other four are.
		for(int i = 0; i < Tiles.Count; i++) 
		{
			// Correct tiles
			switch(i)
			{
			case 0:
				if(Tiles[i].name != "Rook")
				{
					Tiles[i].SendMessage("Swap", SendMessageOptions.DontRequireReceiver);
					yield return new WaitForSeconds(1);
					for(int j = 0; j < Tiles.Count; j++)
					{
						if(Tiles[j].name == "Rook")
						{
							Tiles[j].SendMessage("Swap", SendMessageOptions.DontRequireReceiver);
							yield return new WaitForSeconds(1);
						}
					}
				}
				break;
			case 1:
				if(Tiles[i].name != "Queen")
				{
					Tiles[i].SendMessage("Swap", SendMessageOptions.DontRequireReceiver);
					yield return new WaitForSeconds(1);
					for(int j = 0; j < Tiles.Count; j++)
					{
						if(Tiles[j].name == "Queen")
						{
							Tiles[j].SendMessage("Swap", SendMessageOptions.DontRequireReceiver);
							yield return new WaitForSeconds(1);
						}
					}
				}
				break;
			case 2:
				if(Tiles[i].name != "King")
				{
					Tiles[i].SendMessage("Swap", SendMessageOptions.DontRequireReceiver);
					yield return new WaitForSeconds(1);
					for(int j = 0; j < Tiles.Count; j++)
					{
						if(Tiles[j].name == "King")
						{
							Tiles[j].SendMessage("Swap", SendMessageOptions.DontRequireReceiver);
							yield return new WaitForSeconds(1);
						}
					}
				}
				break;
			case 3:
				if(Tiles[i].name != "Knight")
				{
					Tiles[i].SendMessage("Swap", SendMessageOptions.DontRequireReceiver);
					yield return new WaitForSeconds(1);
					for(int j = 0; j < Tiles.Count; j++)
					{
						if(Tiles[j].name == "Knight")
						{
							Tiles[j].SendMessage("Swap", SendMessageOptions.DontRequireReceiver);
							yield return new WaitForSeconds(1);
						}
					}
				}
				break;
			}
			// CheckTiles clears Dial1 at the end of each swap, so this waits for the swap to
			// finish before the next slot.
			if(Dial1 != null)
			{
				while(Dial1 != null) { yield return 0; }
			}	
		}
		
		// Complete Puzzle
		yield return new WaitForSeconds(2.5f);
		// endMinigame receives false here because SkipGame is already true.
		Complete.Value = true;
		Debug.Log("### End Minigame ( Dial Throne, "+DifficultyManager.GetDifficultyString()+") ###");
		Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
		if(CompleteClip != null) { AudioManager.PlaySFX(CompleteClip); }
		
		// Balances the Add made before the scripted swaps.
		SkippableLockout.Subtract();
	}
	
	public void SetDial(Transform Dial, int Position)
	{
		if(Complete.Value) { return; }
		if(!ItemUsed.Value) { return; }
		
		// GlowLock drops clicks while a rise or lower is still animating, Translating while a swap runs.
		if(GlowLock || Translating) { return; }
			
		// Scripted picks set no GlowLock, so Swap messages one second apart are never dropped.
		if(SkipGame == true)
		{
			if(Dial1 == null)
			{
				Dial1 = Dial;
				Dial1Position = Position;
				StartCoroutine("GlowOut", 1);
			}
			
			else if(Dial == Dial1)
			{
				StopCoroutine("GlowOut");
				Dial1.GetChild(0).animation.Play("Lower");
				StartCoroutine("GlowIn", 1);
				Dial1 = null;
				Dial1Position = 0;
			}
			
			else if(Dial2 == null && Dial != Dial1)
			{
				Dial2 = Dial;
				Dial2Position = Position;
				StartCoroutine("GlowOut", 2);
			}
			return;
		}
		
		else
		if(Dial1 == null)
		{
			Dial1 = Dial;
			Dial1Position = Position;
			GlowLock = true;
			StartCoroutine("GlowOut", 1);
		}
		
		else
		if(Dial == Dial1)
		{
			GlowLock = true;
			// Picking the raised tile again cancels its pending rise, lowers it and frees GlowLock
			// after 0.25 s.
			StopCoroutine("GlowOut");
			Dial1.GetChild(0).animation.Play("Lower");
			StartCoroutine("GlowIn", 1);
			Dial1 = null;
			Dial1Position = 0;
		}
		
		else
		if(Dial2 == null && Dial != Dial1)
		{
			GlowLock = true;
			Dial2 = Dial;
			Dial2Position = Position;
			StartCoroutine("GlowOut", 2);
		}
	}
	
	IEnumerator GlowIn(int position)
	{
		yield return new WaitForSeconds(0.25f);
		GlowLock = false;
	}
	
	/// <summary>
	/// position picks the tile: 1 for Dial1, 2 for Dial2. It waits 0.25 s, raises the tile and
	/// starts SwapTiles once both picks are set. GlowLock is freed 0.25 s later.
	/// </summary>
	IEnumerator GlowOut(int position)
	{
		Transform Dial = Dial1;
		
		if(position == 1) { Dial = Dial1; position = Dial1Position; }
		else if(position == 2) { Dial = Dial2; position = Dial2Position; }
		
		position--;
		
		yield return new WaitForSeconds(0.25f);
		
		Dial.GetChild(0).animation.Play("Rise");
		
		if(Dial1 != null && Dial2 != null)
		{
			StartCoroutine("SwapTiles");
		}
		
		yield return new WaitForSeconds(0.25f);
		
		GlowLock = false;
	}
	
	void OnInputUp()
	{
		// Releasing input on this object with only one pick clears that pick and frees GlowLock
		// after 0.25 s.
		if(Dial2 == null && Dial1 != null)
		{
			StartCoroutine("GlowIn", 1);
			Dial1 = null;
		}
	}
	
	IEnumerator SwapTiles()
	{
		Translating = true;
		// Both targets are taken before any movement, so each tile heads for where the other
		// started.
		Vector3 TargetPosition1 = Dial2.position;
		Vector3 TargetPosition2 = Dial1.position;
		
		if(SwapClip != null) { AudioManager.PlaySFX(SwapClip); }
		
		float DeltaTime = 0;
		var smooth = 5.0f;
		
		yield return new WaitForSeconds(Dial1.GetChild(0).animation.GetClip("Rise").length);
		
		// Each frame covers a deltaTime*5 share of the remaining gap. At 60 fps that is about 8%,
		// so after 1.2 s roughly 0.2% of the gap is left rather than zero.
		while(DeltaTime < 1.20f)
		{
			DeltaTime += Time.deltaTime;
			
			Dial1.position = Vector3.Lerp(Dial1.transform.position, TargetPosition1, Time.deltaTime * smooth);
			Dial2.position = Vector3.Lerp(Dial2.transform.position, TargetPosition2, Time.deltaTime * smooth);
			
			yield return new WaitForSeconds(0);
		}
		
		// CheckTiles judges slot order, so the two tiles trade entries in Tiles to match their new
		// places.
		for(int i = 0; i < Tiles.Count; i++)
		{
			if(Tiles[i] == Dial1)
			{
				Tiles[i] = Dial2;
			}
			
			else if(Tiles[i] == Dial2)
			{
				Tiles[i] = Dial1;
			}
		}
		
		// The temp keeps Dial1's old position for Dial2 after Dial1 takes Dial2's.
		int dial2newpos = Dial1Position;
		Dial1.SendMessage("SetPosition", Dial2Position);
		Dial2.SendMessage("SetPosition", dial2newpos);
		Dial1.GetChild(0).animation.Play("Lower");
		Dial2.GetChild(0).animation.Play("Lower");
		
		yield return new WaitForSeconds(Dial1.GetChild(0).animation.GetClip("Lower").length);
		
		StartCoroutine("CheckTiles");
	}
	
	IEnumerator CheckTiles()
	{
		// Tiles needs at least five entries for the name checks below.
		if(!ItemUsed.Value) { yield break; }
		
		yield return new WaitForSeconds(0);
		
		bool complete = true;
		
		if(Tiles[0].name != "Rook") { complete = false; }
		if(Tiles[1].name != "Queen") { complete = false; }
		if(Tiles[2].name != "King") { complete = false; }
		if(Tiles[3].name != "Knight") { complete = false; }
		if(Tiles[4].name != "Pawn") { complete = false; }
		
		yield return new WaitForSeconds(0.25f);
		
		// Picks and Translating clear only here, 0.25 s after the check, so input stays blocked
		// for the whole swap. This is also what releases Skip's wait.
		Dial1 = null;
		Dial2 = null;
		
		Translating = false;
		
		if(complete && !SkipGame)
		{
			Complete.Value = true;
			
			if(CompleteClip != null) { AudioManager.PlaySFX(CompleteClip); }

			Debug.Log("### End Minigame ( Dial Throne, "+DifficultyManager.GetDifficultyString()+") ###");
			Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
		}
	}
	
	void Update()
	{
		// Registration happens once when the current state's zoom-up opens while enabled and not
		// completed. The branch below undoes it when any of those conditions stops holding.
		if(Zoomup.Current != null && !isRegistered && Zoomup.Current.name == CurrentStateInfo().ZoomupName && CurrentStateInfo().enabled && !CurrentStateInfo().completed)
		{
			HintStatus.RegisteredHintUser = this;
			HintInstruction.ShowText(Instructions);
			isRegistered = true;
			
			for(int i = 0; i < Tiles.Count; i++)
			{
				Tiles[i].SendMessage("AllowGlow", SendMessageOptions.DontRequireReceiver);
			}
			
			Debug.Log("### Start Minigame ( Dial Throne, "+DifficultyManager.GetDifficultyString()+") ###");
			Veltalia.HogAnalytics.startMinigame(MinigameName, DifficultyManager.GetDifficultyString());
		}
		else if(isRegistered)
		{
			if(Zoomup.Current == null || Zoomup.Current.name != CurrentStateInfo().ZoomupName || !CurrentStateInfo().enabled || CurrentStateInfo().completed)
			{
				isRegistered = false;
				HintStatus.RegisteredHintUser = null;
				
				for(int i = 0; i < Tiles.Count; i++)
				{
					Tiles[i].SendMessage("LockGlow", SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}

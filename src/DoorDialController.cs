/*
 * Runs a tile-swapping puzzle in which slots 0 to 11 must end holding Water, Air, Earth and Fire
 * tiles in groups of three, plus the per-tile component that forwards taps. A tap reaches SetDial
 * through DoorDialInput, and GlowOut raises the chosen tile. Once a second, empty tile is chosen,
 * SwapTiles animates the exchange, swaps the Tiles entries and starts CheckTiles, which lights
 * correct tiles and finishes the game when all twelve match. Dial1, Dial2, GlowLock and
 * Translating are shared by these coroutines and block input until each step ends. A hint request
 * runs Skip instead, which solves the board by sending Swap messages down the same path.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

public class DoorDialController : MonoBehaviour, IMetaStateControlled, IHintUser
{
	private const string MinigameName = "Door Dial";
	
	/// <summary>
	/// Set while this controller is the registered hint user, so Update logs and sends the start
	/// event only once for each opening of the zoom view.
	/// </summary>
	private bool isRegistered = false;

	// MetaState tracking
	protected MetaState m_controller = null;
	/// <summary>
	/// Raised by the first OnMetaStateChange callback that passes both checks.
	/// </summary>
	bool m_setCurrentState = false;

	// Minigame info
	public MinigameInfo[] m_stateInfo = new MinigameInfo[0];
	
	public HintMode GetHintMode() { return HintMode.SKIP; }
	
	/// <summary>
	/// Clears the registration before Skip runs so no further hint comes here, and reports the hint
	/// as consumed.
	/// </summary>
	public HintUsageMode OnHintRequest()
	{
		HintStatus.RegisteredHintUser = null;
		StartCoroutine("Skip");
		return HintUsageMode.CONSUME;
	}
	
	public MetaState Controller
	{
		get
		{
			// In the editor outside play mode the lookup repeats on every read, so the current
			// MetaState parent is always found; in play the result is cached until it is null.
			if((Application.isEditor == true && Application.isPlaying == false) ||
			   m_controller == null)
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
	
	public MinigameInfo CurrentStateInfo()
	{
		// Update calls this every frame while a zoom view is open, so a State past the end of
		// m_stateInfo throws there.
		return m_stateInfo[Controller.State];
	}
	
	public void OnMetaStateChange()
	{
		if(Controller == null)
		{
			Debug.LogWarning(this.name + " cannot handle callback without MetaState component");
			return;
		}
		else if(Controller.State >= m_stateInfo.Length)
		{
			Debug.LogWarning(this.name + " lacks info for state " + Controller.State + ", is it synced?");
			return;
		}
		
		if(m_setCurrentState == false)
		{
			m_setCurrentState = true;
		}
	}
	
	/// <summary>
	/// Solves the board one slot at a time. For each of slots 0 to 11 that lacks its element, an
	/// Empty slot is filled from a matching tile further on. A wrong tile is first swapped out to
	/// an Empty tile from index 12 on, and i is stepped back so the same slot is then filled. Each
	/// pair is sent Swap in turn, which calls SetDial and ends in SwapTiles and CheckTiles.
	/// </summary>
	private IEnumerator Skip()
	{
		// A second hint during a skip does nothing.
		if (SkipGame) yield break;
		// Paired with the Subtract at the end of this coroutine.
		SkippableLockout.Add();
		
		HintStatus.RegisteredHintUser = null;
		
		// With SkipGame set, isInputLocked reports true, so player taps stop. SetDial also takes
		// its skip branch, which ignores tile names and never sets GlowLock, so the second Swap
		// sent 0.25 seconds after the first is accepted.
		SkipGame = true;
		
		for (int i = 0; i < Tiles.Count; i++)
		{
			// Waits one frame at a time until the previous swap's CheckTiles clears Translating.
			while (Translating)
			{
				yield return 5;
			}
			switch (i)
			{
				case 0:
				case 1:
				case 2: // Water
					if (Tiles[i].name == "Water") { continue; }
					// Set here, before SwapTiles sets it itself, so the wait at the top of the
					// next pass also holds in the frames before the swap begins.
					Translating = true;
					if (Tiles[i].name == "Empty")
					{ // currently checking an empty piece so it must get a non empty piece and swap it with it
						// The search starts at the next group (slot 3), since Water slots up to i
						// are settled. For example, slot 1 Empty with Water at slot 7 sends Swap
						// to 7 and then to 1, making tile 7 Dial1 and the Empty tile Dial2.
						for (int j = 3; j < Tiles.Count; j++)
						{
							if (Tiles[j].name == "Water")
							{
								Tiles[j].SendMessage("Swap", SendMessageOptions.DontRequireReceiver);
								yield return new WaitForSeconds(0.25f);
								Tiles[i].SendMessage("Swap", SendMessageOptions.DontRequireReceiver);
								yield return 5;
								break;
							}
						}
					}
					else
					{ // checking a non empty piece so it must find an empty piece to swap it with
						// Empty tiles are looked for only from index 12 on. After the swap, i--
						// makes the loop revisit this slot, which now holds the Empty tile and
						// takes the branch above.
						for (int j = 12; j < Tiles.Count; j++)
						{
							if (Tiles[j].name.Equals("Empty"))
							{
								Tiles[i].SendMessage("Swap", SendMessageOptions.DontRequireReceiver);
								yield return new WaitForSeconds(0.25f);
								Tiles[j].SendMessage("Swap", SendMessageOptions.DontRequireReceiver);
								yield return 5;
								i--;
								break;
							}
						}
					}
					break;
				case 3:
				case 4:
				case 5: // Air
					if (Tiles[i].name == "Air") { continue; }
					Translating = true;
					if (Tiles[i].name == "Empty")
					{ // currently checking an empty piece so it must get a non empty piece and swap it with it
						// Same steps as the Water group, searching from slot 6 for Air.
						for (int j = 6; j < Tiles.Count; j++)
						{
							if (Tiles[j].name == "Air")
							{
								Tiles[j].SendMessage("Swap", SendMessageOptions.DontRequireReceiver);
								yield return new WaitForSeconds(0.25f);
								Tiles[i].SendMessage("Swap", SendMessageOptions.DontRequireReceiver);
								yield return 5;
								break;
							}
						}
					}
					else
					{ // checking a non empty piece so it must find an empty piece to swap it with
						for (int j = 12; j < Tiles.Count; j++)
						{
							if (Tiles[j].name == "Empty")
							{
								Tiles[i].SendMessage("Swap", SendMessageOptions.DontRequireReceiver);
								yield return new WaitForSeconds(0.25f);
								Tiles[j].SendMessage("Swap", SendMessageOptions.DontRequireReceiver);
								yield return 5;
								i--;
								break;
							}
						}
					}
					break;
				case 6:
				case 7:
				case 8: // Earth
					if (Tiles[i].name == "Earth") { continue; }
					Translating = true;
					if (Tiles[i].name == "Empty")
					{ // currently checking an empty piece so it must get a non empty piece and swap it with it
						// Same steps, searching from slot 9 for Earth.
						for (int j = 9; j < Tiles.Count; j++)
						{
							if (Tiles[j].name == "Earth")
							{
								Tiles[j].SendMessage("Swap", SendMessageOptions.DontRequireReceiver);
								yield return new WaitForSeconds(0.25f);
								Tiles[i].SendMessage("Swap", SendMessageOptions.DontRequireReceiver);
								yield return 5;
								break;
							}
						}
					}
					else
					{ // checking a non empty piece so it must find an empty piece to swap it with
						for (int j = 12; j < Tiles.Count; j++)
						{
							if (Tiles[j].name == "Empty")
							{
								Tiles[i].SendMessage("Swap", SendMessageOptions.DontRequireReceiver);
								yield return new WaitForSeconds(0.25f);
								Tiles[j].SendMessage("Swap", SendMessageOptions.DontRequireReceiver);
								yield return 5;
								i--;
								break;
							}
						}
					}
					break;
				case 9:
				case 10:
				case 11: // Fire
					if (Tiles[i].name == "Fire") { continue; }
					Translating = true;
					if (Tiles[i].name == "Empty")
					{ // currently checking an empty piece so it must get a non empty piece and swap it with it
						// Same steps, searching from slot 12 for Fire.
						for (int j = 12; j < Tiles.Count; j++)
						{
							if (Tiles[j].name == "Fire")
							{
								Tiles[j].SendMessage("Swap", SendMessageOptions.DontRequireReceiver);
								yield return new WaitForSeconds(0.25f);
								Tiles[i].SendMessage("Swap", SendMessageOptions.DontRequireReceiver);
								yield return 5;
								break;
							}
						}
					}
					else
					{ // checking a non empty piece so it must find an empty piece to swap it with
						for (int j = 12; j < Tiles.Count; j++)
						{
							if (Tiles[j].name == "Empty")
							{
								Tiles[i].SendMessage("Swap", SendMessageOptions.DontRequireReceiver);
								yield return new WaitForSeconds(0.25f);
								Tiles[j].SendMessage("Swap", SendMessageOptions.DontRequireReceiver);
								yield return 5;
								i--;
								break;
							}
						}
					}
					break;
			}
		}
		// The loop does not wait for the final swap, so its SwapTiles and CheckTiles may still be
		// running when this wait starts.
		yield return new WaitForSeconds(2.5f);
		
		// CheckTiles leaves completion alone while SkipGame is set, so the game is completed only
		// here, and the last analytics argument is false for a skipped game.
		Complete.Value = true;
		Debug.Log("### End Minigame ( Door Dial, " + DifficultyManager.GetDifficultyString() +") ###");
		Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), SkipGame == false);
		if (CompleteClip != null) AudioManager.PlaySFX(CompleteClip);
		
		if (Zoomup.Current != null) { Zoomup.Current.Close(); }
		
		SkippableLockout.Subtract();
	}
	
	/// <summary>
	/// During a skip input is locked throughout; otherwise it is locked only while a swap is
	/// running.
	/// </summary>
	public bool isInputLocked()
	{
		if (SkipGame == false) { return Translating; }
		return SkipGame;
	}
	
	public StateBool Complete;
	
	
	public TaggedText Instructions;
	
	/// <summary>
	/// Tracks a two-step choice. Dial1 is the first tile and rises; tapping it again lowers and
	/// clears it. In normal play the first choice must not be Empty. Another non-Empty tap moves
	/// the choice and fades the old tile, and an Empty tap becomes Dial2, after which GlowOut
	/// starts the swap. GlowLock blocks calls until GlowOut ends. Position is the tile's slot
	/// index, used for SetPosition after the swap.
	/// </summary>
	public void SetDial(Transform Dial, int Position)
	{
		if (Complete.Value || GlowLock) return;
		if (SkipGame)
		{
			if (Dial1 == null)
			{
				Dial1 = Dial;
				Dial1Position = Position;
				StartCoroutine("GlowOut", 1);
			}
			else if (Dial == Dial1)
			{
				Dial1.GetChild(0).animation.Play("Lower");
				Dial1 = null;
				Dial1Position = 0;
				GlowLock = false;
			}
			else if (Dial2 == null && Dial != Dial1)
			{
				Dial2 = Dial;
				Dial2Position = Position;
				StartCoroutine("GlowOut", 2);
			}
		}
		else
		{
			if (Dial1 == null)
			{
				if (Dial.name == "Empty") { return; }
				Dial1 = Dial;
				Dial1Position = Position;
				GlowLock = true;
				StartCoroutine("GlowOut", 1);
			}
			else if (Dial == Dial1)
			{
				Dial1.GetChild(0).animation.Play("Lower");
				Dial1 = null;
				Dial1Position = 0;
				GlowLock = false;
			}
			else if (Dial.name != "Empty")
			{
				// The old choice is lowered and loses its glow before the new tile takes its
				// place.
				Dial1.GetChild(0).animation.Play("Lower");
				Dial1.SendMessage("Fade", SendMessageOptions.DontRequireReceiver);
				Dial1 = Dial;
				Dial1Position = Position;
				GlowLock = true;
				StartCoroutine("GlowOut", 1);
			}
			else if (Dial2 == null && Dial != Dial1)
			{
				GlowLock = true;
				Dial2 = Dial;
				Dial2Position = Position;
				StartCoroutine("GlowOut", 2);
			}
		}
	}
	
	private IEnumerator GlowIn(int position)
	{
		yield return new WaitForSeconds(0.25f);
		GlowLock = false;
	}
	
	/// <summary>
	/// Raises the chosen tile after 0.25 seconds; position selects Dial1 or Dial2. When both
	/// choices exist the swap starts here, and GlowLock is released 0.25 seconds later, after
	/// SwapTiles has already set Translating, so input never reopens in between.
	/// </summary>
	private IEnumerator GlowOut(int position)
	{
		Transform Dial = Dial1;
		if (position == 1) { Dial = Dial1; }
		else if (position == 2) { Dial = Dial2; }
		
		yield return new WaitForSeconds(0.25f);
		
		Dial.GetChild(0).animation.Play("Rise");
		if (Dial1 != null && Dial2 != null)
		{
			StartCoroutine("SwapTiles");
		}
		
		yield return new WaitForSeconds(0.25f);
		GlowLock = false;
	}
	
	/// <summary>
	/// Releasing input on this object with only a first tile chosen drops that choice.
	/// </summary>
	void OnInputUp()
	{
		if (Dial2 == null && Dial1 != null)
		{
			Dial1.GetChild(0).animation.Play("Lower");
			Dial1 = null;
			Dial1Position = 0;
			GlowLock = false;
		}
	}
	
	/// <summary>
	/// Indexed by slot. Slots 0 to 11 are checked in groups of three and later slots are not
	/// checked. Start reads index 21, so at least 22 entries are needed. Entries are exchanged as
	/// tiles move, so an index is always the tile's current slot.
	/// </summary>
	public List<Transform> Tiles;
	private Transform Dial1;
	private Transform Dial2;
	
	/// <summary>
	/// True from a swap's start until CheckTiles finishes; read by isInputLocked and by Skip's
	/// wait.
	/// </summary>
	private bool Translating = false;
	
	private int Dial1Position = 0;
	private int Dial2Position = 0;
	
	public AudioClip CompleteClip;
	public AudioClip SwapClip;
	
	private bool GlowLock = false;
	private bool SkipGame = false;
	
	/// <summary>
	/// Targets are read before any movement, so each tile heads for the other's starting place.
	/// After the Rise clip's length, each frame moves each tile by deltaTime*5 of its remaining gap
	/// for 1.2 seconds. At 60 frames a second that is about 8% per frame, leaving roughly 0.2% of
	/// the gap, because the position is never set exactly.
	/// </summary>
	private IEnumerator SwapTiles()
	{
		Translating = true;
		Vector3 TargetPosition1 = Dial2.position;
		Vector3 TargetPosition2 = Dial1.position;
		
		if (SwapClip != null) AudioManager.PlaySFX(SwapClip);
		
		float DeltaTime = 0f;
		float smooth = 5f;
		
		yield return new WaitForSeconds(Dial1.GetChild(0).animation.GetClip("Rise").length);
		
		while (DeltaTime < 1.2f)
		{
			DeltaTime += Time.deltaTime;
			Dial1.position = Vector3.Lerp(Dial1.transform.position, TargetPosition1, Time.deltaTime * smooth);
			Dial2.position = Vector3.Lerp(Dial2.transform.position, TargetPosition2, Time.deltaTime * smooth);
			yield return new WaitForSeconds(0f);
		}
		
		// List entries and SetPosition slot numbers are both exchanged, so the Tiles order and
		// each tile's CurrentPosition match the new layout before CheckTiles reads it.
		for (int i = 0; i < Tiles.Count; i++)
		{
			if (Tiles[i] == Dial1)
			{
				Tiles[i] = Dial2;
			}
			else if (Tiles[i] == Dial2)
			{
				Tiles[i] = Dial1;
			}
		}
		int dial2newpos = Dial1Position;
		Dial1.SendMessage("SetPosition", Dial2Position);
		Dial2.SendMessage("SetPosition", dial2newpos);
		Dial1.GetChild(0).animation.Play("Lower");
		Dial2.GetChild(0).animation.Play("Lower");
		yield return new WaitForSeconds(Dial1.GetChild(0).animation.GetClip("Lower").length);
		StartCoroutine("CheckTiles");
	}
	
	/// <summary>
	/// Registers as the hint user and logs the start once the open zoom view is this state's view,
	/// enabled and not completed. Drops the registration as soon as any of these conditions stops
	/// holding.
	/// </summary>
	private void Update()
	{
		if (Zoomup.Current != null && !isRegistered && Zoomup.Current.name == CurrentStateInfo().ZoomupName && CurrentStateInfo().enabled && !CurrentStateInfo().completed)
		{
			HintStatus.RegisteredHintUser = this;
			HintInstruction.ShowText(Instructions);
			
			isRegistered = true;
			
			Debug.Log("### Start Minigame ( Door Dial, " + DifficultyManager.GetDifficultyString() +") ###");
			Veltalia.HogAnalytics.startMinigame(MinigameName, DifficultyManager.GetDifficultyString());
		}
		else if (isRegistered)
		{
			if (Zoomup.Current == null || Zoomup.Current.name != CurrentStateInfo().ZoomupName || !CurrentStateInfo().enabled|| CurrentStateInfo().completed)
			{
				isRegistered = false;
				HintStatus.RegisteredHintUser = null;
			}
		}
	}
	
	/// <summary>
	/// Order matters: slot 19 is used twice, so the tile moved there from 15 is then moved on to 7,
	/// and the tile from 7 ends at 19.
	/// </summary>
	private void Start()
	{
		// scramble the board into its starting layout
		SwapStartTiles(12, 4);
		SwapStartTiles(14, 17);
		SwapStartTiles(15, 19);
		SwapStartTiles(21, 1);
		SwapStartTiles(7, 19);
	}
	
	/// <summary>
	/// Exchanges world positions, list entries and stored slot numbers at once, with no animation.
	/// For example, (12, 4) puts the tile from slot 12 at slot 4 and tells it its slot is now 4.
	/// </summary>
	private void SwapStartTiles(int first, int second)
	{
		Transform firstTile = Tiles[first];
		Transform secondTile = Tiles[second];
		Vector3 firstPosition = firstTile.position;
		firstTile.position = secondTile.position;
		secondTile.position = firstPosition;
		Tiles[first] = secondTile;
		Tiles[second] = firstTile;
		firstTile.SendMessage("SetPosition", second);
		secondTile.SendMessage("SetPosition", first);
	}
	
	/// <summary>
	/// Completion needs every slot from 0 to 11 to hold its element; correct tiles are told to glow
	/// and slots from 12 on are skipped. After 0.25 seconds the choice and Translating are cleared,
	/// which reopens input and lets Skip continue. During a skip, completion is left to Skip.
	/// </summary>
	private IEnumerator CheckTiles()
	{
		yield return new WaitForSeconds(0f);
		bool complete = true;
		// check if tiles are equal
		for (int i = 0; i < Tiles.Count; i++)
		{
			switch (i)
			{
				case 0:
				case 1:
				case 2:
					if (Tiles[i].name == "Water")
					{
						Tiles[i].SendMessage("Correct", SendMessageOptions.DontRequireReceiver);
					}
					else
					{
						complete = false;
					}
					break;
				case 3:
				case 4:
				case 5:
					if (Tiles[i].name == "Air")
					{
						Tiles[i].SendMessage("Correct", SendMessageOptions.DontRequireReceiver);
					}
					else
					{
						complete = false;
					}
					break;
				case 6:
				case 7:
				case 8:
					if (Tiles[i].name == "Earth")
					{
						Tiles[i].SendMessage("Correct", SendMessageOptions.DontRequireReceiver);
					}
					else
					{
						complete = false;
					}
					break;
				case 9:
				case 10:
				case 11:
					if (Tiles[i].name == "Fire")
					{
						Tiles[i].SendMessage("Correct", SendMessageOptions.DontRequireReceiver);
					}
					else
					{
						complete = false;
					}
					break;
				default:
					continue;
			}
		}
		yield return new WaitForSeconds(0.25f);
		Dial1 = null;
		Dial2 = null;
		Translating = false;
		if (complete == true && SkipGame == false)
		{
			Complete.Value = true;
			if (CompleteClip != null) AudioManager.PlaySFX(CompleteClip);
			Debug.Log("### End Minigame ( Door Dial, " + DifficultyManager.GetDifficultyString() +") ###");
			Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), SkipGame == false);
			if (Zoomup.Current != null) { Zoomup.Current.Close(); }
		}
	}
}

/// <summary>
/// Sits on each tile. It forwards taps with its slot number to the controller, shows or hides a
/// glow sprite, and receives the Swap, SetPosition, Correct and Fade messages the controller sends.
/// </summary>
public class DoorDialInput : MonoBehaviour
{
	public DoorDialController Controller;
	
	public int CurrentPosition;
	
	public Sprite GlowSrite;
	private SpriteUV GlowUV;
	private bool Glowing = false;
	
	public AudioClip SwapSound;
	
	/// <summary>
	/// Stores the glow image for later and starts with no glow shown.
	/// </summary>
	private void Start()
	{
		if (GlowSrite != null)
		{
			GlowUV = GlowSrite.GetSpriteUV();
			GlowSrite.FadeToSpriteUV(null, 0f);
		}
	}
	
	/// <summary>
	/// Taps are ignored while the puzzle is complete or locked, and a tapped glowing tile loses its
	/// glow.
	/// </summary>
	void OnInputUp()
	{
		if (!Controller.Complete.Value && !Controller.isInputLocked())
		{
			if (SwapSound != null)
			{
				AudioManager.PlaySFX(SwapSound);
			}
			
			Controller.SetDial(transform, CurrentPosition);
			if (Glowing && GlowSrite != null)
			{
				GlowSrite.FadeToSpriteUV(null, 0.5f);
				Glowing = false;
			}
		}
	}
	
	/// <summary>
	/// Sent by Skip. It bypasses the lock check in OnInputUp, which reports locked for the whole
	/// skip.
	/// </summary>
	public void Swap() 
	{
		if (SwapSound != null)
		{
			AudioManager.PlaySFX(SwapSound);
		}
		Controller.SetDial(transform, CurrentPosition);
	}
	/// <summary>
	/// Set by the controller after each swap, so the index this tile later passes to SetDial is
	/// current.
	/// </summary>
	public void SetPosition(int position) { CurrentPosition = position; }
	
	public void Correct()
	{
		if (!Glowing && GlowSrite != null)
		{
			GlowSrite.FadeToSpriteUV(GlowUV, 0.5f);
			Glowing = true;
		}
	}
	
	public void Fade()
	{
		if (Glowing && GlowSrite != null)
		{
			GlowSrite.FadeToSpriteUV(null, 0.5f);
			Glowing = false;
		}
	}
}

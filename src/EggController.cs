/*
 * Runs a claw minigame in which the claw moves along x, picks eggs out of the positions listed in
 * Holes and carries them to a basket. Grab finds the egg under the claw and records it in
 * TargetEgg. DropEgg then starts one of two coroutines. EggPlace marks that egg placed and ends
 * the game once all three are in. EggRespawn undoes the state GetEgg set. A hint request starts
 * Skip, which drives the claw through the same Grab and DropEgg calls for one remaining egg, marks
 * every other egg as got and ends the game itself. Update keeps the component registered as hint
 * user while its zoom-up is open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EggController : MonoBehaviour, IMetaStateControlled, IHintUser
{ 
    private const string MinigameName = "Egg";
    /// <summary>
    /// True while this component is the registered hint user; Skip clears it, and Update cannot
    /// register again once SkipGame is set.
    /// </summary>
    bool isRegistered = false;
    protected MetaState m_controller;
    private bool m_setCurrentState = false;
	public TaggedText Instructions;
	/// <summary>
	/// Set once a skip begins and never cleared; it makes a second skip return at once, stops
	/// EggPlace from ending the game and makes the end-of-game analytics call receive false.
	/// </summary>
	bool SkipGame = false;
	/// <summary>
	/// Set by EggPlace when the matching egg reaches the basket; after that Grab gives a low miss
	/// on that egg's hole.
	/// </summary>
	bool GotEgg1 = false;
	bool GotEgg2 = false;
	bool GotEgg3 = false;
	/// <summary>
	/// The EggState values go true in GetEgg for the carried egg and back to false in EggRespawn;
	/// the EggGot values are set only by Skip and cleared in Start.
	/// </summary>
	public StateBool Egg1State;
	public StateBool Egg2State;
	public StateBool Egg3State;
	public StateBool Egg1Got;
	public StateBool Egg2Got;
	public StateBool Egg3Got;
	
	public GameObject SplatPerfab;
	/// <summary>
	/// Indices into Holes of the three egg positions, so Holes needs at least seven entries for
	/// Egg3 to be found by Grab or read by Skip.
	/// </summary>
	private int Egg1 = 2;
	private int Egg2 = 4;
	private int Egg3 = 6;
	/// <summary>
	/// X positions of the holes in index order; Grab acts on the first one within HoleRadius of the
	/// claw.
	/// </summary>
	public List<int> Holes = new List<int>();
	/// <summary>
	/// Egg on the claw: 1 to 3, or 0 after a miss.
	/// </summary>
	int TargetEgg = 0;
    /// <summary>
    /// X centre and half-width of the basket: DropEgg counts a drop as in the basket strictly
    /// between 132 and 202.
    /// </summary>
    float Basket = 167;
    float BasketRadius = 35;
    /// <summary>
    /// A claw strictly within 10 of a hole's x grabs at that hole.
    /// </summary>
    float HoleRadius = 10;
	public Animation Claw;
	public Animation ClawGear;
	
	public StateBool GrabbedEgg;
	public StateBool Complete;
	public ActionQueue CompleteQueue;
	
	public AudioClip CompleteClip;
	public AudioClip EggPlaceSFX;
	
	public HintMode GetHintMode()
	{
		return HintMode.SKIP;
	}
	/// <summary>
	/// The hint is consumed even when a skip is already running and Skip returns at once.
	/// </summary>
	public HintUsageMode OnHintRequest()
	{
		StartCoroutine("Skip");
		return HintUsageMode.CONSUME;
	}
	
	/// <summary>
	/// Looks the MetaState up on every read while editing outside play mode, otherwise only while
	/// the cached reference is null or destroyed.
	/// </summary>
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
        set
        {
            m_controller = value;
        }
    }
	
	/// <summary>
	/// One entry per MetaState state, indexed by Controller.State in CurrentStateInfo, which throws
	/// when the state has no entry.
	/// </summary>
	public MinigameInfo[] m_stateInfo = new MinigameInfo[0];

	public void SyncToMetaState()
    {
    }

	public MinigameInfo CurrentStateInfo()
    {
        return m_stateInfo[Controller.State];
    }
    /// <summary>
    /// Warns and returns when there is no controller or no info entry for the current state;
    /// otherwise it only records that a change has been seen.
    /// </summary>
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
		else
		{
		}
	}
			
	/// <summary>
	/// Carries the highest-numbered unplaced egg to the basket, marks the rest as got, then runs
	/// the end of the game.
	/// </summary>
	IEnumerator Skip()
	{
		if(SkipGame)
		{
			yield break;
		}
        // Added twice and subtracted twice: once after the 2.5 second wait and once after the
        // zoom-up is closed.
        SkippableLockout.Add();
		isRegistered = false;
		HintStatus.RegisteredHintUser = null;
		SkipGame = true;
        SkippableLockout.Add();
		
		bool Move = true;
		Transform ClawParent = Claw.transform.parent;
		float TargetEggPos = 0;
		
		float smooth = 0.5f;
        bool Breakout = false;
		
		// Checks egg 3 first; when all three are already placed, the claw moves are skipped and
		// the ending runs at once.
		if(!GotEgg3)
		{
			TargetEggPos = Holes[Egg3];
		}
		else if(!GotEgg2)
		{
			TargetEggPos = Holes[Egg2];
		}
		else if(!GotEgg1)
		{
			TargetEggPos = Holes[Egg1];
		}
        else
        {
            Breakout = true;
        }
		if(!Breakout)
        {
        while (Move)
        {
            if (ClawParent.position.x < TargetEggPos)
            {
                // Each frame covers deltaTime × 0.5 of a 50-unit step; at 60 frames per second
                // that is about 0.42 units per frame toward the target.
                ClawParent.position = Vector3.Lerp(ClawParent.position, new Vector3(ClawParent.position.x+50, ClawParent.position.y, ClawParent.position.z), Time.deltaTime * smooth);
            }
            else if(ClawParent.position.x > TargetEggPos)
            {
                ClawParent.position = Vector3.Lerp(ClawParent.position, new Vector3(ClawParent.position.x-50, ClawParent.position.y, ClawParent.position.z), Time.deltaTime * smooth);
            }
			// The frame yield comes before the stop test, so the claw moves for at least one frame
			// even when it starts inside the window.
			yield return 0;
			
			// The stop window is 5 units (HoleRadius - 5). For a hole at 100 the claw stops
			// strictly between 95 and 105, inside Grab's 10-unit window, so Grab sees this hole
			// unless an earlier hole in Holes is also within 10.
			if(ClawParent.position.x < TargetEggPos + (HoleRadius-5))
			{
				if (ClawParent.position.x > TargetEggPos - (HoleRadius-5))
				{
					Move = false;
					Grab(ClawParent.position.x);
					// Waits for the grab clip plus half a second before heading for the basket.
					yield return new WaitForSeconds(Claw.GetClip("GrabGot").length + 0.5f);
				}
			}
        }
	
        Move = true;	
        while (Move)
        {
            if (ClawParent.position.x < Basket)
            {
                ClawParent.position = Vector3.Lerp(ClawParent.position, new Vector3(ClawParent.position.x+50, ClawParent.position.y, ClawParent.position.z), Time.deltaTime * smooth);
            }
            else if(ClawParent.position.x > Basket)
            {
                ClawParent.position = Vector3.Lerp(ClawParent.position, new Vector3(ClawParent.position.x-50, ClawParent.position.y, ClawParent.position.z), Time.deltaTime * smooth);
            }
			yield return 0;
			
			// Stops within 25 units of the basket centre (142 to 192). That is inside DropEgg's
			// 35-unit range, so the drop takes the basket branch and starts EggPlace.
			if(ClawParent.position.x < Basket + (BasketRadius-10))
			{
				if (ClawParent.position.x > Basket - (BasketRadius-10))
				{
					Move = false;
					DropEgg(ClawParent.position.x);
					// EggPlace waits only the Basket clip length, so it finishes before this wait
					// ends.
					yield return new WaitForSeconds(Claw.GetClip("Basket").length + 0.5f);
					Appearance.CrossfadeTime = 0.25f;
					// Sets both states for each egg whose GotEgg flag is still false at this
					// point.
					if(!GotEgg3)
					{
						Egg3State.Value = true;
						Egg3Got.Value = true;
					}
					if(!GotEgg2)
					{
						Egg2State.Value = true;
						Egg2Got.Value = true;
					}
					if(!GotEgg1)
					{
						Egg1State.Value = true;
						Egg1Got.Value = true;
					}
				}
			}
        }
        }
		// Reached both after the carry and when every egg was already placed.
		yield return new WaitForSeconds(2.5f);
        SkippableLockout.Subtract();
		if(CompleteQueue != null)
		{
			CompleteQueue.StartActionQueue ();
		}
        Debug.Log("### End Minigame ( Egg, " + DifficultyManager.GetDifficultyString() + ") ###");
        Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
		if(CompleteClip != null)
		{
			AudioManager.PlaySFX (CompleteClip);
		}
		if(Zoomup.Current != null)
		{
			Zoomup.Current.Close ();
		}
        SkippableLockout.Subtract();
	}
	/// <summary>
	/// Scans Holes in order and acts on the first hole strictly within HoleRadius of Position. An
	/// unplaced egg there is grabbed and recorded in TargetEgg; a placed egg or an empty hole gives
	/// a low miss; no hole in range gives a high miss. With Holes[4] = 100, Position 95 grabs egg 2
	/// unless GotEgg2 is set.
	/// </summary>
	public void Grab(float Position)
	{
		for(int i = 0; i < Holes.Count; i++)
		{
			if(Holes[i] + HoleRadius > Position)
			{
				if(Holes[i] - HoleRadius < Position)
				{
					if(i == Egg1)
					{
						if(!GotEgg1)
						{
							Claw.Play("GrabGot");
							ClawGear.Play("ClawGear");
							TargetEgg = 1;
						}
						else
						{
							Claw.Play("GrabMissLow");
							ClawGear.Play("ClawGear");
							TargetEgg = 0;
						}		
					}
					else if(i == Egg2)
					{
						if(!GotEgg2)
						{
							Claw.Play("GrabGot");
							ClawGear.Play("ClawGear");
							TargetEgg = 2;
						}
						else
						{
							Claw.Play("GrabMissLow");
							ClawGear.Play("ClawGear");
							TargetEgg = 0;
						}
					}
					else if(i == Egg3)
					{
						if(!GotEgg3)
						{
							Claw.Play("GrabGot");
							ClawGear.Play("ClawGear");
							TargetEgg = 3;
						}
						else
						{
							Claw.Play("GrabMissLow");
							ClawGear.Play("ClawGear");
							TargetEgg = 0;
						}		
					}
					else
					{
						Claw.Play("GrabMissLow");
						ClawGear.Play("ClawGear");
						TargetEgg = 0;
					}
					return;
				}
			}
		}
        //no egg thing
		Claw.Play("GrabMissHigh");
		ClawGear.Play("ClawGear");
		TargetEgg = 0;
	}
	/// <summary>
	/// Does nothing after a miss, since TargetEgg is then 0.
	/// </summary>
	public void GetEgg()
	{
		if(TargetEgg == 1)
		{
			Egg1State.Value = true;
		}
		if(TargetEgg == 2)
		{
			Egg2State.Value = true;
		}
		if(TargetEgg == 3)
		{
			Egg3State.Value = true;
		}
	}
	
	/// <summary>
	/// A drop strictly inside Basket ± BasketRadius plays the basket clip and runs EggPlace;
	/// anywhere else it plays the drop clip and runs EggRespawn.
	/// </summary>
	public void DropEgg(float Position)
	{
		if(Basket + BasketRadius > Position)
		{
			if(Basket - BasketRadius < Position)
			{
				Claw.Play("Basket");
				ClawGear.Play("ClawGear");
                StartCoroutine("EggPlace");
				return;
			}
		}
		Claw.Play("DropEgg");
		StartCoroutine("EggRespawn");
	}
	
	public void AddSplat()
	{
		GameObject Splat;
		// Placed at the claw's x with fixed y and z, and parented to this object.
		Splat = (GameObject)Instantiate(SplatPerfab, new Vector3(Claw.transform.parent.position.x, -90, -2555), Quaternion.identity);
		Splat.transform.parent = this.transform;
	}
	
	/// <summary>
	/// After the drop clip ends, clears the state GetEgg set for the carried egg; TargetEgg itself
	/// is left unchanged.
	/// </summary>
	IEnumerator EggRespawn()
	{
		yield return new WaitForSeconds(Claw.GetClip("DropEgg").length);
		Appearance.CrossfadeTime = 0.25f;
		if(TargetEgg == 1)
		{
			Egg1State.Value = false;
		}
		if(TargetEgg == 2)
		{
			Egg2State.Value = false;
		}
		if(TargetEgg == 3)
		{
			Egg3State.Value = false;
		}
	}
	/// <summary>
	/// Completion runs here only when the third egg lands, after the basket clip ends, and not
	/// during a skip, which runs it itself.
	/// </summary>
	IEnumerator EggPlace()
	{
		yield return new WaitForSeconds(Claw.GetClip("Basket").length);
		// TargetEgg is read after the wait, so it names the egg of the most recent Grab.
		if(TargetEgg == 1)
		{
			GotEgg1 = true;
		}
		if(TargetEgg == 2)
		{
			GotEgg2 = true;
		}
		if(TargetEgg == 3)
		{
			GotEgg3 = true;
		}
		if(EggPlaceSFX != null)
		{
			AudioManager.PlaySFX (EggPlaceSFX);
		}
		if(GotEgg1 && GotEgg2 && GotEgg3 && !SkipGame)
		{
			if(CompleteQueue != null)
			{
				CompleteQueue.StartActionQueue ();
			}
            Debug.Log("### End Minigame ( Egg, " + DifficultyManager.GetDifficultyString() + ") ###");
            Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
			if(CompleteClip != null)
			{
				AudioManager.PlaySFX (CompleteClip);
			}
			if(Zoomup.Current != null)
			{
				Zoomup.Current.Close ();
			}
		}
	}
	void Update ()
    {
        // Registers as hint user only while this state's zoom-up is open, enabled and not
        // completed, unless a skip has started; drops registration when any of these stops holding.
        if (!SkipGame && Zoomup.Current != null && !isRegistered && Zoomup.Current.name == CurrentStateInfo().ZoomupName && CurrentStateInfo().enabled 
            && !CurrentStateInfo().completed)
        {
        	HintStatus.RegisteredHintUser = this;
			HintInstruction.ShowText(Instructions);
			isRegistered = true;
            // The start log and analytics fire on each registration, so closing and reopening the
            // zoom-up before completion reports another start.
            Debug.Log("### Start Minigame ( Egg, " + DifficultyManager.GetDifficultyString() + ") ###");
            Veltalia.HogAnalytics.startMinigame(MinigameName, DifficultyManager.GetDifficultyString());
	    }
	    else if (isRegistered)
        {
            if (Zoomup.Current == null || Zoomup.Current.name != CurrentStateInfo().ZoomupName || !CurrentStateInfo().enabled 
                || CurrentStateInfo().completed)
            {
                isRegistered = false;
                HintStatus.RegisteredHintUser = null;
            }
        }
	}
	/// <summary>
	/// Unless the game is already complete, clears every egg and grab state so a new run starts
	/// with no eggs placed; a completed game keeps its stored states.
	/// </summary>
	void Start()
	{
		if(!Complete.Value)
		{
			Egg1State.Value = false;
			Egg2State.Value = false;
			Egg3State.Value = false;
			Egg1Got.Value = false;
			Egg2Got.Value = false;
			Egg3Got.Value = false;
			GrabbedEgg.Value = false;
		}
	}
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Drives the ring-of-eyes swap puzzle: five slots, two selected eyes trade places, and the game
/// completes when every slot holds its named eye. Registers as the skip-type hint user while its
/// zoomup is open.
/// </summary>
public class EyeController : MonoBehaviour, IMetaStateControlled, IHintUser
{
	bool isRegistered;
	private const string MinigameName = "Eye";

	// Handle the link to the owning MetaState.  
	protected MetaState m_controller;
	bool m_setCurrentState = false;
	
	public HintMode GetHintMode() {
		return HintMode.SKIP;
	}
	public HintUsageMode OnHintRequest() {
		// Unregistered before the coroutine starts so a second hint request cannot reach this
		// object while the skip is running.
		HintStatus.RegisteredHintUser = null;
		StartCoroutine("Skip");
		return HintUsageMode.CONSUME;
	}
	public MetaState Controller
	{
		get 
		{
			//Make sure to attempt to search for the controller if our value is missing at edit-time
			if ( (Application.isEditor && !Application.isPlaying) || !m_controller)
			{
				m_controller = MetaState.FindController( transform);
			}
			return m_controller;
		}
		set { m_controller = value;}
	}
	
	[Metastate.MetastateInfo]
	public MinigameInfo[] m_stateInfo = new MinigameInfo[0];

	public void SyncToMetaState()
	{
	}
	
	public MinigameInfo CurrentStateInfo()
	{
		// Controller.State indexes m_stateInfo directly, so each MetaState state needs an entry.
		return m_stateInfo[Controller.State];
	}
	
	// Respond to MetaState
	public void OnMetaStateChange()
	{
		if( Controller == null)
		{
			Debug.LogWarning( name + " cannot handle callback without MetaState component");
			return;
		}
		
		if( Controller.State >= m_stateInfo.Length)
		{
			Debug.LogWarning( name + " lacks info for state " + Controller.State + ", is it synced?");
			return;
		}
		
		// Skip first call as this object hasn't been created in its current state yet
		if( !m_setCurrentState)
		{
			// The first notification only marks that a state has been received. Later
			// notifications pass through without further action.
			m_setCurrentState = true;
			return;
		}
	}
	
	///////////////////////          

	//Eye locations depend on number of eyes used
	public TaggedText Instructions;
	//Every eye in the minigame (also those in boxes)
	public List<Transform> Eyes;
	//Same list object as Eyes, not a copy
	List<Transform> StartEyes;
	//Beams that light up when eyes position glow on/off
	public Transform Beams;
	//States to track minidome placement/statepositions/beamglow
	public StateBool[] PlacedEyes;
	public StateBool[] StatePositions;
	public StateBool[] BeamGlows;
	//State that is set on complete
	public StateBool EyeCompleted;
	//Fires when game is complete
	public ActionQueue EyeCompletedAQ;
	//Currently selected eyes
	Transform Eye1;
	Transform Eye2;
	public List<EyeInput> SkipList;
	//Stop input while not finished moving eyes
	bool Translating;
	//Declare up here for skip
	int Eye1Position;
	int Eye2Position;
	//Need to record beam colour when activated for animation
	int BeamColour;
	//Lock input while anim is playing
	bool GlowLock;
	//Stop input everywhere
	bool SkipGame;
	public AudioClip CompleteClip;
	public AudioClip SwapClip;
	
	void Start()
	{
		StartEyes = Eyes;
	}
	
	void Update()
	{
		// Registration happens once per opening of the matching zoomup. The isRegistered flag
		// keeps the hint text and analytics start from repeating every frame.
		if(Zoomup.Current != null && !isRegistered && Zoomup.Current.name == CurrentStateInfo().ZoomupName && CurrentStateInfo().enabled && !CurrentStateInfo().completed)
        {
			HintStatus.RegisteredHintUser = this;
			HintInstruction.ShowText(Instructions);
			isRegistered = true;
			Debug.Log("### Start Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###");
			Veltalia.HogAnalytics.startMinigame(MinigameName, DifficultyManager.GetDifficultyString());
		}
		else if(isRegistered)
		{
			// Leaving the zoomup, disabling the state or completing it drops the hint
			// registration, so the next matching open starts and reports again.
			if(Zoomup.Current == null || Zoomup.Current.name != CurrentStateInfo().ZoomupName || !(CurrentStateInfo().enabled) || CurrentStateInfo().completed)
			{
				isRegistered = false;
				HintStatus.RegisteredHintUser = null;
			}
		}
	}

	//Skip code
	IEnumerator Skip()
    {
      if (SkipGame){yield break;}

      // Paired with the Subtract at the end of this coroutine. Every path that reaches the end
      // must keep that pairing.
      SkippableLockout.Add();
      
      HintStatus.RegisteredHintUser = null;
		
		//Reset eyes to start position
		for (int i = 0; i < Eyes.Count; i++)
		{
			Eyes[i].SendMessage("Reset",SendMessageOptions.DontRequireReceiver);
		}
		
		//If an eye is selected but other one isn' then lower it back into it's position
		if (Eye1 != null && Eye2 == null && !Translating)
		{
			Eye1.GetChild(0).animation.Play("Lower");
			yield return new WaitForSeconds(Eye1.GetChild(0).animation.GetClip("Lower").length);
			Eye1 = null;
		}
		
		//Wait for translating to complete to clear setup
		while (Translating){yield return 1;}
		
		//Lock all inputs
		SkipGame = true;
		
		//Swap each eye downwards into correct positions
		for (int i = 0; i < SkipList.Count; i++)
		{
			SkipList[i].SendMessage("Swap",SendMessageOptions.DontRequireReceiver);
			yield return new WaitForSeconds(1.0f);//Eye anim length
			i++;
			SkipList[i].SendMessage("Swap",SendMessageOptions.DontRequireReceiver);
			yield return new WaitForSeconds(1.0f);//Eye anim length
			
			//Lock rest of eyes until each swap is complete
			while (Eye1 != null){yield return 0;}
		}
		
		//Wait for all eyes be set...
		yield return new WaitForSeconds(2.5f);
		
		//Game done
		EyeCompleted.Value = true;
		
		//Trigger actions
		if(EyeCompletedAQ != null){EyeCompletedAQ.StartActionQueue();}
		
		Debug.Log("### End Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###");
		// SkipGame is true here, so this reports the minigame as not completed by play.
		Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
		
		if(CompleteClip != null){AudioManager.PlaySFX(CompleteClip);}
		if(Zoomup.Current != null){Zoomup.Current.Close();}
        SkippableLockout.Subtract();
	}
	
	//Main gameplay
	public void SetEye(Transform Eye, int Position, int Colour)
	{
		//If game is complete or disabled, lock inputs
		if(EyeCompleted.Value || !EyesPlaced() || GlowLock)
		{
			return;
		}
		
		//Swapping version
		if(SkipGame)
		{
			if(Eye1 == null)
			{
				//Set eye to glowing and move beams to correct position
				Eye1 = Eye;
				Eye1Position = Position;
				
				//Turn on top glow, sync with beams ID
				Appearance.CrossfadeTime = 0.2f;
				BeamGlows[Colour].Value = true;
				BeamColour = Colour;
				
				//Move beams around for glow position
				Beams.rotation = Quaternion.Euler(new Vector3(0, 0, (72 * Position) + 36));
				
				//Activate eye
				StartCoroutine("GlowOut",1);
			}
			else if(Eye == Eye1)
			{
				//If eye is clicked again before second eye is selected, deselect it
				StopCoroutine("GlowOut");
				Eye1.GetChild(0).animation.Play("Lower");
				BeamGlows[BeamColour].Value = false;
				// Passing 1 is ignored by GlowIn. It only releases GlowLock after 0.25 s.
				StartCoroutine("GlowIn",1);
				Eye1 = null;
				Eye1Position = 0;
			}
			else if(Eye2 == null && Eye != Eye1)
			{
				//Set eye2 to glowinginput
				Eye2 = Eye;
				Eye2Position = Position;
				
				//Turn off top glow/glowout
				BeamGlows[BeamColour].Value = false;
				StartCoroutine("GlowOut",2);
			}
		}
		else
		{
			if(Eye1 == null)
			{
				//Set eye to glowing and move beams to correct position
				Eye1 = Eye;
				Eye1Position = Position;
				GlowLock = true;
				
				//Turn on top glow, sync with beams ID
				Appearance.CrossfadeTime = 0.2f;
				BeamGlows[Colour].Value = true;
				BeamColour = Colour;
				
				//Move beams around for glow position
				Beams.rotation = Quaternion.Euler(new Vector3(0, 0, (72 * Position) + 36));
				
				//Activate eye1
				StartCoroutine("GlowOut",1);
				
				//Lock adjacent eyes
				LockEyes(Position);
			}
			else if(Eye == Eye1)
			{
				GlowLock = true;
				//If eye is clicked again before second eye is selected, deselect it
				StopCoroutine("GlowOut");
				Eye1.GetChild(0).animation.Play("Lower");
				BeamGlows[BeamColour].Value = false;
				StartCoroutine("GlowIn",1);
				Eye1 = null;
				Eye1Position = 0;
				//Unlock all eyes
				UnlockEyes();
			}
			else if(Eye2 == null && Eye != Eye1)
			{
				GlowLock = true;
				//Set eye2 to glowinginput
				Eye2 = Eye;
				Eye2Position = Position;
				
				//Turn off top glow/glowout
				BeamGlows[BeamColour].Value = false;
				StartCoroutine("GlowOut",2);
				
				// With both eyes chosen, every eye is locked until CheckTiles unlocks them or the
				// game ends.
				LockEyes();
			}
		}
	}
	
	IEnumerator GlowIn(int position)
	{
		//Wait for raise and rotate + small delay
		yield return new WaitForSeconds(0.25f);
		GlowLock = false;
	}
	
	/// <summary>
	/// The argument picks which selected eye to raise (1 or 2) and is then reused as that eye's
	/// slot index.
	/// </summary>
	IEnumerator GlowOut(int position)
	{
		Transform Eye = Eye1;
		
		//Eye1 glows
		if(position == 1)
		{
			Eye = Eye1;
			// From here on, position is a slot index into StatePositions, not the 1 or 2 selector.
			position = Eye1Position;

		}
		//Eye2 glows
		else if(position == 2)
		{
			Eye = Eye2;
			position = Eye2Position;
		}
		
		//Set state to second postion to hide alt bool
		StatePositions[position].Value = false;
		yield return new WaitForSeconds(0.25f);
		//Activate selected eye animation
		Eye.GetChild(0).animation.Play("Rise");
		
		//Trigger swapping of selected eyes when both are active
		
		
		if(Eye1 != null && Eye2 != null)
		{
			StartCoroutine("SwapTiles");
		}
		
		yield return new WaitForSeconds(0.25f);
		GlowLock = false;
	}
	
	void OnInputUp()
	{
		//Turn off glow and reset eye1 if it is the only eye selected
		if(Eye2 == null && Eye1 != null)
		{
			StartCoroutine("GlowOut",1);
			Eye1 = null;
		}
	}
	
	IEnumerator SwapTiles()
	{
		Translating = true;
		// Targets are captured before any movement, so each eye heads for the other's original
		// spot.
		Vector3 TargetPosition1 = Eye2.position;
		Vector3 TargetPosition2 = Eye1.position;
		
		if(SwapClip != null){AudioManager.PlaySFX(SwapClip);}
		
		float DeltaTime = 0;
		float smooth = 5.0f;
		//Wait until eye rises
		yield return new WaitForSeconds(Eye1.GetChild(0).animation.GetClip("Rise").length);
		
		while(DeltaTime < 1.2f)//Thicc framerates are the enemy of good programming...
		{
			DeltaTime += Time.deltaTime;
			// The lerp factor depends on frame time. It runs for about 1.2 s of accumulated
			// deltaTime and may stop short of the exact target.
			Eye1.position = Vector3.Lerp(Eye1.transform.position, TargetPosition1, Time.deltaTime * smooth);
			Eye2.position = Vector3.Lerp(Eye2.transform.position, TargetPosition2, Time.deltaTime * smooth);
			yield return new WaitForSeconds(0);
		}
		
		//Update list
		for (int i = 0; i < Eyes.Count; i++)
		{
			if(Eyes[i] == Eye1)
			{
				Eyes[i] = Eye2;
			}
			else if(Eyes[i] == Eye2)
			{
				Eyes[i] = Eye1;
			}
		}

		//Update position ints across all eyes
		int eye2newpos = Eye1Position;
		Eye1.SendMessage("SetPosition", Eye2Position);
		Eye2.SendMessage("SetPosition", eye2newpos);

		//Lower eyes back into position
		Eye1.GetChild(0).animation.Play("Lower");
		Eye2.GetChild(0).animation.Play("Lower");
		
		yield return new WaitForSeconds(Eye1.GetChild(0).animation.GetClip("Lower").length);
		StartCoroutine("CheckTiles");
		Translating = false;
	}
	
	/// <summary>
	/// The solution is fixed by object names: slot i must hold the eye named "Eye i+1". This needs
	/// at least five entries in Eyes and StatePositions.
	/// </summary>
	IEnumerator CheckTiles()
	{
		//Quick out if not everything is set up
		if(!EyesPlaced())
		{
			yield break;
		}
		
		//Slight delay
		yield return new WaitForSeconds(0);
		
		bool Complete = true;
		
		//Check array of eye[position] to for match
		if(Eyes[0].name == "Eye 1")
		{
			Appearance.CrossfadeTime = 0.25f;
			StatePositions[0].Value = true;
		}
		else
		{
			Complete = false;
		}
		
		if(Eyes[1].name == "Eye 2")
		{
			Appearance.CrossfadeTime = 0.25f;
			StatePositions[1].Value = true;
		}
		else
		{
			Complete = false;
		}
		
		if(Eyes[2].name == "Eye 3")
		{
			Appearance.CrossfadeTime = 0.25f;
			StatePositions[2].Value = true;
		}
		else
		{
			Complete = false;
		}

		if(Eyes[3].name == "Eye 4")
		{
			Appearance.CrossfadeTime = 0.25f;
			StatePositions[3].Value = true;
		}
		else
		{
			Complete = false;
		}
		
		if(Eyes[4].name == "Eye 5")
		{
			Appearance.CrossfadeTime = 0.25f;
			StatePositions[4].Value = true;
		}
		else
		{
			Complete = false;
		}
		
		yield return new WaitForSeconds(0.25f);
		
		//Rest selected eyes
		Eye1 = null;
		Eye2 = null;
		//Complete the game!
		if(Complete && !SkipGame)
		{
			//Game done
			EyeCompleted.Value = true;
			
			//Trigger actions
			if(EyeCompletedAQ != null){EyeCompletedAQ.StartActionQueue();}
			
			Debug.Log("### End Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###");
			Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
			
			if(CompleteClip != null){AudioManager.PlaySFX(CompleteClip);}
			if(Zoomup.Current != null){Zoomup.Current.Close();}
		}
		else
		{
			//Unlock all eyes
			UnlockEyes();
		}
	}
	
	/// //// Helper functions
	
	public bool EyesPlaced()
	{
		//Check for correct complete count
		for ( int i = 0; i < PlacedEyes.Length; i++ ) {
			if (!PlacedEyes[i].Value){
				return false;
			}
		}
		
		return true;
	}
	
	void LockEyes(int ID)
	{
		// Neighbours wrap around the five-slot ring, e.g. ID 0 gives slots 4 and 1, and ID 4 gives
		// 3 and 0.
		int Previous = ID - 1;
		int Next = ID + 1;
		
		if( Previous < 0) {Previous = 4;}
		if( Next > 4) {Next = 0;}
		
		for(int i = 0 ; i < Eyes.Count; i++)
		{
			if(i == Previous || i == Next)
			{
				Eyes[i].SendMessage("Lock",SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	void LockEyes()
	{
		for (int i = 0; i < Eyes.Count; i++)
		{
			Eyes[i].SendMessage("Lock",SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void UnlockEyes()
	{
		for (int i = 0; i < Eyes.Count; i++)
		{
			Eyes[i].SendMessage("Unlock",SendMessageOptions.DontRequireReceiver);
		}
	}
}

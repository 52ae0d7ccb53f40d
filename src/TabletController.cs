/*
 * Runs a tile-swap puzzle solved when slots 0 to 4 of Tiles hold Block A to Block E in order.
 * TabletPiece clicks reach SetTablet, which lifts up to two tiles; the second tile's GlowOut
 * starts SwapTiles, which slides the pair, swaps their Tiles entries and runs CheckTiles.
 * CheckTiles updates the LetterParents letters, completes the game on a full match and clears the
 * selection. Update registers this object as hint user while its zoom-up is open, and a hint runs
 * Skip, which solves the board through the same SetTablet calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TabletController : MonoBehaviour, IMetaStateControlled, IHintUser {
	protected MetaState m_controller;
	/// <summary>
	/// True while this object is HintStatus.RegisteredHintUser; Update sets and clears it so
	/// registration happens once per zoom-up visit.
	/// </summary>
	private bool isRegistered = false;

	const string MinigameName = "Tablet";
	bool m_setCurrentState = false;
	public MinigameInfo[] m_stateInfo = new MinigameInfo[0];
	public TaggedText Instructions;
	public StateBool CanPlay;
	public StateBool Complete;
	/// <summary>
	/// Local completion flag, seeded from Complete in Start and set when the board is solved or
	/// skipped; once true, SetTablet ignores every pick.
	/// </summary>
	bool InternalComplete;
	public ActionQueue CompleteQueue;
	public List<Transform> Tiles;
	Transform Tablet1;
	/// <summary>
	/// Second picked tile; while it is non-null a swap is queued or running, and CheckTiles nulls
	/// both picks when the swap is done.
	/// </summary>
	Transform Tablet2;
	/// <summary>
	/// Keeps Update's opening work, the first CheckTiles or the solved letters, to a single run.
	/// </summary>
	bool FirstRun;
	public List<GameObject> LetterParents;
	/// <summary>
	/// Set by Skip; stops a second skip and keeps CheckTiles from completing the game, so Skip
	/// completes it and analytics report it as not player-solved.
	/// </summary>
	bool SkipGame;
	public AudioClip CompleteClip;
	public AudioClip GrabSound;
	public AudioClip PlaceSound;

    public HintMode GetHintMode() { return HintMode.SKIP; }
    /// <summary>
    /// Each hint request starts Skip by name and reports the hint consumed, even when a skip is
    /// already running and Skip returns at once.
    /// </summary>
    public HintUsageMode OnHintRequest() {
        StartCoroutine("Skip");
        return HintUsageMode.CONSUME;
    }

    public MetaState Controller {
		get {
			// The cached MetaState is looked up again when missing, and on every access while
			// editing outside play mode.
			if ((Application.isEditor && !Application.isPlaying) || !m_controller) {
                m_controller = MetaState.FindController(transform);
			}
			return m_controller;
		}
		set {
			m_controller = value;
		}
	}

	public void SyncToMetaState() {
	}

	/// <summary>
	/// Update calls this every frame, so m_stateInfo needs an entry for the current state or the
	/// index throws.
	/// </summary>
	public MinigameInfo CurrentStateInfo() {
		return m_stateInfo[Controller.State];
	}

	public void OnMetaStateChange() {

		if ( Controller == null ) {
		    Debug.LogWarning( name + " cannot handle callback without MetaState component" );
		    return;
		}
		if ( Controller.State >= m_stateInfo.Length ) {
			Debug.LogWarning( name + " lacks info for state " + Controller.State + ", is it synced?" );
			return;
		}

		if ( !m_setCurrentState ) {
			m_setCurrentState = true;
	    } else {
	   }
	}

	/// <summary>
	/// Solves by scripted picks: for each slot 0 to 3 holding the wrong block, it picks that tile,
	/// waits, then picks the matching block from a later slot, which triggers a normal swap. With
	/// Tiles B, A, C, D, E, slot 0 picks B then A, the swap gives A, B, C, D, E and slots 1 to 3
	/// need nothing. Slot 4 gets no step because with blocks A to E only E can remain.
	/// </summary>
	IEnumerator Skip() {
	    if(SkipGame) {
		    yield break;
		}
		// The lockout stays raised for the whole scripted solve and is lowered at the end of Skip.
		SkippableLockout.Add();
        HintStatus.RegisteredHintUser = null;
		SkipGame = true;
		// A swap the player started ends first, and a tile the player holds is put back down.
		while(Tablet2 != null) {
			yield return 0;
		}
		// A lone lifted tile is lowered so the scripted first pick starts a fresh selection.
		OnInputUp();
		for(int i=0; i<Tiles.Count; i++) {
		switch(i) {
		case 0:
		    if(Tiles[i].name != "Block A") {
			    SetTablet(Tiles[i]);
	            // The wait spaces the two picks; the second becomes Tablet2, whose GlowOut starts
	            // SwapTiles.
	            yield return new WaitForSeconds(1);
	            // The search starts after the current slot because earlier slots already hold
	            // their right blocks.
	            for(int j=1; j<Tiles.Count; j++) {
		            if(Tiles[j].name == "Block A") {
			            SetTablet(Tiles[j]);
	                    yield return new WaitForSeconds(1);
					}
				}
			}
			break;
		case 1:
		    if(Tiles[i].name != "Block B") {
			    SetTablet(Tiles[i]);
	            yield return new WaitForSeconds(1);
	            for(int j=2; j<Tiles.Count; j++) {
		            if(Tiles[j].name == "Block B") {
			            SetTablet(Tiles[j]);
	                    yield return new WaitForSeconds(1);
					}
				}
			}
		    break;
		case 2:
		    if(Tiles[i].name != "Block C") {
			    SetTablet(Tiles[i]);
	            yield return new WaitForSeconds(1);
	            for(int j=3; j<Tiles.Count; j++) {
		            if(Tiles[j].name == "Block C") {
			            SetTablet(Tiles[j]);
	                    yield return new WaitForSeconds(1);
					}
				}
			}		
		    break;
		case 3:
		    if(Tiles[i].name != "Block D") {
			    SetTablet(Tiles[i]);
	            yield return new WaitForSeconds(1);
	            for(int j=4; j<Tiles.Count; j++) {
		            if(Tiles[j].name == "Block D") {
			            SetTablet(Tiles[j]);
	                    yield return new WaitForSeconds(1);
					}
				}
			}
		    break;
		case 4:
		    break;
		}
	        // CheckTiles clears Tablet1 when the swap ends, so the next slot is not handled
	        // mid-swap; a slot that needed no swap passes straight through.
	        while(Tablet1 != null){
		        yield return 0; //wait for animation to complete
		    }
		
		}
	   	// CheckTiles does not complete while SkipGame is set, so Skip completes the game here
	   	// after a pause.
	   	yield return new WaitForSeconds(2.5f);
		if(CompleteClip != null){
		AudioManager.PlaySFX(CompleteClip);
		}
	    isRegistered = false;
		Appearance.CrossfadeTime = 0.25f;
		InternalComplete = true;
		CompleteQueue.StartActionQueue();
		Debug.Log("### End Minigame " + "( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###");
		Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
		SkippableLockout.Subtract();
	}

	/// <summary>
	/// Selection state machine: first pick lifts the tile, picking the same tile again lowers it,
	/// and a second, different tile starts the swap. Any tile chosen while two are held is
	/// ignored.
	/// </summary>
	public void SetTablet(Transform Tablet) {
		// Picks are ignored once the game is complete or while CanPlay is false, Skip's scripted
		// ones included.
		if(Complete.Value || InternalComplete || !CanPlay.Value)
		    return;
		if(Tablet1 == null) {
			if(GrabSound != null){
			AudioManager.PlaySFX(GrabSound);
			}
			Tablet1 = Tablet;
	        StartCoroutine(GlowOut(Tablet1));
		} else 
		if(Tablet1 == Tablet && Tablet2 == null) {
			if(PlaceSound != null){
			AudioManager.PlaySFX(PlaceSound);
			}
			StartCoroutine(GlowIn(Tablet1));
			Tablet1 = null;
		} else 
		if(Tablet2 == null) {
			if(GrabSound != null){
			AudioManager.PlaySFX(GrabSound);
			}
			Tablet2 = Tablet;
	        StartCoroutine(GlowOut(Tablet2));
		} 
	}

	IEnumerator GlowIn(Transform Tablet) {
		Tablet.GetChild(0).animation.Play("Lower");
		yield return 0;
	}

	IEnumerator GlowOut(Transform Tablet) {
		// The 0.25 s delay lets the tile rise before the swap check below.
		yield return new WaitForSeconds(0.25f);
		Tablet.GetChild(0).GetChild(0).gameObject.SetActiveRecursively(true);
		Tablet.GetChild(0).animation.Play("Rise");
		// Only the second tile's GlowOut starts the swap, so it starts once.
		if(Tablet1 != null && Tablet2 == Tablet) {
			SkippableLockout.Add();
			StartCoroutine("SwapTiles");
		}
	}

	/// <summary>
	/// Lowers a single lifted tile; once a pair is selected the swap owns both tiles and this does
	/// nothing.
	/// </summary>
	void OnInputUp() {
		if(Tablet2 == null &&  Tablet1 != null) {
	        StartCoroutine(GlowIn(Tablet1));
			Tablet1 = null;
		}
	}

	/// <summary>
	/// Targets are captured before anything moves, so each tile heads for the other's starting
	/// spot.
	/// </summary>
	IEnumerator SwapTiles() {
		Vector3 TargetPosition1 = Tablet2.position;
		Vector3 TargetPosition2 = Tablet1.position;
		float DeltaTime = 0;
		float smooth = 5.0f;
		yield return new WaitForSeconds(Tablet1.GetChild(0).animation.GetClip("Rise").length);
		// Each frame covers 5 x deltaTime of the remaining gap; at 60 fps about 0.2 percent of the
		// gap is left after 1.2 s, and the tiles are not snapped to the exact targets.
		while(DeltaTime<1.2f) {
			DeltaTime+=Time.deltaTime;
	        Tablet1.position = Vector3.Lerp(Tablet1.transform.position, TargetPosition1, Time.deltaTime * smooth);
	        Tablet2.position = Vector3.Lerp(Tablet2.transform.position, TargetPosition2, Time.deltaTime * smooth);
			yield return new WaitForSeconds(0);
		}
		// Swapping the two entries keeps each index naming the tile now in that slot, which
		// CheckTiles relies on.
		for(int i=0; i<Tiles.Count; i++) {
			if(Tiles[i] == Tablet1) {
				Tiles[i] = Tablet2;
			} else
			if(Tiles[i] == Tablet2) {
				Tiles[i] = Tablet1;
			}
		}		
		Tablet1.GetChild(0).animation.Play("Lower");
		Tablet2.GetChild(0).animation.Play("Lower");
		yield return new WaitForSeconds(Tablet1.GetChild(0).animation.GetClip("Lower").length);
		if(PlaceSound != null){
		AudioManager.PlaySFX(PlaceSound);
		}
		// Releases the lockout raised in GlowOut; CheckTiles raises its own while it runs.
		SkippableLockout.Subtract();
		StartCoroutine("CheckTiles");
	}

	IEnumerator CheckTiles() {
		SkippableLockout.Add();
		bool Completeable = true;

		// Without CanPlay it releases its lockout and ends before changing letters or the
		// selection.
		if(!CanPlay.Value) {
		    SkippableLockout.Subtract();
		    yield return 0;
		    yield break;
		}
		
		// Slot 0 sets LetterParents[0], slot 1 sets 1 and 5, slot 3 sets 2 and 4, slot 4 sets 3;
		// each block sends its own letters, and any wrong block clears Completeable.
		if(Tiles[0].name == "Block A") {
			LetterParents[0].SendMessage("UpdateLetter", 'H', SendMessageOptions.DontRequireReceiver);
		} else {
			Completeable = false;
			if(Tiles[0].name == "Block B") {
			    LetterParents[0].SendMessage("UpdateLetter", 'S', SendMessageOptions.DontRequireReceiver);
			}
			if(Tiles[0].name == "Block C") {
			    LetterParents[0].SendMessage("UpdateLetter", 'A', SendMessageOptions.DontRequireReceiver);
			}
			if(Tiles[0].name == "Block D") {
			    LetterParents[0].SendMessage("UpdateLetter", 'N', SendMessageOptions.DontRequireReceiver);
			}
			if(Tiles[0].name == "Block E") {
			    LetterParents[0].SendMessage("UpdateLetter", 'E', SendMessageOptions.DontRequireReceiver);
			}
		}
		if(Tiles[1].name == "Block B") {
			LetterParents[1].SendMessage("UpdateLetter", 'U', SendMessageOptions.DontRequireReceiver);
			LetterParents[5].SendMessage("UpdateLetter", 'Y', SendMessageOptions.DontRequireReceiver);
		} else {
			Completeable = false;
		    if(Tiles[1].name == "Block A") {
			    LetterParents[1].SendMessage("UpdateLetter", 'I', SendMessageOptions.DontRequireReceiver);
			    LetterParents[5].SendMessage("UpdateLetter", 'L', SendMessageOptions.DontRequireReceiver);
			}
			if(Tiles[1].name == "Block C") {
			    LetterParents[1].SendMessage("UpdateLetter", 'B', SendMessageOptions.DontRequireReceiver);
			    LetterParents[5].SendMessage("UpdateLetter", 'C', SendMessageOptions.DontRequireReceiver);
			}
			if(Tiles[1].name == "Block D") {
			    LetterParents[1].SendMessage("UpdateLetter", 'O', SendMessageOptions.DontRequireReceiver);
			    LetterParents[5].SendMessage("UpdateLetter", 'R', SendMessageOptions.DontRequireReceiver);
			}
			if(Tiles[1].name == "Block E") {
			    LetterParents[1].SendMessage("UpdateLetter", 'F', SendMessageOptions.DontRequireReceiver);
			    LetterParents[5].SendMessage("UpdateLetter", 'G', SendMessageOptions.DontRequireReceiver);
			}
		}
		// Slot 2 sends no letters but must still hold Block C for completion.
		if(Tiles[2].name == "Block C") {

		} else {
			Completeable = false;
		}
		if(Tiles[3].name == "Block D") {
			LetterParents[2].SendMessage("UpdateLetter", 'N', SendMessageOptions.DontRequireReceiver);
			LetterParents[4].SendMessage("UpdateLetter", 'R', SendMessageOptions.DontRequireReceiver);
		} else {
			Completeable = false;
		    if(Tiles[3].name == "Block A") {
			    LetterParents[2].SendMessage("UpdateLetter", 'H', SendMessageOptions.DontRequireReceiver);
			    LetterParents[4].SendMessage("UpdateLetter", 'L', SendMessageOptions.DontRequireReceiver);
			}
			if(Tiles[3].name == "Block B") {
			    LetterParents[2].SendMessage("UpdateLetter", 'S', SendMessageOptions.DontRequireReceiver);
			    LetterParents[4].SendMessage("UpdateLetter", 'Y', SendMessageOptions.DontRequireReceiver);
			}
			if(Tiles[3].name == "Block C") {
			    LetterParents[2].SendMessage("UpdateLetter", 'A', SendMessageOptions.DontRequireReceiver);
			    LetterParents[4].SendMessage("UpdateLetter", 'C', SendMessageOptions.DontRequireReceiver);
			}
			if(Tiles[3].name == "Block E") {
			    LetterParents[2].SendMessage("UpdateLetter", 'E', SendMessageOptions.DontRequireReceiver);
			    LetterParents[4].SendMessage("UpdateLetter", 'G', SendMessageOptions.DontRequireReceiver);
			}
		}
		if(Tiles[4].name == "Block E") {
			LetterParents[3].SendMessage("UpdateLetter", 'G', SendMessageOptions.DontRequireReceiver);
		} else {
			Completeable = false;
		    if(Tiles[4].name == "Block A") {
			    LetterParents[3].SendMessage("UpdateLetter", 'L', SendMessageOptions.DontRequireReceiver);
			}
			if(Tiles[4].name == "Block B") {
			    LetterParents[3].SendMessage("UpdateLetter", 'Y', SendMessageOptions.DontRequireReceiver);
			}
			if(Tiles[4].name == "Block C") {
			    LetterParents[3].SendMessage("UpdateLetter", 'C', SendMessageOptions.DontRequireReceiver);
			}
			if(Tiles[4].name == "Block D") {
			    LetterParents[3].SendMessage("UpdateLetter", 'R', SendMessageOptions.DontRequireReceiver);
			}
		}

        // Only a player solve completes here; during a skip, Skip completes the game itself.
        if (Completeable && !SkipGame) {
            InternalComplete = true;
			if(CompleteClip != null){
			AudioManager.PlaySFX(CompleteClip);
			}
			CompleteQueue.StartActionQueue();
			Debug.Log("### End Minigame " + "( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###");
			Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
			Appearance.CrossfadeTime = 0.25f;
        }

		// Clearing both picks ends the swap: SetTablet accepts new picks and Skip's waits on
		// Tablet1 and Tablet2 return.
		Tablet1 = null;
		Tablet2 = null;
		SkippableLockout.Subtract();
		yield return 0;
	}

	/// <summary>
	/// When Complete is already set at load, it performs Skip's solving swaps instantly, moving
	/// positions and Tiles entries without animation or lockouts, then shows the solved letters.
	/// </summary>
	void Start() {
        InternalComplete = Complete.Value;
		if(Complete.Value){
		    Vector3[] SwapPositions;
		    SwapPositions = new Vector3[2];
		    for(int i=0; i<Tiles.Count; i++) {
		        switch(i) {
			    case 0:
			        if(Tiles[i].name != "Block A") {
						SwapPositions[0] = Tiles[i].position;
						Tablet1 = Tiles[i];
						for(int j=1; j<Tiles.Count; j++) {
							if(Tiles[j].name == "Block A") {
								SwapPositions[1] = Tiles[j].position;
						        Tablet2 = Tiles[j];
							}
						}
					}
				    break;
				case 1:
				    if(Tiles[i].name != "Block B") {
						SwapPositions[0] = Tiles[i].position;
						Tablet1 = Tiles[i];
						for(int j=2; j<Tiles.Count; j++) {
							if(Tiles[j].name == "Block B") {
								SwapPositions[1] = Tiles[j].position;
						        Tablet2 = Tiles[j];
							}
						}
					}
				    break;
				case 2:
				    if(Tiles[i].name != "Block C") {
						SwapPositions[0] = Tiles[i].position;
						Tablet1 = Tiles[i];
						for(int j=3; j<Tiles.Count; j++) {
							if(Tiles[j].name == "Block C") {
								SwapPositions[1] = Tiles[j].position;
						        Tablet2 = Tiles[j];
							}
						}
					}
				    break;
				case 3:
				    if(Tiles[i].name != "Block D") {
						SwapPositions[0] = Tiles[i].position;
						Tablet1 = Tiles[i];
						for(int j=4; j<Tiles.Count; j++) {
							if(Tiles[j].name == "Block D") {
								SwapPositions[1] = Tiles[j].position;
						        Tablet2 = Tiles[j];
							}
						}
					}
				    break;
				case 4:
				    break;
				}
				// Only a slot that was wrong picked a pair; it is cleared once swapped.
				if(Tablet1 == null)
					continue;
				// The wrong tile in slot i moves to where the matching block was, and that block
				// moves into slot i.
				Tablet1.position = SwapPositions[1];
				Tablet2.position = SwapPositions[0];
		        for(int j=0; j<Tiles.Count; j++) {
			        if(Tiles[j] == Tablet1) {
				        Tiles[j] = Tablet2;
			        } else
			        if(Tiles[j] == Tablet2) {
				        Tiles[j] = Tablet1;
			        }
		        }		
				Tablet1 = null;
				Tablet2 = null;
			}
		    LetterParents[0].SendMessage("UpdateLetter", 'H', SendMessageOptions.DontRequireReceiver);
		    LetterParents[1].SendMessage("UpdateLetter", 'U', SendMessageOptions.DontRequireReceiver);
		    LetterParents[2].SendMessage("UpdateLetter", 'N', SendMessageOptions.DontRequireReceiver);
		    LetterParents[3].SendMessage("UpdateLetter", 'G', SendMessageOptions.DontRequireReceiver);
		    LetterParents[5].SendMessage("UpdateLetter", 'Y', SendMessageOptions.DontRequireReceiver);
		    LetterParents[4].SendMessage("UpdateLetter", 'R', SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// On the first frame CanPlay holds and the game is not complete, CheckTiles shows the starting
	/// letters; if already complete, the solved letters are shown once.
	/// </summary>
	void Update() {
		if(CanPlay.Value && !FirstRun && !Complete.Value) {
			FirstRun = true;
			StartCoroutine("CheckTiles");
		} else
		if(Complete.Value && !FirstRun) {
		    FirstRun = true;
		    LetterParents[0].SendMessage("UpdateLetter", 'H', SendMessageOptions.DontRequireReceiver);
		    LetterParents[1].SendMessage("UpdateLetter", 'U', SendMessageOptions.DontRequireReceiver);
		    LetterParents[2].SendMessage("UpdateLetter", 'N', SendMessageOptions.DontRequireReceiver);
		    LetterParents[3].SendMessage("UpdateLetter", 'G', SendMessageOptions.DontRequireReceiver);
		    LetterParents[4].SendMessage("UpdateLetter", 'R', SendMessageOptions.DontRequireReceiver);
		    LetterParents[5].SendMessage("UpdateLetter", 'Y', SendMessageOptions.DontRequireReceiver);
		}

        // Registration needs the open zoom-up to match this state's ZoomupName with the state
        // enabled and not completed; it also refreshes the letters and logs the minigame start.
        if(Zoomup.Current != null && !isRegistered && Zoomup.Current.name == CurrentStateInfo().ZoomupName
			 && CurrentStateInfo().enabled && !CurrentStateInfo().completed)
        {
            HintStatus.RegisteredHintUser = this;
            isRegistered = true;
	        HintInstruction.ShowText(Instructions);
			StartCoroutine("CheckTiles");
			Debug.Log("### Start Minigame " + "( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###");
			Veltalia.HogAnalytics.startMinigame(MinigameName, DifficultyManager.GetDifficultyString());
        } else if (isRegistered && (Zoomup.Current == null || Zoomup.Current.name != CurrentStateInfo().ZoomupName || !CurrentStateInfo().enabled || CurrentStateInfo().completed) )
        {
            isRegistered = false;
            HintStatus.RegisteredHintUser = null;
        }
	}
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Veltalia;

/// <summary>
/// Drives the peg-and-string puzzle: pegs are indexed by their position in CorrectPegOrder, a
/// string is spawned for each accepted link, and the puzzle finishes only when peg 27 is reached
/// from peg 26 after exactly 25 counted links.
/// </summary>
public class StringController : MonoBehaviour, IMetaStateControlled, IHintUser {

    private const string MinigameName = "String";
    private bool isRegistered = false;

    public TaggedText Instructions;
    protected MetaState m_controller = null;
    public MinigameInfo[] m_stateInfo = new MinigameInfo[0];
    private bool m_setCurrentState = false;

    public GameObject StringPrefab;
    private System.Collections.Generic.List<GameObject> Strings = new List<GameObject>();
    private List<StringInput> Pegs;					// Variable for all of the StringInputs in the prefab.
    public List<Transform> CorrectPegOrder;			// Array of obeject transforms in the order they are correct in hierarchy view, starting left to right top to bottom.
    public StateBool Enabled;						// Determines if this script is enabled.
    public StateBool Complete;						// Determines if this puzzle has been completed.
    public ActionQueue CompleteQueue;
    public ActionQueue FailedQueue;
    public StateBool Half;							// Used to set the state of Sidonie's sprite to half when the middle string is placed.
    public StateBool Low;							// Used to set the state of Sidonie's sprite to almost opaque when almost completed. 
    public StateBool Done;
    private int CurrentPeg;							// Used to determine where the next peg will be placed.
    private int LastPeg;							// Used to determine the previous PegID to remove usedlocking
    private int PegCount;							// Used to signal a reset when the player selects the first peg again.
    private bool Translating;						// Used to determine if the strong is currently translating across the screen.

    private bool SkipGame;
    public HintMode GetHintMode() {
        return HintMode.SKIP;
    }

    public HintUsageMode OnHintRequest() {
        HintStatus.RegisteredHintUser = null;
        StartCoroutine("Skip");
        return HintUsageMode.CONSUME;
    }

    public MetaState Controller
	{
		get
		{
			// need to check for editor or menu items won't work
			if ((Application.isEditor && !Application.isPlaying) || !m_controller)
			{
				m_controller = MetaState.FindController( transform );
			} 
			return m_controller;
		}
		set { m_controller = value; }
	}
	
	public void SyncToMetaState() {
	}
	
	public MinigameInfo CurrentStateInfo()
	{
		return m_stateInfo[ Controller.State ];
	}
	
	// callback for state change
	public void OnMetaStateChange()
	{
		if (Controller == null) {
			Debug.LogWarning(name + " cannot handle callback without MetaState component");
			return;
		}	
		
		if (Controller.State >= m_stateInfo.Length) {
			Debug.LogWarning(name + " lacks info for state " + Controller.State + ", is it synced?");
			return;
		}
		
		if (m_setCurrentState == false)
		{
			m_setCurrentState = true;
		}
		else
		{
		}
	}

    public AudioClip CompleteClip;
    public AudioClip SwapClip;


    /// <summary>
    /// Hint skip clicks every peg from index 2 onward at 0.25 second steps; indices 0 and 1 are
    /// skipped because the opening string from 0 to 1 is already laid; links the player made are
    /// reset first. The SkipGame guard stops a second hint from starting a parallel run, and the
    /// lockout is held until the final 2.5 second wait ends.
    /// </summary>
    IEnumerator Skip() {
        if (SkipGame) {
            yield break;
        }
        SkippableLockout.Add();
        HintStatus.RegisteredHintUser = null;
        SkipGame = true;
        if (PegCount > 0) {
            SkippableLockout.Add();
            yield return StartCoroutine(ResetGame());
        }
        for (var i = 2; i < Pegs.Count; ++i) {
            Pegs[i].Skip();
            yield return new WaitForSeconds(0.25f);
        }
        yield return new WaitForSeconds(2.5f);
        SkippableLockout.Subtract();
    }


    void Start() {
		Done.Value = false;
		Low.Value = false;
		Half.Value = false;
		PegCount = 0;
		Pegs = new List<StringInput>();	
		for(int i = 0; i < CorrectPegOrder.Count; i++) {
			Pegs.Add(CorrectPegOrder[i].GetComponent<StringInput>());
		}
	}

    // check that this peg wasn't the last ring left of its adjacents
    public void CheckUsed() {
        // During a skip the pegs are clicked in order regardless of used neighbours, so a dead end
        // must not trigger a reset partway through.
        if (SkipGame) {
            return;
        }
        var Free = false;
        // Adjacents hold PinIDs, which double as indices into Pegs; an ID outside the list would
        // throw here.
        for (var i = 0; i < Pegs[CurrentPeg].Adjacents.Count; ++i) {
            if (Pegs[Pegs[CurrentPeg].Adjacents[i]].IsUsed() == false) {
                Free = true;
            }
        }
        // If every neighbour of the current peg is used, the player cannot move on, so the puzzle
        // restarts on its own.
        if (Free == false) {
            Reset();
        }
    }

	// this is the big function for selection. checks to see if correct pin, if current pin, and if last needed pin
	public void SetTarget(int PinID) {
        if (Complete.Value || Enabled.Value == false) {
            return;
        }
		// if we have reached the last needed pin, complete the puzzle
		if(PinID == 27 && CurrentPeg == 26) {
			// win string puzze
			if(PegCount == 25) {
                if (CompleteClip != null) {
                    AudioManager.PlaySFX(CompleteClip);
                }
                if (CompleteQueue != null) {
                    CompleteQueue.StartActionQueue();
                }
                else if (Zoomup.Current != null) {
                    Zoomup.Current.Close();
                }
                Debug.Log("### End Minigame ( String, "+DifficultyManager.GetDifficultyString()+") ###");
                HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), SkipGame == false);
			}
			else {
				Reset();
			}
		}
		// if it was the correct peg, check to see if it worked
		else {
			int NewIndex = Strings.Count;
			// The string is stretched along x to the peg distance and turned to face the new peg;
			// for a 3 by 4 gap, length is 5 and rotation is about 53 degrees.
			float xDist = Pegs[PinID].transform.position.x - Pegs[CurrentPeg].transform.position.x;
			float yDist = Pegs[PinID].transform.position.y - Pegs[CurrentPeg].transform.position.y;
			float length = Mathf.Sqrt(xDist*xDist+yDist*yDist);
			float rotation = Mathf.Atan2(yDist,xDist)*180/3.14159f;
			Quaternion quat = new Quaternion();
			quat = Quaternion.identity;
			quat = Quaternion.Euler(0,0,rotation);
			Vector3 startpos = Pegs[CurrentPeg].transform.GetChild(0).GetChild(0).position;
			GameObject newString = (GameObject)Instantiate(StringPrefab, startpos, quat);
			Strings.Add(newString);
			newString.transform.parent = transform;
			Strings[NewIndex].transform.localScale = new Vector3(length,1,1);
			LastPeg = CurrentPeg;
			CurrentPeg = PinID;
			// Every peg relocks against the new current peg, so only unused neighbours of PinID
			// become clickable.
			for(int count = 0; count < Pegs.Count; count ++) {
				Pegs[count].Lock(PinID);
			}
			// Checked largest first so the 18th string gives the Low state and the 10th gives
			// Half; each fires only on the click that reaches that exact count.
			if(Strings.Count == 18) {
				Appearance.CrossfadeTime = 0.2f;
				Low.Value = true;
			}
			else if(Strings.Count == 10) {
				Appearance.CrossfadeTime = 0.2f;
				Half.Value = true;
			}
			PegCount ++;
		}
	}
	
	public int GetLast() {
		return(LastPeg);
	}

	IEnumerator ResetGame() {
		Done.Value = false;
		Low.Value = false;
		Half.Value = false;
		PegCount = 0;
		for(int i = 0; i < Pegs.Count; i ++) {
			Pegs[i].Reset();
		}
		// Strings vanish one every 0.1 seconds, newest first, the opening string too.
		for(int i = (Strings.Count - 1); i >= 0; i --) {
			yield return new WaitForSeconds(0.1f);
			Destroy(Strings[i]);
		}
		Strings.Clear();
		// Rebuilds the opening 0 to 1 link with the same maths as SetTarget, leaving peg 1 as the
		// current peg.
		CurrentPeg = 1;
		LastPeg = 0;
		for(int i = 0; i < Pegs.Count; i ++) {
			Pegs[i].Lock(1);
		}
		
		int NewIndex = Strings.Count;
		float xDist = Pegs[0].transform.position.x - Pegs[1].transform.position.x;
		float yDist = Pegs[0].transform.position.y - Pegs[1].transform.position.y;
		float length = Mathf.Sqrt(xDist*xDist+yDist*yDist);
		float rotation = Mathf.Atan2(yDist,xDist)*180/3.14159f;
		Quaternion quat = new Quaternion();
		quat = Quaternion.identity;
		quat = Quaternion.Euler(0,0,rotation);
		Vector3 startpos = Pegs[CurrentPeg].transform.GetChild(0).GetChild(0).position;
		GameObject newString = (GameObject)Instantiate(StringPrefab, startpos, quat);
		Strings.Add(newString);
		newString.transform.parent = transform;
		Strings[NewIndex].transform.localScale = new Vector3(length,1,1);

        // Balances the Add in Reset, which is done before the coroutine so the lockout covers the
        // whole staggered teardown.
        SkippableLockout.Subtract();
	}
	
	public void Reset() {
        SkippableLockout.Add();
        StartCoroutine(ResetGame());
    }

    void Update() {
        // Setup runs once per opening of the matching zoomup while the state is enabled and not
        // complete; isRegistered blocks repeats until the zoomup closes or the state changes. The
        // opening string is laid only on the first opening, so later openings keep the links made.
        if (Zoomup.Current != null && !isRegistered && Zoomup.Current.name == CurrentStateInfo().ZoomupName && CurrentStateInfo().enabled && ! CurrentStateInfo().completed) {
            HintStatus.RegisteredHintUser = this;
            HintInstruction.ShowText(Instructions);
            isRegistered = true;

            Debug.Log("### Start Minigame ( String, "+DifficultyManager.GetDifficultyString()+") ###");
            HogAnalytics.startMinigame(MinigameName, DifficultyManager.GetDifficultyString());

        if (Strings.Count == 0) {
        CurrentPeg = 1;
        LastPeg = 0;
        for (var i = 0; i < Pegs.Count; ++i) {
            Pegs[i].Lock(1);
        }

        var NewIndex = Strings.Count;
        var xDist = Pegs[0].transform.position.x - Pegs[1].transform.position.x;
        var yDist = Pegs[0].transform.position.y - Pegs[1].transform.position.y;
        var length = Mathf.Sqrt(xDist * xDist + yDist * yDist);
        var rotation = Mathf.Atan2(yDist, xDist) * 180 / 3.14159f;
        var quat = new Quaternion();
        quat = Quaternion.identity;
        quat = Quaternion.Euler(0, 0, rotation);
        var startpos = Pegs[CurrentPeg].transform.GetChild(0).GetChild(0).position;
        var newString = (GameObject)Instantiate(StringPrefab, startpos, quat);
        Strings.Add(newString);
        newString.transform.parent = transform;
        Strings[NewIndex].transform.localScale = new Vector3(length, 1, 1);
        }
        }
        else if (isRegistered) {
            // Leaving the zoomup, or the state becoming disabled or complete, drops the hint
            // registration so the next opening sets up again.
            if (!(Zoomup.Current != null && Zoomup.Current.name == CurrentStateInfo().ZoomupName && CurrentStateInfo().enabled
 && !CurrentStateInfo().completed)) {
                isRegistered = false;
                HintStatus.RegisteredHintUser = null;                          
 
                }
        }
    }
}

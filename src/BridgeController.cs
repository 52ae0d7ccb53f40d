/*
 * Runs a drag-and-drop puzzle in which four planks are carried onto a bridge. PlankSections,
 * FinalPositions and PlacedBools are parallel by index. Clicking a plank calls GrabPiece, which
 * stores its index in CurrentID and disables every plank's collider. Update keeps the held plank
 * at the input position, and OnInputUp accepts it only inside a box around this object, then
 * starts PlacePiece. PlacePiece eases the plank into place, marks it placed, re-enables the
 * unplaced planks and completes the game once all are placed. A hint request runs Skip instead,
 * which places the rest and completes the game itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BridgeController : MonoBehaviour, IMetaStateControlled, IHintUser {
    private const string MinigameName = "Bridge";
    
    private bool isRegistered = false;
    
    protected MetaState m_controller;
    private bool m_setCurrentState = false;
    public TaggedText Instructions;
    
    public MinigameInfo[] m_stateInfo = new MinigameInfo[0];
    
    public List<Transform> PlankSections;
    
    public List<Vector3> FinalPositions;
    
    public List<StateBool> PlacedBools;
    
    public StateBool Completed;
    
    public AudioClip CompleteClip;
	
	public AudioClip GrabSound;
	
	public AudioClip PlaceSound;
	public StateBool PlaySound;
	
	/// <summary>
	/// Skip sets this once and nothing clears it. It stops Update from registering again and keeps
	/// PlacePiece from completing the game a second time.
	/// </summary>
	private bool SkipGame = false;
	
    // our MetaState's parent GameObject
    public MetaState Controller {
        get {
            if(((Application.isEditor && !Application.isPlaying) || !m_controller)) {
                m_controller = MetaState.FindController(transform);
            }
            return m_controller;
        }
        set {
            m_controller = value;
        }
    }
    // required to implement IMetaStateControlled
    public void SyncToMetaState() {
    
    }
    
    public MinigameInfo CurrentStateInfo() {
        return m_stateInfo[Controller.State];
    }
   
    // Should handle the callback for change of metastate.
    public void OnMetaStateChange() {
        if(Controller == null) {
            Debug.LogWarning(name+" cannot handle callback without MetaState component");
            return;
        }
        if(Controller.State >= m_stateInfo.Length) {
            Debug.LogWarning(name+" lacks info for state "+Controller.State+", is it synced?");
            return;
        }
        
        if(!m_setCurrentState) {
            m_setCurrentState = true;
        } else {
            
        }
        
    }
    
    public HintMode GetHintMode() {
        return HintMode.SKIP;
    }
    
    public HintUsageMode OnHintRequest() {
        StartCoroutine("Skip");
		
        return HintUsageMode.CONSUME;
    }
	
	private IEnumerator Skip() {
		// A second hint during a skip returns at once, though OnHintRequest still reports the hint
		// as consumed.
		if(SkipGame) {
			yield break;
		}
		// Paired with the Subtract at the end of this coroutine.
		SkippableLockout.Add();
		isRegistered = false;
		HintStatus.RegisteredHintUser = null;
		// A held piece is let go, so Update stops pinning it to the input while it slides in.
		CurrentID = -1;
		
		SkipGame = true;
		
		for(int i = 0; i < PlankSections.Count; i++) {
			if(!PlacedBools[i].Value) {
				// Waits for each PlacePiece to finish before starting the next, so the planks
				// slide in one after another. Planks already placed are passed over.
				yield return StartCoroutine("PlacePiece", i);
			}
		}
		
		yield return new WaitForSeconds(2.5f);
		
		Completed.Value = true;
		
		Debug.Log("### End Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###");
		// SkipGame is already true here, so false is passed as the last argument, unlike the true
		// passed from PlacePiece.
		Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
		
		if(Zoomup.Current != null) {
            Zoomup.Current.Close();
        }
        
        if(CompleteClip != null) {
            AudioManager.PlaySFX(CompleteClip);
        }
		
		SkippableLockout.Subtract();
	}
    
    // Update is called once per frame.
    private void Update() {
        // Registers as the hint user once per entry into the matching zoomup, re-enabling all
        // plank colliders, but not while a skip runs; the else branch drops registration when the
        // zoomup closes or the state completes.
        if(!SkipGame && Zoomup.Current != null && !isRegistered && Zoomup.Current.name == CurrentStateInfo().ZoomupName && CurrentStateInfo().enabled && !CurrentStateInfo().completed) {
            HintStatus.RegisteredHintUser = this;
            HintInstruction.ShowText(Instructions);
            for(int i = 0; i < PlacedBools.Count; i++) {
                PlankSections[i].collider.enabled = true;
                PlankSections[i].SendMessage("UnlockGlow", SendMessageOptions.DontRequireReceiver);
            }
            isRegistered = true;
            
            Debug.Log("### Start Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###");
            Veltalia.HogAnalytics.startMinigame(MinigameName, DifficultyManager.GetDifficultyString());
        }
        else if(isRegistered && (Zoomup.Current == null || Zoomup.Current.name != CurrentStateInfo().ZoomupName || !CurrentStateInfo().enabled || CurrentStateInfo().completed)) {
            isRegistered = false;
            HintStatus.RegisteredHintUser = null;
        }
        if(CurrentID != -1) {
            // Holds the carried plank at the last input position, at a fixed z of -2510. This
            // repeats every frame until a drop is accepted or Skip clears CurrentID.
            PlankSections[CurrentID].position = new Vector3(HybridInput.LastInputPosition.x, HybridInput.LastInputPosition.y, -2510);
        }
    }
   
    /// <summary>
    /// Index of the plank being carried, or -1 when none is held.
    /// </summary>
    private int CurrentID = -1;
    
    public void GrabPiece(GameObject ClickedObject) {
        // The checks run in order and a later match wins. So "Plank12" selects index 1, and a name
        // with none of the digits 1 to 4 leaves CurrentID unchanged.
        if(ClickedObject.name.Contains("1")) {
            CurrentID = 0;
        }
        if(ClickedObject.name.Contains("2")) {
            CurrentID = 1;
        }
        if(ClickedObject.name.Contains("3")) {
            CurrentID = 2;
        }
        if(ClickedObject.name.Contains("4")) {
            CurrentID = 3;
        }
        
		if(GrabSound != null) {
			 AudioManager.PlaySFX(GrabSound);
		}
        
        // Disables every plank, the held one included, so no other plank can be picked up
        // mid-drag. PlacePiece turns the unplaced ones back on.
        for(int i = 0; i < PlankSections.Count; i++) {
            PlankSections[i].collider.enabled = false;
            PlankSections[i].SendMessage("LockGlow", SendMessageOptions.DontRequireReceiver);
        }
    }
    
    private void OnInputUp() {
        if(CurrentID == -1) {
            return;
        }
        
        // Each plank has its own x window relative to this transform and a shared y window of plus
        // or minus 100. For example, plank 0 is accepted at an x offset between -193 and -43. A
        // drop outside its window leaves CurrentID set, so Update keeps carrying the plank.
        Vector3 TestPosition = PlankSections[CurrentID].position;
        
        
        if(CurrentID == 0) {
            if(TestPosition.x > transform.position.x - 193 && TestPosition.x < transform.position.x - 43 && TestPosition.y > transform.position.y - 100.0f && TestPosition.y < transform.position.y + 100.0f) {
                StartCoroutine("PlacePiece", CurrentID);
				if(PlaceSound != null) {
					AudioManager.PlaySFX(PlaceSound);
				}
                CurrentID = -1;
            }
        }
        else if(CurrentID == 1) {
            if(TestPosition.x > transform.position.x - 145 && TestPosition.x < transform.position.x + 27 && TestPosition.y > transform.position.y - 100.0f && TestPosition.y < transform.position.y + 100.0f) {
                StartCoroutine("PlacePiece", CurrentID);
				if(PlaceSound != null) {
					AudioManager.PlaySFX(PlaceSound);
				}
                CurrentID = -1;
            }
        }
        else if(CurrentID == 2) {
            if(TestPosition.x > transform.position.x + 18  && TestPosition.x < transform.position.x + 193 && TestPosition.y > transform.position.y - 100.0f && TestPosition.y < transform.position.y + 100.0f) {
                StartCoroutine("PlacePiece", CurrentID);
				if(PlaceSound != null) {
					AudioManager.PlaySFX(PlaceSound);
				}
                CurrentID = -1;
            }
        }
        else if(CurrentID == 3) {
            if(TestPosition.x > transform.position.x + 48 && TestPosition.x < transform.position.x + 163 && TestPosition.y > transform.position.y - 100.0f && TestPosition.y < transform.position.y + 100.0f) {
                StartCoroutine("PlacePiece", CurrentID);
				if(PlaceSound != null) {
					AudioManager.PlaySFX(PlaceSound);
				}
                CurrentID = -1;
            }
        }
    }
    
    private IEnumerator PlacePiece(int ID) {
        while(true) {
            yield return 0;
            
            // Covers deltaTime * 5 of the remaining distance each frame, about 0.083 at 60 frames
            // per second, so the plank slows as it nears its target.
            PlankSections[ID].position = Vector3.Lerp(PlankSections[ID].position, FinalPositions[ID], Time.deltaTime * 5.0f);
            
            // Ends once x and y are both within 1 unit of the target. z is not compared, and the
            // plank stays where the lerp left it instead of being snapped.
            if(PlankSections[ID].position.x < FinalPositions[ID].x + 1.0f && PlankSections[ID].position.x > FinalPositions[ID].x - 1.0f && PlankSections[ID].position.y < FinalPositions[ID].y + 1.0f && PlankSections[ID].position.y > FinalPositions[ID].y - 1.0f) {
                PlacedBools[ID].Value = true;
                break;
            }
        }
        
        PlaySound.Value = true;
        
        bool Finished = true;
        
        // Any plank not yet placed is re-enabled and glow-unlocked, and it also marks the game as
        // not finished.
        for(int i = 0; i < PlacedBools.Count; i++) {
            if(!PlacedBools[i].Value) {
                
                PlankSections[i].collider.enabled = true;
                PlankSections[i].SendMessage("UnlockGlow", SendMessageOptions.DontRequireReceiver);
                
                Finished = false;
            }
        }
        
        // During a skip, Skip completes the game itself after its delay, so this block only ends a
        // game played through.
        if(Finished && !SkipGame) {
            Completed.Value = true;
            
            Debug.Log("### End Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###");
            Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
			
			if(Zoomup.Current != null) {
				Zoomup.Current.Close();
			}
			
			if(CompleteClip != null) {
				AudioManager.PlaySFX(CompleteClip);
			}
        }
    }
    
    private void Start() {
        // Clears every placed flag at start, so the puzzle begins with no plank placed.
        for(int i = 0; i < PlacedBools.Count; i++) {
            PlacedBools[i].Value = false;
        }
    }
}

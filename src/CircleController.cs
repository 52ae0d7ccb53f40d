/*
 * Runs a puzzle of six spinners, each solved when its z angle is 0. Start turns them away from
 * solved. Clicks reach Rotate through CircleInput. Once UsedBool is set, RotateTo turns a spinner
 * 90 degrees, locks its input while turning, and records in SpinnerBools whether it landed on 0.
 * When every spinner is solved, the CompletedBool action queue runs. A hint runs Skip, which turns
 * each unsolved spinner until it is solved and then completes the game itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CircleController : MonoBehaviour, IMetaStateControlled, IHintUser {
    private const string MinigameName = "Circles";
    
    private bool isRegistered = false;
    
    protected MetaState m_controller;
    private bool m_setCurrentState = false;
    public TaggedText Instructions;
    
    public List<Transform> Spinners;
    
    public List<StateBool> SpinnerBools;
    
    public ActionQueue CompletedBool;
    
    public StateBool UsedBool;
    public StateBool PlaySound;
    
    public MinigameInfo[] m_stateInfo = new MinigameInfo[0];
    
    public AudioClip CompleteClip;
    
    /// <summary>
    /// Skip sets this once. It blocks Update from registering and keeps RotateTo from completing
    /// the game during a skip.
    /// </summary>
    private bool SkipGame = false;
    
    public HintMode GetHintMode() {
        return HintMode.SKIP;
    }
    
    public HintUsageMode OnHintRequest() {
        HintStatus.RegisteredHintUser = null;
        StartCoroutine("Skip");
        return HintUsageMode.CONSUME;
    }
    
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
    
    private IEnumerator Skip() {
		if(SkipGame) {
			yield break;
		}
		SkippableLockout.Add();
		isRegistered = false;
		HintStatus.RegisteredHintUser = null;
		SkipGame = true;
		for(int i = 0; i < Spinners.Count; i++) {
			// A spinner needs at most four turns, one second apart, because each turn adds 90
			// degrees and only 0 counts as solved.
			while(!SpinnerBools[i].Value) {
				yield return StartCoroutine("RotateTo", i);
                yield return new WaitForSeconds(1.0f);
			}
		}
		
		yield return new WaitForSeconds(2.5f);
		
		if(CompleteClip != null) {
            AudioManager.PlaySFX(CompleteClip);
        }
		
		Debug.Log("### End Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###");
		Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
		
		// Reached only here during a skip, since RotateTo's completion block is closed once
		// SkipGame is set.
		CompletedBool.StartActionQueue();
		
		SkippableLockout.Subtract();
	}
    
    // Update is called once per frame.
    private void Update() {
        if(!SkipGame && Zoomup.Current != null && !isRegistered && Zoomup.Current.name == CurrentStateInfo().ZoomupName && CurrentStateInfo().enabled && !CurrentStateInfo().completed) {
            HintStatus.RegisteredHintUser = this;
            HintInstruction.ShowText(Instructions);
            isRegistered = true;
            
            Debug.Log("### Start Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###");
            Veltalia.HogAnalytics.startMinigame(MinigameName, DifficultyManager.GetDifficultyString());
        }
        else if(isRegistered && (Zoomup.Current == null || Zoomup.Current.name != CurrentStateInfo().ZoomupName || !CurrentStateInfo().enabled || CurrentStateInfo().completed)) {
            isRegistered = false;
            HintStatus.RegisteredHintUser = null;
        }
    }
    
    public void Rotate(int ID) {
        if(!UsedBool.Value) {
            return;
        }
        StartCoroutine("RotateTo", ID);
    }
    
    private void Start() {
        // These offsets are relative to each spinner's scene rotation. Starting from z 0, spinners
        // 0 and 4 need one turn to reach 0, spinners 2 and 3 need two, and spinners 1 and 5 need
        // three.
        Spinners[0].Rotate(new Vector3(0, 0, 270));
        Spinners[1].Rotate(new Vector3(0, 0, 90));
        Spinners[2].Rotate(new Vector3(0, 0, 180));
        Spinners[3].Rotate(new Vector3(0, 0, 180));
        Spinners[4].Rotate(new Vector3(0, 0, 270));
        Spinners[5].Rotate(new Vector3(0, 0, 90));
    }
    
    private IEnumerator RotateTo(int ID) {
        
        PlaySound.Value = true;
        
        // If the spinner carries a CircleInput, Lock makes it ignore clicks until the Unlock
        // below.
        Spinners[ID].SendMessage("Lock", SendMessageOptions.DontRequireReceiver);
        
        // The target is the current angle plus 90, snapped to 90, 180 or 270 when within 5
        // degrees, and otherwise 0. For example, a reading of 270 gives 360, which falls to the
        // else branch and targets 0.
        int TargetZ = (int)Spinners[ID].rotation.eulerAngles.z + 90;
        // The spinner is marked unsolved while it turns, so a finished check cannot count it
        // midway.
        SpinnerBools[ID].Value = false;
        
        if(TargetZ < 95 && TargetZ > 85) {
            TargetZ = 90;
            Spinners[ID].rotation.eulerAngles.Set(0, 0, 0);
        }
        else if(TargetZ < 185 && TargetZ > 175) {
            TargetZ = 180;
            Spinners[ID].rotation.eulerAngles.Set(0, 0, 90);
        }
        else if(TargetZ < 275 && TargetZ > 265) {
            TargetZ = 270;
            Spinners[ID].rotation.eulerAngles.Set(0, 0, 180);
        }
        else {
            TargetZ = 0;
            Spinners[ID].rotation.eulerAngles.Set(0, 0, 270);
        }
        
        yield return 0;
        
        // Steps 5 degrees a frame until within 1 degree of the target, measured around the circle
        // so that a reading just below 360 counts as near a target of 0.
        while(Mathf.Repeat(Spinners[ID].rotation.eulerAngles.z - TargetZ + 1, 360) > 2) {
            Spinners[ID].Rotate(0, 0, 5);
            yield return 0;
        }
        
        // Snaps to the exact target so the 5 degree steps do not leave small errors that build up
        // over turns.
        Quaternion Rot = new Quaternion();
        Rot.eulerAngles = new Vector3(0, 0, TargetZ);
        Spinners[ID].rotation = Rot;
        
        Spinners[ID].SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
        
        if(TargetZ == 0) {
            SpinnerBools[ID].Value = true;
        }
        else {
            SpinnerBools[ID].Value = false;
        }
        
        bool Finished = true;
        
        // SpinnerBools needs an entry for every spinner.
        for(int i = 0; i < Spinners.Count; i++) {
            if(!SpinnerBools[i].Value) {
                Finished = false;
            }
        }
        
        if(Finished && !SkipGame) {
            
            if(CompleteClip != null) {
                AudioManager.PlaySFX(CompleteClip);
            }
            
            
            Debug.Log("### End Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###");
            Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
            
            CompletedBool.StartActionQueue();
        }
    }
}

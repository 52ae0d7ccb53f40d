/*
 * Runs a puzzle of sliders that each step through five poses; it finishes when every slider rests
 * on its own end position, and it offers a skip through the hint system. While a slider moves it
 * locks every slider through LockInput, then calls UnlockInput and CheckComplete. CheckComplete
 * either ends the game or unlocks input again. Skip steps each unfinished slider until it is in
 * place, and Update registers this object as hint user while its zoom-up is open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PortraitSliderController : MonoBehaviour, IMetaStateControlled, IHintUser {
	bool isRegistered = false;
	
	// Track meta state for multiple levels
	protected MetaState m_controller;
    public MetaState Controller {
		get {
            if (Application.isEditor && !Application.isPlaying || !m_controller) {
                m_controller = MetaState.FindController(transform);
            }
            return m_controller;
        }
        set { m_controller = value; }
    }
    bool m_setCurrentState = false;
    
    public void SyncToMetaState() {
    }
    
    public MinigameInfo[] m_stateInfo = new MinigameInfo[0];
    public MinigameInfo CurrentStateInfo() {
		return m_stateInfo[Controller.State];
    }
    
    public void OnMetaStateChange() {
        if (Controller == null) {
            Debug.LogWarning(name + " cannot handle callback without MetaState component");
            return;
        }
        if (Controller.State >= m_stateInfo.Length) {
            Debug.LogWarning(name + " lacks info for state " + Controller.State + ", is it synced?");
            return;
        }
        if (!m_setCurrentState) {
            m_setCurrentState = true;
        }
        else {
        }
    }
    
    public HintMode GetHintMode() {
        return HintMode.SKIP;
    }
    
    public HintUsageMode OnHintRequest() {
        // Skip also clears the hint user when it starts.
        HintStatus.RegisteredHintUser = null;
        StartCoroutine("Skip");
        
        return HintUsageMode.CONSUME;
    }
    
    public TaggedText Instructions;

	public StateBool ItemUsed;
	public StateBool Complete;
	public ActionQueue CompleteQueue;
	
	public List<PortraitSliderInput> Sliders;
	
	bool SkipGame = false;

    public AudioClip CompleteClip;
    public AudioClip SwapClip;
    
    public void LockInput() {
    	for(int i = 0; i < Sliders.Count; i++) {
    		Sliders[i].LockInput();
    	}
    }
    
    public void UnlockInput() {
    	for(int i = 0; i < Sliders.Count; i++) {
    		Sliders[i].UnlockInput();
    	}
    }
	
	public void CheckComplete()
	{
		bool IsComplete = true;
		for(int i = 0; i < Sliders.Count; i++) {
			if(!Sliders[i].Complete()) {
				IsComplete = false;
			}
		}
		// During a skip this only unlocks input and leaves completion to Skip. Otherwise, once
		// every slider reports Complete, it sets the flag, plays the sound, logs success and
		// closes the open zoom-up.
		if(IsComplete && !SkipGame) {
			Complete.Value = true;
            if (CompleteClip != null) {
                AudioManager.PlaySFX(CompleteClip);
            }

			Debug.Log("### End Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###");
			Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
			
			if(Zoomup.Current!=null) {
				Zoomup.Current.Close();
			}
		}
		else {
			// Runs after every move that leaves the puzzle unfinished; the moving slider has
			// already unlocked input in MoveToNext before calling here.
			UnlockInput();
		}
	}
	
	IEnumerator Skip() {
        if (SkipGame) {
            yield break;
        }
        SkippableLockout.Add();
        HintStatus.RegisteredHintUser = null;
		
		SkipGame = true;
   		for(int i = 0; i < Sliders.Count; i++) {
   			// A slider's Skip is ignored while it is locked, and each step locks every slider
   			// until it ends. So after the move finishes, stepping i back retries the same slider
   			// until it reaches EndPos.
   			if(!Sliders[i].Complete()) {
   				Sliders[i].Skip();
   				yield return 0;
   			}
   			while(Sliders[i].IsTransitioning()) {
   				yield return 0;
   			}
   			if(!Sliders[i].Complete()) {
   				i--;
   				yield return 0;
   			}
		}
   		
		// The steps ran with SkipGame set, so CheckComplete did not finish the game. Completion is
		// done here after 2.5 seconds, with the success flag passed as false.
		yield return new WaitForSeconds(2.5f);
		Complete.Value = true;
        if (CompleteClip != null) {
            AudioManager.PlaySFX(CompleteClip);
        }

    	Debug.Log("### End Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###");
    	Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
    	
    	if(Zoomup.Current!=null) {
			Zoomup.Current.Close();
		}

        SkippableLockout.Subtract();
   	}
   	
   	const string MinigameName = "Portrait Slider";
   	
	void Update() {
		if(Zoomup.Current!=null && !isRegistered && Zoomup.Current.name == CurrentStateInfo().ZoomupName && CurrentStateInfo().enabled && !CurrentStateInfo().completed) {
			HintStatus.RegisteredHintUser = this;
			HintInstruction.ShowText(Instructions);
			isRegistered = true;

            Debug.Log("### Start Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###");
            Veltalia.HogAnalytics.startMinigame(MinigameName, DifficultyManager.GetDifficultyString());
		}
		else if(isRegistered
			&&(Zoomup.Current==null || Zoomup.Current.name != CurrentStateInfo().ZoomupName || !CurrentStateInfo().enabled || CurrentStateInfo().completed))
		{
			isRegistered = false;
			HintStatus.RegisteredHintUser = null;
		}
	}
}

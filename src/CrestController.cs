/*
 * Registers as the hint user while the crest zoomup is open and, on a hint, plays the puzzle out
 * by raising CompleteInt step by step. Update registers once per entry into the matching zoomup
 * and releases when the zoomup closes or the state completes, without consulting SkipGame. This
 * class writes CompleteInt and CompletedBool only in Skip.
 */
using UnityEngine;
using System.Collections;

public class CrestController : MonoBehaviour, IMetaStateControlled, IHintUser {
    private const string MinigameName = "Crest";
    
    private bool isRegistered = false;
    
    protected MetaState m_controller;
    private bool m_setCurrentState = false;
    public TaggedText Instructions;
    
    public MinigameInfo[] m_stateInfo = new MinigameInfo[0];
    
    public StateInt CompleteInt;
    
    public StateBool CompletedBool;
    
    public AudioClip CompleteClip;
    
    private bool SkipGame = false;
    
    public HintMode GetHintMode() {
        return HintMode.SKIP;
    }
    
    public HintUsageMode OnHintRequest() {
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
        // A repeat hint during a skip returns at once, though OnHintRequest still reports CONSUME.
        if(SkipGame) {
			yield break;
		}
		SkippableLockout.Add();
		HintStatus.RegisteredHintUser = null;
		
		SkipGame = true;
        // Raises CompleteInt thirteen times, 1.5 seconds apart. Together with the 2 second wait
        // after it, the skip takes 21.5 seconds before completion.
        for(int i = 0; i < 13; i++) {
            CompleteInt.Value++;
            yield return new WaitForSeconds(1.5f);
        }
		yield return new WaitForSeconds(2.0f);
		// isRegistered stays true through the count, so Update's first branch cannot register this
		// controller again after Skip cleared RegisteredHintUser.
		isRegistered = false;
		CompletedBool.Value = true;
		
		Debug.Log("### End Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###");
		// SkipGame is true here, so false is passed as the last argument.
		Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
		
		if(Zoomup.Current != null) {
            Zoomup.Current.Close();
        }
        
        if(CompleteClip != null) {
            AudioManager.PlaySFX(CompleteClip);
        }
		
		// Pairs with the Add at the start of the skip.
		SkippableLockout.Subtract();
    }
    
    // Update is called once per frame.
    private void Update() {
        // On entry it shows Instructions and reports the minigame start to analytics.
        if(Zoomup.Current != null && !isRegistered && Zoomup.Current.name == CurrentStateInfo().ZoomupName && CurrentStateInfo().enabled && !CurrentStateInfo().completed) {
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
}

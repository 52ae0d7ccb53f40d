/*
 * Runs a tile-swapping puzzle in which the player picks two tiles, and those tiles rise, slide
 * into each other's places and lower. After each swap every tile is checked against its slot, and
 * the board is solved when the tile at index i is named "Tile i+1". Tiles report taps through
 * SetDial, which fills Dial1 and then Dial2. GlowOut raises each selected tile and starts
 * SwapTiles once both are set, and SwapTiles hands off to CheckTiles, which clears both
 * selections. Update registers this object as the hint user while its zoom view is open, and a
 * hint request runs Skip, which solves the board by driving the same SetDial path.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class DoorBlockController : MonoBehaviour, IMetaStateControlled, IHintUser {
    
    /// <summary>
    /// Name passed to the start and end analytics calls.
    /// </summary>
    private const string MinigameName = "Door Block";
    
    /// <summary>
    /// Cache behind the Controller property; it is looked up again when empty or while editing
    /// outside play mode.
    /// </summary>
    protected MetaState m_controller;
    /// <summary>
    /// Tracks whether this object is the registered hint user, so Update registers, shows
    /// instructions and logs the start only once per opening of the zoom view.
    /// </summary>
    bool isRegistered = false;
    bool m_setCurrentState;
    
    public TaggedText Instructions;
    /// <summary>
    /// List order is the board order: slot i is correct when it holds the transform named "Tile
    /// i+1", and SwapTiles exchanges entries as tiles move.
    /// </summary>
    public List<Transform> Tiles;
    public StateBool Complete;
    public StateBool ItemUsed;        // True when the tile puzzle should appear

    /// <summary>
    /// First and second selected tiles, or null when not selected; CheckTiles clears both after
    /// every swap.
    /// </summary>
    Transform Dial1, Dial2;
    /// <summary>
    /// True from the start of SwapTiles until CheckTiles resets it; Skip waits on it before acting.
    /// </summary>
    bool Translating;
    int Dial1Position, Dial2Position;
    /// <summary>
    /// Blocks SetDial while a rise or deselect delay runs, so taps cannot stack selections
    /// mid-animation; GlowIn and GlowOut release it.
    /// </summary>
    bool GlowLock;
    /// <summary>
    /// Set by Skip; while true, CheckTiles does not complete the puzzle, so Skip finishes it
    /// itself.
    /// </summary>
    bool SkipGame = false;
    public AudioClip CompleteClip, SwapClip;

    public HintMode GetHintMode() {
        return HintMode.SKIP;
    }
    
    /// <summary>
    /// Clears the registration so no further hint reaches this puzzle, then starts Skip by name and
    /// consumes the hint.
    /// </summary>
    public HintUsageMode OnHintRequest() {
        HintStatus.RegisteredHintUser = null;
        StartCoroutine("Skip");
        return HintUsageMode.CONSUME;
    }
    
    public MetaState Controller
    {
        set
        {
            m_controller = value;
        }
        get
        {
            // Unity's bool conversion treats an unassigned or destroyed m_controller as false,
            // which triggers a fresh lookup.
            if ((Application.isEditor && !Application.isPlaying || !m_controller))
                m_controller = MetaState.FindController(transform);

            return m_controller;
        }
    }

    public void SyncToMetaState()
    {
    }

    public MinigameInfo CurrentStateInfo()
    {
        // Controller.State must be a valid index into m_stateInfo, or this throws;
        // OnMetaStateChange checks the same range.
        return m_stateInfo[Controller.State];
    }
    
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
        
    }
    
    IEnumerator Skip() {
        // A second hint while Skip is already running returns at once.
        if(SkipGame) yield break;
        // Added here and subtracted at the very end, so the pair brackets the whole automatic
        // solve.
        SkippableLockout.Add();
        
        HintStatus.RegisteredHintUser = null;
        
        // Freeze
        for(int i = 0; i < Tiles.Count; i++) {
            Tiles[i].SendMessage("Lock", SendMessageOptions.DontRequireReceiver);
        }
        
        // If one tile is raised and nothing is moving, it is lowered and deselected so the solve
        // starts from an empty selection.
        if(Dial1 != null && Dial2 == null && !Translating) {
            Dial1.GetChild(0).animation.Play("Lower");
            yield return new WaitForSeconds(Dial1.GetChild(0).animation.GetClip("Lower").length);
            Dial1 = null;
        }
        while(Translating == true) {
            yield return 1;
        }
        
        SkipGame = true;
        // For each wrong slot, the tile there is selected, and then the tile named for that slot
        // is selected to trigger a swap. For example, with names Tile 2, Tile 1, Tile 3, slot 0
        // swaps the first two and the rest already match.
        for(int i = 0; i < Tiles.Count; i++) {
            // if correct, pass
            if(Tiles[i].name != "Tile " + (i + 1)) {
                Tiles[i].SendMessage("Swap", SendMessageOptions.DontRequireReceiver);
                yield return new WaitForSeconds(1f);
                for(int j = 0; j < Tiles.Count; j++) {
                        if(Tiles[j].name == "Tile " + (i + 1)) {
                        Tiles[j].SendMessage("Swap", SendMessageOptions.DontRequireReceiver);
                        yield return new WaitForSeconds(1f);
                    }
                }
            }
            while(Dial1 != null) yield return 0;
        }
        // Completion is done here because CheckTiles skips it while SkipGame is set.
        yield return new WaitForSeconds(2.5f);
        Complete.Value = true;
        Debug.Log("### End Minigame ( Door Block, " + DifficultyManager.GetDifficultyString() + ") ###");
        Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
        if(CompleteClip != null) AudioManager.PlaySFX(CompleteClip);
        if(Zoomup.Current != null) Zoomup.Current.Close();
        SkippableLockout.Subtract();
    }

    public void SetDial(Transform Dial, int Position) {
        // Taps are ignored once solved, before the item is used, or while a glow delay holds the
        // lock.
        if(Complete.Value || !ItemUsed.Value || GlowLock) {
            return;
        }

        // The skip branch mirrors the normal one but never sets GlowLock, so Skip's scripted
        // selections are not rejected by a pending lock.
        if(SkipGame) {
            if(Dial1 == null) {
                Dial1 = Dial;
                Dial1Position = Position;
                StartCoroutine("GlowOut", 1);
            }
            // if already selected, cancel it.
            else if(Dial == Dial1) {
                StopCoroutine("GlowOut");
                Dial1.GetChild(0).animation.Play("Lower");
                StartCoroutine("GlowIn", 1);
                Dial1 = null;
                Dial1Position = 0;
            }
            else if(Dial2 == null && Dial != Dial1) {
                Dial2 = Dial;
                Dial2Position = Position;
                StartCoroutine("GlowOut", 2);
            }
        }
        else {
            if(Dial1 == null) {
                Dial1 = Dial;
                Dial1Position = Position;
                GlowLock = true;
                StartCoroutine("GlowOut", 1);
            }
            // if i select it again, cancel dial 1. reset.
            else if(Dial == Dial1) {
                GlowLock = true;
                StopCoroutine("GlowOut");
                Dial1.GetChild(0).animation.Play("Lower");
                StartCoroutine("GlowIn", 1);
                Dial1 = null;
                Dial1Position = 0;
            }
            else if(Dial2 == null && Dial != Dial1) {
                GlowLock = true;
                Dial2 = Dial;
                Dial2Position = Position;
                StartCoroutine("GlowOut", 2);
            }
        }
    }
    
    /// <summary>
    /// Releases GlowLock 0.25 s after a deselection.
    /// </summary>
    IEnumerator GlowIn(int position) {
        yield return new WaitForSeconds(0.25f);
        GlowLock = false;
    }
    
    /// <summary>
    /// Maps slot 1 or 2 to that tile and its position, plays Rise after 0.25 s, starts SwapTiles
    /// once both tiles are chosen, and frees GlowLock 0.25 s later.
    /// </summary>
    IEnumerator GlowOut(int position) {
        Transform Dial = Dial1;
        if(position == 1) {
            Dial = Dial1; position = Dial1Position;
        }
        else if(position == 2) {
            Dial = Dial2; position = Dial2Position;
        }
        position--;
        yield return new WaitForSeconds(0.25f);
        Dial.GetChild(0).animation.Play("Rise");
        if(Dial1 != null && Dial2 != null) {
            StartCoroutine("SwapTiles");
        }
        yield return new WaitForSeconds(0.25f);
        GlowLock = false;
    }
    
    /// <summary>
    /// Releasing input with only a first tile chosen clears that selection.
    /// </summary>
    void OnInputUp() {
        if(Dial2 == null && Dial1 != null) {
            StartCoroutine("GlowIn", 1);
            Dial1 = null;
        }
    }

    IEnumerator SwapTiles() {
        Translating = true;

        // Targets are captured before moving, so each tile heads for the other's starting point.
        Vector3 TargetPosition1 = Dial2.position;
        Vector3 TargetPosition2 = Dial1.position;
        if(SwapClip != null) AudioManager.PlaySFX(SwapClip);
        float DeltaTime = 0;
        float smooth = 5f;

        yield return new WaitForSeconds(Dial1.GetChild(0).animation.GetClip("Rise").length);
        // Each frame, Lerp with t = deltaTime*5 closes a fraction of the remaining gap. At 60 fps
        // t is about 0.083, and after 72 frames (1.2 s) about 0.2% of the distance remains.
        while(DeltaTime < 1.2f) {
            DeltaTime += Time.deltaTime;
            Dial1.position = Vector3.Lerp(Dial1.transform.position, TargetPosition1, Time.deltaTime * smooth);
            Dial2.position = Vector3.Lerp(Dial2.transform.position, TargetPosition2, Time.deltaTime * smooth);
            yield return new WaitForSeconds(0);
        }
        
        // Exchanges the two list entries so index order matches the new board.
        for(int i = 0; i < Tiles.Count; i++) {
            if(Tiles[i] == Dial1) {
                Tiles[i] = Dial2;
            }
            else if(Tiles[i] == Dial2) {
                Tiles[i] = Dial1;
            }
        }
        
        // Holds Dial1Position before the exchange; the two SetPosition messages give each tile its
        // partner's old position.
        int dial2newpos = Dial1Position;
        Dial1.SendMessage("SetPosition", Dial2Position);
        Dial2.SendMessage("SetPosition", dial2newpos);

        Dial1.GetChild(0).animation.Play("Lower");
        Dial2.GetChild(0).animation.Play("Lower");
        yield return new WaitForSeconds(Dial1.GetChild(0).animation.GetClip("Lower").length);
        StartCoroutine("CheckTiles");
    }
    
    IEnumerator CheckTiles() {
        // Before the item is used, no check runs and the selections stay set.
        if(!ItemUsed.Value) { yield break; }
        
        yield return new WaitForSeconds(0);
        bool complete = true;
        // Every tile gets SetCorrect to drive its glow, and the board counts as complete only if
        // every slot matches.
        for(int i = 0; i < Tiles.Count; i++) {
            // if correct, pass
            if(Tiles[i].name != "Tile " + (i + 1)) {
                complete = false;
                Tiles[i].SendMessage("SetCorrect", false, SendMessageOptions.DontRequireReceiver);
            }
            else {
                Tiles[i].SendMessage("SetCorrect", true, SendMessageOptions.DontRequireReceiver);
            }
        }
        yield return new WaitForSeconds(0.25f);
        
        // Clearing both selections and Translating lets new taps in and releases Skip's waits.
        Dial1 = null;
        Dial2 = null;
        Translating = false;
        // In skip mode, completion is left to Skip.
        if(complete && !SkipGame) {
            Complete.Value = true;
            if( CompleteClip != null ) AudioManager.PlaySFX(CompleteClip);
            Debug.Log("### End Minigame ( Door Block, " + DifficultyManager.GetDifficultyString() + ") ###");
            Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
            if(Zoomup.Current != null) Zoomup.Current.Close();
        }
    }
    
    void Update() {
        // Registers only when the open zoom view is this state's ZoomupName, and the state is
        // enabled and not completed. It then enables tile glow and logs the minigame start.
        if(Zoomup.Current != null && !isRegistered && Zoomup.Current.name == CurrentStateInfo().ZoomupName && CurrentStateInfo().enabled && !CurrentStateInfo().completed) { // new game
            HintStatus.RegisteredHintUser = this;
            HintInstruction.ShowText(Instructions);
            isRegistered = true;
            for(int i = 0; i < Tiles.Count; i++) {
                Tiles[i].SendMessage("AllowGlow", SendMessageOptions.DontRequireReceiver);
            }

            Debug.Log("### Start Minigame ( Door Block, " + DifficultyManager.GetDifficultyString() + ") ###");
            Veltalia.HogAnalytics.startMinigame(MinigameName, DifficultyManager.GetDifficultyString());
        }
        else if(isRegistered) {
            // Unregisters as soon as any of those conditions lapses, so reopening the view counts
            // as a new game.
            if(Zoomup.Current == null || Zoomup.Current.name != CurrentStateInfo().ZoomupName || !CurrentStateInfo().enabled || CurrentStateInfo().completed) {
                isRegistered = false;
                HintStatus.RegisteredHintUser = null;
            }
        }
    }

	/// <summary>
	/// Per-state info indexed by Controller.State; it is empty until filled in, so CurrentStateInfo
	/// throws until then.
	/// </summary>
	public MinigameInfo[] m_stateInfo = new MinigameInfo[0];
}

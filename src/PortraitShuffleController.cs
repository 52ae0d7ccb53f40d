/*
 * Runs a 3-by-3 sliding-tile puzzle with eight pieces and one empty cell, and offers a skip
 * through the hint system. PieceArray holds the grid by column and row, and OpenPosX/OpenPosY mark
 * the empty cell. Start lays Pieces out in row-major order with (2,2) left empty. When
 * UpdatePositions is called with a moved piece's cell, the grid and that piece's parent change,
 * CheckComplete tests the layout, and UpdatePieces tells the new neighbours of the empty cell
 * which way they may slide. Update makes this object the hint user while its zoom-up is showing,
 * and a hint request runs Skip, which rebuilds the layout and replays SkipOrder as taps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PortraitShuffleController : MonoBehaviour, IMetaStateControlled, IHintUser {
	bool isRegistered = false;
	
	// Track meta state for multiple levels
	protected MetaState m_controller;
    /// <summary>
    /// Looks the MetaState up again from the transform when the editor is not in play mode, or when
    /// the cached reference is missing or destroyed. Otherwise the cached one is reused.
    /// </summary>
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
    /// <summary>
    /// Indexes m_stateInfo by the current meta state, so it throws when the state is past the
    /// array's end. Update calls this every frame, so the array must cover every state that is
    /// reached.
    /// </summary>
    public MinigameInfo CurrentStateInfo() {
		return m_stateInfo[Controller.State];
    }
    
    public void OnMetaStateChange() {
        if (Controller == null) {
            Debug.LogWarning(name + " cannot handle callback without MetaState component");
            return;
        }
        // A state with no entry is reported and ignored: with two entries in m_stateInfo, state 2
        // stops here.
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
        // Started by name so Skip runs as a coroutine over several seconds, while the hint is
        // consumed at once.
        StartCoroutine("Skip");

        return HintUsageMode.CONSUME;
    }
    
    public TaggedText Instructions;
    
   	/// <summary>
   	/// Column and row of the empty cell, each 0 to 2. UpdatePieces and UpdatePositions read them,
   	/// and Skip resets them to (2,2).
   	/// </summary>
   	public int OpenPosX = 0;
   	public int OpenPosY = 0;
   	
   	/// <summary>
   	/// Pieces[i] starts in cell x = i % 3, y = i / 3, in both Start and Skip, so at least eight
   	/// entries are needed: Pieces[5] starts at (2,1).
   	/// </summary>
   	public List<PortaitShuffleInput> Pieces;
   	/// <summary>
   	/// Grid indexed [column, row]; the empty cell holds null.
   	/// </summary>
   	private PortaitShuffleInput[,] PieceArray = new PortaitShuffleInput[3,3];
   	/// <summary>
   	/// One parent per cell in row-major order. UpdatePositions picks index 8 when a piece moves
   	/// into (2,2), so nine entries are needed.
   	/// </summary>
   	public List<Transform> PieceParents;
   	
   	bool Completed = false;
    public StateBool CompletedBool;
    
    bool SkipGame = false;
    
    /// <summary>
    /// Each entry is a 1-based row-major cell number from 1 to 9, and Skip taps the piece in that
    /// cell. The cell must hold a piece at that step.
    /// </summary>
    public List<int> SkipOrder;

    public AudioClip CompleteClip;
   	
   	IEnumerator Skip() {
        // A second hint request while a skip is running ends here.
        if (SkipGame) {
            yield break;
        }
        // Paired with the Subtract at the end of this coroutine.
        SkippableLockout.Add();
        HintStatus.RegisteredHintUser = null;
		
		SkipGame = true;
		// A piece still sliding from the player's tap stops; the reset below places it.
		for(int i = 0; i < Pieces.Count; i++) {
			Pieces[i].StopCoroutine("Move");
		}
   		
   		// Puts every piece back in its Start cell, whatever the player has done, so the taps in
   		// SkipOrder begin from a known layout.
   		PieceArray[0,0] = Pieces[0];
   		PieceArray[0,0].AdjustPos(0,0);
   		PieceArray[1,0] = Pieces[1];
   		PieceArray[1,0].AdjustPos(1,0);
   		PieceArray[2,0] = Pieces[2];
   		PieceArray[2,0].AdjustPos(2,0);
   		PieceArray[0,1] = Pieces[3];
   		PieceArray[0,1].AdjustPos(0,1);
   		PieceArray[1,1] = Pieces[4];
   		PieceArray[1,1].AdjustPos(1,1);
   		PieceArray[2,1] = Pieces[5];
   		PieceArray[2,1].AdjustPos(2,1);
   		PieceArray[0,2] = Pieces[6];
   		PieceArray[0,2].AdjustPos(0,2);
   		PieceArray[1,2] = Pieces[7];
   		PieceArray[1,2].AdjustPos(1,2);
   		
   		PieceArray[2,2] = null;
   		
   		// Each piece is also reparented to its cell's parent and given the same local offset, so
   		// its position follows from the parent alone.
   		PieceArray[0,0].transform.parent = PieceParents[0];
   		PieceArray[1,0].transform.parent = PieceParents[1];
   		PieceArray[2,0].transform.parent = PieceParents[2];
   		PieceArray[0,1].transform.parent = PieceParents[3];
   		PieceArray[1,1].transform.parent = PieceParents[4];
   		PieceArray[2,1].transform.parent = PieceParents[5];
   		PieceArray[0,2].transform.parent = PieceParents[6];
   		PieceArray[1,2].transform.parent = PieceParents[7];
   		
   		PieceArray[0,0].transform.localPosition = new Vector3 (1.0f, 0.0f, 0.0f);
   		PieceArray[1,0].transform.localPosition = new Vector3 (1.0f, 0.0f, 0.0f);
   		PieceArray[2,0].transform.localPosition = new Vector3 (1.0f, 0.0f, 0.0f);
   		PieceArray[0,1].transform.localPosition = new Vector3 (1.0f, 0.0f, 0.0f);
   		PieceArray[1,1].transform.localPosition = new Vector3 (1.0f, 0.0f, 0.0f);
   		PieceArray[2,1].transform.localPosition = new Vector3 (1.0f, 0.0f, 0.0f);
   		PieceArray[0,2].transform.localPosition = new Vector3 (1.0f, 0.0f, 0.0f);
   		PieceArray[1,2].transform.localPosition = new Vector3 (1.0f, 0.0f, 0.0f);
   		
   		// The reset leaves (2,2) empty, so the open cell must match it before UpdatePieces picks
   		// the neighbours.
   		OpenPosX = 2;
   		OpenPosY = 2;
   		
   		UpdatePieces();
   		
   		yield return new WaitForSeconds(1.5f);

   		int Count = 1;
   		// For each entry, counts the cells from 1 in row-major order and taps the one whose number
   		// matches. Entry 6 reaches (2,1), the cell above the empty (2,2) at the first step. A
   		// 1.5-second wait follows each tap.
   		for(int i = 0; i < SkipOrder.Count; i++) {
   			Count = 1;
   			for(int y = 0; y < 3; y++) {
   				for(int x = 0; x < 3; x++) {
   					if(SkipOrder[i] == Count) {
   						PieceArray[x,y].OnInputDown();
   					}
   					Count++;
   				}
   			}
   			yield return new WaitForSeconds(1.5f);
   		}
   		
   		yield return new WaitForSeconds(2.5f);
   		// CheckComplete returns early while SkipGame is set, so the taps never finish the game.
   		// Completion, analytics and the sound happen here instead, with the success flag passed as
   		// false.
   		isRegistered = false;

   		Appearance.CrossfadeTime = 0.25f;
   		CompletedBool.Value = true;

    	Debug.Log("### End Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###");
    	Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
    	
    	if (CompleteClip != null) {
            AudioManager.PlaySFX(CompleteClip);
        }

        SkippableLockout.Subtract();
   	}
   	
   	void Start() {
   		// Builds the same layout as Skip, without reparenting, and leaves (2,2) empty.
   		// UpdatePieces then reads OpenPosX and OpenPosY as they stand.
   		PieceArray[0,0] = Pieces[0];
   		PieceArray[0,0].AdjustPos(0,0);
   		PieceArray[1,0] = Pieces[1];
   		PieceArray[1,0].AdjustPos(1,0);
   		PieceArray[2,0] = Pieces[2];
   		PieceArray[2,0].AdjustPos(2,0);
   		PieceArray[0,1] = Pieces[3];
   		PieceArray[0,1].AdjustPos(0,1);
   		PieceArray[1,1] = Pieces[4];
   		PieceArray[1,1].AdjustPos(1,1);
   		PieceArray[2,1] = Pieces[5];
   		PieceArray[2,1].AdjustPos(2,1);
   		PieceArray[0,2] = Pieces[6];
   		PieceArray[0,2].AdjustPos(0,2);
   		PieceArray[1,2] = Pieces[7];
   		PieceArray[1,2].AdjustPos(1,2);
   		
   		PieceArray[2,2] = null;
   		
   		UpdatePieces();
   	}
   	
   	public void CheckComplete() {
        if (SkipGame) {
            return;
        }
   		// Numbers the cells 1 to 9 in row-major order. Each occupied cell must hold the object
   		// named "Piece n" for its number n, and the empty cell is skipped; for example, the piece
   		// at (0,1) must be "Piece 4".
   		int Count = 1;
   		bool Finished = true;
   		for(int y = 0; y < 3; y++) {
   			for(int x = 0; x < 3; x++) {
   				if(PieceArray[x,y] != null && !PieceArray[x,y].name.Equals("Piece " + Count)) {
   					Finished = false;
   				}
   				Count++;
   			}
   		}
   		if(Finished) {
	   		// Normal completion only sets the flag and logs analytics with success true; the
	   		// completion sound plays only from Skip.
	   		Appearance.CrossfadeTime = 0.25f;
	   		CompletedBool.Value = true;
	
	    	Debug.Log("### End Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###");
	    	Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
   		}
   	}
   	
   	/// <summary>
   	/// Tells only the pieces next to the open cell which way they would move into it; the direction
   	/// codes are 0 Up, 1 Right, 2 Down, 3 Left, as PortaitShuffleInput.Move reads them.
   	/// </summary>
   	public void UpdatePieces() {
   		// Input is locked while the neighbours are updated and unlocked at the end, so each call
   		// leaves every piece unlocked.
   		LockInput();
   		
   		// Only pieces beside the open cell are called: two at a corner, three at an edge and four
   		// at the centre. For open (0,0), the piece below moves Up and the piece to its right moves
   		// Left.
   		if(OpenPosX == 0) {												// Left Column
   			if(OpenPosY == 0) {											// Top row
   				PieceArray[0,1].UpdateOpenPos(OpenPosX, OpenPosY, 0);	// Up
   				PieceArray[1,0].UpdateOpenPos(OpenPosX, OpenPosY, 3);	// Left
   			}
   			else if(OpenPosY == 1) {									// Middle row
   				PieceArray[0,0].UpdateOpenPos(OpenPosX, OpenPosY, 2);	// Down
   				PieceArray[1,1].UpdateOpenPos(OpenPosX, OpenPosY, 3);	// Left
   				PieceArray[0,2].UpdateOpenPos(OpenPosX, OpenPosY, 0);	// Up
   			}
   			else if(OpenPosY == 2) {									// Bottom Row
   				PieceArray[0,1].UpdateOpenPos(OpenPosX, OpenPosY, 2);	// Down
   				PieceArray[1,2].UpdateOpenPos(OpenPosX, OpenPosY, 3);	// Left
   			}
   		}
   		else if(OpenPosX == 1) {										// Middle Column
   			if(OpenPosY == 0) {											// Top row
   				PieceArray[0,0].UpdateOpenPos(OpenPosX, OpenPosY, 1);	// Right
   				PieceArray[2,0].UpdateOpenPos(OpenPosX, OpenPosY, 3);	// Left
   				PieceArray[1,1].UpdateOpenPos(OpenPosX, OpenPosY, 0);	// Up
   			}
   			else if(OpenPosY == 1) {									// Middle row
   				PieceArray[1,0].UpdateOpenPos(OpenPosX, OpenPosY, 2);	// Down
   				PieceArray[0,1].UpdateOpenPos(OpenPosX, OpenPosY, 1);	// Right
   				PieceArray[2,1].UpdateOpenPos(OpenPosX, OpenPosY, 3);	// Left
   				PieceArray[1,2].UpdateOpenPos(OpenPosX, OpenPosY, 0);	// Up
   			}
   			else if(OpenPosY == 2) {									// Bottom Row
   				PieceArray[0,2].UpdateOpenPos(OpenPosX, OpenPosY, 1);	// Right
   				PieceArray[1,1].UpdateOpenPos(OpenPosX, OpenPosY, 2);	// Down
   				PieceArray[2,2].UpdateOpenPos(OpenPosX, OpenPosY, 3);	// Left
   			}
   		}
   		else if(OpenPosX == 2) {										// Right Column
   			if(OpenPosY == 0) {											// Top row
   				PieceArray[1,0].UpdateOpenPos(OpenPosX, OpenPosY, 1);	// Right
   				PieceArray[2,1].UpdateOpenPos(OpenPosX, OpenPosY, 0);	// Up
   			}
   			else if(OpenPosY == 1) {									// Middle row
   				PieceArray[2,0].UpdateOpenPos(OpenPosX, OpenPosY, 2);	// Down
   				PieceArray[1,1].UpdateOpenPos(OpenPosX, OpenPosY, 1);	// Right
   				PieceArray[2,2].UpdateOpenPos(OpenPosX, OpenPosY, 0);	// Up
   			}
   			else if(OpenPosY == 2) {									// Bottom Row
   				PieceArray[1,2].UpdateOpenPos(OpenPosX, OpenPosY, 1);	// Right
   				PieceArray[2,1].UpdateOpenPos(OpenPosX, OpenPosY, 2);	// Down
   			}
   		}
   		
   		UnlockInput();
   	}
   	
   	public void LockInput() {
   		for(int i = 0; i < Pieces.Count; i++) {
   			Pieces[i].InputLock();
   		}
   	}
   	
   	public void UnlockInput() {
   		for(int i = 0; i < Pieces.Count; i++) {
   			Pieces[i].InputUnlock();
   		}
   	}
   	
   	public void UpdatePositions(int XArrayPos, int YArrayPos) {
   		// The given cell must hold a piece. That piece fills the open cell, and the given cell
   		// becomes the new open cell.
   		PortaitShuffleInput MovedPiece = PieceArray[XArrayPos,YArrayPos];
   		PieceArray[XArrayPos,YArrayPos] = null;
   		
   		PieceArray[OpenPosX,OpenPosY] = MovedPiece;
   		
   		MovedPiece.AdjustPos(OpenPosX, OpenPosY);
   		
   		// Uses the same row-major numbering as CheckComplete, counting from 0 here, to pick the
   		// parent for the cell the piece now fills: (1,2) gives 7.
   		int ParentCount = 0;
   		for(int y = 0; y < 3; y++) {
   			for(int x = 0; x < 3; x++) {
   				if(x == OpenPosX && y == OpenPosY) {
   					MovedPiece.transform.parent = PieceParents[ParentCount];
   				}
   				ParentCount++;
   			}
   		}
   		
   		// Set only after reparenting, because reparenting still needs the old open cell.
   		// CheckComplete and UpdatePieces then see the new layout.
   		OpenPosX = XArrayPos;
   		OpenPosY = YArrayPos;
   		
   		CheckComplete();
   		UpdatePieces();
   	}
   	
   	const string MinigameName = "Portrait Shuffle";
   	
	void Update() {
		// Registers once per visit. When the zoom-up named in the current state info is open, and
		// that info is enabled and not completed, this object becomes the hint user, shows
		// Instructions and logs the start. isRegistered stops this from repeating every frame.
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
			// Any failed condition drops the registration, so reopening the zoom-up registers and
			// logs a start again.
			isRegistered = false;
			HintStatus.RegisteredHintUser = null;
		}
	}
}

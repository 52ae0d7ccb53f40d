/*
 * Runs a sliding-gear puzzle on a 3×3 grid with one empty slot, where pieces next to the gap can
 * be pressed to slide into it. A press starts GearSwap.Move, which animates the piece and reports
 * leaving or reaching its listed correct slots through RemovePos and AtFinalPos. It then calls
 * UpdatePositions, so the controller swaps the grid entry, moves the gap and recomputes the
 * movable neighbours in UpdateGears. Four side slots open bars and set state flags, and a gear
 * entering slot (1,0) powers the spinners; completion needs all four flags plus power. A hint
 * request runs Skip, which resets the layout and replays the SkipOrder presses.
 */
using UnityEngine;
using System.Collections.Generic;

public class GearContoller : MonoBehaviour, IMetaStateControlled, IHintUser
{
	private const string MinigameName = "Gear";
	/// <summary>
	/// True while this controller is the registered hint user; Update uses it so the instructions
	/// and start log happen once per visit.
	/// </summary>
	private bool isRegistered = false;
	
	public HintMode GetHintMode() { return HintMode.SKIP; }
	/// <summary>
	/// The hint is consumed by running the Skip coroutine, which solves the puzzle by itself.
	/// </summary>
	public HintUsageMode OnHintRequest() {
		StartCoroutine("Skip");
		return HintUsageMode.CONSUME;
	}
	
	public TaggedText Instructions;
	
	/// <summary>
	/// The four Open flags belong to the bars at slots (0,0), (0,1), (2,0) and (2,1); Powered2 is
	/// set when a gear moves into slot (1,0) and cleared when one leaves it.
	/// </summary>
	public StateBool Open1;
	public StateBool Powered2;
	public StateBool Open3;
	public StateBool Open4;
	public StateBool Open6;
	public StateBool CanComplete;
	
	/// <summary>
	/// Grid coordinates of the gap; Start does not set them, so their serialized values must be
	/// (2,2), the slot Start leaves empty.
	/// </summary>
	public int OpenPosX;
	public int OpenPosY;
	
	/// <summary>
	/// Bars are indexed 0 to 3 for slots (0,0), (2,0), (0,1) and (2,1); Gears and Spinners fill the
	/// grid in row order with x changing fastest, eight pieces and nine slots.
	/// </summary>
	public List<GameObject> Bars;
	public List<GearSwap> Gears;
	public List<GameObject> Spinners;
	
	/// <summary>
	/// Indexed [x, y]; the slide directions in UpdateGears show x growing to the right and y
	/// growing downwards.
	/// </summary>
	private GearSwap[,] GearArray = new GearSwap[3,3];
	private GameObject[,] SpinnerArray = new GameObject[3,3];
	
	
	private bool Completed = false;
	public StateBool CompletedBool;
	private bool SkipGame = false;
	/// <summary>
	/// Grid coordinates of the gear to press at each skip step; each must border the gap at that
	/// point, since only those gears have CanMove set.
	/// </summary>
	public List<Vector2> SkipOrder;
	public StateBool PlaySound;
	public AudioClip CompleteClip;
	public AudioClip SnakeSFX;
	protected MetaState m_controller;
	
	/// <summary>
	/// Re-resolves the MetaState while editing outside play mode, or whenever the cached reference
	/// is missing.
	/// </summary>
	public MetaState Controller {
		get { 
			if ((Application.isEditor) && (!Application.isPlaying) || !m_controller)
				m_controller = MetaState.FindController(transform);
			return m_controller;
		}
		set { m_controller = value; }
	}
	private bool m_setCurrentState = false;	// prevents initial target action
	public MinigameInfo[] m_stateInfo = new MinigameInfo[0];
	
	public void SyncToMetaState()
	{}
	/// <summary>
	/// Indexes by the controller's state, so m_stateInfo needs an entry for every state the
	/// MetaState can reach.
	/// </summary>
	public MinigameInfo CurrentStateInfo() { return m_stateInfo[Controller.State]; }
	/// <summary>
	/// Only validates and consumes the first callback; state changes drive no further action in
	/// this controller.
	/// </summary>
	public void OnMetaStateChange() {
		if (Controller == null) { 
			Debug.LogWarning(name+" cannot handle callback without MetaState component");
			return;
		}
		if (Controller.State >= m_stateInfo.Length) {
			Debug.LogWarning (name+" lacks info for state "+Controller.State+", is it synced?");
			return;
		}
		
		if (!m_setCurrentState) {
			m_setCurrentState = true;
			return;
		}
	}
	private System.Collections.IEnumerator Skip()
	{
		// A second hint request while a skip is running does nothing.
		if (SkipGame) { yield break; }
		// Paired with the Subtract at the end; SkipGame also stops CheckComplete from finishing
		// the game while the scripted moves run.
		SkippableLockout.Add();
		HintStatus.RegisteredHintUser = null;
		SkipGame = true;
		
		// Puts every gear back in its Start layout so SkipOrder always replays from the same
		// position.
		GearArray[0,0] = Gears[0];
		GearArray[0,0].AdjustPos(0,0);
		GearArray[1,0] = Gears[1];
		GearArray[1,0].AdjustPos(1,0);
		GearArray[2,0] = Gears[2];
		GearArray[2,0].AdjustPos(2,0);
		GearArray[0,1] = Gears[3];
		GearArray[0,1].AdjustPos(0,1);
		GearArray[1,1] = Gears[4];
		GearArray[1,1].AdjustPos(1,1);
		GearArray[2,1] = Gears[5];
		GearArray[2,1].AdjustPos(2,1);
		GearArray[0,2] = Gears[6];
		GearArray[0,2].AdjustPos(0,2);
		GearArray[1,2] = Gears[7];
		GearArray[1,2].AdjustPos(1,2);
		GearArray[2,2] = null;
		
		//Get the parents of each gear
		
		GearArray[0,0].transform.parent = SpinnerArray[0,0].transform;
		GearArray[1,0].transform.parent = SpinnerArray[1,0].transform;
		GearArray[2,0].transform.parent = SpinnerArray[2,0].transform;
		GearArray[0,1].transform.parent = SpinnerArray[0,1].transform;
		GearArray[1,1].transform.parent = SpinnerArray[1,1].transform;
		GearArray[2,1].transform.parent = SpinnerArray[2,1].transform;
		GearArray[0,2].transform.parent = SpinnerArray[0,2].transform;
		GearArray[1,2].transform.parent = SpinnerArray[1,2].transform;

		// Each gear now hangs off the spinner of its reset slot at the same local offset, so the
		// scene matches the reset array.
		GearArray[0,0].transform.localPosition = new Vector3(1,0,0);
		GearArray[1,0].transform.localPosition = new Vector3(1,0,0);
		GearArray[2,0].transform.localPosition = new Vector3(1,0,0);
		GearArray[0,1].transform.localPosition = new Vector3(1,0,0);
		GearArray[1,1].transform.localPosition = new Vector3(1,0,0);
		GearArray[2,1].transform.localPosition = new Vector3(1,0,0);
		GearArray[0,2].transform.localPosition = new Vector3(1,0,0);
		GearArray[1,2].transform.localPosition = new Vector3(1,0,0);
		
		// The gap returns to (2,2), the slot set to null above, and UpdateGears marks its
		// neighbours movable.
		OpenPosX = 2;
		OpenPosY = 2;
		
		UpdateGears();
		
		yield return new WaitForSeconds(1.5f);
		
		int i = 0;
		while (i < SkipOrder.Count)
		{
			GearArray[(int)SkipOrder[i].x, (int)SkipOrder[i].y].OnInputDown();
			
			// The 1.5 second gaps exceed the 1.2 second slide in GearSwap.Move, so each move has
			// finished and UpdatePositions has moved the gap before the next press.
			yield return new WaitForSeconds(1.5f);
			
			++i;
		}
	
		yield return new WaitForSeconds(2.5f);
		
		// Completion is set here rather than in CheckComplete; the analytics call passes false as
		// its last argument because SkipGame is true.
		isRegistered = false;
		CompletedBool.Value = true;
		Debug.Log ("### End Minigame ( "+MinigameName+", "+DifficultyManager.GetDifficultyString() + ") ###");
		Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
		if (Zoomup.Current != null) Zoomup.Current.Close ();
		if ( CompleteClip != null )
			AudioManager.PlaySFX( CompleteClip );
		
		SkippableLockout.Subtract();
	}
	// Use this for initialization
	void Start ()
	{
		// Fills the grid in row order from the eight Gears, with x changing fastest and (2,2) left
		// empty.
		GearArray[0,0] = Gears[0];
		GearArray[0,0].AdjustPos(0,0);
		GearArray[1,0] = Gears[1];
		GearArray[1,0].AdjustPos(1,0);
		GearArray[2,0] = Gears[2];
		GearArray[2,0].AdjustPos(2,0);
		GearArray[0,1] = Gears[3];
		GearArray[0,1].AdjustPos(0,1);
		GearArray[1,1] = Gears[4];
		GearArray[1,1].AdjustPos(1,1);
		GearArray[2,1] = Gears[5];
		GearArray[2,1].AdjustPos(2,1);
		GearArray[0,2] = Gears[6];
		GearArray[0,2].AdjustPos(0,2);
		GearArray[1,2] = Gears[7];
		GearArray[1,2].AdjustPos(1,2);
		// Power starts on, with Gears[1] sitting in slot (1,0).
		Powered2.Value = true;
		GearArray[2,2] = null;
		
		// UpdateGears reads only GearArray, so SpinnerArray can be filled afterwards.
		UpdateGears();

		SpinnerArray[0,0] = Spinners[0];
		SpinnerArray[1,0] = Spinners[1];
		SpinnerArray[2,0] = Spinners[2];
		SpinnerArray[0,1] = Spinners[3];
		SpinnerArray[1,1] = Spinners[4];
		SpinnerArray[2,1] = Spinners[5];
		SpinnerArray[0,2] = Spinners[6];
		SpinnerArray[1,2] = Spinners[7];
		SpinnerArray[2,2] = Spinners[8];
		
		// Start plays all nine spinners, while AddPower and RemovePower leave the last one
		// untouched.
		int i = 0;
		while (i < Spinners.Count)
		{
			Spinners[i].animation.Play();
			++i;
		}
		
	}
	
	/// <summary>
	/// A gear calls this only when it lands on one of its own CorrectPositions; the four side slots
	/// open a bar, and any other slot just re-checks completion.
	/// </summary>
	public void AtFinalPos( int XArrayPos, int YArrayPos)
	{
		if (XArrayPos == 0 && YArrayPos == 0)
		{
			if ( SnakeSFX != null )
				AudioManager.PlaySFX( SnakeSFX );
			Open1.Value = true;
			Bars[0].animation.Play("OpenLeft");
		}
		else if (XArrayPos == 0 && YArrayPos == 1)
		{
			if ( SnakeSFX != null )
				AudioManager.PlaySFX( SnakeSFX );
			Open4.Value = true;
			Bars[2].animation.Play("OpenLeft");
		}
		else if (XArrayPos == 2 && YArrayPos == 0)
		{
			if ( SnakeSFX != null )
				AudioManager.PlaySFX( SnakeSFX );
			Open3.Value = true;
			Bars[1].animation.Play("OpenRight");
		}
		else if (XArrayPos == 2 && YArrayPos == 1)
		{
			if ( SnakeSFX != null )
				AudioManager.PlaySFX( SnakeSFX );
			Open6.Value = true;
			Bars[3].animation.Play("OpenRight");
		}
		
		CheckComplete();
	}
	
	/// <summary>
	/// Completion needs all four bar flags plus power; during a skip, Skip finishes the game
	/// itself.
	/// </summary>
	public void CheckComplete()
	{
		if (SkipGame) { return; }
		
		if ( Open1.Value && Open3.Value && Open4.Value && Open6.Value && Powered2.Value)
		{
			CompletedBool.Value = true;
			Debug.Log ("### End Minigame ( "+MinigameName+", "+DifficultyManager.GetDifficultyString() + ") ###");
			Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
			if (Zoomup.Current != null) Zoomup.Current.Close ();
		}
	}
	
	/// <summary>
	/// A moving gear reads this before UpdatePositions runs, so OpenPos still names the slot the
	/// gear is entering.
	/// </summary>
	public Transform GetEmptyParent()
	{
		return SpinnerArray[OpenPosX, OpenPosY].transform;
	}
	
	/// <summary>
	/// A gear calls this when it leaves one of its CorrectPositions; it closes the matching bar, so
	/// completion fails until that slot is refilled.
	/// </summary>
	public void RemovePos( int XArrayPos, int YArrayPos)
	{
		if (XArrayPos == 0 && YArrayPos == 0)
		{
			Open1.Value = false;
			Bars[0].animation.Play("CloseLeft");
		}
		else if (XArrayPos == 0 && YArrayPos == 1)
		{
			Open4.Value = false;
			Bars[2].animation.Play("CloseLeft");
		}
		else if (XArrayPos == 2 && YArrayPos == 0)
		{
			Open3.Value = false;
			Bars[1].animation.Play("CloseRight");
		}
		else if (XArrayPos == 2 && YArrayPos == 1)
		{
			Open6.Value = false;
			Bars[3].animation.Play("CloseRight");
		}
	}
	
	/// <summary>
	/// LockInput clears CanMove on every gear and UnlockInput only lifts the lock, so afterwards
	/// only the two to four neighbours of the gap can move. Direction codes: 0 raises y, 1 raises
	/// x, 2 lowers y and 3 lowers x in world space. For example, a gap at (1,1) frees (1,0) to
	/// slide down, (0,1) right, (2,1) left and (1,2) up.
	/// </summary>
	public void UpdateGears()
	{
		LockInput();
		if (OpenPosX == 0)
		{
			if (OpenPosY == 0)
			{
				GearArray[0, 1].UpdateOpenPos(OpenPosX, OpenPosY, 0);
				GearArray[1, 0].UpdateOpenPos(OpenPosX, OpenPosY, 3);
			}
			else if (OpenPosY == 1)
			{
				GearArray[0, 0].UpdateOpenPos(OpenPosX, OpenPosY, 2);
				GearArray[1, 1].UpdateOpenPos(OpenPosX, OpenPosY, 3);
				GearArray[0, 2].UpdateOpenPos(OpenPosX, OpenPosY, 0);
			}
			else if (OpenPosY == 2)
			{
				GearArray[0, 1].UpdateOpenPos(OpenPosX, OpenPosY, 2);
				GearArray[1, 2].UpdateOpenPos(OpenPosX, OpenPosY, 3);
			}
		}
		else if (OpenPosX == 1)
		{
			if (OpenPosY == 0)
			{
				GearArray[0, 0].UpdateOpenPos(OpenPosX, OpenPosY, 1);
				GearArray[2, 0].UpdateOpenPos(OpenPosX, OpenPosY, 3);
				GearArray[1, 1].UpdateOpenPos(OpenPosX, OpenPosY, 0);
			}
			else if (OpenPosY == 1)
			{
				GearArray[1, 0].UpdateOpenPos(OpenPosX, OpenPosY, 2);
				GearArray[0, 1].UpdateOpenPos(OpenPosX, OpenPosY, 1);
				GearArray[2, 1].UpdateOpenPos(OpenPosX, OpenPosY, 3);
				GearArray[1, 2].UpdateOpenPos(OpenPosX, OpenPosY, 0);
			}
			else if (OpenPosY == 2)
			{
				GearArray[0, 2].UpdateOpenPos(OpenPosX, OpenPosY, 1);
				GearArray[1, 1].UpdateOpenPos(OpenPosX, OpenPosY, 2);
				GearArray[2, 2].UpdateOpenPos(OpenPosX, OpenPosY, 3);
			}
		}
		else if (OpenPosX == 2)
		{
			if (OpenPosY == 0)
			{
				GearArray[1, 0].UpdateOpenPos(OpenPosX, OpenPosY, 1);
				GearArray[2, 1].UpdateOpenPos(OpenPosX, OpenPosY, 0);
			}
			else if (OpenPosY == 1)
			{
				GearArray[2, 0].UpdateOpenPos(OpenPosX, OpenPosY, 2);
				GearArray[1, 1].UpdateOpenPos(OpenPosX, OpenPosY, 1);
				GearArray[2, 2].UpdateOpenPos(OpenPosX, OpenPosY, 0);
			}
			else if (OpenPosY == 2)
			{
				GearArray[1, 2].UpdateOpenPos(OpenPosX, OpenPosY, 1);
				GearArray[2, 1].UpdateOpenPos(OpenPosX, OpenPosY, 2);
			}
		}
		UnlockInput();
	}
	
	public void LockInput()
	{
		int i = 0;
		while (i < Gears.Count)
		{
			Gears[i].InputLock();
			++i;
		}
	}
	
	public void UnlockInput()
	{
		int i = 0;
		while (i < Gears.Count)
		{
			Gears[i].InputUnlock();
			++i;
		}
	}
	/// <summary>
	/// Runs when a gear arrives at slot (1,0); it restarts stopped spinners except the last in the
	/// list, then checks for completion.
	/// </summary>
	public void AddPower()
	{
		Powered2.Value = true;
		int i = 0;
		while (i < Spinners.Count - 1)
		{
			if (!Spinners[i].animation.isPlaying)
				Spinners[i].animation.Play();
			++i;
		}
		CheckComplete();
	}
	/// <summary>
	/// Runs when a gear leaves slot (1,0); completion cannot happen until power returns.
	/// </summary>
	public void RemovePower()
	{
		Powered2.Value = false;
		int i = 0;
		while (i < Spinners.Count - 1)
		{
			Spinners[i].animation.Stop();
			++i;
		}
	}
	
	/// <summary>
	/// Called with the moving gear's old slot after its slide: the gear takes the gap and its old
	/// slot becomes the new gap. For example, with the gap at (2,2) and the gear at (2,1) moved,
	/// the gear becomes GearArray[2,2], the gap becomes (2,1), and UpdateGears frees (2,0), (1,1)
	/// and (2,2).
	/// </summary>
	public void UpdatePositions(int XArrayPos, int YArrayPos)
	{
		GearSwap TempGear = GearArray[XArrayPos, YArrayPos];
		GearArray[XArrayPos, YArrayPos] = null;
		GearArray[OpenPosX, OpenPosY] = TempGear;
		TempGear.AdjustPos(OpenPosX, OpenPosY);
		
		// OpenPos still holds the destination here, before it is overwritten below.
		if (OpenPosX == 1 && OpenPosY == 0)
			AddPower();
		
		OpenPosX = XArrayPos;
		OpenPosY = YArrayPos;
		
		UpdateGears();
	}
	
	// Update is called once per frame
	void Update()
	{
		// Registers as hint user and logs the start once, when the zoom-up named by the current
		// state opens and that state is enabled and not completed; unregisters when any of those
		// stops holding.
		if (Zoomup.Current != null && !isRegistered && Zoomup.Current.name == CurrentStateInfo().ZoomupName && CurrentStateInfo().enabled && !CurrentStateInfo().completed)
		{
			HintStatus.RegisteredHintUser = this;
			HintInstruction.ShowText(Instructions);
			isRegistered = true;
			Debug.Log ("### Start Minigame ( "+MinigameName+", "+DifficultyManager.GetDifficultyString() + ") ###");
			Veltalia.HogAnalytics.startMinigame(MinigameName, DifficultyManager.GetDifficultyString());
		} else if (isRegistered && (Zoomup.Current == null || Zoomup.Current.name != CurrentStateInfo().ZoomupName || !CurrentStateInfo().enabled || CurrentStateInfo().completed)) {
			isRegistered = false;
			HintStatus.RegisteredHintUser = null;
		}
	}
}

/// <summary>
/// One sliding piece, which stores its own grid slot and, while it borders the gap, the gap's slot
/// and the slide direction given by UpdateGears.
/// </summary>
public class GearSwap : MonoBehaviour
{
	private int XArrayPos;
	private int YArrayPos;
	
	private int XOpenPos;
	private int YOpenPos;
	
	/// <summary>
	/// CanMove is set only by UpdateOpenPos and cleared by InputLock; LockInput blocks presses
	/// while any gear is mid-slide.
	/// </summary>
	private bool CanMove = false;
	private int Direction;
	private bool LockInput = false;
	
	public GearContoller Controller;
	public bool isPowered;
	public bool isSpiral;
	
	public StateBool EnabledPeice;
	
	public AudioClip m_SlideSFX;
	
	/// <summary>
	/// World-space distance of one grid step on each axis.
	/// </summary>
	private Vector2 MoveOffest = new Vector2(112,112);
	private float smooth = 5f;
	
	/// <summary>
	/// Slots where this gear counts as correctly placed; leaving or reaching one is reported to the
	/// controller.
	/// </summary>
	public List<Vector2> CorrectPositions = new List<Vector2>();
	
	public void AdjustPos(int xpos, int ypos)
	{
		XArrayPos = xpos;
		YArrayPos = ypos;
	}
	
	public void UpdateOpenPos(int xpos, int ypos, int direction)
	{
		XOpenPos = xpos;
		YOpenPos = ypos;
		Direction = direction;
		CanMove = true;
	}
	
	public void InputLock()
	{
		LockInput = true;
		CanMove = false;
	}
	
	public void InputUnlock()
	{
		LockInput = false;
	}
	
	/// <summary>
	/// Pos is the direction code passed in from UpdateOpenPos.
	/// </summary>
	private System.Collections.IEnumerator Move(int Pos)
	{
		if ( m_SlideSFX != null )
			AudioManager.PlaySFX( m_SlideSFX );
		
		// Leaving slot (1,0) cuts power before the slide starts.
		if (XArrayPos == 1 && YArrayPos == 0)
		{
			Controller.RemovePower();
		}
		
		Vector3 TargetVector = transform.position;
		
		int i = 0;
		while (i < CorrectPositions.Count)
		{
			if (XArrayPos == (int)CorrectPositions[i].x)
			{
				if (YArrayPos == (int)CorrectPositions[i].y)
				{
					Controller.RemovePos((int)CorrectPositions[i].x, (int)CorrectPositions[i].y);
					break;
				}
			}
			++i;
		}
		
		// Locks every gear, so no other press can start until this slide ends.
		Controller.LockInput();
		//Determine Movement
		switch(Pos)
		{
		case 0:
			TargetVector.y += MoveOffest.y;
			break;
		case 1:
			TargetVector.x += MoveOffest.x;
			break;
		case 2:
			TargetVector.y -= MoveOffest.y;
			break;
		case 3:
			TargetVector.x -= MoveOffest.x;
			break;
		}
		
		// During the slide the gear hangs off the controller, and each frame it covers deltaTime ×
		// 5 of the remaining distance. At 60 frames per second, about 0.2 of the 112 units remain
		// after 1.2 seconds.
		transform.parent = Controller.transform;
		float DeltaTime = 0f;
		while (DeltaTime < 1.2f)
		{
			DeltaTime += Time.deltaTime;
			transform.position = Vector3.Lerp(transform.position, TargetVector, Time.deltaTime * smooth);
			yield return new WaitForSeconds(0);
		}
		// Afterwards the gear is parented to the spinner of the slot it entered, with its rotation
		// reset.
		transform.parent = Controller.GetEmptyParent();
		transform.localRotation = Quaternion.identity;
		
		i = 0;
		while (i < CorrectPositions.Count)
		{
			if (XOpenPos == (int)CorrectPositions[i].x)
			{
				if (YOpenPos == (int)CorrectPositions[i].y)
				{
					Controller.AtFinalPos((int)CorrectPositions[i].x, (int)CorrectPositions[i].y);
					break;
				}
			}
			++i;
		}
				
		// Unlocking comes before UpdatePositions, whose UpdateGears then sets CanMove for the
		// gap's new neighbours.
		Controller.UnlockInput();
		
		// XArrayPos still holds the old slot here; UpdatePositions updates it through AdjustPos.
		Controller.UpdatePositions(XArrayPos, YArrayPos);
	}
	
	/// <summary>
	/// A press starts a slide only when the gear borders the gap, no slide is running and, if
	/// EnabledPeice is set, its value is true.
	/// </summary>
	public void OnInputDown()
	{
		if (EnabledPeice != null)
		{
			if (CanMove && !LockInput && EnabledPeice.Value)
				StartCoroutine("Move", Direction);
		}
		else
		{
			if (CanMove && !LockInput)
				StartCoroutine("Move", Direction);
		}
	}
	
}

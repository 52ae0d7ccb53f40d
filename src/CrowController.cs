/*
 * Runs a three-ring tile-swap puzzle. CrowInput pieces report taps to SetSprite. The first pick
 * locks every piece except that pick and its two ring neighbours, and a second pick starts
 * SwapTiles, which exchanges the two pieces' images and position values. SwapTiles then hands off
 * to CheckTiles, which tests every piece, clears the selection, unlocks all pieces and sets
 * Complete on a player solve. Update registers the controller as hint user while its zoom-up is
 * open, and a hint request runs Skip, which solves the rings by driving the same Swap and
 * SetSprite path. The selection fields, Translating and SkipGame are shared state read by all of
 * these coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(MetaState))]
public class CrowController : MonoBehaviour, IMetaStateControlled, IHintUser 
{
	protected MetaState m_controller;
	private bool m_setCurrentState;
    private const string MinigameName = "Crow";
    /// <summary>
    /// True while this controller is the registered hint user; Update uses it so registration and
    /// the start log happen once per opening of the zoom-up.
    /// </summary>
    private bool isRegistered = false;


    public TaggedText Instructions;


	// --------------------------------------------------------------------
	// Properties
	// --------------------------------------------------------------------
	
	public MetaState Controller
	{
		// The cached MetaState is returned only in a built player or in play mode; in the editor
		// outside play mode, or while the cache is empty, MetaState.FindController runs on every
		// access.
		get
		{
			if ((! Application.isEditor || Application.isPlaying) && m_controller)
				return m_controller;
			m_controller = MetaState.FindController (transform);
			return m_controller;
		}

		set 
		{
			m_controller = value;
		}
	}

	public void SyncToMetaState ()
	{

	}

	/// <summary>
	/// Indexes m_stateInfo by the current MetaState state, so the array needs an entry for every
	/// state the controller can reach; Update calls this every frame.
	/// </summary>
	public MinigameInfo CurrentStateInfo ()
	{
		return m_stateInfo [Controller.State];
	}

	/// <summary>
	/// Returns with a warning when no MetaState is found or the state has no MinigameInfo;
	/// otherwise only the first accepted call changes anything, by setting m_setCurrentState.
	/// </summary>
	public void OnMetaStateChange ()
	{
		if(Controller == null) {
			Debug.LogWarning(name + " cannot handle callback without MetaState component");
			return;
		}
		if(Controller.State >= m_stateInfo.Length) {
			Debug.LogWarning(name + " lacks info for state " + Controller.State + ", is it synced?");		
			return;
		}
		// Feel free to add special behavior per different states that contain different number of minigame
		if(!m_setCurrentState) {
			m_setCurrentState = true;
			
		} else {
		}
	}
	
	
    public HintMode GetHintMode()
    {
        return HintMode.SKIP;
    }

    /// <summary>
    /// Unregisters at once so no further hint reaches this controller, then starts Skip by name and
    /// reports the hint as consumed.
    /// </summary>
    public HintUsageMode OnHintRequest()
    {
        HintStatus.RegisteredHintUser = null;
        StartCoroutine("Skip");
        return HintUsageMode.CONSUME;
    }


	public MinigameInfo[] m_stateInfo = new MinigameInfo[0];

	/// <summary>
	/// Set by CheckTiles on a player solve or by Skip; SetSprite and CrowInput.OnInputUp refuse
	/// taps once it is true.
	/// </summary>
	public StateBool		Complete;
	public ActionQueue		CompleteQueue;

    /// <summary>
    /// Each list is one ring. Skip and LockUp treat indices 0 to 3 as a four-piece ring where the
    /// last wraps to the first, and LockUp and Unlock index all three lists with Layer1's count, so
    /// the lists must be the same length.
    /// </summary>
    public List<CrowInput>  SpriteTransformsLayer1;
    public List<CrowInput>  SpriteTransformsLayer2;
    public List<CrowInput>  SpriteTransformsLayer3;

    /// <summary>
    /// Images of the first and second pick; Sprite1 set with Sprite2 null means one piece is
    /// selected and waiting for its partner.
    /// </summary>
    SpriteUV    Sprite1;
    SpriteUV    Sprite2;

    Transform   SpriteTransform1;
    Transform   SpriteTransform2;

    /// <summary>
    /// True from the start of SwapTiles until its CheckTiles finishes; Skip waits on it before
    /// taking over.
    /// </summary>
    bool Translating = false;

    int Sprite1Position;
    int Sprite2Position;

    /// <summary>
    /// Set once Skip begins solving; it keeps CheckTiles from declaring the win, which Skip then
    /// does itself.
    /// </summary>
    bool SkipGame;

    public AudioClip CompleteClip;
    public AudioClip SwapClip;


    /// <summary>
    /// Fixes slots in index order, ring by ring. Each time, it moves the image that belongs in slot
    /// i toward that slot through CrowInput.Swap, so every move runs through SetSprite, SwapTiles
    /// and CheckTiles on the same path as a player's taps.
    /// </summary>
    IEnumerator Skip()
    {
        if (SkipGame)
            yield break;

        SkippableLockout.Add();

        HintStatus.RegisteredHintUser = null;

        // A lone player pick is dropped so that Skip's first Swap starts a fresh selection instead
        // of pairing with the player's piece.
        if (Sprite1 != null && Sprite2 == null && !Translating)
        {
            Sprite1 = null;
        }

        // Waits for any player swap in flight to finish, since SwapTiles reads the selection
        // fields and its CheckTiles clears them; a swap that solved the puzzle ends the skip.
        while (Translating)
        {
            yield return 1;
        }
        if (Complete.Value)
        {
            SkippableLockout.Subtract();
            yield break;
        }

        // Set only after the wait, so a player swap finishing above still completes through
        // CheckTiles' normal path.
        SkipGame = true;

        // The while loop repeats until slot i shows its own image, re-reading positions after each
        // wait.
        for (int i = 0; i < SpriteTransformsLayer1.Count; i++)
        {
            while (!SpriteTransformsLayer1[i].isComplete())
            {
                // Ring neighbours, wrapped by hand. For i = 3, Plus1 = 0, Minus1 = 2 and Opposite
                // = 5 - 4 = 1; for i = 0, Minus1 = 3 and Opposite = 2.
                int Plus1 = i + 1;
                int Minus1 = i - 1;
                int Opposite = i + 2;

                if (Minus1 < 0)
                {
                    Minus1 = 3;
                }
                if (Plus1 > 3)
                {
                    Plus1 = 0;
                }
                if (Opposite > 3)
                {
                    Opposite -= 4;
                }
				if (Opposite < 0) {
					Opposite = 4 + Opposite;
				}

                // If the piece that belongs in slot i sits next to it, one swap fixes slot i. Slot
                // i is picked first, then the neighbour; the 0.2s gap lets the first pick register
                // before the second starts SwapTiles, and the 0.8s pause outlasts SwapTiles and the
                // CheckTiles that clears the selection before the next pick.
                if (SpriteTransformsLayer1[Plus1].CurrentPosition == SpriteTransformsLayer1[i].FinalPosition)
                {
                    SpriteTransformsLayer1[i].Swap();
                    yield return new WaitForSeconds(0.2f);
                    SpriteTransformsLayer1[Plus1].Swap();
                    yield return new WaitForSeconds(0.8f);
                }
                if (SpriteTransformsLayer1[Minus1].CurrentPosition == SpriteTransformsLayer1[i].FinalPosition)
                {
                    SpriteTransformsLayer1[i].Swap();
                    yield return new WaitForSeconds(0.2f);
                    SpriteTransformsLayer1[Minus1].Swap();
                    yield return new WaitForSeconds(0.8f);
                }
                // When the needed image is across the ring, a one-step swap first moves it into an
                // adjacent slot, and the next pass of the while fixes slot i. Minus1 is used while
                // it is unsolved, otherwise Plus1, so a solved slot is not disturbed. For i = 0,
                // Minus1 is slot 3, not yet handled, so slots 3 and 2 swap; for i = 1, slot 0 is
                // solved, so slots 2 and 3 swap.
                if (SpriteTransformsLayer1[Opposite].CurrentPosition == SpriteTransformsLayer1[i].FinalPosition)
                {
                    if (!SpriteTransformsLayer1[Minus1].isComplete())
                    {
                        SpriteTransformsLayer1[Minus1].Swap();
                        yield return new WaitForSeconds(0.2f);
                        SpriteTransformsLayer1[Opposite].Swap();
                        yield return new WaitForSeconds(0.8f);
                    }
                    else
                    {
                        SpriteTransformsLayer1[Plus1].Swap();
                        yield return new WaitForSeconds(0.2f);
                        SpriteTransformsLayer1[Opposite].Swap();
                        yield return new WaitForSeconds(0.8f);
                    }
                }
            }
        }

        // Same slot-by-slot solve, on the second ring.
        for (int i = 0; i < SpriteTransformsLayer2.Count; i++)
        {
            while (!SpriteTransformsLayer2[i].isComplete())
            {
                int Plus1 = i + 1;
                int Minus1 = i - 1;
                int Opposite = i + 2;

                if (Minus1 < 0)
                {
                    Minus1 = 3;
                }
                if (Plus1 > 3)
                {
                    Plus1 = 0;
                }
                if (Opposite > 3)
                {
                    Opposite -= 4;
                }
                if (Opposite < 0)
                {
					Opposite = 4 + Opposite;
                }
				
                if (SpriteTransformsLayer2[Plus1].CurrentPosition == SpriteTransformsLayer2[i].FinalPosition)
                {
                    SpriteTransformsLayer2[i].Swap();
                    yield return new WaitForSeconds(0.2f);
                    SpriteTransformsLayer2[Plus1].Swap();
                    yield return new WaitForSeconds(0.8f);
                }
                if (SpriteTransformsLayer2[Minus1].CurrentPosition == SpriteTransformsLayer2[i].FinalPosition)
                {
                    SpriteTransformsLayer2[i].Swap();
                    yield return new WaitForSeconds(0.2f);
                    SpriteTransformsLayer2[Minus1].Swap();
                    yield return new WaitForSeconds(0.8f);
                }
                if (SpriteTransformsLayer2[Opposite].CurrentPosition == SpriteTransformsLayer2[i].FinalPosition)
                {
                    if (!SpriteTransformsLayer2[Minus1].isComplete())
                    {
                        SpriteTransformsLayer2[Minus1].Swap();
                        yield return new WaitForSeconds(0.2f);
                        SpriteTransformsLayer2[Opposite].Swap();
                        yield return new WaitForSeconds(0.8f);
                    }
                    else
                    {
                        SpriteTransformsLayer2[Plus1].Swap();
                        yield return new WaitForSeconds(0.2f);
                        SpriteTransformsLayer2[Opposite].Swap();
                        yield return new WaitForSeconds(0.8f);
                    }
                }
            }
        }

        // Same slot-by-slot solve, on the third ring.
        for (int i = 0; i < SpriteTransformsLayer3.Count; i++)
        {

            while (!SpriteTransformsLayer3[i].isComplete())
            {
                int Plus1 = i + 1;
                int Minus1 = i - 1;
                int Opposite = i + 2;

                if (Minus1 < 0)
                {
                    Minus1 = 3;
                }
                if (Plus1 > 3)
                {
                    Plus1 = 0;
                }
                if (Opposite > 3)
                {
                    Opposite -= 4;
                }
                if (Opposite < 0)
                {
					Opposite = 4 + Opposite;
                }
				
                if (SpriteTransformsLayer3[Plus1].CurrentPosition == SpriteTransformsLayer3[i].FinalPosition)
                {
                    SpriteTransformsLayer3[i].Swap();
                    yield return new WaitForSeconds(0.2f);
                    SpriteTransformsLayer3[Plus1].Swap();
                    yield return new WaitForSeconds(0.8f);
                }
                if (SpriteTransformsLayer3[Minus1].CurrentPosition == SpriteTransformsLayer3[i].FinalPosition)
                {
                    SpriteTransformsLayer3[i].Swap();
                    yield return new WaitForSeconds(0.2f);
                    SpriteTransformsLayer3[Minus1].Swap();
                    yield return new WaitForSeconds(0.8f);
                }
                if (SpriteTransformsLayer3[Opposite].CurrentPosition == SpriteTransformsLayer3[i].FinalPosition)
                {
                    if (!SpriteTransformsLayer3[Minus1].isComplete())
                    {
                        SpriteTransformsLayer3[Minus1].Swap();
                        yield return new WaitForSeconds(0.2f);
                        SpriteTransformsLayer3[Opposite].Swap();
                        yield return new WaitForSeconds(0.8f);
                    }
                    else
                    {
                        SpriteTransformsLayer3[Plus1].Swap();
                        yield return new WaitForSeconds(0.2f);
                        SpriteTransformsLayer3[Opposite].Swap();
                        yield return new WaitForSeconds(0.8f);
                    }
                }
            }
        }

        yield return new WaitForSeconds(2.5f);

        // Skip sets Complete itself, because CheckTiles leaves it unset while SkipGame is true.
        Complete.Value = true;

        if (CompleteClip != null)
        {
            AudioManager.PlaySFX(CompleteClip);
        }

        Debug.Log("### End Minigame ( Crow, " + DifficultyManager.GetDifficultyString() + ") ###");
        // The last argument is !SkipGame, so a skipped game reports false, while CheckTiles'
        // player-solve call reports true.
        Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);

        SkippableLockout.Subtract();
    }

    /// <summary>
    /// Cancels a first pick without swapping: clears the selection, fades the picked piece's glow
    /// and unlocks every piece. A CrowInput calls it when tapped while in an inactive ring. It does
    /// nothing when no first pick exists.
    /// </summary>
    public void SetSprite()
    {
        if (Sprite1 != null)
        {
            Sprite1 = null;
            Sprite1Position = 0;
            SpriteTransform1.SendMessage("ClearGlow", SendMessageOptions.DontRequireReceiver);
            SpriteTransform1 = null;
            Unlock();
        }
    }

    /// <summary>
    /// Position is the piece's CurrentPosition, Layer its ring, and ID its FinalPosition, which
    /// LockUp uses as the piece's 1-based index in its ring list. With no first pick, the tapped
    /// piece becomes it; tapping that same image again cancels; any other image becomes the second
    /// pick and starts SwapTiles.
    /// </summary>
    public void SetSprite(Transform TempTransform, SpriteUV TempSprite, int Position, int Layer, int ID)
    {
        if (Complete.Value && !SkipGame)
            return;

        // Skip's picks take the same three branches as a player tap below, then return.
        if (SkipGame)
		{
			if (Sprite1 == null) {
				Sprite1 = TempSprite;
				Sprite1Position = Position;

				SpriteTransform1 = TempTransform;

				LockUp (Layer, ID);
			} 
			else if(TempSprite == Sprite1)
			{
				Sprite1 = null;
				Sprite1Position = 0;
				SpriteTransform1.SendMessage ("ClearGlow", SendMessageOptions.DontRequireReceiver);
				SpriteTransform1 = null;

				Unlock();
			}
            else if (Sprite2 == null && TempSprite != Sprite1)
            {
                Sprite2 = TempSprite;
                Sprite2Position = Position;

                SpriteTransform2 = TempTransform;

                LockUp();

                StartCoroutine("SwapTiles");
            }

            return;

        }

        if (Sprite1 == null)
        {
            Sprite1 = TempSprite;
            Sprite1Position = Position;

            SpriteTransform1 = TempTransform;

            LockUp(Layer, ID);
        }
        else if (TempSprite == Sprite1)
        {
            Sprite1 = null;
            Sprite1Position = 0;
            SpriteTransform1.SendMessage("ClearGlow", SendMessageOptions.DontRequireReceiver);
            SpriteTransform1 = null;

            Unlock();
        }
        else if (Sprite2 == null && TempSprite != Sprite1)
        {
            Sprite2 = TempSprite;
            Sprite2Position = Position;

            SpriteTransform2 = TempTransform;

            LockUp();

            StartCoroutine("SwapTiles");
        }
    }

    void LockUp()
    {
        for (int a = 0; a < SpriteTransformsLayer1.Count; a++)
        {
            SpriteTransformsLayer1[a].SendMessage("Lock", SendMessageOptions.DontRequireReceiver);
            SpriteTransformsLayer2[a].SendMessage("Lock", SendMessageOptions.DontRequireReceiver);
            SpriteTransformsLayer3[a].SendMessage("Lock", SendMessageOptions.DontRequireReceiver);
        }

    }

    /// <summary>
    /// Locks the picked ring, then unlocks the picked piece and its two neighbours. The other rings
    /// get InactiveCircle, so a tap there cancels the pick. Target is 1-based and neighbours wrap:
    /// Target 1 unlocks indices 0, 3 and 1; Target 4 unlocks 3, 2 and 0; Target 2 unlocks 1, 2 and
    /// 0. Layer values other than 1 to 3 change nothing.
    /// </summary>
    void LockUp(int Layer, int Target)
    {
        if (Layer == 1)
        {
            for (int a = 0; a < SpriteTransformsLayer1.Count; a++)
            {
                SpriteTransformsLayer1[a].SendMessage("Lock", SendMessageOptions.DontRequireReceiver);
                SpriteTransformsLayer2[a].SendMessage("InactiveCircle", SendMessageOptions.DontRequireReceiver);
                SpriteTransformsLayer3[a].SendMessage("InactiveCircle", SendMessageOptions.DontRequireReceiver);
            }

            SpriteTransformsLayer1[Target - 1].SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
            if (Target == 1)
            {
                SpriteTransformsLayer1[3].SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
                SpriteTransformsLayer1[1].SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
            }
            else if (Target == 4)
            {
                SpriteTransformsLayer1[2].SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
                SpriteTransformsLayer1[0].SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                SpriteTransformsLayer1[Target].SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
                SpriteTransformsLayer1[Target - 2].SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
            }
        }
        else if (Layer == 2)
        {
            for (int a = 0; a < SpriteTransformsLayer1.Count; a++)
            {
                SpriteTransformsLayer1[a].SendMessage("InactiveCircle", SendMessageOptions.DontRequireReceiver);
                SpriteTransformsLayer2[a].SendMessage("Lock", SendMessageOptions.DontRequireReceiver);
                SpriteTransformsLayer3[a].SendMessage("InactiveCircle", SendMessageOptions.DontRequireReceiver);
            }

            SpriteTransformsLayer2[Target - 1].SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
            if (Target == 1)
            {
                SpriteTransformsLayer2[3].SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
                SpriteTransformsLayer2[1].SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
            }
            else if (Target == 4)
            {
                SpriteTransformsLayer2[2].SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
                SpriteTransformsLayer2[0].SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                SpriteTransformsLayer2[Target].SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
                SpriteTransformsLayer2[Target - 2].SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
            }
        }
        else if (Layer == 3)
        {
            for (int a = 0; a < SpriteTransformsLayer1.Count; a++)
            {
                SpriteTransformsLayer1[a].SendMessage("InactiveCircle", SendMessageOptions.DontRequireReceiver);
                SpriteTransformsLayer2[a].SendMessage("InactiveCircle", SendMessageOptions.DontRequireReceiver);
                SpriteTransformsLayer3[a].SendMessage("Lock", SendMessageOptions.DontRequireReceiver);
            }

            SpriteTransformsLayer3[Target - 1].SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
            if (Target == 1)
            {
                SpriteTransformsLayer3[3].SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
                SpriteTransformsLayer3[1].SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
            }
            else if (Target == 4)
            {
                SpriteTransformsLayer3[2].SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
                SpriteTransformsLayer3[0].SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                SpriteTransformsLayer3[Target].SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
                SpriteTransformsLayer3[Target - 2].SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
            }
        }

    }

    /// <summary>
    /// Clears both Lock and InactiveCircle on every piece of all three rings.
    /// </summary>
    void Unlock()
    {
        for (int a = 0; a < SpriteTransformsLayer1.Count; a++)
        {
            SpriteTransformsLayer1[a].SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
            SpriteTransformsLayer2[a].SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
            SpriteTransformsLayer3[a].SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnInputUp() // CLEANUP for when u push a lock that wasnt complete and u let go
    {
        if (Sprite2 == null && Sprite1 != null && !SkipGame)
        {
            Sprite1 = null;
        }
    }

    /// <summary>
    /// Swaps the two selected pieces' images and positions: each piece takes the other's picture
    /// and position.
    /// </summary>
    IEnumerator SwapTiles()
    {
        Translating = true;

        if (SwapClip != null)
        {
            AudioManager.PlaySFX(SwapClip);
        }

        // Positions move in both directions. A first pick at position 2 and a second at 4 leave
        // the first piece holding 4 and the second holding 2, each with the other's image.
        int sprite2newpos = Sprite1Position;
        SpriteTransform1.GetComponent<CrowInput>().SwapSprite(Sprite2, Sprite2Position);
        SpriteTransform2.GetComponent<CrowInput>().SwapSprite(Sprite1, sprite2newpos);

        // The 0.3 seconds outlasts the 0.2-second image fade started in CrowInput.SwapSprite.
        yield return new WaitForSeconds(0.3f);

        // Yielding the nested coroutine keeps Translating true until CheckTiles has cleared the
        // selection.
        yield return StartCoroutine("CheckTiles");

        Translating = false;
    }

    /// <summary>
    /// Tests every piece in all three rings, then clears both picks and unlocks all pieces. Only a
    /// player solve (SkipGame false) sets Complete, plays the clip and reports the end; during Skip
    /// it just resets the selection for the next pick. It exits at once if the puzzle is already
    /// solved.
    /// </summary>
    IEnumerator CheckTiles()
    {
        if (Complete.Value)
            yield break;

        yield return new WaitForSeconds(0f);

        bool complete = true;

        for (int i = 0; i < SpriteTransformsLayer1.Count; i++)
        {
            if (!SpriteTransformsLayer1[i].isComplete())
            {
                complete = false;
            }
        }


        for (int i = 0; i < SpriteTransformsLayer2.Count; i++)
        {
            if (!SpriteTransformsLayer2[i].isComplete())
            {
                complete = false;
            }
        }

        for (int i = 0; i < SpriteTransformsLayer3.Count; i++)
        {
            if (!SpriteTransformsLayer3[i].isComplete())
            {
                complete = false;
            }
        }

        // All pieces stay locked for this quarter second, so no new pick lands before the
        // selection is cleared.
        yield return new WaitForSeconds(.25f);

        Sprite1 = null;
        Sprite2 = null;
        SpriteTransform1 = null;
        SpriteTransform2 = null;
        Unlock();

        if (complete && !SkipGame)
        {
            Complete.Value = true;

            if (CompleteClip != null)
            {
                AudioManager.PlaySFX(CompleteClip);
            }

            yield return new WaitForSeconds(.5f);


            Debug.Log("### End Minigame ( Crow, " + DifficultyManager.GetDifficultyString() + ") ###");
            Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
        }
    }

    /// <summary>
    /// Each frame, registers once when the open zoom-up's name matches the current state's
    /// ZoomupName and that state is enabled and not completed. It unregisters as soon as any of
    /// these stops holding, so reopening the zoom-up registers and logs the start again.
    /// </summary>
    void Update()
    {
        if (Zoomup.Current != null && !isRegistered && Zoomup.Current.name == CurrentStateInfo().ZoomupName && CurrentStateInfo().enabled && !CurrentStateInfo().completed)
        {
            HintStatus.RegisteredHintUser = this;
            HintInstruction.ShowText(Instructions);
            isRegistered = true;

            Debug.Log("### Start Minigame ( Crow, " + DifficultyManager.GetDifficultyString() + ") ###");
            Veltalia.HogAnalytics.startMinigame(MinigameName, DifficultyManager.GetDifficultyString());
        }
        else if (isRegistered && (Zoomup.Current == null || Zoomup.Current.name != CurrentStateInfo().ZoomupName || !CurrentStateInfo().enabled || CurrentStateInfo().completed))
        {
            isRegistered = false;
            HintStatus.RegisteredHintUser = null;
        }
    }
}

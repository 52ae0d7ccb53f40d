/*
 * Runs a tile-swapping puzzle over two layers of StainedGlassInput pieces. A piece's click calls
 * SetSprite, which stores a first selection; a second selection on the same layer starts
 * SwapTiles, which exchanges the two sprites and positions and then runs CheckTiles to test every
 * piece and clear the selection. Update registers this object as the hint user while the matching
 * zoomup is open. A hint runs Skip, which drives pieces through Swap until each reaches its final
 * position. Translating keeps a swap in progress and the skip routine from overlapping, and
 * completion sets Complete, plays a clip, logs analytics and closes the zoomup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StainedGlassController : MonoBehaviour, IMetaStateControlled, IHintUser
{
	private const string MinigameName = "Stained Glass";
	/// <summary>
	/// Set once Update has registered for the open zoomup, so the start-of-minigame log fires once
	/// per opening.
	/// </summary>
	private bool isRegistered = false;
	
	protected MetaState m_controller;
	private bool m_setCurrentState = false;
	
	public TaggedText Instructions;
	
	public List<StainedGlassInput> SpriteTransformsLayer1;
	public List<StainedGlassInput> SpriteTransformsLayer2;
	
	public StateBool Complete;
	public StateBool ItemUsed;
	public ActionQueue CompleteQueue;
	
	private SpriteUV Sprite1;
	private SpriteUV Sprite2;
	private Transform SpriteTransform1;
	private Transform SpriteTransform2;
	
	/// <summary>
	/// True from the start of SwapTiles until CheckTiles clears the selection; Skip waits on it
	/// between swaps.
	/// </summary>
	private bool Translating;
	/// <summary>
	/// Layer of the first selection; in normal play the second selection must come from the same
	/// layer.
	/// </summary>
	private int CurrLayer;
	private int Sprite1Position;
	private int Sprite2Position;
	/// <summary>
	/// Set once Skip starts solving; it lifts the layer rule in SetSprite and keeps CheckTiles from
	/// completing the game.
	/// </summary>
	private bool SkipGame;
	
	public AudioClip CompleteClip;
	public AudioClip SwapClip;
	public MinigameInfo[] m_stateInfo = new MinigameInfo[0];
	
	public HintMode GetHintMode()
	{
		return HintMode.SKIP;
	}
	public HintUsageMode OnHintRequest()
	{
		// Unregistering before Skip starts stops further hints from being routed here.
		HintStatus.RegisteredHintUser = null;
		StartCoroutine ("Skip");
		return HintUsageMode.CONSUME;
	}
	
	#region IMetaStateControlled
	public MetaState Controller
	{
		get
		{
			// In the editor outside play mode the controller is looked up on every access; at
			// runtime it is looked up only while the cached reference is missing.
			if((Application.isEditor && !Application.isPlaying) || !m_controller)
				m_controller = MetaState.FindController(transform);
			return m_controller;
		}
		set
		{
			m_controller = value;
		}
	}
	
	public void SyncToMetaState()
	{
	}
	
	public MinigameInfo CurrentStateInfo()
	{
		// Indexes m_stateInfo by the MetaState's State, which Update does every frame; a State at
		// or past the array length throws here.
		return m_stateInfo[Controller.State];
	}
	
	public void OnMetaStateChange()
	{
		if(Controller == null)
		{
			Debug.LogWarning(name + " cannot handle callback without MetaState component");
			return;
		}
		if(Controller.State >= m_stateInfo.Length)
		{
			Debug.LogWarning(name + " lacks info for state " + Controller.State + ", is it synced?");
			return;
		}
			
		// The first callback only records that a state has been set.
		if(!m_setCurrentState)
		{
			m_setCurrentState = true;
			return;
		}
		
		/* no code necessary - this is a secondary effect of a metastate change */
	}
	
	private IEnumerator Skip()
	{
	    if (SkipGame)
	    {
	        yield break;
	    }
	    SkippableLockout.Add();
		HintStatus.RegisteredHintUser = null;
		
		// A half-made selection (first piece picked, no swap running) is dropped so skipping
		// starts from an empty pair.
		if (Sprite1 != null && Sprite2 == null && !Translating)
		{
			Sprite1 = null;
		}
		
    	    // Waits for a running swap so the selection fields are not overwritten partway through
    	    // it.
    	    while (Translating)
			yield return 1;
			
		SkipGame = true;
	    
	    // For each slot out of place, Swap selects it, then the piece currently holding that
	    // slot's FinalPosition is selected as the second piece, which starts SwapTiles. Example:
	    // slot 0 has CurrentPosition 2 and FinalPosition 0, so the piece at position 0 is picked,
	    // and after the exchange slot 0 holds position 0.
	    for (int i = 0; i < SpriteTransformsLayer1.Count; i++)
        {
    		if (SpriteTransformsLayer1[i].CurrentPosition != SpriteTransformsLayer1[i].FinalPosition)
    		{
    		    SpriteTransformsLayer1[i].Swap();
                yield return new WaitForSeconds(0.2f);
    		    for (int c = 0; c < SpriteTransformsLayer1.Count; c++)
    		    {
    		        if (SpriteTransformsLayer1[c].CurrentPosition == SpriteTransformsLayer1[i].FinalPosition)
    		        {
    		            SpriteTransformsLayer1[c].Swap();
                        yield return new WaitForSeconds(0.5f);            
    		            break;
    		        }
    		    }
    		}
            
            // Waits for the swap to finish before the next slot is checked.
            while (Translating)
			    yield return 0;
        }
        
        // Layer 2 is solved the same way; SkipGame removes the same-layer check.
        for (int i = 0; i < SpriteTransformsLayer2.Count; i++)
        {
    		if (SpriteTransformsLayer2[i].CurrentPosition != SpriteTransformsLayer2[i].FinalPosition)
    		{
    		    SpriteTransformsLayer2[i].Swap();
                yield return new WaitForSeconds(0.2f);
    		    for (int c = 0; c < SpriteTransformsLayer2.Count; c++)
    		    {
    		        if (SpriteTransformsLayer2[c].CurrentPosition == SpriteTransformsLayer2[i].FinalPosition)
    		        {
    		            SpriteTransformsLayer2[c].Swap();
                        yield return new WaitForSeconds(0.5f);            
    		            break;
    		        }
    		    }
    		}
    		while (Translating)
			    yield return 0;
        }
		
		// Completion is done here because CheckTiles skips it while SkipGame is set.
		yield return new WaitForSeconds(2.5f);
		
		Complete.Value = true;
		
		if (CompleteClip != null)
		{
			AudioManager.PlaySFX (CompleteClip);
		}

		Debug.Log ("### End Minigame ( Stained Glass, " + DifficultyManager.GetDifficultyString() + ") ###");
		Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), (SkipGame==false));

		
		if(Zoomup.Current != null)
			Zoomup.Current.Close();
        SkippableLockout.Subtract();
	}
	
	/// <summary>
	/// Cancels the first selection, clears its glow and unlocks all pieces; pieces call it when
	/// deselected.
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
	/// Returns true when the piece becomes part of the selection, and false when it deselects the
	/// first piece or is rejected. After completion in normal play every click is rejected.
	/// </summary>
	public bool SetSprite(Transform PieceTransform, SpriteUV PieceSprite, int Position, int Layer)
	{
		if (Complete.Value && !SkipGame)
		{
			return false;
		}
		if (SkipGame)
		{
            // Same as the normal branch below, except that neither the layer check nor CurrLayer
            // is used.
            if (Sprite1 == null)
            {
                Sprite1 = PieceSprite;
                Sprite1Position = Position;
                SpriteTransform1 = PieceTransform;
                return true;
            }
            if (PieceSprite == Sprite1)
            {
                Sprite1 = null;
                Sprite1Position = 0;
                SpriteTransform1.SendMessage("ClearGlow", SendMessageOptions.DontRequireReceiver);
                SpriteTransform1 = null;
                Unlock();
                return false;
            }
            if (Sprite2 == null && PieceSprite != Sprite1)
            {
                Sprite2 = PieceSprite;
                Sprite2Position = Position;
                SpriteTransform2 = PieceTransform;
                StartCoroutine("SwapTiles");
                return true;
            }
        }
        else
        {
    		if (Sprite1 == null)
    		{
    			Sprite1 = PieceSprite;
    			Sprite1Position = Position;
    			SpriteTransform1 = PieceTransform;
    			CurrLayer = Layer;
    			return true;
    		}
    		// Clicking the first piece again deselects it.
    		if (PieceSprite == Sprite1)
    		{
    			Sprite1 = null;
    			Sprite1Position = 0;
    			SpriteTransform1.SendMessage("ClearGlow", SendMessageOptions.DontRequireReceiver);
    			SpriteTransform1 = null;
    			Unlock();
    			return false;
    		}
    		// The second piece must differ from the first and share its layer; a layer 2 click
    		// after a layer 1 pick falls through and returns false.
    		if (Sprite2 == null && PieceSprite != Sprite1 && Layer == CurrLayer)
    		{
    			Sprite2 = PieceSprite;
    			Sprite2Position = Position;
    			SpriteTransform2 = PieceTransform;
    			StartCoroutine("SwapTiles");
    			return true;
    		}
        }
		return false;
	}
	
	private void LockUp()
	{
		for (int a = 0; a < SpriteTransformsLayer1.Count; a++)
		{
			SpriteTransformsLayer1[a].SendMessage("Lock", SendMessageOptions.DontRequireReceiver);
 		    SpriteTransformsLayer2[a].SendMessage("Lock", SendMessageOptions.DontRequireReceiver);
 		}
	}
	
	private void LockUp(int Layer)
	{
		if (Layer == 1)
		{
    		for (int a = 0; a < SpriteTransformsLayer2.Count; a++)
    		{
    			SpriteTransformsLayer2[a].SendMessage("InactiveCircle", SendMessageOptions.DontRequireReceiver);
     		}
		}
		else if (Layer == 2)
		{
	    	for (int a = 0; a < SpriteTransformsLayer1.Count; a++)
    		{
    			SpriteTransformsLayer1[a].SendMessage("InactiveCircle", SendMessageOptions.DontRequireReceiver);
     		}
		}
	}
	
	/// <summary>
	/// Indexes both lists with Layer1's count, so Layer2 needs at least as many entries.
	/// </summary>
	private void Unlock()
	{
		for (int a = 0; a < SpriteTransformsLayer1.Count; a++)
		{
			SpriteTransformsLayer1[a].SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
 		    SpriteTransformsLayer2[a].SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
 		}
	}
	
	private void OnInputUp()
	{
		// Releasing without a second pick drops the pending first selection, except while
		// skipping.
		if (Sprite2 == null && Sprite1 != null && !SkipGame)
		{
			Sprite1 = null;
		}
	}
	
	private IEnumerator SwapTiles()
	{
		Translating = true;
		
		if (SwapClip != null)
		{
			AudioManager.PlaySFX (SwapClip);
		}

		// Each piece takes the other's sprite and position, so a position always travels with its
		// sprite.
		SpriteTransform1.GetComponent<StainedGlassInput>().SwapSprite(Sprite2, Sprite2Position);
		SpriteTransform2.GetComponent<StainedGlassInput>().SwapSprite(Sprite1, Sprite1Position);
		
		// Gives the 0.2 second sprite fades time to finish before the pieces are checked.
		yield return new WaitForSeconds(0.3f);
		
		StartCoroutine ("CheckTiles");
	}
	
	private IEnumerator CheckTiles()
	{
		if (Complete.Value)
		{
			yield break;
		}
		yield return new WaitForSeconds(0.0f);
		
		bool complete = true;
	    // Every piece is checked without stopping early, because isComplete also refreshes each
	    // piece's correct-glow.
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
        
        yield return new WaitForSeconds(0.25f);
		
		// Clearing the selection and Translating releases Skip's waits and allows the next pick.
		Sprite1 = null;
		Sprite2 = null;
		SpriteTransform1 = null;
		SpriteTransform2 = null;
		Translating = false;
		
		Unlock();
		
		// Only normal play completes here; Skip handles its own completion.
		if (complete && !SkipGame)
		{
			Complete.Value = true;
			
			if (CompleteClip != null)
			{
				AudioManager.PlaySFX (CompleteClip);
			}
			
			yield return new WaitForSeconds(0.5f);

			Debug.Log ("### End Minigame ( Stained Glass, " + DifficultyManager.GetDifficultyString() + ") ###");
			Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), (SkipGame==false));

			
			if(Zoomup.Current != null)
				Zoomup.Current.Close();
		}
	}
	
	private void Update()
	{
		// Registers when the open zoomup matches this state's ZoomupName and the state is enabled
		// and not completed; the else branch unregisters as soon as any of these stops holding.
		if(Zoomup.Current != null && !isRegistered && Zoomup.Current.name == CurrentStateInfo().ZoomupName && CurrentStateInfo().enabled && !CurrentStateInfo().completed)
		{
			HintStatus.RegisteredHintUser = this;
			HintInstruction.ShowText (Instructions);
			isRegistered = true;
			Debug.Log ("### Start Minigame ( Stained Glass, " + DifficultyManager.GetDifficultyString() + ") ###");
			Veltalia.HogAnalytics.startMinigame(MinigameName, DifficultyManager.GetDifficultyString());

		}
		else if(isRegistered && (Zoomup.Current == null || Zoomup.Current.name != CurrentStateInfo().ZoomupName || !CurrentStateInfo().enabled || CurrentStateInfo().completed))
		{
			isRegistered = false;
			HintStatus.RegisteredHintUser = null;
		}
	}
	#endregion
}

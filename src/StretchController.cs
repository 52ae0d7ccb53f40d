/*
 * Runs a puzzle where a list of StateBools must match FinalValues. TryOpen sends PlayAnim to every
 * box, and each box later calls ShouldClose, which either reports a mismatch so the boxes lower
 * again, or marks Complete and logs the end. Translating stays true from TryOpen until ShouldClose
 * clears it, which blocks new attempts. Update registers the hint user while the zoomup is open. A
 * hint runs Skip, which corrects each wrong value in turn and then triggers one opening.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class StretchController : MonoBehaviour, IMetaStateControlled, IHintUser
{
	private const string MinigameName = "Stretch";
	private bool isRegistered = false;
	
	protected MetaState m_controller;
	private bool m_setCurrentState = false;
	
	public TaggedText Instructions;

	public List<StateBool> CurrentValues;
	public List<bool> FinalValues;
	public List<GameObject> Boxes;
	public StateBool Complete;
	public ActionQueue CompleteQueue;
	
	private bool Translating;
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
		HintStatus.RegisteredHintUser = null;
		StartCoroutine ("Skip");
		return HintUsageMode.CONSUME;
	}
	
	#region IMetaStateControlled
	public MetaState Controller
	{
		get
		{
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
		
		// Waits for boxes from an earlier attempt to report back before values change.
		while (Translating)
			yield return 1;
			
		SkipGame = true;
		
        int i = 0;
        // Each corrected value adds a 0.6 second pause; for values T,F,F,T,F,T against T,T,F,F,F,T
        // only indexes 1 and 3 are changed.
        while (i < CurrentValues.Count)
        {
    		if (CurrentValues[i].Value != FinalValues[i])
    		{
        		Appearance.CrossfadeTime = 0.2f;
    			CurrentValues[i].Value = FinalValues[i];
                yield return new WaitForSeconds(0.6f);
    		}
            i++;
        }
    	// With every value matching, the boxes' ShouldClose marks Complete and clears Translating,
    	// which ends the wait below.
    	TryOpen();
		
		while (Translating)
			yield return 1;

		Complete.Value = true;
		
		if (CompleteClip != null)
		{
			AudioManager.PlaySFX (CompleteClip);
		}

		Debug.Log ("### End Minigame ( Stretch, " + DifficultyManager.GetDifficultyString() + ") ###");
		Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), (SkipGame==false));

        SkippableLockout.Subtract();
	}

		
	public void TryOpen()
	{
		// Ignored while boxes are still moving or once the puzzle is complete.
		if (Translating || Complete.Value)
		{
			return;
		}
		
		if (SwapClip != null)
		{
			AudioManager.PlaySFX (SwapClip);
		}

		Translating = true;

		for (int a = 0; a < Boxes.Count; a++)
		{
			Boxes [a].SendMessage ("PlayAnim", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Called by each box after it rises; true means at least one value is wrong and the box should
	/// lower. Once one call has set Complete, later calls return false at the first check.
	/// </summary>
	public bool ShouldClose()
	{
		if (Complete.Value)
		{
			return false;
		}
		
		for (int a = 0; a < CurrentValues.Count; a++)
		{
			if (CurrentValues [a].Value != FinalValues [a])
			{
				// Clearing Translating here lets TryOpen run again even while the boxes are still
				// lowering.
				Translating = false;
				return true;
			}
		}
		
		Complete.Value = true;

		Debug.Log ("### End Minigame ( Stretch, " + DifficultyManager.GetDifficultyString() + ") ###");
		Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), (SkipGame==false));

		Translating = false;
		
		return false;
	}
	
	private void Update()
	{
		// Registers as hint user and logs the start on the first frame the matching zoomup is
		// open, and unregisters when it closes or the state changes.
		if(Zoomup.Current != null && !isRegistered && Zoomup.Current.name == CurrentStateInfo().ZoomupName && CurrentStateInfo().enabled && !CurrentStateInfo().completed)
		{
			HintStatus.RegisteredHintUser = this;
			HintInstruction.ShowText (Instructions);
			isRegistered = true;
			Debug.Log ("### Start Minigame ( Stretch, " + DifficultyManager.GetDifficultyString() + ") ###");
			Veltalia.HogAnalytics.startMinigame(MinigameName, DifficultyManager.GetDifficultyString());

		}
		else if(isRegistered && (Zoomup.Current == null || Zoomup.Current.name != CurrentStateInfo().ZoomupName || !CurrentStateInfo().enabled || CurrentStateInfo().completed))
		{
			isRegistered = false;
			HintStatus.RegisteredHintUser = null;
		}
	}

	private void Start()
	{
		// Values are reset to false unless the puzzle is already complete, then indexes 0, 3 and 5
		// are always set true, so the list needs at least six entries.
		if (!Complete.Value)
		{
			for (int a = 0; a < CurrentValues.Count; a++)
			{
				CurrentValues [a].Value = false;
			}
		}

		CurrentValues [0].Value = true;
		CurrentValues [3].Value = true;
		CurrentValues [5].Value = true;
	}
	#endregion
}

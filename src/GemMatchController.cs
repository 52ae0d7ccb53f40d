/*
 * Runs a pairs-matching game in which each gem starts hidden and a press reveals it and hands it
 * to SetGem. SetGem holds the first pick and compares it with the second by object name. A match
 * sets the MatchBools flag for the second pick's ID and ends the game once all flags are set; a
 * mismatch hides both picks again after half a second. A hint request runs Skip, which presses the
 * remaining gems itself and then marks the game complete.
 */
using UnityEngine;
using System.Collections.Generic;

public class GemMatchController : MonoBehaviour, IMetaStateControlled, IHintUser
{
	private const string MinigameName = "Gem Match";
	private bool isRegistered = false;
	
	public HintMode GetHintMode() { return HintMode.SKIP; }
	public HintUsageMode OnHintRequest() {
		StartCoroutine("Skip");
		return HintUsageMode.CONSUME;
	}
	
	public TaggedText Instructions;
	public StateBool Complete;
	
	public List<GemMatchInput> GemInputs;
	public List<StateBool> MatchBools;
	
	/// <summary>
	/// Gem1 holds the first pick of a pair; Gem2 is set only while the second pick is being
	/// compared.
	/// </summary>
	private GemMatchInput Gem1;
	private GemMatchInput Gem2;
	
	private int CompleteCount;
	private bool SkipGame = false;
	
	public AudioClip CompleteClip;
	public AudioClip ClickClip;
	protected MetaState m_controller;
	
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
	public MinigameInfo CurrentStateInfo() { return m_stateInfo[Controller.State]; }
	public void OnMetaStateChange() {
		if (Controller == null) { 
			Debug.LogWarning(name+" cannot handle callback without MetaState component");
			return;
		}
		if (Controller.State >= m_stateInfo.Length) {
			Debug.LogWarning (name+" lacks info for state "+Controller.State+", is it synced?");
			return;
		}
		
		// The first valid callback is skipped; later ones launch the state's action queue if it
		// has one.
		if (!m_setCurrentState) {
			m_setCurrentState = true;
			return;
		}
		
		if (CurrentStateInfo().HasActionQueue) {
			Debug.Log("LAUNCHING AQ");
			CurrentStateInfo().aq.StartActionQueue();
		}
		
	}
	private System.Collections.IEnumerator Skip()
	{
		if (SkipGame) { yield break; }
		SkippableLockout.Add();
		isRegistered = false;
		HintStatus.RegisteredHintUser = null;
		SkipGame = true;
		
		// The player's unpaired pick is hidden, and the wait lets it and any pair just picked
		// unlock, so the presses below pair up from the start of the list.
		if (Gem1 != null)
		{
			Gem1.FadeOut();
			Gem1 = null;
		}
		yield return new WaitForSeconds(1.5f);
		
		// Each Match call goes through OnInputDown and SetGem, so successive presses are compared
		// as pairs; SkipGame keeps SetGem from completing the game, which happens below instead.
		int i = 0;
		while (i < GemInputs.Count)
		{
			if (!GemInputs[i].Done.Value)
			{
				GemInputs[i].Match();
				yield return new WaitForSeconds(1.5f);
			}
			++i;
		}
		
		yield return new WaitForSeconds(2f);
		
		if ( CompleteClip != null )
			AudioManager.PlaySFX( CompleteClip );
		
		Complete.Value = true;
		Debug.Log ("### End Minigame ( "+MinigameName+", "+DifficultyManager.GetDifficultyString() + ") ###");
		Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
		
		SkippableLockout.Subtract();
	}
	
	/// <summary>
	/// Both picks are cleared after each comparison, so every accepted call either starts a pair or
	/// completes one.
	/// </summary>
	public void SetGem(GemMatchInput Gem, int ID)
	{
		if (Complete.Value) { return; }
		
		if (Gem1 == null)
		{
			Gem1 = Gem;
		}
		else if (Gem2 == null)
		{
			int i = 0;
			while (i < GemInputs.Count)
			{
				// Lock skips gems that are already locked, so the two revealed picks stay locked
				// instead of reopening when the 0.5 second Lockup ends.
				GemInputs[i].Lock();
				++i;
			}
			Gem2 = Gem;
			if (Gem1.transform.name == Gem2.transform.name)
			{
				Gem1 = null;
				Gem2 = null;
				// The flag is chosen by the second pick's ID; matched gems keep Locked set,
				// because only Fade clears it for a revealed gem.
				MatchBools[ID].Value = true;
				
				bool AllMatched = true;
				int j = 0;
				while (j < MatchBools.Count)
				{
					if (!MatchBools[j].Value)
						AllMatched = false;
					++j;
				}
			
				if (AllMatched && !SkipGame)
				{
					Complete.Value = true;
					Debug.Log ("### End Minigame ( "+MinigameName+", "+DifficultyManager.GetDifficultyString() + ") ###");
					Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
				}
			}
			else
			{
				// Mismatched picks hide and unlock after the 0.5 second delay in Fade.
				Gem1.FadeOut();
				Gem2.FadeOut();
				Gem1 = null;
				Gem2 = null;
			}
		}
	}
	
	public bool isEnabled()
	{
		if (!Complete.Value)
			return true;
		
		return false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Also stays unregistered while a skip runs, since Skip clears isRegistered and sets
		// SkipGame.
		if (Zoomup.Current != null && 
			!isRegistered && !SkipGame &&
			Zoomup.Current.name == CurrentStateInfo().ZoomupName &&
			CurrentStateInfo().enabled && !CurrentStateInfo().completed)
		{
			HintStatus.RegisteredHintUser = this;
			isRegistered = true;
			HintInstruction.ShowText(Instructions);
			Debug.Log ("### Start Minigame ( "+MinigameName+", "+DifficultyManager.GetDifficultyString() + ") ###");
			Veltalia.HogAnalytics.startMinigame(MinigameName, DifficultyManager.GetDifficultyString());
		} else if (isRegistered && (Zoomup.Current == null || Zoomup.Current.name != CurrentStateInfo().ZoomupName ||
			!CurrentStateInfo().enabled || CurrentStateInfo().completed))
		{
			isRegistered = false;
			HintStatus.RegisteredHintUser = null;
		}
	}
}

public class GemMatchInput : MonoBehaviour
{
	public GemMatchController Controller;
	public StateBool Done;
	public int ID;
	
	private Sprite GemSprite;
	private SpriteUV GemUV;
	
	/// <summary>
	/// Set when the gem is revealed or during Lockup; cleared when Lockup ends or by Fade.
	/// </summary>
	private bool Locked;
	

	public AudioClip SwapClip;
	
	
	
	
	// Use this for initialization
	void Start ()
	{
		// Stores the gem's face, then hides it at once by fading to no sprite UV in zero time.
		GemSprite = transform.GetChild(0).GetComponent<Sprite>();
		GemUV = GemSprite.GetSpriteUV();
		GemSprite.FadeToSpriteUV(null, 0);
	}
	
	/// <summary>
	/// Ignored once the game is complete, while the gem is locked, or when its Done flag is set.
	/// </summary>
	void OnInputDown()
	{
		if (Controller.isEnabled() && 
		    ! Locked && 
		    ! Done.Value)
		{
			if ( SwapClip != null )
				AudioManager.PlaySFX( SwapClip );
			
			Controller.SetGem(this, ID);
			Locked = true;
			GemSprite.FadeToSpriteUV(GemUV, .25f);
		}
	}
	
	public void Match()
	{
		OnInputDown();
	}
	
	public void Lock()
	{
		if (!Locked)
			StartCoroutine("Lockup");
	}
	
	System.Collections.IEnumerator Lockup()
	{
		Locked = true;
		yield return new WaitForSeconds(.5f);
		Locked = false;
	}
	
	public void FadeOut()
	{
		StartCoroutine("Fade");
	}
	
	System.Collections.IEnumerator Fade()
	{
		yield return new WaitForSeconds(.5f);
		
		GemSprite.FadeToSpriteUV(null, .25f);
		Locked = false;
	}
}

using System.Collections;
using UnityEngine;

#region *** HintStatus class ***
[AddComponentMenu("")]
public class HintStatus : MonoBehaviour, IProfileDependent
{
    public delegate void HintEventHandler();

    public delegate void ChallengeGraphHintEventHandler(ChallengeNode hintNode);

    /// <summary>
    /// Each timer gets a new ID; a running timer whose ID is no longer the latest exits, so only
    /// the newest coroutine drives the bar.
    /// </summary>
    protected static int m_currentCoroutineID = 0;

    protected static int GetNewCoroutineID()
    {
        return ++m_currentCoroutineID;
    }

    protected static int CurrentCoroutineID
    {
        get
        {
            return m_currentCoroutineID;
        }
    }

	bool UseSkipValues=false;
	bool Charging = false;

	//the hint bar status is stored for later use, because its status is loaded from memory after skip is used
	float HintFill=0f;	

	[SerializeField]
	protected AudioClip m_unreadySFX;

	[SerializeField]
	protected AudioClip m_readySFX;

    public float m_secondsToFill = 30f;

    public float m_freeSecondsToFill = 1f;

	private float m_defaultSecondsToFill;

	public static event HintEventHandler OnHint;
	public static event ChallengeGraphHintEventHandler OnChallengeGraphHint;

    public static IHintUser RegisteredHintUser { get; set; }
    private static HintStatus s_instance;
    private static float CurBarTime; //helper between skip/hintable

    /// <summary>
    /// While a puzzle is active, writes go to the puzzle, which in turn sets the value; otherwise
    /// the value is clamped to 0–1.
    /// </summary>
    public static float Fullness
    {
        get
        {
            return CurBarTime;
        }
        set
        {
            if (PuzzleBase.ActivePuzzle)
            {
                //self sets CurBarTime to the value
                PuzzleBase.ActivePuzzle.HintFillFactor = value;
            }
            else
            {
                CurBarTime = Mathf.Clamp01(value);
            }
        }
    }

	public static HintMode DetectCurrentMode()
	{	
		// The cast uses Unity's null check for destroyed objects; with no user, the mode is always
		// hint.
		if((MonoBehaviour)RegisteredHintUser){
			return RegisteredHintUser.GetHintMode();
		}
		
		return HintMode.HINT;
	}

	/// <summary>
	/// Resets the status of the hint button.
	/// </summary>
	public static void ResetStatus()
	{
	}

	public static void Skipable()
	{
		// The hint charge is saved so Hintable can restore it after the skip bar is used.
		s_instance.HintFill=CurBarTime;	//first store old hint value
		CurBarTime=0;	//then set it to 0

		s_instance.UseSkipValues = true;

		s_instance.m_secondsToFill = DifficultyManager.s_minigameTime;
		s_instance.m_defaultSecondsToFill = DifficultyManager.s_minigameTime; //optimization

		// Starting a timer issues a new ID, which stops any older timer.
		s_instance.StartCoroutine( _StartSkipTimer() );
	}

	public static void Hintable()
	{	
		//at the moment there is no need to backup skip value, because it is overwritten at every
		//new puzzle. but for consistency this function does the same as Skipable()

		CurBarTime=s_instance.HintFill;	//restore temp hintfill value


		s_instance.UseSkipValues = false;
		s_instance.m_secondsToFill = DifficultyManager.s_hintRecharge;
		s_instance.m_defaultSecondsToFill = DifficultyManager.s_hintRecharge;//optimization

		s_instance.StartCoroutine( _StartSkipTimer() );
	}

	/// <summary>
	/// Hint button was pressed (this will be called by UI)
	/// </summary>
	/// <returns>
	/// Returns true if the hint request was successful.
	/// </returns>
	public static bool PressedHintButton()
	{
		if( (MonoBehaviour)RegisteredHintUser )
		{
			// Requires a full meter with an exact comparison; the timer sets it to exactly 1 when
			// done.
			if( Fullness == 1 && RegisteredHintUser.GetHintMode() != HintMode.CANTSKIP )
			{
				HintUsageMode mode = RegisteredHintUser.OnHintRequest();

				if( mode == HintUsageMode.CONSUME )
				{
					if (OnHint != null) {
                        OnHint();
					}
					// Only the consume mode empties the meter here; fall-through empties it inside
					// the graph hint.
					Empty();
				}
                else if (mode == HintUsageMode.FALLTHROUGH)
                {
                    GiveChallengeGraphHint();
                }
			}
			else
			{
                if (s_instance.m_unreadySFX)
				    AudioManager.PlaySFX( s_instance.m_unreadySFX );
				// Only this branch returns false; the no-user, not-full case still returns true
				// after the sound.
				return false;
			}
		}
        else if (Fullness == 1)
        {
            GiveChallengeGraphHint();
        }
        else if (s_instance.m_unreadySFX)
            AudioManager.PlaySFX(s_instance.m_unreadySFX);

		return true;
	}

    public static void GiveChallengeGraphHint() {
		HintFinder.InitNextChallengeNode();
		// CurrentCost is used as the free flag, so a true cost means no charge is spent.
		GiveChallengeGraphHint(HintFinder.CurrentCost);
    }

	public static void GiveChallengeGraphHint(bool free) {
		Debug.Log("Issuing DAG hint");
        var curChallenge = HintFinder.CurrentChallenge;
		if (curChallenge == null) {
			Debug.LogError("Asked for challenge node but got null.");
			return;
		}

		if (!free) {
			// A paid hint recharges at the normal rate; a free one sets the fast free fill time.
			Empty();
		} else {
			FreeEmpty();
		}

		if(OnChallengeGraphHint != null) {
			OnChallengeGraphHint(curChallenge);
		}

        if (s_instance.m_readySFX)
		    AudioManager.PlaySFX(s_instance.m_readySFX);

		HintHandler.ShowHint();

        Debug.Log("### Use Hint (" + Application.loadedLevelName + ", " + curChallenge.Name + ") ###");
        Veltalia.HogAnalytics.useHint(Application.loadedLevelName, curChallenge.Name);
	}

	/// <summary>
	/// Empties the hint meter.  (this will be called after hint has been given)
	/// </summary>
	private static void Empty()
	{
        CurBarTime = 0;
	}

	/// <summary>
	/// Gets the value (0 to 1) of the hint meter.
	/// </summary>
	public static float GetHintBarValue()
	{
		return CurBarTime;
	}

	/// <summary>
	/// Gives free hint.
	/// </summary>
	private static void FreeEmpty()
	{
        CurBarTime = 0;
		// This rate persists until Update sees the bar full and restores the default.
		s_instance.m_secondsToFill = s_instance.m_freeSecondsToFill;
	}

	#region *** MonoBehaviour event functions ***
	
	/// <summary>
	/// This method is called when the object is first initialized.
	/// </summary>
	private void Awake()
	{
		if( s_instance != null )
		{
			Debug.LogWarning( "Multiple instances of HintStatus" );
		}
		else
		{
			s_instance = this;
		}

		SystemGUI.OnExitToTitleCleanup += ResetStatus;
		
		m_secondsToFill = DifficultyManager.s_hintRecharge;
		m_defaultSecondsToFill = m_secondsToFill;
		
		ProfileManager.RegisterDependent( this );
	}
	
	/// <summary>
	/// Resets the dependent object to its initial state.
	/// </summary>
	public void ProfileReset()
	{
		ResetStatus();
	}
	
	private static IEnumerator _StartSkipTimer()
	{
		// Capped at 0.9 so even a nearly full bar shows a short recharge instead of finishing at
		// once.
		CurBarTime = Mathf.Min(CurBarTime, 0.9f); // account for coming in at a weird time
		int id = GetNewCoroutineID();
		// The end time is scaled from the current fill. For example, with a 30 s fill time and a
		// fill of 0.5, the bar finishes in 15 s.
		float endTime = Time.time + s_instance.m_secondsToFill - CurBarTime * s_instance.m_secondsToFill;
		while (CurBarTime < 1)
		{
			CurBarTime = (s_instance.m_secondsToFill - (endTime - Time.time)) / s_instance.m_secondsToFill;
            // The ID is checked after the value is written, so a replaced timer writes one last
            // value before it exits.
            if (id != CurrentCoroutineID)	//stop coroutine orphan when skip is already fully recharged or has be skipped again
				yield break;
			yield return 1;
		}
		// Snaps to exactly 1 so the equality checks on Fullness succeed.
		CurBarTime = 1;
		s_instance.Charging = false;
	}
	
	public static bool CanHint()
	{
		return !s_instance.Charging; 
	}
	
	/// <summary>
	/// This method is called once per frame.
	/// </summary>
	private void Update()
	{
		// Restarts charging whenever the meter is not full and no timer is flagged as running.
		if( !Charging )
		{
			if( Fullness != 1 )
			{
				s_instance.Charging = true;
				StartCoroutine( _StartSkipTimer() );
			}			
		}

		//because of hint recharge values are loaded after the object created, they have to be updated in Update as well
		//besides, this little piece of code also checks if skip bar is filled up while hint bar is still filling, so it changes the recharge speed to default immediately :D
		if( !s_instance.UseSkipValues )
		{
			//these seemingly redundant additional if-statements were separated to avoid having to
			//always do these two comparisons in each call
			if( m_defaultSecondsToFill != DifficultyManager.s_hintRecharge )
			{	//this is a case when difficulty level is changed while hint bar is already filling:
				m_defaultSecondsToFill = DifficultyManager.s_hintRecharge;
			}
			// A changed duration is applied only once the bar is full, so the running timer's end
			// time stays valid.
			if( CurBarTime == 1 && m_secondsToFill != m_defaultSecondsToFill )
			{	//this case happens if SkipBar is already fully charged so use the default value immediately
				m_secondsToFill = m_defaultSecondsToFill;
			}
		}
		else	//same as above, just for minigame
		{
			if( m_defaultSecondsToFill != DifficultyManager.s_minigameTime )
			{
				m_defaultSecondsToFill = DifficultyManager.s_minigameTime;
			}
			if( CurBarTime == 1 && m_secondsToFill != m_defaultSecondsToFill )
			{
				m_secondsToFill = m_defaultSecondsToFill;
			}
		}
	}
	#endregion
}
#endregion

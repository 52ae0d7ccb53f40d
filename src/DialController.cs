/*
 * Runs a tile-swap puzzle in which slots 0–2, 3–5, 6–8 and 9–11 of Tiles must end up holding dials
 * named Water, Fire, Wind and Earth. Taps reach SetDial: a first tap raises a dial, a repeat tap
 * lowers it, and a second dial starts SwapTiles. After that, CheckTiles relights each correct
 * slot's glow and fires completion once all twelve match. The shared fields Dial1, Dial2,
 * Translating and GlowLock hold off new taps until each step ends. A hint request runs Skip, which
 * solves the board through the same SetDial path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DialController : MonoBehaviour, IMetaStateControlled, IHintUser
{
	#region HOG Analytics
	private const string MinigameName = "Dial";
	private bool isRegistered = false;
	#endregion

	protected MetaState m_controller;
	private bool m_setCurrentState = false;

	[Tooltip( "Objects that display stateful information about the game are stored in an array matching MetaState's state machine - one MinigameInfo object per state.  Each object contains the Zoomup Target and completion status for that state of the machine." )]
	public MinigameInfo[] m_stateInfo = new MinigameInfo[0];

	public MetaState Controller
	{
		get
		{
			if ( ( Application.isEditor && !Application.isPlaying ) || ! m_controller )
			{
				m_controller = MetaState.FindController( transform );
			}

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

	public TaggedText Instructions;

	public MinigameInfo CurrentStateInfo()
	{
		return m_stateInfo[ Controller.State ];
	}

	public void OnMetaStateChange()
	{
		if ( Controller == null )
		{
			Debug.LogWarning( name + " cannot handle callback without MetaState component" );
			return;
		}

		if ( Controller.State >= m_stateInfo.Length )
		{
			Debug.LogWarning( name + " lacks info for state " + Controller.State + ", is it synced?" );
			return;
		}

		if ( ! m_setCurrentState )
		{
			m_setCurrentState = true;
		}
		else
		{

		}
	}

	/// <summary>
	/// Tiles is rearranged on every swap, so Tiles[i] is the dial now in slot i; Glows uses the
	/// same 0-based slots.
	/// </summary>
	public List<Transform> Tiles;
	private List<Transform> UnsolvedTiles;
	public List<Transform> MainGlows;
	public List<StateBool> Glows;
	private List<bool> CanGlows;

	public StateBool ElementPlaced;
	public StateBool ElementCompleted;

	public AudioClip CompleteClip;
	public AudioClip SwapClip;

	public ActionQueue CompleteQueue;

	/// <summary>
	/// Dial1 and Dial2 are the first and second picks; their Position fields hold 1-based slots as
	/// each dial reports them.
	/// </summary>
	private Transform Dial1;
	private Transform Dial2;
	/// <summary>
	/// Translating lasts from a tap until its rise, lower or swap ends, and ordinary taps are
	/// dropped meanwhile; GlowLock covers only a starting rise or lower, and it blocks every
	/// SetDial call, skip ones included.
	/// </summary>
	private bool Translating;

	private int Dial1Position;
	private int Dial2Position;

	private bool GlowLock = false;

	#region IHintUser Members

	public HintMode GetHintMode()
	{
		return HintMode.SKIP;
	}

	public HintUsageMode OnHintRequest()
	{
		HintStatus.RegisteredHintUser = null;
		StartCoroutine( "Skip" );
		return HintUsageMode.CONSUME;
	}

	#endregion

	private bool SkipGame = false;
	/// <summary>
	/// For each slot in the first three groups that holds the wrong element, sends Swap to that
	/// dial and then to the first matching dial past the group, so SetDial pairs them into
	/// SwapTiles. If each element has three dials, a wrong slot guarantees a match beyond its
	/// group, and the Earth group ends correct without swaps of its own.
	/// </summary>
	private IEnumerator Skip()
	{
		if ( SkipGame ) yield break;

		// Waits for a rise or swap already in motion to finish (it releases the player's lockout
		// and may clear the selection) before the skip takes its lockout and looks at the selection.
		while ( Translating )
		{
			yield return 1;
		}

		// The lockout stays held for the whole skip, because GlowIn, GlowOut and CheckTiles
		// release it only while SkipGame is false; the last line of Skip releases it.
		if ( SkippableLockout.Count == 0 )
			SkippableLockout.Add();

		HintStatus.RegisteredHintUser = null;                                      // Forget current status.
		for ( int i = 0; i < Tiles.Count; i++ )
		{
			Tiles[ i ].SendMessage( "Lock", SendMessageOptions.DontRequireReceiver );
		}

		// Lowers a dial left raised by a single tap so Dial1 starts empty; otherwise the first
		// scripted Swap would become Dial2.
		if ( Dial1 != null && Dial2 == null && !Translating )
		{
			Dial1.GetChild( 0 ).animation.Play( "Lower" );
			yield return new WaitForSeconds( Dial1.GetChild( 0 ).animation.GetClip( "Lower" ).length );
			Dial1 = null;
		}

		SkipGame = true;
		for ( int i = 0; i < Tiles.Count; i++ )
		{
			if ( i < 3 )
			{
				if ( Tiles[ i ].name != "Water" )
				{
					// Example: slot 0 holds Fire, so this dial rises, and a second later the first
					// Water at slot 3 or beyond becomes Dial2 and SwapTiles runs.
					Tiles[ i ].SendMessage( "Swap", SendMessageOptions.DontRequireReceiver );
					yield return new WaitForSeconds( 1f );

					for ( int j = 3; j < Tiles.Count; j ++ )
					{
						if ( Tiles[ j ].name == "Water" )
						{
							Tiles[ j ].SendMessage( "Swap", SendMessageOptions.DontRequireReceiver );
							yield return new WaitForSeconds( 1f );
							break;
						}
					}
				}
			}
			else if ( i < 6 )
			{
				if ( Tiles[ i ].name != "Fire" )
				{
					Tiles[ i ].SendMessage( "Swap", SendMessageOptions.DontRequireReceiver );
					yield return new WaitForSeconds( 1f );

					for ( int j = 6; j < Tiles.Count; j ++ )
					{
						if ( Tiles[ j ].name == "Fire" )
						{
							Tiles[ j ].SendMessage( "Swap", SendMessageOptions.DontRequireReceiver );
							yield return new WaitForSeconds( 1f );
							break;
						}
					}
				}
			}
			else if ( i < 9 )
			{
				if ( Tiles[ i ].name != "Wind" )
				{
					Tiles[ i ].SendMessage( "Swap", SendMessageOptions.DontRequireReceiver );
					for ( int j = 9; j < Tiles.Count; j ++ )
					{
						yield return new WaitForSeconds( 1f );
						if ( Tiles[ j ].name == "Wind" )
						{
							Tiles[ j ].SendMessage( "Swap", SendMessageOptions.DontRequireReceiver );
							yield return new WaitForSeconds( 1f );
							break;
						}
					}
				}
			}

			while ( Dial1 != null ) { yield return 0; }
		}

		// Completion is fired here because CheckTiles withholds it while SkipGame is set; the
		// analytics call therefore receives false as its last argument.
		yield return new WaitForSeconds( 2.5f );

		if ( CompleteClip != null )
			AudioManager.PlaySFX(CompleteClip);
		
		CompleteQueue.StartActionQueue();

		//HOG Analytics
		Debug.Log("### End Minigame ( Dial, " + DifficultyManager.GetDifficultyString() + ") ###");
		Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);

		SkippableLockout.Subtract();
	}

	/// <summary>
	/// Returns unless the element is placed, not completed and GlowLock is clear; Position is the
	/// dial's 1-based slot. A tap with nothing chosen raises the dial, a repeat tap lowers it and
	/// rechecks the board, and a different dial becomes Dial2, whose GlowOut starts SwapTiles. A
	/// third distinct dial is ignored.
	/// </summary>
	public void SetDial( Transform Dial, int Position )
	{
		if ( ElementCompleted.Value || !ElementPlaced.Value || GlowLock ) return;
		
		if ( SkipGame )
		{
			if ( Dial1 == null )
			{
				Dial1 = Dial;
				Dial1Position = Position;
				StartCoroutine( "GlowOut", 1 );
			}
			else if ( Dial == Dial1 )
			{
				Dial1.GetChild( 0 ).animation.Play( "Lower" );
				
				StartCoroutine( "GlowIn", 1 );
				Dial1 = null;
				Dial1Position = 0;
			}
			else if ( Dial2 == null && Dial != Dial1 )
			{
				Dial2 = Dial;
				Dial2Position = Position;
				StartCoroutine( "GlowOut", 2 );
			}
		}
		else if ( !Translating )
		{
			Translating = true;

			if ( Dial1 == null )
			{
				if ( SkippableLockout.Count == 0)
					SkippableLockout.Add();

				Dial1 = Dial;
				Dial1Position = Position;
				GlowLock = true;
				StartCoroutine( "GlowOut", 1 );
			}
			else if ( Dial == Dial1 )
			{
				if ( SkippableLockout.Count == 0)
					SkippableLockout.Add();

				GlowLock = true;
				Dial1.GetChild( 0 ).animation.Play( "Lower" );

				StartCoroutine( "GlowIn", 1 );
				Dial1 = null;
				Dial1Position = 0;
				StartCoroutine( "CheckTiles" );
			}
			else if ( Dial2 == null && Dial != Dial1 )
			{
				if ( SkippableLockout.Count == 0)
					SkippableLockout.Add();

				GlowLock = true;
				Dial2 = Dial;
				Dial2Position = Position;
				StartCoroutine( "GlowOut", 2 );
			}
		}
	}

	protected IEnumerator Fade( int position )
	{
		Appearance.CrossfadeTime = 0.25f;
		var endTime = Time.time + Appearance.CrossfadeTime;
		while ( Time.time < endTime )
			yield return 1;
		Appearance.CrossfadeTime = 0;
	}

	/// <summary>
	/// Ends a lower: after the 0.25-second fade and one more frame it clears GlowLock, releases the
	/// lockout outside a skip and clears Translating.
	/// </summary>
	private IEnumerator GlowIn( int position )
	{
		StartCoroutine( "Fade", position );
		yield return new WaitForSeconds( 0.25f );
		yield return null;

		GlowLock = false;
		if ( SkippableLockout.Count > 0 && !SkipGame )
			SkippableLockout.Subtract();

		Translating = false;
	}

	/// <summary>
	/// The argument selects dial 1 or 2 and is then replaced by that dial's 1-based slot minus one,
	/// so a dial reporting slot 5 turns off Glows[4].
	/// </summary>
	private IEnumerator GlowOut( int position )
	{
		Transform Dial = Dial1;

		if ( position == 1 )
		{
			Dial = Dial1;
			position = Dial1Position;
		}
		else if ( position == 2 )
		{
			Dial = Dial2;
			position = Dial2Position;
		}
		position --;

		Glows[ position ].Value = false;
		StartCoroutine( "Fade", position );
		yield return new WaitForSeconds( 0.25f );
		Dial.GetChild( 0 ).animation.Play( "Rise" );
		yield return new WaitForSeconds( 0.25f );

		yield return null;

		GlowLock = false;
		Translating = false;

		// Only the GlowOut that finds both dials chosen starts SwapTiles; after a single pick the
		// lockout is released so the partner can be tapped.
		if ( Dial1 != null && Dial2 != null )
		{
			StartCoroutine( "SwapTiles" );
		}
		else if ( SkippableLockout.Count > 0 && !SkipGame )
			SkippableLockout.Subtract();
	}

	/// <summary>
	/// With only one dial raised, an input-up reaching this object lowers it as a repeat tap in
	/// SetDial would, then rechecks the board.
	/// </summary>
	private void OnInputUp()
	{
		if ( Dial2 == null && Dial1 != null )
		{
			if ( SkippableLockout.Count == 0 && !SkipGame)
				SkippableLockout.Add();

			GlowLock = true;
			Dial1.GetChild( 0 ).animation.Play( "Lower" );
			StartCoroutine( "GlowIn", 1 );
			Dial1 = null;
			Dial1Position = 0;
			StartCoroutine( "CheckTiles" );
		}
	}

	private IEnumerator SwapTiles()
	{
		Translating = true;
		Vector3 TargetPosition1 = Dial2.position;
		Vector3 TargetPosition2 = Dial1.position;

		if ( SwapClip != null )
			AudioManager.PlaySFX(SwapClip);
		
		float DeltaTime = 0f;
		float smooth = 5f;

		yield return new WaitForSeconds( 0.25f );

		// Each frame closes deltaTime × 5 of the remaining gap, an exponential approach; after 1.2
		// seconds roughly e^-6, about 0.25 percent, of the distance is left.
		while( DeltaTime < 1.2f )
		{
			DeltaTime += Time.deltaTime;
			Dial1.position = Vector3.Lerp( Dial1.transform.position, TargetPosition1, Time.deltaTime * smooth );
			Dial2.position = Vector3.Lerp( Dial2.transform.position, TargetPosition2, Time.deltaTime * smooth );
			yield return new WaitForSeconds( 0f );
		}

		// Swapping the list entries and the SetPosition values keeps slots matching where the
		// dials now sit: dials at slots 3 and 8 end up reporting 8 and 3.
		for ( int i = 0; i < Tiles.Count; i ++ )
		{
			if ( Tiles[ i ] == Dial1 ) Tiles[ i ] = Dial2;
			else if ( Tiles[ i ] == Dial2 ) Tiles[ i ] = Dial1;
		}

		int dial2newpos = Dial1Position;
		Dial1.SendMessage( "SetPosition", Dial2Position );
		Dial2.SendMessage( "SetPosition", dial2newpos );

		Dial1.GetChild( 0 ).animation.Play( "Lower" );
		Dial2.GetChild( 0 ).animation.Play( "Lower" );

		yield return new WaitForSeconds( Dial1.GetChild( 0 ).animation.GetClip( "Lower" ).length );

		StartCoroutine( "CheckTiles" );

	}

	/// <summary>
	/// Does nothing unless the element is placed. Lights the glow of every slot whose dial name
	/// matches its group's element but never turns one off, then clears both picks, Translating
	/// and, outside a skip, the lockout. Completion fires only when all twelve match and no skip is
	/// running.
	/// </summary>
	private IEnumerator CheckTiles()
	{
		if ( !ElementPlaced.Value )
		{
			yield break;
		}
		yield return new WaitForSeconds( 0f );

		bool Complete = true;
		if ( Tiles[ 0 ].name == "Water" )
		{
			Appearance.CrossfadeTime = 0.25f;
			Glows[ 0 ].Value = true;
		}
		else
		{
			Complete = false;
		}

		if ( Tiles[ 1 ].name == "Water" )
		{
			Appearance.CrossfadeTime = 0.25f;
			Glows[ 1 ].Value = true;
		}
		else
		{
			Complete = false;
		}

		if ( Tiles[ 2 ].name == "Water" )
		{
			Appearance.CrossfadeTime = 0.25f;
			Glows[ 2 ].Value = true;
		}
		else
		{
			Complete = false;
		}

		if ( Tiles[ 3 ].name == "Fire" )
		{
			Appearance.CrossfadeTime = 0.25f;
			Glows[ 3 ].Value = true;
		}
		else
		{
			Complete = false;
		}

		if ( Tiles[ 4 ].name == "Fire" )
		{
			Appearance.CrossfadeTime = 0.25f;
			Glows[ 4 ].Value = true;
		}
		else
		{
			Complete = false;
		}

		if ( Tiles[ 5 ].name == "Fire" )
		{
			Appearance.CrossfadeTime = 0.25f;
			Glows[ 5 ].Value = true;
		}
		else
		{
			Complete = false;
		}

		if ( Tiles[ 6 ].name == "Wind" )
		{
			Appearance.CrossfadeTime = 0.25f;
			Glows[ 6 ].Value = true;
		}
		else
		{
			Complete = false;
		}

		if ( Tiles[ 7 ].name == "Wind" )
		{
			Appearance.CrossfadeTime = 0.25f;
			Glows[ 7 ].Value = true;
		}
		else
		{
			Complete = false;
		}

		if ( Tiles[ 8 ].name == "Wind" )
		{
			Appearance.CrossfadeTime = 0.25f;
			Glows[ 8 ].Value = true;
		}
		else
		{
			Complete = false;
		}

		if ( Tiles[ 9 ].name == "Earth" )
		{
			Appearance.CrossfadeTime = 0.25f;
			Glows[ 9 ].Value = true;
		}
		else
		{
			Complete = false;
		}

		if ( Tiles[ 10 ].name == "Earth" )
		{
			Appearance.CrossfadeTime = 0.25f;
			Glows[ 10 ].Value = true;
		}
		else
		{
			Complete = false;
		}

		if ( Tiles[ 11 ].name == "Earth" )
		{
			Appearance.CrossfadeTime = 0.25f;
			Glows[ 11 ].Value = true;
		}
		else
		{
			Complete = false;
		}

		yield return new WaitForSeconds( 0.25f );
		Dial1 = null;
		Dial2 = null;
		
		Translating = false;

		if ( SkippableLockout.Count > 0 && !SkipGame )
			SkippableLockout.Subtract();

		if ( Complete != false && !SkipGame )
		{
			if ( CompleteClip != null )
				AudioManager.PlaySFX(CompleteClip);
			
			CompleteQueue.StartActionQueue();

			//HOG Analytics
			Debug.Log("### End Minigame ( Dial, " + DifficultyManager.GetDifficultyString() + ") ###");
			Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
		}
	}

	/// <summary>
	/// MixUpTiles swaps the dials at once and then yields, so the glow reset below runs in between,
	/// and the CheckTiles it starts next frame relights slots that are already correct.
	/// </summary>
	private void Start()
	{
		StartCoroutine( "MixUpTiles" );
		
		for ( int a = 0; a < Glows.Count; a ++ )
		{
			Glows[ a ].Value = false;
		}
	}

	/// <summary>
	/// Applies seven fixed swaps, each pair of Positions entries naming two slots; slots 1, 5 and
	/// 11 recur, so order matters. The first pair exchanges slots 0 and 7, telling the dial
	/// entering slot 7 that it is at 8.
	/// </summary>
	private IEnumerator MixUpTiles()
	{
		int[] Positions = new int[ 14 ];
		Positions[ 0 ] = 0;
		Positions[ 1 ] = 7;
		Positions[ 2 ] = 1;
		Positions[ 3 ] = 11;
		Positions[ 4 ] = 1;
		Positions[ 5 ] = 4;
		Positions[ 6 ] = 2;
		Positions[ 7 ] = 11;
		Positions[ 8 ] = 3;
		Positions[ 9 ] = 6;
		Positions[ 10 ] = 5;
		Positions[ 11 ] = 8;
		Positions[ 12 ] = 5;
		Positions[ 13 ] = 9;

		for ( int i = 0; i < 14; i += 2 )
		{
			Transform TempTile1 = Tiles[ Positions[ i ] ];
			Transform TempTile2 = Tiles[ Positions[ i + 1 ] ];
			Vector3 Tile1Position = TempTile1.position;

			TempTile1.position = TempTile2.position;
			TempTile2.position = Tile1Position;
			
			TempTile1.SendMessage( "SetPosition", Positions[ i + 1 ] + 1 );
			TempTile2.SendMessage( "SetPosition", Positions[ i ] + 1 );
			
			Tiles[ Positions[ i ] ] = TempTile2;
			Tiles[ Positions[ i + 1 ] ] = TempTile1;
			
		}
		yield return null;
		StartCoroutine( "CheckTiles" );
	}

	private void GetUnsolved()
	{
		UnsolvedTiles.Clear();
		if ( Tiles[ 0 ].name == "Water" )
		{
			UnsolvedTiles.Add( Tiles[ 0 ] );
		}

		if ( Tiles[ 1 ].name == "Water" )
		{
			UnsolvedTiles.Add( Tiles[ 1 ] );
		}

		if ( Tiles[ 2 ].name == "Water" )
		{
			UnsolvedTiles.Add( Tiles[ 2 ] );
		}

		if ( Tiles[ 3 ].name == "Fire" )
		{
			UnsolvedTiles.Add( Tiles[ 3 ] );
		}

		if ( Tiles[ 4 ].name == "Fire" )
		{
			UnsolvedTiles.Add( Tiles[ 4 ] );
		}

		if ( Tiles[ 5 ].name == "Fire" )
		{
			UnsolvedTiles.Add( Tiles[ 5 ] );
		}

		if ( Tiles[ 6 ].name == "Wind" )
		{
			UnsolvedTiles.Add( Tiles[ 6 ] );
		}

		if ( Tiles[ 7 ].name == "Wind" )
		{
			UnsolvedTiles.Add( Tiles[ 7 ] );
		}

		if ( Tiles[ 8 ].name == "Wind" )
		{
			UnsolvedTiles.Add( Tiles[ 8 ] );
		}

		if ( Tiles[ 9 ].name == "Earth" )
		{
			UnsolvedTiles.Add( Tiles[ 9 ] );
		}

		if ( Tiles[ 10 ].name == "Earth" )
		{
			UnsolvedTiles.Add( Tiles[ 10 ] );
		}

		if ( Tiles[ 11 ].name == "Earth" )
		{
			UnsolvedTiles.Add( Tiles[ 11 ] );
		}

	}

	/// <summary>
	/// Registers as hint user, shows the instructions, refreshes glows and logs a start once when
	/// the current state's zoom-up opens while enabled and uncompleted. It unregisters when any of
	/// these stops holding, so reopening logs again.
	/// </summary>
	private void Update()
	{
		if ( Zoomup.Current != null && !isRegistered && Zoomup.Current.name == CurrentStateInfo().ZoomupName && CurrentStateInfo().enabled && !CurrentStateInfo().completed )
		{
			HintStatus.RegisteredHintUser = this;
			HintInstruction.ShowText( Instructions );
			isRegistered = true;
			StartCoroutine( "CheckTiles" );

			//HOG Analytics
			Debug.Log("### Start Minigame ( Dial, " + DifficultyManager.GetDifficultyString() + ") ###");
			Veltalia.HogAnalytics.startMinigame(MinigameName, DifficultyManager.GetDifficultyString());
		}
		else if ( isRegistered && ( Zoomup.Current == null || Zoomup.Current.name != CurrentStateInfo().ZoomupName || !CurrentStateInfo().enabled || CurrentStateInfo().completed ) )
		{
			isRegistered = false;
			HintStatus.RegisteredHintUser = null;
		}
	}
}

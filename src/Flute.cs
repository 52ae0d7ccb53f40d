/*
 * Turns a held press into a flute charge through a single static instance. StartFlute records the
 * song and the selected inventory item, captures input through HybridInput and swaps in the flute
 * cursor. Each press starts _ChargeFlute, which plays the song, builds up charge to
 * m_fullChargeTime and steps the cursor through five stages. The release in InputUp judges the
 * charge: full passes the release to the inventory, below m_minChargeTime counts as a failure, and
 * anything between is absorbed with input kept captured. When the loop ends, capture is released
 * only if InputUp set m_releaseInput.
 */
using UnityEngine;
using System.Collections;

public class Flute : MonoBehaviour, IInputInterloper
{
	public float m_minChargeTime;
	public float m_fullChargeTime = 5.0f;

	private static int s_fakeRandomS;

	/// <summary>
	/// Picks a failure clip by adding 1 or 2 to a shared counter and wrapping it by the array
	/// length. For example, with 3 clips and the counter at 0, a step of 2 picks index 2, then a
	/// step of 1 gives 3 and index 0. It returns null when no clips are set.
	/// </summary>
	public static SubtitledAudio s_songFailed
	{
		get
		{
			if(s_instance.m_songFailed.Length <= 0)
			{
				return null;
			}

			if(s_fakeRandomS > 100)
			{
				s_fakeRandomS = 0;
			}
			s_fakeRandomS += UnityEngine.Random.Range(1,3);
			return s_instance.m_songFailed[s_fakeRandomS % s_instance.m_songFailed.Length];
		}
	}

	public AudioClip m_song;
	public SubtitledAudio[] m_songFailed;


	public ActionQueue m_failedAQ;
	/// <summary>
	/// Each short release counts this down from 2. At zero the failure queue starts, but only while
	/// m_hasFailed is still false, and both full and medium releases set m_hasFailed.
	/// </summary>
	int m_failCount = 2;

	SongType m_currentSong;
	private static SongType s_currentSong 
	{
		get { return s_instance.m_currentSong; }
		set { s_instance.m_currentSong = value; }
	}

	InventoryItem m_currentItem;
	private static InventoryItem s_currentItem 
	{
		get { return s_instance.m_currentItem; }
		set { s_instance.m_currentItem = value; }
	}
	
	private float m_currentCharge;
	private bool m_inputDown = false;
	private bool m_releaseInput = false;
	private bool m_hasFailed = false;
	
	/// <summary>
	/// This needs Awake to have run first, since every static member reads s_instance. The current
	/// cursor is popped before the flute cursor is pushed.
	/// </summary>
	public static void StartFlute(SongType song)
	{
		s_currentSong = song;
		s_currentItem = InventoryDisplay.CurrentlySelectedItem;
		
		HybridInput.RegisterInterloper(s_instance);
		
		CursorController.PopCursor();
		CursorController.PushCursor(null,"Flute");
	}
	
	private static Flute s_instance;
	
	/// <summary>
	/// The first instance wins; later ones log an error and are never used by the static members.
	/// </summary>
	protected void Awake()
	{
		if(s_instance == null)
		{
			s_instance = this;
		}
		else
		{
			UnityEngine.Debug.LogError("There is already an instance of the Flute singleton");
		}
	}
	
	public bool InputUp(Vector2 inputPosition, GameObject hitObject)
	{
		bool returnVal = false;
		
		// Charge is clamped to m_fullChargeTime, so this branch means a full charge. It returns
		// false so the release is not absorbed, and hands it to the inventory.
		if(m_currentCharge >= m_fullChargeTime)
		{
			m_failCount = 0;
			m_hasFailed = true;
			m_inputDown = false;
			InventoryDisplay.PassInputUp(inputPosition, hitObject);

			m_releaseInput = true;
		}
		else if(m_currentCharge < m_minChargeTime)
		{
			m_failCount--;
			// A short release is absorbed and the item is marked unused. When the countdown
			// reaches zero, the failure queue runs.
			if(m_failCount <= 0 && !m_hasFailed)
			{
				m_failedAQ.StartActionQueue();
				m_hasFailed = true;
			}

			m_inputDown = false;
			returnVal = true;

			InventoryDisplay.UsedSelectedItem = false;
			InventoryDisplay.PassInputUpListener(inputPosition, hitObject);
			m_releaseInput = true;
		}
		else
		{
			// A medium charge is absorbed, and m_releaseInput stays false, so input remains
			// captured for another try.
			m_failCount = 0;
			m_hasFailed = true;
			m_inputDown = false;
			returnVal = true;

			m_releaseInput = false;
		}
		return returnVal;
	}
	
	public bool InputDown(Vector2 inputPosition, GameObject hitObject)
	{
		m_inputDown = true;
		// Every press starts a new coroutine; its new id ends any older charging loop.
		StartCoroutine(_ChargeFlute());
		return true;
	}
	
	public bool InputDrag(Vector2 inputPosition, GameObject hitObject)
	{
		return false;
	}
	
	#region SONG_CONTROL
	
	protected int m_currentCoroutineID = 0;
	
	//returns the id for a new coroutine... and kills all others
	protected int GetNewCoroutineID()
	{
		// Incrementing the id makes every older _ChargeFlute loop see a mismatch and stop on its
		// next frame.
		return ++m_currentCoroutineID;
	}
	protected int CurrentCoroutineID
	{
		get { return m_currentCoroutineID; }
	}
	
	IEnumerator _ChargeFlute()
	{
		int id = GetNewCoroutineID();
		AudioSource song = null;
		
		// Only SongType.Lift has audio; other songs charge silently.
		switch(m_currentSong)
		{
		
		case SongType.Lift:
			if(m_song != null)
			{
			
				song = AudioManager.PlaySFX(m_song, false, true);
			}
			break;
		}
		
		int count = 0;
		while(m_inputDown && id == CurrentCoroutineID)
		{
			m_currentCharge += Time.deltaTime;
			m_currentCharge = Mathf.Clamp(m_currentCharge, 0.0f, m_fullChargeTime);
			// The cursor stages advance past 20, 40, 60 and 80 percent of full, then at exactly
			// 100 percent, which the clamp makes reachable. At most one stage is taken per frame.
			// With a 5 second full charge, "Flute1" appears just after 1 second of holding.
			switch(count)
			{
			case 0:
				if(m_currentCharge/m_fullChargeTime > 0.2f)
				{
					CursorController.PopCursor();
					CursorController.PushCursor(null,"Flute1");
					count = 1;
				}
			break;
			case 1:
				if(m_currentCharge/m_fullChargeTime > 0.4f)
				{
					CursorController.PopCursor();
					CursorController.PushCursor(null,"Flute2");
					count = 2;
				}
			break;
			case 2:
				if(m_currentCharge/m_fullChargeTime > 0.6f)
				{
					CursorController.PopCursor();
					CursorController.PushCursor(null,"Flute3");
					count = 3;
				}
			break;
			case 3:
				if(m_currentCharge/m_fullChargeTime > 0.8f)
				{
					CursorController.PopCursor();
					CursorController.PushCursor(null,"Flute4");
					count = 4;
				}
			break;
			case 4:
				if(m_currentCharge/m_fullChargeTime == 1.0f)
				{
					CursorController.PopCursor();
					CursorController.PushCursor(null,"Flute5");
					count = 5;
				}
			break;
			}
			
			
			yield return null;
		}
		
		// A loop ended by a newer press leaves the cursor, input capture and charge to that press.
		if(id == CurrentCoroutineID)
		{
			CursorController.PopCursor();
			CursorController.PushCursor(null,"Flute");
			
			// InputUp sets this flag before this loop sees m_inputDown drop on the next frame, so
			// the flag reflects that release's outcome.
			if(m_releaseInput)
			{
				HybridInput.RegisterInterloper(null);
				CursorController.PopCursor();
			}
		}
		
		if(song != null)
		{
			song.Stop();
			// Each loop stops its own audio source, and the source's object is destroyed 5 seconds
			// later.
			UnityEngine.Object.Destroy(song.gameObject, 5.0f);
		}
		if(id == CurrentCoroutineID)
			m_currentCharge = 0.0f;
	}
	
	#endregion
	
}

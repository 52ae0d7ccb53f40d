/*
 * Shows timed subtitle lines through HintOverlay and CharacterDialog, playing voice clips through
 * AudioManager. The static Play methods use the instance kept in Awake to run one of three
 * coroutines: plain hint lines, timed movie lines, or dialog lines advanced by UnlockClick. A
 * shared ticket counter picks the current one: each coroutine takes a ticket as it starts, and an
 * older one ends at its next check once the counter moves on; HaltSubtitle also moves it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("")]
public class Subtitles : MonoBehaviour 
{
	/******************************
	* Private static data
	******************************/
	private static bool ClickWait = false;
	/// <summary>
	/// True from PlayDialog until the dialog finishes, half a second after hiding, or is cancelled.
	/// </summary>
	private static bool Displaying = false;
	
	/******************************
	* Data
	******************************/
	public float m_subtitleTransitionTime;
	public StateBool ShowDialog;
	// Characters
	public SubtitleCharacter[] m_characters;
	// Misc
	public GameObject m_subtitleBacking;
	public GUISkin guiskin;
	public Rect m_subtitleTextRect;
		
	/******************************
	* Public methods
	******************************/
	public static bool IsPlaying
	{ 
		// Raised when any of the three coroutines starts and lowered on each of its exits.
		get { return m_activeSubtitleCount > 0; }
	}

	/// <summary>
	/// DialogCoroutine holds each line while ClickWait is true, so each call advances a dialog by
	/// at most one line.
	/// </summary>
	public static void UnlockClick()
	{
		ClickWait = false;
	}
	
	private static int fakeRandomCounter;
	
	/******************************
	* Plays a randomish sound at random.
	******************************/
	public static float PlaySubtitle(SubtitledAudio[] sta)
	{
		// ind keeps the value before the increment, so the returned time matches the played entry.
		// Example: counter 5 with three entries plays entry 2, then the counter becomes 6 or 7,
		// since Range(1,3) yields 1 or 2.
		int ind = fakeRandomCounter;
		
		if(sta.Length == 0) {
			return 0f;
		}
		
		PlaySubtitle(sta[fakeRandomCounter % sta.Length]);	
		fakeRandomCounter += UnityEngine.Random.Range(1,3);
		// An entry with no lines throws here.
		return sta[ind%sta.Length].lines[sta[ind%sta.Length].lines.Length-1].endTime;
	}
	
	public static void PlaySubtitle(SubtitledAudio sta)
	{
		if(sta.audioClip != null)
			AudioManager.PlayVoice(sta.audioClip);
		
		s_instance.DisplayLines(sta.lines);
		
	}
	
	public static void PlayDialog(SubtitledAudio sta)
	{
		ClickWait = true;
		Displaying = true;
		if(sta.audioClip != null)
			AudioManager.PlayVoice(sta.audioClip);
		
		s_instance.StartCoroutine(DialogCoroutine(sta));
	}
	
	public static float PlayMovie(SubtitledAudio sta)
	{
		ClickWait = true;
		
		if(sta.audioClip != null)
			AudioManager.PlayVoice(sta.audioClip);

		s_instance.StartCoroutine(MovieCoroutine(sta));
		// Returned as the movie's length; lines must hold at least one entry.
		return sta.lines[sta.lines.Length-1].endTime;
	}
	
	private static IEnumerator MovieCoroutine(SubtitledAudio sta)
	{
		
		// Taking a ticket ends any coroutine started earlier, of any kind, at its next check.
		int myTicket = s_instance.GetNewTicket();
		float startTime = Time.time;
		float curTime = 0;
		m_activeSubtitleCount++;
		Color lineColour = Color.white;
		CharacterDialog.Show(sta.ShowBars, false);
		// relTime starts equal to startTime and grows only while not paused, so curTime counts
		// unpaused seconds.
		float relTime = Time.time;
		
		for(int i = 0; i < sta.lines.Length; i++) {
			if(s_instance.m_currentTicket != myTicket) {
				m_activeSubtitleCount--;
				HintOverlay.Close();
				CharacterDialog.Hide(sta.HideBars, false);
				CharacterDialog.DisplayLine(string.Empty, Color.white);
				if(sta.HideBars)
					yield return new WaitForSeconds(0.5f);
				yield break;
			}
			while(curTime < sta.lines[i].startTime) {
				if(!s_instance.m_paused)
					relTime += Time.deltaTime;
				curTime = relTime - startTime;
				
				if(curTime >= sta.lines[i].startTime)
					break;
					
				if(s_instance.m_currentTicket != myTicket) {
					m_activeSubtitleCount--;
					HintOverlay.Close();
					CharacterDialog.Hide(sta.HideBars, false);
					CharacterDialog.DisplayLine(string.Empty, Color.white);
					CharacterDialog.StopDisplay();
					if(sta.HideBars)
						yield return new WaitForSeconds(0.5f);
					yield break;
				}
				yield return null;
			}
			
			CharacterDialog.DisplayLine(sta.lines[i].text, lineColour);
			CharacterDialog.FadeInText();
			if(sta.lines[i].Clip != null)
				AudioManager.PlayVoice(sta.lines[i].Clip);
			
			ClickWait = true;
			{
				// Holds the line until 0.25 s before its endTime: a line from 1.0 to 3.0 shows at
				// 1.0 and fades from 2.75.
				while(curTime < sta.lines[i].endTime - 0.25f) {
				if(!s_instance.m_paused)
					relTime += Time.deltaTime;
				curTime = relTime - startTime;
				
				if(curTime >= sta.lines[i].endTime - 0.25f)
					break;
				if(s_instance.m_currentTicket != myTicket) {
					m_activeSubtitleCount--;
					HintOverlay.Close();
					CharacterDialog.Hide(sta.HideBars, false);
					CharacterDialog.DisplayLine(string.Empty, Color.white);
					CharacterDialog.StopDisplay();
					if(sta.HideBars)
						yield return new WaitForSeconds(0.5f);
					yield break;
				}
				
				yield return null;
				}
			}
			CharacterDialog.FadeOutText();
		}
		m_activeSubtitleCount--;
		HintOverlay.Close();
		CharacterDialog.Hide(sta.HideBars,false);
		CharacterDialog.StopDisplay();
		if(sta.HideBars)
			yield return new WaitForSeconds(0.5f);
	}
	
	private static IEnumerator DialogCoroutine(SubtitledAudio sta)
	{
		int myTicket = s_instance.GetNewTicket();
		Color lineColour = Color.white;
		// Reads lines[0], so a dialog needs at least one line.
		string speaker = sta.lines[0].speaker;
		m_activeSubtitleCount++;
		CharacterDialog.DisplayLine(string.Empty, Color.white);
		CharacterDialog.Show(sta.ShowBars,true);
		
		yield return new WaitForSeconds(0.5f);
		CharacterDialog.AddCharacters(speaker);
		
		for(int i = 0; i < sta.lines.Length; i++) {
			if(speaker != sta.lines[i].speaker) {
				speaker = sta.lines[i].speaker;
				CharacterDialog.AddCharacters(speaker);
			}
			
			// Tickets are checked only at the top of each line, so a cancelled dialog still waits
			// for the pending click.
			if(s_instance.m_currentTicket != myTicket) {
				m_activeSubtitleCount--;
				HintOverlay.Close();
				CharacterDialog.Hide(sta.HideBars,true);
				Displaying = false;
				yield break;
			}
			if(sta.lines[i].Clip != null) {
				// Display time is the clip length, or 1.1 s without a clip.
				CharacterDialog.DisplayLine(sta.lines[i].text, lineColour, sta.lines[i].Clip.length);
			}
			else {
				CharacterDialog.DisplayLine(sta.lines[i].text, lineColour, 1.1f);
			}

			CharacterDialog.FadeInText();
			yield return new WaitForSeconds(0.25f);
			
			if(sta.lines[i].Clip != null)
				AudioManager.PlayVoice(sta.lines[i].Clip);
			
			ClickWait = true;
			while(ClickWait) {
				yield return 5;
			}
			CharacterDialog.FadeOutText();
			yield return new WaitForSeconds(0.25f);
		}
		HintOverlay.Close();
		CharacterDialog.Hide(sta.HideBars,true);
		m_activeSubtitleCount--;
		yield return new WaitForSeconds(0.5f);
		Displaying = false;
	}
	
	public static bool isDisplaying()
	{
		return Displaying;
	}
	
	/// <summary>
	/// The fresh ticket taken in StopDisplayingLines ends every running coroutine at its next
	/// check.
	/// </summary>
	public static void HaltSubtitle()
	{
		AudioManager.StopVoice();
		s_instance.StopDisplayingLines();
	}
	
	/******************************
	* Private methods
	******************************/
	private void DisplayLines(SubtitleLine[] lines)
	{
		// KillHint ends a running line set; the new coroutine clears it after its first yield.
		if(ShowingHint) {
			KillHint = true;
		}
		
		StartCoroutine(DisplayLinesCoroutine(lines));
	}	

	private void StopDisplayingLines()
	{
		GetNewTicket();
		m_alpha = 0;
		m_text = string.Empty;
		UpdateDisplay();
		KillHint = true;
		CharacterDialog.StopDisplay();
	}
	
	private int GetNewTicket()
	{
		// Returns the new value, which the caller holds as its ticket.
		return m_currentTicket += 1;
	}
	
	private float m_alpha;
	private bool KillHint = false;
	private bool ShowingHint = false;
	public List<GameObject> CharacterSprites;
	
	private IEnumerator DisplayLinesCoroutine(SubtitleLine[] lines)
	{
		int myTicket = GetNewTicket();
		float startTime = Time.time;
		
		m_activeSubtitleCount++;
		yield return 2;
		KillHint = false;
		ShowingHint = true;
		
		for(int i = 0; i < lines.Length; i++) {
			
			for(int k=0; k < m_characters.Length; k++) {
				if(m_characters[k].characterName == lines[i].speaker) {
				
				}
			}
			
			while(Time.time-startTime < lines[i].endTime) {
				m_text = LocalText.Get(lines[i].text);
				
				
				// With a transition of 0.5 and a line from 2 to 6, elapsed 2.25 gives progress
				// 0.25 and alpha 0.5.
				float lineProgress = Time.time-startTime-lines[i].startTime;
				float lineLength = lines[i].endTime - lines[i].startTime;
				
				if(lineProgress < m_subtitleTransitionTime) {
					m_direction = SubtitleDirection.Down;
					m_alpha = lineProgress / m_subtitleTransitionTime;
				}
				else if(lineProgress > lineLength - m_subtitleTransitionTime) {
					// Fade-out direction is Bottom between lines and Up for the final line.
					if(i != (lines.Length-1)) {
						m_direction = SubtitleDirection.Bottom;
					}
					else
					{
						m_direction = SubtitleDirection.Up;
					}
					// Same example: elapsed 5.75 gives 1 - 0.25/0.5 = 0.5.
					m_alpha = 1.0f - (lineProgress-lineLength+m_subtitleTransitionTime)
										/ m_subtitleTransitionTime;
				}
				else
				{
					m_direction = SubtitleDirection.Bottom;
					m_alpha = 1.0f;
				}
				
				
				UpdateDisplay();
				yield return 1;

				if(myTicket != m_currentTicket) {
					Debug.Log("New Ticket Was Issued!");
					m_activeSubtitleCount--;
					yield break;
				}
				// A level load zeroes the count instead of lowering it by one.
				if(Application.isLoadingLevel) {
					m_activeSubtitleCount = 0;
					HintOverlay.Close();
					yield break;
				}
				if(KillHint) {
					m_activeSubtitleCount--;
					KillHint = false;
					yield break;
				}
			}
			
			// Hidden with alpha 0 until the next line's startTime.
			m_direction = SubtitleDirection.Top;
			m_alpha = 0;
			
			if(i < lines.Length - 1 ) {
				while(Time.time-startTime < lines[i+1].startTime) {
					
					UpdateDisplay();
					yield return 1;
					if(Application.isLoadingLevel) {
						m_activeSubtitleCount = 0;
						HintOverlay.Close();
						yield break;
					}
					if(KillHint) {
						m_activeSubtitleCount--;
						KillHint = false;
						yield break;
					}
					if(myTicket != m_currentTicket) {
						Debug.Log("New Ticket Was Issued! (End)");
						m_activeSubtitleCount--;
						yield break;
					}
				}
			}
		}
		m_activeSubtitleCount--;
		// Clamped so the next start brings IsPlaying back to true.
		if(m_activeSubtitleCount < 0) {
			Debug.Log("Active sub count dropped below 0, somehow.");
			m_activeSubtitleCount = 0;
		}
		UpdateDisplay();
		ShowingHint = false;

	}
	
	private void UpdateDisplay()
	{
		HintOverlay.ShowHint(m_text, m_alpha, m_direction);
	}
	
	/******************************
	* Const, Dest, singleton
	******************************/
	void Awake()
	{
		// The Play methods and HaltSubtitle use s_instance, so an instance must have awoken first.
		if(s_instance != null)
			Debug.LogWarning("Multiple instances of Subtitles singleton.");
		else
			s_instance = this;
	}

	/******************************
	* Working at Start
	******************************/
	public void Start()
	{
		UpdateDisplay();
	}

	/******************************
	* For unity stuff in general
	******************************/
	void OnApplicationFocus(bool focus)
	{
		// m_paused is read only by MovieCoroutine, to stop its clock.
		m_paused = !focus;
	}

	void OnApplicationPause(bool pause)
	{
		m_paused = pause;
	}
	
	/******************************
	* Private data.
	******************************/
	private string m_text = string.Empty;
	private SubtitleDirection m_direction = SubtitleDirection.Top;
	private static Subtitles s_instance;
	private static Dictionary<string, List<SubtitleLine>> s_subtitles;
	private int m_currentTicket = 0;
	private bool m_paused = false;
	
	private static int m_activeSubtitleCount = 0;
	
} // Subtitles

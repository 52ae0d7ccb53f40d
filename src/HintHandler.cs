/*
 * Spawns hint effects. Both static ShowHint overloads first end any running hint particles, then
 * have the single instance registered in Awake instantiate m_hintPrefab. One overload places it at
 * a given point; the other places one at each HintPositions marker whose name matches the current
 * challenge's ObjectName. SpawnHint plays a sound, hands the marker's InteractTip to the particle
 * controller, and shows the challenge's hint text as a subtitle. Loading a level also ends running
 * hints.
 */
using UnityEngine;
using System.Collections.Generic;


public class HintHandler : MonoBehaviour {
	
	
	private static HintHandler s_instance;
	
	private static ChallengeNode s_challengeNode {
		get {
			return HintFinder.CurrentChallenge;
		}	
	}
	
	private static SubtitledAudio m_text;
	
	public GameObject m_hintPrefab;	
	public AudioClip m_useHintSFX;
	
	private List<GameObject> m_spawnedHints = new List<GameObject>();
			
	
	
	/// <summary>
	/// Running hints are told to stop early rather than destroyed, so each one fades out through
	/// its own coroutine.
	/// </summary>
	public static void KillHint()
	{
		
		GameObject[] hintObjects = GameObject.FindGameObjectsWithTag("HintParticle");
		foreach(GameObject hintObject in hintObjects) {
			HintParticleController hpc = hintObject.GetComponent<HintParticleController>();
			if (hpc != null) {
				hpc.StopEarly();
			}
		}
	}
	
	public static void ShowHint(Vector2 position)
	{
		
		KillHint();
		
		// Zoomup position Fix
		Vector3 pos;
		// The z depth is -950 with no current Zoomup and -2700 while one is open.
		if (Zoomup.Current == null)
		{
			pos = new Vector3(position.x, position.y, -950);
		}
		else
		{
			pos = new Vector3(position.x, position.y, -2700);
		}
		
		
		// Relies on s_instance having been set by Awake.
		s_instance.SpawnHint(pos, null);
		
				
	}
	
	public static void ShowHint()
	{
		
		KillHint();
		
		GameObject[] markers = GameObject.FindGameObjectsWithTag("HintPositions");
		foreach(GameObject go in markers) {
			// The name match ignores case, and every matching marker gets its own hint.
			if (string.Compare(go.name, s_challengeNode.ObjectName, true) == 0) {
				
				Debug.Log("TRY SPAWN HINT");
				
				// Zoomup position Fix
				Vector3 pos;
				if (Zoomup.Current == null)
				{
					pos = new Vector3(go.transform.position.x, go.transform.position.y, -950);
				}
				else
				{
					pos = new Vector3(go.transform.position.x, go.transform.position.y, -2700);
				}
	
				InteractTip tip = null;
				// The tip is optional; markers without a HintPositionTip spawn a hint with no tip.
				HintPositionTip hpt = go.GetComponent<HintPositionTip>();
				if (hpt != null) {
					tip = hpt.m_interactTip;
				}
				s_instance.SpawnHint(pos, tip);
			}
		}
		
		
		
	}
	
	public void OnLevelWasLoaded(int level)
	{
		KillHint();
	}
	
	
	
	public void SpawnHint(Vector3 position, InteractTip interacttip)
	{
	
		Debug.Log("Spawn HINT");
		
		
		if (m_useHintSFX != null)
		{
			AudioManager.PlaySFX(m_useHintSFX);
		}
		
		GameObject newHint = (GameObject)Instantiate(m_hintPrefab, position, Quaternion.identity);
		
		// start tip bouncing
		if (interacttip != null)
		{
			// The tip is passed to the particle controller so it can switch the tip's hint off
			// when the particle's life ends.
			HintParticleController hpc = newHint.GetComponent<HintParticleController>();
			if (hpc != null) 
			{
				hpc.m_interactTip = interacttip;
				interacttip.Hint(true);
			}
		}
		
		
		// subtitleation
		if (s_challengeNode != null && s_challengeNode.Hint.Length > 1)
		{
			SubtitleLine hintLine = new SubtitleLine();
			hintLine.speaker = "Player";
			hintLine.startTime = 0;
			hintLine.endTime = 5;
			hintLine.text = s_challengeNode.Hint;
	
			// A single SubtitledAudio is created on first use and reused, and its lines are
			// replaced on each call.
			if (m_text == null) {
				m_text = (SubtitledAudio)ScriptableObject.CreateInstance("SubtitledAudio");
				m_text.DisplayPosition = SubtitlePosition.Top;
				m_text.Type = SubtitleType.Standard;
			}
	
			List<SubtitleLine> lines = new List<SubtitleLine>();
			lines.Add(hintLine);
	
			m_text.lines = lines.ToArray();
	
			Subtitles.PlaySubtitle(m_text);
		}
	
		
		
	}
	
	
	
	protected void Awake()
	{
		// The first instance wins. Later ones log an error and are not used by the static methods.
		if (s_instance == null) {
			s_instance = this;
		} else {
			Debug.LogError("HintHandler instance already exists", gameObject);
		}
	}
}

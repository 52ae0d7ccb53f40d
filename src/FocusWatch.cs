/*
 * Pauses the game when the application loses focus or is suspended, and resumes it when focus
 * returns. It pushes or pops the "pause" SystemGUI state, pauses audio, sets the time scale and
 * keeps SkippableLockout balanced. The m_pause flag turns repeated events into no-ops, so each Add
 * meets one Subtract.
 */
using UnityEngine;
using System.Collections;

public class FocusWatch : MonoBehaviour {
	bool m_pause = false;
	void Start () 
	{
		Application.runInBackground = true;
	}
	
	/// <summary>
	/// Every frame this overrides the value set in Start: background running is on in windowed mode
	/// and off in fullscreen.
	/// </summary>
	void Update ()
	{
		if(Screen.fullScreen)
		{
			Application.runInBackground = false;		
		}
		else
		{
			Application.runInBackground = true;					
		}
	}

	void OnApplicationFocus(bool focus)
	{
		if ( ! focus )
		{
			StartCoroutine(_PauseGame());
		}
		else
		{
			StartCoroutine(_UnpauseGame());
		}

	}
	void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			StartCoroutine(_PauseGame());
		}
		else
		{
			StartCoroutine(_UnpauseGame());
		}
	}
	
	private IEnumerator _UnpauseGame()
	{
		if (!m_pause)
			yield break;
		
		m_pause = false;
		Time.timeScale = 1f;
		AudioListener.pause = false;
		if(SystemGUI.GetCurrentMode() == "pause")
		{
			SystemGUI.PopState();			
		}
		while (!m_pause && SystemGUI.IsTransitioning)
		{
			yield return null;
		}		
		SkippableLockout.Subtract();
	}
	
	private IEnumerator _PauseGame()
	{	
		if(m_pause)
			yield break;
		
		m_pause = true;
		AudioListener.pause = true;
		SystemGUI.PushState("pause");
		SkippableLockout.Add();
		// The loop waits out the transition but ends early if an unpause clears m_pause, and then
		// the time scale is left at its current value.
		while(m_pause && SystemGUI.IsTransitioning)
		{
			yield return null;
		}
		if (m_pause) 
		{
			Time.timeScale = 0f;
		}
		yield return null;
	}
	
	
}

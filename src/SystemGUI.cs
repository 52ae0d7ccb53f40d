/*
 * Singleton that runs the menus as a stack of mode strings. PushState, PopState and SetStateStack
 * change the stack, and each change starts a fade that swaps the displayed mode halfway through.
 * OnGUI draws every child SystemGUIModule whose ActiveModes contains the displayed mode. Each push
 * adds a SkippableLockout count, which pops and stack resets remove later. On every GUI event
 * while a mode is open, profile state is rechecked, which can force the corrupted, create or
 * choose-profile screens. Alt presses trigger a check that forces full screen when the window is
 * too small.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Veltalia;

[AddComponentMenu("")]
public class SystemGUI : MonoBehaviour
{
	//================================================================
	/// <summary>
	/// An action to run when the player exits a game scene to the
	/// title screen. Use this for anything you need to
	/// clean up when quitting out.
	/// </summary>
	public static event OnExitToTitleHandler OnExitToTitleCleanup;
	public delegate void OnExitToTitleHandler();

	//================================================================
	public static bool IsOpen
	{
		// Returns false when there is no instance, so callers can ask before SystemGUI has woken.
		get { return (s_instance) ? s_instance._IsOpen : false; }
	}//------------------------------------------------------------
	protected static SystemGUI s_instance;
	
	public GUISkin m_guiSkin;
	public float m_guiTransitionDuration;
	/// <summary>
	/// The mode actually being drawn. It lags the stack top during a fade and becomes null after
	/// the last pop.
	/// </summary>
	protected string m_currentModeDisplayed;
	protected bool m_guiTransitioning;
	/// <summary>
	/// Fade factor that goes from 1 to 0 over the first half of a transition and from 0 to 1 over
	/// the second.
	/// </summary>
	protected float m_guiFadeParam;
	protected SystemGUIModule[] m_guiModules;
	/// <summary>
	/// Its GameObject is active exactly while IsOpen is true.
	/// </summary>
	public Collider m_inputBlocker;
	
	public string m_titleSceneName;
	public string[] m_adModes;
	
	public AudioClip MenuClick;
	
	public static void PlayClick()
	{
		AudioManager.PlaySFX(s_instance.MenuClick);
	}
	
	//----------------------------------------------------------------
	public static bool NotifyProfilesCorrupted { get; set; }
	public static bool LockGUI { get; set; }
	
	//----------------------------------------------------------------
	public static void StartMainMenu()
	{
		if(BFGLibSettings.EnableBFGLib)
		{
			BFGLib.LogMainMenuShown();
		}
		s_instance.PushMainMenu();
	}//------------------------------------------------------------
	public static void StartInGameMenu()
	{
		s_instance.PushInGameMenu();
	}//------------------------------------------------------------
	
	//================================================================
	public static void StartFlexibleCenteredBox(float width)
	{
		// The area spans the full normal-screen height, and flexible spaces above and below centre
		// the box vertically. EndFlexibleCenteredBox closes these in reverse order.
		GUILayout.BeginArea( CenteredRectFromSize(new Vector2(width, Screenx.NormalScreen.height)) );
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical(s_instance.m_guiSkin.box);
	}//------------------------------------------------------------
	public static void EndFlexibleCenteredBox()
	{
		GUILayout.EndVertical();
		GUILayout.FlexibleSpace();
		GUILayout.EndArea();
	}//------------------------------------------------------------
	public static Rect CenteredRectFromSize(Vector2 size)
	{	// Returns a centered rect of the requested size, based on the normal screen size
		// Example: with a 1024x768 normal screen and a size of 400x300, the rect starts at (312,
		// 234).
		return new Rect( (Screenx.NormalScreen.width - size.x) / 2.0f,
			(Screenx.NormalScreen.height - size.y) / 2.0f,
			size.x, size.y );
	}//------------------------------------------------------------
	public static void PushState(string state)
	{
		// Does nothing without an instance. With one, an analytics view is logged for every pushed
		// state.
		if(s_instance)
		{
			s_instance._PushState(state);
			Debug.Log("### View Menu Item ("+state+") ###");
			HogAnalytics.viewMenuItem(state);
		}
	}//------------------------------------------------------------
	public static void PopState()
	{
		if(s_instance)
		{
			s_instance._PopState();
		}
	}//------------------------------------------------------------
	/// <summary>
	/// The last element passed becomes the top of the stack.
	/// </summary>
	public static void SetStateStack(params string[] newStack)
	{
		if(s_instance)
		{
			 s_instance._SetStateStack(newStack);
		}
	}//------------------------------------------------------------
	public static void OnExitToTitle()
	{	// Execute the cleanup delegate
		if(OnExitToTitleCleanup != null)
		{
			OnExitToTitleCleanup();
		}
	}//------------------------------------------------------------
	public static string GetCurrentMode()
	{
		if(s_instance)
		{
			return s_instance.CurrentMode;
		}
		else
		{
			Debug.LogError("No instance of SystemGUI");
			return null;
		}
	}//------------------------------------------------------------
	public static string GetTitleSceneName()
	{
		if(s_instance)
		{
			return s_instance.m_titleSceneName;
		}
		else
		{
			Debug.LogError("No instance of SystemGUI");
			return null;
		}//--------------------------------------------------------
	}//------------------------------------------------------------
	public static GUISkin GetGUISkin()
	{
		if(s_instance)
		{
			return s_instance.m_guiSkin;
		}
		else
		{
			Debug.LogError("No instance of SystemGUI");
			return null;
		}
	}//------------------------------------------------------------
	
	//================================================================
	public static bool IsTransitioning
	{
		get { return s_instance.m_guiTransitioning; }
	}//------------------------------------------------------------
	
	//================================================================
	[System.NonSerialized]
	protected Stack<string> m_stateStack = new Stack<string>();
	
	protected string CurrentMode
	{
		get
		{
			if(m_stateStack.Count > 0)
			{
				return m_stateStack.Peek();
			}
			else
			{
				return null;
			}
		}
	}//------------------------------------------------------------
	public static Stack<string> ReturnStateStack()
	{
		return s_instance.m_stateStack;
	}//------------------------------------------------------------
	protected virtual void TransitionTo(string newMode)
	{
		// Earlier transitions are not stopped, so the displayed mode ends as whichever coroutine
		// assigns last.
		StartCoroutine( TransitionToCoroutine(newMode) );
	}//------------------------------------------------------------
	protected virtual bool _IsOpen
	{
		// Stays true during the fade-out after the last pop, until the coroutine clears the
		// transition flag.
		get { return m_currentModeDisplayed != null || m_guiTransitioning; }
	}//------------------------------------------------------------
	protected virtual void PushMainMenu()
	{
		// Profiles are reloaded and the last used one is reselected before the error check runs.
		ProfileManager.RefreshProfiles();
		ProfileManager.CurrentProfile = ProfileManager.GetLastProfile();
		ProfileErrorCheck();
		
		// A paused game keeps "pause" on top: it is popped, "main" is pushed beneath, then "pause"
		// is pushed back. Any other open mode leaves the stack untouched.
		if( CurrentMode == null || CurrentMode == "pause" )
		{
			bool wasPaused = false;
			if(CurrentMode == "pause")
			{
				PopState();
				wasPaused = true;
			}
			PushState("main");
			if(wasPaused)
			{
				PushState("pause");
			}
		}
	}//------------------------------------------------------------
	protected virtual void PushInGameMenu()
	{
		// Ignored while any mode is on the stack.
		if(CurrentMode == null)
		{
			PushState("ingame");
		}
	}//------------------------------------------------------------
	protected virtual IEnumerator TransitionToCoroutine(string newMode)
	{
		m_guiTransitioning = true;

		// Example: with a duration of 0.5, the fade-out takes about 0.5 seconds stepping once per
		// frame, then the mode swaps and the fade-in takes another 0.5. A duration of zero skips
		// both loops.
		for(float i=0; i<m_guiTransitionDuration; i+=Time.deltaTime)
		{
			m_guiFadeParam = Mathf.Lerp(1.0f, 0.0f, i/m_guiTransitionDuration);
			yield return 1;
		}

		m_currentModeDisplayed = newMode;
		
		for(float i=0; i<m_guiTransitionDuration; i+=Time.deltaTime)
		{
			m_guiFadeParam = Mathf.Lerp(0.0f, 1.0f, i/m_guiTransitionDuration);
			yield return 1;
		}
		
		m_guiFadeParam = 1;
		m_guiTransitioning = false;
	}//------------------------------------------------------------
	protected virtual Color GetGUIColour()
	{
		if(m_guiTransitioning || LockGUI)
		{
			// Doubling keeps the GUI opaque while the factor is at least 0.5; for example, a
			// factor of 0.25 gives alpha 0.5.
			return new Color(1,1,1, m_guiFadeParam*2);
		}
		else
		{
			return Color.white;
		}
	}//------------------------------------------------------------
	protected virtual void _PushState(string state)
	{
		// Each push adds one count, which is matched by one subtraction on pop or stack reset.
		SkippableLockout.Add();		// Lock skip and ESC events
		m_stateStack.Push(state);
		TransitionTo(state);
	}//------------------------------------------------------------
	protected virtual void _PopState()
	{
		// An empty stack only logs; no lockout is subtracted.
		if(m_stateStack.Count == 0)
		{
			Debug.LogError("Tried to pop empty UI stack");
			return;
		}
		
		m_stateStack.Pop();		// Pop the stack
		
		// Subtract when done
		StartCoroutine( _SubtractLockout() );
		
		if(m_stateStack.Count > 0)	// Transition back to lower states
		{
			TransitionTo(m_stateStack.Peek());	// if it exists
		}
		else
		{
			TransitionTo(null);					// or fade all the way out
		}
	}//------------------------------------------------------------
	protected virtual IEnumerator _SubtractLockout()
	{
		// Wait until transitions are done
		yield return null;
		// _PopState starts this coroutine before calling TransitionTo, and a coroutine runs up to
		// its first yield. The frame wait above lets the transition flag be set before it is
		// tested.
		while(IsTransitioning)	// one-frame latency
		{
			yield return null;
		}
		// The count check stops the subtraction from going below zero when a stack reset already
		// removed the count.
		if(SkippableLockout.Count > 0)
		{
			SkippableLockout.Subtract();
		}
	}//------------------------------------------------------------
	protected virtual void _SetStateStack(string[] newStack)
	{
		// One lockout count is removed per discarded state. The new states are pushed directly, so
		// they add none.
		for(int i=0; i<m_stateStack.Count; ++i)
		{
			if(SkippableLockout.Count > 0)
			{
				SkippableLockout.Subtract();		// Unlock skip and ESC events
			}
		}
		m_stateStack.Clear();
		// Pushing in array order leaves the last element on top: { "main", "profiles" } shows
		// "profiles" with "main" beneath it.
		for(int i=0; i<newStack.Length; ++i)
		{
			m_stateStack.Push( newStack[i] );
		}
		// No transition runs when the new top already matches what is shown.
		if(m_currentModeDisplayed != CurrentMode)
		{
			TransitionTo(CurrentMode);
		}
	}//------------------------------------------------------------
	protected virtual void Awake()
	{
		if(s_instance != null)
		{
			Debug.LogWarning("Multiple instances of SystemGUI singleton");
		}
		else
		{
			s_instance = this;
			// This resolution is the baseline that _WaitForResolutionChange compares the width
			// against.
			s_instance.m_prevResolution = Screen.currentResolution;
		}
	}//------------------------------------------------------------
	protected virtual void Start()
	{
		// Modules are collected only once, so children added later are not drawn.
		m_guiModules = GetComponentsInChildren<SystemGUIModule>();
		if(ProfileManager.CurrentProfile == null)
		{
			ProfileManager.CurrentProfile = ProfileManager.GetLastProfile();
		}
		ProfileManager.EnsureProfilesValid();
	}//------------------------------------------------------------
	protected virtual void Update()
	{
		if(m_guiTransitioning == false && SystemGUI.LockGUI == false)
		{
			if( Input.GetKeyDown(KeyCode.Escape) )	// ESC
			{
				// During interactive play, Escape opens the in-game menu. Otherwise, every module
				// listed for the displayed mode gets HandleEscape.
				if(GameGUIManager.Visible && GameGUIManager.Interactive && !SkippableLockout.Active && !PopupMessageDisplay.IsOpen)
				{
				   StartInGameMenu();
				}
				else
				{
					foreach(SystemGUIModule mod in m_guiModules)
					{
						if(Array.Exists(mod.ActiveModes, (x) => x == m_currentModeDisplayed))
						{
							mod.HandleEscape();
						}
					}
				}
			}
		}
		// Any Alt press starts the window check; _AltEnterCheck returns at once if a check is
		// already running.
		if(Input.GetKeyDown(KeyCode.LeftAlt) || Input.GetKeyDown(KeyCode.RightAlt))
		{
			StartCoroutine(_AltEnterCheck());
		}
	}//------------------------------------------------------------
	protected virtual void OnGUI()
	{
		OnGUI_Predisplay();
		
		if(m_currentModeDisplayed != null)
		{
			bool screenDrawn = false;
			foreach(SystemGUIModule mod in m_guiModules)
			{
				// Every matching module draws, so several modules can share one mode.
				if(Array.Exists( mod.ActiveModes, (x) => x == m_currentModeDisplayed ))
				{
					mod.DrawGUI();
					screenDrawn = true;
				}
			}
			if(!screenDrawn)
			{	// Guarantee that something is displayed if there's a problem
				StartFlexibleCenteredBox(400);
				GUILayout.Label("Mode "+m_currentModeDisplayed+" has no GUI defined");
				EndFlexibleCenteredBox();
			}
		}
	}//------------------------------------------------------------
	protected virtual void OnGUI_Predisplay()
	{
        // The profile check runs on every GUI event while a mode is on the stack.
        if(CurrentMode != null)
        {
            ProfileErrorCheck();
        }
		
		m_inputBlocker.gameObject.active = IsOpen;
		if(IsOpen)
		{
			// Override GUI settings
			GUI.skin = m_guiSkin;
			GUI.enabled = (m_guiTransitioning == false && SystemGUI.LockGUI == false);
			GUI.color = GetGUIColour();
			// Scaling by the adjusted matrix lets modules use fixed normal-screen coordinates; the
			// TRS factor itself is an identity.
			GUI.matrix = 
					Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one) 
					* Screenx.AdjustedMatrix;
		}
	}//------------------------------------------------------------
	protected virtual void ProfileErrorCheck()
	{
		// Nothing is forced while paused. The corruption notice comes first, then profile creation
		// when none exist, then choosing one when none is current. Each state is set only when it
		// is not already on top, so repeat checks do not restart transitions.
		if(GetCurrentMode() != "pause")
		{
			if(NotifyProfilesCorrupted)
			{	// "Profiles Corrupted" message
				if(CurrentMode != "corruptedProfile")
				{
					SetStateStack(new string[] { "corruptedProfile" } );
				}
			}
			else if( ProfileManager.Profiles.Length == 0)
			{	// "New User" message
				if(ProfileSettings.AllowMultipleProfiles)
				{
					if(CurrentMode != "profiles/createNew")
					{
						SetStateStack(new string[] { "main", "profiles/createNew" } );
					}
				}
				else
				{
					// With only one profile allowed, an empty-named profile is created silently.
					ProfileManager.CurrentProfile = ProfileManager.CreateProfile("");
				}
			}
			else if(ProfileManager.CurrentProfile == null)
			{	// "Choose A Profile" message
				if(CurrentMode != "profiles")
				{
					SetStateStack(new string[] { "main", "profiles" } );
				}
			}
		}
	}
	
	//================================================================
	protected virtual void StackTrace()
	{
		// Stack.ToArray lists the top first, so walking backwards prints bottom to top, for
		// example " > main > profiles".
		string[] stackArray = m_stateStack.ToArray();
		string mode = "";
		for(int i=(stackArray.Length)-1; i>=0; --i)
		{
			mode = mode + " > " + stackArray[i];
		}
		
		GUI.Label(new Rect(0, 0, Screen.width, 32), mode);
		GUI.Label(new Rect(0, 32, Screen.width, 32), m_currentModeDisplayed ?? "NULL" );
	}//------------------------------------------------------------
	
	//================================================================
	/// <summary>
	/// Verify that the width is acceptable
	/// </summary>
	private bool m_checkingAltEnter = false;
	private Resolution m_prevResolution;
	
	public static void CheckResolution()
	{
		s_instance.StartCoroutine(s_instance._WindowedCheck());
	}
	public IEnumerator _AltEnterCheck()
	{
		// This flag stops checks from overlapping when Alt is pressed again mid-check.
		if(m_checkingAltEnter == true)
		{
			yield break;
		}
		m_checkingAltEnter = true;
		
		var checkStart = Time.time;
		Debug.Log("Waiting for window check 1");
		yield return StartCoroutine(_WindowedCheck());
		Debug.Log("Done Waiting for window check 1 ("+(Time.time - checkStart)+")");
		// Keeps rechecking while Alt is held; the key is read as held, not as its one-frame
		// release, since each pass can wait up to the five-second timeout.
		while(Input.GetKey(KeyCode.LeftAlt)
			|| Input.GetKey(KeyCode.RightAlt))
		{
			var recheckStart = Time.time;
			Debug.Log("Waiting for window check 2");
			yield return StartCoroutine(_WindowedCheck());
			Debug.Log("Done Waiting for window check 2 ("+(Time.time - recheckStart)+")");
		}
		
		m_checkingAltEnter = false;
	}
	public IEnumerator _WindowedCheck()
	{
		// Waits for the width to change, or for five seconds, so the test sees the post-toggle
		// resolution.
		yield return StartCoroutine(_WaitForResolutionChange());
		
		// Windowed mode is rejected when the window is smaller than the normal screen, or when the
		// desktop is at most 96 pixels taller. For example, with a normal height of 768, an
		// 864-high desktop fails because 864 <= 864.
		if(
			Screen.fullScreen == false
			&& 
			(
				Screen.width < Screenx.NormalScreen.width
				|| Screen.height < Screenx.NormalScreen.height
				|| Screen.currentResolution.height <= Screenx.NormalScreen.height  + 96
			)
		)
		{
			// Forces full screen at the normal size, then shows the warning on top of the current
			// stack.
			Screen.SetResolution(
				(int)Screenx.NormalScreen.width,
				(int)Screenx.NormalScreen.height,
				true
			);
			PushState("NoWindowedMode");
		}
	}//------------------------------------------------------------
	private IEnumerator _WaitForResolutionChange()
	{
		float timeElapsed = 0.0f;
		// Only the width is compared, so a change in height alone ends only by timeout.
		while(Screen.width == m_prevResolution.width)
		{
			if(timeElapsed > 5.0f)		// timeout
			{
				m_prevResolution = Screen.currentResolution;		// reset the resolution
				yield break;
			}
			timeElapsed += Time.deltaTime;
			yield return null;
		}
		// Storing the new resolution makes the next call wait for a further change.
		m_prevResolution = Screen.currentResolution;
	}//------------------------------------------------------------
}

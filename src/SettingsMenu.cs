/*
 * Draws the settings screen as a SystemGUI module that is active under kSettingsKey, and is
 * redrawn every GUI pass in immediate mode. DrawGUI shows one of two pages depending on
 * Difficuilty: an options page with fullscreen, cursor and three volume sliders, and a difficulty
 * page with preset buttons, a tutorial toggle and three timing sliders. The invisible tab buttons
 * flip between the pages. Sliders and toggles write straight into AudioManager, DifficultyManager
 * and Screen, so changes take effect at once. On the first draw after opening, the starting values
 * are snapshotted, and either OK button saves, reports the net change of each slider through
 * SliderAnalytics and pops the GUI state.
 */
using UnityEngine;

public class SettingsMenu : SystemGUIModule
{
	private const string bfgToggle = "gogiibfg.inc";
	/// <summary>
	/// Every [Localizable] constant is a lookup key passed to LocalText.Get at draw time, and
	/// several keys are shared by both pages, such as kOptionsKey for the title and for Button().
	/// </summary>
	[Localizable] public const string kCasualKey = "casual";
	[Localizable] public const string kOffKey = "off";
	[Localizable] public const string kLongKey = "long";
	[Localizable] public const string kShortKey = "short";
	[Localizable] public const string kSlowKey = "slow";
	[Localizable] public const string kMediumKey = "medium";
	[Localizable] public const string kFastKey = "fast";
	[Localizable] public const string kAdvancedKey = "advanced";
	[Localizable] public const string kCustomKey = "custom";
	[Localizable] public const string kTutorialKey = "tutorial";
	[Localizable] public const string kVisualHelpKey = "visual help";
	[Localizable] public const string kHintRechargeKey = "hint recharge";
	[Localizable] public const string kSkipTimeKey = "skip time";
	[Localizable] public const string kGlintDisplayKey = "glint display";
	[Localizable] public const string kOptionsKey = "options";
	[Localizable] public const string kSettingsKey = "settings";
	[Localizable] public const string kDifficultyKey = "difficulty";
	[Localizable] public const string kDisplayKey = "display";
	[Localizable] public const string kFullscreenKey = "fullscreen";
	[Localizable] public const string kCursorKey = "custom cursor";
	[Localizable] public const string kAudioKey = "audio";
	[Localizable] public const string kMusicVolumeKey = "music";
	[Localizable] public const string kVoiceVolumeKey = "dialog";
	[Localizable] public const string kEffectsVolumeKey = "sound fx";
	[Localizable] public const string kCopyrightKey = "";
	[Localizable] public const string kPellaRaCopyrightKey = "© 2013 Veltalia Games and PellaRa Games, Inc. All Rights Reserved.";
	[Localizable] public const string kVeltaliaCopyrightKey = "© 2013 Veltalia Games, Inc. All Rights Reserved.";
	[Localizable] public const string kLefthandedKey = "left-handed mode";
	[Localizable] public const string kOkKey = "ok";
	[Localizable] public const string kSupportKey = "support";

	public const string kAndroidSupportURL = "http://help.publisher.example/help/index.html?rn=1873";

	[SerializeField] protected float m_width;
	/// <summary>
	/// Offsets for DrawVersionInfo, where x is measured inward from the right edge of the previous
	/// layout rect and y down from its top.
	/// </summary>
	[SerializeField] protected ScriptableRect m_versionRect;
	[SerializeField] protected SystemGUIMenuSignup[] m_menus;
	
	/// <summary>
	/// Selects the page DrawGUI draws: true for the difficulty page, false for the options page; it
	/// is set by SetToDifficulty and the tab buttons, and cleared by either OK button.
	/// </summary>
	protected bool Difficuilty;
	/// <summary>
	/// Reloaded from DifficultyManager.s_customCursor before the toggle on every options-page draw,
	/// so it follows changes made elsewhere.
	/// </summary>
	protected bool CustomCusors;
	protected bool VisualHelp;

	/// <summary>
	/// Clips for DrawVolumeControls to play while its voice or effects slider moves; an empty array
	/// turns that feedback off.
	/// </summary>
	[SerializeField] protected AudioClip[] m_voiceVolumeFeedback;
	[SerializeField] protected AudioClip[] m_SFXVolumeFeedback;
	
	/// <summary>
	/// Kept from the first PlaySFX call so later slider moves only change the volume of that source
	/// instead of starting another sound every frame.
	/// </summary>
	protected AudioSource m_voiceFeedbackSource;
	protected AudioSource m_sfxFeedbackSource;

	protected string m_versionString;

	/// <summary>
	/// Last volumes for which AudioTestClip was played; any difference from AudioManager plays it
	/// again. They start at 0, so a nonzero volume also plays the clip on the first options-page
	/// draw.
	/// </summary>
	private float BGMValue;
	private float SFXValue;
	private float VoiceValue;

	/// <summary>
	/// Values captured on the first draw after opening and compared with the live values when OK is
	/// pressed.
	/// </summary>
	private float initialBGMVolume;
	private float initialAMBVolume;
	private float initialVoiceVolume;
	private float initialHintTime;
	private float initialSkipTime;
	private float initialGlintTime;
	/// <summary>
	/// While false, the next DrawGUI retakes the snapshot; only the OK buttons clear it.
	/// </summary>
	private bool m_snapshotTaken;

	public AudioClip AudioTestClip;

	/// <summary>
	/// Returns a new array on each call, holding the same key that Button() pushes.
	/// </summary>
	public override string[] ActiveModes { get { return new string[] { kSettingsKey }; } }

	/// <summary>
	/// The page change is only seen on the next DrawGUI pass.
	/// </summary>
	public void SetToDifficulty(bool toggle)
	{
		if (toggle)
		{
			Difficuilty = true;
		}
		else
		{
			Difficuilty = false;
		}
	}
	
	protected string VersionString
	{
		// Built once and cached; for example ProductName "Game", TargetName "Win" and Revision 42
		// give "Game" and then "(Win r42)" on a second line.
		get
		{
			if (m_versionString == null)
			{
				m_versionString = string.Format("{0}\n({1} r{2})",
					VersionInfo.ProductName,
					VersionInfo.TargetName,
					VersionInfo.Revision);
			}

			return m_versionString;
		}
	}

	// Draw a button for invoking this module from outside SystemGUI.
	public void Button()
	{
		// When clicked, the options-shown event is logged only if BFGLibSettings.EnableBFGLib is
		// set, and then kSettingsKey is pushed, the key ActiveModes returns.
		if (GUILayout.Button(LocalText.Get(kOptionsKey)))
		{
			if ( BFGLibSettings.EnableBFGLib )
			{
				BFGLib.LogOptionsShown();
			}
			
			SystemGUI.PushState(kSettingsKey);
		}
	}

	/// <summary>
	/// Layout-based volume controls: each slider reads its AudioManager property and writes the
	/// result back on the same line, so the value carries over between frames.
	/// </summary>
	protected void DrawVolumeControls()
	{
		GUILayout.Label(LocalText.Get(kMusicVolumeKey));
		AudioManager.BGMVolume = GUILayout.HorizontalSlider(AudioManager.BGMVolume, 0f, 1f);

		GUILayout.Label(LocalText.Get(kVoiceVolumeKey));
		// The value is read before the slider so that a move made this frame can be detected.
		float oldVolume = AudioManager.VoiceVolume;
		AudioManager.VoiceVolume = GUILayout.HorizontalSlider(AudioManager.VoiceVolume, 0f, 1f);

		// Feedback plays only when clips are set and the slider really moved this frame.
		if (m_voiceVolumeFeedback.Length > 0 && AudioManager.VoiceVolume != oldVolume)
		{
			// The first move starts the sound; later moves only set that source's volume to the
			// slider.
			if (m_voiceFeedbackSource == null)
			{
				m_voiceFeedbackSource = AudioManager.PlaySFX(m_voiceVolumeFeedback);
			}

			m_voiceFeedbackSource.volume = AudioManager.VoiceVolume;
		}
		
		GUILayout.Label(LocalText.Get(kEffectsVolumeKey));
		oldVolume = AudioManager.SFXVolume;
		// The chained assignment makes the one effects slider drive both SFXVolume and AmbVolume.
		AudioManager.SFXVolume = AudioManager.AmbVolume = GUILayout.HorizontalSlider(AudioManager.SFXVolume, 0f, 1f);

		if (m_SFXVolumeFeedback.Length > 0 && AudioManager.SFXVolume != oldVolume)
		{
			if (m_sfxFeedbackSource == null)
			{
				m_sfxFeedbackSource = AudioManager.PlaySFX(m_SFXVolumeFeedback);
			}

			m_sfxFeedbackSource.volume = AudioManager.SFXVolume;
		}
	}

	/// <summary>
	/// The toggle's result is compared with the live Screen.fullScreen, and any difference flips
	/// the mode at the size in Screenx.NormalScreen, cast to int. Only the switch to windowed mode
	/// calls SystemGUI.CheckResolution.
	/// </summary>
	protected void DrawFullscreenControls()
	{
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label(LocalText.Get(kFullscreenKey));

		bool lastFullScreen = Screen.fullScreen;
		if (Screen.fullScreen !=
			GUILayout.Toggle(Screen.fullScreen, string.Empty))
		{
			if (lastFullScreen)
			{
				Screen.SetResolution((int)Screenx.NormalScreen.width, (int)Screenx.NormalScreen.height, false);
				SystemGUI.CheckResolution();
			}
			else
			{
				Screen.SetResolution((int)Screenx.NormalScreen.width, (int)Screenx.NormalScreen.height, true);
			}
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
	}

	protected void DrawHandednessControls()
	{
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label(LocalText.Get(kLefthandedKey));
		// The toggle is bound directly to HybridInput.MirrorTouchscreenOffset, with no save or
		// feedback.
		HybridInput.MirrorTouchscreenOffset = GUILayout.Toggle(HybridInput.MirrorTouchscreenOffset, string.Empty);
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
	}

	protected void DrawOkButton()
	{
		// Settings are saved before the state is popped, so they persist even though the menu
		// closes on the same click.
		if (GUILayout.Button(LocalText.Get(kOkKey)))
		{
			GameSettings.SaveSettings();
			SystemGUI.PopState();
		}
	}

	protected void DrawCopyrightNotice()
	{
		GUILayout.Label(LocalText.Get(kCopyrightKey), "BusinessLabel");
		if ( BFGLibSettings.EnableBFGLib )
		{
			GUILayout.Label(LocalText.Get(kPellaRaCopyrightKey), "BusinessLabel");
		}
	}

	protected void DrawVersionInfo()
	{
		// The label is placed relative to GUILayoutUtility.GetLastRect, so this must run straight
		// after the layout element it annotates. For example, parent x 100 and width 400 with
		// offset x 10 and width 120 give x = 100 + 400 - 10 - 120 = 370, so the label ends 10 px
		// inside the parent's right edge.
		Rect parentRect = GUILayoutUtility.GetLastRect();
		Rect versionRect = new Rect(
			parentRect.x + parentRect.width - m_versionRect.x - m_versionRect.width, 
			parentRect.y + m_versionRect.y,
			m_versionRect.width,
			m_versionRect.height);

		// The named style is copied, so setting its alignment does not change the shared skin
		// style.
		GUIStyle style = new GUIStyle("BusinessLabel");
		style.alignment = TextAnchor.UpperRight;
		
		Color color = style.normal.textColor;
		color.a = 0.5f;

		// The text is drawn at half alpha, and contentColor is reset to white afterwards so that
		// later controls are not tinted.
		GUI.contentColor = color;
		GUI.Label(versionRect, VersionString, style);
		GUI.contentColor = Color.white;
	}
	
	public override void DrawGUI()
	{
		GUIBlackout();
		var myskin = SystemGUI.GetGUISkin();
		
	    // The snapshot is taken once per opening, on the first frame, before any slider on either
	    // page can change a value.
	    if(!m_snapshotTaken)
		{
			m_snapshotTaken = true;
			initialBGMVolume = AudioManager.BGMVolume;
			initialAMBVolume = AudioManager.AmbVolume;
			initialVoiceVolume = AudioManager.VoiceVolume;
			initialHintTime = DifficultyManager.s_hintRecharge;
			initialSkipTime = DifficultyManager.s_minigameTime;
			initialGlintTime = DifficultyManager.s_glintDelay;
		}
		
		if(Difficuilty)
		{
			// The background area is centred at the style's fixed size, and the empty vertical
			// group only paints that style. All later rects and layout spaces are absolute pixel
			// positions matched to the background art, so moving one control means moving its
			// label as well.
			GUILayout.BeginArea(
				SystemGUI.CenteredRectFromSize(
					new Vector2(
					myskin.GetStyle ( "Difficulty_Background" ).fixedWidth,
					myskin.GetStyle ( "Difficulty_Background" ).fixedHeight)),
				myskin.GetStyle ( "Difficulty_Background"));
			GUILayout.BeginVertical(myskin.GetStyle ( "Difficulty_Background"));
			GUILayout.EndVertical();
			GUILayout.EndArea();
			
			
			// This overlay sits over the difficulty tab to mark it active; the options page draws
			// Setting_Overlay over the settings tab at x 350.
			GUI.Label ( new Rect ( 533, 216, 149, 33 ), string.Empty ,myskin.GetStyle ( "Difficulty_Overlay"));
			GUI.Label ( new Rect ( 355, 227, 140, 20 ), LocalText.Get(kSettingsKey) ,myskin.GetStyle ( "InGame_Text_20"));
			GUI.Label ( new Rect ( 530, 227, 160, 20 ), LocalText.Get(kDifficultyKey) ,myskin.GetStyle ( "InGame_Text_20"));
			GUI.Label ( new Rect ( 430, 160, 170, 30 ), LocalText.Get(kOptionsKey) ,myskin.GetStyle ( "InGame_Text_32"));
			// Each preset button applies its preset and then reads back GetDifficultyString, so
			// the log and analytics report what DifficultyManager now holds.
			if(GUI.Button ( new Rect ( 330, 277, 150, 20 ), LocalText.Get(kCasualKey) ,myskin.GetStyle ( "InGame_Text_14")))
			{
				SystemGUI.PlayClick();
				DifficultyManager.SetDefault();
				Debug.Log ( "### Set Difficulty (" + DifficultyManager.GetDifficultyString () + ") ###" );
				Veltalia.HogAnalytics.setDifficulty( DifficultyManager.GetDifficultyString ());
			}
			if(GUI.Button ( new Rect ( 440, 277, 150, 20 ), LocalText.Get(kAdvancedKey) ,myskin.GetStyle ( "InGame_Text_14")))
			{
				SystemGUI.PlayClick();
				DifficultyManager.SetAdvanced();
				Debug.Log ( "### Set Difficulty (" + DifficultyManager.GetDifficultyString () + ") ###" );
				Veltalia.HogAnalytics.setDifficulty( DifficultyManager.GetDifficultyString ());
			}
			if(GUI.Button ( new Rect ( 543, 277, 150, 20 ), LocalText.Get(kCustomKey) ,myskin.GetStyle ( "InGame_Text_14")))
			{
				SystemGUI.PlayClick();
				DifficultyManager.SetCustom();
				Debug.Log ( "### Set Difficulty (" + DifficultyManager.GetDifficultyString () + ") ###" );
				Veltalia.HogAnalytics.setDifficulty( DifficultyManager.GetDifficultyString ());
			}
			
			// The highlight is drawn beside the current difficulty; any other value draws none.
			switch(DifficultyManager.GetDifficulty())
			{
			case DifficultyType.Casual :
				GUI.Label(new Rect(370,270,100,30),"",myskin.GetStyle("Difficulty_Casual"));
				break;
			case DifficultyType.Advanced :
				GUI.Label(new Rect(465,270,100,30),"",myskin.GetStyle("Difficulty_Advanced"));
				break;
			case DifficultyType.Custom :
				GUI.Label(new Rect(580,270,100,30),"",myskin.GetStyle("Difficulty_Custom"));
				break;
			}
			
			GUI.Label ( new Rect ( 326, 329, 200, 20 ),LocalText.Get(kTutorialKey),myskin.GetStyle ( "InGame_Text_18" ));
			GUI.Label ( new Rect ( 420, 375, 200, 20 ),LocalText.Get(kHintRechargeKey),myskin.GetStyle ( "InGame_Text_18" ));
			GUI.Label ( new Rect ( 420, 435, 200, 20 ),LocalText.Get(kSkipTimeKey),myskin.GetStyle ( "InGame_Text_18" ));
			GUI.Label ( new Rect ( 420, 495, 200, 20 ),LocalText.Get(kGlintDisplayKey),myskin.GetStyle ( "InGame_Text_18" ));
			
			// The tutorial toggle is placed by layout spacing, 590 px across and 290 + 32 px down,
			// so that it lines up with the tutorial label.
			GUILayout.BeginHorizontal();
			
			GUILayout.Space(590);
			
			GUILayout.BeginVertical();
			GUILayout.Space(290);
			GUILayout.Space(32);
			bool tutorialsEnabled = GUILayout.Toggle (DifficultyManager.s_tutorialsEnabled,string.Empty);
			// The change is applied, clicked and reported only on the frame the toggle differs
			// from DifficultyManager.
			if(tutorialsEnabled != DifficultyManager.s_tutorialsEnabled)
			{
				SystemGUI.PlayClick();
				DifficultyManager.s_tutorialsEnabled = tutorialsEnabled;
				Debug.Log ( "### Set Tutorials (" + DifficultyManager.s_tutorialsEnabled + ") ###" );
				Veltalia.HogAnalytics.enableTutorial ( DifficultyManager.s_tutorialsEnabled );
			}
			GUILayout.Space(13);
			GUILayout.EndVertical();
			
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			
			GUILayout.Space(440);
			GUILayout.BeginVertical();
			GUILayout.Space(55);
			// The sliders write into DifficultyManager's statics, with each s_*Range giving the
			// minimum in x and the maximum in y. The left labels read kFastKey and the right ones
			// kSlowKey, so the low end of each range is shown as fast.
			DifficultyManager.s_hintRecharge = GUILayout.HorizontalSlider ( DifficultyManager.s_hintRecharge, DifficultyManager.s_hintRange.x, DifficultyManager.s_hintRange.y );
			GUILayout.Space(23);
			DifficultyManager.s_minigameTime = GUILayout.HorizontalSlider ( DifficultyManager.s_minigameTime, DifficultyManager.s_minigameRange.x, DifficultyManager.s_minigameRange.y );
			GUILayout.Space(23);
			DifficultyManager.s_glintDelay = GUILayout.HorizontalSlider ( DifficultyManager.s_glintDelay, DifficultyManager.s_glintRange.x, DifficultyManager.s_glintRange.y );
			GUILayout.EndVertical();
			
			GUILayout.EndHorizontal();
			
			GUI.Label ( new Rect ( 320, 392, 170, 45 ),LocalText.Get(kFastKey),myskin.GetStyle ( "InGame_Text_14" ));
			GUI.Label ( new Rect ( 320, 451, 170, 45 ),LocalText.Get(kFastKey),myskin.GetStyle ( "InGame_Text_14" ));
			GUI.Label ( new Rect ( 320, 512, 170, 45 ),LocalText.Get(kFastKey),myskin.GetStyle ( "InGame_Text_14" ));
			
			GUI.Label ( new Rect ( 530, 392, 170, 45 ),LocalText.Get(kSlowKey),myskin.GetStyle ( "InGame_Text_14" ));
			GUI.Label ( new Rect ( 530, 451, 170, 45 ),LocalText.Get(kSlowKey),myskin.GetStyle ( "InGame_Text_14" ));
			GUI.Label ( new Rect ( 530, 512, 170, 45 ),LocalText.Get(kSlowKey),myskin.GetStyle ( "InGame_Text_14" ));
			
			// An invisible button over the settings tab switches to the options page without
			// saving; the edits stay because they were already written live.
			if ( GUI.Button ( new Rect ( 355, 215, 155, 40 ),string.Empty,myskin.GetStyle ( "InGame_Text_12" )))
			{
				SystemGUI.PlayClick();
				Difficuilty = false;
				Debug.Log ( "### View Menu Item (Options) ###" );
				Veltalia.HogAnalytics.viewMenuItem( "Options" );
			}
			
			GUI.Label ( new Rect ( 430, 565, 170, 45 ),LocalText.Get(kOkKey),myskin.GetStyle ( "InGame_Text_32" ));
			
			// Saves settings and the profile, then sends analytics against the snapshot.
			// m_snapshotTaken is cleared before the reports, but the snapshot fields still hold the
			// old values at that point.
			if ( GUI.Button ( new Rect ( 430, 560, 170, 45 ),string.Empty,myskin.GetStyle ( "InGame_Text_32_Over" )))
			{
				SystemGUI.PlayClick();
				Difficuilty = false;
				GameSettings.SaveSettings();
				ProfileManager.CurrentProfile.Save();
				m_snapshotTaken = false;
				// Volumes use a multiplier of 10 so that a 0 to 1 change is counted in tenths,
				// while the timing values use 1.
				SliderAnalytics( initialBGMVolume, AudioManager.BGMVolume, 10, "BGM Volume" );
				SliderAnalytics( initialAMBVolume, AudioManager.AmbVolume, 10, "AMB Volume" );
				SliderAnalytics( initialVoiceVolume, AudioManager.VoiceVolume, 10, "Voice Volume" );
				SliderAnalytics( initialHintTime, DifficultyManager.s_hintRecharge, 1, "Hint Time" );
				SliderAnalytics( initialSkipTime, DifficultyManager.s_minigameTime, 1, "Skip Time" );
				SliderAnalytics( initialGlintTime, DifficultyManager.s_glintDelay, 1, "Glint Delay" );
				// The state is popped only after every report has been sent from the snapshot.
				SystemGUI.PopState();
			}
		}
		else
		{
		
			// The options page uses the same centred, fixed-size background pattern as the
			// difficulty page.
			GUILayout.BeginArea(
				SystemGUI.CenteredRectFromSize(
					new Vector2(
					myskin.GetStyle ( "Option_Background" ).fixedWidth,
					myskin.GetStyle ( "Option_Background" ).fixedHeight)),
				myskin.GetStyle ( "Option_Background"));
			GUILayout.BeginVertical(myskin.GetStyle ( "Option_Background"));GUILayout.EndVertical();
			GUILayout.EndArea();
			
			GUI.Label ( new Rect ( 350, 216, 149, 33 ), string.Empty ,myskin.GetStyle ( "Setting_Overlay"));
			GUI.Label ( new Rect ( 430, 160, 170, 30 ), LocalText.Get(kOptionsKey) ,myskin.GetStyle ( "InGame_Text_32"));
		
			GUI.Label ( new Rect ( 355, 227, 140, 20 ), LocalText.Get(kSettingsKey) ,myskin.GetStyle ( "InGame_Text_20"));
			GUI.Label ( new Rect ( 530, 227, 160, 20 ), LocalText.Get(kDifficultyKey) ,myskin.GetStyle ( "InGame_Text_20"));
			
			GUI.Label ( new Rect ( 455, 275, 110, 20 ), LocalText.Get(kDisplayKey) ,myskin.GetStyle ( "InGame_Text_18" ));
			GUI.Label ( new Rect ( 325, 315, 150, 20 ), LocalText.Get(kFullscreenKey) ,myskin.GetStyle ( "InGame_Text_18" ));
			GUI.Label ( new Rect ( 300, 350, 250, 20 ), LocalText.Get(kCursorKey) ,myskin.GetStyle ( "InGame_Text_18" ));
			
			GUI.Label ( new Rect ( 470, 395, 80, 20 ), LocalText.Get(kAudioKey) ,myskin.GetStyle ( "InGame_Text_18" ));
			
			GUI.Label ( new Rect ( 345, 460, 150, 20 ), LocalText.Get(kMusicVolumeKey) ,myskin.GetStyle ( "InGame_Text_18" ));
			GUI.Label ( new Rect ( 339, 490, 150, 20 ), LocalText.Get(kVoiceVolumeKey) ,myskin.GetStyle ( "InGame_Text_18" ));
			GUI.Label ( new Rect ( 325, 430, 150, 20 ), LocalText.Get(kEffectsVolumeKey) ,myskin.GetStyle ( "InGame_Text_18" ));
			
			GUI.Label (new Rect(310,520,400,20),string.Empty,myskin.GetStyle("BusinessLabel"));
			// The path is joined with the platform separator, and then every backslash is turned
			// into a forward slash. File.Exists runs on every draw of this page.
			string filePath = Paths.StreamingAssetsPath + System.IO.Path.DirectorySeparatorChar + bfgToggle;
			filePath = filePath.Replace ( "\\","/");
			if(System.IO.File.Exists ( filePath ))
			{
				GUI.Label (new Rect(310,540,400,20),LocalText.Get(kPellaRaCopyrightKey),myskin.GetStyle("BusinessLabel"));
			}
			else
			{
				GUI.Label (new Rect(310,540,400,20),LocalText.Get(kVeltaliaCopyrightKey),myskin.GetStyle("BusinessLabel"));
			}
			
			// An invisible button over the difficulty tab switches pages without saving anything.
			if ( GUI.Button ( new Rect ( 525, 215, 155, 40 ),string.Empty,myskin.GetStyle ( "InGame_Text_12" )))
			{
				SystemGUI.PlayClick();
				Difficuilty = true;
				Debug.Log ( "### View Menu Item (Difficulty) ###" );
				Veltalia.HogAnalytics.viewMenuItem( "Difficulty" );
			}
		
			GUI.Label ( new Rect ( 430, 565, 170, 45 ),LocalText.Get(kOkKey),myskin.GetStyle ( "InGame_Text_32" ));
			
			// The save, the analytics and the pop match the OK button on the difficulty page.
			if ( GUI.Button ( new Rect ( 430, 560, 170, 45 ),string.Empty,myskin.GetStyle ( "InGame_Text_32_Over" )))
			{
				SystemGUI.PlayClick();
				Difficuilty = false;
				GameSettings.SaveSettings();
				ProfileManager.CurrentProfile.Save();
				m_snapshotTaken = false;
				SliderAnalytics( initialBGMVolume, AudioManager.BGMVolume, 10, "BGM Volume" );
				SliderAnalytics( initialAMBVolume, AudioManager.AmbVolume, 10, "AMB Volume" );
				SliderAnalytics( initialVoiceVolume, AudioManager.VoiceVolume, 10, "Voice Volume" );
				SliderAnalytics( initialHintTime, DifficultyManager.s_hintRecharge, 1, "Hint Time" );
				SliderAnalytics( initialSkipTime, DifficultyManager.s_minigameTime, 1, "Skip Time" );
				SliderAnalytics( initialGlintTime, DifficultyManager.s_glintDelay, 1, "Glint Delay" );
				SystemGUI.PopState();
			}
			
			// The first layout column, 590 px across, holds the fullscreen toggle and then the
			// custom-cursor toggle.
			GUILayout.BeginHorizontal();
			
			GUILayout.Space(590);
			
			GUILayout.BeginVertical();
			GUILayout.Space(300);
			GUILayout.Space(10);
			bool lastFullScreen = Screen.fullScreen;
			bool currentFullScreen = GUILayout.Toggle(lastFullScreen,string.Empty);
			// Entering fullscreen reports +1 and leaving it reports -1, and only leaving it calls
			// SystemGUI.CheckResolution.
			if(currentFullScreen != lastFullScreen)
			{
				SystemGUI.PlayClick();
				if(currentFullScreen)
				{
					Screen.SetResolution((int)Screenx.NormalScreen.width, (int)Screenx.NormalScreen.height, true);
					Debug.Log ( "### Increase Fullscreen 1 ###" );
					Veltalia.HogAnalytics.increaseOptionValue( "Fullscreen", 1 );
				}
				else
				{
					Screen.SetResolution((int)Screenx.NormalScreen.width, (int)Screenx.NormalScreen.height, false);
					SystemGUI.CheckResolution();
					Debug.Log ( "### Decrease Fullscreen -1 ###" );
					Veltalia.HogAnalytics.decreaseOptionValue( "Fullscreen", -1 );
				}
			}
			
			GUILayout.Space(10);
			
			// The cursor is reset after a change in either direction, so the new s_customCursor
			// value applies at once.
			CustomCusors = DifficultyManager.s_customCursor;
			bool currentCustomCusors = GUILayout.Toggle(CustomCusors,string.Empty);
			if(currentCustomCusors != CustomCusors)
			{
				SystemGUI.PlayClick();
				if(currentCustomCusors)
				{
					CustomCusors = true;
					DifficultyManager.s_customCursor = true;
					CursorController.ResetHardCursor ();
					Debug.Log ( "### Increase Cursor 1 ###" );
					Veltalia.HogAnalytics.increaseOptionValue( "Custom Cursor", 1 );
				}
				else
				{
					CustomCusors = false;
					DifficultyManager.s_customCursor = false;
					CursorController.ResetHardCursor ();
					Debug.Log ( "### Decrease Cursor -1 ###" );
					Veltalia.HogAnalytics.decreaseOptionValue( "Custom Cursor", -1 );
				}
			}
			
			GUILayout.EndVertical();
			
			// The negative space pulls the slider column back 150 px from where it would start
			// after the toggle column.
			GUILayout.Space(-150);
			
			GUILayout.BeginVertical();
			GUILayout.Space(438);
			// From top to bottom the sliders are effects, music and voice, matching the labels at
			// y 430, 460 and 490; AmbVolume is then copied from the effects value.
			AudioManager.SFXVolume = GUILayout.HorizontalSlider(AudioManager.SFXVolume, 0f, 1f);
			AudioManager.AmbVolume = AudioManager.SFXVolume;
			GUILayout.Space(-5);
			AudioManager.BGMVolume = GUILayout.HorizontalSlider(AudioManager.BGMVolume, 0f, 1f);
			GUILayout.Space(-6);
			AudioManager.VoiceVolume = GUILayout.HorizontalSlider(AudioManager.VoiceVolume, 0f, 1f);
			
			GUILayout.EndVertical();
			
			GUILayout.EndHorizontal();
			
			
			// Each volume that changed plays AudioTestClip at that volume, whether the change came
			// from the slider or from elsewhere.
			if(BGMValue != AudioManager.BGMVolume)
			{
				BGMValue = AudioManager.BGMVolume;
				AudioManager.PlayNoise ( AudioTestClip, AudioManager.BGMVolume );
			}
			
			if(SFXValue != AudioManager.SFXVolume)
			{
				SFXValue = AudioManager.SFXVolume;
				AudioManager.PlayNoise ( AudioTestClip, AudioManager.SFXVolume );
			}
			
			if(VoiceValue != AudioManager.VoiceVolume)
			{
				VoiceValue = AudioManager.VoiceVolume;
				AudioManager.PlayNoise ( AudioTestClip, AudioManager.VoiceVolume );
			}
		}
	}
	
	/// <summary>
	/// The change is multiplied and then truncated toward zero by the int cast. For example, 0.5 to
	/// 0.73 × 10 = 2.3 reports an increase of 2, while 0.5 to 0.47 × 10 = -0.3 becomes 0 and
	/// reports nothing. Decreases pass the negative count.
	/// </summary>
	private void SliderAnalytics ( float initialValue, float currentValue, float multiplier, string optionName )
	{
		if(initialValue != currentValue)
		{
			int valueChanged = (int)((currentValue - initialValue)*multiplier);
			
			if(valueChanged < 0)
			{
				Debug.Log ( "### " + optionName + " Decreased (" + valueChanged + ") ###" );
				Veltalia.HogAnalytics.decreaseOptionValue( optionName, valueChanged );
			}
			else if(valueChanged > 0)
			{
				Debug.Log ( "### " + optionName + " Increased (" + valueChanged + ") ###" );
				Veltalia.HogAnalytics.increaseOptionValue( optionName, valueChanged );
			}
		}
	}
	
	public override void HandleEscape()
	{
	}

	protected void Awake()
	{
	}
}

using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Boot and system jobs: J1 boot, J3 title start and profile routing, J5 settings on quit, J6 pause on
/// focus loss, J7 windowed-mode guard, J8 menu stack, J21 quit, J22 in-game menu; on the start's own scenes
/// (example/Program.cs) J19 custom cursor and J26 credits.
/// </summary>
public class BootTests
{
	/// <summary>
	/// Name under which Boot registers the title builder, also handed to SystemGUI as
	/// m_titleSceneName; the exit and credits tests compare Application.loadedLevelName with it.
	/// </summary>
	const string kTitle = "title";

	// ---- scenes, as their scene files hold them ----

	/// <summary>What every scene holds: the lockout and SystemGUI with the menu screens these jobs use,
	/// an "extras" flex-box menu (Back, BFG-only Newsletter, immediate Exit) and the input blocker.</summary>
	static void BuildSystem()
	{
		// The tests read SkippableLockout.Count and expect 1 with only main open, 2 with extras
		// above it, and 0 once the stack is empty.
		Kit.Obj("SkippableLockout", null, default, g => g.AddComponent<SkippableLockout>());
		Kit.Obj("SystemGUI", null, default, g =>
		{
			// The blocker's collider becomes SystemGUI's m_inputBlocker; the empty-stack test
			// expects this object to be inactive once no menu is open.
			GameObject blocker = Kit.Obj("Input Blocker", g.transform, default, b => b.Box(1024, 768));
			// Kit's Add takes alternating field names and values, so each pair here fills one
			// serialized field of the new component.
			g.Add<SystemGUI>("m_guiSkin", ScriptableObject.CreateInstance<GUISkin>(), "m_guiTransitionDuration", 0.25f,
				"m_inputBlocker", blocker.GetComponent<Collider>(), "m_titleSceneName", kTitle, "MenuClick", new AudioClip("click", 0.1f));
			Kit.Obj("Main Menu", g.transform, default, m => m.Add<PrincessSystemGUIMenu>("m_startScene", "intro",
				"m_profileLocationVar", StateManager.CurrentLocationVar(), "m_GameDone", Kit.Asset<StateBool>("GameDone")));
			// Each window gets its own child named after its type; the modes the tests see, such
			// as "quit", "pause", "corruptedProfile" and "NoWindowedMode", come from these menus.
			foreach (Type t in new[] { typeof(ProfileMenu), typeof(ProfileCreateWindow), typeof(CorruptProfileWindow), typeof(ConfirmNewGameWindow),
				typeof(QuitConfirm), typeof(Pause), typeof(InGameMenu), typeof(NoWindowedMode) })
				Kit.Obj(t.Name, g.transform, default, m => m.AddComponent(t));
			// Three buttons sign up to one flex-box menu with draw orders 1 to 3; the menu test
			// expects only "Back" and "Exit" drawn, so the BFG-only Newsletter button does not
			// show in this setup.
			Kit.Obj("Extras", g.transform, default, m =>
			{
				SystemGUIFlexBoxMenu menu = m.Add<SystemGUIFlexBoxMenu>("m_activeModes", new[] { "extras" },
					"m_area", Kit.Asset<ScriptableRect>("area", "width", 300f, "height", 200f));
				m.Add<StateChangeButton>("m_buttonLabel", Kit.Asset<TaggedText>("back", "text", "Back"), "m_menu", Signup(menu, 1));
				m.Add<StateChangeButtonWithFlags>("m_buttonLabel", Kit.Asset<TaggedText>("news", "text", "Newsletter"), "m_menu", Signup(menu, 2),
					"m_statePushed", "newsletter", "m_showOnDesktop", true, "m_BFGOnly", true);
				m.Add<QuitButton>("m_menu", Signup(menu, 3));
			});
		});
	}

	/// <summary>
	/// Couples a button to the menu it belongs to, with its place in the draw order.
	/// </summary>
	static SystemGUIMenuSignup Signup(SystemGUIMenu menu, int order)
	{
		return new SystemGUIMenuSignup { menu = menu, drawOrder = order };
	}

	static void BuildTitle()
	{
		BuildSystem();
		// The boot test expects the challenge lookups to work after boot but
		// GameObject.Find("StaticInit") to give null, so this object does not outlive its job.
		Kit.Obj("StaticInit", null, default, g => g.Add<StaticInit>("m_challengeGraph", Resources.Load("challengegraph")));
		Kit.Obj("FocusWatch", null, default, g => g.AddComponent<FocusWatch>());
		Kit.Obj("SaveGameSettingsOnExit", null, default, g => g.AddComponent<SaveGameSettingsOnExit>());
		Kit.Obj("Title Action Queue", null, default, g => g.Add<TitleActionQueue>("m_actionQueue", g.AddComponent<ActionQueue>()));
	}

	/// <summary>A location: SystemGUI, a HUD item and the popup display.</summary>
	static void BuildPlay()
	{
		BuildSystem();
		Kit.Obj("HUD", null, default, g => { g.AddComponent<MeshRenderer>(); g.AddComponent<GameGUIItem>(); });
		Kit.Obj("Popup", null, default, g =>
		{
			g.AddComponent<MeshRenderer>();
			g.AddComponent<MeshFilter>();
			g.Add<PopupMessageDisplay>("text", g.AddComponent<OnGUITextImage>(), "m_backdropSprite", g.AddComponent<Sprite>(),
				"m_continueText", g.AddComponent<TextMesh>(), "m_emitters", new ParticleEmitter[0]);
		});
	}

	/// <summary>The game goes to the title scene (as the logo parade does) and the menu settles.</summary>
	static void Boot()
	{
		// Builders must be registered before LoadNode, since a scene is built only when it loads;
		// two seconds are enough for the title to load and the main menu fade to finish.
		Host.RegisterScene(kTitle, BuildTitle);
		Host.RegisterScene("play", BuildPlay);
		Node.LoadNode(kTitle);
		Host.RunFor(2);
	}

	/// <summary>A profile on disk, chosen last time.</summary>
	static void SavedProfile(string name)
	{
		// Profile layout: profiles/1/profile holds the name, and profiles/last holds the slot
		// number of the profile chosen last.
		string dir = Path.Combine(Paths.GameAppDataPath, "profiles", "1");
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "profile"), name);
		File.WriteAllText(Path.Combine(Paths.GameAppDataPath, "profiles", "last"), "1");
	}

	static string Prefs { get { return Path.Combine(Paths.GameAppDataPath, "prefs.ini"); } }

	/// <summary>The menu stack, bottom first.</summary>
	static string[] Stack() { return SystemGUI.ReturnStateStack().Reverse().ToArray(); }

	/// <summary>
	/// Reads SystemGUI's private current-mode field; with no menu open it is null, which the
	/// empty-stack test asserts.
	/// </summary>
	static string Shown() { return Kit.Get<string>(UnityEngine.Object.FindObjectOfType<SystemGUI>(), "m_currentModeDisplayed"); }

	/// <summary>The player clicks the GUI button drawn with this style (buttons drawn without text) and the fade ends.</summary>
	static void Press(string style)
	{
		// First() means that if two buttons share a style, the earliest one drawn is clicked; 1.5
		// s is well over the 0.25 s transition duration set in BuildSystem.
		Host.ClickGUI(Host.Drawn.First(c => c.Kind == "Button" && c.Style == style).Rect);
		Host.RunFor(1.5f);
	}

	static void Click(string text)
	{
		// Matches the button by its text, for buttons drawn with a label.
		Host.ClickGUI(text);
		Host.RunFor(1.5f);
	}

	// ---- J1 boot ----

	[Fact]
	public void Boot_LoadsChallengeGraph_AndDefaultSettingsWithoutPrefs()
	{
		Kit.NewScene();
		// Volumes are set to 0.1 before boot so the 0.7 expected afterwards shows that boot
		// without a prefs.ini resets all four to their defaults.
		AudioManager.SFXVolume = AudioManager.BGMVolume = AudioManager.VoiceVolume = AudioManager.AmbVolume = 0.1f;
		Boot();
		Assert.Equal("DockRope", ChallengeGraph.GetChallengeForLocation("Scene08_Dock").Name);
		Assert.Equal("ShackChest", ChallengeGraph.GetChallengeForLocation("Scene09_Shack").Name);
		Assert.Equal(new[] { 0.7f, 0.7f, 0.7f, 0.7f }, new[] { AudioManager.SFXVolume, AudioManager.BGMVolume, AudioManager.VoiceVolume, AudioManager.AmbVolume });
		Assert.Equal(128, GameSettings.brightness);
		Assert.NotEqual("", GameSettings.uuid);
		Assert.True(Screen.fullScreen);
		Assert.Null(GameObject.Find("StaticInit"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Boot_SkipsBadPrefsLines_AndKeepsUnparsableValues()
	{
		Kit.NewScene();
		Directory.CreateDirectory(Paths.GameAppDataPath);
		// Traced expectations: "sfxVolume=0.25" sets both SFX and ambience to 0.25;
		// "bgmVolume=loud" cannot be parsed, so the 0.5 set below stays; "not a setting" and
		// "uuid=a=b" (two '=') are logged as invalid, so uuid stays ""; brightness becomes 90.
		File.WriteAllLines(Prefs, new[] { "sfxVolume=0.25", "not a setting", "bgmVolume=loud", "uuid=a=b", "brightness=90" });
		AudioManager.BGMVolume = 0.5f;
		Boot();
		Assert.Equal(0.25f, AudioManager.SFXVolume);
		Assert.Equal(0.25f, AudioManager.AmbVolume);
		Assert.Equal(0.5f, AudioManager.BGMVolume);
		Assert.Equal(90, GameSettings.brightness);
		Assert.Equal("", GameSettings.uuid);
		Assert.Contains("Warning: Invalid line in prefs.ini: not a setting", Host.Logs);
		Assert.Contains("Warning: Invalid line in prefs.ini: uuid=a=b", Host.Logs);
		Assert.Empty(Host.Errors);
	}

	// ---- J3 title start and profile routing ----

	[Fact]
	public void Title_StartsMainMenuForTheLastProfile_Once()
	{
		Kit.NewScene();
		SavedProfile("ANNA");
		Boot();
		Assert.Equal("ANNA", ProfileManager.CurrentProfile.Name);
		Assert.Equal(new[] { "main" }, Stack());
		Assert.Equal("main", Shown());
		Assert.Contains(Host.Drawn, c => c.Style == "MainMenu_playButton");
		Assert.True(SystemGUI.IsOpen);
		// Starting the main menu again while it is open must not push a second "main" or take a
		// second lockout.
		SystemGUI.StartMainMenu();
		Host.RunFor(1);
		Assert.Equal(new[] { "main" }, Stack());
		Assert.Equal(1, SkippableLockout.Count);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Title_RoutesCorruptMissingAndUnchosenProfiles()
	{
		Kit.NewScene();
		// A slot folder without a profile file counts as corrupted; boot is expected to delete the
		// folder and show the corrupted-profile window.
		Directory.CreateDirectory(Path.Combine(Paths.GameAppDataPath, "profiles", "1"));	// no profile file: corrupted
		Boot();
		Assert.Equal(new[] { "corruptedProfile" }, Stack());
		Assert.Equal("corruptedProfile", Shown());
		Assert.False(Directory.Exists(Path.Combine(Paths.GameAppDataPath, "profiles", "1")));
		// After OK, profile creation opens on top of main; creating ANNA then replaces createNew
		// with the profile list.
		Press("InGame_Text_32_Over");	// ok
		Assert.Equal(new[] { "main", "profiles/createNew" }, Stack());
		Assert.Equal("profiles/createNew", Shown());
		ProfileManager.CreateProfile("ANNA");
		Host.RunFor(1.5f);
		Assert.Equal(new[] { "main", "profiles" }, Stack());
		Assert.Equal("profiles", Shown());
		Assert.Empty(Host.Errors);
	}

	// ---- J5 settings written on quit, read back at boot ----

	[Fact]
	public void Settings_WrittenToPrefsOnQuit_AndReadBackAtBoot()
	{
		Kit.NewScene();
		Boot();
		string uuid = GameSettings.uuid;
		AudioManager.SFXVolume = 0.25f;
		AudioManager.BGMVolume = 0.5f;
		AudioManager.VoiceVolume = 0.75f;
		GameSettings.brightness = 100;
		Screen.fullScreen = false;
		// Quit writes the prefs in this order, with the fullscreen flag as "False"; the ambience
		// volume has no line of its own.
		Application.Quit();
		Assert.Equal(new[] { "sfxVolume=0.25", "bgmVolume=0.5", "voiceVolume=0.75", "brightness=100", "uuid=" + uuid, "fullscreen=False" },
			File.ReadAllLines(Prefs));

		// The values are scrambled before reloading the title so that only reading prefs.ini back
		// can restore them.
		AudioManager.SFXVolume = AudioManager.BGMVolume = AudioManager.VoiceVolume = 1f;
		GameSettings.brightness = 128;
		GameSettings.uuid = "";
		Screen.fullScreen = true;
		Application.LoadLevel(kTitle);
		Host.RunFor(1);
		Assert.Equal(new[] { 0.25f, 0.5f, 0.75f }, new[] { AudioManager.SFXVolume, AudioManager.BGMVolume, AudioManager.VoiceVolume });
		Assert.Equal(100, GameSettings.brightness);
		Assert.Equal(uuid, GameSettings.uuid);
		Assert.False(Screen.fullScreen);
		Assert.Empty(Host.Errors);
	}

	// ---- J6 pause on focus loss ----

	[Fact]
	public void Focus_LostPausesGame_AndReturnResumes()
	{
		Kit.NewScene();
		SavedProfile("ANNA");
		Boot();
		// Losing focus is expected to push "pause", show the "Paused" text, mute audio and set
		// timeScale to 0; regaining focus undoes all of it.
		Host.Focus(false);
		Host.RunFor(1);
		Assert.Equal(new[] { "main", "pause" }, Stack());
		Assert.Equal("pause", Shown());
		Assert.NotNull(Host.Find("Paused"));
		Assert.True(AudioListener.pause);
		Assert.Equal(0f, Time.timeScale);
		Host.Focus(true);
		Host.RunFor(1);
		Assert.Equal(new[] { "main" }, Stack());
		Assert.Equal("main", Shown());
		Assert.False(AudioListener.pause);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1, SkippableLockout.Count);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Focus_RepeatedCallbacksPauseOnce_AndKeepLockoutsBalanced()
	{
		Kit.NewScene();
		SavedProfile("ANNA");
		Boot();
		// Two focus losses plus an application pause must give one pause entry, and the matching
		// returns must bring timeScale back to 1 with a single lockout.
		Host.Focus(false);
		Host.Pause(true);
		Host.Focus(false);
		Host.RunFor(1);
		Assert.Equal(new[] { "main", "pause" }, Stack());
		Host.Focus(true);
		Host.Pause(false);
		Host.Focus(true);
		Host.RunFor(1);
		Assert.Equal(new[] { "main" }, Stack());
		Assert.Equal(1, SkippableLockout.Count);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Host.Errors);
	}

	// ---- J7 windowed-mode guard ----

	[Theory]
	[InlineData(800, 600, 1920, 1080)]	// a small window
	[InlineData(1024, 768, 1280, 800)]	// a desktop too small for a window (height at most 768 + 96)
	public void Windowed_TooSmallWindowOrDesktopOnAlt_GoesFullscreenAndExplains(int w, int h, int desktopW, int desktopH)
	{
		// Second row traced: the desktop is 800 high, which is at most 768 + 96 = 864, so even a
		// 1024x768 window is refused.
		Kit.NewScene();
		Host.Desktop = new Resolution { width = desktopW, height = desktopH };
		SavedProfile("ANNA");
		Boot();
		// Going windowed alone does nothing; the guard runs on the Alt key, then is expected to
		// force fullscreen at 1024x768 and push NoWindowedMode, which "ok" pops.
		Screen.SetResolution(w, h, false);	// the player switches to a window (Alt+Enter)
		Host.Key(KeyCode.LeftAlt);
		Host.RunFor(1);
		Assert.True(Screen.fullScreen);
		Assert.Equal(new[] { 1024, 768 }, new[] { Screen.width, Screen.height });
		Assert.Equal(new[] { "main", "NoWindowedMode" }, Stack());
		Assert.Equal("NoWindowedMode", Shown());
		Click("ok");
		Assert.Equal(new[] { "main" }, Stack());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Windowed_LargeWindowStays_AndHeldAltRunsOneCheck()
	{
		Kit.NewScene();
		SavedProfile("ANNA");
		Boot();
		Screen.SetResolution(1280, 1024, false);
		Host.KeyDown(KeyCode.LeftAlt);
		Host.Frame();
		// A second Alt while the first check runs must not start another: exactly one "Waiting for
		// window check 1" log is expected.
		Host.KeyDown(KeyCode.RightAlt);	// a second Alt while the first check still runs
		Host.Frames(3);
		Host.KeyUp(KeyCode.LeftAlt);
		Host.KeyUp(KeyCode.RightAlt);
		Host.RunFor(1);
		Assert.False(Screen.fullScreen);
		Assert.Equal(1280, Screen.width);
		Assert.Equal(new[] { "main" }, Stack());
		Assert.Single(Host.Logs, l => l == "Log: Waiting for window check 1");
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Windowed_AltTapInFullscreenEndsItsCheck_SoTheNextAltChecksAgain()
	{
		Kit.NewScene();
		SavedProfile("ANNA");
		Boot();
		// Six seconds lets each check end by timeout; the second Alt logs "check 1" again, never
		// "check 2", so an ended check does not count towards the next.
		Screen.SetResolution(1920, 1080, true);	// fullscreen at the desktop's size: each check waits out its timeout
		Host.Key(KeyCode.LeftAlt);
		Host.RunFor(6);
		Host.Key(KeyCode.LeftAlt);
		Host.RunFor(6);
		Assert.Equal(2, Host.Logs.Count(l => l == "Log: Waiting for window check 1"));
		Assert.DoesNotContain("Log: Waiting for window check 2", Host.Logs);
	}

	// ---- J8 menu stack, fades, Escape routing, input blocker ----

	[Fact]
	public void Menus_StackFadesAndEscape()
	{
		Kit.NewScene();
		SavedProfile("ANNA");
		Boot();
		GameObject blocker = GameObject.Find("Input Blocker");
		Assert.True(blocker.activeSelf);
		// One frame after the push, main is still shown while fading out and every button is drawn
		// disabled.
		SystemGUI.PushState("extras");
		Host.Frame();
		Assert.Equal("main", Shown());	// fading out
		Assert.True(SystemGUI.IsTransitioning);
		Assert.All(Host.Drawn.Where(c => c.Kind == "Button"), c => Assert.False(c.Enabled));
		Host.RunFor(1);
		Assert.Equal("extras", Shown());
		Assert.Equal(new[] { "Back", "Exit" }, Host.Drawn.Where(c => c.Kind == "Button").Select(c => c.Text).ToArray());
		Assert.Equal(2, SkippableLockout.Count);
		Click("Back");
		Assert.Equal(new[] { "main" }, Stack());
		Assert.Equal("main", Shown());
		Assert.Equal(1, SkippableLockout.Count);
		SystemGUI.PushState("confirmNewGame");
		Host.RunFor(1);
		// Escape over confirmNewGame is expected to return to main.
		Host.Key(KeyCode.Escape);
		Host.RunFor(1);
		Assert.Equal(new[] { "main" }, Stack());
		Assert.Equal("main", Shown());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Menus_PopOfEmptyStackRefused_BlockerOffWhenClosed()
	{
		Kit.NewScene();
		SavedProfile("ANNA");
		Boot();
		// The first pop closes main and frees the last lockout; the second pop finds the stack
		// empty, logs the message and must leave the lockout count at 0, while Host.Errors stays
		// empty.
		SystemGUI.PopState();
		Host.RunFor(1);
		Assert.Empty(Stack());
		Assert.Null(Shown());
		Assert.False(SystemGUI.IsOpen);
		Assert.False(GameObject.Find("SystemGUI").transform.Find("Input Blocker").gameObject.activeSelf);
		Assert.Equal(0, SkippableLockout.Count);
		SystemGUI.PopState();
		Host.RunFor(1);
		Assert.Contains("Error: Tried to pop empty UI stack", Host.Logs);
		Assert.Empty(Stack());
		Assert.Equal(0, SkippableLockout.Count);
		Assert.Empty(Host.Errors);
	}

	// ---- J21 quit ----

	[Fact]
	public void Quit_ConfirmYesQuits_AndExitButtonQuitsAtOnce()
	{
		Kit.NewScene();
		SavedProfile("ANNA");
		Boot();
		Press("MainMenu_ExitButton");
		Assert.Equal("quit", Shown());
		Assert.NotNull(Host.Find("are you sure you want to quit?"));
		Click("yes");
		Assert.True(Host.QuitRequested);
		// Confirming quit also writes prefs.ini.
		Assert.True(File.Exists(Prefs));

		// A second fresh scene inside the same test resets everything before checking the extras
		// Exit button, which quits with no confirmation.
		Kit.NewScene();
		SavedProfile("ANNA");
		Boot();
		SystemGUI.PushState("extras");
		Host.RunFor(1);
		Click("Exit");
		Assert.True(Host.QuitRequested);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Quit_ConfirmNoReturnsToMainMenu()
	{
		Kit.NewScene();
		SavedProfile("ANNA");
		Boot();
		Press("MainMenu_ExitButton");
		Click("no");
		Assert.False(Host.QuitRequested);
		Assert.Equal(new[] { "main" }, Stack());
		Assert.Equal("main", Shown());
		Assert.Empty(Host.Errors);
	}

	// ---- J22 in-game menu ----

	/// <summary>From the title to a location, where play goes on with no menu.</summary>
	static void Play()
	{
		SavedProfile("ANNA");
		Boot();
		// Emptying the stack before loading "play" lets play start with no menu, as the check in
		// this method expects.
		SystemGUI.SetStateStack();
		Node.LoadNode("play");
		Host.RunFor(2);
		Assert.Equal("play", Application.loadedLevelName);
		Assert.Empty(Stack());
	}

	[Fact]
	public void InGameMenu_EscapeDuringPlay_ExitCleansUpAndLoadsTitle()
	{
		Kit.NewScene();
		Play();
		bool cleaned = false;
		// Subscribed before exiting, so the flag shows the cleanup event fired on the way back to
		// the title.
		SystemGUI.OnExitToTitleCleanup += () => cleaned = true;
		Host.Key(KeyCode.Escape);
		Host.RunFor(1);
		Assert.Equal(new[] { "ingame" }, Stack());
		Assert.Equal("ingame", Shown());
		Click("exit");
		Host.RunFor(2);
		Assert.True(cleaned);
		Assert.Equal(kTitle, Application.loadedLevelName);
		Assert.Equal(new[] { "main" }, Stack());
		Assert.Equal("main", Shown());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void InGameMenu_NotOpenedOverAnotherMenu_ResumeReturnsToPlay()
	{
		Kit.NewScene();
		Play();
		Host.Key(KeyCode.Escape);
		Host.RunFor(1);
		// Neither starting the in-game menu again nor a second Escape may stack a second "ingame";
		// "resume" then closes it with no lockout held.
		SystemGUI.StartInGameMenu();
		Host.Key(KeyCode.Escape);
		Host.RunFor(1);
		Assert.Equal(new[] { "ingame" }, Stack());
		Click("resume");
		Assert.Empty(Stack());
		Assert.False(SystemGUI.IsOpen);
		Assert.Equal("play", Application.loadedLevelName);
		Assert.Equal(0, SkippableLockout.Count);
		Assert.Empty(Host.Errors);
	}

	// ---- J19 custom cursor and J26 credits, on the start's own scenes ----

	static string Difficulty { get { return Path.Combine(Paths.GameAppDataPath, "profiles", "1", "difficulty"); } }

	/// <summary>The game goes to the start's title scene, ANNA chosen last time with these difficulty lines.</summary>
	static void BootStart(params string[] difficulty)
	{
		Kit.NewScene();
		SavedProfile("ANNA");
		// The difficulty lines go into slot 1 of ANNA's profile; with no arguments the file is
		// written empty.
		File.WriteAllLines(Difficulty, difficulty);
		// The start's own scenes replace Boot's builders here.
		Program.RegisterScenes();
		Node.LoadNode(kTitle);
		Host.RunFor(2);
	}

	[Fact]
	public void Options_CustomCursorToggleSwitchesCursor_AndLandsInProfile()
	{
		BootStart("CustomCursor=False");
		Assert.Equal(HardwareCursor.kSystemCursor, HardwareCursor.Current);
		Press("MainMenu_OptionsButton");
		// The last toggle drawn on the options screen is taken to be the custom cursor toggle; the
		// cursor switches on the click, before "ok" writes CustomCursor=True to the profile.
		Host.ClickGUI(Host.Drawn.Last(c => c.Kind == "Toggle").Rect);
		Assert.Equal("Default", HardwareCursor.Current);
		Click("ok");
		Assert.Contains("CustomCursor=True", File.ReadAllLines(Difficulty));
		Assert.DoesNotContain(Host.Logs, l => l.Contains("HWC"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Credits_ReturnToTitle()
	{
		BootStart();
		// The credits button loads the "credits" scene; its return button reloads the title with
		// main on the stack.
		Press("MainMenu_CreditsButton");
		Assert.Equal("credits", Application.loadedLevelName);
		Click("return to main menu");
		Host.RunFor(1);
		Assert.Equal(kTitle, Application.loadedLevelName);
		Assert.Equal(new[] { "main" }, Stack());
		Assert.Equal("main", Shown());
		Assert.Empty(Host.Errors);
	}
}

/*
 * Drives the title-scene menus end to end. Each test builds a fresh scene and assembles the system
 * GUI with Gui, optionally swapping in another main-menu component. It then seeds profiles on disk
 * with Prof, opens the main menu with Open, and clicks screen rectangles or labelled controls
 * through Host. Results are read from the SystemGUI state stack, which Stack flattens bottom to
 * top into text such as "main,settings". They are also read from the loaded scene name, profile
 * and settings files, static manager values and logs. Tests call Gui before Prof and Open after
 * both, and every test ends by requiring an empty error log.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Main menu, profile and options screens (jobs J12-J20, J24), driven through SystemGUI with the
/// player's clicks on the screens' buttons.
/// </summary>
public class MenuTests
{
	/// <summary>
	/// Location state shared by the main menu, PlayMenu's play button and the loaded profile; tests
	/// read it to see which saved location a profile or a new game left behind.
	/// </summary>
	StateString m_loc;
	/// <summary>
	/// Game-finished flag bound to the main menu and, in Play_FinishedGameAsksForANewProfile, to
	/// the meta renderer, so a profile saved with GameDone=True hides that art.
	/// </summary>
	StateBool m_done;
	SettingsMenu m_settings;

	/// <summary>
	/// The system GUI as the title scene holds it: SystemGUI (no fades) with its input blocker, the
	/// given main menu and the profile, options and confirm screens as children, plus the difficulty
	/// and cursor managers. Profiles made after this load into them.
	/// </summary>
	GameObject Gui(Action<GameObject> mainMenu = null)
	{
		// Scenes the menus may load are registered with empty bodies, so starting, continuing or
		// rolling credits only changes Application.loadedLevelName, which the tests check.
		foreach (string s in new[] { "intro", "forest", "credits" })
			Host.RegisterScene(s, () => { });
		m_loc = Kit.Asset<StateString>(StateManager.kLocationVarName);
		m_done = Kit.Asset<StateBool>("GameDone");
		// Hint recharge ranges from 10 to 120 with default 60 and advanced 90; Difficulty tests
		// rely on these, e.g. a saved 999 lies above 120 and reads back as 60.
		Kit.Obj("Managers", null, default(Vector3), g =>
		{
			g.Add<DifficultyManager>("m_glintMin", 1f, "m_glintMax", 10f, "m_glintDefault", 5f, "m_glintAdvanced", 3f,
				"m_hintMin", 10f, "m_hintMax", 120f, "m_hintDefault", 60f, "m_hintAdvanced", 90f,
				"m_minigameMin", 30f, "m_minigameMax", 300f, "m_minigameDefault", 120f, "m_minigameAdvanced", 240f,
				"m_tutorialsEnabledDefault", true, "m_customCursorDefault", true);
			// One hard cursor named hand; the options test expects it active after Open for a
			// profile with custom cursors on, and the system cursor once the toggle turns them
			// off.
			g.Add<CursorController>("m_softCursors", new SoftCursor[0],
				"m_hardCursors", new[] { new HardCursor { m_name = "hand", m_filename = "hand.png" } });
		});
		Kit.Obj("Lockout", null, default(Vector3), g => g.Add<SkippableLockout>());
		// A 1024 by 768 collider handed to SystemGUI as its input blocker.
		GameObject blocker = Kit.Obj("Blocker", null, default(Vector3), g => g.Box(1024, 768));
		GameObject gui = Kit.Obj("SystemGUI", null, default(Vector3), g => g.Add<SystemGUI>(
			"m_guiSkin", ScriptableObject.CreateInstance<GUISkin>(), "m_inputBlocker", blocker.GetComponent<Collider>()));
		// Default menu starts the story at intro and shares m_loc and m_done; callers pass
		// mainMenu to swap in MainMenu, PlayButton or PurchaseButton setups.
		Kit.Obj("Main Menu", gui.transform, default(Vector3), mainMenu ?? (g => g.Add<PrincessSystemGUIMenu>(
			"m_startScene", "intro", "m_profileLocationVar", m_loc, "m_GameDone", m_done)));
		m_settings = Kit.Obj("Settings Screen", gui.transform, default(Vector3), g => g.Add<SettingsMenu>()).GetComponent<SettingsMenu>();
		Kit.Obj("Profiles", gui.transform, default(Vector3), g =>
		{
			g.Add<ProfileMenu>(); g.Add<ProfileDeleteWindow>(); g.Add<CorruptProfileWindow>(); g.Add<ConfirmNewGameWindow>("m_width", 400f);
			// Names are capped at 12 characters; CreateProfile_FirstStart types ann-1 and expects
			// the field to show ANN1.
			g.Add<ProfileCreateWindow>("m_maxNameLength", 12);
		});
		return gui;
	}

	/// <summary>A profile saved by an earlier session with these state lines, optionally the last chosen.</summary>
	static UserProfile Prof(string name, bool current, params string[] state)
	{
		// The state file is written directly as the lines given, e.g. CurrentLocation=forest; a
		// line without '=' makes a profile the corrupt-profile test expects to be rejected.
		UserProfile p = ProfileManager.CreateProfile(name);
		File.WriteAllLines(Path.Combine(p.Folder, "state"), state);
		// Only the profile marked current is loaded; the others exist on disk and show in the
		// profile list.
		if (current) ProfileManager.CurrentProfile = p;
		return p;
	}

	/// <summary>The title scene opens the main menu.</summary>
	static void Open() { Host.Frame(); SystemGUI.StartMainMenu(); Host.Frames(2); }

	/// <summary>
	/// Stack reverses ReturnStateStack so the first mode pushed comes first; an empty stack gives
	/// "", which the tests expect once a scene load has begun.
	/// </summary>
	static string Stack { get { return string.Join(",", SystemGUI.ReturnStateStack().Reverse()); } }
	/// <summary>
	/// One frame after each click lets the GUI act on it before the next step or assertion.
	/// </summary>
	static void Tap(float x, float y, float w, float h) { Host.ClickGUI(new Rect(x, y, w, h)); Host.Frame(); }
	static void Tap(string text) { Host.ClickGUI(text); Host.Frame(); }
	/// <summary>
	/// Controls of one kind in draw order; tests index them, e.g. options sliders 0, 1 and 2 are
	/// saved as sfxVolume, bgmVolume and voiceVolume.
	/// </summary>
	static GUIControl[] Drawn(string kind) { return Host.Drawn.Where(c => c.Kind == kind).ToArray(); }
	/// <summary>Clicks a drawn slider at a fraction of its width.</summary>
	static void Slide(GUIControl c, float f) { Host.Click(new Vector2(c.Rect.x + c.Rect.width * f, Screen.height - c.Rect.center.y)); Host.Frame(); }

	// ---- J12 main menu navigation ----

	[Fact]
	public void PrincessMenu_OpensOptionsProfilesQuitAndCredits()
	{
		Kit.NewScene();
		Gui();
		// Without a current profile Open would stop on the profile screen instead of main.
		Prof("ANN", true);
		Open();
		Assert.Equal("main", Stack);
		// Options button area: the stack gains settings on top of main.
		Tap(740, 430, 176, 39);
		Assert.Equal("main,settings", Stack);
		// ok closes the screen so the next tap lands on the main menu again.
		Tap("ok");
		Tap(800, 668, 75, 24);
		Assert.Equal("main,profiles", Stack);
		Tap("ok");
		// A second area that the test also expects to open the profile screen.
		Tap(830, 627, 120, 40);
		Assert.Equal("main,profiles", Stack);
		Tap("ok");
		Tap(813, 520, 95, 37);
		Assert.Equal("main,quit", Stack);
		// The quit screen is left by resetting the stack directly instead of through its buttons.
		SystemGUI.SetStateStack("main");
		Host.Frame();
		// Credits area: the stack empties at once, and after a 1.5 second wait the credits scene
		// is the loaded level.
		Tap(735, 475, 148, 40);
		Assert.Equal("", Stack);
		Host.RunFor(1.5f);
		Assert.Equal("credits", Application.loadedLevelName);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void MainMenuLayout_HitAreasOpenSettingsExtrasProfiles()
	{
		Kit.NewScene();
		// MainMenu replaces the default menu, and its hit areas differ from
		// PrincessSystemGUIMenu's.
		Gui(g => g.Add<MainMenu>());
		Prof("ANN", true);
		Open();
		// The stack stays at main after this tap.
		Tap(720, 375, 135, 50);
		Assert.Equal("main", Stack);
		Tap(735, 425, 200, 50);
		Assert.Equal("main,settings", Stack);
		Tap("ok");
		Tap(735, 475, 175, 50);
		Assert.Equal("main,extras", Stack);
		// extras has no screen of its own, so SystemGUI draws this notice.
		Assert.NotNull(Host.Find("Mode extras has no GUI defined"));
		SystemGUI.SetStateStack("main");
		Host.Frame();
		Tap(800, 670, 80, 25);
		Assert.Equal("main,profiles", Stack);
		Assert.Empty(Host.Errors);
	}

	// ---- J13 start or continue the story ----

	[Theory, InlineData("", "intro"), InlineData("forest", "forest")]
	public void Play_StartsTheStoryOrContinuesAtTheSavedLocation(string saved, string scene)
	{
		Kit.NewScene();
		Gui();
		// An empty saved location starts at intro and logs the main-story analytics call; forest
		// continues there and that log is absent.
		Prof("ANN", true, "CurrentLocation=" + saved);
		Open();
		Tap(722, 376, 122, 44);
		Assert.Equal("", Stack);
		Host.RunFor(1.5f);
		Assert.Equal(scene, Application.loadedLevelName);
		Assert.Equal(saved == "", Host.Logs.Contains("Log: HogAnalytics.startMainStory()"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Play_FinishedGameAsksForANewProfile()
	{
		Kit.NewScene();
		Gui();
		// GameDone=True in the state makes play push the new-profile notice and load no scene.
		Prof("ANN", true, "CurrentLocation=forest", "GameDone=True");
		GameObject art = Kit.Obj("Story Art", null, default(Vector3), g =>
		{
			g.AddComponent<MeshRenderer>();
			// With m_invert set, a true m_done hides the art, which is checked right after Open.
			g.Add<MainMenuMetaRenderer>("m_visibility", m_done, "m_invert", true);
		});
		Open();
		Assert.False(art.renderer.enabled);
		Tap(722, 376, 122, 44);
		Host.RunFor(1.5f);
		Assert.Equal("main,newprofileneeded", Stack);
		Assert.Equal("", Application.loadedLevelName);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Play_WithACorruptProfileShowsTheNoticeInsteadOfStarting()
	{
		Kit.NewScene();
		Gui();
		Prof("ANN", true);
		// BOB's only state line has no '=', yet selecting him still makes him current.
		UserProfile bad = Prof("BOB", false, "no equals sign here");
		Open();
		Tap(800, 668, 75, 24);
		Tap("bob");
		Assert.Same(bad, ProfileManager.CurrentProfile);
		Tap("ok");
		Tap(722, 376, 122, 44);
		Host.RunFor(1.5f);
		// Play with this profile replaces the whole stack with the corrupt notice and deletes the
		// profile's folder.
		Assert.Equal("corruptedProfile", Stack);
		Assert.False(Directory.Exists(bad.Folder));
		Assert.Equal("", Application.loadedLevelName);
		Assert.Empty(Host.Errors);
	}

	// ---- J14 new game over existing progress ----

	GameObject PlayMenu()
	{
		// Single-profile mode: the profile is nameless, and a confirmed new game replaces it
		// instead of adding one.
		ProfileSettings.AllowMultipleProfiles = false;
		return Gui(g =>
		{
			// The area at (312, 234) sized 400 by 300 is centred on 1024 by 768: 312*2+400 = 1024
			// and 234*2+300 = 768.
			SystemGUIMenu menu = g.Add<SystemGUIMenu>("m_activeModes", new[] { "main" },
				"m_area", Kit.Asset<ScriptableRect>("area", "x", 312f, "y", 234f, "width", 400f, "height", 300f));
			// The play button signs up with this menu and shows the Continue and New Game labels
			// the tests click.
			g.Add<PlayButton>("m_menu", new SystemGUIMenuSignup { menu = menu }, "m_startScene", "intro", "m_profileLocationVar", m_loc);
		});
	}

	[Fact]
	public void NewGame_ConfirmedReplacesTheProfileAndStartsTheStory()
	{
		Kit.NewScene();
		PlayMenu();
		// Progress saved at forest makes the button offer Continue next to New Game.
		UserProfile old = Prof("", true, "CurrentLocation=forest");
		Open();
		Assert.NotNull(Host.Find("Continue"));
		Tap("New Game");
		Assert.Equal("main,confirmNewGame", Stack);
		// Yes replaces the profile with a new one whose location is empty, so the story starts at
		// intro.
		Tap("Yes");
		Host.RunFor(1.5f);
		Assert.Equal("intro", Application.loadedLevelName);
		Assert.NotSame(old, ProfileManager.CurrentProfile);
		Assert.Single(ProfileManager.Profiles);
		Assert.Equal("", m_loc.Value);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void NewGame_NoOrEscapeKeepsTheProgress()
	{
		Kit.NewScene();
		PlayMenu();
		UserProfile old = Prof("", true, "CurrentLocation=forest");
		Open();
		Tap("New Game");
		Tap("No");
		Assert.Equal("main", Stack);
		Tap("New Game");
		// Escape closes the confirm dialog the same way No does.
		Host.Key(KeyCode.Escape);
		Host.Frame();
		Assert.Equal("main", Stack);
		Assert.Same(old, ProfileManager.CurrentProfile);
		Assert.Equal("forest", m_loc.Value);
		Assert.Empty(Host.Errors);
	}

	// ---- J15 create a profile ----

	[Fact]
	public void CreateProfile_FirstStartAsksForANameThenDifficulty()
	{
		Kit.NewScene();
		Gui();
		Open();
		// With no profiles at all, Open goes straight to the create window above profiles, and
		// that window offers no cancel.
		Assert.Equal("main,profiles/createNew", Stack);
		Assert.Null(Host.Find("cancel"));
		Host.Type("ann-1");
		Host.Frames(2);
		Assert.Equal("ANN1", Drawn("TextField")[0].Text);
		Tap("ok");
		Assert.Equal("ANN1", ProfileManager.CurrentProfile.Name);
		// Once the name is accepted, options open with the difficulty presets such as casual.
		Assert.Equal("main,settings", Stack);
		Assert.NotNull(Host.Find("casual"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void CreateProfile_EmptyOrDuplicateNameIsRefused()
	{
		Kit.NewScene();
		Gui();
		Prof("ANN", true);
		Open();
		Tap(800, 668, 75, 24);
		Tap("add new profile");
		Assert.Equal("main,profiles,profiles/createNew", Stack);
		// Return with an empty name is refused.
		Host.Key(KeyCode.Return);
		Host.Frame();
		Assert.NotNull(Host.Find("please choose a different name"));
		// ann becomes ANN, already taken, so it is refused as a duplicate and no profile is added.
		Host.Type("ann");
		Host.Frame();
		Host.Key(KeyCode.Return);
		Host.Frame();
		Assert.NotNull(Host.Find("please choose a different name"));
		Assert.Single(ProfileManager.Profiles);
		Assert.Equal("main,profiles,profiles/createNew", Stack);
		Assert.Empty(Host.Errors);
	}

	// ---- J16 select a profile / J17 delete a profile ----

	[Fact]
	public void SelectProfile_ChosenProfileIsCurrentAndRemembered()
	{
		Kit.NewScene();
		Gui();
		Prof("ANN", true);
		UserProfile bob = Prof("BOB", false, "CurrentLocation=forest");
		Open();
		Tap(800, 668, 75, 24);
		Tap("bob");
		Tap("ok");
		Assert.Equal("main", Stack);
		Assert.Same(bob, ProfileManager.CurrentProfile);
		// GetLastProfile returning bob shows the choice is stored; m_loc holds bob's saved forest.
		Assert.Same(bob, ProfileManager.GetLastProfile());
		Assert.Equal("forest", m_loc.Value);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SelectProfile_WithoutACurrentProfileTheMenuCannotBeLeft()
	{
		Kit.NewScene();
		Gui();
		// ANN exists but is not current, so Open stops on the profile screen.
		Prof("ANN", false);
		Open();
		Assert.Equal("main,profiles", Stack);
		Assert.NotNull(Host.Find("select a profile"));
		Assert.Null(Host.Find("ok"));
		Assert.Null(Host.Find("delete"));
		// Forcing the stack back to main: within two frames the profile screen is pushed again.
		SystemGUI.SetStateStack("main");
		Host.Frames(2);
		Assert.Equal("main,profiles", Stack);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void DeleteProfile_NoKeepsItYesDeletesIt()
	{
		Kit.NewScene();
		Gui();
		UserProfile ann = Prof("ANN", true);
		Prof("BOB", false);
		Open();
		Tap(800, 668, 75, 24);
		// delete targets the current profile, ANN, whose name the confirm dialog shows.
		Tap("delete");
		Assert.Equal("main,profiles,profiles/confirmDelete", Stack);
		Assert.NotNull(Host.Find("ann"));
		Tap("no");
		Assert.Equal("main,profiles", Stack);
		Assert.True(Directory.Exists(ann.Folder));
		Tap("delete");
		Tap("yes");
		Assert.Equal("main,profiles", Stack);
		Assert.False(Directory.Exists(ann.Folder));
		Assert.Equal(new[] { "BOB" }, ProfileManager.Profiles.Select(p => p.Name));
		// With ANN gone no profile is current, and the screen asks for a selection again.
		Assert.NotNull(Host.Find("select a profile"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void DeleteProfile_WithoutATargetTheDialogClosesItself()
	{
		Kit.NewScene();
		Gui();
		Prof("ANN", true);
		Open();
		// The confirm dialog is opened with no delete target chosen, and it pops itself.
		SystemGUI.SetStateStack("main", "profiles", "profiles/confirmDelete");
		Host.Frames(2);
		Assert.Equal("main,profiles", Stack);
		Assert.Single(ProfileManager.Profiles);
		Assert.Empty(Host.Errors);
	}

	// ---- J18 corrupt-profile notice ----

	[Fact]
	public void CorruptNotice_ReplacesEveryModeUntilOk()
	{
		Kit.NewScene();
		Gui();
		// A profile folder with no state file, made before ANN: the notice shows on Open, and
		// after ok only ANN is listed.
		Directory.CreateDirectory(Path.Combine(Paths.GameAppDataPath, "profiles", "7"));
		Prof("ANN", true);
		Open();
		Assert.Equal("corruptedProfile", Stack);
		// While the notice flag is set, pushing another mode still leaves only the notice.
		SystemGUI.PushState("settings");
		Host.Frames(2);
		Assert.Equal("corruptedProfile", Stack);
		Tap("ok");
		Assert.False(SystemGUI.NotifyProfilesCorrupted);
		Assert.Equal("main", Stack);
		Assert.Equal(new[] { "ANN" }, ProfileManager.Profiles.Select(p => p.Name));
		Assert.Empty(Host.Errors);
	}

	// ---- J19 options / J20 difficulty ----

	[Fact]
	public void Options_VolumesFullscreenCursorSavedOnOk()
	{
		Kit.NewScene();
		Gui();
		UserProfile ann = Prof("ANN", true);
		Open();
		// Two more frames let the profile's custom-cursor setting apply the hand cursor.
		Host.Frames(2);
		Assert.Equal("hand", HardwareCursor.Current);
		Tap(740, 430, 176, 39);
		GUIControl[] sliders = Drawn("Slider");
		Slide(sliders[0], 0.5f);
		Slide(sliders[1], 0.25f);
		Slide(sliders[2], 0.75f);
		// Toggle 0 turns fullscreen on and toggle 1 turns custom cursors off; both apply at once,
		// before ok.
		Host.ClickGUI(Drawn("Toggle")[0].Rect);
		Host.ClickGUI(Drawn("Toggle")[1].Rect);
		Assert.True(Screen.fullScreen);
		Assert.Equal(HardwareCursor.kSystemCursor, HardwareCursor.Current);
		Tap("ok");
		Assert.Equal("main", Stack);
		// Volumes and fullscreen go to the global settings file, while the cursor choice goes to
		// the profile's difficulty file.
		string prefs = File.ReadAllText(GameSettings.SettingsFilePath);
		Assert.Contains("sfxVolume=0.5", prefs);
		Assert.Contains("bgmVolume=0.25", prefs);
		Assert.Contains("voiceVolume=0.75", prefs);
		Assert.Contains("fullscreen=True", prefs);
		// Ambient volume equals the 0.5 given to the first slider.
		Assert.Equal(0.5f, AudioManager.AmbVolume, 3);
		Assert.Contains("CustomCursor=False", File.ReadAllLines(Path.Combine(ann.Folder, "difficulty")));
		Assert.Contains(Host.Logs, l => l.Contains("BGM Volume Decreased (-7)"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Options_EscapeIsIgnoredAndTinyChangesAreNotReported()
	{
		Kit.NewScene();
		Gui();
		Prof("ANN", true);
		Open();
		Tap(740, 430, 176, 39);
		// Escape on the options screen changes nothing; only ok leaves it.
		Host.Key(KeyCode.Escape);
		Host.Frame();
		Assert.Equal("main,settings", Stack);
		// 0.99 of the bgm slider lowers the volume just under 1, and no BGM Volume log is expected
		// for so small a change.
		Slide(Drawn("Slider")[1], 0.99f);
		Tap("ok");
		Assert.True(AudioManager.BGMVolume < 1f);
		Assert.DoesNotContain(Host.Logs, l => l.Contains("BGM Volume"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Difficulty_PresetSavedInTheProfileAndReadBack()
	{
		Kit.NewScene();
		Gui();
		UserProfile ann = Prof("ANN", true);
		UserProfile bob = Prof("BOB", false);
		Open();
		Tap(740, 430, 176, 39);
		Tap("difficulty");
		// The advanced preset takes its values from Gui's managers: hint 90 and minigame 240.
		Tap("advanced");
		Assert.Equal(DifficultyType.Advanced, DifficultyManager.GetDifficulty());
		// Toggle 0 here sets tutorials on, saved as TutorialsEnabled=True.
		Host.ClickGUI(Drawn("Toggle")[0].Rect);
		// Half the hint slider gives 10 + (120 - 10) * 0.5 = 65, the saved HintRecharge.
		Slide(Drawn("Slider")[0], 0.5f);
		Tap("ok");
		Assert.Equal("main", Stack);
		string[] file = File.ReadAllLines(Path.Combine(ann.Folder, "difficulty"));
		Assert.Contains("TutorialsEnabled=True", file);
		Assert.Contains("HintRecharge=65", file);
		Assert.Contains("MinigameTime=240", file);
		// BOB has no difficulty file and reads as Casual; switching back reloads ANN's saved
		// values into the static fields.
		ProfileManager.CurrentProfile = bob;
		Assert.Equal(DifficultyType.Casual, DifficultyManager.GetDifficulty());
		ProfileManager.CurrentProfile = ann;
		Assert.Equal(65f, DifficultyManager.s_hintRecharge);
		Assert.Equal(240f, DifficultyManager.s_minigameTime);
		Assert.True(DifficultyManager.s_tutorialsEnabled);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Difficulty_OutOfRangeSavedValueFallsBackToCasualAndBadLinesAreSkipped()
	{
		Kit.NewScene();
		Gui();
		UserProfile ann = Prof("ANN", false);
		// 999 is outside 10 to 120, so hint falls back to the default 60; garbage has no '=' and
		// is logged and skipped; 3 is within 1 to 10 and kept.
		File.WriteAllLines(Path.Combine(ann.Folder, "difficulty"), new[] { "HintRecharge=999", "garbage", "GlintDelay=3" });
		Open();
		// ANN is not current, so Open shows the profile screen, and choosing her loads this file.
		Tap("ann");
		Assert.Equal(60f, DifficultyManager.s_hintRecharge);
		Assert.Equal(3f, DifficultyManager.s_glintDelay);
		Assert.Contains(Host.Logs, l => l.Contains("Invalid line in difficulty: garbage"));
		Assert.Empty(Host.Errors);
	}

	// ---- J24 purchase button ----

	[Fact]
	public void PurchaseButton_RegistersAnEmptySlotAndUnlocksNothing()
	{
		Kit.NewScene();
		OptionBool full = Kit.Asset<OptionBool>("FullVersion");
		SystemGUIMenu menu = null;
		Gui(g =>
		{
			menu = g.Add<SystemGUIMenu>("m_activeModes", new[] { "main" },
				"m_area", Kit.Asset<ScriptableRect>("area", "x", 312f, "y", 234f, "width", 400f, "height", 300f));
			g.Add<PurchaseButton>("m_menu", new SystemGUIMenuSignup { menu = menu }, "m_fullVersionOption", full);
		});
		Prof("ANN", true);
		Open();
		// The purchase button signs up with the menu, one entry in m_buttons, yet draws nothing; a
		// click at the screen centre changes neither the stack nor FullVersion.
		Assert.Single(Kit.Get<System.Collections.IList>(menu, "m_buttons"));
		Assert.Empty(Host.Drawn);
		Host.Click(new Vector2(512, 384));
		Host.Frame();
		Assert.Equal("main", Stack);
		Assert.False(full.Value);
		Assert.Empty(Host.Errors);
	}
}

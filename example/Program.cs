using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The start: does the engine's part for the title scene and the credits. It builds the objects
/// the title scene holds, goes to it the way the game does (Node.LoadNode), runs frames and reads the player's
/// input from standard input, one command a line:
///   click X Y   (screen pixels, origin top-left, like the printed rects)
///   key NAME    (a KeyCode name: Escape, Return, ...)
///   type TEXT   (typed into the focused text field)
///   wait N      (frames)
///   quit
/// After each command it prints the mode on display and the labels, buttons and fields drawn.
/// </summary>
static class Program
{
	const string kTitleScene = "title";

	static int Main()
	{
		RegisterScenes();
		Node.LoadNode(kTitleScene);
		Settle();
		Print();
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] parts = line.Trim().Split(new[] { ' ' }, 2);
			string arg = parts.Length > 1 ? parts[1] : "";
			Console.WriteLine("> " + line.Trim());
			switch (parts[0])
			{
				case "": continue;
				case "click":
					string[] xy = arg.Split(' ');
					Host.Click(new Vector2(Num(xy[0]), Screen.height - Num(xy[1])));
					break;
				case "key":
					KeyCode key;
					if (!Enum.TryParse(arg, true, out key)) { Console.WriteLine("unknown key " + arg); continue; }
					Host.Key(key);
					break;
				case "type": Host.Type(arg); Host.Frame(); break;
				case "wait": Host.Frames(int.Parse(arg)); break;
				case "quit": Application.Quit(); break;
				default: Console.WriteLine("commands: click X Y | key NAME | type TEXT | wait N | quit"); continue;
			}
			if (Host.QuitRequested) break;
			Settle();
			Print();
		}
		// Closing the window quits the game, which then saves its settings.
		if (!Host.QuitRequested) Application.Quit();
		Console.WriteLine("game quit");
		return 0;
	}

	static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>Runs frames until the menu fades and scene fades are over (10 s at most).</summary>
	static void Settle()
	{
		for (int i = 0; i < 200 && !Host.QuitRequested; i++)
		{
			Host.Frame();
			if (UnityEngine.Object.FindObjectOfType<SystemGUI>() && !SystemGUI.IsTransitioning && !FullscreenFader.Visible) break;
		}
	}

	static void Print()
	{
		SystemGUI gui = UnityEngine.Object.FindObjectOfType<SystemGUI>();
		object shown = gui == null ? null : typeof(SystemGUI).GetField("m_currentModeDisplayed", BindingFlags.NonPublic | BindingFlags.Instance)
			.GetValue(gui);
		Console.WriteLine("mode: " + (shown ?? "(none)"));
		foreach (GUIControl c in Host.Drawn)
		{
			if (c.Kind == "Texture" || c.Kind == "Box") continue;
			string text = c.Text != "" ? "\"" + c.Text.Replace("\n", " ") + "\"" : "[" + c.Style + "]";
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0,-9} {1} at {2:0} {3:0} size {4:0}x{5:0}",
				c.Kind, text, c.Rect.x, c.Rect.y, c.Rect.width, c.Rect.height));
		}
	}

	/// <summary>Registers the builders of the scenes the start knows: the title and the credits.</summary>
	internal static void RegisterScenes()
	{
		Host.RegisterScene(kTitleScene, BuildTitleScene);
		Host.RegisterScene("credits", BuildCreditsScene);
	}

	// ---- the scenes, as their scene files hold them ----

	/// <summary>The credits: SystemGUI, whose skin the return button draws with, and the return button.</summary>
	static void BuildCreditsScene()
	{
		BuildSystemGUI();
		Obj("Credits Return", null, g => g.AddComponent<CreditsReturn>());
	}

	static void BuildTitleScene()
	{
		Obj("Main Camera", null, g => { g.AddComponent<Camera>(); g.tag = "MainCamera"; g.transform.position = new Vector3(0, 0, -100); });
		Obj("HybridInput", null, g => g.AddComponent<HybridInput>());
		Obj("SkippableLockout", null, g => g.AddComponent<SkippableLockout>());
		Obj("DifficultyManager", null, g => Add<DifficultyManager>(g, "m_glintMin", 10f, "m_glintMax", 60f, "m_glintDefault", 20f,
			"m_glintAdvanced", 45f, "m_hintMin", 10f, "m_hintMax", 120f, "m_hintDefault", 30f, "m_hintAdvanced", 90f,
			"m_minigameMin", 30f, "m_minigameMax", 300f, "m_minigameDefault", 60f, "m_minigameAdvanced", 180f,
			"m_textCluesDefault", true, "m_customCursorDefault", true, "m_tutorialsEnabledDefault", true));
		// One default cursor each: the soft one's art is a blank placeholder; the hard one names no file (none is read).
		Obj("CursorController", null, g => Add<CursorController>(g, "m_hardCursors", new[] { new HardCursor { m_name = "Default" } },
			"m_softCursors", new[] { new SoftCursor { m_name = "Default", m_graphic = new Texture2D(32, 32), m_dimensions = new Vector2(32, 32) } }));
		BuildSystemGUI();
		// StaticInit reads prefs.ini, whose fullscreen line asks SystemGUI for a resolution check.
		Obj("StaticInit", null, g => Add<StaticInit>(g, "m_challengeGraph", Resources.Load("challengegraph") as TextAsset));
		Obj("FocusWatch", null, g => g.AddComponent<FocusWatch>());
		Obj("SaveGameSettingsOnExit", null, g => g.AddComponent<SaveGameSettingsOnExit>());
		// The title's action queue; the scene loader starts it, and the main menu, once the title has loaded.
		Obj("Title Action Queue", null, g => Add<TitleActionQueue>(g, "m_actionQueue", g.AddComponent<ActionQueue>()));
	}

	/// <summary>SystemGUI with its input blocker and menu screens, as every scene holds it.</summary>
	static void BuildSystemGUI()
	{
		Obj("SystemGUI", null, g =>
		{
			GameObject blocker = Obj("Input Blocker", g.transform, b => b.AddComponent<BoxCollider>().size = new Vector3(1024, 768, 1));
			Add<SystemGUI>(g, "m_guiSkin", ScriptableObject.CreateInstance<GUISkin>(), "m_guiTransitionDuration", 0.25f,
				"m_inputBlocker", blocker.GetComponent<Collider>(), "m_titleSceneName", kTitleScene, "MenuClick", new AudioClip("menuClick", 0.2f));
			StateBool gameDone = ScriptableObject.CreateInstance<StateBool>();
			gameDone.name = "GameDone";
			Module<PrincessSystemGUIMenu>(g, "Main Menu", "m_startScene", "intro", "m_creditsScene", "credits",
				"m_profileLocationVar", StateManager.CurrentLocationVar(), "m_GameDone", gameDone);
			Module<ProfileMenu>(g, "Profiles", "m_profilesWidth", 400f, "m_maxProfiles", ProfileManager.kMaxProfiles);
			Module<ProfileCreateWindow>(g, "New Profile", "m_newProfileWidth", 400f, "m_maxNameLength", 8);
			Module<ProfileDeleteWindow>(g, "Delete Profile", "m_width", 400f);
			Module<CorruptProfileWindow>(g, "Corrupt Profile", "m_width", 400f);
			Module<NewProfileNeeded>(g, "New Profile Needed");
			Module<ConfirmNewGameWindow>(g, "Confirm New Game", "m_width", 400f);
			Module<SettingsMenu>(g, "Settings Screen", "m_width", 500f, "m_versionRect", Rect(10, 10, 200, 40));
			Module<DifficultyMenu>(g, "Difficulty");
			Module<CustomizationMenu>(g, "Customization", "m_width", 500f, "m_versionRect", Rect(10, 10, 200, 40));
			Module<QuitConfirm>(g, "Quit Confirm");
			Module<Pause>(g, "Pause");
			Module<InGameMenu>(g, "In-Game Menu");
			Module<NoWindowedMode>(g, "No Windowed Mode", "m_width", 400f);
			Module<DemoLockout>(g, "Demo Lockout");
			Module<CELockout>(g, "CE Lockout");
		});
	}

	static ScriptableRect Rect(float x, float y, float w, float h)
	{
		ScriptableRect r = ScriptableObject.CreateInstance<ScriptableRect>();
		r.x = x; r.y = y; r.width = w; r.height = h;
		return r;
	}

	static void Module<T>(GameObject systemGUI, string name, params object[] fields) where T : SystemGUIModule
	{
		Obj(name, systemGUI.transform, g => Add<T>(g, fields));
	}

	/// <summary>An object built inactive, set up (components and their inspector fields), then switched on.</summary>
	static GameObject Obj(string name, Transform parent, Action<GameObject> setup)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		if (parent != null) go.transform.parent = parent;
		setup(go);
		go.SetActive(true);
		return go;
	}

	/// <summary>Adds a component and sets its inspector fields by name.</summary>
	static T Add<T>(GameObject go, params object[] fields) where T : Component
	{
		T c = go.AddComponent<T>();
		for (int i = 0; i < fields.Length; i += 2)
		{
			FieldInfo f = null;
			for (Type t = typeof(T); f == null; t = t.BaseType)
				f = t.GetField((string)fields[i], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			f.SetValue(c, fields[i + 1]);
		}
		return c;
	}
}

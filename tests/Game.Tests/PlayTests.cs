/*
 * Drives the game's play systems through a scripted host and checks what they produce. Each Fact
 * builds objects with the Kit helpers and advances time with Host.Frame, Host.Frames or
 * Host.RunFor. It then feeds clicks and mouse moves and asserts on components, static state, drawn
 * GUI, logs and saved profile files. Private static builders assemble reusable fixtures (cursors,
 * hidden-object scene, hint HUD, journal, inventory, map, back button), and some tests combine
 * several of them. Level keeps the main camera and the HybridInput object alive across
 * Application.LoadLevel, so a builder that must run as a named scene goes through it. Every test
 * ends by requiring Host.Errors to be empty, so an unexpected error fails a test even when its own
 * asserts pass.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Core play jobs: lockout, cursors, brightness, hidden-object scenes, hints and skips, glints, the
/// journal, items, the map and the back button (jobs J9-J11, J32-J41).
/// </summary>
public class PlayTests
{
	/// <summary>A root object built as scene data (Kit.Obj at the origin).</summary>
	static GameObject Obj(string name, Action<GameObject> setup) { return Kit.Obj(name, null, Vector3.zero, setup); }

	/// <summary>A lockout watcher as the game's callers implement it.</summary>
	class Watcher : ILockoutWatcher
	{
		/// <summary>
		/// Callback counters. J9 uses them to check that two nested Add calls fire one enable and
		/// the matching two Subtracts fire one disable.
		/// </summary>
		public int On, Off;
		public void OnLockoutEnable() { On++; }
		public void OnLockoutDisable() { Off++; }
	}

	[Fact]
	public void J9_LockoutCountsNestsAndShowsTheBusyIndicator()
	{
		Kit.NewScene();
		// The indicator starts at z -5, and the position asserted after the mouse move keeps that
		// z.
		GameObject lockout = Obj("Lockout", g => g.Add<SkippableLockout>());
		GameObject ind = Kit.Obj("Indicator", null, new Vector3(0, 0, -5), g => { g.AddComponent<MeshRenderer>(); g.Add<LockoutIndicator>(); });
		Watcher w = new Watcher();
		// The watcher is registered before the first Add so it sees the count leave zero.
		SkippableLockout.RegisterWatcher(w);
		Host.Frame();
		// Two Adds nest to a count of 2, yet the watcher must still see exactly one enable.
		SkippableLockout.Add();
		SkippableLockout.Add();
		// The mouse moves while the lockout is held; the test pins the indicator at (100, 100, -5)
		// for this mouse point.
		Host.MouseMove(new Vector2(612, 484));
		Host.Frame();
		Assert.True(SkippableLockout.Active);
		Assert.Equal(1, w.On);
		// While active, the lockout object sits on the in-game UI layer, the indicator renders and
		// the hardware cursor is hidden.
		Assert.Equal(Layers.IngameUI, lockout.layer);
		Assert.True(ind.renderer.enabled);
		Assert.False(Screen.showCursor);
		Assert.Equal(new Vector3(100, 100, -5), ind.transform.position);
		// The first Subtract leaves the count at 1, so the lockout must stay active.
		SkippableLockout.Subtract();
		Host.Frame();
		Assert.True(SkippableLockout.Active);
		SkippableLockout.Subtract();
		Host.Frame();
		// The second Subtract reaches 0: one disable, back to the hidden layer, indicator off and
		// cursor shown again.
		Assert.False(SkippableLockout.Active);
		Assert.Equal(1, w.Off);
		Assert.Equal(Layers.Hidden, lockout.layer);
		Assert.False(ind.renderer.enabled);
		Assert.True(Screen.showCursor);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J9_LockoutBelowZeroWarnsAndNoInstanceAddThrows()
	{
		Kit.NewScene();
		// No SkippableLockout exists yet, so Subtract returns without throwing, while Add is
		// expected to throw NullReferenceException.
		SkippableLockout.Subtract();
		Assert.Throws<NullReferenceException>(() => SkippableLockout.Add());
		Obj("Lockout", g => g.Add<SkippableLockout>());
		// With an instance present the count goes from 0 to -1. The warning lands in Host.Logs,
		// not Host.Errors.
		SkippableLockout.Subtract();
		Assert.Contains(Host.Logs, l => l.Contains("Skippable Lockout count dropped below 0"));
		// Add moves the count from -1 back to 0, so the lockout stays inactive; the negative count
		// is kept rather than reset to zero.
		SkippableLockout.Add();
		Assert.False(SkippableLockout.Active);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// Builds the cursor set: DifficultyManager with custom cursors on, a soft cursor wand with a
	/// -16,-16 offset, and hard cursors arrow and hand. The tests expect arrow as the resting
	/// cursor.
	/// </summary>
	static GameObject Cursors()
	{
		Obj("Difficulty", g => g.Add<DifficultyManager>("m_customCursorDefault", true));
		return Obj("Cursors", g => g.Add<CursorController>(
			"m_softCursors", new[] { new SoftCursor { m_name = "wand", m_graphic = new Texture2D(32, 32), m_dimensions = new Vector2(32, 32), m_offset = new Vector2(-16, -16) } },
			"m_hardCursors", new[] { new HardCursor { m_name = "arrow", m_filename = "arrow.cur" }, new HardCursor { m_name = "hand", m_filename = "hand.cur" } }));
	}

	/// <summary>A scene that Application.LoadLevel loads by name; camera and input stay.</summary>
	static void Level(string name, System.Action build)
	{
		// Both objects are marked to survive the load. A scene with no HybridInput would make
		// FindObjectOfType return null and this line throw, so one must already exist.
		Object.DontDestroyOnLoad(Camera.main.gameObject);
		Object.DontDestroyOnLoad(Object.FindObjectOfType<HybridInput>().gameObject);
		// The build callback creates the level's objects when it loads, and the frame after
		// LoadLevel lets them start.
		Host.RegisterScene(name, build);
		Application.LoadLevel(name);
		Host.Frame();
	}

	[Fact]
	public void J10_CursorStackFollowsTheStateAndDrawsTheSoftCursor()
	{
		Kit.NewScene();
		// StateBool assets act as shared flags; MetaState's state 1 applies only once this one is
		// true.
		StateBool wand = Kit.Asset<StateBool>("Has Wand");
		Level("Scene08_Dock", () =>
		{
			Cursors();
			Obj("Meta", g =>
			{
				// State 0 has no checks and state 1 requires the wand flag. The matching
				// soft-cursor infos give no soft cursor for state 0 and wand for state 1.
				g.Add<MetaState>("m_states", new[] { new MetaState.StateInfo { id = 0 }, new MetaState.StateInfo { id = 1, checks = new[] { new StateVariableChecker(wand) } } });
				Kit.Obj("Soft", g.transform, Vector3.zero, s => s.Add<SoftCursorController>("m_stateInfo", new[] { new SoftCursorInfo { msiID = 0 }, new SoftCursorInfo { msiID = 1, m_name = "wand" } }));
			});
		});
		Host.Frame();
		// In state 0 the resting hard cursor arrow shows and no soft-cursor texture is drawn.
		Assert.Equal("arrow", HardwareCursor.Current);
		Assert.DoesNotContain(Host.Drawn, c => c.Kind == "Texture");
		wand.Value = true;
		Host.MouseMove(new Vector2(100, 700));
		Host.Frame();
		GUIControl soft = Host.Drawn.Single(c => c.Kind == "Texture");
		// The x of 84 is the mouse x 100 plus the -16 offset; width and height come from
		// m_dimensions.
		Assert.Equal(new Rect(84, 52, 32, 32), soft.Rect);
		// Push and pop act as a stack on top of the state-driven cursor, so one pop returns to
		// arrow.
		CursorController.PushHardCursor("hand");
		Assert.Equal("hand", HardwareCursor.Current);
		CursorController.PopCursor();
		Assert.Equal("arrow", HardwareCursor.Current);
		// With custom cursors off, a reset selects the system cursor name instead of arrow.
		DifficultyManager.s_customCursor = false;
		CursorController.ResetHardCursor();
		Assert.Equal("SYSTEM_HWC", HardwareCursor.Current);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J10_UnknownSoftCursorHidesItAndTheBottomEntryStays()
	{
		Kit.NewScene();
		Cursors();
		Host.Frame();
		// Pushes hard arrow and soft wand together, so the wand texture is drawn.
		CursorController.PushCursor("arrow", "wand");
		Host.Frame();
		Assert.Contains(Host.Drawn, c => c.Kind == "Texture");
		// An unknown soft-cursor name logs a message and hides the soft cursor instead of keeping
		// wand.
		CursorController.PushSoftCursor("feather");
		Host.Frame();
		Assert.Contains(Host.Logs, l => l.Contains("Did not find SoftCursor: feather"));
		Assert.DoesNotContain(Host.Drawn, c => c.Kind == "Texture");
		// Four pops outnumber the two pushes. The bottom entry must survive, leaving arrow and no
		// soft cursor.
		for (int i = 0; i < 4; i++) CursorController.PopCursor();
		Host.Frame();
		Assert.Equal("arrow", HardwareCursor.Current);
		Assert.DoesNotContain(Host.Drawn, c => c.Kind == "Texture");
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J11_BrightnessRampFollowsTheSettingAndQualityScalesEmitters()
	{
		Kit.NewScene();
		// The brightness effect writes a ramp texture into its material, and the test reads it
		// back through the private m_Material field.
		VeltaliaCameraBrightness b = Camera.main.gameObject.Add<VeltaliaCameraBrightness>("shader", Shader.Find("Hidden/Brightness"));
		Obj("Difficulty", g => g.Add<DifficultyManager>());
		GameObject fx = Obj("Sparks", g => { g.AddComponent<ParticleEmitter>(); g.particleEmitter.minEmission = 10; g.particleEmitter.maxEmission = 20; g.Add<ParticleQualityController>(); });
		Host.Frame();
		Texture2D ramp = (Texture2D)Kit.Get<Material>(b, "m_Material").GetTexture("_RampTex");
		// At the default setting the pixel at x 128 on row 0 is 0.5.
		Assert.Equal(0.5f, ramp.GetPixel(128, 0).r, 3);
		// After brightness 64 and invert, the test expects 0.5 at x 64 on row 1 of the rebuilt
		// ramp.
		GameSettings.brightness = 64;
		b.m_invert = true;
		Host.Frame();
		ramp = (Texture2D)Kit.Get<Material>(b, "m_Material").GetTexture("_RampTex");
		Assert.Equal(0.5f, ramp.GetPixel(64, 1).r, 3);
		// The quality setter rescales emitters at once, without a frame: max emission 20 times 0.5
		// gives 10.
		DifficultyManager.s_quality = 0.5f;
		Assert.Equal(10f, fx.particleEmitter.maxEmission);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J11_QualityIsClampedToZeroAndOne()
	{
		Kit.NewScene();
		Obj("Difficulty", g => g.Add<DifficultyManager>());
		GameObject fx = Obj("Sparks", g => { g.AddComponent<ParticleEmitter>(); g.particleEmitter.maxEmission = 20; g.Add<ParticleQualityController>(); });
		Host.Frame();
		// The setter clamps out-of-range writes: 1.7 reads back as 1 with emission 20, and -2
		// reads back as 0 with emission 0.
		DifficultyManager.s_quality = 1.7f;
		Assert.Equal(1f, DifficultyManager.s_quality);
		Assert.Equal(20f, fx.particleEmitter.maxEmission);
		DifficultyManager.s_quality = -2f;
		Assert.Equal(0f, DifficultyManager.s_quality);
		Assert.Equal(0f, fx.particleEmitter.maxEmission);
		Assert.Empty(Host.Errors);
	}

	/// <summary>An Animation whose default clip is name (length seconds).</summary>
	static Animation Anim(GameObject g, string name, float length)
	{
		// An existing Animation is reused so several clips can be stacked on one object. Only the
		// first clip added becomes the default clip.
		Animation a = g.GetComponent<Animation>() ?? g.AddComponent<Animation>();
		a.AddClip(new AnimationClip(name, length), name);
		if (a.clip == null) a.clip = a.GetClip(name);
		return a;
	}

	/// <summary>An action queue of one SendMessageAction: target.SendMessage(function).</summary>
	static ActionQueue Queue(string name, GameObject target, string function)
	{
		// SendMessageAction is added before ActionQueue on the same object, and the queue is
		// returned so tests can start it or hand it to other components.
		return Kit.Obj(name, null, Vector3.zero, g => { g.Add<SendMessageAction>("Target", target, "FunctionName", function); g.Add<ActionQueue>(); }).GetComponent<ActionQueue>();
	}

	/// <summary>A zoom-up (its content a child); the finish queues of the tests open it.</summary>
	static Zoomup Zoom(string name)
	{
		// The child named Content gives the zoom-up a body to show.
		return Kit.Obj(name, null, Vector3.zero, g => { g.Add<Zoomup>(); Kit.Obj("Content", g.transform); }).GetComponent<Zoomup>();
	}

	/// <summary>
	/// A hidden-object scene: two labels with strikeouts, required "Key", optional "Cup", "Cup",
	/// "Rose", a stray "Decoy" listed nowhere; its finish queue opens the zoom-up "Reward".
	/// </summary>
	static HiddenObjectScene HOScene(StateBoolArray found)
	{
		// The hidden-object scene builds its own lockout, so tests that use it need no separate
		// one.
		Obj("Lockout", g => g.Add<SkippableLockout>());
		Sprite[] strikes = new Sprite[2];
		HiddenObjectLabel[] labels = new HiddenObjectLabel[2];
		GameObject list = Kit.Obj("List", null, new Vector3(0, -350, 0), g =>
		{
			// Two labels, each with a strikeout sprite as its child, match the two chosen objects
			// the tests expect.
			for (int i = 0; i < 2; i++)
			{
				labels[i] = Kit.Obj("Label" + i, g.transform, new Vector3(200 * i, -350, 0), l => l.Add<HiddenObjectLabel>()).GetComponent<HiddenObjectLabel>();
				strikes[i] = Kit.Obj("Strike" + i, labels[i].transform, new Vector3(200 * i, -350, 0), l => l.Add<Sprite>()).GetComponent<Sprite>();
			}
			g.Add<HiddenObjectLabelList>("Labels", labels, "Strikeouts", strikes);
			// The Hide clip on the list is passed to the scene as its hiding animation.
			Anim(g, "Hide", 0.5f);
		});
		// Each findable object gets a 40 by 40 box for clicks and a 0.3 s Pickup clip.
		Func<string, float, HiddenObject> ho = (n, x) => Kit.Obj(n, null, new Vector3(x, 100, 0), g => { g.Box(40, 40); Anim(g, "Pickup", 0.3f); g.Add<HiddenObject>(); }).GetComponent<HiddenObject>();
		HiddenObject[] req = { ho("Key", -300) };
		// Two objects share the name Cup. Labels therefore carry distinct names, while found flags
		// follow the chosen objects one by one.
		HiddenObject[] opt = { ho("Cup", -150), ho("Cup", 0), ho("Rose", 150) };
		// The decoy is passed to no list, so clicking it reaches the not-findable path.
		ho("Decoy", 300);
		// Finishing the scene runs this queue, which sends Open to the Reward zoom-up.
		ActionQueue done = Queue("Done", Zoom("Reward").gameObject, "Open");
		return Obj("HOScene", g => g.Add<HiddenObjectScene>("m_normalLabelList", list.GetComponent<HiddenObjectLabelList>(),
			"m_requiredObjects", req, "m_optionalObjects", opt, "m_hidingAnimation", list.animation, "m_hoFindingSounds", new[] { new AudioClip("find", 0.2f) },
			"m_objectsFoundVar", found, "m_actionQueue", done)).GetComponent<HiddenObjectScene>();
	}

	/// <summary>
	/// Reads the private m_chosenObjects array, the objects this run of the scene actually uses.
	/// </summary>
	static HiddenObject[] Chosen(HiddenObjectScene s) { return Kit.Get<HiddenObject[]>(s, "m_chosenObjects"); }

	[Fact]
	public void J32_FindEveryObjectStrikesLabelsSavesAndFinishes()
	{
		Kit.NewScene();
		// A current profile is needed because finds are written into its state file.
		ProfileManager.CurrentProfile = ProfileManager.CreateProfile("Ann");
		StateBoolArray found = Kit.Asset<StateBoolArray>("HO Dock Found");
		HiddenObjectScene scene = null;
		Level("HO_Dock", () => scene = HOScene(found));
		Host.Frame();
		HiddenObject[] chosen = Chosen(scene);
		HiddenObjectLabelList list = scene.m_normalLabelList;
		// Two objects are chosen, and the labels carry the distinct names of the chosen objects in
		// any order.
		Assert.Equal(2, chosen.Length);
		Assert.Equal(chosen.Select(h => h.name).Distinct().OrderBy(n => n), list.Labels.Select(l => l.Name).OrderBy(n => n));
		// The found array has one flag per chosen object, indexed like m_chosenObjects.
		Assert.Equal(chosen.Length, found.Value.Length);
		// Listed objects that were not chosen lose their colliders, so clicks no longer reach
		// them.
		Assert.All(Object.FindObjectsOfType<HiddenObject>().Where(h => h.name != "Decoy" && !chosen.Contains(h)), h => Assert.Null(h.collider));
		// The scene registers itself as the hint user, and hints ask it for the object to point
		// at.
		Assert.Same(scene, HintStatus.RegisteredHintUser);
		HiddenObject key = chosen.Single(h => h.name == "Key");
		Kit.Click(key.gameObject);
		// One second covers the 0.3 s pickup. The flag at the key's chosen index and the strikeout
		// at its label index are then checked separately, since the two orders can differ.
		Host.RunFor(1f);
		int k = Array.IndexOf(chosen, key), label = Array.FindIndex(list.Labels, l => l.Name == "Key");
		Assert.True(found.Value[k]);
		Assert.True(list.Strikeouts[label].renderer.enabled);
		// The state file is updated right away, with the array saved as its bools joined by spaces
		// after the variable name.
		Assert.Contains("HO Dock Found=" + string.Join(" ", found.Value), File.ReadAllText(Path.Combine(ProfileManager.CurrentProfile.Folder, "state")));
		// A frame between clicks lets each find be handled on its own.
		foreach (HiddenObject h in chosen.Where(h => h != key)) { Kit.Click(h.gameObject); Host.Frame(); }
		// Three seconds cover the pickups, the 0.5 s Hide clip and the finish queue.
		Host.RunFor(3f);
		Assert.All(found.Value, Assert.True);
		Assert.All(chosen, h => Assert.False(h.gameObject.activeSelf));
		Assert.All(list.Labels, l => Assert.False(l.renderer.enabled));
		// The finish queue has opened Reward and the lockout count is back to zero.
		Assert.Equal("Reward", Zoomup.Current.name);
		Assert.False(SkippableLockout.Active);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J32_RestoredSceneKeepsFindsAndStrayOrRepeatedClicksDoNothing()
	{
		Kit.NewScene();
		ProfileManager.CurrentProfile = ProfileManager.CreateProfile("Ann");
		StateBoolArray found = Kit.Asset<StateBoolArray>("HO Dock Found");
		HiddenObjectScene scene = null;
		Level("HO_Dock", () => scene = HOScene(found));
		Host.Frame();
		HiddenObject key = Chosen(scene).Single(h => h.name == "Key");
		Kit.Click(key.gameObject);
		Host.Frame();
		// A second click on an already found object must not count again, so only one flag is set.
		Kit.Click(key.gameObject);
		Host.RunFor(3f);
		Assert.Equal(1, found.Value.Count(f => f));
		// Decoy is in none of the scene's lists, so clicking it only logs.
		Kit.Click(GameObject.Find("Decoy"));
		Assert.Contains(Host.Logs, l => l.Contains("Decoy is not in the list of findable objects"));
		// The flags are wiped in memory, then the profile is cleared and selected again, which
		// reloads them from its saved state and restores the single find.
		found.Value = new bool[0];
		ProfileManager.CurrentProfile = null;
		ProfileManager.CurrentProfile = ProfileManager.Profiles[0];
		Assert.Equal(1, found.Value.Count(f => f));
		// Loading the level again rebuilds the scene against the restored flags: the found key
		// starts inactive and its label starts struck out.
		Level("HO_Dock", () => scene = HOScene(found));
		Host.Frame();
		HiddenObject[] chosen = Chosen(scene);
		Assert.False(chosen.Single(h => h.name == "Key").gameObject.activeSelf);
		HiddenObjectLabelList list = scene.m_normalLabelList;
		Assert.True(list.Strikeouts[Array.FindIndex(list.Labels, l => l.Name == "Key")].renderer.enabled);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J32_ReduxDropsEveryObjectOfTheFirstNames()
	{
		Kit.NewScene();
		ProfileManager.CurrentProfile = ProfileManager.CreateProfile("Ann");
		// The seed variable is set before the level loads, which makes the choice of names
		// repeatable.
		Kit.Asset<StateInt>(StateManager.kSeedVarName, "m_value", 1); // "Cup" first: both cups go
		HiddenObjectScene scene = null;
		// m_isRedux is set inside the build callback, before the scene's first frame, so the
		// choice is made in redux mode.
		Level("HO_Dock", () => { scene = HOScene(Kit.Asset<StateBoolArray>("HO Dock Found")); scene.m_isRedux = true; });
		Host.Frame();
		HiddenObject[] chosen = Chosen(scene);
		// The dropped objects no longer count as scene objects. Every remaining non-decoy object
		// is chosen, leaving two distinct names.
		Assert.Equal(2, chosen.Select(h => h.name).Distinct().Count());
		Assert.All(Object.FindObjectsOfType<HiddenObject>().Where(h => h.name != "Decoy"), h => Assert.Contains(h, chosen));
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// The in-game HUD that hints need: difficulty (hint refill 10 s, skip 20 s, glints every 5 s),
	/// lockout, hint meter, hint button, sparkle spawner (its prefab kept under an inactive parent,
	/// as an asset), instruction line, hint finder with the world map, subtitles and the challenge
	/// graph.
	/// </summary>
	static GameObject Hud()
	{
		// Hint refill defaults to 10 s, the minigame skip to 20 s and the glint delay to 5 s. The
		// hint, skip and glint tests derive their timings from these defaults.
		Obj("Difficulty", g => g.Add<DifficultyManager>("m_hintMin", 1f, "m_hintMax", 100f, "m_hintDefault", 10f,
			"m_minigameMin", 1f, "m_minigameMax", 100f, "m_minigameDefault", 20f, "m_glintMin", 2f, "m_glintMax", 30f, "m_glintDefault", 5f));
		// The challenge graph comes from Resources; hint targets and instruction text are drawn
		// from it.
		Obj("StaticInit", g => g.Add<StaticInit>("m_challengeGraph", Resources.Load("challengegraph")));
		Obj("Lockout", g => g.Add<SkippableLockout>());
		Obj("HintStatus", g => g.Add<HintStatus>("m_unreadySFX", new AudioClip("unready", 0.3f), "m_readySFX", new AudioClip("ready", 0.3f)));
		GameObject prefabs = new GameObject("Prefabs");
		// FindGameObjectsWithTag skips inactive objects, so the inactive parent keeps this prefab
		// out of what Sparkles counts.
		prefabs.SetActive(false);
		GameObject sparkle = Kit.Obj("Sparkle", prefabs.transform, Vector3.zero, g => { g.tag = "HintParticle"; g.Add<HintParticleController>(); });
		Obj("HintHandler", g => g.Add<HintHandler>("m_hintPrefab", sparkle));
		Obj("HintFinder", g => g.Add<HintFinder>());
		Obj("Instruction", g => { g.AddComponent<MeshRenderer>(); g.Add<HintInstruction>("TextSprite", Kit.Obj("Text", g.transform, Vector3.zero, t => t.Add<PixelCorrectSpriteText>()).GetComponent<PixelCorrectSpriteText>()); });
		Obj("Subtitles", g => { g.Add<Subtitles>("m_characters", new SubtitleCharacter[0], "m_subtitleTransitionTime", 0.2f); g.Add<HintOverlay>(); });
		// The button is returned so tests can click it and read its refill bar.
		return Kit.Obj("HintButton", null, new Vector3(450, -330, 0), g =>
		{
			g.Box(80, 80);
			g.Add<HintButton>("m_label", Kit.Obj("Label", g.transform, Vector3.zero, l => l.Add<SpriteText>()).GetComponent<SpriteText>(),
				"m_hintText", Kit.Asset<TaggedText>("hint", "text", "Hint"), "m_skipText", Kit.Asset<TaggedText>("skip", "text", "Skip"),
				"m_skipChargingText", Kit.Asset<TaggedText>("charging", "text", "Charging"), "RefillBar", Kit.Obj("Bar", g.transform, Vector3.zero, b => b.Add<Sprite>()).GetComponent<Sprite>());
		});
	}

	/// <summary>
	/// Hints look markers up by this tag and by name, as the asserted sparkle positions show.
	/// </summary>
	static GameObject Marker(string name, float x, float y) { return Kit.Obj(name, null, new Vector3(x, y, 0), g => g.tag = "HintPositions"); }

	/// <summary>
	/// Positions of the live sparkles tagged HintParticle.
	/// </summary>
	static Vector3[] Sparkles() { return GameObject.FindGameObjectsWithTag("HintParticle").Select(g => g.transform.position).ToArray(); }

	/// <summary>
	/// True if any AudioSource has a clip of that name; the tests use it to detect the unready
	/// buzz.
	/// </summary>
	static bool Played(string clip) { return Object.FindObjectsOfType<AudioSource>().Any(a => a.clip != null && a.clip.name == clip); }

	[Fact]
	public void J33_FullMeterPointsAtTheChallengeThenAlongTheMapPath()
	{
		Kit.NewScene();
		StateBool rope = Kit.Asset<StateBool>("Dock Rope Found");
		GameObject button = null;
		Zoomup whale = null;
		Level("Scene08_Dock", () => { button = Hud(); Obj("Node", g => g.Add<Node>()); Marker("Rope", 120, -40); Marker("hint-Scene09_Shack", -300, 10); Marker("hint-EndGame", 60, 80); whale = Zoom("Scene10_Whale"); whale.m_isWorldNode = true; });
		// Five of the ten refill seconds give about half a meter.
		Host.RunFor(5f);
		Assert.InRange(HintStatus.Fullness, 0.4f, 0.6f);
		// At 10.5 s the meter is full, and the refill bar's right border reads 0.
		Host.RunFor(5.5f);
		Assert.Equal(1f, HintStatus.Fullness);
		Assert.Equal(0f, button.GetComponent<HintButton>().RefillBar.m_rightBorder);
		// With a full meter, the hint points at the rope marker (marker x and y, z -950) and
		// nearly empties the meter.
		Kit.Click(button);
		Assert.Equal(new[] { new Vector3(120, -40, -950) }, Sparkles());
		Assert.True(HintStatus.Fullness < 0.1f);
		Host.RunFor(1f);
		// A second later the instruction line shows the current challenge's text.
		Assert.NotNull(Host.Find("A coil of rope lies among the crates."));
		// Finding the rope moves the current challenge elsewhere. Once the meter refills, the next
		// hint points at the shack travel marker.
		rope.Value = true;
		Host.RunFor(10f);
		Kit.Click(button);
		Assert.Contains(new Vector3(-300, 10, -950), Sparkles());
		// After this travel hint the meter is back to full within 1.2 s.
		Host.RunFor(1.2f);
		Assert.Equal(1f, HintStatus.Fullness);
		// Inside a world-node zoom-up the hint uses the EndGame marker at depth -2700 instead of
		// -950.
		whale.Open();
		Kit.Click(button);
		Assert.Contains(new Vector3(60, 80, -2700), Sparkles());
		Host.RunFor(1.2f);
		Assert.Equal(1f, HintStatus.Fullness);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J52_GiveDagHintActionPointsAgainAtTheCurrentChallenge()
	{
		Kit.NewScene();
		ActionQueue queue = null;
		GameObject button = null;
		Level("Scene08_Dock", () => { button = Hud(); Obj("Node", g => g.Add<Node>()); Marker("Rope", 120, -40); queue = Obj("Dag", g => { g.Add<GiveDagHintAction>(); g.Add<ActionQueue>(); }).GetComponent<ActionQueue>(); });
		// Before any hint is used the action has no current challenge: it logs that the challenge
		// node is null and spawns nothing.
		Host.Frame();
		queue.StartActionQueue();
		Host.Frame();
		Assert.Empty(Sparkles());
		Assert.Contains("Error: Asked for challenge node but got null.", Host.Logs);
		// The meter fills and one button hint is used and its sparkle killed. The action then
		// points at the rope marker again.
		Host.RunFor(10.5f);
		Kit.Click(button);
		HintHandler.KillHint();
		Host.Frame();
		queue.StartActionQueue();
		Host.Frame();
		Assert.Equal(new[] { new Vector3(120, -40, -950) }, Sparkles());
		// Both the button press and the action write a use-hint log line for this scene.
		Assert.Equal(2, Host.Logs.Count(l => l.Contains("HogAnalytics.useHint(\"Scene08_Dock\"")));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J33_EarlyPressOnlyBuzzesAndAHiddenObjectSceneSparklesItsNextObject()
	{
		Kit.NewScene();
		ProfileManager.CurrentProfile = ProfileManager.CreateProfile("Ann");
		StateBoolArray found = Kit.Asset<StateBoolArray>("HO Dock Found");
		GameObject button = null;
		HiddenObjectScene scene = null;
		Level("HO_Dock", () => { button = Hud(); scene = HOScene(found); });
		// After 3 s the meter is near 0.3. Pressing buzzes with the unready sound, spawns nothing
		// and leaves the fill between 0.2 and 0.6.
		Host.RunFor(3f);
		Kit.Click(button);
		Assert.True(Played("unready"));
		Assert.Empty(Sparkles());
		Assert.InRange(HintStatus.Fullness, 0.2f, 0.6f);
		// At 11 s the meter is full. In a hidden-object scene the hint targets the first chosen
		// object at its x and y, depth -950.
		Host.RunFor(8f);
		Kit.Click(button);
		HiddenObject next = Kit.Get<HiddenObject[]>(scene, "m_chosenObjects")[0];
		Assert.Equal(new[] { new Vector3(next.transform.position.x, next.transform.position.y, -950) }, Sparkles());
		Assert.True(HintStatus.Fullness < 0.1f);
		Assert.Empty(Host.Errors);
	}

	/// <summary>The crest minigame in its zoom-up "CrestZoom", one MetaState state.</summary>
	static CrestController Crest(StateInt count, StateBool done)
	{
		// MinigameInfo names the zoom-up that hosts the minigame; CompleteInt and CompletedBool
		// receive its progress and its completion.
		Zoomup zoom = Zoom("CrestZoom");
		return Kit.Obj("Crest", zoom.transform, Vector3.zero, g =>
		{
			g.Add<MetaState>("m_states", new[] { new MetaState.StateInfo() });
			g.Add<CrestController>("m_stateInfo", new[] { new MinigameInfo { ZoomupName = "CrestZoom" } }, "CompleteInt", count, "CompletedBool", done, "Instructions", Kit.Asset<TaggedText>("crest", "text", "Turn the crest."));
		}).GetComponent<CrestController>();
	}

	[Fact]
	public void J34_FullSkipMeterSolvesTheMinigameEarlyPressDoesNot()
	{
		Kit.NewScene();
		StateInt count = Kit.Asset<StateInt>("Crest Count");
		StateBool done = Kit.Asset<StateBool>("Crest Done");
		GameObject button = null;
		Level("Scene08_Dock", () => { button = Hud(); Crest(count, done); });
		// The hint meter is full before the minigame opens.
		Host.RunFor(10.5f);
		Assert.Equal(1f, HintStatus.Fullness);
		// Two frames let the zoom-up open and the minigame register as hint user. The meter then
		// shows the skip charge, starting near empty.
		GameObject.Find("CrestZoom").GetComponent<Zoomup>().Open();
		Host.Frames(2);
		Assert.IsType<CrestController>(HintStatus.RegisteredHintUser);
		Assert.True(HintInstruction.GetActive());
		Assert.True(HintStatus.Fullness < 0.1f);
		// At 5 of the 20 skip seconds the press only buzzes and the crest count stays 0.
		Host.RunFor(5f);
		Kit.Click(button);
		Assert.True(Played("unready"));
		Assert.Equal(0, count.Value);
		// Sixteen more seconds make 21 s, past the 20 s skip time.
		Host.RunFor(16f);
		Assert.Equal(1f, HintStatus.Fullness);
		Kit.Click(button);
		Assert.InRange(HintStatus.Fullness, 0.89f, 0.91f); // skip bar used up, the stashed hint fill is back
		// The skip runs with the lockout held.
		Assert.True(SkippableLockout.Active);
		// 22 s let the skip finish the crest: count 13, done set, zoom-up closed, lockout
		// released, hint user cleared and meter full.
		Host.RunFor(22f);
		Assert.Equal(13, count.Value);
		Assert.True(done.Value);
		Assert.Null(Zoomup.Current);
		Assert.False(SkippableLockout.Active);
		Assert.Null(HintStatus.RegisteredHintUser);
		Assert.Equal(1f, HintStatus.Fullness);
		Assert.Empty(Host.Errors);
	}

	/// <summary>The dialog box (speaking blocks glints).</summary>
	static void Dialog()
	{
		// The dialog gets a text sprite with a Sprite/Text material, a Blur child and a child
		// camera for BlurCam.
		Obj("Dialog", g => g.Add<CharacterDialog>("TextSprite", Kit.Obj("Text", g.transform, Vector3.zero, t => { t.Add<SpriteText>(); t.renderer.material = new Material(Shader.Find("Sprite/Text")); }).GetComponent<SpriteText>(),
			"Blur", Kit.Obj("Blur", g.transform), "BlurCam", Kit.Obj("BlurCam", g.transform, Vector3.zero, c => c.AddComponent<Camera>()).GetComponent<Camera>()));
	}

	/// <summary>A glint at (100, 50) floating 20 up, enabled in state 0, off once chestOpen is set.</summary>
	static GameObject GlintScene(StateBool chestOpen)
	{
		// Hud supplies the 5 s glint delay through its DifficultyManager.
		Hud();
		Dialog();
		Obj("Glints", g => g.Add<GlintController>());
		GameObject glint = null;
		Obj("Meta", g =>
		{
			// Glint info is per MetaState state: enabled in state 0, disabled in state 1, which
			// applies once chestOpen is true.
			g.Add<MetaState>("m_states", new[] { new MetaState.StateInfo { id = 0 }, new MetaState.StateInfo { id = 1, checks = new[] { new StateVariableChecker(chestOpen) } } });
			glint = Kit.Obj("Glint", g.transform, new Vector3(100, 50, 0), s =>
			{
				s.Add<Sprite>();
				// Two frames at 0.2 s each. Every play restarts this animation, which increments
				// m_playID.
				s.Add<SpriteAnimation>("m_sequence", Kit.Asset<SpriteSequence>("sparkle", "sprites", new[] { Kit.Asset<SpriteUV>("a"), Kit.Asset<SpriteUV>("b") }), "m_secondsPerFrame", 0.2f);
				s.Add<Glint>("m_glintInfo", new[] { new GlintInfo { msiID = 0 }, new GlintInfo { msiID = 1, enabled = false } }, "m_endOffset", new Vector3(0, 20, 0));
			});
		});
		return glint;
	}

	/// <summary>Glints played in the next seconds (each play restarts the sprite animation).</summary>
	static int Glints(GameObject glint, float seconds)
	{
		SpriteAnimation a = glint.GetComponent<SpriteAnimation>();
		// Counts plays as the change in the private m_playID across the run.
		int before = Kit.Get<int>(a, "m_playID");
		Host.RunFor(seconds);
		return Kit.Get<int>(a, "m_playID") - before;
	}

	[Fact]
	public void J35_IdleGlintPlaysEveryDelayAndFloats()
	{
		Kit.NewScene();
		GameObject glint = GlintScene(Kit.Asset<StateBool>("Chest Open"));
		// With a 5 s delay, eleven seconds give three plays.
		Assert.Equal(3, Glints(glint, 11f));
		// The glint floats from y 50 toward its end offset of 20 above, so here y lies between 65
		// and 70.
		Assert.InRange(glint.transform.position.y, 65f, 70f);
		// ShowAllGlints restarts every listed glint and returns this one to its start y of 50.
		GlintController.ShowAllGlints();
		Assert.Equal(50f, glint.transform.position.y, 2);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J35_NoGlintsAtMaximumDelayInAZoomupOrWhenDisabled()
	{
		Kit.NewScene();
		StateBool chest = Kit.Asset<StateBool>("Chest Open");
		GameObject glint = GlintScene(chest);
		Zoomup zoom = Zoom("Zoom");
		// At the maximum delay of 30, idle glints stop entirely: no play in 40 s.
		DifficultyManager.s_glintDelay = 30f;
		Assert.Equal(0, Glints(glint, 40f));
		DifficultyManager.s_glintDelay = 5f;
		// An open zoom-up suppresses idle glints.
		zoom.Open();
		Assert.Equal(0, Glints(glint, 12f));
		zoom.Close();
		// With the chest flag set, state 1 disables the glint, so even ShowAllGlints plays
		// nothing.
		chest.Value = true;
		GlintController.ShowAllGlints();
		Assert.Equal(0, Glints(glint, 12f));
		chest.Value = false;
		// Clearing the flag brings back state 0. Twelve seconds give 2 or 3 plays, depending on
		// where the timer stands.
		Assert.InRange(Glints(glint, 12f), 2, 3);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J35_GlintEnabledInTwoStatesIsListedOnce()
	{
		Kit.NewScene();
		StateBool chest = Kit.Asset<StateBool>("Chest Open");
		GameObject glint = GlintScene(chest);
		// Enabling state 1 as well makes the glint qualify in both states. After the state change
		// it must be listed once, so ShowAllGlints plays it exactly once.
		glint.GetComponent<Glint>().m_glintInfo[1].enabled = true;
		Host.Frame();
		chest.Value = true;
		Host.Frame();
		SpriteAnimation a = glint.GetComponent<SpriteAnimation>();
		int before = Kit.Get<int>(a, "m_playID");
		GlintController.ShowAllGlints();
		Assert.Equal(before + 1, Kit.Get<int>(a, "m_playID"));
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// The journal: root (fade clips) > book with two pages (letter, map; prefabs kept under an
	/// inactive parent), page buttons, page number, close button; the HUD's book button.
	/// </summary>
	static Book Journal(StateBool letter, StateBool map)
	{
		// Page prefabs sit under an inactive parent so they stay templates; the book shows
		// instantiated copies named with (Clone).
		GameObject prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		Func<string, GameObject> page = n => Kit.Obj(n, prefabs.transform);
		// m_prevPage true turns back and false turns forward; each button has a 40 by 40 box.
		Func<string, bool, float, BookPageButton> turn = (n, prev, x) => Kit.Obj(n, null, new Vector3(x, 0, -10), g => { g.Box(40, 40); g.Add<Sprite>(); g.Add<BookPageButton>("m_prevPage", prev, "m_spriteUV", Kit.Asset<SpriteUV>(n)); }).GetComponent<BookPageButton>();
		Book book = null;
		Obj("BookRoot", root =>
		{
			// Fade clips on the root for opening and closing. The 0.3 s fade out ends within the
			// 0.5 s the tests wait.
			Anim(root, "Fade In", 0.3f);
			Anim(root, "Fade Out", 0.3f);
			book = Kit.Obj("Book", root.transform, Vector3.zero, g =>
			{
				BookPageButton left = turn("Left", true, -300), right = turn("Right", false, 300);
				left.transform.parent = right.transform.parent = g.transform;
				Kit.Obj("Close", g.transform, new Vector3(350, 250, -10), c => { c.Box(40, 40); c.Add<CloseBookButton>(); });
				// Each page counts once its flag is true; the map page carries tiebreak order 1.
				g.Add<Book>("m_pageTurnSound", new[] { new AudioClip("turn", 0.2f) }, "m_journalItems", Kit.Obj("Items", g.transform), "m_pageLeftButton", left, "m_pageRightButton", right,
					"m_pageNumber", Kit.Obj("Number", g.transform, Vector3.zero, n => n.Add<PixelCorrectSpriteText>()).GetComponent<PixelCorrectSpriteText>(),
					"m_journalPageData", new[] { new JournalPageData { m_name = "Letter", m_prefab = page("LetterPage"), m_var = letter }, new JournalPageData { m_name = "Map", m_prefab = page("MapPage"), m_var = map, m_tiebreakOrder = 1 } });
			}).GetComponent<Book>();
		});
		// The HUD button that opens the journal.
		Kit.Obj("BookButton", null, new Vector3(-450, -330, 0), g => { g.Box(60, 60); Anim(g, "Glow", 0.2f); g.Add<Button3D>(); g.Add<BookButton>(); });
		return book;
	}

	/// <summary>
	/// Name of the first child under the journal items, or null when no page is shown.
	/// </summary>
	static string Shown(Book book) { Transform items = book.m_journalItems.transform; return items.childCount == 0 ? null : items.GetChild(0).name; }

	[Fact]
	public void J36_JournalOpensOnTheNewestPagePagesAndRemembersRecency()
	{
		Kit.NewScene();
		UserProfile ann = ProfileManager.CurrentProfile = ProfileManager.CreateProfile("Ann");
		StateBool letter = Kit.Asset<StateBool>("Letter Found"), map = Kit.Asset<StateBool>("Map Found");
		Book book = Journal(letter, map);
		Host.Frame();
		// While closed, the book object is inactive.
		Assert.False(book.gameObject.activeInHierarchy);
		letter.Value = true;
		// Only the letter flag is set, so opening shows it as page 1.
		Kit.Click(GameObject.Find("BookButton"));
		Assert.True(Book.Open);
		Assert.Equal("LetterPage(Clone)", Shown(book));
		Assert.Equal("1", book.m_pageNumber.Text);
		// The map flag is set while the book is open, and the map becomes the page shown on the
		// next opening.
		map.Value = true;
		Kit.Click(GameObject.Find("Close"));
		Host.RunFor(0.5f);
		Assert.False(Book.Open);
		Assert.False(book.gameObject.activeInHierarchy);
		Kit.Click(GameObject.Find("BookButton"));
		Host.Frame();
		Assert.Equal("MapPage(Clone)", Shown(book));
		Assert.Equal("2", book.m_pageNumber.Text);
		// Turning left from the map page returns to the letter page.
		Kit.Click(GameObject.Find("Left"));
		Host.Frame();
		Assert.Equal("LetterPage(Clone)", Shown(book));
		// Saving writes the journal file of page indices, here 0 then 1.
		ann.Save();
		Assert.Equal(new[] { "0", "1" }, File.ReadAllLines(Path.Combine(ann.Folder, "journal")));
		// The file is replaced with 1 then 0 and the profile is selected again, which reloads it.
		// The book then opens on the letter page.
		File.WriteAllLines(Path.Combine(ann.Folder, "journal"), new[] { "1", "0" });
		ProfileManager.CurrentProfile = null;
		ProfileManager.CurrentProfile = ann;
		Assert.False(book.gameObject.activeInHierarchy);
		Kit.Click(GameObject.Find("BookButton"));
		Host.Frame();
		Assert.Equal("LetterPage(Clone)", Shown(book));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J36_PagingPastTheEndsShowsNothingAndEndButtonsAreHidden()
	{
		Kit.NewScene();
		ProfileManager.CurrentProfile = ProfileManager.CreateProfile("Ann");
		StateBool letter = Kit.Asset<StateBool>("Letter Found");
		Book book = Journal(letter, Kit.Asset<StateBool>("Map Found"));
		Host.Frame();
		letter.Value = true;
		Kit.Click(GameObject.Find("BookButton"));
		Host.Frame();
		// Layer 2 is Unity's Ignore Raycast layer. With a single page, both turn buttons are out
		// of reach.
		Assert.Equal(2, GameObject.Find("Left").layer);
		Assert.Equal(2, GameObject.Find("Right").layer);
		// A click on the hidden Right button changes nothing.
		Kit.Click(GameObject.Find("Right"));
		Assert.Equal("LetterPage(Clone)", Shown(book));
		// Calling NextPage directly goes past the last page: no page, an empty number, and Left
		// back on layer 0 so the player can return.
		Book.NextPage();
		Host.Frame();
		Assert.Null(Shown(book));
		Assert.Equal("", book.m_pageNumber.Text);
		Assert.Equal(0, GameObject.Find("Left").layer);
		Kit.Click(GameObject.Find("Left"));
		Host.Frame();
		Assert.Equal("LetterPage(Clone)", Shown(book));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J36_PageWithoutAFlagIsNeverShown()
	{
		Kit.NewScene();
		ProfileManager.CurrentProfile = ProfileManager.CreateProfile("Ann");
		StateBool letter = Kit.Asset<StateBool>("Letter Found");
		// The map page has a null flag and never counts: one page, number 1, both turn buttons
		// hidden.
		Book book = Journal(letter, null);
		Host.Frame();
		letter.Value = true;
		Kit.Click(GameObject.Find("BookButton"));
		Host.Frame();
		Assert.Equal("LetterPage(Clone)", Shown(book));
		Assert.Equal("1", book.m_pageNumber.Text);
		Assert.Equal(2, GameObject.Find("Left").layer);
		Assert.Equal(2, GameObject.Find("Right").layer);
		Assert.Empty(Host.Errors);
	}

	static InventoryItem Item(string name, StateBool enabler)
	{
		// GetItemAction checks the flag it sets against this enabler list.
		return Kit.Asset<InventoryItem>(name, "m_name", name, "m_icon", Kit.Asset<SpriteUV>(name + " icon"), "m_enablers", new[] { enabler });
	}

	static PixelCorrectSpriteText Text(string name, Transform parent)
	{
		return Kit.Obj(name, parent, Vector3.zero, t => t.Add<PixelCorrectSpriteText>()).GetComponent<PixelCorrectSpriteText>();
	}

	/// <summary>The inventory bar (one slot per item, at y -340) and the item presentation popup.</summary>
	static InventoryDisplayItem[] Inventory(params InventoryItem[] items)
	{
		// One slot per item, 60 apart starting at x -100, each with a 50 by 50 box.
		InventoryDisplayItem[] slots = new InventoryDisplayItem[items.Length];
		Kit.Obj("Inventory", null, new Vector3(0, -340, 0), g =>
		{
			for (int i = 0; i < items.Length; i++)
				slots[i] = Kit.Obj("Slot" + i, g.transform, new Vector3(-100 + 60 * i, -340, 0), s => { s.Box(50, 50); s.Add<InventoryDisplayItem>(); }).GetComponent<InventoryDisplayItem>();
			g.Add<InventoryDisplay>("m_items", items, "m_slots", slots);
		});
		Kit.Obj("Presentation", null, new Vector3(0, 0, -50), g =>
		{
			// The presentation holds a blackout, a window with intro, swap and outro clips, the
			// item sprite and two text lines.
			GameObject blackout = Kit.Obj("Blackout", g.transform, Vector3.zero, b => b.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Unlit")));
			GameObject window = Kit.Obj("Window", g.transform, Vector3.zero, w => { w.Add<Sprite>(); Anim(w, "ItemPresentation-Intro", 0.3f); Anim(w, "ItemPresentation-Swap", 0.3f); Anim(w, "ItemPresentation-Outro", 0.3f); });
			GameObject item = Kit.Obj("Item", window.transform, Vector3.zero, i => { i.Add<Sprite>(); i.Add<SpriteAnimation>(); });
			g.Add<ItemPresentation>("m_blackout", blackout, "m_window", window, "m_activeItem", item.GetComponent<Sprite>(), "m_itemName", Text("Name", window.transform),
				"m_altText", Text("Alt", window.transform), "m_defaultAltText", Kit.Asset<TaggedText>("alt", "text", "Tap to continue"));
		});
		return slots;
	}

	static SpriteUV SlotIcon(InventoryDisplayItem slot) { return slot.GetComponent<Sprite>().GetSpriteUV(); }

	/// <summary>A queue that gives item (with its state flag) from the scene sprite "Oar".</summary>
	static ActionQueue GiveQueue(InventoryItem item, StateBool flag)
	{
		// The scene sprite the item is presented from.
		Sprite oar = Kit.Obj("Oar", null, new Vector3(200, 100, 0), g => g.Add<Sprite>()).GetComponent<Sprite>();
		return Obj("Give", g => { g.Add<GetItemAction>("m_sprite", oar, "m_item", item, "m_stateVar", flag); g.Add<ActionQueue>(); }).GetComponent<ActionQueue>();
	}

	[Fact]
	public void J37_ReceivedItemIsPresentedUntilTappedThenGoesToTheInventory()
	{
		Kit.NewScene();
		StateBool taken = Kit.Asset<StateBool>("Shack Oar Taken");
		InventoryItem oar = Item("Oar", taken);
		InventoryDisplayItem[] slots = Inventory(oar);
		ActionQueue give = GiveQueue(oar, taken);
		Host.Frame();
		// Starting the queue sets the flag and opens the presentation. The slot stays empty while
		// it runs.
		give.StartActionQueue();
		Host.RunFor(2f);
		Assert.True(taken.Value);
		Assert.True(ItemPresentation.IsRunning());
		Assert.True(GameObject.Find("Window").activeSelf);
		Assert.Equal("Oar", GameObject.Find("Name").GetComponent<SpriteText>().Text);
		Assert.Null(SlotIcon(slots[0]));
		// A click anywhere ends the presentation. After the outro the window is gone, the slot
		// shows the icon and no input interloper remains.
		Host.Click(new Vector2(700, 500));
		Host.RunFor(1f);
		Assert.False(ItemPresentation.IsRunning());
		Assert.Null(GameObject.Find("Window"));
		Assert.Same(oar.m_icon, SlotIcon(slots[0]));
		Assert.Null(HybridInput.CurrentInterloper);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J37_FlagThatDoesNotEnableTheItemIsReported()
	{
		Kit.NewScene();
		InventoryItem oar = Item("Oar", Kit.Asset<StateBool>("Shack Oar Taken"));
		Inventory(oar);
		// The flag is not in the oar's enablers, so the mismatch is logged once when the queue is
		// checked at start and again when it runs.
		ActionQueue give = GiveQueue(oar, Kit.Asset<StateBool>("Dock Rope Found"));
		Host.Frame();
		Assert.Contains(Host.Logs, l => l.StartsWith("Error: Action queue Give: Dock Rope Found is not an enabler for Oar"));
		give.StartActionQueue();
		Host.Frame();
		Assert.Contains(Host.Logs, l => l.StartsWith("Error: Variable Dock Rope Found is not an enabler for Oar"));
		Assert.Empty(Host.Errors);
	}

	/// <summary>An item parade of the oar, leaving for "Scene09_Shack" and setting done.</summary>
	static void Parade(InventoryItem oar, StateBool taken, StateBool done)
	{
		// The parade presents the oar, sets done and enters Scene09_Shack 1 s later.
		Obj("Parade", g => g.Add<ItemParade>("m_items", new[] { new ItemParadePair { item = oar, m_stateVariable = taken } },
			"m_setToTrueWhenDone", new[] { done }, "m_exitNode", "Scene09_Shack", "m_exitNodeDelay", 1f, "m_children", new GameObject[0]));
	}

	[Fact]
	public void J38_ParadePresentsItsItemsThenSetsFlagsAndLeaves()
	{
		Kit.NewScene();
		StateBool taken = Kit.Asset<StateBool>("Shack Oar Taken"), done = Kit.Asset<StateBool>("Whale Freed");
		InventoryDisplayItem[] slots = null;
		// The exit target must be registered as a loadable scene before the parade leaves for it.
		Host.RegisterScene("Scene09_Shack", () => { });
		Level("Scene10_Whale", () => { InventoryItem oar = Item("Oar", taken); slots = Inventory(oar); Parade(oar, taken, done); });
		// The parade starts on its own once the level runs.
		Host.RunFor(1f);
		Assert.True(ItemPresentation.IsRunning());
		Host.Click(new Vector2(700, 500));
		Host.RunFor(0.5f);
		Assert.True(taken.Value);
		Assert.NotNull(SlotIcon(slots[0]));
		// After the 1 s exit delay, done is set and the exit scene is loaded.
		Host.RunFor(1f);
		Assert.True(done.Value);
		Assert.Equal("Scene09_Shack", Application.loadedLevelName);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J38_NoParadeToStartAndNoneOfItsOwnInAHiddenObjectScene()
	{
		Kit.NewScene();
		// With no parade in the scene, starting one only logs an error.
		ItemParade.StartItemParade();
		Assert.Contains(Host.Logs, l => l == "Error: Asked for Item Parade when there is none.");
		StateBool taken = Kit.Asset<StateBool>("Shack Oar Taken"), done = Kit.Asset<StateBool>("Whale Freed");
		ProfileManager.CurrentProfile = ProfileManager.CreateProfile("Ann");
		// Inside a hidden-object scene the parade stays idle: no presentation, and the flag is
		// still unset after 3 s.
		Level("HO_Dock", () => { InventoryItem oar = Item("Oar", taken); Inventory(oar); Parade(oar, taken, done); HOScene(Kit.Asset<StateBoolArray>("HO Dock Found")); });
		Host.RunFor(3f);
		Assert.False(ItemPresentation.IsRunning());
		Assert.False(taken.Value);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J38_ParadePairWithoutAnItemPresentsAJournalPage()
	{
		Kit.NewScene();
		StateBool letter = Kit.Asset<StateBool>("Letter Found"), done = Kit.Asset<StateBool>("Whale Freed");
		Host.RegisterScene("Scene09_Shack", () => { });
		Level("Scene10_Whale", () =>
		{
			Inventory();
			Kit.Obj("BookButton", null, new Vector3(-450, -330, 0), g => { Anim(g, "Glow", 0.2f); g.Add<BookButton>("m_attractRate", 400f); });
			// With no item in the pair, tapping sets the flag and a Journal Pickup Actor object
			// appears.
			Obj("Parade", g => g.Add<ItemParade>("m_items", new[] { new ItemParadePair { m_stateVariable = letter } }, "m_setToTrueWhenDone", new[] { done },
				"m_exitNode", "Scene09_Shack", "m_exitNodeDelay", 1f, "m_children", new GameObject[0]));
		});
		Host.RunFor(1f);
		Assert.True(ItemPresentation.IsRunning());
		Host.Click(new Vector2(700, 500));
		Host.RunFor(0.5f);
		Assert.True(letter.Value);
		Assert.NotNull(GameObject.Find("Journal Pickup Actor"));
		// The extra 1.5 s cover the 1 s exit delay.
		Host.RunFor(1.5f);
		Assert.True(done.Value);
		Assert.Equal("Scene09_Shack", Application.loadedLevelName);
		Assert.Empty(Host.Errors);
	}

	/// <summary>A jigsaw with one piece missing that wants the oar, its item catcher over the board.</summary>
	static JigsawPiece Jigsaw(InventoryItem oar)
	{
		JigsawPiece missing = null;
		Obj("Jigsaw", g =>
		{
			// Piece1 wants the oar; Piece0 wants no item.
			JigsawPiece[] pieces = { Kit.Obj("Piece0", g.transform, new Vector3(-50, 0, 0), p => p.Add<JigsawPiece>()).GetComponent<JigsawPiece>(),
				missing = Kit.Obj("Piece1", g.transform, new Vector3(50, 0, 0), p => p.Add<JigsawPiece>("m_item", oar)).GetComponent<JigsawPiece>() };
			// The catcher's 400 by 300 box lies behind the pieces at z 10, and the clicks below
			// land on it.
			GameObject catcher = Kit.Obj("Catcher", g.transform, new Vector3(0, 0, 10), c => { c.Box(400, 300); c.Add<ItemCatcher>(); });
			GameObject dragger = Kit.Obj("Dragger", g.transform, Vector3.zero, d => d.Add<JigsawPieceDragger>());
			// The jigsaw keeps its state in a StateString.
			g.Add<JigsawPuzzle>("m_pieces", pieces, "m_dragger", dragger.GetComponent<JigsawPieceDragger>(), "m_catcher", catcher.GetComponent<ItemCatcher>(), "m_state", Kit.Asset<StateString>("Jigsaw State"));
		});
		return missing;
	}

	[Fact]
	public void J39_SelectedItemUsedOnTheCatcherIsTaken()
	{
		Kit.NewScene();
		StateBool taken = Kit.Asset<StateBool>("Shack Oar Taken");
		// The flag is set beforehand so the inventory holds the oar from the start.
		taken.Value = true;
		InventoryItem oar = Item("Oar", taken);
		InventoryDisplayItem[] slots = Inventory(oar);
		JigsawPiece piece = Jigsaw(oar);
		Host.Frame();
		Assert.False(piece.Placed);
		// Clicking the slot selects its item.
		Kit.Click(slots[0].gameObject);
		Assert.Same(oar, InventoryDisplay.CurrentlySelectedItem);
		// Clicking the catcher uses the selected oar: the piece is placed, the selection cleared
		// and the catcher moved to Ignore Raycast.
		Host.Click(new Vector2(412, 300));
		Host.RunFor(1f);
		Assert.True(piece.Placed);
		Assert.Null(InventoryDisplay.CurrentlySelectedItem);
		Assert.Equal(Layers.IgnoreRaycast, GameObject.Find("Catcher").layer);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J39_WrongItemIsRefusedAndFliesBack()
	{
		Kit.NewScene();
		StateBool rope = Kit.Asset<StateBool>("Dock Rope Found");
		rope.Value = true;
		InventoryItem ropeItem = Item("Rope", rope);
		InventoryDisplayItem[] slots = Inventory(ropeItem);
		JigsawPiece piece = Jigsaw(Item("Oar", Kit.Asset<StateBool>("Shack Oar Taken")));
		Host.Frame();
		// The catcher starts on Ignore Raycast.
		Assert.Equal(Layers.IgnoreRaycast, GameObject.Find("Catcher").layer);
		Kit.Click(slots[0].gameObject);
		// While selected, the item leaves its slot, so the icon is null until it flies back.
		Assert.Null(SlotIcon(slots[0]));
		Host.Click(new Vector2(412, 300));
		Host.RunFor(1f);
		Assert.False(piece.Placed);
		// The refused item is not marked as used, and its icon returns to the slot.
		Assert.False(InventoryDisplay.UsedSelectedItem);
		Assert.Same(ropeItem.m_icon, SlotIcon(slots[0]));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J39_TooltipWithoutFadeTimesGoesWhenThePointerLeavesTheItem()
	{
		Kit.NewScene();
		StateBool rope = Kit.Asset<StateBool>("Dock Rope Found");
		rope.Value = true;
		InventoryDisplayItem[] slots = Inventory(Item("Rope", rope));
		Sprite backing = Kit.Obj("Backing", null, new Vector3(0, -280, 0), g => g.Add<Sprite>()).GetComponent<Sprite>();
		PixelCorrectSpriteText tip = null;
		// The tab sets no fade times, so the tooltip changes within three frames.
		Obj("Tab", g => { g.AddComponent<MeshRenderer>(); g.Add<GameGUIItem>(); g.Add<InventoryTab>("m_tooltipBacking", backing, "m_tooltipTextMesh", tip = Text("Tip", g.transform)); });
		Host.Frame();
		// Hovering the slot sets the tooltip text to the item name and the backing to half alpha.
		Host.MouseMove(Camera.main.WorldToScreenPoint(slots[0].transform.position));
		Host.Frames(3);
		Assert.Equal("Rope", tip.Text);
		Assert.Equal(0.5f, backing.renderer.material.color.a);
		// Leaving the item clears the text and sets backing and text alpha to 0.
		Host.MouseMove(new Vector2(700, 500));
		Host.Frames(3);
		Assert.Equal("", tip.Text);
		Assert.Equal(0f, backing.renderer.material.color.a);
		Assert.Equal(0f, tip.renderer.material.color.a);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// The travel map: nodes Dock/Shack/Whale (each with its arrival queue opening the zoom-up
	/// "Arrived at X"), X markers and route pieces "1".."N" (14, 9 and 8 of them) still invisible.
	/// </summary>
	static MapController Map()
	{
		MapController map = null;
		Obj("Map", g =>
		{
			map = g.Add<MapController>();
			// Each node has a 60 by 60 box and a MapMouseDown that ties the controller to an
			// arrival queue opening the zoom-up Arrived at the node.
			Func<string, float, float, GameObject> node = (n, x, y) => Kit.Obj(n + "AQ", g.transform, new Vector3(x, y, 0), o => { o.Box(60, 60); o.Add<MapMouseDown>("Controller", map, "Queue", Queue(n + " Arrival", Zoom("Arrived at " + n).gameObject, "Open")); });
			// Route pieces are named 1 to count and start with tint alpha 0.
			Func<string, int, List<Sprite>> route = (n, count) => Enumerable.Range(1, count).Select(i => Kit.Obj(i.ToString(), g.transform, Vector3.zero, o => o.Add<Sprite>("m_tintColor", new Color(0.5f, 0.5f, 0.5f, 0f))).GetComponent<Sprite>()).ToList();
			map.DockAQ = node("Dock", -300, -100); map.ShackAQ = node("Shack", 300, -100); map.WhaleAQ = node("Whale", 0, 200);
			map.DockX = Kit.Obj("DockX", g.transform); map.ShackX = Kit.Obj("ShackX", g.transform); map.WhaleX = Kit.Obj("WhaleX", g.transform);
			map.DockToShack = route("DockToShack", 14); map.ShackToWhale = route("ShackToWhale", 9); map.DockToWhale = route("DockToWhale", 8);
		});
		return map;
	}

	[Fact]
	public void J40_TravelShowsTheRouteThenStartsTheDestinationQueue()
	{
		Kit.NewScene();
		MapController map = null;
		Level("Scene08_Dock", () => map = Map());
		Host.Frame();
		// In the dock level the dock's X marker is shown.
		Assert.True(map.DockX.activeSelf);
		Kit.Click(map.ShackAQ);
		// After 2 s the first of the 14 dock-to-shack pieces is near 0.5 alpha and the last is
		// still 0, so the route is drawn piece by piece.
		Host.RunFor(2f);
		Assert.Equal("1", map.DockToShack[0].name);
		Assert.InRange(map.DockToShack[0].m_tintColor.a, 0.5f, 0.55f);
		Assert.Equal(0f, map.DockToShack[13].m_tintColor.a);
		Assert.Null(Zoomup.Current);
		// By 8 s every piece is shown and the X has moved to the shack. The arrival zoom-up opens
		// a second later, and the dock-to-whale route stays hidden.
		Host.RunFor(6f);
		Assert.All(map.DockToShack, p => Assert.InRange(p.m_tintColor.a, 0.5f, 0.55f));
		Assert.True(map.ShackX.activeSelf);
		Assert.False(map.DockX.activeSelf);
		Host.RunFor(1f);
		Assert.Equal("Arrived at Shack", Zoomup.Current.name);
		Assert.All(map.DockToWhale, p => Assert.Equal(0f, p.m_tintColor.a));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J40_TheCurrentLocationCannotBeChosen()
	{
		Kit.NewScene();
		MapController map = null;
		Level("Scene08_Dock", () => map = Map());
		Host.Frame();
		// The node for the current location is inactive.
		Assert.False(map.DockAQ.activeSelf);
		// Neither a click nor a direct SelectedPosition call starts travel: no route, no arrival,
		// and the X stays at the dock.
		Kit.Click(map.DockAQ);
		map.SelectedPosition(map.DockAQ);
		Host.RunFor(10f);
		Assert.Null(Zoomup.Current);
		Assert.True(map.DockX.activeSelf);
		Assert.All(map.DockToShack.Concat(map.DockToWhale), p => Assert.Equal(0f, p.m_tintColor.a));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J40_ADestinationChosenMidRouteIsTheOnlyOneTravelledTo()
	{
		Kit.NewScene();
		MapController map = null;
		Level("Scene08_Dock", () => map = Map());
		Host.Frame();
		Kit.Click(map.ShackAQ);
		Host.RunFor(1f);
		// Choosing the whale one second into the shack trip replaces that trip. Only the whale is
		// reached, and the dock-to-shack route never completes.
		Kit.Click(map.WhaleAQ);
		Host.RunFor(10f);
		Assert.Equal("Arrived at Whale", Zoomup.Current.name);
		Assert.True(map.WhaleX.activeSelf);
		Assert.False(map.ShackX.activeSelf);
		Assert.Equal(0f, map.DockToShack[13].m_tintColor.a);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// The shack with its back button; its back hotspot is the map's dock node (leading back to the
	/// dock), and a zoom-up "Chest".
	/// </summary>
	static GameObject BackScene(out MapController map, out Zoomup chest)
	{
		Obj("Lockout", g => g.Add<SkippableLockout>());
		MapController m = Map();
		// The Node's back hotspot is the map's dock node.
		Obj("Node", g => g.Add<Node>("m_backHotspot", m.DockAQ));
		map = m;
		chest = Zoom("Chest");
		// The back button has a 60 by 60 box and an unlit material whose alpha the tests read.
		return Kit.Obj("Back", null, new Vector3(-450, 330, -20), g => { g.Box(60, 60); g.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Unlit")); g.Add<BackButton>(); });
	}

	[Fact]
	public void J41_BackClosesTheZoomupThenTakesTheBackHotspot()
	{
		Kit.NewScene();
		GameObject back = null; MapController map = null; Zoomup chest = null;
		Level("Scene09_Shack", () => back = BackScene(out map, out chest));
		Host.Frame();
		chest.Open();
		Host.RunFor(1f);
		// With a zoom-up open, back closes it first and starts no travel.
		Kit.Click(back);
		Assert.Null(Zoomup.Current);
		Host.RunFor(1f);
		Assert.Equal(0f, map.DockToShack[13].m_tintColor.a);
		// The second press takes the back hotspot, travelling to the dock, and the arrival opens
		// within 9 s.
		Kit.Click(back);
		Host.RunFor(9f);
		Assert.Equal("Arrived at Dock", Zoomup.Current.name);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J41_BackHotspotOnLayerTwoLeavesTheButtonFadedAndIdle()
	{
		Kit.NewScene();
		GameObject back = null; MapController map = null; Zoomup chest = null;
		Level("Scene09_Shack", () => back = BackScene(out map, out chest));
		// Putting the hotspot on layer 2 makes it unusable: the button stays at alpha 0 and
		// clicking starts no travel.
		map.DockAQ.layer = 2;
		Host.RunFor(1f);
		Assert.Equal(0f, back.renderer.material.color.a);
		Kit.Click(back);
		Host.RunFor(9f);
		Assert.Null(Zoomup.Current);
		Assert.Equal(0f, map.DockToShack[0].m_tintColor.a);
		Assert.Empty(Host.Errors);
	}
}

/*
 * Builds eight minigame puzzles (J62-J69) in a fresh test scene and plays them through simulated
 * clicks, drags and frames, checking a solving path, a wrong or early move, and the hint button's
 * skip. Each builder passes a fill callback to Frame. Frame creates the scene, profile, hint
 * button and zoom-up and adds the controller, then lets fill attach pieces into the shared Pz
 * record before opening the zoom-up. Tests reach pieces by their order in Pz.P and judge success
 * through Pz.Done. The static s_probe is shared: each builder that makes a completion queue
 * overwrites it, so it only reflects the most recently built puzzle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Minigames J62-J69: each played to its end, its mistake, and the hint button's skip.</summary>
public class MinigameTests2
{
	/// <summary>A built puzzle: its controller, pieces, zoom-up, hint button and its result.</summary>
	class Pz { public MonoBehaviour C; public List<GameObject> P = new List<GameObject>(); public Zoomup Zu; public GameObject Hint; public Func<bool> Done; }

	/// <summary>
	/// Makes a StateBool asset with its m_value field set to v, so each flag starts false unless a
	/// builder passes true.
	/// </summary>
	static StateBool B(string n, bool v = false) { return Kit.Asset<StateBool>(n, "m_value", v); }
	static AudioClip Clip() { return new AudioClip("sfx", 0.1f); }

	/// <summary>
	/// Adds one clip per name, each len seconds long and registered under its own name, so
	/// components can play them by name.
	/// </summary>
	static Animation Anim(GameObject g, float len, params string[] clips)
	{
		Animation a = g.AddComponent<Animation>();
		foreach (string c in clips) a.AddClip(new AnimationClip(c, len), c);
		return a;
	}

	/// <summary>A piece: a named box with its input component and child 0 holding Rise/Lower.</summary>
	static GameObject Piece(string name, Transform parent, Vector3 pos, Action<GameObject> setup)
	{
		// The Art child gets the same pos as the piece and the two 0.25 s clips; setup runs last,
		// once the box and art exist, to add the puzzle's input components.
		return Kit.Obj(name, parent, pos, g => { g.Box(40, 40); Kit.Obj("Art", g.transform, pos, a => Anim(a, 0.25f, "Rise", "Lower")); setup(g); });
	}

	/// <summary>A completion queue: one SendMessageAction to its own Probe.</summary>
	static ActionQueue Queue(out Probe probe)
	{
		// p is assigned inside the builder lambda and copied out afterwards, because C# does not
		// let a lambda assign an out parameter.
		Probe p = null;
		// Target is the queue's own GameObject, so the action's Hit message goes to the Probe
		// added beside it.
		GameObject q = Kit.Obj("Complete Queue", null, new Vector3(0, 0, 500), g => { g.Add<ActionQueue>(); p = g.Add<Probe>(); g.Add<SendMessageAction>("Target", g, "FunctionName", "Hit"); });
		probe = p;
		return q.GetComponent<ActionQueue>();
	}

	/// <summary>
	/// The PZ frame: difficulty, hint meter and button, instruction text, a zoom-up "ZU" holding the puzzle
	/// root (MetaState + controller T with MinigameInfo for "ZU"), pieces added by fill; then the zoom-up opens.
	/// </summary>
	static Pz Frame<T>(Action<GameObject, T, Pz> fill) where T : MonoBehaviour
	{
		Kit.NewScene();
		ProfileManager.CurrentProfile = ProfileManager.CreateProfile("P");
		TaggedText t = Kit.Asset<TaggedText>("Text", "text", "Solve it");
		Pz pz = new Pz();
		pz.Hint = Kit.HintButton();
		// The zoom-up is named ZU to match the ZoomupName given to the controller's MinigameInfo
		// below.
		pz.Zu = Kit.Obj("ZU", null, new Vector3(0, 0, 10), g => g.Add<Zoomup>()).GetComponent<Zoomup>();
		Kit.Obj("PZ", pz.Zu.transform, Vector3.zero, g =>
		{
			g.Add<MetaState>("m_states", new[] { new MetaState.StateInfo() });
			T c = g.Add<T>("m_stateInfo", new[] { new MinigameInfo { ZoomupName = "ZU" } }, "Instructions", t);
			pz.C = c;
			// fill runs inside the PZ object's setup, so pieces it parents to g sit under the
			// zoom-up, and pz.C is already set when fill reads it.
			fill(g, c, pz);
		});
		Host.Frame();
		pz.Zu.Open();
		Host.RunFor(1f);
		// The build fails at once if, a second after opening, this controller is not HintStatus's
		// registered hint user, which every hint and skip test relies on.
		Assert.Same(pz.C, HintStatus.RegisteredHintUser);
		return pz;
	}

	static void Wait(Func<bool> until, float max = 30f)
	{
		// Steps one frame at a time, adding Host.FrameTime to the simulated clock, until until()
		// holds or max seconds pass; on timeout it returns quietly and the caller's asserts report
		// it.
		for (float t = 0; !until() && t < max; t += Host.FrameTime) Host.Frame();
	}

	// ---- J62 Door block ----
	static Pz DoorBlock(bool itemUsed = true)
	{
		return Frame<DoorBlockController>((g, c, pz) =>
		{
			// ItemUsed starts at itemUsed; the second J62 test expects swaps to be ignored while
			// it is false.
			c.Complete = B("DoorBlockDone"); c.ItemUsed = B("ItemUsed", itemUsed); c.Tiles = new List<Transform>();
			int i = 0;
			// Tiles are laid left to right at x -150, -50, 50 and 150 with Tile 2 and Tile 1
			// swapped, so one swap of the first two solves it.
			foreach (string n in new[] { "Tile 2", "Tile 1", "Tile 3", "Tile 4" })
			{
				GameObject glow = Kit.Obj("Glow", null, default, s => s.Add<Sprite>());
				// CurrentPosition takes i and then increments it, so each tile gets its list index
				// as long as its setup runs before the next tile is built.
				pz.P.Add(Piece(n, g.transform, new Vector3(-150 + 100 * i, 0, 0), p => { p.Add<HoverGlow>("m_renderer", new Renderer[0]); p.Add<DoorBlockTile>("Controller", c, "CurrentPosition", i++, "GlowSprite", glow.GetComponent<Sprite>()); }));
				// c.Tiles keeps the same order as pz.P, which is the order the tests read names
				// from.
				c.Tiles.Add(pz.P.Last().transform);
			}
			pz.Done = () => c.Complete.Value;
		});
	}

	/// <summary>
	/// Clicks two pieces 0.6 s apart, then runs wait seconds (4 by default) so the result has
	/// settled before the caller asserts.
	/// </summary>
	static void Pick(GameObject a, GameObject b, float wait = 4f) { Kit.Click(a); Host.RunFor(0.6f); Kit.Click(b); Host.RunFor(wait); }

	[Fact]
	public void J62_DoorBlock_SwapTilesIntoOrder()
	{
		Pz pz = DoorBlock();
		// Tile 2 and Tile 1 are in slots 0 and 1, so this one swap gives Tile 1 to Tile 4 in
		// order.
		Pick(pz.P[0], pz.P[1]);
		Assert.True(pz.Done());
		// A solved puzzle is expected to close its zoom-up.
		Assert.Null(Zoomup.Current);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J62_DoorBlock_IgnoredBeforeItemUsed_WrongSwapUnsolved()
	{
		Pz pz = DoorBlock(itemUsed: false);
		var c = (DoorBlockController)pz.C;
		// With ItemUsed false this pick is ignored, so Tile 2 still leads.
		Pick(pz.P[0], pz.P[1]);
		Assert.Equal("Tile 2", c.Tiles[0].name);
		c.ItemUsed.Value = true;
		// Swapping slots 2 and 3 is accepted but gives Tile 2, Tile 1, Tile 4, Tile 3, leaving the
		// puzzle unsolved.
		Pick(pz.P[2], pz.P[3]);
		Assert.Equal(new[] { "Tile 2", "Tile 1", "Tile 4", "Tile 3" }, c.Tiles.Select(x => x.name));
		Assert.False(pz.Done());
		Assert.Empty(Host.Errors);
	}

	// ---- J63 Door dial: after Start's scramble the rows lack one Air, which sits in spare slot 12 ----
	static Pz DoorDial()
	{
		return Frame<DoorDialController>((g, c, pz) =>
		{
			c.Complete = B("DoorDialDone"); c.Tiles = new List<Transform>();
			// 22 names: the 13 listed, then 9 Empty, one name for each tile in two rows of 11.
			string[] n = "Water Water Water Air Empty Air Earth Earth Earth Fire Fire Fire Air".Split(' ').Concat(Enumerable.Repeat("Empty", 9)).ToArray();
			// Each pair swaps two names in turn; the last, 12 and 4, moves the Air at 12 to slot 4
			// and the Empty at 4 to slot 12, since no earlier pair touches either slot.
			foreach (int[] s in new[] { new[] { 7, 19 }, new[] { 21, 1 }, new[] { 15, 19 }, new[] { 14, 17 }, new[] { 12, 4 } })
			{ string x = n[s[0]]; n[s[0]] = n[s[1]]; n[s[1]] = x; }
			for (int i = 0; i < 22; i++)
			{
				// k copies i so each setup lambda keeps its own index instead of sharing the loop
				// variable.
				int k = i;
				// Tiles 0-10 form the top row at y 100 and tiles 11-21 the bottom row at y -100,
				// 55 apart from x -300; tile 12, for example, sits at (-245, -100).
				c.Tiles.Add(Piece(n[i], g.transform, new Vector3(-300 + 55 * (i % 11), i < 11 ? 100 : -100, 0), p => p.Add<DoorDialInput>("Controller", c, "CurrentPosition", k)).transform);
			}
			pz.Done = () => c.Complete.Value;
		});
	}

	[Fact]
	public void J63_DoorDial_MoveLastElementIntoEmptySlot()
	{
		Pz pz = DoorDial();
		var c = (DoorDialController)pz.C;
		// Tiles is read after the controller has reordered it, so index 12 is the spare Air and
		// index 4 the empty slot it must fill.
		Pick(c.Tiles[12].gameObject, c.Tiles[4].gameObject);
		Assert.True(pz.Done());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J63_DoorDial_EmptyFirstPickRefused_SecondElementMovesSelection()
	{
		Pz pz = DoorDial();
		var c = (DoorDialController)pz.C;
		// Clicking the empty slot first must select nothing, so Dial1 stays null.
		Kit.Click(c.Tiles[4].gameObject);
		Host.RunFor(0.6f);
		Assert.Null(Kit.Get<Transform>(c, "Dial1"));
		Transform water = c.Tiles[0];
		// Picking Water after Air moves the selection to the Water tile instead of swapping, so
		// Air stays at 12 and the puzzle stays unsolved.
		Pick(c.Tiles[12].gameObject, water.gameObject);
		Assert.Same(water, Kit.Get<Transform>(c, "Dial1"));
		Assert.Equal("Air", c.Tiles[12].name);
		Assert.False(pz.Done());
		Assert.Empty(Host.Errors);
	}

	// ---- J64 Egg claw machine ----
	static Probe s_probe;

	static Pz Egg()
	{
		return Frame<EggController>((g, c, pz) =>
		{
			// grabbed is shared by the claw's animation events and ClawDrop's GotEgg, so the drop
			// input sees whether the claw holds an egg.
			StateBool grabbed = B("GrabbedEgg");
			c.Egg1State = B("E1"); c.Egg2State = B("E2"); c.Egg3State = B("E3"); c.Egg1Got = B("G1"); c.Egg2Got = B("G2"); c.Egg3Got = B("G3");
			c.GrabbedEgg = grabbed; c.Complete = B("EggDone"); c.CompleteQueue = Queue(out s_probe);
			// Holes are x positions 40 apart from -240 to 0; the tests find eggs at 0, -80 and
			// -160 and an empty hole at -40.
			c.Holes = new List<int> { -240, -200, -160, -120, -80, -40, 0 };
			// The carriage is what moves: the claw and the Drop button are its children, and the
			// Left and Right inputs are handed its transform.
			GameObject carriage = Kit.Obj("ClawParent", g.transform, new Vector3(0, 150, 0));
			Kit.Obj("Claw", carriage.transform, new Vector3(0, 120, 0), k =>
			{
				c.Claw = Anim(k, 0.5f, "GrabGot", "GrabMissLow", "GrabMissHigh", "Basket", "DropEgg");
				k.Add<AnimEvents>();
				// The claw's clips tell whether it holds an egg, as the scene's animation events do.
				foreach (var e in new[] { ("GrabGot", 1), ("Basket", 0), ("DropEgg", 0) })
					c.Claw.GetClip(e.Item1).AddEvent(new AnimationEvent { time = 0.3f, functionName = "SetStateBool", objectReferenceParameter = grabbed, intParameter = e.Item2 });
			});
			c.ClawGear = Kit.Obj("Gear", g.transform, new Vector3(0, 300, 50), k => Anim(k, 0.5f, "ClawGear")).GetComponent<Animation>();
			// Drop is added first, so pz.P[0] is Drop, and its parent is the carriage that
			// MoveClaw tracks.
			pz.P.Add(Kit.Obj("Drop", carriage.transform, new Vector3(0, 200, 0), k => k.Box(30, 30).Add<ClawDrop>("Controller", c, "GotEgg", grabbed)));
			Animation cog = Kit.Obj("Cog", g.transform, new Vector3(0, 300, 50), k => Anim(k, 0.5f, "CogRight", "CogLeft")).GetComponent<Animation>();
			Renderer on = Kit.Obj("On", g.transform, new Vector3(0, 300, 50), k => k.AddComponent<MeshRenderer>()).renderer;
			Renderer off = Kit.Obj("Off", g.transform, new Vector3(0, 300, 50), k => k.AddComponent<MeshRenderer>()).renderer;
			// Left is built before Right, making pz.P[1] Left with Max -300 and pz.P[2] Right with
			// Max 250.
			foreach (bool right in new[] { false, true })
				pz.P.Add(Kit.Obj(right ? "Right" : "Left", g.transform, new Vector3(right ? 300 : -300, -250, 0), k => k.Box(40, 40).Add<ClawInput>(
					"Claw", carriage.transform, "Max", right ? 250f : -300f, "Right", right, "Cogs", new List<Animation> { cog }, "OnRenderer", on, "OffRenderer", off, "MoveClip", Clip())));
			// Done reads the static probe, which the Queue call above has just replaced for this
			// build.
			pz.Done = () => s_probe.Hits > 0;
		});
	}

	/// <summary>Holds the left or right button until the claw is over x.</summary>
	static void MoveClaw(Pz pz, float x)
	{
		// The carriage is Drop's parent; a target left of it means holding Left, otherwise Right,
		// and being within 4 units counts as arrived.
		Transform claw = pz.P[0].transform.parent;
		if (Mathf.Abs(claw.position.x - x) < 4f) return;
		GameObject button = x < claw.position.x ? pz.P[1] : pz.P[2];
		// The mouse is pressed over the button's collider centre and held for at most 10 s until
		// the carriage arrives, then released, and two more frames are run.
		Host.MouseMove(Camera.main.WorldToScreenPoint(button.collider.bounds.center));
		Host.MouseDown();
		Wait(() => Mathf.Abs(claw.position.x - x) < 4f, 10f);
		Host.MouseUp();
		Host.Frames(2);
	}

	/// <summary>
	/// Moves over x, clicks Drop, then gives the 0.5 s claw clips 1.2 s to play out.
	/// </summary>
	static void ClawAt(Pz pz, float x) { MoveClaw(pz, x); Kit.Click(pz.P[0]); Host.RunFor(1.2f); }

	[Fact]
	public void J64_Egg_CarryThreeEggsToBasket()
	{
		Pz pz = Egg();
		// Each hole is followed by a trip to x 167, where the tests drop eggs into the basket.
		foreach (float hole in new[] { 0f, -80f, -160f })
		{
			ClawAt(pz, hole);
			ClawAt(pz, 167f);
		}
		Host.RunFor(1f);
		Assert.True(pz.Done());
		Assert.Null(Zoomup.Current);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J64_Egg_EmptyHoleMisses_DropOutsideBasketReturnsEgg()
	{
		Pz pz = Egg();
		var c = (EggController)pz.C;
		// Hole -40 holds no egg, so the claw is expected to play GrabMissLow right after the click
		// and to end up holding nothing.
		MoveClaw(pz, -40f);
		Kit.Click(pz.P[0]);
		Assert.True(c.Claw.IsPlaying("GrabMissLow"));
		Host.RunFor(1.2f);
		Assert.False(c.GrabbedEgg.Value);
		ClawAt(pz, 0f);
		Assert.True(c.GrabbedEgg.Value);
		// x 80 is outside the basket: the egg is let go, Egg3State stays false and nothing is
		// held.
		ClawAt(pz, 80f);
		Assert.False(c.Egg3State.Value);
		Assert.False(c.GrabbedEgg.Value);
		Assert.False(pz.Done());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J64_Egg_HintCarriesTheLastEggCompletesOnce()
	{
		Pz pz = Egg();
		foreach (float hole in new[] { 0f, -80f })
		{
			ClawAt(pz, hole);
			ClawAt(pz, 167f);
		}
		// With two eggs already carried, the hint must finish the last one and complete exactly
		// once: one probe hit, one End Minigame log, and SkippableLockout released.
		Kit.Click(pz.Hint);
		Host.RunFor(40f);
		Assert.True(pz.Done());
		Assert.Equal(1, s_probe.Hits);
		Assert.Single(Host.Logs, l => l.Contains("### End Minigame"));
		Assert.False(SkippableLockout.Active);
		Assert.Empty(Host.Errors);
	}

	// ---- J65 Eye boss: the controller is the floating eye; trees are grown by the scene's "Try" message ----
	static Pz EyeBoss()
	{
		return Frame<EyeBossController>((g, c, pz) =>
		{
			// ResetEye is an empty queue; only the completion queue reports to the probe.
			c.CompleteQueue = Queue(out s_probe); c.Complete = B("EyeBossDone");
			c.ResetEye = Kit.Obj("Reset Eye", null, new Vector3(0, 0, 500), k => k.Add<ActionQueue>()).GetComponent<ActionQueue>();
			c.EyeAnim = Kit.Obj("EyeArt", g.transform, new Vector3(0, 0, 50), k => Anim(k, 0.5f, "EyeHit", "EyeHover")).GetComponent<Animation>();
			c.HealthBar = Kit.Obj("Health", g.transform, new Vector3(0, 300, 50), k => k.Add<Sprite>()).GetComponent<Sprite>();
			// The eye's range runs from LowX -150 to HighX 150, and the tree x values -100, 0 and
			// 100 match where the tree objects are built below.
			c.LowX = -150; c.Tree1X = -100; c.Tree2X = 0; c.Tree3X = 100; c.HighX = 150; c.TreeWidth = 10; c.EyeWidth = 50;
			EyeBossInput[] trees = new EyeBossInput[3];
			for (int i = 0; i < 3; i++)
			{
				int k = i;
				// k copies i for the lambda; each tree is a root object outside the zoom-up with
				// its own Grown and Burnt flags and ID 0-2.
				pz.P.Add(Kit.Obj("Tree" + i, null, new Vector3(-100 + 100 * i, -200, 0), t => trees[k] = t.Box().Add<EyeBossInput>("Controller", c, "Grown", B("Grown" + k), "Burnt", B("Burnt" + k), "ID", k)));
			}
			c.TreeInput1 = trees[0]; c.TreeInput2 = trees[1]; c.TreeInput3 = trees[2];
			pz.Done = () => s_probe.Hits > 0;
		});
	}

	[Fact]
	public void J65_EyeBoss_ThreeTreesUnderTheEye()
	{
		Pz pz = EyeBoss();
		Transform eye = pz.C.transform;
		// Each tree is tried only once the eye is over it: left of -70, within 30 of 0, or right
		// of 70.
		foreach (var (tree, under) in new (int, Func<float, bool>)[] { (0, x => x < -70), (1, x => Mathf.Abs(x) < 30), (2, x => x > 70) })
		{
			Wait(() => under(eye.position.x));
			pz.P[tree].SendMessage("Try");
			Host.RunFor(3.5f);
		}
		// Three hits bring Health to 0, and the completion queue is expected to have fired.
		Assert.Equal(0, Kit.Get<int>(pz.C, "Health"));
		Assert.True(pz.Done());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J65_EyeBoss_TreeBesideEyeOnlyNarrows_GrownTreeCannotGrowAgain()
	{
		Pz pz = EyeBoss();
		Transform eye = pz.C.transform;
		// Tree 0 is tried while the eye is right of 60, away from it: Health stays 3 and MinX
		// moves from LowX -150 to -40.
		Wait(() => eye.position.x > 60);
		pz.P[0].SendMessage("Try");
		Host.RunFor(3f);
		Assert.Equal(3, Kit.Get<int>(pz.C, "Health"));
		Assert.Equal(-40f, Kit.Get<float>(pz.C, "MinX"));
		// Trying tree 0 again, now under the eye, changes nothing because it has already grown.
		Wait(() => eye.position.x < -30);
		pz.P[0].SendMessage("Try");
		Host.RunFor(3f);
		Assert.Equal(3, Kit.Get<int>(pz.C, "Health"));
		Assert.False(pz.Done());
		Assert.Empty(Host.Errors);
	}

	// ---- J66 Eye ring: slots hold Eye 3, 2, 1, 4, 5; swapping slots 0 and 2 solves it ----
	static Pz EyeRing(bool placed = true)
	{
		return Frame<EyeController>((g, c, pz) =>
		{
			c.Beams = Kit.Obj("Beams", g.transform, new Vector3(0, 0, 50)).transform;
			// Eyes 1-4 start placed; the fifth follows placed, so the ring can start out locked.
			c.PlacedEyes = new[] { B("P1", true), B("P2", true), B("P3", true), B("P4", true), B("P5", placed) };
			// One flag per slot and one per beam; these tests never read them.
			c.StatePositions = Enumerable.Range(0, 5).Select(i => B("S" + i)).ToArray();
			c.BeamGlows = Enumerable.Range(0, 5).Select(i => B("Beam" + i)).ToArray();
			c.EyeCompleted = B("EyesDone"); c.EyeCompletedAQ = Queue(out s_probe); c.Eyes = new List<Transform>();
			int i = 0;
			foreach (int n in new[] { 3, 2, 1, 4, 5 })
			{
				// Slots go clockwise from the top, 72 degrees apart on radius 150: slot 0 at (0,
				// 150), slot 1 at about (142.7, 46.4).
				float a = 72 * i * Mathf.Deg2Rad;
				// Arguments are evaluated left to right, so CurrentPosition and Colour both get
				// the slot index before i advances.
				pz.P.Add(Piece("Eye " + n, g.transform, new Vector3(150 * Mathf.Sin(a), 150 * Mathf.Cos(a), 0), p => p.Add<EyeInput>("Controller", c, "CurrentPosition", i, "Colour", i++)));
				c.Eyes.Add(pz.P.Last().transform);
			}
			// The skip list holds the pieces in slots 0 and 2, Eye 3 and Eye 1, whose swap puts
			// the ring in order 1 to 5.
			c.SkipList = new List<EyeInput> { pz.P[0].GetComponent<EyeInput>(), pz.P[2].GetComponent<EyeInput>() };
			// Done needs both the flag and a probe hit, so the flag and the queue must both fire.
			pz.Done = () => c.EyeCompleted.Value && s_probe.Hits > 0;
		});
	}

	[Fact]
	public void J66_EyeRing_SwapNonAdjacentEyes()
	{
		Pz pz = EyeRing();
		Pick(pz.P[0], pz.P[2]);
		Assert.True(pz.Done());
		Assert.Null(Zoomup.Current);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J66_EyeRing_NeedsAllEyesPlaced_NeighboursLocked()
	{
		Pz pz = EyeRing(placed: false);
		var c = (EyeController)pz.C;
		// With the fifth eye unplaced, the pick is ignored.
		Pick(pz.P[0], pz.P[2]);
		Assert.Equal("Eye 3", c.Eyes[0].name);
		c.PlacedEyes[4].Value = true;
		// Slots 0 and 1 are neighbours, so this swap is refused and the order stays as built.
		Pick(pz.P[0], pz.P[1]);
		Assert.Equal(new[] { "Eye 3", "Eye 2", "Eye 1", "Eye 4", "Eye 5" }, c.Eyes.Select(x => x.name));
		Assert.False(pz.Done());
		Assert.Empty(Host.Errors);
	}

	// ---- J67 Face sequence: three faces, two rounds ----
	static Pz Face()
	{
		return Frame<FaceController>((g, c, pz) =>
		{
			// CompletedBool here is a queue that reports to the probe; EnabledBool starts true and
			// MaxPosition is 2.
			c.CompletedBool = Queue(out s_probe); c.EnabledBool = B("Sing", true); c.Complete = B("FaceDone"); c.MaxPosition = 2;
			c.FaceBools = Enumerable.Range(0, 3).Select(i => B("Face" + i)).ToList();
			for (int i = 0; i < 3; i++)
				pz.P.Add(Kit.Obj("Face" + i, g.transform, new Vector3(-150 + 150 * i, 0, 0), f => f.Box(60, 60).Add<FaceUp>("Controller", c, "FaceVoice", Clip())));
			// TargetFaces reuses the three face objects in build order.
			c.TargetFaces = pz.P.ToList();
			pz.Done = () => s_probe.Hits > 0;
		});
	}

	[Fact]
	public void J67_Face_RepeatTheSequence()
	{
		Pz pz = Face();
		// The test plays round one as face 0 and round two as face 0 then face 1, waiting 3 s and
		// then 4 s before each round's clicks.
		Host.RunFor(3f);
		Kit.Click(pz.P[0]);
		Host.RunFor(4f);
		Kit.Click(pz.P[0]);
		Kit.Click(pz.P[1]);
		Host.RunFor(2f);
		Assert.True(pz.Done());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J67_Face_WrongFaceRestartsSequence()
	{
		Pz pz = Face();
		Host.RunFor(3f);
		Kit.Click(pz.P[0]);
		Host.RunFor(4f);
		// CurrentPosition is 1 after round one, and a wrong face sends it back to 0.
		Assert.Equal(1, Kit.Get<int>(pz.C, "CurrentPosition"));
		Kit.Click(pz.P[1]);
		Host.RunFor(2f);
		Assert.Equal(0, Kit.Get<int>(pz.C, "CurrentPosition"));
		Assert.False(pz.Done());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J67_Face_ClicksAfterTheHintAreIgnored()
	{
		Pz pz = Face();
		Host.RunFor(3f);
		Kit.Click(pz.P[0]);
		Host.RunFor(4f);
		// Once the hint has completed the game, later face clicks must not fire the queue a second
		// time.
		Kit.Click(pz.Hint);
		Host.RunFor(1f);
		Assert.Equal(1, s_probe.Hits);
		Kit.Click(pz.P[0]);
		Kit.Click(pz.P[1]);
		Host.RunFor(2f);
		Assert.Equal(1, s_probe.Hits);
		Assert.Empty(Host.Errors);
	}

	// ---- J68 Flute stack: pieces Flute_1 (bottom) .. Flute_5 (top) on pole 1 ----
	static readonly float[] s_poleX = { -35, 85, 215 };

	static Pz Flute()
	{
		return Frame<FluteController>((g, c, pz) =>
		{
			g.Box(10, 10);
			c.FluteStateBools = Enumerable.Range(0, 5).Select(i => B("Flute" + i)).ToArray(); c.Complete = B("FluteDone");
			for (int i = 1; i <= 5; i++)
				pz.P.Add(Kit.Obj("Flute_" + i, g.transform, new Vector3(-30, -65 + 15 * (i - 1) + 50, 0), f => f.Box(40, 10).Add<FlutePiece>("Controller", c, "Size", i, "CurrentPole", 1)));
			// FlutePieces and pz.P share one order, so pz.P[size - 1] is the piece of that size.
			c.FlutePieces = pz.P.ToArray();
			pz.Done = () => c.Complete.Value;
		});
	}

	static void DragFlute(Pz pz, int size, int pole)
	{
		Camera cam = Camera.main;
		// Drags the piece from its screen position to the pole's x at y 90 in three steps.
		Host.Drag(cam.WorldToScreenPoint(pz.P[size - 1].transform.position), cam.WorldToScreenPoint(new Vector3(s_poleX[pole - 1], 90, 0)), 3);
		Host.Frames(2);
	}

	/// <summary>Moves the n top pieces (the largest sizes) from one pole to another.</summary>
	static void Hanoi(Pz pz, int n, int from, int to)
	{
		if (n == 0) return;
		// This is the Towers of Hanoi recursion over poles 1-3, so the spare pole is 6 - from -
		// to. The n top pieces are sizes 6-n to 5: the n-1 above size 6-n go to the spare, size
		// 6-n moves, then they follow. Hanoi(5, 1, 2) makes 31 drags.
		Hanoi(pz, n - 1, from, 6 - from - to);
		DragFlute(pz, 6 - n, to);
		Hanoi(pz, n - 1, 6 - from - to, to);
	}

	[Fact]
	public void J68_Flute_StackAllOnMiddlePole()
	{
		Pz pz = Flute();
		Hanoi(pz, 5, 1, 2);
		Assert.True(pz.P.All(p => p.GetComponent<FlutePiece>().CurrentPole == 2));
		Assert.True(pz.Done());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J68_Flute_LowerPieceStays_DropOnLargerTopSnapsBack()
	{
		Pz pz = Flute();
		// Size 3 has pieces above it, so the refusal is logged and it stays on pole 1.
		DragFlute(pz, 3, 2);
		Assert.Contains("Log: Cant move that one yet", Host.Logs);
		Assert.Equal(1, pz.P[2].GetComponent<FlutePiece>().CurrentPole);
		// Size 5 goes to pole 2; size 4 dropped onto it snaps back to pole 1, at x -35 rather than
		// the built -30.
		DragFlute(pz, 5, 2);
		DragFlute(pz, 4, 2);
		Assert.Equal(1, pz.P[3].GetComponent<FlutePiece>().CurrentPole);
		Assert.Equal(-35f, pz.P[3].transform.position.x);
		Assert.False(pz.Done());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J68_Flute_HintAfterSomeMovesStacksEveryPiece()
	{
		Pz pz = Flute();
		// These moves leave sizes 1 and 2 on pole 2 and sizes 3-5 back on pole 1 before the hint
		// is clicked.
		Hanoi(pz, 4, 1, 3);
		DragFlute(pz, 1, 2);
		Hanoi(pz, 3, 3, 1);
		DragFlute(pz, 2, 2);
		Kit.Click(pz.Hint);
		Host.RunFor(80f);
		Assert.True(pz.Done());
		Assert.All(pz.P, p => Assert.Equal(90f, p.transform.position.x));
		Assert.Empty(Host.Errors);
	}

	// ---- J69 Gate snakes: snake A (across loops 1 and 3) is held by B's body over A's sensor; B lies across loop 2 ----
	static GameObject Box(string name, Transform parent, Vector3 pos, float w, float h, int layer = 0, bool trigger = false, float depth = 40)
	{
		// depth defaults to 40; layer and trigger let loops and sensors be layer 2 triggers while
		// snakes sit on layer 8.
		return Kit.Obj(name, parent, pos, g => { BoxCollider b = g.AddComponent<BoxCollider>(); b.size = new Vector3(w, h, depth); b.isTrigger = trigger; g.layer = layer; });
	}

	static Pz Gate()
	{
		return Frame<GateController>((g, c, pz) =>
		{
			c.CompletedBool = B("GateDone"); c.PlaySound = B("GateSound"); c.Lock1 = c.Lock2 = c.Lock3 = true;
			// Walls at x ±300 are 20 wide and 600 tall; walls at y ±300 are 600 wide and 20 tall.
			foreach (Vector3 w in new[] { new Vector3(-300, 0, 0), new Vector3(300, 0, 0), new Vector3(0, 300, 0), new Vector3(0, -300, 0) })
				Box("Wall", g.transform, w, w.x == 0 ? 600 : 20, w.x == 0 ? 20 : 600);
			// Loops are 10-by-10 triggers on layer 2: loop 1 at (-20, 0), loop 2 at (-30, 90),
			// loop 3 at (20, 0).
			foreach (var (id, at) in new[] { (1, new Vector3(-20, 0, 0)), (2, new Vector3(-30, 90, 0)), (3, new Vector3(20, 0, 0)) })
				Box("Loop", g.transform, at, 10, 10, 2, true).Add<GateLoop>("Controller", c, "ID", id);
			// Snake A (pz.P[0]) spans x -50 to 50 and y -10 to 10; snake B (pz.P[1]) spans x -40
			// to -20 and y 12 to 112, covering loop 2 and A's sensor at (-30, 20).
			foreach (var (at, xLock) in new[] { (Vector3.zero, false), (new Vector3(-30, 62, 0), true) })
				pz.P.Add(Box(xLock ? "SnakeB" : "SnakeA", g.transform, at, xLock ? 20 : 100, xLock ? 100 : 20, 8, false, 60).Add<AudioSource>().gameObject);
			Box("Body", pz.P[0].transform, Vector3.zero, 96, 16);
			Box("Body", pz.P[1].transform, new Vector3(-30, 62, 0), 16, 96);
			Box("Sensor", pz.P[0].transform, new Vector3(-30, 20, 0), 10, 10, 2, true).Add<PassThrough>("ID", 1);
			for (int i = 0; i < 2; i++)
				pz.P[i].Add<SnakePiece>("Controller", c, "XLock", i == 1, "Mask", (LayerMask)(1 | 1 << 15), "FinishVectors", new List<Vector3> { new Vector3(i == 0 ? 100 : -30, i == 0 ? 0 : 162, 0) });
			c.Snakes = pz.P.Select(p => p.GetComponent<SnakePiece>()).ToList();
			// B is listed before A.
			c.CompleteList = new List<SnakePiece> { c.Snakes[1], c.Snakes[0] };
			pz.Done = () => c.CompletedBool.Value;
		});
	}

	/// <summary>The player drags from one world point to another and holds a moment before letting go.</summary>
	static void Slide(Vector3 from, Vector3 to)
	{
		Host.MouseMove(Camera.main.WorldToScreenPoint(from));
		Host.MouseDown();
		Host.Frame();
		for (int i = 1; i <= 5; i++) { Host.MouseMove(Camera.main.WorldToScreenPoint(Vector3.Lerp(from, to, i / 5f))); Host.Frame(); }
		Host.Frames(3);
		Host.MouseUp();
		Host.Frames(3);
	}

	[Fact]
	public void J69_Gate_SlideSnakesOutOfTheLoops()
	{
		Pz pz = Gate();
		// B at y 162 spans 112 to 212, clear of loop 2 (85 to 95) and of the sensor.
		Slide(new Vector3(-30, 62, 0), new Vector3(-30, 162, 0));
		Assert.Equal(162f, pz.P[1].transform.position.y);
		Assert.False(pz.Done());
		// A at x 100 spans 50 to 150, clear of both loops at x -20 and 20.
		Slide(Vector3.zero, new Vector3(100, 0, 0));
		Assert.Equal(100f, pz.P[0].transform.position.x);
		Assert.True(pz.Done());
		Assert.Null(Zoomup.Current);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J69_Gate_SnakeCrossedByAnotherCannotBePickedUp()
	{
		Pz pz = Gate();
		// With B still over its sensor, A cannot be picked up and stays at x 0.
		Slide(Vector3.zero, new Vector3(100, 0, 0));
		Assert.Equal(0f, pz.P[0].transform.position.x);
		Assert.False(pz.Done());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J69_Gate_LoopHeldByASecondBodyStaysLocked()
	{
		Pz pz = Gate();
		// A third snake below snake A; its body also lies in loop 3.
		GameObject c = Box("SnakeC", pz.C.transform, new Vector3(20, -50, 0), 20, 100, 8, false, 60);
		c.Add<AudioSource>();
		Box("Body", c.transform, new Vector3(20, -50, 0), 16, 96);
		// Snake C has no finish points and is not in CompleteList.
		c.Add<SnakePiece>("Controller", pz.C, "XLock", true, "Mask", (LayerMask)(1 | 1 << 15), "FinishVectors", new List<Vector3>());
		Host.Frames(2);
		Slide(new Vector3(-30, 62, 0), new Vector3(-30, 162, 0));
		Slide(Vector3.zero, new Vector3(100, 0, 0));
		Assert.Equal(100f, pz.P[0].transform.position.x);
		Assert.False(pz.Done());
		// Sliding C down 100 puts it at y -200 to -100, off loop 3 (y -5 to 5), and only then is
		// the gate expected to complete.
		Slide(new Vector3(20, -50, 0), new Vector3(20, -150, 0));
		Assert.True(pz.Done());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J69_Gate_SlideSoundStopsWhenReleasedMidSlide()
	{
		Pz pz = Gate();
		AudioSource sound = pz.P[1].audio;
		sound.clip = Clip();
		Camera cam = Camera.main;
		// A second after this drag, B must be at y 162 and its slide sound must have stopped.
		Host.Drag(cam.WorldToScreenPoint(new Vector3(-30, 62, 0)), cam.WorldToScreenPoint(new Vector3(-30, 162, 0)), 5);
		Host.RunFor(1f);
		Assert.Equal(162f, pz.P[1].transform.position.y);
		Assert.False(sound.isPlaying);
		Assert.Empty(Host.Errors);
	}

	// ---- Skip: the full hint button solves each through its own Skip ----
	static readonly Dictionary<string, Func<Pz>> s_games = new Dictionary<string, Func<Pz>>
	{
		{ "J62", () => DoorBlock() }, { "J63", DoorDial }, { "J64", Egg }, { "J65", EyeBoss },
		{ "J66", () => EyeRing() }, { "J67", Face }, { "J68", Flute }, { "J69", Gate },
	};

	[Theory]
	[InlineData("J62")][InlineData("J63")][InlineData("J64")][InlineData("J65")]
	[InlineData("J66")][InlineData("J67")][InlineData("J68")][InlineData("J69")]
	public void Skip_FullHintButtonSolves(string job)
	{
		// s_games maps each job to its builder; DoorBlock and EyeRing are wrapped in lambdas
		// because their optional parameters stop them converting to Func<Pz> as method groups.
		Pz pz = s_games[job]();
		Host.RunFor(1.5f);
		// After 1.5 s the hint meter must be full, so the single click uses the full skip.
		Assert.Equal(1f, HintStatus.Fullness);
		Kit.Click(pz.Hint);
		Host.RunFor(80f);
		Assert.True(pz.Done(), string.Join("\n", Host.Errors));
		Assert.Empty(Host.Errors);
		Assert.Single(Host.Logs, l => l.Contains("### Start Minigame"));
		// For J63 the first 12 tiles must read three of each element in order, with Air filling
		// the gap.
		if (job == "J63") Assert.Equal("Water Water Water Air Air Air Earth Earth Earth Fire Fire Fire", string.Join(" ", ((DoorDialController)pz.C).Tiles.Take(12).Select(t => t.name)));
	}
}

/*
 * Builds nine minigames (J78-J86) in fresh test scenes and plays them through simulated mouse
 * clicks and drags. The tests check solving paths, refused moves, progress kept across closing the
 * zoom-up, and the hint button's help and skip. Base makes the scene and hint button. Each builder
 * then creates its pieces, most inside the zoom-up made by Pz<T>, and returns a predicate that
 * reads the puzzle's completion flag or probe. Tests find objects by name through O, turn world
 * points into screen points through S, and run time between moves so animations and state changes
 * can finish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Minigames J78-J86 played through the mouse: each scene is built as data, the zoom-up opened,
/// the moves given as clicks and drags.
/// </summary>
public class MinigameTests4
{
	// ---- shared scene builders ----

	/// <summary>A fresh scene with the hint button and what it needs.</summary>
	static void Base()
	{
		Kit.NewScene();
		Kit.HintButton();
	}

	/// <summary>
	/// The PZ pattern: a zoom-up "Zoom" holding the puzzle object (MetaState with one state, the
	/// controller with its MinigameInfo for "Zoom"); setup adds the pieces. The zoom-up is opened.
	/// </summary>
	static void Pz<T>(Action<GameObject, T> setup) where T : MonoBehaviour
	{
		// The zoom-up is named Zoom to match ZoomupName below; the puzzle object is named Puzzle,
		// which tests look up with O.
		GameObject zoom = Kit.Obj("Zoom", null, default(Vector3), g => g.Add<Zoomup>());
		Kit.Obj("Puzzle", zoom.transform, default(Vector3), g =>
		{
			g.Add<MetaState>("m_states", new[] { new MetaState.StateInfo() });
			T c = g.Add<T>("m_stateInfo", new[] { new MinigameInfo { ZoomupName = "Zoom" } }, "Instructions", Kit.Asset<TaggedText>("Instructions"));
			setup(g, c);
		});
		zoom.GetComponent<Zoomup>().Open();
		Host.Frames(2);
	}

	static StateBool Bool(string name, bool value = false)
	{
		StateBool b = Kit.Asset<StateBool>(name);
		b.Value = value;
		return b;
	}

	/// <summary>A completion queue whose one action reports to a probe.</summary>
	static ActionQueue Queue(out Probe probe)
	{
		GameObject q = Kit.Obj("Done Queue", null, default(Vector3), g =>
		{
			g.Add<ActionQueue>();
			g.Add<SendMessageAction>("Target", g, "FunctionName", "Hit");
		});
		// The probe is added once the object exists, beside the action whose Target is that same
		// object.
		probe = q.AddComponent<Probe>();
		return q.GetComponent<ActionQueue>();
	}

	/// <summary>
	/// A square box collider of the given size (60 by default) at (x, y, 0).
	/// </summary>
	static GameObject Piece(string name, Transform parent, float x, float y, float size = 60) { return Kit.Obj(name, parent, new Vector3(x, y, 0), g => g.Box(size, size)); }
	/// <summary>
	/// Finds the first object with that name, so the tests look up only names that are unique in
	/// the scene.
	/// </summary>
	static GameObject O(string name) { return GameObject.Find(name); }
	static Vector2 S(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }
	static void DragW(Vector3 from, Vector3 to) { Host.Drag(S(from), S(to), 6); }
	/// <summary>
	/// Each click is followed by 1.5 s so its move finishes before the next click.
	/// </summary>
	static void Clicks(params string[] names) { foreach (string n in names) { Kit.Click(O(n)); Host.RunFor(1.5f); } }

	// J78: 3x3 sliding tiles; list order = starting cells; the piece in cell 8 is "Piece 9".
	static Func<bool> Shuffle()
	{
		StateBool done = Bool("ShuffleDone");
		Pz<PortraitShuffleController>((g, c) =>
		{
			var parents = new List<Transform>();
			var pieces = new List<PortaitShuffleInput>();
			for (int k = 0; k < 9; k++)
			{
				// Cells go row by row from the top left, 165 apart: k = 7 gives (0, -165).
				float x = -165 + 165 * (k % 3), y = 165 - 165 * (k / 3);
				parents.Add(Kit.Obj("Cell " + (k + 1), g.transform, new Vector3(x, y, 0)).transform);
				// Cells 1-8 get pieces: k 0-6 become Piece 1-7 and k 7 becomes Piece 9, leaving
				// Cell 9 at (165, -165) empty.
				if (k < 8)
					pieces.Add(Piece("Piece " + (k < 7 ? k + 1 : 9), g.transform, x, y, 150).Add<PortaitShuffleInput>("Controller", c));
			}
			// SkipOrder holds one move, index 8; OpenPosX and OpenPosY are both 2, the
			// bottom-right cell in this layout.
			g.Add<PortraitShuffleController>("Pieces", pieces, "PieceParents", parents, "CompletedBool", done, "SkipOrder", new List<int> { 8 }, "OpenPosX", 2, "OpenPosY", 2);
		});
		return () => done.Value;
	}

	// J79: sliders cycling 4,3,2,...; slider 0 ends at 3 (one step), slider 1 at 2 (two steps).
	static Func<bool> PortraitSliders(StateBool itemUsed)
	{
		StateBool done = Bool("SlidersDone");
		Pz<PortraitSliderController>((g, c) =>
		{
			var sliders = new List<PortraitSliderInput>();
			for (int i = 0; i < 2; i++)
				sliders.Add(Kit.Obj("Slider " + i, g.transform, new Vector3(-100 + 200 * i, 0, 0), s =>
				{
					s.Box(50, 150).AddComponent<Animation>().AddClip(new AnimationClip("Slide", 1f), "Slide");
					Sprite glow = Kit.Obj("Glow", s.transform).AddComponent<Sprite>();
					// EndPos is 3 for slider 0 and 2 for slider 1; each slider has a one-second
					// Slide clip and its own Glow sprite.
					s.Add<PortraitSliderInput>("Controller", c, "EndPos", 3 - i, "AnimName", "Slide", "GlowSprite", glow);
				}).GetComponent<PortraitSliderInput>());
			c.gameObject.Add<PortraitSliderController>("Sliders", sliders, "ItemUsed", itemUsed, "Complete", done);
		});
		return () => done.Value;
	}

	// J80: three bars (locks 1-3) start inside their CompleteMin..Max range (locked); bar 2 is
	// blocked by a vertical slider; walls frame the board.
	static Func<bool> SliderBars()
	{
		StateBool done = Bool("BarsDone");
		Pz<SliderController>((g, c) =>
		{
			// Walls at x ±300 and y ±300 enclose the board.
			Kit.Obj("Wall L", g.transform, new Vector3(-300, 0, 0), w => w.Box(20, 500));
			Kit.Obj("Wall R", g.transform, new Vector3(300, 0, 0), w => w.Box(20, 500));
			Kit.Obj("Wall T", g.transform, new Vector3(0, 300, 0), w => w.Box(700, 20));
			Kit.Obj("Wall B", g.transform, new Vector3(0, -300, 0), w => w.Box(700, 20));
			var bars = new List<Bars>();
			for (int i = 1; i <= 3; i++)
				bars.Add(Kit.Obj("Bar " + i, g.transform, new Vector3(-200, 200 - 100 * i, 0), b => b.Box(60, 40).Add<Bars>(
					"Controller", c, "ID", i, "CompleteMin", -260f, "CompleteMax", 0f, "FinishVectors", new List<Vector3> { new Vector3(150, 200 - 100 * i, 0) })).GetComponent<Bars>());
			// The block spans x -15 to 15 and y -30 to 30, so it stands only in bar 2's row; it is
			// x-locked and its finish point is y 200.
			Sliders slider = Kit.Obj("Block", g.transform, Vector3.zero, b => b.Box(30, 60).Add<Sliders>(
				"Controller", c, "XLock", true, "FinishVectors", new List<Vector3> { new Vector3(0, 200, 0) })).GetComponent<Sliders>();
			var sliders = new List<Sliders> { slider };
			g.Add<SliderController>("SliderList", sliders, "SkipOrder", sliders, "SkipBars", bars, "CompletedBool", done);
		});
		return () => done.Value;
	}

	// J81: two layers of two pieces; layer 1 is swapped, layer 2 in place.
	static Func<bool> StainedGlass()
	{
		StateBool done = Bool("GlassDone");
		Pz<StainedGlassController>((g, c) =>
		{
			Func<string, int, int, int, StainedGlassInput> glass = (name, side, cur, fin) => Kit.Obj(name, g.transform, new Vector3(-150 + 100 * cur, 150 - 100 * side, 0), p =>
			{
				p.Box(60, 60).AddComponent<MeshRenderer>();
				p.Add<HoverGlow>("m_renderer", new Renderer[0]);
				GameObject art = Kit.Obj("Art", p.transform, p.transform.position, a => a.Add<Sprite>("m_spriteUV", Kit.Asset<SpriteUV>(name)));
				Kit.Obj("Glow", art.transform, p.transform.position, a => a.Add<Sprite>());
				p.Add<StainedGlassInput>("Controller", c, "Side", side, "CurrentPosition", cur, "FinalPosition", fin);
			}).GetComponent<StainedGlassInput>();
			g.Add<StainedGlassController>("SpriteTransformsLayer1", new List<StainedGlassInput> { glass("Glass 1a", 1, 1, 2), glass("Glass 1b", 1, 2, 1) },
				"SpriteTransformsLayer2", new List<StainedGlassInput> { glass("Glass 2a", 2, 1, 1), glass("Glass 2b", 2, 2, 2) },
				"Complete", done, "ItemUsed", Bool("GlassItem", true));
		});
		return () => done.Value;
	}

	// J82: six levers (Start sets 0, 3, 5); the goal also wants lever 1; one box (its column at x 120), one wheel.
	static Func<bool> Stretch()
	{
		StateBool done = Bool("StretchDone");
		Pz<StretchController>((g, c) =>
		{
			var levers = new List<StateBool>();
			// Lever i sits at x -250 + 80i, y 150, and writes its own StateBool.
			for (int i = 0; i < 6; i++)
			{
				StateBool lever = Bool("Lever " + i);
				levers.Add(lever);
				Piece("Lever " + i, g.transform, -250 + 80 * i, 150).Add<LeverInput>("LeverBool", lever);
			}
			Piece("Wheel", g.transform, 0, -200).Add<WheelInput>("Controller", c, "Hidden", Bool("WheelHidden"));
			// Per the two tests, the box rises toward CorrectEnd 100 when lever 1 matches
			// CorrectValue, and toward WrongEnd 50 otherwise.
			GameObject box = Kit.Obj("Box", g.transform, new Vector3(120, 0, 0), b => b.Add<BoxOpen>("CorrectEnd", 100f, "WrongEnd", 50f, "StrengthBool", levers[1], "CorrectValue", true, "Controller", c));
			// FinalValues want levers 0, 1, 3 and 5 on.
			g.Add<StretchController>("CurrentValues", levers, "FinalValues", new List<bool> { true, true, false, true, false, true }, "Boxes", new List<GameObject> { box }, "Complete", done);
		});
		return () => done.Value;
	}

	// J83: 28 pegs in a row, each next to its neighbours; the string starts 0 -> 1.
	static Func<bool> StringPegs()
	{
		Probe probe;
		ActionQueue queue = Queue(out probe);
		GameObject prefab = Kit.Obj("String Piece");
		Pz<StringController>((g, c) =>
		{
			var pegs = new List<Transform>();
			for (int i = 0; i < 28; i++)
			{
				// Pegs are 15 units square and 20 apart from x -270, so peg 27 is at 270.
				GameObject peg = Piece("Peg " + i, g.transform, -270 + 20 * i, 0, 15);
				// Each peg gets Head and Anchor children at its own position.
				Kit.Obj("Anchor", Kit.Obj("Head", peg.transform, peg.transform.position).transform, peg.transform.position);
				peg.AddComponent<MeshRenderer>();
				peg.Add<HoverGlow>("m_renderer", new Renderer[0]);
				// Adjacents list only the neighbours, so the ends have one each: peg 0 has 1 and
				// peg 27 has 26.
				var adj = new List<int>();
				if (i > 0) adj.Add(i - 1);
				if (i < 27) adj.Add(i + 1);
				peg.Add<StringInput>("Controller", c, "PinID", i, "Adjacents", adj, "GlowRenderer", peg.GetComponent<MeshRenderer>());
				pegs.Add(peg.transform);
			}
			g.Add<StringController>("StringPrefab", prefab, "CorrectPegOrder", pegs, "Enabled", Bool("StringEnabled", true), "Complete", Bool("StringDone"),
				"CompleteQueue", queue, "Half", Bool("Half"), "Low", Bool("Low"), "Done", Bool("StringShown"));
		});
		// Solved means exactly one probe hit, so a second completion would make it false.
		return () => probe.Hits == 1;
	}

	// J84: five blocks, by default with A and B swapped; six letter groups.
	static Func<bool> Tablet(StateBool canPlay, string order = "BACDE", bool done = false)
	{
		Probe probe;
		ActionQueue queue = Queue(out probe);
		Pz<TabletController>((g, c) =>
		{
			var tiles = new List<Transform>();
			foreach (char n in order)
			{
				// Blocks go from x -200 in steps of 100 in the order string: BACDE puts B at -200
				// and A at -100.
				GameObject block = Piece("Block " + n, g.transform, -200 + 100 * tiles.Count, 0, 80);
				// Each block has a Stone child with 0.25 s Rise and Lower clips and a Glow under
				// the stone.
				GameObject stone = Kit.Obj("Stone", block.transform, block.transform.position, s =>
				{
					Animation a = s.AddComponent<Animation>();
					a.AddClip(new AnimationClip("Rise", 0.25f), "Rise");
					a.AddClip(new AnimationClip("Lower", 0.25f), "Lower");
				});
				Kit.Obj("Glow", stone.transform, block.transform.position);
				block.Add<TabletPiece>("Controller", c);
				tiles.Add(block.transform);
			}
			var letters = new List<GameObject>();
			for (int i = 0; i < 6; i++)
				letters.Add(Kit.Obj("Letters " + i, g.transform, default(Vector3), l => l.Add<LetterParent>("LetterChars", new List<string>(), "LetterGameObjects", new List<GameObject>())));
			// done preloads the Complete flag, so a test can check the layout of a game loaded as
			// solved.
			g.Add<TabletController>("Tiles", tiles, "LetterParents", letters, "CanPlay", canPlay, "Complete", Bool("TabletDone", done), "CompleteQueue", queue);
		});
		return () => probe.Hits == 1;
	}

	// J85: a liftable key opens a lock (shown open, and no more a target, once opened); a vase is a wrong target.
	static Func<bool> Assembly(out StateBool opened, Transform parent = null)
	{
		StateBool done = Bool("AssemblyDone"), effect = Bool("LockOpened");
		// opened hands out the reaction's effect flag, which also gates the lock's second state.
		opened = effect;
		Kit.Obj("Assembly", parent, default(Vector3), g =>
		{
			// part builds a 60-unit box with no states that can be lifted only when lift is true.
			Func<string, float, float, bool, AssemblyPart> part = (n, x, y, lift) => Piece(n, g.transform, x, y).Add<AssemblyPart>("m_states", new PartState[0], "m_canLift", lift);
			AssemblyPart key = part("Key", -200, 0, true), lck = part("Lock", 100, 0, false), vase = part("Vase", 100, 150, false);
			lck.gameObject.AddComponent<Sprite>();
			// State 0 needs nothing; state 1 needs the effect, disables the lock and shows Lock
			// Open.
			lck.m_states = new[] { new PartState { m_requirements = new StateBool[0] }, new PartState { m_requirements = new[] { effect }, m_disabled = true, m_appearance = Kit.Asset<SpriteUV>("Lock Open") } };
			// Holding the key over the lock sets the effect, with no other requirements.
			var reaction = new AssemblyReaction { m_activatedPart = lck, m_heldPart = key, m_requirements = new StateBool[0], m_effect = effect };
			g.Add<AssemblyPuzzle>("m_parts", new[] { key, lck, vase }, "m_reactions", new[] { reaction }, "m_completed", done);
		});
		Host.Frames(2);
		return () => done.Value;
	}

	// J86: pieces A (goal 0,0) and B (goal 100,0) join each other; with items they start unplaced.
	static Func<bool> Jigsaw(out StateString state, bool items = false)
	{
		StateBool done = Bool("JigsawDone");
		StateString s = state = Kit.Asset<StateString>("JigsawState");
		// The save string starts empty, and the camera is set to z -1000 before the pieces are
		// built.
		s.Value = "";
		Camera.main.transform.position = new Vector3(0, 0, -1000);
		Kit.Obj("Jigsaw", null, default(Vector3), g =>
		{
			// Drags are clamped to x -450 to 450 and y -350 to 350.
			GameObject dragger = Kit.Obj("Dragger", g.transform, default(Vector3), d => { d.Add<Draggable>("m_clampTo", new Rect(-450, -350, 900, 700)); d.Add<JigsawPieceDragger>(); });
			JigsawPiece a = Piece("A", g.transform, -200, 150, 90).Add<JigsawPiece>("m_goalPoint", new Vector2(0, 0));
			// A is built first so B can list it; A's join list is filled afterwards, which makes
			// the link two-way.
			JigsawPiece b = Piece("B", g.transform, 250, -150, 90).Add<JigsawPiece>("m_goalPoint", new Vector2(100, 0), "m_joinsWith", new[] { a });
			a.m_joinsWith = new[] { b };
			if (items)
				a.m_item = b.m_item = Kit.Asset<InventoryItem>("Shard");
			g.Add<JigsawPuzzle>("m_pieces", new[] { a, b }, "m_dragger", dragger.GetComponent<JigsawPieceDragger>(), "m_state", s, "m_completed", done);
		});
		Host.Frames(2);
		return () => done.Value;
	}

	// ---- J78 Portrait shuffle ----

	[Fact]
	public void Shuffle_SlidingThePieceIntoTheGapSolves()
	{
		Base();
		Func<bool> solved = Shuffle();
		Clicks("Piece 9");
		Assert.True(solved());
		// V3 counts positions within 1 unit as equal.
		Assert.Equal(new Vector3(165, -165, 0), O("Piece 9").transform.position, new V3());
		// The piece is reparented to the cell it slid into.
		Assert.Same(O("Cell 9").transform, O("Piece 9").transform.parent);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Shuffle_PieceAwayFromTheGapDoesNotMove()
	{
		Base();
		Func<bool> solved = Shuffle();
		// Neither Piece 1 nor Piece 5 borders the empty Cell 9, so both stay put.
		Clicks("Piece 1", "Piece 5");
		Assert.Equal(new Vector3(-165, 165, 0), O("Piece 1").transform.position);
		Assert.Equal(Vector3.zero, O("Piece 5").transform.position);
		Assert.False(solved());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Shuffle_HintWhileAPieceSlidesStillSolves()
	{
		Base();
		Func<bool> solved = Shuffle();
		Host.RunFor(2);
		// The hint is clicked while Piece 9 is still sliding, and the skip must still finish the
		// puzzle.
		Kit.Click(O("Piece 9"));
		Kit.Click(O("HintButton"));
		Host.RunFor(12);
		Assert.True(solved());
		Assert.Empty(Host.Errors);
	}

	// ---- J79 Portrait sliders ----

	[Fact]
	public void PortraitSliders_SteppingEachToItsEndSolves()
	{
		Base();
		Func<bool> solved = PortraitSliders(Bool("Used", true));
		// One click on slider 0 and two on slider 1 reach their ends of 3 and 2.
		Clicks("Slider 0", "Slider 1");
		Assert.False(solved());
		Clicks("Slider 1");
		Assert.True(solved());
		Assert.Null(Zoomup.Current);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PortraitSliders_ClicksBeforeTheItemIsUsedAreIgnored()
	{
		Base();
		StateBool used = Bool("Used");
		Func<bool> solved = PortraitSliders(used);
		// Clicks made while ItemUsed is false leave the sliders where they are, so the same three
		// clicks solve the puzzle once it turns true.
		Clicks("Slider 0", "Slider 1", "Slider 1");
		Assert.False(solved());
		used.Value = true;
		Clicks("Slider 0", "Slider 1", "Slider 1");
		Assert.True(solved());
		Assert.Empty(Host.Errors);
	}

	// ---- J80 Slider bars ----

	[Fact]
	public void SliderBars_MovingTheBlockThenTheBarsOpensTheLocks()
	{
		Base();
		Func<bool> solved = SliderBars();
		// Moving the block to y 200 clears bar 2's row; the y check allows one decimal place.
		DragW(Vector3.zero, new Vector3(0, 200, 0));
		Assert.Equal(200f, O("Block").transform.position.y, 1);
		// Bars 1 and 3 alone do not solve it; bar 2 reaching x 150 does.
		DragW(new Vector3(-200, 100, 0), new Vector3(150, 100, 0));
		DragW(new Vector3(-200, -100, 0), new Vector3(150, -100, 0));
		Assert.False(solved());
		DragW(new Vector3(-200, 0, 0), new Vector3(150, 0, 0));
		Assert.True(solved());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SliderBars_BarStopsShortOfTheBlockAndStaysLocked()
	{
		Base();
		Func<bool> solved = SliderBars();
		DragW(new Vector3(-200, 100, 0), new Vector3(150, 100, 0));
		DragW(new Vector3(-200, -100, 0), new Vector3(150, -100, 0));
		DragW(new Vector3(-200, 0, 0), new Vector3(150, 0, 0));
		// The block's left edge is at -15; the bar's half width is 30: limit -45, stopped at -46.
		Assert.Equal(-46f, O("Bar 2").transform.position.x, 2);
		Assert.False(solved());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SliderBars_RodInItsLockZoneHoldsTheLock_BarStopsAtTheBarItRunsInto()
	{
		Base();
		Func<bool> solved = SliderBars();
		SliderController c = O("Puzzle").GetComponent<SliderController>();
		O("Block").name = "Rod 3";
		// The lock zone and a short bar between bar 2's three rays (y 0 and +-19.9) are not seen by the rays.
		Kit.Obj("Lock 3", c.transform, new Vector3(0, 200, 0), z => { z.layer = 2; z.Box().Add<LockTrigger>("Controller", c); });
		// Bar 4 spans x 90 to 110 and y 5 to 15.
		Kit.Obj("Bar 4", c.transform, new Vector3(100, 10, 0), b => b.Box(20, 10).Add<Bars>("Controller", c));
		DragW(new Vector3(-200, 100, 0), new Vector3(150, 100, 0));
		DragW(new Vector3(-200, -100, 0), new Vector3(150, -100, 0));
		DragW(Vector3.zero, new Vector3(0, 200, 0));
		DragW(new Vector3(-200, 0, 0), new Vector3(150, 0, 0));
		// Bar 2 is released at the drag step where it met bar 4; Rod 3 in its zone has set lock 3 again.
		Assert.InRange(O("Bar 2").transform.position.x, 60f, 92f);
		Assert.False(solved());
		DragW(new Vector3(0, 200, 0), Vector3.zero);	// Rod 3 leaves the zone: lock 3 cleared
		Assert.True(solved());
		Assert.Empty(Host.Errors);
	}

	// ---- J81 Stained glass ----

	[Fact]
	public void StainedGlass_SwappingWithinTheLayerSolves()
	{
		Base();
		Func<bool> solved = StainedGlass();
		Clicks("Glass 1a", "Glass 1b");
		// A second pick within the same layer swaps the two, so Glass 1a moves to position 2.
		Assert.Equal(2, O("Glass 1a").GetComponent<StainedGlassInput>().CurrentPosition);
		Assert.True(solved());
		Assert.Null(Zoomup.Current);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void StainedGlass_SecondPickFromTheOtherLayerIsRejected()
	{
		Base();
		Func<bool> solved = StainedGlass();
		Clicks("Glass 1a", "Glass 2b");
		// A second pick from layer 2 leaves both pieces where they were.
		Assert.Equal(1, O("Glass 1a").GetComponent<StainedGlassInput>().CurrentPosition);
		Assert.Equal(2, O("Glass 2b").GetComponent<StainedGlassInput>().CurrentPosition);
		Assert.False(solved());
		Assert.Empty(Host.Errors);
	}

	// ---- J82 Stretch ----

	[Fact]
	public void Stretch_RightLeversThenWheelSolves()
	{
		Base();
		Func<bool> solved = Stretch();
		// With lever 1 on, the wheel sends the box up to between 95 and 100.
		Clicks("Lever 1", "Wheel");
		Host.RunFor(4);
		Assert.True(solved());
		Assert.InRange(O("Box").transform.position.y, 95f, 100f);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Stretch_WrongLeversBoxGoesWrongWayAndComesBack()
	{
		Base();
		Func<bool> solved = Stretch();
		// With lever 1 off, the box first reaches 40-50, then returns to 0-2 and keeps its x of
		// 120.
		Clicks("Wheel");
		Assert.InRange(O("Box").transform.position.y, 40f, 50f);
		Host.RunFor(4);
		Assert.InRange(O("Box").transform.position.y, 0f, 2f);
		Assert.Equal(120f, O("Box").transform.position.x, 1);
		Assert.False(solved());
		Assert.Empty(Host.Errors);
	}

	// ---- J83 String pegs ----

	[Fact]
	public void StringPegs_LacingEveryPegInOrderCompletes()
	{
		Base();
		Func<bool> solved = StringPegs();
		// The string starts at 0 -> 1, so clicks run from peg 2 through peg 27 with no waits
		// between them.
		for (int i = 2; i < 28; i++)
			Kit.Click(O("Peg " + i));
		Host.RunFor(0.5f);
		Assert.True(solved());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void StringPegs_LeavingAndReopeningTheZoomupKeepsTheLinks()
	{
		Base();
		Func<bool> solved = StringPegs();
		// Links to pegs 2 and 3 are made before the zoom-up is closed for a second and reopened,
		// and lacing from peg 4 must still complete.
		Clicks("Peg 2", "Peg 3");
		Zoomup zoom = O("Zoom").GetComponent<Zoomup>();
		zoom.Close();
		Host.RunFor(1);
		zoom.Open();
		Host.RunFor(1);
		for (int i = 4; i < 28; i++)
			Kit.Click(O("Peg " + i));
		Host.RunFor(0.5f);
		Assert.True(solved());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void StringPegs_SkipAfterSomeLinksCompletes()
	{
		Base();
		Func<bool> solved = StringPegs();
		Clicks("Peg 2", "Peg 3");
		// About 3 s have passed and the meter is expected to be full, so one click skips.
		Assert.Equal(1f, HintStatus.Fullness);
		Kit.Click(O("HintButton"));
		Host.RunFor(12);
		Assert.True(solved());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void StringPegs_OnlyUnusedNeighboursAreClickable()
	{
		Base();
		Func<bool> solved = StringPegs();
		StringController c = O("Puzzle").GetComponent<StringController>();
		// Peg 0 is already used and peg 5 is not adjacent, so the list keeps its one string; peg 2
		// then adds a second, and the used peg 1 adds none.
		Clicks("Peg 0", "Peg 5");
		Assert.Single(Kit.Get<List<GameObject>>(c, "Strings"));
		Clicks("Peg 2", "Peg 1");
		Assert.Equal(2, Kit.Get<List<GameObject>>(c, "Strings").Count);
		Assert.False(solved());
		Assert.Empty(Host.Errors);
	}

	// ---- J84 Tablet letters ----

	[Theory]
	[InlineData(1.5f, false)]
	[InlineData(0f, false)]		// both picks within the rise delay: one swap
	[InlineData(0.5f, true)]	// the first block picked again before the swap: ignored
	public void Tablet_SwappingAIntoPlaceCompletes(float pause, bool repick)
	{
		Base();
		Func<bool> solved = Tablet(Bool("CanPlay", true));
		Kit.Click(O("Block B"));
		Host.RunFor(pause);
		Kit.Click(O("Block A"));
		if (repick)
			Kit.Click(O("Block B"));
		Host.RunFor(3.5f);
		Assert.True(solved());
		// A ends at x -200, the first slot.
		Assert.Equal(-200f, O("Block A").transform.position.x, 0);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Tablet_HintWhileABlockIsHeldStillSolves()
	{
		Base();
		Func<bool> solved = Tablet(Bool("CanPlay", true));
		Host.RunFor(2);
		// C is already in its slot at x 0 and is held when the hint fires, and it must end there.
		Kit.Click(O("Block C"));
		Host.RunFor(0.5f);
		Kit.Click(O("HintButton"));
		Host.RunFor(12);
		Assert.True(solved());
		Assert.Equal(0f, O("Block C").transform.position.x, 0);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Tablet_LoadedCompleteSetsTheBlocksInOrder()
	{
		Base();
		// With Complete preloaded and order ACBDE, B is expected to move to x -100 and Tiles to be
		// reordered A to E.
		Tablet(Bool("CanPlay", true), "ACBDE", true);
		Assert.Equal(-100f, O("Block B").transform.position.x);
		Assert.Equal("Block A Block B Block C Block D Block E", string.Join(" ", Kit.Get<List<Transform>>(O("Puzzle").GetComponent<TabletController>(), "Tiles").ConvertAll(t => t.name)));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Tablet_ClicksBeforeItCanBePlayedAreIgnored()
	{
		Base();
		Func<bool> solved = Tablet(Bool("CanPlay"));
		// With CanPlay false, B keeps its x of -200.
		Clicks("Block B", "Block A");
		Host.RunFor(2);
		Assert.Equal(-200f, O("Block B").transform.position.x);
		Assert.False(solved());
		Assert.Empty(Host.Errors);
	}

	// ---- J85 Assembly ----

	[Fact]
	public void Assembly_KeyDraggedOntoLockCompletes()
	{
		Base();
		StateBool opened;
		Func<bool> solved = Assembly(out opened);
		DragW(new Vector3(-200, 0, 0), new Vector3(100, 0, 0));
		Assert.True(opened.Value);
		Assert.True(solved());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Assembly_KeyOnWrongTargetOrDroppedAnywhereFallsBack()
	{
		Base();
		StateBool opened;
		Func<bool> solved = Assembly(out opened);
		// The vase at (100, 150) is no target and (0, -200) holds no part, so each drop sends the
		// key back to (-200, 0).
		DragW(new Vector3(-200, 0, 0), new Vector3(100, 150, 0));
		Assert.Equal(new Vector3(-200, 0, 0), O("Key").transform.position);
		DragW(new Vector3(-200, 0, 0), new Vector3(0, -200, 0));
		Host.Frame();
		Assert.Equal(new Vector3(-200, 0, 0), O("Key").transform.position);
		Assert.False(opened.Value);
		Assert.False(solved());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Assembly_LockOpensAfterTheZoomupIsClosedAndOpenedAgain()
	{
		Base();
		// Here the assembly sits inside an open zoom-up; after it closes and reopens, the key must
		// still open the lock and the lock must show its open appearance.
		Zoomup zoom = Kit.Obj("Zoom", null, default(Vector3), g => g.Add<Zoomup>()).GetComponent<Zoomup>();
		zoom.Open();
		StateBool opened;
		Func<bool> solved = Assembly(out opened, zoom.transform);
		zoom.Close();
		Host.RunFor(1);
		zoom.Open();
		Host.RunFor(1);
		DragW(new Vector3(-200, 0, 0), new Vector3(100, 0, 0));
		Assert.True(solved());
		AssemblyPart lck = O("Lock").GetComponent<AssemblyPart>();
		Assert.Same(lck.m_states[1].m_appearance, lck.GetComponent<Sprite>().GetSpriteUV());
		Assert.Empty(Host.Errors);
	}

	// ---- J86 Jigsaw ----

	[Fact]
	public void Jigsaw_LockAThenJoinBCompletesAndSaves()
	{
		Base();
		StateString state;
		Func<bool> solved = Jigsaw(out state);
		// A dropped at (8, -6) snaps to its goal at (0, 0), and the state reads 0 p.
		DragW(new Vector3(-200, 150, 0), new Vector3(8, -6, 0));
		Assert.Equal(new Vector2(0, 0), (Vector2)O("A").transform.position);
		Assert.Equal("0 p", state.Value);
		Assert.False(solved());
		// B dropped at (110, 10) snaps to (100, 0) beside A, and both entries read 0.
		DragW(new Vector3(250, -150, 0), new Vector3(110, 10, 0));
		Assert.Equal(new Vector2(100, 0), (Vector2)O("B").transform.position);
		Assert.True(solved());
		Assert.Equal("0 0", state.Value);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Jigsaw_FarDropNeitherJoinsNorLocks_LockedPieceStays()
	{
		Base();
		StateString state;
		Func<bool> solved = Jigsaw(out state);
		// Neither drop is near a goal or a partner, so the state stays p p.
		DragW(new Vector3(250, -150, 0), new Vector3(-60, 150, 0));
		DragW(new Vector3(-200, 150, 0), new Vector3(-30, 0, 0));
		Assert.Equal("p p", state.Value);
		// A dropped near its goal locks, and a later drag from its spot leaves it at (0, 0).
		DragW(new Vector3(-30, 0, 0), new Vector3(5, 5, 0));
		Assert.Equal("0 p", state.Value);
		DragW(new Vector3(0, 0, 0), new Vector3(-200, -200, 0));
		Assert.Equal(new Vector2(0, 0), (Vector2)O("A").transform.position);
		Assert.False(solved());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Assembly_FullHintMeterGivesHelpThenTheFullSkipBarSolves()
	{
		Base();
		// Subtitles and HintOverlay let the first hint click show the reaction's hint line.
		Kit.Obj("Subtitles", null, default(Vector3), g => { g.Add<Subtitles>("m_characters", new SubtitleCharacter[0], "m_subtitleTransitionTime", 0.2f); g.Add<HintOverlay>(); });
		StateBool opened;
		Func<bool> solved = Assembly(out opened);
		// The only reaction gets a hint of one subtitle line that ends at 2 s.
		Kit.Set(UnityEngine.Object.FindObjectOfType<AssemblyPuzzle>().m_reactions[0], "m_hint", Kit.Asset<SubtitledAudio>("hint", "lines", new[] { new SubtitleLine { text = "The key fits the lock.", endTime = 2f } }));
		Host.RunFor(2f);
		// The first click shows the line without solving; two seconds later the meter is full and
		// the second click solves.
		Kit.Click(O("HintButton"));
		Host.RunFor(0.5f);
		Assert.NotNull(Host.Find("The key fits the lock."));
		Assert.False(solved());
		Host.RunFor(2f);
		Assert.Equal(1f, HintStatus.Fullness);
		Kit.Click(O("HintButton"));
		Host.RunFor(1f);
		Assert.True(solved() && opened.Value);
		Assert.Empty(Host.Errors);
	}

	// ---- J34 skip, for each minigame: the full hint button solves it through its own Skip ----

	[Theory]
	[InlineData("Shuffle")]
	[InlineData("PortraitSliders")]
	[InlineData("PortraitSlidersBeforeItem")]
	[InlineData("SliderBars")]
	[InlineData("StainedGlass")]
	[InlineData("Stretch")]
	[InlineData("StringPegs")]
	[InlineData("Tablet")]
	[InlineData("Jigsaw")]
	public void HintButton_SkipsTheMinigame(string game)
	{
		Base();
		StateString state;
		// PortraitSlidersBeforeItem checks that the skip also works while ItemUsed is false;
		// Jigsaw is built with items, so its pieces start unplaced.
		Func<bool> solved =
			game == "Shuffle" ? Shuffle() :
			game == "PortraitSliders" ? PortraitSliders(Bool("Used", true)) :
			game == "PortraitSlidersBeforeItem" ? PortraitSliders(Bool("Used")) :
			game == "SliderBars" ? SliderBars() :
			game == "StainedGlass" ? StainedGlass() :
			game == "Stretch" ? Stretch() :
			game == "StringPegs" ? StringPegs() :
			game == "Tablet" ? Tablet(Bool("CanPlay", true)) :
			Jigsaw(out state, true);
		// The first click gives help only; once the meter is full, two clicks follow before the
		// skip is given 12 s.
		Kit.Click(O("HintButton"));
		Host.RunFor(0.5f);
		Assert.False(solved());
		Host.RunFor(1.5f);
		Assert.Equal(1f, HintStatus.Fullness);
		Kit.Click(O("HintButton"));
		Kit.Click(O("HintButton"));
		Host.RunFor(12);
		Assert.True(solved());
		Assert.Empty(Host.Errors);
	}

	class V3 : IEqualityComparer<Vector3>
	{
		/// <summary>
		/// Vectors less than 1 unit apart count as equal; every hash is 0, so such pairs are never
		/// split apart by their hashes.
		/// </summary>
		public bool Equals(Vector3 a, Vector3 b) { return (a - b).magnitude < 1f; }
		public int GetHashCode(Vector3 v) { return 0; }
	}
}

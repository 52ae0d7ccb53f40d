using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Minigames J70-J77 played as a player plays them: the puzzle's zoom-up opened, clicks and drags
/// through the game's input, and the hint button's skip.
/// </summary>
public class MinigameTests3
{
	/// <summary>
	/// Frame resets these. xUnit runs one class's tests one after another, so tests never share
	/// them.
	/// </summary>
	static List<GameObject> P;                  // the clickable pieces, in builder order
	static Dictionary<string, StateBool> S;     // the puzzle's state variables by name
	static GameObject Hint;

	/// <summary>
	/// Stores the state in S under its name, replacing any earlier one; tests read states back
	/// through S.
	/// </summary>
	static StateBool B(string name) { return S[name] = Kit.Asset<StateBool>(name); }
	static List<StateBool> Bs(string name, int n) { return Enumerable.Range(0, n).Select(i => B(name + i)).ToList(); }

	static GameObject Anim(GameObject g, params string[] clips)
	{
		Animation a = g.AddComponent<Animation>();
		foreach (string c in clips) a.AddClip(new AnimationClip(c, 0.5f), c);
		// Returns the object, not the Animation, so builders can chain Add on it.
		return g;
	}

	static GameObject Piece(string name, Transform parent, float x, float y, Action<GameObject> setup)
	{
		GameObject g = Kit.Obj(name, parent, new Vector3(x, y, 0), o => { o.Box(40, 40); setup(o); });
		// P keeps build order, and Play and the tests index pieces by it.
		P.Add(g);
		return g;
	}

	/// <summary>A completion queue whose one step spawns "Reward(Clone)".</summary>
	static ActionQueue Queue()
	{
		// The reward sits far off at y 5000. Unity names the spawned copy "Reward(Clone)", which
		// QueueRan looks for.
		GameObject reward = Kit.Obj("Reward", null, new Vector3(0, 5000, 0));
		return Kit.Obj("Queue", null, default(Vector3), g => { g.Add<ActionQueue>(); g.Add<SpawnObjectAction>("m_objectToSpawn", reward); }).GetComponent<ActionQueue>();
	}
	static bool QueueRan() { return GameObject.Find("Reward(Clone)") != null; }

	/// <summary>
	/// Maps world to screen with the origin at the centre of a 1024x768 screen, one unit to a
	/// pixel: (0, 0) becomes (512, 384).
	/// </summary>
	static Vector2 Screen(float x, float y) { return new Vector2(x + 512, y + 384); }

	/// <summary>
	/// The PZ frame: difficulty, lockout, hint status, instruction, hint button, and the zoom-up "ZU"
	/// holding the puzzle (MetaState + controller + pieces from game), opened. Returns the result check.
	/// </summary>
	static Func<bool> Frame(Func<GameObject, Func<bool>> game)
	{
		Kit.NewScene();
		P = new List<GameObject>();
		S = new Dictionary<string, StateBool>();
		Hint = Kit.HintButton(30f);
		TaggedText t = Kit.Asset<TaggedText>("T", "text", "Do it");
		GameObject zoom = Kit.Obj("ZU", null, default(Vector3), g => g.Add<Zoomup>());
		Func<bool> done = null;
		Kit.Obj("Puzzle", zoom.transform, default(Vector3), g =>
		{
			g.Add<MetaState>("m_states", new[] { new MetaState.StateInfo() });
			done = game(g);
			// The controller is found only after game has built it, as the first IHintUser on the
			// puzzle, so each game must add its controller to p.
			MonoBehaviour c = g.GetComponents<MonoBehaviour>().First(m => m is IHintUser);
			Kit.Set(c, "m_stateInfo", new[] { new MinigameInfo { ZoomupName = "ZU" } });
			Kit.Set(c, "Instructions", t);
		});
		zoom.GetComponent<Zoomup>().Open();
		// The tests expect the controller to be the hint user two frames after opening.
		Host.Frames(2);
		return done;
	}

	/// <summary>Clicks the pieces in turn, giving each move its time.</summary>
	static void Play(float wait, params int[] pieces)
	{
		foreach (int i in pieces) { Kit.Click(P[i]); Host.RunFor(wait); }
	}

	// ---------------------------------------------------------------- per-game pieces

	/// <summary>J70: 3x3 spinners (list index x+3y, y=0 the top row), gears 0-7, the gap at (2,2).</summary>
	static Func<bool> Gears(GameObject p)
	{
		GearContoller c = p.Add<GearContoller>();
		var correct = new Dictionary<int, Vector2> { { 1, new Vector2(2, 0) }, { 2, new Vector2(2, 1) }, { 3, new Vector2(0, 0) }, { 6, new Vector2(0, 1) } };
		var gears = new List<GearSwap>();
		var spinners = new List<GameObject>();
		for (int i = 0; i < 9; i++)
		{
			int k = i;
			// Index i sits at column i%3, row i/3, 112 apart with row 0 on top: spinner 0 at
			// (-112, 112), spinner 8 at (112, -112).
			GameObject s = Kit.Obj("Spinner " + i, p.transform, new Vector3(112 * (i % 3 - 1), 112 * (1 - i / 3), 0), g => Anim(g, "Spin"));
			spinners.Add(s);
			// No gear on spinner 8, so cell (2,2) is the gap. Only gears 1, 2, 3 and 6 have a
			// target cell.
			if (i < 8)
				gears.Add(Piece("Gear " + i, s.transform, s.transform.position.x, s.transform.position.y, g => g.Add<GearSwap>("Controller", c,
					"CorrectPositions", correct.ContainsKey(k) ? new List<Vector2> { correct[k] } : new List<Vector2>())).GetComponent<GearSwap>());
		}
		var bars = Enumerable.Range(0, 4).Select(i => Kit.Obj("Bar " + i, p.transform, default(Vector3), g => Anim(g, "OpenLeft", "CloseLeft", "OpenRight", "CloseRight"))).ToList();
		// This is the gap's path through the solving clicks 5, 2, 1, 0, 3, 6, starting from (2,2).
		var order = new List<Vector2> { new Vector2(2, 1), new Vector2(2, 0), new Vector2(1, 0), new Vector2(0, 0), new Vector2(0, 1), new Vector2(0, 2) };
		p.Add<GearContoller>("Gears", gears, "Spinners", spinners, "Bars", bars, "Open1", B("Open1"), "Powered2", B("Powered2"), "Open3", B("Open3"),
			"Open4", B("Open4"), "Open6", B("Open6"), "CompletedBool", B("Done"), "OpenPosX", 2, "OpenPosY", 2, "SkipOrder", order);
		return () => S["Done"].Value;
	}

	/// <summary>J71: four rings of five clickers "Gem_r_k"; ring r is available at level r-1 and locked at level r.</summary>
	static Func<bool> Gems(GameObject p)
	{
		GemController c = p.Add<GemController>();
		List<StateBool> levels = Bs("Level", 5);
		for (int r = 1; r <= 4; r++)
			for (int k = 1; k <= 5; k++)
			{
				int rr = r;
				// rr is a per-pass copy. Ring r uses levels[r] as Lock and levels[r-1] as
				// Available.
				Piece("Gem_" + r + "_" + k, p.transform, -300 + 60 * k, 250 - 60 * r, g => g.Add<GemMouseUp>("controller", c, "Lock", levels[rr], "Available", levels[rr - 1]));
			}
		var objects = Enumerable.Range(0, 10).Select(i => Kit.Obj("Piece " + i, p.transform)).ToList();
		ActionQueue q = Queue();
		p.Add<GemController>("CircleLevels", levels, "CirclePieces", Bs("Piece", 10), "CircleObjects", objects, "GemUsed", B("GemUsed"), "CompleteQueue", q);
		return QueueRan;
	}
	/// <summary>
	/// Gems are found by name, so this works only while one such puzzle is in the scene.
	/// </summary>
	static void Gem(int ring, int pos) { Kit.Click(GameObject.Find("Gem_" + ring + "_" + pos)); Host.Frame(); }

	/// <summary>J72: three pairs side by side; each gem's Done is its pair's MatchBool, its child 0 the gem sprite.</summary>
	static Func<bool> GemMatch(GameObject p)
	{
		GemMatchController c = p.Add<GemMatchController>();
		List<StateBool> match = Bs("Match", 3);
		SpriteUV uv = Kit.Asset<SpriteUV>("GemUV");
		var inputs = new List<GemMatchInput>();
		string[] names = { "Ruby", "Ruby", "Opal", "Opal", "Jade", "Jade" };
		for (int i = 0; i < 6; i++)
		{
			// Neighbours share an ID (0-1 Ruby, 2-3 Opal, 4-5 Jade), and both gems of a pair use
			// its MatchBool as Done.
			int id = i / 2;
			GameObject gem = Piece(names[i], p.transform, -150 + 60 * i, 0, g => g.Add<GemMatchInput>("Controller", c, "Done", match[id], "ID", id));
			Kit.Obj("Sprite", gem.transform, gem.transform.position, g => g.Add<Sprite>("m_spriteUV", uv));
			inputs.Add(gem.GetComponent<GemMatchInput>());
		}
		p.Add<GemMatchController>("GemInputs", inputs, "MatchBools", match, "Complete", B("Done"));
		return () => S["Done"].Value;
	}
	/// <summary>
	/// A gem is shown when its sprite child has a UV set.
	/// </summary>
	static bool Shown(int gem) { return P[gem].transform.GetChild(0).GetComponent<Sprite>().GetSpriteUV() != null; }

	/// <summary>J73: 16 leaves on a ring, each sliding between RemovePos and InsertPos (40 units up).</summary>
	static Func<bool> Leaves(GameObject p)
	{
		LeafController c = p.Add<LeafController>();
		List<StateBool> bools = Bs("Leaf", 16);
		var leaves = new List<Transform>();
		for (int i = 0; i < 16; i++)
		{
			int k = i;
			// A 4x4 grid, 100 apart from (-200, 150). Each InsertPos is 40 above its RemovePos.
			Vector3 at = new Vector3(-200 + 100 * (i % 4), 150 - 100 * (i / 4), 0);
			leaves.Add(Piece("Leaf " + (i + 1), p.transform, at.x, at.y, g => g.Add<ToggleState>("ToggleBool", bools[k], "Controller", c, "ID", k + 1,
				"RemovePos", at, "InsertPos", at + new Vector3(0, 40, 0))).transform);
		}
		// Leaf IDs are 1-based: IDs 1, 4, 7, 9, 12, 15 are entries 0, 3, 6, 8, 11, 14, the pieces
		// the solving test clicks.
		var skip = new[] { 1, 4, 7, 9, 12, 15 }.Select(id => leaves[id - 1].GetComponent<ToggleState>()).ToList();
		p.Add<LeafController>("Leaves", leaves, "StateBools", bools, "ItemUsed", B("ItemUsed"), "CompleteBool", B("Done"), "m_completeAQ", Queue(), "SkipList", skip);
		return () => S["Done"].Value && QueueRan();
	}

	/// <summary>
	/// J74: rows 1, 2, 3 and 5 (4, 6, 8, 8 slots; 2, 4, 4, 4 beads), one bead out of place: row 3's first
	/// bead sits in slot 1 instead of 3. Row 3 spans x -200..150 (50 a slot) at y 0.
	/// </summary>
	static Func<bool> Beads(GameObject p)
	{
		LockController c = p.Add<LockController>();
		// Row 3's bead in slot 1 is the one out of place; slot 3 is its solved spot.
		var rows = new Dictionary<int, int[]> { { 1, new[] { 2, 3 } }, { 2, new[] { 2, 3, 4, 5 } }, { 3, new[] { 1, 4, 5, 6 } }, { 5, new[] { 2, 3, 6, 7 } } };
		// Indexed by row number; only entries 1, 2, 3 and 5 are read.
		int[] slots = { 0, 4, 6, 8, 8, 8 };
		for (int row = 1; row <= 8; row++)
		{
			var beads = new List<Bead>();
			if (rows.ContainsKey(row))
				foreach (int pos in rows[row])
				{
					int r = row, at = pos;
					// Slot pos sits at x -200 + 50·(pos-1) and the row at y 100·(3-row): row 3 at
					// y 0, slot 1 at x -200.
					beads.Add(Piece("Bead " + row + "." + pos, p.transform, -200 + 50 * (pos - 1), 100 * (3 - row), g =>
					{
						Anim(g, "Row " + r);
						g.AddComponent<AudioSource>();
						g.Add<Bead>("TotalPositions", slots[r], "CurrentPosition", at, "BeginPos", -200, "EndPos", -200 + 50 * (slots[r] - 1), "Row", r, "LockControl", c);
					}).GetComponent<Bead>());
				}
			// Every list from Row1 to Row8 is set, empty for rows without beads.
			Kit.Set(c, "Row" + row, beads);
		}
		p.Add<LockController>("LockBools", Bs("Lock", 8), "ColoumCount", new List<int>(new int[8]),
			"RequiredCount", new List<int> { 0, 1, 3, 3, 3, 3, 1, 0 }, "GameComplete", B("Done"));
		return () => S["Done"].Value;
	}
	/// <summary>Drags row 3's first bead (pressed where it was built) to slot x.</summary>
	static void DragBead(int slot) { Host.Drag(Screen(-200, 0), Screen(-200 + 50 * (slot - 1), 0), 6); Host.RunFor(0.5f); }

	/// <summary>J75: the dial at the origin, the locked dial, two chains; targets 2 then 4 (45° then 135°).</summary>
	static Func<bool> Numbers(GameObject p)
	{
		NumbersController c = p.Add<NumbersController>();
		NumbersInput spinner = Piece("Spinner", p.transform, 0, 0, g => { g.Box(200, 200); g.Add<NumbersInput>("Controller", c); }).GetComponent<NumbersInput>();
		NumbersInput locked = Kit.Obj("Locked", p.transform, new Vector3(300, 0, 0), g => g.Add<NumbersInput>("Controller", c, "InputLock", true)).GetComponent<NumbersInput>();
		NumbersChain chain2 = Kit.Obj("Chain 2", p.transform, new Vector3(-350, 0, 0), g => Anim(g, "Pull").Add<NumbersChain>("Controller", c)).GetComponent<NumbersChain>();
		NumbersChain chain = Piece("Chain 1", p.transform, -300, 0, g => Anim(g, "Pull").Add<NumbersChain>("Controller", c, "OtherChain", chain2.transform)).GetComponent<NumbersChain>();
		// The chains point at each other, so chain2's link can only be set once chain exists.
		chain2.OtherChain = chain.transform;
		// ItemUsed is set before the controller is added, so the dial is usable from the start.
		B("ItemUsed").Value = true;
		p.Add<NumbersController>("Complete", B("Done"), "ItemUsed", S["ItemUsed"], "SetBools", Bs("Set", 2), "TargetInts", new List<int> { 2, 4 },
			"ChainInput1", chain, "ChainInput2", chain2, "Spinner", spinner, "LockedSpinner", locked);
		return () => S["Done"].Value;
	}
	/// <summary>Turns the dial counterclockwise from one angle to another by dragging on its rim.</summary>
	static void Dial(float from, float to)
	{
		// Angles are in degrees, counterclockwise from +x, on radius 80, inside the 200-wide dial
		// box. 45° is about (56.6, 56.6) from the centre.
		Func<float, Vector2> rim = a => Screen(80 * Mathf.Cos(a * Mathf.Deg2Rad), 80 * Mathf.Sin(a * Mathf.Deg2Rad));
		Host.Drag(rim(from), rim(to), 8);
	}

	/// <summary>J76: the path's skip bools.</summary>
	static Func<bool> Path(GameObject p)
	{
		p.Add<PathfinderController>("SkipList", Bs("Path", 3), "CompletedBool", B("Done"));
		// Done alone is not enough; the skip must also set the last skip bool.
		return () => S["Done"].Value && S["Path2"].Value;
	}

	/// <summary>J77: the portrait's pieces and its completion launcher.</summary>
	static Func<bool> Portrait(GameObject p)
	{
		PromptableLauncher pl = Kit.Obj("Launcher", p.transform, default(Vector3), g => g.Add<PromptableLauncher>("m_actionQueue", Queue())).GetComponent<PromptableLauncher>();
		p.Add<PortraitController>("CompleteVars", Bs("Var", 2).ToArray(), "CompletedBool", B("Done"), "CompletePL", pl);
		// Completion runs through the launcher's queue, so the reward spawn is checked too.
		return () => S["Done"].Value && S["Var1"].Value && QueueRan();
	}

	static readonly Dictionary<string, Func<GameObject, Func<bool>>> Games = new Dictionary<string, Func<GameObject, Func<bool>>> {
		{ "Gears", Gears }, { "Gems", Gems }, { "GemMatch", GemMatch }, { "Leaves", Leaves }, { "Beads", Beads }, { "Numbers", Numbers },
		{ "Path", Path }, { "Portrait", Portrait } };

	// ---------------------------------------------------------------- J70 Sliding gears

	[Fact]
	public void Gears_slid_into_the_bar_cells_open_all_bars_with_power_and_complete()
	{
		Func<bool> done = Frame(Gears);
		// Each click slides a gear beside the gap into it. This leaves gears 1, 2, 3 and 6 on
		// (2,0), (2,1), (0,0) and (0,1).
		Play(1.5f, 5, 2, 1, 0, 3, 6);
		Assert.True(done());
		Assert.True(S["Open1"].Value && S["Open3"].Value && S["Open4"].Value && S["Open6"].Value && S["Powered2"].Value);
		Assert.Null(Zoomup.Current);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Gear_away_from_the_gap_stays_and_leaving_the_power_cell_cuts_power()
	{
		Func<bool> done = Frame(Gears);
		Vector3 at = P[0].transform.position;
		// Gear 0 at (0,0) is not beside the gap at (2,2), so it stays.
		Play(1.5f, 0);
		Assert.Equal(at, P[0].transform.position);
		Play(1.5f, 5, 2, 1);
		Assert.True(S["Open3"].Value && S["Open6"].Value);
		Assert.False(S["Powered2"].Value);
		Assert.False(done());
		Assert.Empty(Host.Errors);
	}

	// ---------------------------------------------------------------- J71 Gem circles

	[Fact]
	public void Gem_circles_chosen_ring_by_ring_start_the_completion_queue()
	{
		Func<bool> done = Frame(Gems);
		// Ring clicks count only once GemUsed is set.
		S["GemUsed"].Value = true;
		Host.Frame();
		// Rings 1 to 4 take clickers 3, 3, 1, 1.
		Gem(1, 3); Gem(2, 3); Gem(3, 1);
		Assert.False(done());
		Gem(4, 1);
		Host.Frames(2);
		Assert.True(done());
		Assert.True(S["Piece2"].Value && S["Piece5"].Value && S["Piece7"].Value);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Gem_clicks_before_the_gem_are_ignored_and_a_wrong_third_or_fourth_ring_resets()
	{
		Func<bool> done = Frame(Gems);
		Gem(1, 3);
		Assert.False(S["Level1"].Value);
		S["GemUsed"].Value = true;
		Host.Frame();
		Gem(1, 3); Gem(2, 3); Gem(3, 2);
		Assert.True(S["Level3"].Value && S["Piece8"].Value);
		Gem(4, 1);	// while the wrong third ring still shows
		// A wrong ring resets after a delay, and 3 s lets it fall back to level 0.
		Host.RunFor(3);
		Assert.False(done());
		Assert.False(S["Level1"].Value || S["Level2"].Value || S["Level3"].Value || S["Piece8"].Value);
		Assert.True(S["Level0"].Value && S["Piece0"].Value);
		// Ring 4 is not available at level 0, so this click does nothing.
		Gem(4, 1);
		Assert.False(done());
		Gem(1, 3); Gem(2, 3); Gem(3, 1); Gem(4, 2);
		Host.RunFor(3);
		Assert.False(S["Level1"].Value || S["Piece7"].Value || done());
		Gem(1, 3); Gem(2, 3); Gem(3, 1); Gem(4, 1);
		Host.Frames(2);
		Assert.True(done());
		Assert.Empty(Host.Errors);
	}

	// ---------------------------------------------------------------- J72 Gem match

	[Fact]
	public void Gem_pairs_revealed_together_all_match_and_complete()
	{
		Func<bool> done = Frame(GemMatch);
		Assert.False(Shown(0));
		Play(0.6f, 0, 1, 2, 3, 4);
		Assert.False(done());
		Play(0.6f, 5);
		Assert.True(done());
		Assert.True(Shown(0) && Shown(5));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Gem_mismatched_pair_hides_again_and_can_be_picked_again()
	{
		Func<bool> done = Frame(GemMatch);
		// 0.1 s apart, so both gems still show when checked; a second later both are hidden.
		Play(0.1f, 0, 2);
		Assert.True(Shown(0) && Shown(2));
		Host.RunFor(1);
		Assert.False(Shown(0) || Shown(2));
		Assert.False(S["Match0"].Value || S["Match1"].Value);
		Play(0.6f, 0, 1);
		Assert.True(S["Match0"].Value);
		Assert.False(done());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Gem_hint_after_a_first_pick_matches_every_pair()
	{
		Func<bool> done = Frame(GemMatch);
		Play(1.5f, 2);
		Kit.Click(Hint);
		Host.RunFor(40);
		Assert.True(done());
		Assert.True(S["Match0"].Value && S["Match1"].Value && S["Match2"].Value);
		Assert.Empty(Host.Errors);
	}

	// ---------------------------------------------------------------- J73 Leaf board

	[Fact]
	public void Leaves_flipped_in_threes_all_inserted_complete_and_start_the_queue()
	{
		Func<bool> done = Frame(Leaves);
		Host.RunFor(1);
		Assert.True(S["Leaf7"].Value && S["Leaf15"].Value && !S["Leaf3"].Value);
		Play(1.5f, 0, 3, 6, 8, 11);
		Assert.False(done());
		Play(1.5f, 14);
		Assert.True(S.Where(e => e.Key.StartsWith("Leaf")).All(e => e.Value.Value));
		Assert.True(done());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Leaf_click_while_leaves_move_is_ignored()
	{
		Func<bool> done = Frame(Leaves);
		Host.RunFor(1);
		// The second click lands while the first move is playing and must be ignored.
		Kit.Click(P[0]);
		Kit.Click(P[4]);
		Host.RunFor(1.5f);
		Assert.True(S["Leaf0"].Value && S["Leaf1"].Value && !S["Leaf15"].Value);
		Assert.False(S["Leaf3"].Value || S["Leaf4"].Value || S["Leaf5"].Value);
		Assert.False(done());
		Assert.Empty(Host.Errors);
	}

	// ---------------------------------------------------------------- J74 Bead lock

	[Fact]
	public void Bead_dragged_into_place_opens_every_lock_and_completes()
	{
		Func<bool> done = Frame(Beads);
		Assert.False(S["Lock3"].Value);
		DragBead(3);
		Assert.True(S.Where(e => e.Key.StartsWith("Lock")).All(e => e.Value.Value));
		Assert.True(done());
		Assert.Null(Zoomup.Current);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Bead_leaving_a_required_column_count_relocks_it()
	{
		Func<bool> done = Frame(Beads);
		DragBead(2);
		Assert.True(S["Lock0"].Value);
		Assert.False(S["Lock1"].Value);
		DragBead(1);
		Assert.False(S["Lock0"].Value);
		Assert.False(done());
		Assert.Empty(Host.Errors);
	}

	// ---------------------------------------------------------------- J75 Number dial

	[Fact]
	public void Number_dial_set_to_each_target_and_pulled_completes()
	{
		Func<bool> done = Frame(Numbers);
		Kit.Set(Zoomup.Current, "m_transitionTime", 1.5f);	// slower to close than the last number's 2 s glow
		Dial(0, 45);
		Play(2.5f, 1);
		Assert.True(S["Set0"].Value);
		Dial(45, 135);
		Play(2.5f, 1);
		Assert.True(S["Set1"].Value);
		Assert.True(done());
		Assert.Null(Zoomup.Current);
		Host.RunFor(1);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Number_chain_pulled_twice_takes_the_number_once()
	{
		Func<bool> done = Frame(Numbers);
		Dial(0, 45);
		// The second pull comes 0.3 s into the first, and only one number is taken.
		Play(0.3f, 1, 1);
		Host.RunFor(3);
		Assert.True(S["Set0"].Value);
		Assert.False(S["Set1"].Value || done());
		Dial(45, 135);
		Play(0.3f, 1, 1);
		Host.RunFor(3);
		Assert.True(done());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Number_locked_dial_resting_off_its_notches_turns_one_notch_on_a_pull()
	{
		Func<bool> done = Frame(Numbers);
		Transform locked = GameObject.Find("Locked").transform;
		locked.eulerAngles = new Vector3(0, 0, 330);
		Dial(0, 45);
		Play(5, 1);
		Assert.True(S["Set0"].Value);
		Assert.Equal(15f, locked.eulerAngles.z, 1);
		Host.RunFor(1);
		Assert.Equal(15f, locked.eulerAngles.z, 1);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Number_chain_pulled_off_target_sets_nothing()
	{
		Func<bool> done = Frame(Numbers);
		// 100° lies between the targets; the dial settles at 90° and sets nothing.
		Dial(0, 100);
		Play(2.5f, 1);
		Assert.Equal(90f, P[0].transform.eulerAngles.z, 1);
		Assert.False(S["Set0"].Value || done());
		Assert.Empty(Host.Errors);
	}

	// ---------------------------------------------------------------- J76 Pathfinder, J77 Portrait

	[Theory, InlineData("Path"), InlineData("Portrait")]
	public void Skip_only_puzzle_is_the_hint_user_only_while_its_zoomup_is_open(string game)
	{
		Func<bool> done = Frame(Games[game]);
		MonoBehaviour c = GameObject.Find("Puzzle").GetComponents<MonoBehaviour>().First(m => m is IHintUser);
		Assert.Same(c, HintStatus.RegisteredHintUser);
		// Closing the zoom-up must unregister the controller.
		Zoomup.Current.Close();
		Host.Frame();
		Assert.Null(HintStatus.RegisteredHintUser);
		Assert.False(done());
		Assert.Empty(Host.Errors);
	}

	// ---------------------------------------------------------------- J34 skip for all of them

	[Theory, InlineData("Gems"), InlineData("GemMatch"), InlineData("Leaves"), InlineData("Beads"), InlineData("Numbers")]
	public void Skipping_puzzle_is_no_hint_user_while_its_skip_runs(string game)
	{
		Func<bool> done = Frame(Games[game]);
		Host.RunFor(1.5f);
		Kit.Click(Hint);
		// Half a second into the skip, the controller is unregistered but the puzzle is not solved
		// yet.
		Host.RunFor(0.5f);
		Assert.Null(HintStatus.RegisteredHintUser);
		Assert.False(done());
		Host.RunFor(40);
		Assert.True(done());
		Assert.Empty(Host.Errors);
	}

	[Theory, InlineData("Gears"), InlineData("Gems"), InlineData("GemMatch"), InlineData("Leaves"), InlineData("Beads"),
		InlineData("Numbers"), InlineData("Path"), InlineData("Portrait")]
	public void Full_hint_button_skips_the_minigame(string game)
	{
		Func<bool> done = Frame(Games[game]);
		Assert.NotNull(HintStatus.RegisteredHintUser);
		Host.RunFor(1.5f);
		Kit.Click(Hint);
		Host.RunFor(40);
		Assert.True(done());
		// Every lockout the skip took must be released.
		Assert.Equal(0, SkippableLockout.Count);
		Assert.Empty(Host.Errors);
	}
}

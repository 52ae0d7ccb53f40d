/*
 * Plays each minigame built by MinigameScenes1 through simulated clicks, drags and hint presses.
 * Game time is advanced with Host.RunFor between steps so that slides, rises, turns and snaps can
 * finish. Each builder returns a done check reading the game's completion flag, whether the
 * zoom-up has closed, or both. Tests also compare piece order, positions and flags. NoErrors fails
 * a test on any log line not starting with "Log:". Hint tests run long enough for the automatic
 * skip to end, then check that no lockout remains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static MinigameScenes1;

/// <summary>
/// Minigames J53-J61 played as a player plays them: the zoom-up opened, pieces clicked and dragged
/// through HybridInput, the result read from the game's own flags and queues.
/// </summary>
public class MinigameTests1
{
	/// <summary>
	/// Callers pass a longer wait where a slide or rise must end before the next step.
	/// </summary>
	static void Click(Component c, float wait = 0.6f) { Kit.Click(c.gameObject); Host.RunFor(wait); }

	/// <summary>
	/// Clicks a world point; the bridge tests use it to drop or move a held plank.
	/// </summary>
	static void At(Vector3 world, float wait = 0.1f) { Host.ClickWorld(world); Host.RunFor(wait); }

	/// <summary>
	/// World-to-screen conversion through the main camera, used to build crown drags.
	/// </summary>
	static Vector2 Screen(float x, float y) { Vector3 s = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0)); return new Vector2(s.x, s.y); }

	/// <summary>
	/// Keys are found by the names the piano builder gives them, Key 1 to Key 4.
	/// </summary>
	static void Key(int id) { Click(GameObject.Find("Key " + id).transform); }

	static void NoErrors() { Assert.Empty(Host.Errors); Assert.DoesNotContain(Host.Logs, l => !l.StartsWith("Log:")); }

	[Fact]
	public void J53_PipesSwapIntoMirroredOrder()
	{
		Kit.NewScene();
		Func<bool> done = Pipes();
		var c = C<PipesController>();
		Assert.Same(c, HintStatus.RegisteredHintUser);
		// Pipes are named 1,2,6,4,5,3,5,4,3,2,1, so swapping index 2 (6) with index 5 (3) gives
		// 1,2,3,4,5,6,5,4,3,2,1.
		Transform first = c.Pipes[2];
		Click(first);
		Click(c.Pipes[5], 1.5f);
		// The first pipe clicked again while the two slide: ignored.
		Click(first, 2.5f);
		Assert.Equal("Pipe 3", c.Pipes[2].name);
		Assert.True(done());
		NoErrors();
	}

	[Fact]
	public void J53_PipesSamePipeAgainCancelsAndWrongSwapLeavesItUnsolved()
	{
		Kit.NewScene();
		Func<bool> done = Pipes();
		var c = C<PipesController>();
		Transform a = c.Pipes[2], b = c.Pipes[5];
		Click(a);
		// The second click on the same pipe drops the pick.
		Click(a);
		Click(b);
		// b and pipe 0 then swap, so b lands at index 0 while a stays at 2 and the order is not
		// mirrored.
		Click(c.Pipes[0], 4);
		Assert.Equal(new[] { b, a }, new[] { c.Pipes[0], c.Pipes[2] });
		Assert.False(done());
		NoErrors();
	}

	[Fact]
	public void J54_PianoKeysInOrderComplete()
	{
		Kit.NewScene();
		Func<bool> done = Piano();
		var c = C<PianoController>();
		// The default tune is 3, 1, 4, 2, and each right key raises the count.
		foreach (int k in c.KeyIDs) Key(k);
		Assert.Equal(4, c.CountState.Value);
		Host.RunFor(1.5f);
		Assert.True(done());
		NoErrors();
	}

	[Fact]
	public void J54_PianoIgnoresKeysBeforeItemAndResetsOnWrongKey()
	{
		Kit.NewScene();
		Func<bool> done = Piano(false);
		var c = C<PianoController>();
		// Before ItemUsed is set, keys do not count.
		Key(3);
		Assert.Equal(0, c.CountState.Value);
		c.ItemUsed.Value = true;
		Key(3);
		Key(1);
		Assert.Equal(2, c.CountState.Value);
		// 2 is wrong as the third note, where 4 is due, so the count resets to 0.
		Key(2);
		Assert.Equal(0, c.CountState.Value);
		Host.RunFor(1.5f);
		Assert.False(done());
		foreach (int k in c.KeyIDs) Key(k);
		Host.RunFor(1.5f);
		Assert.True(done());
		NoErrors();
	}

	[Fact]
	public void J54_PianoHintAfterSomeKeysPlaysTheRest()
	{
		Kit.NewScene();
		// Tune 1,2,1,2: after two right keys, the hint plays the remaining two and the count
		// reaches 4.
		Func<bool> done = Piano(true, 1, 2, 1, 2);
		var c = C<PianoController>();
		Key(1);
		Key(2);
		Kit.Click(GameObject.Find("HintButton"));
		Host.RunFor(10);
		Assert.Equal(4, c.CountState.Value);
		Assert.True(done());
		Assert.False(SkippableLockout.Active);
		NoErrors();
	}

	[Fact]
	public void J55_BridgePlanksDroppedInTheirWindowsComplete()
	{
		Kit.NewScene();
		Func<bool> done = Bridge();
		var c = C<BridgeController>();
		for (int i = 0; i < 4; i++)
		{
			// The click picks up plank i, and the drop at s_drops[i] places it; its FinalPositions
			// entry lies 20 above that point.
			Click(c.PlankSections[i], 0.1f);
			At(s_drops[i], 2);
			Assert.True(c.PlacedBools[i].Value);
		}
		Assert.True(done());
		NoErrors();
	}

	[Fact]
	public void J55_BridgePlankDroppedOutsideStaysOnThePointer()
	{
		Kit.NewScene();
		Func<bool> done = Bridge();
		var c = C<BridgeController>();
		Click(c.PlankSections[0], 0.1f);
		// Outside a window the plank stays held and follows each click point.
		At(new Vector3(200, 200, 0), 1);
		Assert.False(c.PlacedBools[0].Value);
		Assert.Equal(new Vector2(200, 200), (Vector2)c.PlankSections[0].position);
		At(new Vector3(250, 150, 0), 1);
		Assert.Equal(new Vector2(250, 150), (Vector2)c.PlankSections[0].position);
		At(s_drops[0], 2);
		Assert.True(c.PlacedBools[0].Value);
		Assert.False(done());
		NoErrors();
	}

	[Fact]
	public void J55_BridgeHintWhileHoldingAPlankSkipsOnce()
	{
		Kit.NewScene();
		Func<bool> done = Bridge();
		var c = C<BridgeController>();
		Host.RunFor(1.2f);
		Click(c.PlankSections[0], 0.1f);
		Kit.Click(GameObject.Find("HintButton"));
		Host.RunFor(1);
		// The skip unregisters the game from the hint status.
		Assert.Null(HintStatus.RegisteredHintUser);
		Host.RunFor(30);
		Assert.True(done());
		Assert.False(SkippableLockout.Active);
		// Exactly one start log is expected over the whole run, skip included.
		Assert.Single(Host.Logs, l => l.Contains("### Start Minigame"));
		NoErrors();
	}

	[Theory]
	[InlineData(0f)]
	[InlineData(-0.5f)] // turning toward 0 ends just below 360, as float drift leaves it
	public void J56_CirclesTurnedToZeroComplete(float tilt)
	{
		Kit.NewScene();
		Func<bool> done = Circles(true, tilt);
		var c = C<CircleController>();
		for (int round = 0; round < 3; round++)
		{
			// Each round clicks only spinners whose flag is still off, then waits for their turns
			// to end.
			foreach (Transform s in c.Spinners.Where((s, i) => !c.SpinnerBools[i].Value).ToList()) Click(s, 0.1f);
			Host.RunFor(1.5f);
		}
		Assert.True(c.SpinnerBools.All(b => b.Value));
		Assert.True(done());
		NoErrors();
	}

	[Fact]
	public void J56_CirclesIgnoreClicksBeforeUseAndWhileTurning()
	{
		Kit.NewScene();
		Func<bool> done = Circles(false);
		var c = C<CircleController>();
		Transform s = c.Spinners[0];
		float z = s.eulerAngles.z;
		// Before UsedBool is set, a click leaves the angle unchanged.
		Click(s, 1.5f);
		Assert.Equal(z, s.eulerAngles.z);
		c.UsedBool.Value = true;
		Click(s, 0.1f);
		Click(s, 1.5f);
		Assert.Equal(0, Mathf.RoundToInt(s.eulerAngles.z) % 360);
		Assert.True(c.SpinnerBools[0].Value);
		Assert.False(done());
		NoErrors();
	}

	[Fact]
	public void J57_CrestRegistersWhileItsZoomupIsOpen()
	{
		Kit.NewScene();
		Func<bool> done = Crest();
		var c = C<CrestController>();
		Assert.Same(c, HintStatus.RegisteredHintUser);
		// While the game is registered, the hint button works in skip mode.
		Assert.Equal(HintMode.SKIP, HintStatus.DetectCurrentMode());
		c.CompleteInt.Value = 5;
		// Closing the zoom-up unregisters the game; a count of 5 is short of the 13 that done
		// needs.
		Zoomup.Current.Close();
		Host.Frame();
		Assert.Null(HintStatus.RegisteredHintUser);
		Assert.False(done());
		NoErrors();
	}

	[Fact]
	public void J58_CrowSwapNeighboursOnEachRing()
	{
		Kit.NewScene();
		Func<bool> done = Crow();
		var c = C<CrowController>();
		// Ring 1 starts 2,1,3,4 and ring 2 starts 1,2,4,3; swapping slots 0-1 and 2-3 puts each
		// piece at its FinalPosition, and ring 3 already is.
		Click(c.SpriteTransformsLayer1[0], 0.2f);
		Click(c.SpriteTransformsLayer1[1], 1);
		Click(c.SpriteTransformsLayer2[2], 0.2f);
		Click(c.SpriteTransformsLayer2[3], 1);
		Assert.True(done());
		NoErrors();
	}

	[Fact]
	public void J58_CrowTapOnAnotherRingClearsThePick()
	{
		Kit.NewScene();
		Func<bool> done = Crow();
		var c = C<CrowController>();
		CrowInput a = c.SpriteTransformsLayer1[0], b = c.SpriteTransformsLayer1[1];
		Click(a, 0.2f);
		Click(c.SpriteTransformsLayer1[2], 0.2f);
		// The tap on ring 3 clears the ring-1 pick, so tapping b next only starts a new pick and
		// both keep positions 2 and 1.
		Click(c.SpriteTransformsLayer3[0], 0.2f);
		Click(b, 0.2f);
		Assert.Equal(new[] { 2, 1 }, new[] { a.CurrentPosition, b.CurrentPosition });
		// b tapped twice drops its pick; a then b swaps them to 1 and 2, which still leaves ring 2
		// unsolved.
		Click(b, 0.2f);
		Click(a, 0.2f);
		Click(b, 1);
		Assert.Equal(new[] { 1, 2 }, new[] { a.CurrentPosition, b.CurrentPosition });
		Assert.False(done());
		NoErrors();
	}

	[Fact]
	public void J58_CrowHintSkipPicksInPairsAndLeavesNoGlow()
	{
		Kit.NewScene();
		Func<bool> done = Crow();
		var c = C<CrowController>();
		Host.RunFor(1.2f);
		Kit.Click(GameObject.Find("HintButton"));
		Host.RunFor(15);
		Assert.True(done());
		// After the skip, each piece's glow sprite (child 0/0) has no UV, so no piece is left
		// highlighted.
		Assert.All(c.SpriteTransformsLayer1.Concat(c.SpriteTransformsLayer2).Concat(c.SpriteTransformsLayer3),
			p => Assert.Null(p.transform.GetChild(0).GetChild(0).GetComponent<Sprite>().GetSpriteUV()));
		NoErrors();
	}

	static void TurnUpright(float toAngle = 90)
	{
		// Turned 90 degrees, the crown puts its handle (80 above the pivot) at (-80, 0); the drag
		// ends at toAngle on the radius-80 circle, so 90 means (0, 80), upright.
		float r = toAngle * Mathf.Deg2Rad;
		Host.Drag(Screen(-80, 0), Screen(80 * Mathf.Cos(r), 80 * Mathf.Sin(r)), 9);
		Host.RunFor(0.2f);
	}

	[Fact]
	public void J59_CrownTurnedUprightThreeTimes()
	{
		Kit.NewScene();
		Func<bool> done = Crown();
		var c = C<CrownController>();
		for (int i = 0; i < 3; i++)
		{
			// Released at 0, 355 and 350 degrees: each snaps upright.
			TurnUpright(90 - 5 * i);
			// Each upright release sets the next lock flag; the crown is then turned away again
			// for the next round.
			Assert.True(c.LockBools[i].Value);
			c.CrownParent.eulerAngles = new Vector3(0, 0, 90);
		}
		Host.RunFor(1.5f);
		Assert.True(done());
		NoErrors();
	}

	[Fact]
	public void J59_CrownReleasedOffUprightSnapsAndLightGoesOut()
	{
		Kit.NewScene();
		Func<bool> done = Crown(false);
		var c = C<CrownController>();
		// Before the item is used, the drag leaves the crown at 90.
		TurnUpright();
		Assert.Equal(90, Mathf.RoundToInt(c.CrownParent.eulerAngles.z));
		c.ItemUsed.Value = true;
		// A handle at 50 degrees would put the crown at 320; the test expects it to settle at 315
		// with no light or lock set.
		TurnUpright(50);
		Assert.Equal(315, Mathf.RoundToInt(c.CrownParent.eulerAngles.z));
		Assert.False(c.LightBools[0].Value || c.LockBools[0].Value);
		Assert.False(done());
		NoErrors();
	}

	[Fact]
	public void J59_CrownSkipKeepsTheHintUserUnregistered()
	{
		Kit.NewScene();
		Func<bool> done = CrownOneTurnDone();
		Host.RunFor(1.2f);
		Kit.Click(GameObject.Find("HintButton"));
		Host.RunFor(1);
		Assert.Null(HintStatus.RegisteredHintUser);
		Host.RunFor(40);
		Assert.True(done());
		Assert.Single(Host.Logs, l => l.Contains("### Start Minigame"));
		NoErrors();
	}

	/// <summary>
	/// A crown with its first lock already done, so the full-hint test starts from a partly solved
	/// game.
	/// </summary>
	static Func<bool> CrownOneTurnDone()
	{
		Func<bool> done = Crown();
		TurnUpright();
		C<CrownController>().CrownParent.eulerAngles = new Vector3(0, 0, 90);
		return done;
	}

	/// <summary>
	/// Picks tile a, then tile b, and waits 3.5 s after the second click for the exchange to end.
	/// </summary>
	static void Swap(List<Transform> tiles, int a, int b) { Click(tiles[a], 0.8f); Click(tiles[b], 3.5f); }

	[Fact]
	public void J60_DialStonesSwappedIntoTheirRows()
	{
		Kit.NewScene();
		Func<bool> done = Dial();
		var c = C<DialController>();
		// Start has scrambled the stones, so the order differs from three each of Water, Fire,
		// Wind and Earth.
		Assert.NotEqual(s_rows.SelectMany(r => new[] { r, r, r }), c.Tiles.Select(t => t.name));
		for (int i = 0; i < 12; i++)
			if (c.Tiles[i].name != s_rows[i / 3]) Swap(c.Tiles, i, c.Tiles.FindIndex(i + 1, t => t.name == s_rows[i / 3]));
		Assert.True(c.Glows.All(g => g.Value));
		Assert.True(done());
		NoErrors();
	}

	[Fact]
	public void J60_DialIgnoresClicksDuringLockoutAndSameStoneLowers()
	{
		Kit.NewScene();
		Func<bool> done = Dial();
		var c = C<DialController>();
		string[] before = c.Tiles.Select(t => t.name).ToArray();
		Click(c.Tiles[0], 0.1f);
		// A picked stone holds the lockout while it rises.
		Assert.True(SkippableLockout.Active);
		// Tile 7 during the lockout is ignored; tile 0 again lowers it; the last click on 7 only
		// starts a pick, so nothing moves.
		Click(c.Tiles[7], 0.8f);
		Click(c.Tiles[0], 0.8f);
		Click(c.Tiles[7], 3);
		Assert.Equal(before, c.Tiles.Select(t => t.name));
		Assert.False(SkippableLockout.Active);
		Assert.False(done());
		NoErrors();
	}

	[Fact]
	public void J60_DialHintWhileAStoneRisesSkips()
	{
		Kit.NewScene();
		Func<bool> done = Dial();
		var c = C<DialController>();
		Host.RunFor(1.2f);
		Click(c.Tiles[1], 0.1f);
		Kit.Click(GameObject.Find("HintButton"));
		Host.RunFor(60);
		Assert.Equal(s_rows.SelectMany(r => new[] { r, r, r }), c.Tiles.Select(t => t.name));
		Assert.True(done());
		// A count of zero means every lockout taken during the rise and the skip was released.
		Assert.Equal(0, SkippableLockout.Count);
		NoErrors();
	}

	[Fact]
	public void J61_ThroneChessPiecesOrdered()
	{
		Kit.NewScene();
		Func<bool> done = Throne();
		var c = C<DialThroneController>();
		// Tiles are built as Queen, Rook, King, Pawn, Knight; swapping 0-1 and then 3-4 gives the
		// order of s_chess.
		Transform first = c.Tiles[0];
		Click(first, 0.8f);
		Click(c.Tiles[1], 1.5f);
		// The first tile clicked again while the two slide: ignored.
		Click(first, 2);
		Swap(c.Tiles, 3, 4);
		Assert.Equal(s_chess, c.Tiles.Select(t => t.name));
		Assert.True(done());
		NoErrors();
	}

	[Fact]
	public void J61_ThroneIgnoresClicksBeforeItemAndSameTileLowers()
	{
		Kit.NewScene();
		Func<bool> done = Throne(false);
		var c = C<DialThroneController>();
		string[] before = c.Tiles.Select(t => t.name).ToArray();
		// Before the item is used, the swap moves nothing.
		Swap(c.Tiles, 0, 1);
		c.ItemUsed.Value = true;
		Click(c.Tiles[0]);
		// Tile 0 clicked twice lowers it again; tile 1 then only starts a pick.
		Click(c.Tiles[0]);
		Click(c.Tiles[1], 3);
		Assert.Equal(before, c.Tiles.Select(t => t.name));
		Assert.False(done());
		NoErrors();
	}

	[Fact]
	public void J61_ThroneHintWhileATileRisesSkips()
	{
		Kit.NewScene();
		Func<bool> done = Throne();
		var c = C<DialThroneController>();
		Host.RunFor(1.2f);
		Click(c.Tiles[2], 0.1f);
		Kit.Click(GameObject.Find("HintButton"));
		Host.RunFor(30);
		Assert.Equal(s_chess, c.Tiles.Select(t => t.name));
		Assert.True(done());
		Assert.False(SkippableLockout.Active);
		NoErrors();
	}

	[Theory]
	[InlineData("Pipes"), InlineData("Piano"), InlineData("Bridge"), InlineData("Circles"), InlineData("Crest")]
	[InlineData("Crow"), InlineData("Crown"), InlineData("Dial"), InlineData("Throne")]
	public void J53to61_FullHintButtonSkipsTheMinigame(string game)
	{
		Kit.NewScene();
		// Builders keyed by game name; Crown starts with one lock already done.
		var games = new Dictionary<string, Func<Func<bool>>> { { "Pipes", Pipes }, { "Piano", () => Piano() }, { "Bridge", Bridge },
			{ "Circles", () => Circles() }, { "Crest", Crest }, { "Crow", Crow }, { "Crown", CrownOneTurnDone }, { "Dial", Dial }, { "Throne", () => Throne() } };
		Func<bool> done = games[game]();
		Host.RunFor(1.2f);
		Assert.False(done());
		Kit.Click(GameObject.Find("HintButton"));
		// 40 seconds lets the longest of these skips finish.
		Host.RunFor(40);
		Assert.True(done());
		Assert.False(SkippableLockout.Active);
		NoErrors();
	}
}

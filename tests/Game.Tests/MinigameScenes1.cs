using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Scenes of the minigames J53-J61 as their scene data hold them: the PZ frame (hint status and
/// button, instruction text, lockout, difficulty, the zoom-up "ZU" holding the minigame object with
/// its MetaState, controller and one MinigameInfo) and per game its pieces. Each game builder opens
/// the zoom-up and returns the check of the game's result.
/// </summary>
static class MinigameScenes1
{
	public static StateBool B(string name, bool value = false) { return Kit.Asset<StateBool>(name, "m_value", value); }

	public static List<StateBool> Bs(int n) { return Enumerable.Range(0, n).Select(i => B("b" + i)).ToList(); }

	public static T C<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

	/// <summary>A completion queue whose action closes the zoom-up, so a started queue shows as Zoomup.Current == null.</summary>
	public static ActionQueue Queue()
	{
		return Kit.Obj("Done", null, default(Vector3), g => { g.Add<SendMessageAction>("TargetName", "ZU", "FunctionName", "Close"); g.Add<ActionQueue>(); }).GetComponent<ActionQueue>();
	}

	public static bool Closed { get { return Zoomup.Current == null; } }

	/// <summary>The PZ frame with controller T (fields by name) on "Game" under "ZU"; pieces builds its pieces; the zoom-up is then opened and its transition run.</summary>
	public static T PZ<T>(Action<GameObject, T> pieces, params object[] fields) where T : MonoBehaviour
	{
		Kit.HintButton();
		TaggedText text = Kit.Asset<TaggedText>("t", "text", "Skip");
		T c = null;
		GameObject zu = Kit.Obj("ZU", null, default(Vector3), z => z.Add<Zoomup>());
		Kit.Obj("Game", zu.transform, new Vector3(0, 0, 10), g =>
		{
			g.Box(1000, 760).Add<MetaState>();
			c = g.Add<T>(fields);
			Kit.Set(c, "m_stateInfo", new[] { new MinigameInfo { ZoomupName = "ZU" } });
			Kit.Set(c, "Instructions", text);
			pieces(g, c);
		});
		Host.Frame();
		zu.GetComponent<Zoomup>().Open();
		Host.RunFor(0.6f);
		return c;
	}

	/// <summary>A piece at (x, y) with a collider and setup, and a child 0 "Art" with Rise/Lower clips.</summary>
	public static Transform Tile(string name, GameObject parent, float x, float y, Action<GameObject> setup)
	{
		return Kit.Obj(name, parent.transform, new Vector3(x, y, 0), g =>
		{
			setup(g.Box(40, 40));
			Animation a = Kit.Obj("Art", g.transform, new Vector3(x, y, 0)).AddComponent<Animation>();
			a.AddClip(new AnimationClip("Rise", 0.25f), "Rise");
			a.AddClip(new AnimationClip("Lower", 0.25f), "Lower");
		}).transform;
	}

	/// <summary>Child 0 sprite showing uv, with a child 0/0 sprite (down state or glow).</summary>
	public static void Art(GameObject g, SpriteUV uv)
	{
		GameObject up = Kit.Obj("Up", g.transform, g.transform.position, u => u.Add<Sprite>("m_spriteUV", uv));
		Kit.Obj("Over", up.transform, g.transform.position, d => d.Add<Sprite>("m_spriteUV", Kit.Asset<SpriteUV>("over")));
	}

	static HoverGlow Glow(GameObject g) { return g.Add<HoverGlow>("m_renderer", new Renderer[0]); }

	public static Func<bool> Pipes(params int[] names)
	{
		PipesController c = PZ<PipesController>((g, pc) => pc.Pipes = names.Select((n, i) => Tile("Pipe " + n, g, -250 + 50 * i, 0,
			p => p.Add<PipesInput>("Controller", pc, "CurrentPosition", i + 1))).ToList(),
			"PipesComplete", B("PipesComplete"), "CompleteQueue", Queue());
		return () => Closed;
	}

	public static Func<bool> Pipes() { return Pipes(1, 2, 6, 4, 5, 3, 5, 4, 3, 2, 1); }

	/// <summary>Keys 1-4; the tune is keyIds, or 3, 1, 4, 2.</summary>
	public static Func<bool> Piano(bool itemUsed = true, params int[] keyIds)
	{
		PianoController c = PZ<PianoController>((g, pc) =>
		{
			var keys = Enumerable.Range(1, 4).Select(k => Kit.Obj("Key " + k, g.transform, new Vector3(-150 + 60 * k, 0, 0), o =>
			{
				o.Box(40, 100).Add<PianoInput>("Controller", pc, "KeyID", k);
				Art(o, Kit.Asset<SpriteUV>("key"));
			}).GetComponent<PianoInput>()).ToList();
			pc.SkipOrder = pc.KeyIDs.Select(k => keys[k - 1]).ToList();
		}, "ItemUsed", B("ItemUsed", itemUsed), "Complete", B("Complete"), "CountState", Kit.Asset<StateInt>("Count"), "KeyIDs", keyIds.Length > 0 ? keyIds.ToList() : new List<int> { 3, 1, 4, 2 });
		return () => c.Complete.Value && Closed;
	}

	public static readonly Vector3[] s_drops = { new Vector3(-120, 0, 0), new Vector3(-60, 0, 0), new Vector3(100, 0, 0), new Vector3(120, 0, 0) };

	public static Func<bool> Bridge()
	{
		BridgeController c = PZ<BridgeController>((g, bc) => bc.PlankSections = Enumerable.Range(1, 4).Select(i => Kit.Obj("Plank " + i, g.transform,
			new Vector3(-300 + 120 * i, -250, 0), p => p.Box(80, 20).Add<GrabPiece>("Controller", bc, "Glow", Glow(p))).transform).ToList(),
			"FinalPositions", s_drops.Select(d => d + new Vector3(0, 20, 0)).ToList(), "PlacedBools", Bs(4), "Completed", B("Completed"), "PlaySound", B("Play"));
		return () => c.Completed.Value && Closed;
	}

	/// <summary>Six spinners, each laid tilt degrees off its rest angle in the scene.</summary>
	public static Func<bool> Circles(bool used = true, float tilt = 0)
	{
		PZ<CircleController>((g, cc) => cc.Spinners = Enumerable.Range(0, 6).Select(i => Kit.Obj("Spinner " + i, g.transform,
			new Vector3(-250 + 100 * i, 0, 0), s => { s.transform.eulerAngles = new Vector3(0, 0, tilt); s.Box(60, 60).Add<CircleInput>("Controller", cc, "ID", i); }).transform).ToList(),
			"SpinnerBools", Bs(6), "CompletedBool", Queue(), "UsedBool", B("Used", used), "PlaySound", B("Play"));
		return () => Closed;
	}

	public static Func<bool> Crest()
	{
		CrestController c = PZ<CrestController>((g, cc) => { }, "CompleteInt", Kit.Asset<StateInt>("Count"), "CompletedBool", B("Completed"));
		return () => c.CompletedBool.Value && c.CompleteInt.Value == 13 && Closed;
	}

	/// <summary>Three rings of four pieces; ring r holds the pieces named by positions[r] in its slots 1-4 (FinalPosition = slot).</summary>
	public static Func<bool> Crow(params int[][] positions)
	{
		CrowController c = PZ<CrowController>((g, cc) =>
		{
			for (int r = 1; r <= 3; r++)
				Kit.Set(cc, "SpriteTransformsLayer" + r, Enumerable.Range(0, 4).Select(i => Kit.Obj("Ring " + r + " " + i, g.transform,
					new Vector3(Mathf.Round(Mathf.Cos(i * Mathf.PI / 2) * 80 * r), Mathf.Round(Mathf.Sin(i * Mathf.PI / 2) * 80 * r), 0), o =>
					{
						o.Box(40, 40).Add<CrowInput>("Controller", cc, "CurrentPosition", positions[r - 1][i], "Circle", r, "FinalPosition", i + 1);
						Art(o, Kit.Asset<SpriteUV>("piece " + r + positions[r - 1][i]));
					}).GetComponent<CrowInput>()).ToList());
		}, "Complete", B("Complete"));
		return () => c.Complete.Value;
	}

	public static Func<bool> Crow() { return Crow(new[] { 2, 1, 3, 4 }, new[] { 1, 2, 4, 3 }, new[] { 1, 2, 3, 4 }); }

	/// <summary>The crown (with its reset animation) turned 90 degrees away; its handle sits 80 above the pivot.</summary>
	public static Func<bool> Crown(bool itemUsed = true)
	{
		ProfileManager.CurrentProfile = ProfileManager.CreateProfile("P");
		CrownController c = PZ<CrownController>((g, cc) =>
		{
			cc.CrownParent = Kit.Obj("Crown", g.transform, Vector3.zero, p =>
			{
				p.AddComponent<Animation>().AddClip(new AnimationClip("Reset", 1f), "Reset");
				Kit.Obj("Handle", p.transform, new Vector3(0, 80, 0), h => h.Box(40, 40).Add<CrownInput>("Controller", cc));
			}).transform;
			cc.CrownParent.eulerAngles = new Vector3(0, 0, 90);
		}, "Complete", B("Complete"), "ItemUsed", B("ItemUsed", itemUsed), "LightBools", Bs(3), "LockBools", Bs(3), "LockDoneBools", Bs(3));
		return () => c.Complete.Value && Closed;
	}

	public static readonly string[] s_rows = { "Water", "Fire", "Wind", "Earth" };

	/// <summary>Twelve stones laid in solved order; the controller's Start scrambles them.</summary>
	public static Func<bool> Dial()
	{
		PZ<DialController>((g, dc) => dc.Tiles = Enumerable.Range(0, 12).Select(k => Tile(s_rows[k / 3], g, -100 + 100 * (k % 3), 300 - 60 * (k / 3) - 100,
			t => t.Add<DialOnMouseUp>("Controller", dc, "CurrentPosition", k + 1))).ToList(),
			"Glows", Bs(12), "ElementPlaced", B("Placed", true), "ElementCompleted", B("Completed"), "CompleteQueue", Queue());
		return () => Closed;
	}

	public static readonly string[] s_chess = { "Rook", "Queen", "King", "Knight", "Pawn" };

	public static Func<bool> Throne(bool itemUsed = true)
	{
		DialThroneController c = PZ<DialThroneController>((g, dc) => dc.Tiles = new[] { 1, 0, 2, 4, 3 }.Select((n, i) => Tile(s_chess[n], g, -200 + 100 * i, 0,
			t => { Glow(t); t.Add<DialThroneInput>("Controller", dc, "CurrentPosition", i + 1); })).ToList(),
			"Complete", B("Complete"), "ItemUsed", B("ItemUsed", itemUsed));
		return () => c.Complete.Value;
	}
}

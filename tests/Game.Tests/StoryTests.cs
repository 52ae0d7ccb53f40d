/*
 * Runs xUnit facts over the game's story features: dialog and captions, popups, the tutorial, the
 * wand, the flute, the mirror button, the witch battle, state-driven scene parts and action
 * queues. Each fact starts from Kit.NewScene and builds its objects and assets through the static
 * helpers at the top of each group. It then advances simulated time with Host.Frame, Host.Frames
 * or Host.RunFor, and asserts on component fields, objects found by name, and Host.Logs. Every
 * fact ends by asserting that Host.Errors is empty, so an error raised anywhere during the run
 * fails it even when the behavioural checks pass.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;


/// <summary>Story jobs J42-J52: dialog, popups, tutorial, wand, flute, mirror, battle, timed and state-driven scene parts, actions.</summary>
public class StoryTests
{
	/// <summary>
	/// Fetches the named StateBool through Kit.Asset and overwrites its value, so the variable
	/// starts each test at a known value (false unless given). SI below does the same for a
	/// StateInt, starting at 0.
	/// </summary>
	static StateBool SB(string n, bool v = false) { StateBool b = Kit.Asset<StateBool>(n); b.Value = v; return b; }
	static StateInt SI(string n, int v = 0) { StateInt i = Kit.Asset<StateInt>(n); i.Value = v; return i; }
	/// <summary>
	/// The probe is a box at (x, 0, 0). Tests read its Hits count to see whether a queue or a click
	/// reached it. Probes left at the default x all overlap at the origin, so they are used as
	/// queue targets rather than clicked by screen position.
	/// </summary>
	static Probe NewProbe(string name = "Probe", float x = 0) { return Kit.Obj(name, null, new Vector3(x, 0, 0), g => g.Box()).Add<Probe>(); }

	/// <summary>A queue object holding the actions that setup adds.</summary>
	static ActionQueue Queue(string name, System.Action<GameObject> setup)
	{
		// setup runs before the ActionQueue is added, so the actions it adds are already on the
		// object; the queue is then fetched back from the built object with GetComponent.
		return Kit.Obj(name, null, default(Vector3), g => { setup(g); g.Add<ActionQueue>(); }).GetComponent<ActionQueue>();
	}

	/// <summary>A queue whose one action sends Hit to the probe.</summary>
	static ActionQueue PingQueue(string name, Probe p)
	{
		// The action names the probe as target and "Hit" as the function, so each run of this
		// queue should raise the probe's Hits by one, as the J44, J46 and J48 facts count.
		return Queue(name, g => g.Add<SendMessageAction>("Target", p.gameObject, "FunctionName", "Hit"));
	}

	static GameObject Animated(string name, params string[] clips)
	{
		// Every clip is half a second long and is registered under its own name. This is why facts
		// wait 0.6 s when they need a clip to have finished.
		return Kit.Obj(name, null, default(Vector3), g => { Animation a = g.AddComponent<Animation>(); foreach (string c in clips) a.AddClip(new AnimationClip(c, 0.5f), c); });
	}

	static GameObject WithRenderer(string name) { return Kit.Obj(name, null, default(Vector3), g => g.AddComponent<MeshRenderer>()); }

	static SubtitledAudio Lines(params object[] speakerTextStartEnd)
	{
		List<SubtitleLine> l = new List<SubtitleLine>();
		// Reads the arguments in groups of four: speaker, text, start time, end time. The count
		// must be a multiple of four, and the times must be boxed floats, since casting a boxed
		// int to float throws. For example, ("X", "Hello.", 0f, 1f, "X", "Follow me.", 1f, 2f)
		// gives two lines, the second running from 1 s to 2 s.
		for (int i = 0; i < speakerTextStartEnd.Length; i += 4)
			l.Add(new SubtitleLine { speaker = (string)speakerTextStartEnd[i], text = (string)speakerTextStartEnd[i + 1], startTime = (float)speakerTextStartEnd[i + 2], endTime = (float)speakerTextStartEnd[i + 3] });
		return Kit.Asset<SubtitledAudio>("vo", "lines", l.ToArray(), "ShowBars", true, "HideBars", true);
	}

	/// <summary>Subtitles, the caption overlay and the dialog bars with one portrait prefab "Bella".</summary>
	static CharacterDialog DialogScene()
	{
		// The caption controller gets a 0.25 s transition time and an empty character table.
		Kit.Obj("Subtitles", null, default(Vector3), g => g.Add<Subtitles>("m_subtitleTransitionTime", 0.25f, "m_characters", new SubtitleCharacter[0]));
		Kit.Obj("HintOverlay", null, default(Vector3), g => g.Add<HintOverlay>());
		GameObject bella = Kit.Obj("Bella");
		// The portrait prefab is kept inactive, so only the copies the dialog makes take part in
		// the scene; J42 finds such a copy by its "(Clone)" name under CharacterTwo.
		bella.SetActive(false);
		SpriteText text = Kit.Obj("Text", null, default(Vector3), g => g.Add<SpriteText>()).GetComponent<SpriteText>();
		// Each bar, and the blur, gets an in clip and an out clip under the names given here.
		GameObject up = Animated("Upper", "TopBarIn", "TopBarOut"), low = Animated("Lower", "BottomBarIn", "BottomBarOut");
		GameObject blur = Animated("Blur", "FadeIn", "FadeOut"), click = WithRenderer("ClickText");
		Camera blurCam = Kit.Obj("BlurCam", null, default(Vector3), g => g.AddComponent<Camera>()).GetComponent<Camera>();
		GameObject one = Kit.Obj("One"), two = Kit.Obj("Two");
		// The dialog is a 1024 by 768 box at z 10; J42 advances lines by clicking it and expects
		// its collider disabled once the dialog has closed.
		return Kit.Obj("Dialog", null, new Vector3(0, 0, 10), g => g.Box(1024, 768).Add<CharacterDialog>("UpperBar", up, "LowerBar", low, "Blur", blur,
			"BlurCam", blurCam, "CharacterOne", one, "CharacterTwo", two, "CharacterList", new List<GameObject> { bella }, "TextSprite", text, "ClickText", click))
			.GetComponent<CharacterDialog>();
	}

	/// <summary>
	/// Caption timing: a caption from 0 s to 1.5 s is visible at 0.7 s and gone by 2.2 s. Dialog
	/// lines, by contrast, hold until a click, whatever their end times.
	/// </summary>
	[Fact]
	public void J42_SubtitleCaptionsThenDialogLinesAdvancePerClick()
	{
		Kit.NewScene();
		CharacterDialog dialog = DialogScene();
		// One frame is run so the scene's components have started before anything is played.
		Host.Frame();
		Subtitles.PlaySubtitle(new[] { Lines("Bella", "Where am I?", 0f, 1.5f) });
		Host.RunFor(0.7f);
		Assert.NotNull(Host.Find("Where am I?"));
		Assert.True(Subtitles.IsPlaying);
		// The total time is now 2.2 s, well past the caption's 1.5 s end, so its text object
		// should have been removed and playback should report stopped.
		Host.RunFor(1.5f);
		Assert.Null(Host.Find("Where am I?"));
		Assert.False(Subtitles.IsPlaying);

		Subtitles.PlayDialog(Lines("Bella", "Hello.", 0f, 1f, "Bella", "Follow me.", 1f, 2f));
		Host.RunFor(1f);
		// One second in, the first line is shown, and the speaker's portrait has been cloned as
		// CharacterTwo's first child.
		Assert.Equal("Hello.", dialog.TextSprite.Text);
		Assert.Equal("Bella(Clone)", dialog.CharacterTwo.transform.GetChild(0).name);
		// Three seconds in, long past the first line's 1 s end time, the text is unchanged:
		// without a click the dialog stays on its current line.
		Host.RunFor(2f);
		Assert.Equal("Hello.", dialog.TextSprite.Text);
		Kit.Click(dialog.gameObject);
		Host.RunFor(1f);
		Assert.Equal("Follow me.", dialog.TextSprite.Text);
		Assert.True(CharacterDialog.Speaking());
		// A click on the last line closes the dialog: playback stops, Speaking turns false, and
		// the dialog's collider is disabled, so it no longer catches clicks.
		Kit.Click(dialog.gameObject);
		Host.RunFor(1.5f);
		Assert.False(Subtitles.IsPlaying);
		Assert.False(CharacterDialog.Speaking());
		Assert.False(dialog.collider.enabled);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J42_NewSubtitleEndsOlderOneEmptyPlaysNothingAndMovieTimingPausesUnfocused()
	{
		Kit.NewScene();
		CharacterDialog dialog = DialogScene();
		Host.Frame();
		// An empty array plays nothing and returns 0; the following frame confirms that nothing
		// started.
		Assert.Equal(0f, Subtitles.PlaySubtitle(new SubtitledAudio[0]));
		Host.Frame();
		Assert.False(Subtitles.IsPlaying);

		Subtitles.PlaySubtitle(new[] { Lines("Bella", "First", 0f, 3f) });
		Host.RunFor(0.5f);
		// The second caption starts 0.5 s into the first one, whose end time is 3 s. The first
		// caption's text must already be gone when the second is shown, and it must not come back
		// after the second ends.
		Subtitles.PlaySubtitle(new[] { Lines("Bella", "Second", 0f, 1f) });
		Host.RunFor(0.5f);
		Assert.NotNull(Host.Find("Second"));
		Assert.Null(Host.Find("First"));
		Host.RunFor(2f);
		Assert.Null(Host.Find("First"));
		Assert.False(Subtitles.IsPlaying);

		// Movie lines advance on their own times, without clicks, but time spent unfocused does
		// not count. Trace: 0.5 s focused, then 3 s unfocused, and the text is still "One"
		// although that line ended at 1 s; after 1 s more focused, 1.5 s of play in all, the text
		// is "Two" (1 s to 2 s).
		Subtitles.PlayMovie(Lines("Bella", "One", 0f, 1f, "Bella", "Two", 1f, 2f));
		Host.RunFor(0.5f);
		Host.Focus(false);
		Host.RunFor(3f);
		Assert.Equal("One", dialog.TextSprite.Text);
		Host.Focus(true);
		Host.RunFor(1f);
		Assert.Equal("Two", dialog.TextSprite.Text);
		Host.RunFor(2f);
		Assert.False(Subtitles.IsPlaying);

		// A caption during a dialog ends the dialog at its next line, and the dialog closes.
		Subtitles.PlayDialog(Lines("Bella", "Hello.", 0f, 1f, "Bella", "Follow me.", 1f, 2f));
		Host.RunFor(1f);
		// The caption is started between the dialog's first line and the click that would have
		// advanced it. The test expects the second line never to be shown and the dialog to close.
		Subtitles.PlaySubtitle(new[] { Lines("Bella", "Psst", 0f, 0.5f) });
		Kit.Click(dialog.gameObject);
		Host.RunFor(1.5f);
		Assert.NotEqual("Follow me.", dialog.TextSprite.Text);
		Assert.False(CharacterDialog.Speaking());
		Assert.False(dialog.collider.enabled);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J42_NextLineTalksUntilItsOwnClipEnds()
	{
		Kit.NewScene();
		CharacterDialog dialog = DialogScene();
		// CharacterTwo is moved under the dialog object before the portrait list is replaced.
		dialog.CharacterTwo.transform.parent = dialog.transform;
		// The portrait prefab has a "Mouth" child whose default clip is "talk", and a
		// DialogCharacterController pointed at that animation and clip name.
		dialog.CharacterList = new List<GameObject> { Kit.Prefab("Bella", g => { g.AddComponent<Animation>();
			GameObject mouth = Animated("Mouth", "talk");
			mouth.animation.clip = mouth.animation.GetClip("talk");
			mouth.transform.parent = g.transform;
			g.Add<DialogCharacterController>("Talk", mouth.animation, "Talk_Name", "talk"); }) };
		Host.Frame();
		SubtitledAudio sta = Lines("Bella", "Hello.", 0f, 1f, "Bella", "Follow me.", 1f, 2f);
		// Each line gets a 3 s audio clip, longer than its 1 s subtitle window, so the talking
		// animation can be checked against the clip length instead of the text timing.
		sta.lines[0].Clip = new AudioClip("vo1", 3f);
		sta.lines[1].Clip = new AudioClip("vo2", 3f);
		Subtitles.PlayDialog(sta);
		Host.RunFor(1f);
		Animation talk = dialog.CharacterTwo.transform.GetChild(0).Find("Mouth").animation;
		Assert.True(talk.isPlaying);
		// Trace from the click: 1.6 s later the second line is shown and the mouth still talks,
		// since its 3 s clip has not ended. At 3.1 s the mouth has stopped.
		Kit.Click(dialog.gameObject);
		Host.RunFor(1.6f);
		Assert.Equal("Follow me.", dialog.TextSprite.Text);
		Assert.True(talk.isPlaying);
		Host.RunFor(1.5f);
		Assert.False(talk.isPlaying);
		Assert.Empty(Host.Errors);
	}

	/// <summary>The popup display as a scene holds it: a full-screen collider, text, backdrop and continue prompt.</summary>
	static PopupMessageDisplay PopupScene()
	{
		// The popup gets a text image, a backdrop sprite, a continue prompt with its own renderer,
		// no particle emitters, and a default style whose text rectangle is (100, 100, 600, 200).
		OnGUITextImage text = Kit.Obj("PopupText", null, default(Vector3), g => g.Add<OnGUITextImage>()).GetComponent<OnGUITextImage>();
		Sprite backdrop = Kit.Obj("Backdrop", null, default(Vector3), g => g.Add<Sprite>()).GetComponent<Sprite>();
		TextMesh cont = Kit.Obj("Continue", null, default(Vector3), g => { g.AddComponent<MeshRenderer>(); g.Add<TextMesh>(); }).GetComponent<TextMesh>();
		// The popup is a 1024 by 768 box at z 5, in front of anything placed at z 10, such as the
		// lever below.
		return Kit.Obj("Popup", null, new Vector3(0, 0, 5), g => g.Box(1024, 768).Add<PopupMessageDisplay>("text", text, "m_backdropSprite", backdrop,
			"m_continueText", cont, "m_emitters", new ParticleEmitter[0],
			"m_defaultStyle", Kit.Asset<PopupMessageStyle>("style", "m_textImageRect", new Rect(100, 100, 600, 200)))).GetComponent<PopupMessageDisplay>();
	}

	[Fact]
	public void J43_PopupShowsUntilTappedThenRunsCallback()
	{
		Kit.NewScene();
		PopupMessageDisplay popup = PopupScene();
		Host.Frame();
		Assert.False(PopupMessageDisplay.IsOpen);
		int called = 0;
		// The callback is counted in called; the facts expect it to run once when the popup is
		// tapped closed.
		PopupMessageDisplay.ShowMessage(Kit.Asset<PopupMessage>("pm", "key", "Find the lantern"), null, () => called++);
		Host.RunFor(0.5f);
		Assert.True(PopupMessageDisplay.IsOpen);
		Assert.NotNull(Host.Find("Find the lantern"));
		// Once the popup has been open 0.5 s, the continue prompt's renderer is on, inviting the
		// tap.
		Assert.True(popup.m_continueText.renderer.enabled);
		Kit.Click(popup.gameObject);
		Host.Frame();
		Assert.Equal(1, called);
		Assert.False(PopupMessageDisplay.IsOpen);
		Assert.Null(Host.Find("Find the lantern"));
		// The idle popup is hidden: a lever behind it gets the click.
		Probe lever = Kit.Obj("Lever", null, new Vector3(0, 0, 10), g => g.Box()).Add<Probe>();
		// The lever sits at z 10, behind where the open popup's z 5 box would intercept the click.
		Kit.Click(lever.gameObject);
		Host.Frame();
		Assert.Equal(1, lever.Hits);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J43_EarlyTapIgnoredAndSecondMessageCallsBackAtOnce()
	{
		Kit.NewScene();
		PopupMessageDisplay popup = PopupScene();
		Host.Frame();
		int first = 0, second = 0;
		PopupMessageDisplay.ShowMessage(Kit.Asset<PopupMessage>("a", "key", "First"), null, () => first++);
		Host.Frame();
		// This tap comes one frame after the message was shown. The popup stays open and the
		// callback is not run.
		Kit.Click(popup.gameObject);
		Host.Frame();
		Assert.True(PopupMessageDisplay.IsOpen);
		Assert.Equal(0, first);
		// A second message while one is open is not queued: its callback runs at once, before any
		// frame, and its text never appears. The first message stays on screen.
		PopupMessageDisplay.ShowMessage(Kit.Asset<PopupMessage>("b", "key", "Second"), null, () => second++);
		Assert.Equal(1, second);
		Host.RunFor(0.5f);
		Assert.NotNull(Host.Find("First"));
		Assert.Null(Host.Find("Second"));
		Assert.Empty(Host.Errors);
	}

	/// <summary>An inventory bar with one slot per item; the items are owned through their enabler.</summary>
	static InventoryDisplayItem[] Inventory(params InventoryItem[] items)
	{
		// Slots are 50 by 50 boxes along y = -340, starting at x = -400 and spaced 60 apart; for
		// example, the second slot is at x = -340. Slot i is built for items[i], and both arrays
		// are handed to the display in that order.
		InventoryDisplayItem[] slots = items.Select((it, i) => Kit.Obj("Slot" + i, null, new Vector3(-400 + 60 * i, -340, 0), g => g.Box(50, 50).Add<InventoryDisplayItem>())
			.GetComponent<InventoryDisplayItem>()).ToArray();
		Kit.Obj("Inventory", null, new Vector3(0, -340, 0), g => g.Add<InventoryDisplay>("m_items", items, "m_slots", slots));
		return slots;
	}

	static InventoryItem Item(string name)
	{
		// The item's single enabler is a StateBool named after it plus "Got", set true. Each call
		// resets that variable to true.
		return Kit.Asset<InventoryItem>(name, "m_enablers", new[] { SB(name + "Got", true) });
	}

	[Fact]
	public void J44_TutorialOffRunsQueueAtOnceAndStepsFollowHeldItem()
	{
		Kit.NewScene();
		Kit.Obj("Difficulty", null, default(Vector3), g => g.Add<DifficultyManager>());
		// s_tutorialsEnabled is static, so each tutorial fact sets it explicitly rather than
		// inherit the value a previous fact left.
		DifficultyManager.s_tutorialsEnabled = false;
		Probe p = NewProbe();
		ActionQueue skip = PingQueue("SkipTutorial", p);
		Kit.Obj("Tutorial", null, default(Vector3), g => g.Add<TutorialController>("m_aq", skip));
		InventoryItem key = Item("Key");
		InventoryDisplayItem[] slots = Inventory(key);
		StateBool held = SB("Held"), toggle = SB("Dropped"), done = SB("Done", true);
		Kit.Obj("HeldStep", null, default(Vector3), g => g.Add<TutorialHeldItem>("m_item", key, "m_statebool", held));
		Kit.Obj("DropStep", null, default(Vector3), g => g.Add<TutorialDropItem>("m_toggle", toggle, "m_completer", done));
		// With tutorials off, the controller runs its queue within the first frames without any
		// input; the probe records that single run.
		Host.Frames(3);
		Assert.Equal(1, p.Hits);
		// Clicking the slot, then waiting 0.6 s, should select the key and set the held-item
		// step's StateBool.
		Kit.Click(slots[0].gameObject);
		Host.RunFor(0.6f);
		Assert.Equal(key, InventoryDisplay.CurrentlySelectedItem);
		Assert.True(held.Value);
		Assert.False(toggle.Value);
		// A click at (900, 600) hits none of the objects built here. It drops the held item,
		// clearing the selection, and flips the drop step's toggle.
		Host.Click(new Vector2(900, 600));
		Host.Frames(2);
		Assert.Null(InventoryDisplay.CurrentlySelectedItem);
		Assert.True(toggle.Value);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J44_FocusClickAbsorbsClicksOffItsFocusObjects()
	{
		Kit.NewScene();
		Kit.Obj("Difficulty", null, default(Vector3), g => g.Add<DifficultyManager>());
		DifficultyManager.s_tutorialsEnabled = true;
		Probe p = NewProbe();
		ActionQueue skip = PingQueue("SkipTutorial", p);
		Kit.Obj("Tutorial", null, default(Vector3), g => g.Add<TutorialController>("m_aq", skip));
		Probe focus = NewProbe("Door", -200), other = NewProbe("Chest", 200);
		// Only objects named "Door" count as focus objects. The "Chest" probe at x 200 is outside
		// the list, while the "Door" probe at x -200 is in it.
		Kit.Obj("Focus", null, default(Vector3), g => g.Add<FocusClick>("m_focusNames", new List<string> { "Door" }));
		Host.Frame();
		// The click on the chest is absorbed and the click on the door goes through. With
		// tutorials on, the skip queue is never run, so p stays at 0.
		Kit.Click(other.gameObject);
		Kit.Click(focus.gameObject);
		Host.Frame();
		Assert.Equal(0, p.Hits);
		Assert.Equal(0, other.Hits);
		Assert.Equal(1, focus.Hits);
		Assert.Empty(Host.Errors);
	}

	/// <summary>The cursor controller with the given soft cursors (and the difficulty settings it reads).</summary>
	static void Cursors(params string[] soft)
	{
		Kit.Obj("Difficulty", null, default(Vector3), g => g.Add<DifficultyManager>());
		// One hard cursor named "Default" and one soft cursor per given name. The wand and flute
		// facts check which soft name is on top.
		Kit.Obj("Cursors", null, default(Vector3), g => g.Add<CursorController>("m_hardCursors", new[] { new HardCursor { m_name = "Default" } },
			"m_softCursors", soft.Select(n => new SoftCursor { m_name = n }).ToArray()));
	}

	/// <summary>The soft cursor on top of the cursor stack.</summary>
	static string SoftCursor() { return Kit.Get<List<CursorState>>(Object.FindObjectOfType<CursorController>(), "m_cursorStates")[0].m_softName; }

	/// <summary>A scene target that takes the held item on a click and runs its queue, as an item hotspot does.</summary>
	public class ItemTarget : MonoBehaviour
	{
		public ActionQueue aq;
		/// <summary>
		/// Marks the held item as used, then starts aq. aq must be set, because starting a null
		/// queue throws.
		/// </summary>
		void OnInputUp() { InventoryDisplay.UsedSelectedItem = true; aq.StartActionQueue(); }
	}

	static Wand WandScene(InventoryItem wand)
	{
		Cursors("Wand");
		// Both effect objects sit at y 3000, away from every object the facts click. Only their
		// clones, found by their "(Clone)" names, are checked.
		GameObject use = Kit.Obj("Sparkle", null, new Vector3(0, 3000, 0)), fail = Kit.Obj("Fizzle", null, new Vector3(0, 3000, 0));
		// The wand object has a renderer, so a fact can see it hidden and shown, and a one-second
		// "PutAway" clip. Its single wand state ties the given item to the sparkle and fizzle
		// effects and to the "Wand" soft cursor.
		return Kit.Obj("WandItem", null, default(Vector3), g => { g.AddComponent<MeshRenderer>(); Animation a = g.AddComponent<Animation>(); AnimationClip put = new AnimationClip("PutAway", 1f); a.AddClip(put, "PutAway");
			g.Add<Wand>("m_wandStates", new[] { new WandState { m_item = wand, m_UseEffect = use, m_FailEffect = fail, m_SoftwareCursor = "Wand" } }, "m_Animation", a, "m_AnimationClip", put); }).GetComponent<Wand>();
	}

	[Fact]
	public void J45_WandUsedOnTargetThenPutAway()
	{
		Kit.NewScene();
		InventoryItem item = Item("Wand");
		Wand wand = WandScene(item);
		InventoryDisplayItem[] slots = Inventory(item);
		ActionQueue start = Queue("StartWand", g => g.Add<WandAction>("m_wandActionType", WandActionType.StartWand));
		// The hit queue holds two WandActions. The first is added with a setting and the second
		// with AddComponent and then assigned, giving UseWand followed by DropWand.
		ActionQueue hit = Queue("Hit", g => { g.Add<WandAction>("m_wandActionType", WandActionType.UseWand); g.AddComponent<WandAction>().m_wandActionType = WandActionType.DropWand; });
		GameObject target = Kit.Obj("Statue", null, new Vector3(200, 100, 0), g => g.Box(40, 40).Add<ItemTarget>("aq", hit));
		Host.Frame();
		// The wand item is selected from its slot before StartWand runs.
		Kit.Click(slots[0].gameObject);
		start.StartActionQueue();
		Host.Frames(2);
		// While the wand is active the soft cursor is "Wand" and the wand object's renderer is
		// off.
		Assert.Equal("Wand", SoftCursor());
		Assert.False(wand.renderer.enabled);
		Kit.Click(target);
		Host.Frames(3);
		GameObject effect = GameObject.Find("Sparkle(Clone)");
		// The sparkle clone appears at the statue's x and y (200, 100) with a z of -2450, and no
		// fizzle clone appears.
		Assert.Equal(new Vector3(200, 100, -2450), effect.transform.position);
		Assert.Null(GameObject.Find("Fizzle(Clone)"));
		Assert.Null(InventoryDisplay.CurrentlySelectedItem);
		// After the drop, the selection is cleared, the put-away clip plays, the renderer is back
		// on and no soft cursor remains.
		Assert.True(wand.m_Animation.IsPlaying("PutAway"));
		Assert.True(wand.renderer.enabled);
		Assert.Null(SoftCursor());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J45_StrayClickWithChargesLeftFailsAndKeepsWand()
	{
		Kit.NewScene();
		InventoryItem item = Item("Wand");
		WandScene(item);
		InventoryDisplayItem[] slots = Inventory(item);
		Host.Frame();
		Kit.Click(slots[0].gameObject);
		Queue("StartWand", g => g.Add<WandAction>("m_wandActionType", WandActionType.StartWand)).StartActionQueue();
		Host.Frame();
		// The click at (800, 500) lands on no target. It produces the fizzle effect but keeps both
		// the wand selected and the "Wand" cursor.
		Host.Click(new Vector2(800, 500));
		Host.Frames(3);
		Assert.NotNull(GameObject.Find("Fizzle(Clone)"));
		Assert.Equal(item, InventoryDisplay.CurrentlySelectedItem);
		Assert.Equal("Wand", SoftCursor());
		Assert.Empty(Host.Errors);
	}

	static Flute FluteScene(ActionQueue failed)
	{
		Cursors("Flute", "Flute1", "Flute2", "Flute3", "Flute4", "Flute5");
		// Charging needs at least 0.5 s to count and 2 s to be full. The failed song has no lines,
		// and the failed queue is the caller's probe queue.
		return Kit.Obj("Flute", null, default(Vector3), g => g.Add<Flute>("m_minChargeTime", 0.5f, "m_fullChargeTime", 2f, "m_song", new AudioClip("song", 3f),
			"m_songFailed", new SubtitledAudio[0], "m_failedAQ", failed)).GetComponent<Flute>();
	}

	[Fact]
	public void J46_FullyChargedFluteUsesItemOnTarget()
	{
		Kit.NewScene();
		Probe target = NewProbe("Tree", 200), miss = NewProbe();
		Flute flute = FluteScene(PingQueue("Failed", miss));
		InventoryItem item = Item("FluteItem");
		InventoryDisplayItem[] slots = Inventory(item);
		Host.Frame();
		Kit.Click(slots[0].gameObject);
		// StartFlute changes the soft cursor at once; it is checked before any frame runs.
		Flute.StartFlute(SongType.Lift);
		Assert.Equal("Flute", SoftCursor());
		// The pointer is moved to the tree's screen position through the main camera, so the press
		// and release happen over the target.
		Host.MouseMove(Camera.main.WorldToScreenPoint(target.transform.position));
		Host.MouseDown();
		// After a 2.5 s hold, beyond the 2 s full charge, the cursor has reached "Flute5". The
		// target is not hit until the button is released.
		Host.RunFor(2.5f);
		Assert.Equal("Flute5", SoftCursor());
		Assert.Equal(0, target.Hits);
		// The release over the target with a full charge hits it once, ends the flute (no current
		// interloper) and leaves the failed queue unrun.
		Host.MouseUp();
		Host.Frames(2);
		Assert.Equal(1, target.Hits);
		Assert.Null(HybridInput.CurrentInterloper);
		Assert.Equal(0, miss.Hits);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J46_ShortHoldsMissAndRunFailedQueueMediumHoldKeepsFlute()
	{
		Kit.NewScene();
		Probe target = NewProbe("Tree", 200), miss = NewProbe();
		Flute flute = FluteScene(PingQueue("Failed", miss));
		Host.Frame();
		Vector2 at = Camera.main.WorldToScreenPoint(target.transform.position);
		Flute.StartFlute(SongType.Lift);
		// The first quick click after starting ends the flute without running the failed queue.
		// The second start and quick click runs it once, and the target is not hit.
		Host.Click(at);
		Host.Frames(2);
		Assert.Null(HybridInput.CurrentInterloper);
		Assert.Equal(0, miss.Hits);
		Flute.StartFlute(SongType.Lift);
		Host.Click(at);
		Host.Frames(2);
		Assert.Equal(1, miss.Hits);
		Assert.Equal(0, target.Hits);
		Flute.StartFlute(SongType.Lift);
		// A 1 s hold lies between the 0.5 s minimum and the 2 s full charge. The flute stays the
		// current interloper and the target is not hit.
		Host.MouseDown();
		Host.RunFor(1f);
		Host.MouseUp();
		Host.Frames(2);
		Assert.Same(flute, HybridInput.CurrentInterloper);
		Assert.Equal(0, target.Hits);
		Assert.Empty(Host.Errors);
	}

	/// <summary>The mirror button ("Mirror Button", a 3D button) with its four stages; the mirror prefab closes through MirrorClose.</summary>
	static MirrorButton MirrorScene(StateBool canOpen, ActionQueue payAttention, StateInt[] pieces, StateBool[] active)
	{
		// The mirror prefab is a 300 by 300 box at (-200, 0, 20) with half-second fade-in and
		// fade-out clips, a Button3D and a MirrorClose.
		GameObject mirror = Kit.Obj("Mirror", null, new Vector3(-200, 0, 20), g => { Animation a = g.AddComponent<Animation>(); a.AddClip(new AnimationClip("Mirror Fade In", 0.5f), "Mirror Fade In");
			a.AddClip(new AnimationClip("Mirror Fade Out", 0.5f), "Mirror Fade Out"); g.Box(300, 300); g.Add<Button3D>(); g.Add<MirrorClose>(); });
		SpriteText counter = Kit.Obj("Counter", null, default(Vector3), g => g.Add<SpriteText>()).GetComponent<SpriteText>();
		ParticleEmitter sparkles = Kit.Obj("Sparkles", null, default(Vector3), g => g.AddComponent<ParticleEmitter>()).GetComponent<ParticleEmitter>();
		// Emission starts off, so J47 can see the button switch it on when a stage is complete.
		sparkles.emit = false;
		// The four stages need 3, 4, 5 and 6 pieces. PieceCounts, ActiveBools and CompleteBools
		// are matched to them by index.
		return Kit.Obj("Mirror Button", null, new Vector3(450, -330, 0), g => { g.Box(60, 60).Add<Button3D>(); g.Add<MirrorButton>("MirrorPrefab", mirror, "m_FirstTimeStateBool", SB("MirrorSeen"),
			"CanOpen", canOpen, "PayAttention", payAttention, "Counter", counter, "TotalPieceCounts", new List<int> { 3, 4, 5, 6 },
			"PieceCounts", pieces.ToList(), "ActiveBools", active.ToList(), "CompleteBools", new[] { SB("C0"), SB("C1"), SB("C2"), SB("C3") }.ToList(),
			"Sparkles", sparkles); }).GetComponent<MirrorButton>();
	}

	[Fact]
	public void J47_MirrorCountsPiecesAndOpensAndCloses()
	{
		Kit.NewScene();
		StateInt[] pieces = { SI("P0", 2), SI("P1"), SI("P2"), SI("P3") };
		MirrorButton button = MirrorScene(SB("CanOpen", true), PingQueue("Look", NewProbe()), pieces, new[] { SB("A0", true), SB("A1"), SB("A2"), SB("A3") });
		Host.Frame();
		// Stage 0 is active with 2 of its 3 pieces, so the counter shows "2/3" and no sparkles are
		// emitted. Raising the count to 3 shows "3/3" and starts them.
		Assert.Equal("2/3", button.Counter.Text);
		Assert.False(button.Sparkles.emit);
		pieces[0].Value = 3;
		Host.Frame();
		Assert.Equal("3/3", button.Counter.Text);
		Assert.True(button.Sparkles.emit);
		Kit.Click(button.gameObject);
		Host.Frames(2);
		Assert.True(button.MirroClone.activeSelf);
		Assert.True(button.MirroClone.animation.IsPlaying("Mirror Fade In"));
		Assert.True(button.m_FirstTimeStateBool.Value);
		GameObject clone = button.MirroClone;
		// The 0.6 s wait lets the 0.5 s fade-in end before the clone is clicked. After the 0.5 s
		// fade-out, the clone is destroyed, and a destroyed Unity object converts to false.
		Host.RunFor(0.6f);
		Kit.Click(clone);
		Host.Frame();
		Assert.True(clone.animation.IsPlaying("Mirror Fade Out"));
		Host.RunFor(0.6f);
		Assert.False(clone);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J47_MirrorInHiddenObjectSceneCallsAttentionAndStaysShutWhenItCannotOpen()
	{
		Kit.NewScene();
		Probe look = NewProbe();
		StateBool canOpen = SB("CanOpen", true);
		MirrorButton button = MirrorScene(canOpen, PingQueue("Look", look), new[] { SI("P0"), SI("P1"), SI("P2"), SI("P3") }, new[] { SB("A0"), SB("A1"), SB("A2"), SB("A3") });
		// An object named "_HiddenObjectScene" is present, so a click runs the attention queue and
		// does not open the mirror.
		GameObject hos = Kit.Obj("_HiddenObjectScene");
		Host.Frame();
		// No stage is active here, so the counter text is empty.
		Assert.Equal("", button.Counter.Text);
		Kit.Click(button.gameObject);
		Host.Frames(2);
		Assert.Equal(1, look.Hits);
		Assert.Null(button.MirroClone);
		// Destroy only takes effect at the end of the frame, so a frame runs before the next
		// click. With CanOpen false, the click neither opens the mirror nor runs the attention
		// queue again.
		Object.Destroy(hos);
		canOpen.Value = false;
		Host.Frame();
		Kit.Click(button.gameObject);
		Host.Frames(2);
		Assert.Equal(1, look.Hits);
		Assert.Null(button.MirroClone);
		Assert.Empty(Host.Errors);
	}

	static BattleController Battle(StateBoolArray ho, StateBool complete, StateBool grab, Probe reset, Probe kick, Probe win)
	{
		Sprite bar = Kit.Obj("Health", null, default(Vector3), g => g.Add<Sprite>()).GetComponent<Sprite>();
		Sprite bella = Kit.Obj("BellaHealth", null, default(Vector3), g => g.Add<Sprite>()).GetComponent<Sprite>();
		// Twelve grab items lie along y = 200 at x = i * 50 - 300, from -300 for the first to 250
		// for the last. The second battle fact watches the last one.
		List<Transform> items = Enumerable.Range(0, 12).Select(i => Kit.Obj("Grab" + i, null, new Vector3(i * 50 - 300, 200, 0)).transform).ToList();
		// The reset, kick and win queues each ping their own probe, so the facts can count which
		// of them ran. The glow prefab is placed at y 3000.
		return Kit.Obj("Battle", null, default(Vector3), g => g.Add<BattleController>("Complete", complete, "Hand", SB("Hand"), "GrabMagic", grab, "HOArray", ho,
			"HealthBar", bar, "BellaHealthBar", bella, "GrabItems", items, "ResetWitch", PingQueue("Reset", reset), "KickPlayer", PingQueue("Kick", kick),
			"CompleteGame", PingQueue("Win", win), "GlowPrefab", Kit.Obj("Glow", null, new Vector3(0, 3000, 0)))).GetComponent<BattleController>();
	}

	[Fact]
	public void J48_DefeatsHurtTheWitchAndTheWinCompletesTheGame()
	{
		Kit.NewScene();
		StateBoolArray ho = Kit.Asset<StateBoolArray>("Defeats");
		StateBool complete = SB("Complete");
		Probe reset = NewProbe(), kick = NewProbe(), win = NewProbe();
		BattleController battle = Battle(ho, complete, SB("Grab"), reset, kick, win);
		// The reset queue runs once during the first frames, before any defeat is recorded.
		Host.Frames(3);
		Assert.Equal(1, reset.Hits);
		// The defeats array has 14 entries, and the fact sets only the first 12, in batches of
		// four. After the last batch, the test expects every entry true, including the two it
		// never set.
		bool[] found = new bool[14];
		for (int i = 0; i < 4; i++) found[i] = true;
		// A fresh clone is assigned each time. Assigning found itself would let the later writes
		// into found change the variable's array in place, without any assignment.
		ho.Value = (bool[])found.Clone();
		Host.Frame();
		Assert.True(battle.Hand.Value);
		Host.RunFor(4f);
		// After four defeats and 4 s, the witch's health bar has its right border at 0.34,
		// compared to two decimal places.
		Assert.Equal(0.34f, battle.HealthBar.m_rightBorder, 2);
		for (int i = 4; i < 8; i++) found[i] = true;
		ho.Value = (bool[])found.Clone();
		Host.Frame();
		for (int i = 8; i < 12; i++) found[i] = true;
		ho.Value = (bool[])found.Clone();
		Host.RunFor(4f);
		Assert.True(ho.Value.All(v => v));
		Assert.Equal(1f, battle.HealthBar.m_rightBorder, 2);
		complete.Value = true;
		// The finale queue sends CompleteQueue to the battle once Complete is true. The win queue
		// runs once and an end-of-main-story analytics line is logged.
		Queue("Finale", g => g.Add<SendMessageAction>("Target", battle.gameObject, "FunctionName", "CompleteQueue")).StartActionQueue();
		Host.Frames(3);
		Assert.Equal(1, win.Hits);
		Assert.Contains(Host.Logs, l => l.Contains("HogAnalytics.endMainStory()"));
		// Another 15 s passes without the kick queue running, so a finished battle no longer moves
		// toward kicking the player.
		Host.RunFor(15f);
		Assert.Equal(0, kick.Hits);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J48_GrabTimerStopsWhileMenuOpenAndTwelveGrabsKickThePlayer()
	{
		Kit.NewScene();
		// A full-screen blocker at z -50 is handed to SystemGUI as its input blocker, and the GUI
		// gets a fresh skin.
		Collider blocker = Kit.Obj("Blocker", null, new Vector3(0, 0, -50), g => g.Box(1024, 768)).collider;
		Kit.Obj("SystemGUI", null, default(Vector3), g => { g.Add<SystemGUI>("m_inputBlocker", blocker, "m_guiSkin", ScriptableObject.CreateInstance<GUISkin>()); g.Add<SkippableLockout>(); });
		StateBool grab = SB("Grab");
		Probe kick = NewProbe(), win = NewProbe();
		BattleController battle = Battle(Kit.Asset<StateBoolArray>("Defeats"), SB("Complete"), grab, NewProbe(), kick, win);
		Host.Frame();
		// While the "pause" state is pushed, 12 s pass without the grab flag being set. After the
		// pop, 10.5 s more sets it.
		SystemGUI.PushState("pause");
		Host.RunFor(12f);
		Assert.False(grab.Value);
		SystemGUI.PopState();
		Host.RunFor(10.5f);
		Assert.True(grab.Value);
		// 12 grabs at 11.7 s each (140.4 s in all) should take the last grab item out of play and
		// run the kick queue once, never the win queue.
		Host.RunFor(12 * 11.7f);
		Assert.False(battle.GrabItems[11].gameObject.activeSelf);
		Assert.Equal(1, kick.Hits);
		Assert.Equal(0, win.Hits);
		Assert.Empty(Host.Errors);
	}

	/// <summary>A MetaState whose state i (from 1) holds when checks[i - 1] all pass.</summary>
	static MetaState Meta(string name, Transform parent, params StateVariableChecker[][] checks)
	{
		// State 0 is prepended with no checks, and each checks array becomes the next state, with
		// its id equal to its position. For example, Meta("Lamp", null, new[] { lit, oil >= 3 })
		// gives state 0 and state 1, which holds when both checks pass.
		MetaState.StateInfo[] states = new[] { new StateVariableChecker[0] }.Concat(checks).Select((c, i) => new MetaState.StateInfo { id = i, checks = c }).ToArray();
		return Kit.Obj(name, parent, default(Vector3), g => g.Add<MetaState>("m_states", states)).GetComponent<MetaState>();
	}

	/// <summary>
	/// atLeast fills m_meetOrExceed. The J49 oil check uses 3; every other check keeps 0.
	/// </summary>
	static StateVariableChecker Check(StateVariable v, int atLeast = 0) { return new StateVariableChecker(v) { m_meetOrExceed = atLeast }; }

	[Fact]
	public void J49_TimedStateFallsBackAfterItsLifetime()
	{
		Kit.NewScene();
		StateBool lit = SB("Lit");
		StateInt oil = SI("Oil");
		MetaState lamp = Meta("Lamp", null, new[] { Check(lit), Check(oil, 3) });
		// The timer is a child of the lamp's MetaState. State 0 is marked as the end state; state
		// 1 lasts 2 s.
		Kit.Obj("Timer", lamp.transform, default(Vector3), g => g.Add<MetaStateTimerChallenge>("m_stateInfo",
			new[] { new TimerChallengeInfo { msiID = 0, m_end = true }, new TimerChallengeInfo { msiID = 1, m_lifeTime = 2f } }));
		Host.Frame();
		lit.Value = true;
		oil.Value = 4;
		// Trace: lit with oil 4 meets both checks, and the lamp reports state 1 at 1.5 s. At 2.5
		// s, past the 2 s lifetime, lit is false and oil has dropped to 2, below the minimum of 3,
		// so the lamp is back in state 0.
		Host.RunFor(1.5f);
		Assert.Equal(1, lamp.State);
		Host.RunFor(1f);
		Assert.False(lit.Value);
		Assert.Equal(2, oil.Value);
		Assert.Equal(0, lamp.State);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J49_EndStateNeverTimesOutAndNewerStateCancelsOldCountdown()
	{
		Kit.NewScene();
		StateBool lit = SB("Lit"), won = SB("Won");
		MetaState lamp = Meta("Lamp", null, new[] { Check(lit) }, new[] { Check(won) });
		// State 2 has a 0.5 s lifetime but is also marked as an end state. State 1 keeps its 2 s
		// lifetime.
		Kit.Obj("Timer", lamp.transform, default(Vector3), g => g.Add<MetaStateTimerChallenge>("m_stateInfo", new[] { new TimerChallengeInfo { msiID = 0, m_end = true },
			new TimerChallengeInfo { msiID = 1, m_lifeTime = 2f }, new TimerChallengeInfo { msiID = 2, m_lifeTime = 0.5f, m_end = true } }));
		Host.Frame();
		lit.Value = true;
		Host.RunFor(1f);
		// Won is set 1 s after lit. 3 s later, past both lifetimes, both variables are still true
		// and the lamp remains in state 2.
		won.Value = true;
		Host.RunFor(3f);
		Assert.True(lit.Value);
		Assert.True(won.Value);
		Assert.Equal(2, lamp.State);
		Assert.Empty(Host.Errors);
	}

	static SFXControllerInfo Sfx(int id, bool loop, params AudioClip[] clips)
	{
		SFXControllerInfo info = new SFXControllerInfo { msiID = id };
		// TotalClips is set before the per-clip entries are written. The loop writes indices 0 to
		// clips.Length - 1, which m_clips and m_loop must hold. A single null clip gives a state
		// with one empty slot.
		info.TotalClips = clips.Length;
		for (int i = 0; i < clips.Length; i++) { info.m_clips[i] = clips[i]; info.m_loop[i] = loop; }
		return info;
	}

	[Fact]
	public void J50_StateChangesPlaySoundsMusicAndAmbienceAndCancelThem()
	{
		Kit.NewScene();
		StateBool open = SB("GateOpen");
		MetaState gate = Meta("Gate", null, new[] { Check(open) });
		AudioClip creak = new AudioClip("creak", 0.5f), slam = new AudioClip("slam", 0.5f), theme = new AudioClip("theme", 60f), wind = new AudioClip("wind", 60f);
		// Both music and ambience use these links: false for state 0 and true for state 1, so each
		// plays only while the gate is open.
		LinkedBool[] onlyOpen = { new LinkedBool { msiID = 0 }, new LinkedBool { msiID = 1, val = true } };
		Kit.Obj("Sfx", gate.transform, default(Vector3), g => g.Add<SFXController>("m_stateInfo", new[] { Sfx(0, false, (AudioClip)null), Sfx(1, false, creak, slam) }));
		Kit.Obj("Music", gate.transform, default(Vector3), g => g.Add<VarBGM>("m_bgm", theme, "m_info", onlyOpen));
		Kit.Obj("Ambience", gate.transform, default(Vector3), g => g.Add<VarAmbient>("m_ambient", wind, "m_info", onlyOpen));
		Host.Frame();
		Assert.Null(AudioManager.BGMClip);
		open.Value = true;
		// Opening the gate plays "creak" at once. "slam" follows after the 0.5 s creak, so it is
		// absent on the first frame and present 0.6 s later.
		Host.Frame();
		Assert.NotNull(GameObject.Find("SFX creak"));
		Assert.Null(GameObject.Find("SFX slam"));
		Host.RunFor(0.6f);
		Assert.NotNull(GameObject.Find("SFX slam"));
		Assert.Equal(theme, AudioManager.BGMClip);
		Assert.Equal(wind, AudioManager.AmbClip);
		// Closing the gate clears both the background music and the ambience.
		open.Value = false;
		Host.Frame();
		Assert.Null(AudioManager.BGMClip);
		Assert.Null(AudioManager.AmbClip);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J50_ZoomupAudioWaitsForItsZoomupAndMissingStateInfoWarns()
	{
		Kit.NewScene();
		StateBool lit = SB("Lit", true);
		AudioClip fire = new AudioClip("fire", 60f);
		GameObject zoomups = Kit.Obj("Zoomups");
		// The fireplace zoomup gets its own MetaState, whose m_states come from a temporary Meta.
		// Its ambient SFX loops "fire" in state 1.
		Zoomup chest = Kit.Obj("Fireplace", zoomups.transform, default(Vector3), g => { g.Add<Zoomup>(); g.Add<MetaState>("m_states", Meta("tmp", null, new[] { Check(lit) }).m_states);
			g.Add<SFXController>("audioType", AudioType.AMB, "m_stateInfo", new[] { Sfx(0, true, (AudioClip)null), Sfx(1, true, fire) }); }).GetComponent<Zoomup>();
		MetaState well = Meta("Well", null, new[] { Check(lit) });
		// The well's SFX has info only for state 0. Because lit is true, the well is in state 1,
		// and a warning naming WellSfx and state 1 is logged.
		Kit.Obj("WellSfx", well.transform, default(Vector3), g => g.Add<SFXController>("m_stateInfo", new[] { Sfx(0, false, fire) }));
		Host.Frames(2);
		Assert.Null(AudioManager.AmbClip);
		Assert.Contains(Host.Logs, l => l.Contains("WellSfx lacks info for state 1"));
		// The fire ambience stays off until the zoomup is opened; it is playing 0.6 s after Open
		// and stops on Close.
		chest.Open();
		Host.RunFor(0.6f);
		Assert.Equal(fire, AudioManager.AmbClip);
		chest.Close();
		Host.Frame();
		Assert.Null(AudioManager.AmbClip);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// Every UV is 10 by 10. Every sequence asset is named "seq" and has no offsets.
	/// </summary>
	static SpriteUV Uv(string n) { return Kit.Asset<SpriteUV>(n, "m_size", new Vector2(10, 10)); }
	static SpriteSequence Seq(params SpriteUV[] uvs) { return Kit.Asset<SpriteSequence>("seq", "sprites", uvs, "offsets", new Vector2[0]); }

	static SpriteSequenceControllerInfo SeqInfo(int id, SpriteSequence seq, bool delay = false)
	{
		// Each info holds one sequence slot at 0.1 s per frame, with the delay flag as given. For
		// example, Seq(half, wide) moves from half to wide after 0.1 s.
		SpriteSequenceControllerInfo info = new SpriteSequenceControllerInfo { msiID = id };
		info.TotalSpriteSequences = 1;
		info.m_spriteSequences[0] = seq;
		info.m_secondsPerFrame[0] = 0.1f;
		info.m_delayTransition[0] = delay;
		return info;
	}

	static AnimationClip Events(string name, params AnimationEvent[] events)
	{
		// Each event clip lasts 0.5 s, and its events fire at their set times within it.
		AnimationClip clip = new AnimationClip(name, 0.5f);
		foreach (AnimationEvent e in events) clip.AddEvent(e);
		return clip;
	}

	[Fact]
	public void J51_StateDrivesSequencesParentsGlintsAndAnimationEventsSetState()
	{
		Kit.NewScene();
		DialogScene();
		// The glint settings are a minimum of 1, a maximum of 30 and a default of 2.
		Kit.Obj("Difficulty", null, default(Vector3), g => g.Add<DifficultyManager>("m_glintMin", 1f, "m_glintMax", 30f, "m_glintDefault", 2f));
		Kit.Obj("Glints", null, default(Vector3), g => g.Add<GlintController>());
		ProfileManager.CurrentProfile = ProfileManager.CreateProfile("Ann");
		StateBool open = SB("DoorOpen"), flag = SB("Flag");
		StateInt count = SI("Count");
		SpriteUV shut = Uv("shut"), half = Uv("half"), wide = Uv("wide");
		MetaState door = Meta("Door", null, new[] { Check(open) });
		Sprite sprite = Kit.Obj("DoorSprite", door.transform, default(Vector3), g => { g.Add<SpriteAnimation>();
			g.Add<SpriteSequenceController>("m_stateInfo", new[] { SeqInfo(0, Seq(shut)), SeqInfo(1, Seq(half, wide)) }); }).GetComponent<Sprite>();
		Sprite shadow = Kit.Obj("Shadow", door.transform, default(Vector3), g => { g.Add<SpriteAnimation>();
			// The shadow's state 0 entry is a default info with no sequence, so the shadow shows a
			// UV only in state 1.
			g.Add<SpriteSequenceController>("m_stateInfo", new[] { new SpriteSequenceControllerInfo(), SeqInfo(1, Seq(half)) }); }).GetComponent<Sprite>();
		Transform post = Kit.Obj("Post", null, new Vector3(-100, 50, 0)).transform, hook = Kit.Obj("Hook", null, new Vector3(100, 50, 0)).transform;
		// The key is reparented per state: under Post in state 0 and under Hook in state 1, taking
		// the new parent's position.
		GameObject key = Kit.Obj("Key", door.transform, new Vector3(-30, 0, 0), g => g.Add<MetastateTransform>("m_stateInfo",
			new[] { new MetastateTransformInfo { msiID = 0, m_newTransform = post }, new MetastateTransformInfo { msiID = 1, m_newTransform = hook } }));
		GameObject glint = Kit.Obj("Glint", door.transform, default(Vector3), g => { g.Add<SpriteAnimation>("m_sequence", Seq(half, wide));
			// The glint is disabled in state 0. In state 1 it runs, moving toward an end offset of
			// (0, 10, 0).
			g.Add<Glint>("m_endOffset", new Vector3(0, 10, 0), "m_glintInfo", new[] { new GlintInfo { msiID = 0, enabled = false }, new GlintInfo { msiID = 1 } }); });
		Probe p = NewProbe();
		// The chest's three events set the flag (intParameter 1) at 0.1 s, add one to the count at
		// 0.2 s, and start queue 0 at 0.3 s.
		GameObject chest = Kit.Obj("Chest", null, default(Vector3), g => { g.Add<AnimEvents>("m_actionQueues", new[] { PingQueue("Ping", p) }); g.AddComponent<Animation>().AddClip(Events("Open",
			new AnimationEvent { functionName = "SetStateBool", intParameter = 1, objectReferenceParameter = flag, time = 0.1f },
			new AnimationEvent { functionName = "IncrementStateInt", objectReferenceParameter = count, time = 0.2f },
			new AnimationEvent { functionName = "StartActionQueue", intParameter = 0, time = 0.3f }), "Open"); });
		Host.Frame();
		Assert.Equal(shut, sprite.GetSpriteUV());
		Assert.Same(post, key.transform.parent);
		open.Value = true;
		Host.RunFor(0.5f);
		// Half a second after opening, the two-frame sequence rests on its last frame, "wide". The
		// shadow shows its single "half" frame.
		Assert.Equal(wide, sprite.GetSpriteUV());
		Assert.Equal(half, shadow.GetSpriteUV());
		Assert.Same(hook, key.transform.parent);
		Assert.Equal(hook.position, key.transform.position);
		Host.RunFor(2f);
		// After 2 s more, the glint has moved up from its start.
		Assert.True(glint.transform.localPosition.y > 0);
		chest.animation.Play("Open");
		Host.RunFor(1f);
		Assert.True(flag.Value);
		Assert.Equal(1, count.Value);
		Assert.Equal(1, p.Hits);
		// The flag set by the animation event is written to the state file in the current
		// profile's folder.
		Assert.Contains("Flag", System.IO.File.ReadAllText(System.IO.Path.Combine(ProfileManager.CurrentProfile.Folder, "state")));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J51_DecrementFloorsAtZeroAndDelayedTransitionWaitsForAllowEvent()
	{
		Kit.NewScene();
		ProfileManager.CurrentProfile = ProfileManager.CreateProfile("Ann");
		StateBool open = SB("DoorOpen", true);
		StateInt count = SI("Count");
		SpriteUV shut = Uv("shut"), half = Uv("half"), wide = Uv("wide");
		MetaState door = Meta("Door", null, new[] { Check(open) });
		// The opening state has two delayed slots: three "half" frames, then "wide".
		SpriteSequenceControllerInfo opening = SeqInfo(1, Seq(half, half, half), true);
		opening.TotalSpriteSequences = 2;
		opening.m_spriteSequences[1] = Seq(wide);
		opening.m_delayTransition[1] = true;
		Sprite sprite = Kit.Obj("DoorSprite", door.transform, default(Vector3), g => { g.Add<SpriteAnimation>();
			g.Add<SpriteSequenceController>("m_stateInfo", new[] { SeqInfo(0, Seq(shut)), opening }); }).GetComponent<Sprite>();
		door.gameObject.Add<AnimEvents>();
		door.gameObject.AddComponent<Animation>().AddClip(Events("Release", new AnimationEvent { functionName = "DecrementStateInt", objectReferenceParameter = count, time = 0.1f },
			new AnimationEvent { functionName = "AllowTransitions", time = 0.2f }), "Release");
		// The door starts open, and after one frame the sprite already shows the last frame of the
		// opening.
		Host.Frame();
		Assert.Equal(wide, sprite.GetSpriteUV());
		// Once the door closes, the delayed transition holds "wide" for the whole second, until
		// the release clip's AllowTransitions event at 0.2 s lets it go to "shut".
		open.Value = false;
		Host.RunFor(1f);
		Assert.Equal(wide, sprite.GetSpriteUV());
		door.animation.Play("Release");
		Host.RunFor(1f);
		Assert.Equal(shut, sprite.GetSpriteUV());
		// The decrement ran on a count of 0, and the count stays at 0.
		Assert.Equal(0, count.Value);
		// Closing while the opening's first (delayed) slot plays: held too, and the opening goes no further.
		open.Value = true;
		Host.Frame();
		open.Value = false;
		Host.RunFor(1f);
		Assert.Equal(half, sprite.GetSpriteUV());
		door.animation.Play("Release");
		Host.RunFor(1f);
		Assert.Equal(shut, sprite.GetSpriteUV());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J51_LoopSyncedToAClipRestartsOnlyWithItsOwnClip()
	{
		Kit.NewScene();
		StateBool windy = SB("Windy");
		GameObject rig = Animated("Rig", "sway", "gust");
		SpriteSequenceControllerInfo calm = SeqInfo(0, Seq(Uv("still"))), wind = SeqInfo(1, Seq(Uv("bend"), Uv("whip")));
		// Both states loop, and each is synced to a clip of the same rig: "sway" for calm, "gust"
		// for windy.
		calm.m_loop[0] = wind.m_loop[0] = true;
		calm.m_syncAnim[0] = wind.m_syncAnim[0] = rig.animation;
		calm.m_syncClip[0] = rig.animation.GetClip("sway");
		wind.m_syncClip[0] = rig.animation.GetClip("gust");
		MetaState tree = Meta("Tree", null, new[] { Check(windy) });
		Sprite sprite = Kit.Obj("TreeSprite", tree.transform, default(Vector3), g => { g.Add<SpriteAnimation>();
			g.Add<SpriteSequenceController>("m_stateInfo", new[] { calm, wind }); }).GetComponent<Sprite>();
		Host.Frame();
		windy.Value = true;
		Host.Frame();
		rig.animation.Play("gust");
		Host.RunFor(0.6f);
		// "gust" (0.5 s) has ended by 0.6 s, and "sway" is then started. 0.1 s apart, at 0.1 s per
		// frame, the windy sequence shows a different frame, so it keeps cycling while the other
		// state's clip plays.
		rig.animation.Play("sway");
		Host.RunFor(0.3f);
		SpriteUV seen = sprite.GetSpriteUV();
		Host.RunFor(0.1f);
		Assert.NotEqual(seen, sprite.GetSpriteUV());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J51_DistortedMeshKeepsItsShapeWhenSwitchedOffAndOn()
	{
		Kit.NewScene();
		Vector3[] quad = { new Vector3(-50, -50, 0), new Vector3(50, -50, 0), new Vector3(-50, 50, 0), new Vector3(50, 50, 0) };
		// The flag is a 100 by 100 quad centred on the origin, distorted at speed 2.
		GameObject flag = Kit.Obj("Flag", null, default(Vector3), g => { g.AddComponent<MeshRenderer>(); g.AddComponent<MeshFilter>().mesh.vertices = quad; g.Add<MeshDistortor>("m_speed", 2f); });
		Host.RunFor(1f);
		flag.SetActive(false);
		Host.Frame();
		flag.SetActive(true);
		// After the disable and re-enable, each vertex must stay within 10.01 of its original x
		// and y, and its z within 10.01 of zero, on each of 80 frames. A shape that drifted after
		// switching back on would break this.
		for (int f = 0; f < 80; f++)
		{
			Host.Frame();
			Vector3[] now = flag.GetComponent<MeshFilter>().mesh.vertices;
			for (int i = 0; i < quad.Length; i++)
				Assert.True(Mathf.Abs(now[i].x - quad[i].x) <= 10.01f && Mathf.Abs(now[i].y - quad[i].y) <= 10.01f && Mathf.Abs(now[i].z) <= 10.01f);
		}
		Assert.Empty(Host.Errors);
	}

	/// <summary>A prefab: an object under an inactive holder, so only its clones come alive.</summary>
	static GameObject Prefab(string name, System.Action<GameObject> setup)
	{
		// Each call makes its own inactive "Prefabs" holder.
		GameObject holder = Kit.Obj("Prefabs");
		holder.SetActive(false);
		return Kit.Obj(name, holder.transform, default(Vector3), setup);
	}

	/// <summary>A cutscene prefab whose clone ends itself when its animation ends (or is skipped).</summary>
	static GameObject Cutscene(float length)
	{
		// The given length sets the "cut" clip, used both as the default clip and under its own
		// name. The zoom focus has no letterbox.
		return Prefab("Cutscene", g => { Animation a = g.AddComponent<Animation>(); a.clip = new AnimationClip("cut", length); a.AddClip(a.clip, "cut"); g.Add<ZoomFocus>("m_letterbox", false); });
	}

	[Fact]
	public void J52_QueueRunsEachActionInTurn()
	{
		Kit.NewScene();
		Probe p = NewProbe(), launched = NewProbe("Launched", 100);
		// The gem is a hidden-object item whose enabler starts false. The ring's enabler starts
		// true through Item.
		InventoryItem gem = Kit.Asset<InventoryItem>("Gem", "m_isHOItem", true, "m_enablers", new[] { SB("GemGot") }), ring = Item("Ring");
		InventoryDisplayItem[] slots = Inventory(gem, ring);
		SpriteUV lit = Uv("lit");
		Sprite sign = Kit.Obj("Sign", null, new Vector3(0, 200, 0), g => g.Add<Sprite>("m_spriteUV", Uv("gem"))).GetComponent<Sprite>();
		// Lightning delays of 100 s keep any timed flash beyond this fact's run, so a recorded
		// flash time comes from the action.
		Lightning bolt = Kit.Obj("Bolt", null, default(Vector3), g => { g.Add<Sprite>(); g.Add<Lightning>("m_thunderSFX", new AudioClip[0], "m_minDelay", 100f, "m_maxDelay", 100f); }).GetComponent<Lightning>();
		GameObject note = Kit.Obj("JournalNote", null, default(Vector3), g => { g.AddComponent<MeshRenderer>(); g.Add<JournalNotification>(); });
		ActionQueue other = PingQueue("Other", launched);
		GameObject cut = Cutscene(1.5f);
		GameObject page = Prefab("Page1", null);
		GameObject bookRoot = Kit.Obj("BookRoot", null, default(Vector3), g => g.AddComponent<Animation>().AddClip(new AnimationClip("Fade Out", 0.5f), "Fade Out"));
		// Page buttons are built at y 3000, away from every position the fact clicks.
		System.Func<string, BookPageButton> pageButton = n => Kit.Obj(n, null, new Vector3(0, 3000, 0), g => { g.Add<Sprite>(); g.Add<BookPageButton>(); }).GetComponent<BookPageButton>();
		// The book's one page uses the Page1 prefab and a note variable that is already true. The
		// test expects that page's clone under JournalItems once the book opens.
		Kit.Obj("Book", bookRoot.transform, default(Vector3), g => g.Add<Book>("m_journalItems", Kit.Obj("JournalItems"), "m_pageTurnSound", new AudioClip[0],
			"m_pageLeftButton", pageButton("Left"), "m_pageRightButton", pageButton("Right"), "m_journalPageData", new[] { new JournalPageData { m_name = "p1", m_prefab = page, m_var = SB("Note1", true) } }));
		ActionQueue q = Queue("Story", g => {
			g.Add<SendMessageAction>("Target", p.gameObject, "FunctionName", "Hit");
			g.Add<SetSpriteUVAction>("m_target", sign, "m_uv", lit);
			g.Add<LightningControlAction>("m_lightning", bolt, "m_flashImmediate", true, "m_autoFlash", false);
			g.Add<JournalEntryAction>();
			g.Add<OpenBookAction>();
			g.Add<LaunchActionAction>("m_actionQueueToLaunch", other);
			g.Add<GetItemAction>("m_sprite", sign, "m_item", gem, "m_stateVar", gem.m_enablers[0]);
			g.Add<SpawnObjectAction>("m_objectToSpawn", cut);
			g.Add<ItemPickupAction>("m_item", ring); });
		Host.Frame();
		// After 1.5 s, every action's effect is in place, the 1.5 s cutscene clone included. 2.5 s
		// later that clone has ended itself.
		q.StartActionQueue();
		Host.RunFor(1.5f);
		Assert.Equal(1, p.Hits);
		Assert.Equal(lit, sign.GetSpriteUV());
		Assert.True(Kit.Get<float>(bolt, "m_lastFlashTime") > 0);
		Assert.False(bolt.m_autoFlash);
		Assert.True(note.renderer.enabled);
		Assert.True(Book.Open);
		Assert.Equal("JournalItems", GameObject.Find("Page1(Clone)").transform.parent.name);
		Assert.Equal(1, launched.Hits);
		Assert.True(gem.m_enablers[0].Value);
		Assert.Equal(gem, slots[0].Item);
		Assert.NotNull(GameObject.Find("Cutscene(Clone)"));
		Host.RunFor(2.5f);
		Assert.Null(GameObject.Find("Cutscene(Clone)"));
		Assert.Null(InventoryDisplay.CurrentlySelectedItem);
		// The ring is still not selected after the queue; it becomes the selected item after a
		// click at (900, 600) and three frames.
		Host.Click(new Vector2(900, 600));
		Host.Frames(3);
		Assert.Equal(ring, InventoryDisplay.CurrentlySelectedItem);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J52_SkipJustAfterTheSpawnedObjectEndedItself()
	{
		Kit.NewScene();
		SpriteUV lit = Uv("lit");
		Sprite sign = Kit.Obj("Sign", null, default(Vector3), g => g.Add<Sprite>()).GetComponent<Sprite>();
		GameObject cut = Cutscene(0.5f);
		ActionQueue q = Queue("Story", g => {
			g.Add<SpawnObjectAction>("m_objectToSpawn", cut);
			g.Add<SetSpriteUVAction>("m_target", sign, "m_uv", lit, "m_time", 2f); });
		Host.Frame();
		// The 0.5 s cutscene clone ends itself while the queue's sprite change, timed at 2 s,
		// follows it.
		q.StartActionQueue();
		Host.Frame();
		// Frames are stepped one at a time so the skip lands in the first frame after the clone is
		// gone.
		while (GameObject.Find("Cutscene(Clone)") != null)
			Host.Frame();
		ActionProcessor.SkipAll();
		Host.Frames(3);
		// The skip still applies the pending sprite change and logs no line starting with "Error".
		Assert.Equal(lit, sign.GetSpriteUV());
		Assert.DoesNotContain(Host.Logs, l => l.StartsWith("Error"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J52_SkipEndsPlayingActionAndAppliesTheRestAndLockChecksReport()
	{
		Kit.NewScene();
		InventoryItem gem = Kit.Asset<InventoryItem>("Gem", "m_isHOItem", true, "m_enablers", new[] { SB("GemGot") });
		Inventory(gem);
		SpriteUV lit = Uv("lit");
		Sprite sign = Kit.Obj("Sign", null, default(Vector3), g => g.Add<Sprite>()).GetComponent<Sprite>();
		GameObject cut = Cutscene(10f);
		ActionQueue q = Queue("Story", g => {
			g.Add<SpawnObjectAction>("m_objectToSpawn", cut);
			g.Add<SetSpriteUVAction>("m_target", sign, "m_uv", lit, "m_time", 2f);
			g.Add<GetItemAction>("m_sprite", sign, "m_item", gem, "m_stateVar", gem.m_enablers[0]); });
		ActionQueue critical = Queue("Critical", g => g.Add<ActionQueue>("m_requiresProfileLock", true));
		// Launching the critical queue twice from one queue is reported on the first frame, as is
		// a GetItemAction with no variable. Both are log lines; Host.Errors must still stay empty.
		Queue("Twice", g => { g.Add<LaunchActionAction>("m_actionQueueToLaunch", critical); g.AddComponent<LaunchActionAction>().m_actionQueueToLaunch = critical; });
		Queue("NoVar", g => g.Add<GetItemAction>("m_sprite", sign));
		Host.Frame();
		Assert.Contains(Host.Logs, l => l.StartsWith("Error: Action queue Twice: Cannot perform action \"Launch Action\", criticality is removed by a prior action"));
		Assert.Contains(Host.Logs, l => l.StartsWith("Error: Action queue NoVar: GetItemAction has no variable"));
		q.StartActionQueue();
		// After 0.5 s the 10 s cutscene clone is still playing.
		Host.RunFor(0.5f);
		Assert.NotNull(GameObject.Find("Cutscene(Clone)"));
		// SkipAll removes the clone, applies the sprite change and sets the gem's enabler. It
		// leaves no "Gem flight" object behind.
		ActionProcessor.SkipAll();
		Host.Frames(3);
		Assert.Null(GameObject.Find("Cutscene(Clone)"));
		Assert.Equal(lit, sign.GetSpriteUV());
		Assert.True(gem.m_enablers[0].Value);
		Assert.Null(GameObject.Find("Gem flight"));
		Assert.Empty(Host.Errors);
	}
}

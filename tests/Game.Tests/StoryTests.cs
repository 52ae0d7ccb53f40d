using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A receiver scene data points at: counts the messages sent to it (Ping, OnInputUp).</summary>
public class Probe : MonoBehaviour
{
	public int n;
	void Ping() { n++; }
	void OnInputUp() { n++; }
}

/// <summary>Story jobs J42-J52: dialog, popups, tutorial, wand, flute, mirror, battle, timed and state-driven scene parts, actions.</summary>
public class StoryTests
{
	static StateBool SB(string n, bool v = false) { StateBool b = Kit.Asset<StateBool>(n); b.Value = v; return b; }
	static StateInt SI(string n, int v = 0) { StateInt i = Kit.Asset<StateInt>(n); i.Value = v; return i; }
	static Probe NewProbe(string name = "Probe", float x = 0) { return Kit.Obj(name, null, new Vector3(x, 0, 0), g => g.Box()).Add<Probe>(); }

	/// <summary>A queue object holding the actions that setup adds.</summary>
	static ActionQueue Queue(string name, System.Action<GameObject> setup)
	{
		return Kit.Obj(name, null, default(Vector3), g => { setup(g); g.Add<ActionQueue>(); }).GetComponent<ActionQueue>();
	}

	/// <summary>A queue whose one action sends Ping to the probe.</summary>
	static ActionQueue PingQueue(string name, Probe p)
	{
		return Queue(name, g => g.Add<SendMessageAction>("Target", p.gameObject, "FunctionName", "Ping"));
	}

	static GameObject Animated(string name, params string[] clips)
	{
		return Kit.Obj(name, null, default(Vector3), g => { Animation a = g.AddComponent<Animation>(); foreach (string c in clips) a.AddClip(new AnimationClip(c, 0.5f), c); });
	}

	static GameObject WithRenderer(string name) { return Kit.Obj(name, null, default(Vector3), g => g.AddComponent<MeshRenderer>()); }

	static SubtitledAudio Lines(params object[] speakerTextStartEnd)
	{
		List<SubtitleLine> l = new List<SubtitleLine>();
		for (int i = 0; i < speakerTextStartEnd.Length; i += 4)
			l.Add(new SubtitleLine { speaker = (string)speakerTextStartEnd[i], text = (string)speakerTextStartEnd[i + 1], startTime = (float)speakerTextStartEnd[i + 2], endTime = (float)speakerTextStartEnd[i + 3] });
		return Kit.Asset<SubtitledAudio>("vo", "lines", l.ToArray(), "ShowBars", true, "HideBars", true);
	}

	/// <summary>Subtitles, the caption overlay and the dialog bars with one portrait prefab "Bella".</summary>
	static CharacterDialog DialogScene()
	{
		Kit.Obj("Subtitles", null, default(Vector3), g => g.Add<Subtitles>("m_subtitleTransitionTime", 0.25f, "m_characters", new SubtitleCharacter[0]));
		Kit.Obj("HintOverlay", null, default(Vector3), g => g.Add<HintOverlay>());
		GameObject bella = Kit.Obj("Bella");
		bella.SetActive(false);
		SpriteText text = Kit.Obj("Text", null, default(Vector3), g => g.Add<SpriteText>()).GetComponent<SpriteText>();
		GameObject up = Animated("Upper", "TopBarIn", "TopBarOut"), low = Animated("Lower", "BottomBarIn", "BottomBarOut");
		GameObject blur = Animated("Blur", "FadeIn", "FadeOut"), click = WithRenderer("ClickText");
		Camera blurCam = Kit.Obj("BlurCam", null, default(Vector3), g => g.AddComponent<Camera>()).GetComponent<Camera>();
		GameObject one = Kit.Obj("One"), two = Kit.Obj("Two");
		return Kit.Obj("Dialog", null, new Vector3(0, 0, 10), g => g.Box(1024, 768).Add<CharacterDialog>("UpperBar", up, "LowerBar", low, "Blur", blur,
			"BlurCam", blurCam, "CharacterOne", one, "CharacterTwo", two, "CharacterList", new List<GameObject> { bella }, "TextSprite", text, "ClickText", click))
			.GetComponent<CharacterDialog>();
	}

	[Fact]
	public void J42_SubtitleCaptionsThenDialogLinesAdvancePerClick()
	{
		Kit.NewScene();
		CharacterDialog dialog = DialogScene();
		Host.Frame();
		Subtitles.PlaySubtitle(new[] { Lines("Bella", "Where am I?", 0f, 1.5f) });
		Host.RunFor(0.7f);
		Assert.NotNull(Host.Find("Where am I?"));
		Assert.True(Subtitles.IsPlaying);
		Host.RunFor(1.5f);
		Assert.Null(Host.Find("Where am I?"));
		Assert.False(Subtitles.IsPlaying);

		Subtitles.PlayDialog(Lines("Bella", "Hello.", 0f, 1f, "Bella", "Follow me.", 1f, 2f));
		Host.RunFor(1f);
		Assert.Equal("Hello.", dialog.TextSprite.Text);
		Assert.Equal("Bella(Clone)", dialog.CharacterTwo.transform.GetChild(0).name);
		Host.RunFor(2f);
		Assert.Equal("Hello.", dialog.TextSprite.Text);
		Kit.Click(dialog.gameObject);
		Host.RunFor(1f);
		Assert.Equal("Follow me.", dialog.TextSprite.Text);
		Assert.True(CharacterDialog.Speaking());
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
		Assert.Equal(0f, Subtitles.PlaySubtitle(new SubtitledAudio[0]));
		Host.Frame();
		Assert.False(Subtitles.IsPlaying);

		Subtitles.PlaySubtitle(new[] { Lines("Bella", "First", 0f, 3f) });
		Host.RunFor(0.5f);
		Subtitles.PlaySubtitle(new[] { Lines("Bella", "Second", 0f, 1f) });
		Host.RunFor(0.5f);
		Assert.NotNull(Host.Find("Second"));
		Assert.Null(Host.Find("First"));
		Host.RunFor(2f);
		Assert.Null(Host.Find("First"));
		Assert.False(Subtitles.IsPlaying);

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
		Assert.Empty(Host.Errors);
	}

	/// <summary>The popup display as a scene holds it: a full-screen collider, text, backdrop and continue prompt.</summary>
	static PopupMessageDisplay PopupScene()
	{
		OnGUITextImage text = Kit.Obj("PopupText", null, default(Vector3), g => g.Add<OnGUITextImage>()).GetComponent<OnGUITextImage>();
		Sprite backdrop = Kit.Obj("Backdrop", null, default(Vector3), g => g.Add<Sprite>()).GetComponent<Sprite>();
		TextMesh cont = Kit.Obj("Continue", null, default(Vector3), g => { g.AddComponent<MeshRenderer>(); g.Add<TextMesh>(); }).GetComponent<TextMesh>();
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
		PopupMessageDisplay.ShowMessage(Kit.Asset<PopupMessage>("pm", "key", "Find the lantern"), null, () => called++);
		Host.RunFor(0.5f);
		Assert.True(PopupMessageDisplay.IsOpen);
		Assert.NotNull(Host.Find("Find the lantern"));
		Assert.True(popup.m_continueText.renderer.enabled);
		Kit.Click(popup.gameObject);
		Host.Frame();
		Assert.Equal(1, called);
		Assert.False(PopupMessageDisplay.IsOpen);
		Assert.Null(Host.Find("Find the lantern"));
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
		Kit.Click(popup.gameObject);
		Host.Frame();
		Assert.True(PopupMessageDisplay.IsOpen);
		Assert.Equal(0, first);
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
		InventoryDisplayItem[] slots = items.Select((it, i) => Kit.Obj("Slot" + i, null, new Vector3(-400 + 60 * i, -340, 0), g => g.Box(50, 50).Add<InventoryDisplayItem>())
			.GetComponent<InventoryDisplayItem>()).ToArray();
		Kit.Obj("Inventory", null, new Vector3(0, -340, 0), g => g.Add<InventoryDisplay>("m_items", items, "m_slots", slots));
		return slots;
	}

	static InventoryItem Item(string name)
	{
		return Kit.Asset<InventoryItem>(name, "m_enablers", new[] { SB(name + "Got", true) });
	}

	[Fact]
	public void J44_TutorialOffRunsQueueAtOnceAndStepsFollowHeldItem()
	{
		Kit.NewScene();
		Kit.Obj("Difficulty", null, default(Vector3), g => g.Add<DifficultyManager>());
		DifficultyManager.s_tutorialsEnabled = false;
		Probe p = NewProbe();
		ActionQueue skip = PingQueue("SkipTutorial", p);
		Kit.Obj("Tutorial", null, default(Vector3), g => g.Add<TutorialController>("m_aq", skip));
		InventoryItem key = Item("Key");
		InventoryDisplayItem[] slots = Inventory(key);
		StateBool held = SB("Held"), toggle = SB("Dropped"), done = SB("Done", true);
		Kit.Obj("HeldStep", null, default(Vector3), g => g.Add<TutorialHeldItem>("m_item", key, "m_statebool", held));
		Kit.Obj("DropStep", null, default(Vector3), g => g.Add<TutorialDropItem>("m_toggle", toggle, "m_completer", done));
		Host.Frames(3);
		Assert.Equal(1, p.n);
		Kit.Click(slots[0].gameObject);
		Host.RunFor(0.6f);
		Assert.Equal(key, InventoryDisplay.CurrentlySelectedItem);
		Assert.True(held.Value);
		Assert.False(toggle.Value);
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
		Kit.Obj("Focus", null, default(Vector3), g => g.Add<FocusClick>("m_focusNames", new List<string> { "Door" }));
		Host.Frame();
		Kit.Click(other.gameObject);
		Kit.Click(focus.gameObject);
		Host.Frame();
		Assert.Equal(0, p.n);
		Assert.Equal(0, other.n);
		Assert.Equal(1, focus.n);
		Assert.Empty(Host.Errors);
	}
}

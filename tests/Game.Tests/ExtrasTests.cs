/*
 * Tests the game's extras by building each scene in code, driving it with simulated time, clicks
 * and GUI presses, and checking the captured log lines, opened URLs, loaded level and files
 * written. Tests that need changed data work on a temporary copy of StreamingAssets and swap
 * Host.DataPath only while their body runs. SystemGui sets up a chosen profile plus a lockout and
 * system GUI that survive level loads, and the links, teaser, bonus-content and guide setups all
 * build on it. Each test starts with Kit.NewScene, which resets the engine and the game's statics.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Extras, bonus content and outside services (J2, J4, J23, J25, J27-J31).</summary>
public class ExtrasTests
{
	/// <summary>
	/// Matches a substring of any captured log line, so a prefix such as a call name with its
	/// opening bracket matches whatever arguments follow.
	/// </summary>
	static bool Logged(string text) { return Host.Logs.Any(l => l.Contains(text)); }

	/// <summary>The shipped StreamingAssets, or a temporary copy a test may change.</summary>
	static string StreamingCopy()
	{
		// Each call gets its own folder, so two tests never share or overwrite the same copy.
		string data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		string src = Path.Combine(Host.DataPath, "StreamingAssets"), dst = Path.Combine(data, "StreamingAssets");
		// Every file under the shipped folder is mirrored with its relative path kept; the folder
		// is created first because File.Copy does not create missing directories.
		foreach (string f in Directory.GetFiles(src, "*", SearchOption.AllDirectories))
		{
			string to = Path.Combine(dst, Path.GetRelativePath(src, f));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(f, to);
		}
		// An empty Resources folder sits beside the copy; nothing from the shipped Resources is
		// copied.
		Directory.CreateDirectory(Path.Combine(data, "Resources"));
		// Returns the data folder, not its StreamingAssets subfolder, because WithData installs it
		// as Host.DataPath.
		return data;
	}

	static void WithData(string data, System.Action body)
	{
		string old = Host.DataPath;
		Host.DataPath = data;
		// The old path comes back in finally, so a failed assertion inside body does not leave
		// later tests reading the temporary copy.
		try { body(); } finally { Host.DataPath = old; }
	}

	static Renderer Shown(GameObject g)
	{
		MeshRenderer r = g.AddComponent<MeshRenderer>();
		// An unlit texture material gives the tests a mainTexture to read back and compare between
		// logos or images.
		r.material = new Material(Shader.Find("Unlit/Texture"));
		return r;
	}

	static GameObject Parade(float minTime)
	{
		return Kit.Obj("Logos", null, Vector3.zero, g =>
		{
			g.Box(100, 100);
			Animation a = g.AddComponent<Animation>();
			a.clip = new AnimationClip("logo", 2f);
			// The animation clip lasts 2 seconds and minTime becomes the minimum display time; the
			// next scene is Scene01.
			g.Add<DynamicLogoParade>("m_animation", a, "m_renderer", Shown(g), "m_minDisplayTime", minTime, "m_nextScene", "Scene01");
		});
	}

	[Fact]
	public void LogoParadeShowsEachLogoThenLoadsTheNextNode()
	{
		Kit.NewScene();
		GameObject p = Parade(1f);
		Host.Frame();
		Texture first = p.renderer.material.mainTexture;
		// The first logo shown is a texture 64 pixels wide.
		Assert.Equal(64, first.width);
		// 2.1 seconds passes the 2-second clip, so the parade has moved on to another logo by now.
		Host.RunFor(2.1f);
		Assert.NotSame(first, p.renderer.material.mainTexture);
		Host.RunFor(3f);
		Assert.Equal("Scene01", Application.loadedLevelName);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void LogoParadeClickSkipsOnlyAfterTheMinimumAndOnlyOneLogo()
	{
		Kit.NewScene();
		GameObject p = Parade(0.5f);
		Host.Frame();
		Texture first = p.renderer.material.mainTexture;
		// The click comes before 0.5 seconds have passed, so two frames later the same logo is
		// still shown.
		Kit.Click(p);
		Host.Frames(2);
		Assert.Same(first, p.renderer.material.mainTexture);
		// Once the minimum has passed the logo changes, well before the 2-second clip would end
		// it.
		Host.RunFor(0.5f);
		Assert.NotSame(first, p.renderer.material.mainTexture);
		Host.RunFor(1f);
		// About 1.5 seconds in, Scene01 is still not loaded: the click moved past one logo, not
		// the whole parade.
		Assert.NotEqual("Scene01", Application.loadedLevelName);
	}

	[Fact]
	public void AnalyticsSessionRunsOnlyWithItsEnablerFile()
	{
		Kit.NewScene();
		// The id is set before the analytics component wakes, because its init line logs it.
		GameSettings.uuid = "player-1";
		Host.RegisterScene("Pay Wall", () => { });
		Kit.Obj("Difficulty", null, Vector3.zero, g => g.AddComponent<DifficultyManager>());
		GameObject a = Kit.Obj("Analytics", null, Vector3.zero, g => g.AddComponent<VeltaliaAnalytics>());
		Host.Frames(2);
		Assert.True(Logged("HogAnalytics.init(") && Logged("\"player-1\", \"YOUR_TRACKING_ID\"") && Logged("HogAnalytics.startSession("));
		// Kept across the level load so the component is still alive when the Pay Wall scene opens
		// and logs the pay-wall hit.
		UnityEngine.Object.DontDestroyOnLoad(a);
		Application.LoadLevel("Pay Wall");
		Host.Frame();
		Assert.True(Logged("HogAnalytics.hitPaywall()"));
		// Destroying the object logs an exit with the current level's name, then the end of the
		// session.
		UnityEngine.Object.Destroy(a);
		Host.Frame();
		Assert.True(Logged("HogAnalytics.exitGame(\"Pay Wall\")") && Logged("HogAnalytics.endSession()"));

		string data = StreamingCopy();
		// The second half runs against a copy with that file removed, and then no init line is
		// logged at all.
		File.Delete(Path.Combine(data, "StreamingAssets", "gogiia.inc"));
		WithData(data, () =>
		{
			Kit.NewScene();
			GameSettings.uuid = "player-1";
			Kit.Obj("Analytics", null, Vector3.zero, g => g.AddComponent<VeltaliaAnalytics>());
			Host.Frames(2);
			Assert.False(Logged("HogAnalytics.init("));
		});
	}

	/// <summary>The system GUI as the title scene holds it, with a player profile chosen.</summary>
	static GameObject SystemGui()
	{
		// A chosen profile gives state saves a folder; the guide test reads the saved page from
		// it.
		ProfileManager.CurrentProfile = ProfileManager.CreateProfile("Ann");
		UnityEngine.Object.DontDestroyOnLoad(Kit.Obj("Lockout", null, Vector3.zero, g => g.AddComponent<SkippableLockout>()));
		// The input blocker and skin are set before Awake, as scene data would set them.
		GameObject gui = Kit.Obj("SystemGUI", null, Vector3.zero, g => g.Add<SystemGUI>("m_inputBlocker", g.AddComponent<BoxCollider>(), "m_guiSkin", new GUISkin()));
		UnityEngine.Object.DontDestroyOnLoad(gui);
		return gui;
	}

	static SystemGUIMenu LinksMenu()
	{
		GameObject gui = SystemGui();
		SystemGUIMenu menu = null;
		Kit.Obj("Links", gui.transform, Vector3.zero, g =>
		{
			// The menu draws only in the "extras" mode, within a 400 by 300 area.
			menu = g.Add<SystemGUIMenu>("m_activeModes", new[] { "extras" }, "m_area", Kit.Asset<ScriptableRect>("area", "width", 400f, "height", 300f));
			// All three buttons sign up with the same menu, drawn in the order 1, 2, 3.
			g.Add<SupportButton>("m_menu", new SystemGUIMenuSignup { menu = menu, drawOrder = 1 });
			g.Add<FreeGamesButton>("m_menu", new SystemGUIMenuSignup { menu = menu, drawOrder = 2 });
			g.Add<PrivacyPolicyButton>("m_menu", new SystemGUIMenuSignup { menu = menu, drawOrder = 3 });
		});
		SystemGUI.PushState("extras");
		// A second of running lets the GUI switch to the pushed mode before any button is pressed.
		Host.RunFor(1f);
		return menu;
	}

	[Fact]
	public void PublisherLinksAreRegisteredWithTheirMenuAndOpenTheirPages()
	{
		Kit.NewScene();
		LinksMenu();
		// With a network reported, the support call goes out; the next test leaves reachability as
		// NewScene set it and gets only the no-internet log.
		Host.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Host.ClickGUI("Support");
		Host.ClickGUI("Free Games");
		Host.ClickGUI("Privacy Policy");
		Assert.True(Logged("BFGLib.ShowSupport()") && Logged("BFGLib.ShowMoreGames()") && Logged("BFGLib.ShowPrivacyPolicy()"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SupportWithoutInternetOnlyLogs()
	{
		Kit.NewScene();
		LinksMenu();
		Host.ClickGUI("Support");
		Assert.True(Logged("No internet connection found"));
		Assert.False(Logged("BFGLib.ShowSupport()"));
	}

	static RatingTeaser Teaser()
	{
		// Scene05 holds a Node object and is the scene the teaser returns to.
		Host.RegisterScene("Scene05", () => Kit.Obj("Node", null, Vector3.zero, g => g.AddComponent<Node>()));
		Host.RegisterScene("Teaser", () => { });
		GameObject t = Kit.Obj("Teaser", null, Vector3.zero, g => g.Add<RatingTeaser>("m_teaserText", Kit.Asset<TaggedText>("t", "text", "Like the game?"), "m_teaserScene", "Teaser", "m_boxRect", new Rect(100, 100, 600, 300)));
		// The teaser object survives the loads into the teaser scene and back.
		UnityEngine.Object.DontDestroyOnLoad(t);
		SystemGui();
		Application.LoadLevel("Scene05");
		Host.Frame();
		return t.GetComponent<RatingTeaser>();
	}

	[Fact]
	public void RatingTeaserShowsThenNotNowReturnsToTheScene()
	{
		Kit.NewScene();
		Teaser();
		// ShowTeaser is static, so it acts through the teaser instance that is alive.
		RatingTeaser.ShowTeaser();
		Host.RunFor(1.5f);
		Assert.Equal("Teaser", Application.loadedLevelName);
		Assert.True(Logged("BFGLib.FlurryEvent(\"Rating teaser\")"));
		Host.ClickGUI("Not Now");
		Host.RunFor(1.5f);
		Assert.Equal("Scene05", Application.loadedLevelName);
		Assert.True(Logged("BFGLib.LogRateMainMenuCanceled()"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void RatingTeaserWithoutAnInstanceDoesNothing()
	{
		Kit.NewScene();
		// With the instance destroyed, ShowTeaser has nothing to act on and Scene05 stays loaded
		// after 1.5 seconds.
		UnityEngine.Object.Destroy(Teaser().gameObject);
		Host.Frame();
		RatingTeaser.ShowTeaser();
		Host.RunFor(1.5f);
		Assert.Equal("Scene05", Application.loadedLevelName);
	}

	static GameObject GuideButton()
	{
		return Kit.Obj("Buy Guide", null, Vector3.zero, g =>
		{
			g.Box(50, 20);
			g.Add<Sprite>();
			// The collider from Box and the hover glow let a click reach the button.
			g.Add<BuyStratGuideButton>("m_hoverGlow", g.AddComponent<HoverGlow>());
		});
	}

	[Fact]
	public void BuyStrategyGuideOpensTheFirstLineOfItsUrlFile()
	{
		Kit.NewScene();
		GameObject b = GuideButton();
		Host.Frame();
		Kit.Click(b);
		// Exactly one URL is opened, equal to the first line of the shipped file.
		Assert.Equal(new[] { File.ReadAllLines(Path.Combine(Paths.StreamingAssetsPath, "BuyStratGuideURL.txt"))[0] }, Host.OpenedUrls);
	}

	[Fact]
	public void BuyStrategyGuideRefusesAnythingButAWebAddressAndGoesWithoutItsFile()
	{
		string data = StreamingCopy();
		string url = Path.Combine(data, "StreamingAssets", "BuyStratGuideURL.txt");
		WithData(data, () =>
		{
			Kit.NewScene();
			// The first line is not http or https, so it is refused even though the second line
			// is; only the first line counts.
			File.WriteAllText(url, "ftp://example.com/guide\nhttps://example.com/second\n");
			GameObject b = GuideButton();
			Host.Frame();
			Kit.Click(b);
			File.WriteAllText(url, "not a url\n");
			Kit.Click(b);
			Assert.Empty(Host.OpenedUrls);
			// Neither click opens anything; each refusal leaves its own log line.
			Assert.True(Logged("is not a web address") && Logged("there was a problem"));
			File.Delete(url);
			b = GuideButton();
			Host.Frame();
			// Without its file the button is gone after one frame; the comparison uses Unity's
			// null check for destroyed objects.
			Assert.True(b == null);
		});
	}

	static WallpapersController Gallery<T>(string folder) where T : ExternalPNGController
	{
		GameObject g = Kit.Obj("Gallery", null, Vector3.zero, o =>
		{
			o.Add<T>("m_renderer", Shown(o), "m_folderName", folder);
			// Only a gallery built as WallpapersController gets the area and skin it draws with;
			// for any other T the method returns null.
			if (o.GetComponent<WallpapersController>())
				o.Add<WallpapersController>("m_area", Kit.Asset<ScriptableRect>("area", "width", 300f, "height", 40f), "m_guiSkin", new GUISkin());
		});
		// The Next and Back buttons sit 300 units right and left of the centre, each bound to the
		// same controller.
		Kit.Obj("Next", null, new Vector3(300, 0, 0), o => o.Box().Add<ExternalPNGNavButton>("m_controller", g.GetComponent<T>(), "m_navType", ExternalPNGNavButton.NavType.Next));
		Kit.Obj("Back", null, new Vector3(-300, 0, 0), o => o.Box().Add<ExternalPNGNavButton>("m_controller", g.GetComponent<T>(), "m_navType", ExternalPNGNavButton.NavType.Back));
		Host.Frames(2);
		return g.GetComponent<WallpapersController>();
	}

	[Fact]
	public void WallpaperIsCopiedToPicturesNeverOverwrittenAndSet()
	{
		Kit.NewScene();
		string home = Environment.GetEnvironmentVariable("HOME");
		string temp = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(temp, "Pictures"));
		// HOME points at a temporary folder with a Pictures subfolder, so the copy lands there;
		// finally restores the real value.
		Environment.SetEnvironmentVariable("HOME", temp);
		try
		{
			Gallery<WallpapersController>("Wallpapers");
			Host.ClickGUI("Set As Wallpaper");
			// The copy goes to Pictures, then the product name, then the wallpaper's own file
			// name.
			string copy = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), VersionInfo.ProductName, Path.GetFileName(Desktop.Wallpaper));
			Assert.True(File.Exists(copy));
			Assert.True(Logged("HogAnalytics.saveWallpaper(\"" + Path.GetFileName(Desktop.Wallpaper) + "\")"));
			File.WriteAllText(copy, "mine");
			// Pressing again leaves the existing file as the player changed it; no overwrite.
			Host.ClickGUI("Set As Wallpaper");
			Assert.Equal("mine", File.ReadAllText(copy));
			Assert.Empty(Host.Errors);
		}
		finally { Environment.SetEnvironmentVariable("HOME", home); }
	}

	[Fact]
	public void GalleryPagesWrapAtBothEnds()
	{
		Kit.NewScene();
		Gallery<ExternalPNGController>("ConceptArt");
		ExternalPNGController c = UnityEngine.Object.FindObjectOfType<ExternalPNGController>();
		Texture first = c.GetComponent<Renderer>().material.mainTexture;
		Assert.NotNull(first);
		Kit.Click(GameObject.Find("Back"));
		// Back from the first image wraps to index 2, the last image in the folder.
		Assert.Equal(2, Kit.Get<int>(c, "m_currentFileIdx"));
		Kit.Click(GameObject.Find("Next"));
		Kit.Click(GameObject.Find("Next"));
		// Next twice goes 2, then 0 (wrapping), then 1.
		Assert.Equal(1, Kit.Get<int>(c, "m_currentFileIdx"));
		Assert.NotSame(first, c.GetComponent<Renderer>().material.mainTexture);
		Assert.True(first == null);	// the image paged away from is destroyed
		// Forcing index 7 and the update flag makes the next frame log the out-of-range case.
		Kit.Set(c, "m_currentFileIdx", 7);
		Kit.Set(c, "m_update", true);
		Host.Frame();
		Assert.True(Logged("Index out of range"));
	}

	static GameObject CEButton(params object[] fields)
	{
		// The button sits 200 units above the centre with Box's default 20 by 20 collider.
		return Kit.Obj("CE Button", null, new Vector3(0, 200, 0), g => g.Box().Add<CEButton>(fields));
	}

	[Fact]
	public void BonusContentOpensWhenUnlockedAndTheSavedLocationLoads()
	{
		Kit.NewScene();
		SystemGui();
		StateBool play = Kit.Asset<StateBool>("PlayCE"), done = Kit.Asset<StateBool>("DoneCE");
		StateString location = Kit.Asset<StateString>("Location");
		GameObject menu = Kit.Obj("Bonus Menu");
		// The bonus menu starts inactive; a click on the unlocked button switches it on.
		menu.SetActiveRecursively(false);
		GameObject show = CEButton("m_menuObjectToShow", menu, "PlayCEContent", play, "m_pushGUI", "celockout");
		play.Value = true;
		location.Value = "Scene07";
		// The move-to scene is Bonus01, but with a saved location of Scene07 that saved location
		// is what loads.
		GameObject go = Kit.Obj("Go", null, new Vector3(0, -200, 0), g => g.Box().Add<CEButton>("m_moveToScene", "Bonus01", "PlayCEContent", play, "DoneCEContent", done, "m_profileLocationVar", location, "m_pushGUI", ""));
		Host.Frame();
		Kit.Click(show);
		Assert.True(menu.activeSelf);
		Kit.Click(go);
		Host.RunFor(1.5f);
		Assert.Equal("Scene07", Application.loadedLevelName);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BonusContentIsRefusedByTheDemoLockedOrFinishedChecks()
	{
		Kit.NewScene();
		SystemGui();
		StateBool play = Kit.Asset<StateBool>("PlayCE"), done = Kit.Asset<StateBool>("DoneCE");
		OptionBool demo = Kit.Asset<OptionBool>("Demo");
		GameObject menu = Kit.Obj("Bonus Menu");
		menu.SetActiveRecursively(false);
		// The play flag is still false and the demo lockout is forced, so the first click pushes
		// celockout and leaves the menu off.
		GameObject locked = CEButton("m_menuObjectToShow", menu, "PlayCEContent", play, "m_pushGUI", "celockout", "m_ForceDemoLockout", true, "m_isDemo", demo);
		Host.RunFor(1f);
		Kit.Click(locked);
		Assert.Equal("celockout", SystemGUI.GetCurrentMode());
		Assert.False(menu.activeSelf);
		// With the demo option on, the same button pushes demolockout instead.
		demo.Value = true;
		Kit.Click(locked);
		Assert.Equal("demolockout", SystemGUI.GetCurrentMode());
		// Unlocked and already finished content asks for a new profile instead of opening.
		play.Value = done.Value = true;
		GameObject finished = Kit.Obj("Go", null, new Vector3(0, -200, 0), g => g.Box().Add<CEButton>("m_moveToScene", "Bonus01", "PlayCEContent", play, "DoneCEContent", done, "m_pushGUI", ""));
		Host.Frame();
		Kit.Click(finished);
		Assert.Equal("newprofileneeded", SystemGUI.GetCurrentMode());
		Assert.False(menu.activeSelf);
	}

	static StateInt Guide(OptionBool full)
	{
		SystemGui();
		StateInt page = Kit.Asset<StateInt>("GuidePage");
		GameObject guideBase = Kit.Prefab("Guide Base", g =>
		{
			PixelCorrectSpriteText number = Kit.Obj("Number", g.transform).Add<PixelCorrectSpriteText>();
			PixelCorrectSpriteText chapter = Kit.Obj("Chapter", g.transform).Add<PixelCorrectSpriteText>();
			// The guide base carries the page number and chapter title texts.
			g.Add<StrategyGuideBase>("m_pageNumber", number, "m_chapterTitle", chapter);
		});
		// Each page is a prefab named "Page X"; its copy in the scene is named "Page X(Clone)".
		System.Func<string, StrategyGuidePage> pageOf = n => new StrategyGuidePage { m_name = n, m_prefab = Kit.Prefab("Page " + n) };
		// Two chapters give page indices 0 and 1 (A and B) and 2 (C); a demo may reach index 1 at
		// most.
		Kit.Obj("Guide", null, Vector3.zero, g => g.Add<StrategyGuide>("m_pageIndex", page, "m_openSounds", new AudioClip[0], "m_closeSounds", new AudioClip[0],
			"m_turnPageSounds", new AudioClip[0], "m_baseStrategyGuide", guideBase, "m_baseParent", Kit.Obj("Base").transform, "m_pageParent", Kit.Obj("Pages").transform,
			"m_fullGameOption", full, "m_demoMaxPage", 1, "m_chapters", new[] {
				new StrategyGuideChapter { m_chapterTitle = Kit.Asset<TaggedText>("c1", "text", "Arrival"), m_pages = new[] { pageOf("A"), pageOf("B") } },
				new StrategyGuideChapter { m_chapterTitle = Kit.Asset<TaggedText>("c2", "text", "The Dock"), m_pages = new[] { pageOf("C") } } }));
		Kit.Obj("Open", null, new Vector3(-400, 300, 0), g => g.Box().Add<StrategyGuideButton>("m_buttonType", StrategyGuideButtonType.Open));
		Kit.Obj("Next", null, new Vector3(400, 0, 0), g => g.Box().Add<StrategyGuideNavButton>("m_buttonType", StrategyGuideNavButtonType.Next));
		// Jump targets page C, index 2, beyond the demo limit.
		Kit.Obj("Jump", null, new Vector3(-400, 0, 0), g => g.Box().Add<StrategyGuideNavButton>("m_buttonType", StrategyGuideNavButtonType.Jump, "m_jumpToPageName", "C"));
		Host.RunFor(1f);
		Kit.Click(GameObject.Find("Open"));
		return page;
	}

	/// <summary>
	/// Reads the text shown by the named label object.
	/// </summary>
	static string Shown(string label) { return GameObject.Find(label).GetComponent<PixelCorrectSpriteText>().Text; }

	[Fact]
	public void StrategyGuidePagesThroughChaptersAndSavesThePage()
	{
		Kit.NewScene();
		OptionBool full = Kit.Asset<OptionBool>("Full");
		full.Value = true;
		StateInt page = Guide(full);
		Assert.NotNull(GameObject.Find("Page A(Clone)"));
		// The number shown is the index plus one: index 0 shows "1", index 2 shows "3".
		Assert.Equal("1", Shown("Number"));
		Kit.Click(GameObject.Find("Next"));
		Kit.Click(GameObject.Find("Next"));
		Assert.NotNull(GameObject.Find("Page C(Clone)"));
		Assert.Null(GameObject.Find("Page A(Clone)"));
		Assert.Equal("3", Shown("Number"));
		Assert.Equal("The Dock", Shown("Chapter"));
		// On the last page the Next button's collider is off.
		Assert.False(GameObject.Find("Next").collider.enabled);
		// The page index is written to the profile's state file as GuidePage=2.
		Assert.Contains("GuidePage=2", File.ReadAllText(Path.Combine(ProfileManager.CurrentProfile.Folder, "state")));
		// The Close button is built and clicked at once; its page is then removed.
		Kit.Click(Kit.Obj("Close", null, new Vector3(400, 300, 0), g => g.Box().Add<StrategyGuideButton>("m_buttonType", StrategyGuideButtonType.Close)));
		Assert.Null(GameObject.Find("Page C(Clone)"));
		Assert.True(Logged("HogAnalytics.closeStrategyGuide("));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void StrategyGuideDemoStopsAtItsLimitWithTheLockout()
	{
		Kit.NewScene();
		// The full-game option keeps its default here, so the guide runs as the demo.
		StateInt page = Guide(Kit.Asset<OptionBool>("Full"));
		Kit.Click(GameObject.Find("Next"));
		Assert.Equal(1, page.Value);
		// A second Next stays at index 1 and, unlike on the last page, Next remains clickable.
		Kit.Click(GameObject.Find("Next"));
		Assert.Equal(1, page.Value);
		Assert.True(GameObject.Find("Next").collider.enabled);
		Kit.Click(GameObject.Find("Jump"));
		Assert.Equal(1, page.Value);
		Host.RunFor(1f);
		// The refused page turns bring up the demo lockout after a second, and page B stays open.
		Assert.Equal("demolockout", SystemGUI.GetCurrentMode());
		Assert.NotNull(GameObject.Find("Page B(Clone)"));
	}
}

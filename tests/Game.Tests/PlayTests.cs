using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Sprite = global::Sprite;

/// <summary>
/// Core play jobs: lockout, cursors, brightness, hidden-object scenes, hints and skips, glints, the
/// journal, items, the map and the back button (jobs J9-J11, J32-J41).
/// </summary>
public class PlayTests
{
	/// <summary>A lockout watcher as the game's callers implement it.</summary>
	class Watcher : ILockoutWatcher
	{
		public int On, Off;
		public void OnLockoutEnable() { On++; }
		public void OnLockoutDisable() { Off++; }
	}

	[Fact]
	public void J9_LockoutCountsNestsAndShowsTheBusyIndicator()
	{
		Kit.NewScene();
		GameObject lockout = Kit.Obj("Lockout", null, Vector3.zero, g => g.Add<SkippableLockout>());
		GameObject ind = Kit.Obj("Indicator", null, new Vector3(0, 0, -5), g => { g.AddComponent<MeshRenderer>(); g.Add<LockoutIndicator>(); });
		Watcher w = new Watcher();
		SkippableLockout.RegisterWatcher(w);
		Host.Frame();
		SkippableLockout.Add();
		SkippableLockout.Add();
		Host.MouseMove(new Vector2(612, 484));
		Host.Frame();
		Assert.True(SkippableLockout.Active);
		Assert.Equal(1, w.On);
		Assert.Equal(Layers.IngameUI, lockout.layer);
		Assert.True(ind.renderer.enabled);
		Assert.False(Screen.showCursor);
		Assert.Equal(new Vector3(100, 100, -5), ind.transform.position);
		SkippableLockout.Subtract();
		Host.Frame();
		Assert.True(SkippableLockout.Active);
		SkippableLockout.Subtract();
		Host.Frame();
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
		SkippableLockout.Subtract();
		Assert.Throws<NullReferenceException>(() => SkippableLockout.Add());
		Kit.Obj("Lockout", null, Vector3.zero, g => g.Add<SkippableLockout>());
		SkippableLockout.Subtract();
		Assert.Contains(Host.Logs, l => l.Contains("Skippable Lockout count dropped below 0"));
		SkippableLockout.Add();
		Assert.False(SkippableLockout.Active);
		Assert.Empty(Host.Errors);
	}

	static GameObject Cursors()
	{
		Kit.Obj("Difficulty", null, Vector3.zero, g => g.Add<DifficultyManager>("m_customCursorDefault", true));
		return Kit.Obj("Cursors", null, Vector3.zero, g => g.Add<CursorController>(
			"m_softCursors", new[] { new SoftCursor { m_name = "wand", m_graphic = new Texture2D(32, 32), m_dimensions = new Vector2(32, 32), m_offset = new Vector2(-16, -16) } },
			"m_hardCursors", new[] { new HardCursor { m_name = "arrow", m_filename = "arrow.cur" }, new HardCursor { m_name = "hand", m_filename = "hand.cur" } }));
	}

	/// <summary>A scene that Application.LoadLevel loads by name; camera and input stay.</summary>
	static void Level(string name, System.Action build)
	{
		Object.DontDestroyOnLoad(Camera.main.gameObject);
		Object.DontDestroyOnLoad(Object.FindObjectOfType<HybridInput>().gameObject);
		Host.RegisterScene(name, build);
		Application.LoadLevel(name);
		Host.Frame();
	}

	[Fact]
	public void J10_CursorStackFollowsTheStateAndDrawsTheSoftCursor()
	{
		Kit.NewScene();
		StateBool wand = Kit.Asset<StateBool>("Has Wand");
		Level("Scene08_Dock", () =>
		{
			Cursors();
			Kit.Obj("Meta", null, Vector3.zero, g =>
			{
				g.Add<MetaState>("m_states", new[] { new MetaState.StateInfo { id = 0 }, new MetaState.StateInfo { id = 1, checks = new[] { new StateVariableChecker(wand) } } });
				Kit.Obj("Soft", g.transform, Vector3.zero, s => s.Add<SoftCursorController>("m_stateInfo", new[] { new SoftCursorInfo { msiID = 0 }, new SoftCursorInfo { msiID = 1, m_name = "wand" } }));
			});
		});
		Host.Frame();
		Assert.Equal("arrow", HardwareCursor.Current);
		Assert.DoesNotContain(Host.Drawn, c => c.Kind == "Texture");
		wand.Value = true;
		Host.MouseMove(new Vector2(100, 700));
		Host.Frame();
		GUIControl soft = Host.Drawn.Single(c => c.Kind == "Texture");
		Assert.Equal(new Rect(84, 52, 32, 32), soft.Rect);
		CursorController.PushHardCursor("hand");
		Assert.Equal("hand", HardwareCursor.Current);
		CursorController.PopCursor();
		Assert.Equal("arrow", HardwareCursor.Current);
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
		CursorController.PushCursor("arrow", "wand");
		Host.Frame();
		Assert.Contains(Host.Drawn, c => c.Kind == "Texture");
		CursorController.PushSoftCursor("feather");
		Host.Frame();
		Assert.Contains(Host.Logs, l => l.Contains("Did not find SoftCursor: feather"));
		Assert.DoesNotContain(Host.Drawn, c => c.Kind == "Texture");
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
		VeltaliaCameraBrightness b = Camera.main.gameObject.Add<VeltaliaCameraBrightness>("shader", Shader.Find("Hidden/Brightness"));
		Kit.Obj("Difficulty", null, Vector3.zero, g => g.Add<DifficultyManager>());
		GameObject fx = Kit.Obj("Sparks", null, Vector3.zero, g => { g.AddComponent<ParticleEmitter>(); g.particleEmitter.minEmission = 10; g.particleEmitter.maxEmission = 20; g.Add<ParticleQualityController>(); });
		Host.Frame();
		Texture2D ramp = (Texture2D)Kit.Get<Material>(b, "m_Material").GetTexture("_RampTex");
		Assert.Equal(0.5f, ramp.GetPixel(128, 0).r, 3);
		GameSettings.brightness = 64;
		b.m_invert = true;
		Host.Frame();
		ramp = (Texture2D)Kit.Get<Material>(b, "m_Material").GetTexture("_RampTex");
		Assert.Equal(0.5f, ramp.GetPixel(64, 1).r, 3);
		Assert.Equal(0.75f, ramp.GetPixel(32, 0).r, 3);
		DifficultyManager.s_quality = 0.5f;
		Assert.Equal(5f, fx.particleEmitter.minEmission);
		Assert.Equal(10f, fx.particleEmitter.maxEmission);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J11_QualityIsClampedToZeroAndOne()
	{
		Kit.NewScene();
		Kit.Obj("Difficulty", null, Vector3.zero, g => g.Add<DifficultyManager>());
		GameObject fx = Kit.Obj("Sparks", null, Vector3.zero, g => { g.AddComponent<ParticleEmitter>(); g.particleEmitter.maxEmission = 20; g.Add<ParticleQualityController>(); });
		Host.Frame();
		DifficultyManager.s_quality = 1.7f;
		Assert.Equal(1f, DifficultyManager.s_quality);
		Assert.Equal(20f, fx.particleEmitter.maxEmission);
		DifficultyManager.s_quality = -2f;
		Assert.Equal(0f, DifficultyManager.s_quality);
		Assert.Equal(0f, fx.particleEmitter.maxEmission);
		Assert.Empty(Host.Errors);
	}
}

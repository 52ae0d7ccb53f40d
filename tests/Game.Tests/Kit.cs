using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Scene-building helpers shared by the tests: a fresh engine and game, objects built as a scene holds
/// them (fields set before Awake), and a player's clicks.
/// </summary>
static class Kit
{
	static readonly BindingFlags s_all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

	/// <summary>
	/// A fresh engine, fresh game statics and app-data folder, and what every scene holds: the main
	/// camera and the input object.
	/// </summary>
	public static void NewScene()
	{
		Host.Reset();
		Host.Quiet = true;
		ResetGameStatics();
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_APPDATA", dir + Path.DirectorySeparatorChar);
		GameObject cam = Obj("Main Camera", null, new Vector3(0, 0, -100), g => g.AddComponent<Camera>());
		cam.tag = "MainCamera";
		Obj("HybridInput", null, Vector3.zero, g => g.AddComponent<HybridInput>());
	}

	static Dictionary<FieldInfo, object> s_initial;

	/// <summary>
	/// Puts the game's static fields back to the values they had before the first test: the game keeps
	/// singletons and registries in statics. Collections start empty again.
	/// </summary>
	static void ResetGameStatics()
	{
		if (s_initial == null)
		{
			s_initial = new Dictionary<FieldInfo, object>();
			foreach (Type t in typeof(SystemGUI).Assembly.GetTypes())
			{
				if (t.ContainsGenericParameters)
					continue;
				RuntimeHelpers.RunClassConstructor(t.TypeHandle);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral)
						s_initial[f] = f.GetValue(null);
			}
		}
		foreach (KeyValuePair<FieldInfo, object> e in s_initial)
		{
			object v = e.Value;
			if (v is IList && !(v is Array) || v is IDictionary)
			{
				if (e.Key.IsInitOnly)
				{
					((dynamic)v).Clear();
					continue;
				}
				v = Activator.CreateInstance(v.GetType());
			}
			else if (v != null && v.GetType().IsGenericType && v.GetType().GetConstructor(Type.EmptyTypes) != null && !(v is Array))
				v = Activator.CreateInstance(v.GetType());
			if (!e.Key.IsInitOnly)
				e.Key.SetValue(null, v);
		}
	}

	/// <summary>
	/// A GameObject built inactive, so that setup adds components and sets their fields before Awake,
	/// then switched on.
	/// </summary>
	public static GameObject Obj(string name, Transform parent = null, Vector3 position = default(Vector3), Action<GameObject> setup = null)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		if (parent != null)
			go.transform.parent = parent;
		go.transform.position = position;
		if (setup != null)
			setup(go);
		go.SetActive(true);
		return go;
	}

	/// <summary>A prefab: an object outside the scene, built like Obj, that Instantiate copies into it.</summary>
	public static GameObject Prefab(string name, Action<GameObject> setup = null)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		Host.Prefab(go);
		if (setup != null)
			setup(go);
		go.SetActive(true);
		return go;
	}

	/// <summary>
	/// The hint button and what it needs in a scene: the difficulty settings (the hint meter fills in
	/// hintSeconds, a minigame's skip bar in one second), the lockout, the hint meter and the
	/// instruction text. Returns the button "HintButton" at the lower right.
	/// </summary>
	public static GameObject HintButton(float hintSeconds = 1f)
	{
		Obj("Difficulty", null, Vector3.zero, g => g.Add<DifficultyManager>("m_minigameDefault", 1f, "m_minigameMax", 60f, "m_hintDefault", hintSeconds, "m_hintMax", 60f));
		Obj("Lockout", null, Vector3.zero, g => g.AddComponent<SkippableLockout>());
		Obj("HintStatus", null, Vector3.zero, g => g.AddComponent<HintStatus>());
		PixelCorrectSpriteText text = Obj("Instruction Text").AddComponent<PixelCorrectSpriteText>();
		Obj("Instruction", null, Vector3.zero, g => { g.AddComponent<MeshRenderer>(); g.Add<HintInstruction>("TextSprite", text); });
		TaggedText label = Asset<TaggedText>("Hint", "text", "Hint");
		return Obj("HintButton", null, new Vector3(450, -330, 0), g => g.Box(60, 40).Add<HintButton>("m_label", Obj("Label", g.transform).AddComponent<SpriteText>(),
			"RefillBar", Obj("Bar", g.transform).AddComponent<Sprite>(), "m_hintText", label, "m_skipText", label, "m_skipChargingText", label));
	}

	/// <summary>Adds a component and sets fields by name: Add&lt;T&gt;(go, "m_a", 1, "m_b", x).</summary>
	public static T Add<T>(this GameObject go, params object[] fields) where T : Component
	{
		T c = go.GetComponent<T>() ?? go.AddComponent<T>();
		for (int i = 0; i < fields.Length; i += 2)
			Set(c, (string)fields[i], fields[i + 1]);
		return c;
	}

	/// <summary>A ScriptableObject asset (state variable, item, text ...) with its fields set by name.</summary>
	public static T Asset<T>(string name, params object[] fields) where T : ScriptableObject
	{
		T a = ScriptableObject.CreateInstance<T>();
		a.name = name;
		for (int i = 0; i < fields.Length; i += 2)
			Set(a, (string)fields[i], fields[i + 1]);
		return a;
	}

	/// <summary>A box collider of the given size, so that clicks reach the object.</summary>
	public static GameObject Box(this GameObject go, float width = 20, float height = 20)
	{
		go.AddComponent<BoxCollider>().size = new Vector3(width, height, 1);
		return go;
	}

	static FieldInfo Field(Type t, string name)
	{
		for (; t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, s_all | BindingFlags.DeclaredOnly);
			if (f != null)
				return f;
		}
		throw new ArgumentException("no field " + name);
	}

	/// <summary>Sets a field (any access) by name, as scene data does.</summary>
	public static void Set(object target, string name, object value)
	{
		Type t = target as Type ?? target.GetType();
		Field(t, name).SetValue(target is Type ? null : target, value);
	}

	/// <summary>Reads a field (any access) by name.</summary>
	public static T Get<T>(object target, string name)
	{
		Type t = target as Type ?? target.GetType();
		return (T)Field(t, name).GetValue(target is Type ? null : target);
	}

	/// <summary>The player clicks the object: the pointer over its collider's centre, down and up.</summary>
	public static void Click(GameObject go)
	{
		Collider c = go.GetComponent<Collider>();
		Host.ClickWorld(c != null ? c.bounds.center : go.transform.position);
	}
}

/// <summary>A receiver that scene data points at: counts the messages sent to it (Hit, OnInputUp).</summary>
public class Probe : MonoBehaviour
{
	public int Hits;
	void Hit() { Hits++; }
	void OnInputUp() { Hits++; }
}

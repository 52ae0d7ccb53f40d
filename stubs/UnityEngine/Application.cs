// Part of the engine stand-in (UnityEngine, Unity 4 API): Application, Screen, Time, Input, Debug, PlayerPrefs, Random.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>The running application: levels, paths, quitting, URLs.</summary>
	public sealed class Application
	{
		internal static string s_LoadedLevelName = "";
		internal static int s_LoadedLevel;
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return Platform == RuntimePlatform.IPhonePlayer || Platform == RuntimePlatform.Android; } }
		static RuntimePlatform Platform { get { return Host.Platform; } }
		public static RuntimePlatform platform { get { return Host.Platform; } }
		public static string unityVersion { get { return "4.6.9f1"; } }
		public static bool runInBackground { get; set; }
		public static int loadedLevel { get { return s_LoadedLevel; } }
		public static string loadedLevelName { get { return s_LoadedLevelName; } }
		public static bool isLoadingLevel { get { return Host.s_PendingLevel != null; } }
		public static int levelCount { get { int n = 0; while (Host.SceneName(n) != null) n++; return n; } }
		public static NetworkReachability internetReachability { get { return Host.Reachability; } }
		public static string dataPath { get { return Host.DataPath; } }
		public static string streamingAssetsPath { get { return Path.Combine(Host.DataPath, "StreamingAssets"); } }
		public static string persistentDataPath { get { return Host.PersistentDataPath; } }
		/// <summary>Loads the level at the end of the frame (see Host.RegisterScene).</summary>
		public static void LoadLevel(string name) { Host.s_PendingLevel = name; }
		public static void LoadLevel(int index)
		{
			var n = Host.SceneName(index);
			if (n == null) Debug.LogError("Level at index " + index + " couldn't be loaded because it has not been added to the build settings."); else LoadLevel(n);
		}
		public static void OpenURL(string url) { Host.OpenedUrls.Add(url); Debug.Log("OpenURL: " + url); }
		public static void Quit() { Host.Quit(); }
	}

	/// <summary>The screen (1024x768 windowed at start; desktop 1920x1080).</summary>
	public sealed class Screen
	{
		static int s_W = 1024, s_H = 768;
		public static int width { get { return s_W; } }
		public static int height { get { return s_H; } }
		public static bool fullScreen { get; set; }
		public static bool showCursor { get; set; }
		public static bool lockCursor { get; set; }
		/// <summary>Dots per inch (96; settable by tests; 0 means unknown as in Unity).</summary>
		public static float dpi { get; set; } = 96f;
		public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080, refreshRate = 60 }; } }
		public static Resolution[] resolutions { get { return Res(7); } }
		static Resolution[] Res(int n)
		{
			var s = new[] { 800, 600, 1024, 768, 1280, 720, 1280, 1024, 1366, 768, 1600, 900, 1920, 1080 };
			var r = new Resolution[n];
			for (int i = 0; i < n; i++) r[i] = new Resolution { width = s[2 * i], height = s[2 * i + 1], refreshRate = 60 };
			return r;
		}
		public static void SetResolution(int w, int h, bool full) { s_W = w; s_H = h; fullScreen = full; }
		public static void SetResolution(int w, int h, bool full, int refreshRate) { SetResolution(w, h, full); }
		internal static void Reset() { s_W = 1024; s_H = 768; fullScreen = false; showCursor = true; lockCursor = false; dpi = 96f; }
	}

	/// <summary>Game time: Host.FrameTime per frame times timeScale.</summary>
	public sealed class Time
	{
		internal static int s_FrameCount;
		internal static float s_DeltaTime, s_UnscaledDelta;
		public static float time { get { return (float)Host.s_Time; } }
		public static float deltaTime { get { return s_DeltaTime; } }
		public static float timeScale { get; set; } = 1f;
		public static float unscaledTime { get { return (float)Host.s_Unscaled; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDelta; } }
		public static float realtimeSinceStartup { get { return (float)Host.s_Unscaled; } }
		public static float timeSinceLevelLoad { get { return (float)(Host.s_Time - Host.s_LevelLoadTime); } }
		public static int frameCount { get { return s_FrameCount; } }
	}

	/// <summary>Mouse and keyboard as the Host set them for this frame.</summary>
	public sealed class Input
	{
		internal static Vector3 s_MousePosition;
		internal static bool[] s_Held = new bool[3], s_Down = new bool[3], s_Up = new bool[3], s_PendingDown = new bool[3], s_PendingUp = new bool[3];
		internal static HashSet<KeyCode> s_Keys = new HashSet<KeyCode>(), s_KeysDown = new HashSet<KeyCode>(), s_KeysUp = new HashSet<KeyCode>();
		internal static List<KeyValuePair<KeyCode, bool>> s_PendingKeys = new List<KeyValuePair<KeyCode, bool>>();
		internal static string s_PendingString = "", s_String = "";
		public static Vector3 mousePosition { get { return s_MousePosition; } }
		public static bool GetMouseButton(int b) { return s_Held[b]; }
		public static bool GetMouseButtonDown(int b) { return s_Down[b]; }
		public static bool GetMouseButtonUp(int b) { return s_Up[b]; }
		public static bool GetKey(KeyCode k) { return s_Keys.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return s_KeysDown.Contains(k); }
		public static bool GetKeyUp(KeyCode k) { return s_KeysUp.Contains(k); }
		public static bool anyKey { get { return s_Keys.Count > 0 || Array.IndexOf(s_Held, true) >= 0; } }
		public static bool anyKeyDown { get { return s_KeysDown.Count > 0 || Array.IndexOf(s_Down, true) >= 0; } }
		public static string inputString { get { return s_String; } }
		/// <summary>Touches the Host set (Host.Touches); none on the desktop.</summary>
		public static int touchCount { get { return Host.Touches.Count; } }
		public static Touch GetTouch(int index) { return Host.Touches[index]; }
		public static Touch[] touches { get { return Host.Touches.ToArray(); } }
		internal static void BeginFrame()
		{
			for (int i = 0; i < 3; i++)
			{
				if (s_PendingDown[i]) { s_Held[i] = true; s_Down[i] = true; }
				if (s_PendingUp[i]) { s_Held[i] = false; s_Up[i] = true; }
				s_PendingDown[i] = s_PendingUp[i] = false;
			}
			foreach (var k in s_PendingKeys)
				if (k.Value) { s_Keys.Add(k.Key); s_KeysDown.Add(k.Key); } else { s_Keys.Remove(k.Key); s_KeysUp.Add(k.Key); }
			s_PendingKeys.Clear();
			s_String = s_PendingString; s_PendingString = "";
		}
		internal static void EndFrame() { Array.Clear(s_Down, 0, 3); Array.Clear(s_Up, 0, 3); s_KeysDown.Clear(); s_KeysUp.Clear(); s_String = ""; }
		internal static void Reset() { EndFrame(); Array.Clear(s_Held, 0, 3); Array.Clear(s_PendingDown, 0, 3); Array.Clear(s_PendingUp, 0, 3); s_Keys.Clear(); s_PendingKeys.Clear(); s_PendingString = ""; s_MousePosition = Vector3.zero; }
	}

	/// <summary>A finger on a touch screen.</summary>
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	/// <summary>Logging to standard error (and Host.Logs).</summary>
	public sealed class Debug
	{
		public static bool isDebugBuild { get { return true; } }
		static void Write(string kind, object message, Object context)
		{
			var s = kind + (message == null ? "Null" : message.ToString()) + (Object.IsNull(context) ? "" : " [" + context.name + "]");
			Host.Logs.Add(s);
			if (!Host.Quiet) Console.Error.WriteLine(s);
		}
		public static void Log(object message) { Write("Log: ", message, null); }
		public static void Log(object message, Object context) { Write("Log: ", message, context); }
		public static void LogWarning(object message) { Write("Warning: ", message, null); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message, context); }
		public static void LogError(object message) { Write("Error: ", message, null); }
		public static void LogError(object message, Object context) { Write("Error: ", message, context); }
		public static void LogException(Exception e) { Host.Errors.Add(e); Write("Error: ", e, null); }
		public static void LogException(Exception e, Object context) { Host.Errors.Add(e); Write("Error: ", e, context); }
	}

	/// <summary>Player preferences, kept in memory.</summary>
	public sealed class PlayerPrefs
	{
		static Dictionary<string, object> s_Prefs = new Dictionary<string, object>();
		static T Get<T>(string key, T def) { object v; return s_Prefs.TryGetValue(key, out v) && v is T ? (T)v : def; }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { s_Prefs[key] = value; }
		public static void SetFloat(string key, float value) { s_Prefs[key] = value; }
		public static void SetString(string key, string value) { s_Prefs[key] = value; }
		public static bool HasKey(string key) { return s_Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { s_Prefs.Remove(key); }
		public static void DeleteAll() { s_Prefs.Clear(); }
		public static void Save() { }
	}

	/// <summary>Random numbers; Range(float) includes max, Range(int) excludes it.</summary>
	public sealed class Random
	{
		static System.Random s_Rng = new System.Random();
		static int s_Seed;
		public static int seed { get { return s_Seed; } set { s_Seed = value; s_Rng = new System.Random(value); } }
		public static float value { get { return (float)(s_Rng.Next(0, (1 << 24) + 1) / (double)(1 << 24)); } }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static int Range(int min, int max) { return min < max ? s_Rng.Next(min, max) : min; }
		public static Vector2 insideUnitCircle { get { float a = Range(0f, 2 * Mathf.PI), r = Mathf.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); } }
	}
}

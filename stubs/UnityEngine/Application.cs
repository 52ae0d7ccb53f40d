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
		public static RuntimePlatform platform { get { return Host.Platform; } }
		public static bool runInBackground { get; set; }
		public static int loadedLevel { get { return s_LoadedLevel; } }
		public static string loadedLevelName { get { return s_LoadedLevelName; } }
		public static bool isLoadingLevel { get { return Host.s_PendingLevel != null; } }
		public static NetworkReachability internetReachability { get { return Host.Reachability; } }
		public static string streamingAssetsPath { get { return Path.Combine(Host.DataPath, "StreamingAssets"); } }
		/// <summary>Loads the level at the end of the frame (see Host.RegisterScene).</summary>
		public static void LoadLevel(string name) { Host.s_PendingLevel = name; }
		/// <summary>
		/// The URL is only recorded in Host.OpenedUrls and logged, and nothing is opened, whereas
		/// Unity hands it to the system's browser or handler.
		/// </summary>
		public static void OpenURL(string url) { Host.OpenedUrls.Add(url); Debug.Log("OpenURL: " + url); }
		public static void Quit() { Host.Quit(); }
	}

	/// <summary>The screen (1024x768 windowed at start) and the desktop (Host.Desktop).</summary>
	public sealed class Screen
	{
		static int s_W = 1024, s_H = 768;
		public static int width { get { return s_W; } }
		public static int height { get { return s_H; } }
		public static bool fullScreen { get; set; }
		public static bool showCursor { get; set; }
		/// <summary>Dots per inch (96; settable by tests; 0 means unknown as in Unity).</summary>
		public static float dpi { get; set; } = 96f;
		public static Resolution currentResolution { get { return Host.Desktop; } }
		/// <summary>
		/// Width, height and fullScreen change at once, whereas Unity applies a resolution switch
		/// only after the current frame has finished.
		/// </summary>
		public static void SetResolution(int w, int h, bool full) { s_W = w; s_H = h; fullScreen = full; }
		internal static void Reset() { s_W = 1024; s_H = 768; fullScreen = false; showCursor = true; dpi = 96f; }
	}

	/// <summary>Game time: Host.FrameTime per frame times timeScale.</summary>
	public sealed class Time
	{
		internal static int s_FrameCount;
		internal static float s_DeltaTime;
		public static float time { get { return (float)Host.s_Time; } }
		public static float deltaTime { get { return s_DeltaTime; } }
		public static float timeScale { get; set; } = 1f;
		public static float realtimeSinceStartup { get { return (float)Host.s_Unscaled; } }
	}

	/// <summary>Mouse and keyboard as the Host set them for this frame.</summary>
	public sealed class Input
	{
		internal static Vector3 s_MousePosition;
		internal static bool[] s_Held = new bool[3], s_Down = new bool[3], s_Up = new bool[3], s_PendingDown = new bool[3], s_PendingUp = new bool[3];
		internal static HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>(), s_KeysUp = new HashSet<KeyCode>(), s_KeysHeld = new HashSet<KeyCode>();
		internal static List<KeyValuePair<KeyCode, bool>> s_PendingKeys = new List<KeyValuePair<KeyCode, bool>>();
		public static Vector3 mousePosition { get { return s_MousePosition; } }
		public static bool GetMouseButtonDown(int b) { return s_Down[b]; }
		public static bool GetMouseButtonUp(int b) { return s_Up[b]; }
		public static bool GetKeyDown(KeyCode k) { return s_KeysDown.Contains(k); }
		public static bool GetKeyUp(KeyCode k) { return s_KeysUp.Contains(k); }
		public static bool GetKey(KeyCode k) { return s_KeysHeld.Contains(k); }
		/// <summary>Touches the Host set (Host.Touches); none on the desktop.</summary>
		public static int touchCount { get { return Host.Touches.Count; } }
		public static Touch GetTouch(int index) { return Host.Touches[index]; }
		internal static void BeginFrame()
		{
			for (int i = 0; i < 3; i++)
			{
				if (s_PendingDown[i]) { s_Held[i] = true; s_Down[i] = true; }
				if (s_PendingUp[i]) { s_Held[i] = false; s_Up[i] = true; }
				s_PendingDown[i] = s_PendingUp[i] = false;
			}
			foreach (var k in s_PendingKeys)
				if (k.Value) { s_KeysDown.Add(k.Key); s_KeysHeld.Add(k.Key); } else { s_KeysUp.Add(k.Key); s_KeysHeld.Remove(k.Key); }
			s_PendingKeys.Clear();
		}
		internal static void EndFrame() { Array.Clear(s_Down, 0, 3); Array.Clear(s_Up, 0, 3); s_KeysDown.Clear(); s_KeysUp.Clear(); }
		internal static void Reset() { EndFrame(); Array.Clear(s_Held, 0, 3); Array.Clear(s_PendingDown, 0, 3); Array.Clear(s_PendingUp, 0, 3); s_KeysHeld.Clear(); s_PendingKeys.Clear(); s_MousePosition = Vector3.zero; }
	}

	/// <summary>A finger on a touch screen.</summary>
	public struct Touch
	{
		public Vector2 position { get; set; }
	}

	/// <summary>Logging to standard error (and Host.Logs).</summary>
	public sealed class Debug
	{
		static void Write(string kind, object message, Object context)
		{
			var s = kind + (message == null ? "Null" : message.ToString()) + (Object.IsNull(context) ? "" : " [" + context.name + "]");
			Host.Logs.Add(s);
			if (!Host.Quiet) Console.Error.WriteLine(s);
		}
		public static void Log(object message) { Write("Log: ", message, null); }
		public static void LogWarning(object message) { Write("Warning: ", message, null); }
		public static void LogError(object message) { Write("Error: ", message, null); }
		public static void LogError(object message, Object context) { Write("Error: ", message, context); }
		public static void LogException(Exception e) { Host.Errors.Add(e); Write("Error: ", e, null); }
	}

	/// <summary>Player preferences, kept in memory.</summary>
	public sealed class PlayerPrefs
	{
		/// <summary>
		/// Values live only in this dictionary, so they are lost when the process exits, whereas
		/// Unity keeps player prefs on disk between runs.
		/// </summary>
		static Dictionary<string, object> s_Prefs = new Dictionary<string, object>();
		static T Get<T>(string key, T def) { object v; return s_Prefs.TryGetValue(key, out v) && v is T ? (T)v : def; }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { s_Prefs[key] = value; }
		public static void DeleteAll() { s_Prefs.Clear(); }
	}

	/// <summary>Random numbers; Range(float) includes max, Range(int) excludes it.</summary>
	public sealed class Random
	{
		static System.Random s_Rng = new System.Random();
		public static float value { get { return (float)(s_Rng.Next(0, (1 << 24) + 1) / (double)(1 << 24)); } }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static int Range(int min, int max) { return min < max ? s_Rng.Next(min, max) : min; }
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The operating system's mouse cursor: cursor files registered by name, one of them (or the
/// system's own arrow, "SYSTEM_HWC") shown at a time.
/// </summary>
public static class HardwareCursor
{
	public const string kSystemCursor = "SYSTEM_HWC";

	static Dictionary<string, string> s_files = new Dictionary<string, string> { { kSystemCursor, null } };

	/// <summary>
	/// Name of the cursor on display.
	/// </summary>
	public static string Current
	{
		get { return s_current; }
	}

	static string s_current = kSystemCursor;

	/// <summary>
	/// Forgets the registered cursors and shows the system cursor.
	/// </summary>
	public static void InitHWCursors()
	{
		s_files.Clear();
		s_files[kSystemCursor] = null;
		s_current = kSystemCursor;
	}

	/// <summary>
	/// Registers a cursor file (relative to StreamingAssets) under name.
	/// </summary>
	public static void Add(string name, string filename)
	{
		s_files[name] = filename;
	}

	/// <summary>
	/// Shows the cursor registered under name; an unknown name is logged and changes nothing.
	/// </summary>
	public static void SetHWCursor(string name)
	{
		if (!s_files.ContainsKey(name))
		{
			Debug.LogWarning("Unknown hardware cursor: " + name);
			return;
		}
		s_current = name;
	}
}

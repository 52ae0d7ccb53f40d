using UnityEngine;
using System;
using System.IO;

/// <summary>
/// Folders the game reads from and writes to.
/// </summary>
public static class Paths
{
	/// <summary>
	/// Read-only data shipped beside the game (data/StreamingAssets).
	/// </summary>
	public static string StreamingAssetsPath { get { return Application.streamingAssetsPath; } }

	/// <summary>
	/// Writable folder for prefs.ini and the profiles: the environment variable GAME_APPDATA, else
	/// ~/.local/share/&lt;product name&gt;/. Always ends with a directory separator; created if missing.
	/// </summary>
	public static string GameAppDataPath
	{
		get
		{
			string path = Environment.GetEnvironmentVariable("GAME_APPDATA");
			if (string.IsNullOrEmpty(path))
			{
				string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
				path = Path.Combine(home, ".local", "share", VersionInfo.ProductName);
			}
			if (!path.EndsWith(Path.DirectorySeparatorChar.ToString()) && !path.EndsWith("/"))
				path += Path.DirectorySeparatorChar;
			Directory.CreateDirectory(path);
			return path;
		}
	}
}

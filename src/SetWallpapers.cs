using UnityEngine;

/// <summary>
/// Sets the desktop wallpaper.
/// </summary>
public static class SetWallpapers
{
	/// <summary>
	/// Hands the image file at path to the desktop as its wallpaper.
	/// </summary>
	public static void Set(string path)
	{
		Debug.Log("Setting wallpaper: " + path);
		Desktop.SetWallpaper(path);
	}
}

// Stands in for the desktop (outside the project): the operating system's wallpaper setting. It only
// records the last image file it was handed.

/// <summary>The desktop: remembers the wallpaper it was given.</summary>
public static class Desktop
{
	/// <summary>Path of the last wallpaper set; null until one is set.</summary>
	public static string Wallpaper { get; private set; }

	public static void SetWallpaper(string path)
	{
		Wallpaper = path;
	}
}

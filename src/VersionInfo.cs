using UnityEngine;

/// <summary>
/// What this build is: product, target platform and revision, as shown in the menus and sent to
/// analytics.
/// </summary>
public static class VersionInfo
{
	/// <summary>
	/// Product name; also names the app-data folder and the Pictures folder for wallpapers.
	/// </summary>
	public static string ProductName { get { return "HiddenObjectGame"; } }

	/// <summary>
	/// The platform the build runs on, e.g. "LinuxPlayer".
	/// </summary>
	public static string TargetName { get { return Application.platform.ToString(); } }

	/// <summary>
	/// The build's version, taken from the game assembly (e.g. "1.0.0.0").
	/// </summary>
	public static string Revision { get { return typeof(VersionInfo).Assembly.GetName().Version.ToString(); } }
}

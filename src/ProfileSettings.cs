using UnityEngine;

/// <summary>
/// How profiles are offered to the player.
/// </summary>
public static class ProfileSettings
{
	/// <summary>
	/// True (the default): the player picks or creates named profiles. False: one nameless profile
	/// is created silently and the main menu offers Continue / New Game instead.
	/// </summary>
	public static bool AllowMultipleProfiles
	{
		get { return s_allowMultipleProfiles; }
		set { s_allowMultipleProfiles = value; }
	}

	static bool s_allowMultipleProfiles = true;
}

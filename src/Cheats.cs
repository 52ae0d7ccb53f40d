using UnityEngine;

/// <summary>
/// Debug switches.
/// </summary>
public static class Cheats
{
	/// <summary>
	/// True while the cheat panel is up; in-game indicators such as the lockout hide meanwhile.
	/// </summary>
	public static bool m_showCheatPanel;
}

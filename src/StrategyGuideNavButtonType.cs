using UnityEngine;

/// <summary>
/// Button types for the Strategy Guide
/// </summary>
public enum StrategyGuideNavButtonType
{
	/// <summary>
	/// Jump goes to a specific page instead of stepping.
	/// </summary>
	Previous,
	Next,
	Jump
}

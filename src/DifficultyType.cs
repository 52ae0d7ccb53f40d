using UnityEngine;

/// <summary>
/// The available difficulty settings
/// Numeric values are fixed at 0, 1 and 2; keep them stable if anything stores or compares the
/// number.
/// </summary>
public enum DifficultyType 
{
	/// <summary>
	/// Custom presumably holds user-chosen settings; the enum itself defines only the names.
	/// </summary>
	Casual,
	Advanced,
	Custom,
}

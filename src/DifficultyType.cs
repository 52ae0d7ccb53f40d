using UnityEngine;

/// <summary>
/// The available difficulty settings
/// Numeric values are fixed at 0, 1 and 2; keep them stable if anything stores or compares the
/// number.
/// </summary>
public enum DifficultyType 
{
	/// <summary>
	/// Casual and Advanced are the two presets; Custom stands for settings that match neither.
	/// </summary>
	Casual,
	Advanced,
	Custom,
}

using UnityEngine;

/// <summary>
/// The available difficulty settings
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

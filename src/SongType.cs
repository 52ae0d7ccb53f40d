using UnityEngine;

/// <summary>
/// Possible Song Types
/// </summary>
public enum SongType
{
	/// <summary>
	/// Song types the song component can set.
	/// </summary>
	Lift,
	Fire
}

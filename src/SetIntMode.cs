using UnityEngine;

/// <summary>
/// Modes to SetInt
/// </summary>
public enum SetIntMode
{
	/// <summary>
	/// Increment adds to the int; Set replaces it.
	/// </summary>
	Increment,
	Set
}

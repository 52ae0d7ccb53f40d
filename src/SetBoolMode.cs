using UnityEngine;

/// <summary>
/// Modes to SetBooll
/// </summary>
public enum SetBoolMode
{
	/// <summary>
	/// Sets the bool to a fixed value.
	/// </summary>
	SetTrue,
	SetFalse,
}

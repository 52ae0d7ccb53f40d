using UnityEngine;

/// <summary>
/// The Audio type used for various static AudioManager methods
/// </summary>
public enum AudioType 
{
	/// <summary>
	/// Selects which channel the static AudioManager methods act on.
	/// </summary>
	BGM,
	AMB,
	SFX,
}

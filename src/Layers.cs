using UnityEngine;

/// <summary>
/// Layer numbers the game puts objects on. Input reaches objects on every layer but IgnoreRaycast
/// and Hidden (see Layer.IsInputLayer); the camera does not draw Hidden.
/// </summary>
public static class Layers
{
	public const int Default = 0;
	public const int IgnoreRaycast = 2;
	/// <summary>In-game UI on display: drawn and clickable (the default layer).</summary>
	public const int IngameUI = Default;
	/// <summary>Neither drawn nor clickable.</summary>
	public const int Hidden = 31;
}

using UnityEngine;

/// <summary>
//	Represents a material which can be applied to all game objects in the
//	current frame.
/// </summary>
public enum SpriteMaterial
{
	/// <summary>
	/// A solid material (Same as Standard).
	/// </summary>
	Solid,
	/// <summary>
	///	A standard blending material which uses a default shader (Same as Transparent).
	/// </summary>
	AlphaBlended,
	/// <summary>
	/// Premultiplied alpha blending.
	/// </summary>
	PremultipliedAlpha,
	/// <summary>
	/// Additive alpha blending.
	/// </summary>
	Additive,
	/// <summary>
	/// Multiplicative alpha blending.
	/// </summary>
	Multiplicative,
	/// <summary>
	/// Mask solid (only writes to alpha map high values onscreen)
	/// </summary>
	MaskSolid,
	/// <summary>
	/// Mask additive
	/// </summary>
	MaskAdditive,
	/// <summary>
	/// Masked and additive
	/// </summary>
	MaskedAdditive,
	/// <summary>
	/// Masked and alpha blended
	/// </summary>
	MaskedAlphaBlended
}

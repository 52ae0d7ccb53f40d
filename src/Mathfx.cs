using UnityEngine;

/// <summary>
/// Interpolation helpers beyond Mathf.
/// </summary>
public static class Mathfx
{
	/// <summary>
	/// Cosine ease-in from start to end: slow at first, fastest at the end. value is clamped to
	/// 0..1; 0.5 gives 29% of the way.
	/// </summary>
	public static float Cerp01(float start, float end, float value)
	{
		value = Mathf.Clamp01(value);
		return Mathf.Lerp(start, end, 1.0f - Mathf.Cos(value * Mathf.PI * 0.5f));
	}
}

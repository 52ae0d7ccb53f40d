using UnityEngine;

/// <summary>
/// The various types of graphs we might have for the distortion value
/// </summary>
public enum DistortionGraph 
{
	/// <summary>
	/// Shape of the curve used for the distortion value over time.
	/// </summary>
	Cos,
	Sin
}

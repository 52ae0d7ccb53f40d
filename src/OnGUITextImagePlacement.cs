using UnityEngine;

/// <summary>
/// Where in relation to the OnGUI Text to place the Image
/// </summary>
public enum OnGUITextImagePlacement 
{
	/// <summary>
	/// Image position relative to the text.
	/// </summary>
	ABOVE,
	BELOW,
	BESIDE,
}

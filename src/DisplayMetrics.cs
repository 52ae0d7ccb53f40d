using UnityEngine;

/// <summary>
/// Physical size class of the display.
/// </summary>
public static class DisplayMetrics
{
	/// <summary>
	/// True when the screen's diagonal is at least 7 inches (tablets and computers), false on
	/// phones. An unknown dpi counts as large.
	/// </summary>
	public static bool LargeScreen
	{
		get
		{
			if (Screen.dpi <= 0) return true;
			float diagonal = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi;
			return diagonal >= 7.0f;
		}
	}
}

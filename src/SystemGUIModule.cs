using UnityEngine;

/// <summary>
/// One screen of the system (out-of-game) GUI, a child of SystemGUI. SystemGUI calls DrawGUI in its
/// OnGUI while the mode on display is one of ActiveModes, and HandleEscape when Escape is pressed
/// then.
/// </summary>
public abstract class SystemGUIModule : MonoBehaviour
{
	private static Texture2D s_blackout;

	public abstract string[] ActiveModes { get; }

	public abstract void DrawGUI();

	/// <summary>
	/// Escape does nothing on a screen unless it says otherwise.
	/// </summary>
	public virtual void HandleEscape()
	{
	}

	/// <summary>
	/// Darkens the whole normal screen behind the screen's own controls, fading with the GUI.
	/// </summary>
	protected void GUIBlackout()
	{
		if (s_blackout == null)
		{
			s_blackout = new Texture2D(1, 1);
			s_blackout.SetPixel(0, 0, Color.black);
			s_blackout.Apply();
		}
		Color colour = GUI.color;
		GUI.color = new Color(1, 1, 1, colour.a * 0.6f);
		GUI.DrawTexture(new Rect(0, 0, Screenx.NormalScreen.width, Screenx.NormalScreen.height), s_blackout);
		GUI.color = colour;
	}
}

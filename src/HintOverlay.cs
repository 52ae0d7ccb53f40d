using UnityEngine;

/// <summary>
/// The caption line for subtitles and hint text. Subtitles calls ShowHint every frame with the text,
/// its alpha and its slide (Down: sliding in from above, Bottom: at rest, Up: sliding out upward,
/// Top: hidden); the scene's instance draws it in OnGUI, in normal-screen coordinates.
/// </summary>
[AddComponentMenu("GUI/Hint Overlay")]
public class HintOverlay : MonoBehaviour
{
	public Rect m_rect = new Rect(112, 16, 800, 64);
	public GUISkin m_skin;
	public string m_styleInSkin;
	public GUIStyle m_style;

	/// <summary>
	/// How far above its rest the line starts (or ends) a slide.
	/// </summary>
	public float m_slideDistance = 32.0f;

	private static string s_text = string.Empty;
	private static float s_alpha;
	private static SubtitleDirection s_direction = SubtitleDirection.Top;

	public static void ShowHint(string text, float alpha, SubtitleDirection direction)
	{
		s_text = text;
		s_alpha = alpha;
		s_direction = direction;
	}

	public static void Close()
	{
		ShowHint(string.Empty, 0, SubtitleDirection.Top);
	}

	protected void OnGUI()
	{
		if (s_direction == SubtitleDirection.Top || s_alpha <= 0 || string.IsNullOrEmpty(s_text)) return;

		GUI.matrix = Screenx.AdjustedMatrix;
		Rect rect = m_rect;
		if (s_direction != SubtitleDirection.Bottom)
		{
			rect.y -= (1 - s_alpha) * m_slideDistance;
		}
		Color colour = GUI.color;
		GUI.color = new Color(colour.r, colour.g, colour.b, s_alpha);
		GUI.Label(rect, s_text, m_skin == null ? m_style : m_skin.GetStyle(m_styleInSkin));
		GUI.color = colour;
	}
}

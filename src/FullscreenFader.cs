using UnityEngine;
using System.Collections;

/// <summary>
/// A colour drawn over the whole screen, above every other GUI, kept across scene loads and made on
/// first use. Visible while any of it covers the screen.
/// </summary>
[AddComponentMenu("")]
public class FullscreenFader : MonoBehaviour
{
	private static FullscreenFader s_instance;

	private static Texture2D s_texture;

	/// <summary>
	/// Its alpha is how much of the screen is covered.
	/// </summary>
	protected Color m_colour = Color.clear;

	public static bool Visible
	{
		get { return s_instance && s_instance.m_colour.a > 0; }
	}

	public static FullscreenFader Instance
	{
		get
		{
			if (!s_instance)
			{
				GameObject go = new GameObject("Fullscreen Fader");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<FullscreenFader>();
			}
			return s_instance;
		}
	}

	/// <summary>
	/// Changes to colour and moves the cover from its current alpha to alpha over time seconds.
	/// </summary>
	public IEnumerator FadeTo(Color colour, float alpha, float time)
	{
		float start = m_colour.a;
		for (float t = 0; t < time; t += Time.deltaTime)
		{
			m_colour = new Color(colour.r, colour.g, colour.b, Mathf.Lerp(start, alpha, t / time));
			yield return null;
		}
		m_colour = new Color(colour.r, colour.g, colour.b, alpha);
	}

	protected void OnGUI()
	{
		if (m_colour.a <= 0) return;

		if (s_texture == null)
		{
			s_texture = new Texture2D(1, 1);
			s_texture.SetPixel(0, 0, Color.white);
			s_texture.Apply();
		}
		GUI.depth = -1000;
		GUI.matrix = Matrix4x4.identity;
		GUI.color = m_colour;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), s_texture);
	}
}

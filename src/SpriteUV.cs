using UnityEngine;

/// <summary>
/// One frame of a sprite atlas: the atlas texture, the frame's rectangle in UV space (0..1) and the
/// frame's size in pixels (= world units, as the camera maps one unit to one pixel).
/// </summary>
public class SpriteUV : ScriptableObject
{
	public Texture m_texture;
	public Rect m_uv = new Rect(0f, 0f, 1f, 1f);
	public Vector2 m_size;
}

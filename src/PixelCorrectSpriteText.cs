using UnityEngine;

/// <summary>
/// SpriteText kept on the pixel grid: after each frame's movement its position is rounded to whole
/// pixels (one world unit is one pixel), so the glyphs stay sharp.
/// </summary>
[AddComponentMenu("Text/Pixel Correct Sprite Text")]
public class PixelCorrectSpriteText : SpriteText
{
	protected void LateUpdate()
	{
		Vector3 p = transform.position;
		transform.position = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
	}
}

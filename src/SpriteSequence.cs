using UnityEngine;

/// <summary>
/// Frames of a sprite animation, played by SpriteAnimation; offsets[i] (optional, per frame) moves
/// the sprite from its position at the start of playback.
/// </summary>
public class SpriteSequence : ScriptableObject
{
	public SpriteUV[] sprites = new SpriteUV[0];
	public Vector2[] offsets = new Vector2[0];
}

using UnityEngine;

/// <summary>
/// A rectangle asset for OnGUI layout (normal-screen coordinates), shared between screens.
/// </summary>
public class ScriptableRect : ScriptableObject
{
	public float x;
	public float y;
	public float width;
	public float height;

	public static implicit operator Rect(ScriptableRect r)
	{
		return new Rect(r.x, r.y, r.width, r.height);
	}
}

using UnityEngine;

/// <summary>
/// Text drawn with a sprite font on this object's renderer (its material colour tints the text).
/// Nothing is drawn here; the text shown is kept in Text.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
[AddComponentMenu("Text/Sprite Text")]
public class SpriteText : MonoBehaviour
{
	[SerializeField] protected string m_text = string.Empty;

	public string Text
	{
		get { return m_text; }
		set { m_text = value ?? string.Empty; }
	}

	/// <summary>
	/// Gives the renderer the font material when it has none.
	/// </summary>
	protected void Awake()
	{
		if (renderer.sharedMaterial == null)
			renderer.material = new Material(Shader.Find("Sprite/Text"));
	}
}

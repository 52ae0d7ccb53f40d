// Stand-in for the engine's Standard Assets "Image Effects" base class ImageEffectBase (outside the project).
using UnityEngine;

/// <summary>Base of full-screen image effects: a shader and the material made from it (nothing is drawn).</summary>
[RequireComponent(typeof(Camera))]
[AddComponentMenu("")]
public class ImageEffectBase : MonoBehaviour
{
	public Shader shader;
	Material m_Material;

	/// <summary>Disables the effect when it has no shader.</summary>
	protected virtual void Start()
	{
		if (shader == null || !shader.isSupported) enabled = false;
	}

	/// <summary>The material made from the shader on first use.</summary>
	protected Material material
	{
		get
		{
			if (m_Material == null) { m_Material = new Material(shader); m_Material.hideFlags = HideFlags.HideAndDontSave; }
			return m_Material;
		}
	}

	protected virtual void OnDisable()
	{
		if (m_Material) DestroyImmediate(m_Material);
	}
}

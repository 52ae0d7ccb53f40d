using UnityEngine;
using System.Collections;

/// <summary>
/// The game's atlas sprite: shows one SpriteUV frame as a quad (vertices bottom-left, bottom-right,
/// top-left, top-right) in its MeshFilter, with the frame's texture and the tint on its renderer's
/// material. A null frame shows nothing (alpha 0). The right and top borders crop the frame by a
/// fraction of its size. Frames can be crossfaded; tint changes (e.g. by an animation) reach the material
/// on the next change of frame, on SyncWithAtlas, or every frame between SyncTintColorStart/Stop.
/// </summary>
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[AddComponentMenu("Sprite/Sprite")]
public class Sprite : MonoBehaviour
{
	/// <summary>
	/// A click area outline in the sprite's local space.
	/// </summary>
	[System.Serializable]
	public class CollisionPolygon
	{
		public Vector2[] points = new Vector2[0];
	}

	[SerializeField] protected SpriteUV m_spriteUV;
	[SerializeField] protected SpriteMaterial m_spriteMaterial = SpriteMaterial.AlphaBlended;

	/// <summary>
	/// Tint as in the engine's tinted particle shaders: 0.5 grey and alpha 0.5 are neutral.
	/// </summary>
	public Color m_tintColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);

	/// <summary>
	/// Extra multiplier over the tint (white = none), e.g. for scripted fades.
	/// </summary>
	public Color m_adjustedColor = Color.white;

	public float m_rightBorder;
	public float m_topBorder;
	public CollisionPolygon[] m_collisionPolygons = new CollisionPolygon[0];

	protected SpriteUV m_fadeFromUV;
	protected float m_fade = 1f;
	protected int m_fadeID;
	protected bool m_syncTint;
	protected Mesh m_mesh;

	/// <summary>
	/// The material kind; setting it gives the renderer a material with the matching "Sprite/..." shader.
	/// </summary>
	public SpriteMaterial SpriteMaterial
	{
		get { return m_spriteMaterial; }
		set
		{
			m_spriteMaterial = value;
			renderer.material = new Material(Shader.Find("Sprite/" + value));
			SyncWithAtlas();
		}
	}

	/// <summary>
	/// The frame shown, or being faded to (null = none).
	/// </summary>
	public SpriteUV GetSpriteUV()
	{
		return m_spriteUV;
	}

	public void SetSpriteUV(SpriteUV uv)
	{
		m_fadeID++;
		m_spriteUV = uv;
		m_fadeFromUV = null;
		m_fade = 1f;
		SyncWithAtlas();
	}

	/// <summary>
	/// Crossfades from the current frame to uv over time seconds (to or from null the alpha fades;
	/// between two frames the new one shows at once). A newer fade or SetSpriteUV ends it. With no
	/// time, or on an inactive object, the frame is set at once and null is returned.
	/// </summary>
	public Coroutine FadeToSpriteUV(SpriteUV uv, float time)
	{
		if (time <= 0f || !gameObject.activeInHierarchy)
		{
			SetSpriteUV(uv);
			return null;
		}
		m_fadeFromUV = m_spriteUV;
		m_spriteUV = uv;
		m_fade = 0f;
		return StartCoroutine(_Fade(++m_fadeID, time));
	}

	protected IEnumerator _Fade(int id, float time)
	{
		float start = Time.time;
		while (m_fade < 1f)
		{
			SyncWithAtlas();
			yield return null;
			if (id != m_fadeID)
				yield break;
			m_fade = Mathf.Clamp01((Time.time - start) / time);
		}
		m_fadeFromUV = null;
		SyncWithAtlas();
	}

	public void SyncTintColorStart()
	{
		m_syncTint = true;
		SyncWithAtlas();
	}

	public void SyncTintColorStop()
	{
		SyncWithAtlas();
		m_syncTint = false;
	}

	/// <summary>
	/// Snaps the sprite to the pixel grid so its edges fall on whole pixels.
	/// </summary>
	public void AlignToScreen()
	{
		Vector2 size = m_spriteUV != null ? m_spriteUV.m_size : Vector2.zero;
		Vector3 p = transform.position;
		transform.position = new Vector3(Mathf.Round(p.x - size.x % 2f * 0.5f) + size.x % 2f * 0.5f,
			Mathf.Round(p.y - size.y % 2f * 0.5f) + size.y % 2f * 0.5f, p.z);
	}

	/// <summary>
	/// Rebuilds the quad from the frame and borders and pushes texture and colour to the material.
	/// </summary>
	public void SyncWithAtlas()
	{
		SpriteUV uv = m_spriteUV != null ? m_spriteUV : m_fadeFromUV;
		float alpha = Mathf.Lerp(m_fadeFromUV != null ? 1f : 0f, m_spriteUV != null ? 1f : 0f, m_fade);
		Rect r = uv != null ? uv.m_uv : new Rect(0f, 0f, 0f, 0f);
		Vector2 size = uv != null ? uv.m_size : Vector2.zero;
		if (m_mesh == null)
			m_mesh = new Mesh();
		float x0 = 0f, x1 = 1f - m_rightBorder, y0 = 0f, y1 = 1f - m_topBorder;
		m_mesh.vertices = new Vector3[] {
			new Vector3((x0 - 0.5f) * size.x, (y0 - 0.5f) * size.y, 0f), new Vector3((x1 - 0.5f) * size.x, (y0 - 0.5f) * size.y, 0f),
			new Vector3((x0 - 0.5f) * size.x, (y1 - 0.5f) * size.y, 0f), new Vector3((x1 - 0.5f) * size.x, (y1 - 0.5f) * size.y, 0f) };
		m_mesh.uv = new Vector2[] {
			new Vector2(r.x + x0 * r.width, r.y + y0 * r.height), new Vector2(r.x + x1 * r.width, r.y + y0 * r.height),
			new Vector2(r.x + x0 * r.width, r.y + y1 * r.height), new Vector2(r.x + x1 * r.width, r.y + y1 * r.height) };
		m_mesh.triangles = new int[] { 0, 2, 1, 2, 3, 1 };
		GetComponent<MeshFilter>().mesh = m_mesh;

		if (renderer.sharedMaterial == null)
			renderer.material = new Material(Shader.Find("Sprite/" + m_spriteMaterial));
		Material mat = renderer.material;
		mat.mainTexture = uv != null ? uv.m_texture : null;
		mat.color = new Color(m_tintColor.r * 2f * m_adjustedColor.r, m_tintColor.g * 2f * m_adjustedColor.g,
			m_tintColor.b * 2f * m_adjustedColor.b, m_tintColor.a * 2f * m_adjustedColor.a * alpha);
	}

	protected void Start()
	{
		SyncWithAtlas();
	}

	protected void LateUpdate()
	{
		if (m_syncTint)
			SyncWithAtlas();
	}
}

/*
 * Switches a page picture between its layout pose and an enlarged pose. A coroutine animates the
 * change over m_transitionTime while fading a full-screen black quad behind the picture. The quad
 * is built in code and parented to the thumbnail's parent. Pressing it calls Reset on the
 * thumbnails among its siblings, which shrinks any that are enlarged. m_running blocks overlapping
 * animations, and m_enlarged flips only when an animation finishes. Start records the layout pose,
 * so the thumbnail must be in that pose at Start.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Displays an enlarged version of attached object when pressed.
/// </summary>
[RequireComponent(typeof(Button3D))]
[RequireComponent(typeof(BoxCollider))]
public class StrategyGuideThumbnail : MonoBehaviour 
{
	public Vector3 m_enlargedPosition = new Vector3(0, 0, 0);
	public Vector3 m_enlargedScale = new Vector3(1.5f, 1.5f, 1.5f);

	public float m_blackoutPercent = 0.8f;
	public float m_transitionTime = 0.5f;

	bool m_running = false;
	bool m_enlarged = false;
	
	Vector3 m_defaultPosition;
	Vector3 m_defaultScale;

	GameObject m_blackout;
	
	protected void Start()
	{
		m_defaultPosition = transform.localPosition;
		m_defaultScale = transform.localScale;
	}
	
	void OnButtonPressed()
	{
		// Presses during an animation are ignored.
		if (!m_running)
		{
			if (m_enlarged)
			{
				StartCoroutine(_SetTo(m_enlargedPosition, m_defaultPosition, m_enlargedScale, m_defaultScale));
			}
			else
			{
				StartCoroutine(_SetTo(m_defaultPosition, m_enlargedPosition, m_defaultScale, m_enlargedScale));
			}
		}
	}
	
	IEnumerator _SetTo(Vector3 startPosition, Vector3 endPosition, Vector3 startScale, Vector3 endScale)
	{
		// Ignore if animating
		if (m_running) yield break;
		m_running = true;
		
		// Initialize blackout
		if (m_blackout == null) 
		{
			// A blackout is created when enlarging starts and destroyed when a shrink ends.
			m_blackout = GetBlackout();
			// parent should be the page bg
			m_blackout.transform.parent = transform.parent;
			// The quad is placed one unit past the target position's z value.
			m_blackout.transform.localPosition = new Vector3(0, 0, endPosition.z + 1);
		}
		
		// Lerp background spot
		float time = 0;
		float progress = 0;
		while(time < m_transitionTime)
		{
			time += Time.deltaTime;
			// Progress can pass 1 on the last frame. Vector3.Lerp clamps it, and the snap after
			// the loop sets the final pose exactly.
			progress = time / m_transitionTime;
		
			transform.localPosition = Vector3.Lerp(startPosition, endPosition, progress);
			transform.localScale = Vector3.Lerp(startScale, endScale, progress);
		
			// Enlarging raises alpha from 0 to m_blackoutPercent / 2 (0.4 by default), and
			// shrinking lowers it back. m_enlarged still holds the pre-animation state here.
			m_blackout.renderer.material.color = new Color(0, 0, 0,
				(m_enlarged ? (1 - progress) : progress) * m_blackoutPercent / 2);

			yield return null;
		}
		
		transform.localPosition = endPosition;
		transform.localScale = endScale;
		m_enlarged = !m_enlarged;
		
		// Clean up blackout upon shrink
		if (!m_enlarged)
		{
			// Destroying the blackout also frees its generated mesh and material through the
			// blackout's OnDestroy.
			Destroy(m_blackout);
			m_blackout = null;
		}
		
		m_running = false;
	}
	
	/// <summary>
	/// Acts only when enlarged. If an animation is running, the new coroutine exits at its guard.
	/// </summary>
	public void Reset()
	{
		if (m_enlarged)
		{
			StartCoroutine(_SetTo(m_enlargedPosition, m_defaultPosition, m_enlargedScale, m_defaultScale));
		}
	}
	
	/// <summary>
	/// Builds a screen-sized quad centered on its origin from two triangles, with normals facing
	/// negative z. It starts fully transparent. A screen-sized BoxCollider with a Button3D lets
	/// presses anywhere on it reach StrategyGuideThumbnailBlackout.
	/// </summary>
	public GameObject GetBlackout()
	{
		Mesh mesh;
		mesh = new Mesh();
		mesh.name = "BlackoutMesh";
		mesh.vertices = new Vector3[]
		{
			new Vector3(-Screen.width/2f,  Screen.height/2f, 0),
			new Vector3( Screen.width/2f,  Screen.height/2f, 0),
			new Vector3(-Screen.width/2f, -Screen.height/2f, 0),
			new Vector3( Screen.width/2f, -Screen.height/2f, 0)
		};
		mesh.uv = new Vector2[]
		{
			new Vector2(0, 1), 
			new Vector2(1, 1),
			new Vector2(0, 0),
			new Vector2(1, 0)
		};
		mesh.normals = new Vector3[] 
		{
			-1 * Vector3.forward, 
			-1 * Vector3.forward, 
			-1 * Vector3.forward, 
			-1 * Vector3.forward
		};
		mesh.triangles = new int[]
		{
			0, 1, 2,
			2, 1, 3
		};
		
		GameObject blackout = new GameObject("_Blackout");
		blackout.AddComponent<MeshRenderer>();
		blackout.AddComponent<MeshFilter>().mesh = mesh;
		blackout.renderer.material = new Material(Shader.Find("Sprite/Alpha Blended"));
		blackout.renderer.material.color = new Color(0, 0, 0, 0);
		blackout.AddComponent<BoxCollider>().size = new Vector3(Screen.width, Screen.height, 0);
		blackout.AddComponent<Button3D>();

		blackout.AddComponent<StrategyGuideThumbnailBlackout>();

		return blackout;
	}
}

using UnityEngine;

/// <summary>
/// Pinch zoom of a hidden-object scene on touch screens: while two fingers are down, this object (the
/// scene) is scaled by how far they have spread since they touched, between 1 and m_maxZoom. With
/// no touch input the scene keeps its size.
/// </summary>
[AddComponentMenu("Activity/Hidden Object Scene/Pinch Zoom")]
public class PinchZoom : MonoBehaviour
{
	public float m_maxZoom = 2f;

	protected float m_startDistance;
	protected float m_startZoom;

	protected void Update()
	{
		if (Input.touchCount < 2) {
			m_startDistance = 0f;
			return;
		}
		float distance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
		if (m_startDistance <= 0f) {
			m_startDistance = distance;
			m_startZoom = transform.localScale.x;
			return;
		}
		float zoom = Mathf.Clamp(m_startZoom * distance / m_startDistance, 1f, m_maxZoom);
		transform.localScale = new Vector3(zoom, zoom, 1f);
	}
}

using UnityEngine;
using System.Collections;

/// <summary>
/// The small-screen hidden-object list: a strip of labels (m_content) wider than the screen, which
/// the player scrolls sideways by dragging on this object's collider, and which scrolls by itself
/// to show the label of a name just found.
/// </summary>
[AddComponentMenu("Activity/Hidden Object Scene/HO List Touch Scroller")]
public class HOListTouchScroller : MonoBehaviour
{
	/// <summary>
	/// The scrolled strip; the labels are its children.
	/// </summary>
	public Transform m_content;
	/// <summary>
	/// Range of the strip's local x.
	/// </summary>
	public float m_minX;
	public float m_maxX;
	/// <summary>
	/// Units per second of ScrollToShow.
	/// </summary>
	public float m_scrollSpeed = 1000f;

	protected bool m_dragging;
	protected float m_dragStartX;
	protected float m_contentStartX;

	/// <summary>
	/// Scrolls until the point of the strip at localPosition (a label's position in it) is as near
	/// the middle as the range allows.
	/// </summary>
	public Coroutine ScrollToShow(Vector3 localPosition)
	{
		return StartCoroutine(_ScrollTo(Mathf.Clamp(-localPosition.x, m_minX, m_maxX)));
	}

	protected IEnumerator _ScrollTo(float x)
	{
		while (m_content.localPosition.x != x) {
			SetX(Mathf.MoveTowards(m_content.localPosition.x, x, m_scrollSpeed * Time.deltaTime));
			yield return null;
		}
	}

	protected void OnInputDown(Vector2 position)
	{
		m_dragging = true;
		m_dragStartX = position.x;
		m_contentStartX = m_content.localPosition.x;
	}

	protected void Update()
	{
		if (m_dragging && !HybridInput.Dragging) {
			m_dragging = false;
		}
		if (m_dragging) {
			SetX(m_contentStartX + HybridInput.LastInputPosition.x - m_dragStartX);
		}
	}

	protected void SetX(float x)
	{
		Vector3 p = m_content.localPosition;
		p.x = Mathf.Clamp(x, m_minX, m_maxX);
		m_content.localPosition = p;
	}
}

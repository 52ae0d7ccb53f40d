/*
 * Moves this object to follow the pointer during a drag that HybridInput reports, keeping it
 * inside m_clampTo. OnInputDown starts the drag and records the pointer offset. Each Update then
 * repositions the object, and ends the drag once HybridInput stops dragging. The drag also sets
 * HybridInput's shared touchscreen offset, which is reset to zero when the drag ends.
 */
using UnityEngine;

[AddComponentMenu("Input/Draggable")]
public class Draggable : MonoBehaviour
{
#region Inspector
	public bool m_keepInitialOffset = true;
	
	public Rect m_clampTo;
	
	// same convention as Panzoom
	// for some reason the invisible touchscroll of draggables are off (?)
	// until this hack is applied
	public Vector2 m_touchScreenOffset;
#endregion
	
	protected Vector2 m_dragOffset;
	protected bool m_dragging;
	
	protected Sprite m_sprite;

	public bool Dragging {
		get {
			return m_dragging;
		}
	}
	
	public void OnInputDown(Vector2 position)
	{
		m_dragging = true;
		if (m_keepInitialOffset) {
			// Keeps the grab point: an object at (100,50) pressed at (90,40) gets offset (10,10),
			// so it stays 10 units right of and above the pointer instead of jumping onto it.
			m_dragOffset = (Vector2)transform.position - position;
		} else {
			m_dragOffset = Vector2.zero;
		}
	
		HybridInput.TouchscreenOffset = m_touchScreenOffset;
	}
	
	protected void Reset()
	{
		// Every field of NormalWorld is scaled by 0.95, including x and y, so the origin moves as
		// well as the size.
		m_clampTo = new Rect(Screenx.NormalWorld.x*0.95f, Screenx.NormalWorld.y*0.95f, Screenx.NormalWorld.width*0.95f, Screenx.NormalWorld.height*0.95f);
	}
	
	protected void Awake()
	{
		m_sprite = GetComponent<Sprite>();
	}
	
	protected void Update()
	{
		// The end check comes before the move, so the frame in which the drag ends does not
		// reposition the object.
		if (m_dragging && !HybridInput.Dragging) {
			m_dragging = false;
			HybridInput.TouchscreenOffset = Vector2.zero;
			SendMessage("OnDragEnded", null, SendMessageOptions.DontRequireReceiver);
		}
		
		if (m_dragging) {
			Vector2 position = HybridInput.LastInputPosition + m_dragOffset;
			// The clamp applies to the object's position after adding the offset, not to the raw
			// pointer.
			position.x = Mathf.Max(position.x, m_clampTo.x);
			position.x = Mathf.Min(position.x, m_clampTo.xMax);
			position.y = Mathf.Max(position.y, m_clampTo.y);
			position.y = Mathf.Min(position.y, m_clampTo.yMax);
			
			transform.position = new Vector3(position.x, position.y, transform.position.z);
			if (m_sprite) {
				m_sprite.AlignToScreen();
			}
		}
	}
}

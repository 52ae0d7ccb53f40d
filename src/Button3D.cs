using UnityEngine;

/// <summary>
/// An in-scene button: a press and release on its collider sends OnButtonPressed to its object. A
/// press released elsewhere does not count.
/// </summary>
[AddComponentMenu("GUI/Button 3D")]
public class Button3D : MonoBehaviour
{
	protected bool m_pressed;

	protected void OnInputDown()
	{
		m_pressed = true;
	}

	protected void OnInputUp()
	{
		if (m_pressed)
		{
			m_pressed = false;
			SendMessage("OnButtonPressed");
		}
	}

	protected virtual void Update()
	{
		// The release went to another object.
		if (m_pressed && !HybridInput.Dragging)
		{
			m_pressed = false;
		}
	}
}

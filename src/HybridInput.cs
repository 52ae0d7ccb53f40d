using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scene singleton that turns the mouse into the game's input. Each frame it casts Camera.main's
/// ray through the pointer. A press sends OnInputDown(position) and a release OnInputUp(position)
/// to the GameObject whose collider the ray hits (receivers may leave the position out); between
/// them the press is a drag (Dragging). Positions are world points under the pointer.
/// The registered interloper sees every phase first and may absorb it; colliders in front of the
/// target that carry an IInputInterloper (FullscreenBlocker, FullscreenPassthrough) are asked next,
/// nearest first, and the first collider without one is the target. Listeners then see the phase
/// with the target, and last the target gets the message.
/// </summary>
[AddComponentMenu("Input/Hybrid Input")]
public class HybridInput : MonoBehaviour
{
	protected enum Phase { Down, Drag, Up }

	private static HybridInput s_instance;
	private static IInputInterloper s_interloper;
	private static List<IInputListener> s_listeners = new List<IInputListener>();
	private static Vector2 s_lastInputPosition;
	private static bool s_dragging;
	private static GameObject s_lastHovered;

	/// <summary>
	/// World point under the pointer; while dragging on a touch device it includes
	/// TouchscreenOffset, so the dragged object shows beside the finger.
	/// </summary>
	public static Vector2 LastInputPosition { get { return s_lastInputPosition; } }

	/// <summary>
	/// True from the press until the release.
	/// </summary>
	public static bool Dragging { get { return s_dragging; } }

	/// <summary>
	/// The object the pointer is over (the input target), or null.
	/// </summary>
	public static GameObject LastHovered { get { return s_lastHovered; } }

	public static IInputInterloper CurrentInterloper { get { return s_interloper; } }

	public static Vector2 TouchscreenOffset { get; set; }

	/// <summary>
	/// Left-handed play: the touch offset is mirrored horizontally.
	/// </summary>
	public static bool MirrorTouchscreenOffset { get; set; }

	/// <summary>
	/// Replaces the interloper; null gives input back to normal handling.
	/// </summary>
	public static void RegisterInterloper(IInputInterloper interloper)
	{
		s_interloper = interloper;
	}

	public static void AddListener(IInputListener listener)
	{
		if (!s_listeners.Contains(listener))
		{
			s_listeners.Add(listener);
		}
	}

	public static void RemoveListener(IInputListener listener)
	{
		s_listeners.Remove(listener);
	}

	protected void Awake()
	{
		if (s_instance)
		{
			Debug.LogWarning("Multiple instances of HybridInput singleton");
		}
		else
		{
			s_instance = this;
		}
	}

	protected void Update()
	{
		if (s_instance != this) return;

		// A destroyed interloper or listener counts as gone, as destroyed objects equal null.
		if (s_interloper is Object && !(Object)s_interloper) s_interloper = null;
		s_listeners.RemoveAll(listener => listener is Object && !(Object)listener);

		Camera cam = Camera.main;
		Vector3 screen = Input.mousePosition;
		// Hidden objects take no input. RaycastAll gives no order, so the hits are sorted nearest first.
		RaycastHit[] hits = Physics.RaycastAll(cam.ScreenPointToRay(screen), Mathf.Infinity, Physics.DefaultRaycastLayers & ~(1 << Layers.Hidden));
		System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));

		// Colliders carrying an interloper are filters in front of the target.
		int targetIndex = 0;
		while (targetIndex < hits.Length && Filters(hits[targetIndex]).Length > 0)
		{
			targetIndex++;
		}
		s_lastHovered = targetIndex < hits.Length ? hits[targetIndex].collider.gameObject : null;

		bool down = Input.GetMouseButtonDown(0);
		bool up = Input.GetMouseButtonUp(0);
		if (down) s_dragging = true;

		Vector3 world = cam.ScreenToWorldPoint(screen);
		s_lastInputPosition = new Vector2(world.x, world.y);
		if (s_dragging && IsTouchDevice)
		{
			Vector2 offset = TouchscreenOffset;
			if (MirrorTouchscreenOffset) offset.x = -offset.x;
			s_lastInputPosition += offset;
		}

		if (down)
		{
			Dispatch(Phase.Down, hits, targetIndex);
		}
		if (up)
		{
			s_dragging = false;
			Dispatch(Phase.Up, hits, targetIndex);
		}
		else if (s_dragging && !down)
		{
			Dispatch(Phase.Drag, hits, targetIndex);
		}
	}

	protected static bool IsTouchDevice
	{
		get { return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android; }
	}

	protected static IInputInterloper[] Filters(RaycastHit hit)
	{
		return hit.collider.GetComponents<IInputInterloper>();
	}

	protected static bool Absorbs(IInputInterloper interloper, Phase phase, Vector2 position, GameObject target)
	{
		switch (phase)
		{
		case Phase.Down: return interloper.InputDown(position, target);
		case Phase.Up: return interloper.InputUp(position, target);
		default: return interloper.InputDrag(position, target);
		}
	}

	protected static void Dispatch(Phase phase, RaycastHit[] hits, int targetIndex)
	{
		Vector2 position = s_lastInputPosition;
		GameObject target = s_lastHovered;

		if (s_interloper != null && Absorbs(s_interloper, phase, position, target)) return;
		for (int i = 0; i < targetIndex; i++)
		{
			foreach (IInputInterloper filter in Filters(hits[i]))
			{
				if (Absorbs(filter, phase, position, target)) return;
			}
		}

		// A copy, so a listener may add or remove listeners while being told.
		foreach (IInputListener listener in s_listeners.ToArray())
		{
			switch (phase)
			{
			case Phase.Down: listener.InputDown(position, target); break;
			case Phase.Up: listener.InputUp(position, target); break;
			default: listener.InputDrag(position, target); break;
			}
		}

		if (target != null && phase != Phase.Drag)
		{
			target.SendMessage(phase == Phase.Down ? "OnInputDown" : "OnInputUp", position, SendMessageOptions.DontRequireReceiver);
		}
	}
}

using UnityEngine;
using System.Collections;

/// <summary>
/// A close-up view of part of a location, placed under the scene root "Zoomups". Its children (the
/// close-up's art, hotspots and minigame pieces) are active only while it is open, so they take
/// input only then. Current is the zoom-up open now; minigames compare its name with their
/// MinigameInfo.ZoomupName. Opening and closing tell the close-up's objects
/// OnZoomupBeganOpening / OnZoomupFinishedOpening and OnZoomupStartedClosing /
/// OnZoomupFinishedClosing, m_transitionTime apart.
/// </summary>
[AddComponentMenu("Scene/Zoomup")]
public class Zoomup : MonoBehaviour
{
	/// <summary>
	/// The close-up is a node of the world map, so hints may point onward from it.
	/// </summary>
	public bool m_isWorldNode;

	public float m_transitionTime = 0.5f;

	private static Zoomup s_current;

	public static Zoomup Current
	{
		get { return s_current; }
	}

	/// <summary>
	/// Closes any other open zoom-up first.
	/// </summary>
	public void Open()
	{
		if (s_current == this) return;
		if (s_current != null) s_current.Close();

		s_current = this;
		HintFinder.SetZoomup(name);
		StopAllCoroutines();
		StartCoroutine(_Open());
	}

	/// <summary>
	/// Current is cleared at once; the children are put away after the transition.
	/// </summary>
	public void Close()
	{
		if (s_current != this) return;

		s_current = null;
		HintFinder.ClearZoomup();
		StopAllCoroutines();
		StartCoroutine(_Close());
	}

	/// <summary>
	/// Closed at the start unless something opened it already.
	/// </summary>
	protected void Start()
	{
		if (s_current != this)
		{
			SetContentActive(false);
		}
	}

	protected IEnumerator _Open()
	{
		SetContentActive(true);
		BroadcastMessage("OnZoomupBeganOpening", SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(m_transitionTime);
		BroadcastMessage("OnZoomupFinishedOpening", SendMessageOptions.DontRequireReceiver);
	}

	protected IEnumerator _Close()
	{
		BroadcastMessage("OnZoomupStartedClosing", SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(m_transitionTime);
		BroadcastMessage("OnZoomupFinishedClosing", SendMessageOptions.DontRequireReceiver);
		SetContentActive(false);
	}

	protected void SetContentActive(bool active)
	{
		foreach (Transform child in transform)
		{
			child.gameObject.SetActiveRecursively(active);
		}
	}
}

using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// An icon over a hotspot that shows while the pointer is over the hotspot, and bounces while a
/// hint points at it (Hint). It hides while any suppressor returns true (an open book or guide).
/// </summary>
[AddComponentMenu("GUI/Interact Tip")]
public class InteractTip : MonoBehaviour
{
	public static List<Func<bool>> Suppressors = new List<Func<bool>>();

	/// <summary>
	/// The hotspot the tip belongs to; by default the tip's parent.
	/// </summary>
	public GameObject m_hotspot;

	public float m_bounceHeight = 10.0f;
	public float m_bouncesPerSecond = 2.0f;

	protected bool m_hinting;
	protected Vector3 m_restPosition;

	public void Hint(bool on)
	{
		m_hinting = on;
	}

	protected void Start()
	{
		if (m_hotspot == null && transform.parent != null)
		{
			m_hotspot = transform.parent.gameObject;
		}
		m_restPosition = transform.localPosition;
	}

	protected void Update()
	{
		bool suppressed = Suppressors.Exists(suppressor => suppressor());
		renderer.enabled = !suppressed && (m_hinting || (m_hotspot != null && HybridInput.LastHovered == m_hotspot));

		float lift = m_hinting ? Mathf.Abs(Mathf.Sin(Time.time * m_bouncesPerSecond * Mathf.PI)) * m_bounceHeight : 0;
		transform.localPosition = m_restPosition + new Vector3(0, lift, 0);
	}
}

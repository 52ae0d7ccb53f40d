/*
 * Fades glow renderers in while HybridInput.LastHovered is this object and CanGlow is true, and
 * fades them out otherwise. Alpha is capped at 0.5, or at the override colour's alpha when that
 * option is set. Renderers are switched off at Start, on every enable, and whenever their alpha
 * reaches zero, so a glow never lingers invisibly enabled.
 */
using UnityEngine;

/// <summary>
/// Glow when mouse is hovering over object.
/// </summary>
#region *** HoverGlow class ***
[AddComponentMenu("GUI/Hover Glow")]
public class HoverGlow : MonoBehaviour
{
	[SerializeField]
	protected Renderer[] m_renderer;

	[SerializeField]
	protected float m_heatSpeed = 4;

	[SerializeField]
	protected float m_coolSpeed = 2;

	[SerializeField]
	protected bool m_canGlow = true;

	[SerializeField]
	protected bool m_UseOverrideColour = false;

	[SerializeField]
	protected Color m_overrideColour = new Color(0.5f,0.5f,0.5f,0.5f);

	public bool CanGlow
	{
		get { return m_canGlow; }
		set { m_canGlow = value; }
	}

	#region *** MonoBehaviour event functions ***

	/// <summary>
	/// This method is called when the puzzle starts.
	/// </summary>
	protected void Start()
	{
		for( int i = 0; i < m_renderer.Length; i++ )
		{
			m_renderer[i].enabled = false;
		}
	}
	
	protected void OnEnable()
	{
		for( int i = 0; i < m_renderer.Length; i++ )
		{
			m_renderer[i].enabled = false;
		}
	}

	/// <summary>
	/// This method is called once per frame.
	/// </summary>
	protected void Update()
	{
		if (!m_UseOverrideColour)
		{
			if (m_canGlow && HybridInput.LastHovered == gameObject)
			{
				for (int i = 0; i < m_renderer.Length; i++)
				{
					m_renderer[i].enabled = true;
					Color color = m_renderer[i].material.color;
					// For example, a heat speed of 4 raises alpha from 0 to the 0.5 cap in 0.125
					// seconds, whatever the frame rate.
					color.a = Mathf.Min(0.5f, color.a + m_heatSpeed * Time.deltaTime);
					m_renderer[i].material.color = color;
				}
			}
			else
			{
				for (int i = 0; i < m_renderer.Length; i++)
				{
					Color color = m_renderer[i].material.color;
					// Max clamps alpha to exactly 0, which makes the equality check below
					// reliable. A cool speed of 2 fades 0.5 to 0 in 0.25 seconds.
					color.a = Mathf.Max(0, color.a - m_coolSpeed * Time.deltaTime);
					m_renderer[i].material.color = color;
					if (color.a == 0)
					{
						m_renderer[i].enabled = false;
					}
				}
			}
		}
		else
		{
			if (m_canGlow && HybridInput.LastHovered == gameObject)
			{
				for (int i = 0; i < m_renderer.Length; i++)
				{
					m_renderer[i].enabled = true;
					Color color = m_renderer[i].material.color;
					// Only the override colour's alpha is used, as the cap; its RGB values are
					// never applied to the material.
					color.a = Mathf.Min(m_overrideColour.a, color.a + m_heatSpeed * Time.deltaTime);
					m_renderer[i].material.color = color;
				}
			}
			else
			{
				for (int i = 0; i < m_renderer.Length; i++)
				{
					Color color = m_renderer[i].material.color;
					color.a = Mathf.Max(0, color.a - m_coolSpeed * Time.deltaTime);
					m_renderer[i].material.color = color;
					if (color.a == 0)
					{
						m_renderer[i].enabled = false;
					}
				}
			}
		}
	}
	#endregion
}
#endregion

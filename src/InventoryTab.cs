using UnityEngine;

/// <summary>
/// This is the tab that appears on the side of the screen when inventory is hidden.
/// </summary>
#region *** InventoryTab class ***
[AddComponentMenu("GUI/Inventory/Inventory Tab")]
public class InventoryTab : MonoBehaviour
{
	public Sprite		m_inventoryTabBackground;

	public float		m_tooltipFadeInTime;

	public float		m_tooltipFadeOutTime;

	public float		m_touchScreenTooltipActiveTime;

	public Sprite		m_tooltipBacking;
	
	/// <summary>
	/// This is the text we'll make visible when the tooltip should appear.
	/// </summary>
	public PixelCorrectSpriteText m_tooltipTextMesh;

	//InventoryTab
	private static InventoryTab s_instance;

	protected bool				m_tooltipActive;

	protected float				m_tooltipAlpha;
	
	protected InventoryDisplayItem m_tooltipItem;
	
	protected float				m_tooltipTime;

	protected SpriteUV			m_inventoryTabBackgroundUV;

	/// <summary>
	/// Sets the tooltip to be the label in the specified item.
	/// If null is specified for the item, we will stop the tooltip.
	/// </summary>
	public static void	SetTooltip(InventoryDisplayItem item)
	{
		// A null item stops the tooltip and clears its text.
		s_instance.m_tooltipActive = item != null;
		s_instance.m_tooltipItem = item;
		s_instance.m_tooltipTime = 0f;
		s_instance.m_tooltipTextMesh.Text = ( item != null ) ? LocalText.Get( item.Item.m_name ) : string.Empty;
	}

	#region *** MonoBehaviour event functions ***

	/// <summary>
	/// This method is called when the object wakes up.
	/// </summary>
	private void Awake()
	{
		if( s_instance != null )
		{
			Debug.LogWarning( "Multiple instances of InventoryTab singleton." );
		}
		else
		{
			s_instance = this;
		}

		if( m_inventoryTabBackground )
		{			
			m_inventoryTabBackgroundUV = m_inventoryTabBackground.GetSpriteUV();
		}
	}

	/// <summary>
	/// This method is called once per frame.
	/// </summary>	
	protected void Update()
	{
		if( m_tooltipActive && !InventoryDisplay.Hidden && GameGUIManager.Visible )
		{
			// Active is cleared each frame, so the caller must set the tooltip again every frame
			// or it starts fading out.
			m_tooltipActive = false;
			m_tooltipTime += Time.deltaTime;
			// A fade time of zero or less makes the tooltip appear at once and avoids dividing by
			// zero.
			if( m_tooltipFadeInTime <= 0 )
			{
				m_tooltipAlpha = 1;
			}
			else
			{
				m_tooltipAlpha = Mathf.Clamp01( m_tooltipAlpha + Time.deltaTime / m_tooltipFadeInTime );
			}
		}
		else
		{
			if( m_tooltipFadeOutTime <= 0 )
			{
				// With no fade-out time the tooltip is cleared and hidden at once.
				SetTooltip( null );
				m_tooltipAlpha = 0;
			}
			else
			{
				m_tooltipAlpha = Mathf.Clamp01( m_tooltipAlpha - Time.deltaTime / m_tooltipFadeOutTime );
			}

			if( m_tooltipAlpha == 0 )
			{
				SetTooltip( null );
			}
		}
		
		Color color = m_tooltipTextMesh.renderer.material.color;
		color.a = m_tooltipAlpha;
		m_tooltipTextMesh.renderer.material.color = color;
		
		color = m_tooltipBacking.renderer.material.color;
		// The backing is drawn at half the text alpha.
		color.a = m_tooltipAlpha * 0.5f;
		m_tooltipBacking.renderer.material.color = color;

		if( m_inventoryTabBackground )
		{
			if( InventoryDisplay.Hidden || !GameGUIManager.Visible )
			{
				// A null UV hides the tab background while the inventory or the GUI is hidden.
				m_inventoryTabBackground.SetSpriteUV( null );
			}
			else
			{
				m_inventoryTabBackground.SetSpriteUV( m_inventoryTabBackgroundUV );
			}
		}
	}
	#endregion
}
#endregion

using UnityEngine;

/// <summary>
/// One slot of the inventory bar (filled by InventoryDisplay): shows its item's icon, picks the item
/// up when clicked, and keeps the inventory tab's tooltip on the item's name while hovered.
/// </summary>
[RequireComponent(typeof(Sprite))]
[AddComponentMenu("GUI/Inventory/Inventory Display Item")]
public class InventoryDisplayItem : MonoBehaviour
{
	protected InventoryItem m_item;

	public InventoryItem Item {
		get { return m_item; }
	}

	/// <summary>
	/// Puts item (or none) into the slot; an item not visible (in hand or in flight) keeps the slot
	/// but shows no icon.
	/// </summary>
	public void Show(InventoryItem item, bool visible)
	{
		m_item = item;
		GetComponent<Sprite>().SetSpriteUV(item != null && visible ? item.m_icon : null);
	}

	protected void OnInputUp()
	{
		InventoryDisplay.SlotClicked(this);
	}

	protected void Update()
	{
		if (m_item != null && HybridInput.LastHovered == gameObject && FindObjectOfType(typeof(InventoryTab)) != null) {
			InventoryTab.SetTooltip(this);
		}
	}
}

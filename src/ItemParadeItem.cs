/*
 * Collects a parade sprite once. It sets the sprite's state flag, animates it into the inventory
 * or, with no item, into the journal, tells ItemParade, and hides its renderer.
 */
using UnityEngine;

[AddComponentMenu("GUI/Inventory/Item Parade Item")]
public class ItemParadeItem : MonoBehaviour
{
	protected bool m_collected = false;
	
	public InventoryItem m_item;
	public Sprite m_sprite;
	
	public StateBool m_stateVariable;
	

	public void Collect()
	{
		if(m_collected)
			return;
		
		m_collected = true;

		// The UV and material are read before the renderer is hidden.
		SpriteUV uv = m_sprite.GetSpriteUV();
		SpriteMaterial material = m_sprite.SpriteMaterial;

		m_stateVariable.Value = true;

		if(m_item != null)
			InventoryDisplay.AnimateItemAcquisition(m_item, m_sprite.transform, uv, material, m_stateVariable);
		else
			BookButton.CollectJournalItem(m_sprite.transform, uv, material);

		ItemParade.PickedUpItem();
		
		renderer.enabled = false;
	}
}

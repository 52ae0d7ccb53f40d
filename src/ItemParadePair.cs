/*
 * Inspector data for one parade entry; Appear reads item and m_stateVariable.
 */
using UnityEngine;

[System.Serializable]
public class ItemParadePair
{
	public InventoryItem item;
	
	public SpriteUV largeSprite;
	
	public StateBool m_stateVariable;
	public bool m_takeToScroll = false;
	
}

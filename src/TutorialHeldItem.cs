/*
 * Polls every frame until the inventory's selected item is m_item, then sets m_statebool to true
 * once. It is skipped when either field is unassigned.
 */
using UnityEngine;
using System.Collections;

public class TutorialHeldItem : MonoBehaviour 
{
	public InventoryItem m_item;
	public StateBool m_statebool;
	
	public void Start()
	{
		if (m_item != null && m_statebool != null)
		{
			StartCoroutine(_itemWatch());
		}
	}
	
	public IEnumerator _itemWatch() {
		while(InventoryDisplay.CurrentlySelectedItem != m_item) {
			yield return null;
		}
		m_statebool.Value = true;
	}	
}

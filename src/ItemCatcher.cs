/*
 * Forwards item drops to a separate ICaughtItemUser. It stays on an ignore layer while no
 * inventory item is selected and switches to the default layer once one is, so it only takes input
 * while an item is in use.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Input/Item Catcher")]
public class ItemCatcher : ItemUser
{
	public ICaughtItemUser User { get; set; }

	/// <summary>
	/// User must be set first; a true result marks the selected item as used.
	/// </summary>
	public void OnInputUp()
	{
		InventoryItem item = InventoryDisplay.CurrentlySelectedItem;
		
		if(User.ItemUsed(item))
			InventoryDisplay.UsedSelectedItem = true;
	}

	public override List<InventoryItem> DesiredItems()
	{
		return User.DesiredItems();
	}

	protected override void Start()
	{
		base.Start();
		
		InventoryDisplay.SelectedItemChanged += OnSelectedItemChanged;
		Layer.SetLayerRecursive(gameObject, Layer.GetIgnore(gameObject));
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		InventoryDisplay.SelectedItemChanged -= OnSelectedItemChanged;
	}

	protected void OnSelectedItemChanged(InventoryItem newItem)
	{
		if(newItem == null)
			Layer.SetLayerRecursive(gameObject, Layer.GetIgnore(gameObject));
		else
			Layer.SetLayerRecursive(gameObject, Layer.GetDefault(gameObject));
	}
}

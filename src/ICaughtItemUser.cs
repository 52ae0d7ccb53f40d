using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Interface to denote that a class is a "Catch-all Item Receiver". Basically
/// these Items will always receive inventory items, and will be given the
/// first item if multiple exist. That means return preference thus works on
/// a stack-based system.
/// </summary>
public interface ICaughtItemUser
{
	/// <summary>
	/// Called when an item is used
	/// </summary>
	bool ItemUsed(InventoryItem item);
	
	/// <summary>
	/// Called to query about what items this caller wants
	/// </summary>
	List<InventoryItem> DesiredItems();
}

/*
 * Announces each item user through the static Registering event on Start and Deregistering on
 * OnDestroy, for outside listeners. Subclasses supply DesiredItems and must call base Start and
 * OnDestroy to stay announced.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class ItemUser : MonoBehaviour
{
    public delegate void ItemUserRegistrationHandler(ItemUser iu);	// Delegate declaration
	public static event ItemUserRegistrationHandler Registering;	// Event declaration
    public static event ItemUserRegistrationHandler Deregistering;	// Event declaration

	protected virtual void Start()
    {
        OnRegistering();
    }

    protected virtual void OnDestroy()
    {
        OnDeregistering();
    }
			
    protected virtual void OnRegistering()
    {
        if (Registering != null)
            Registering(this);
    }

    protected virtual void OnDeregistering()
    {
        if (Deregistering != null)
            Deregistering(this);
    }

    public abstract List<InventoryItem> DesiredItems();
}

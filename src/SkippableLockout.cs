/*
 * Counts nested lockout requests: Add and Subtract adjust a reference count, and the object sits
 * on the IngameUI layer while any requests are held and moves back to Hidden when the count
 * returns to zero. Registered watchers get OnLockoutEnable on the step from 0 to 1 and
 * OnLockoutDisable on the step back to 0, and the time of that step is kept in LastLockoutEndTime.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A Singleton class that governs whether the lockout is currently active, and
/// provides an interface for managing the lockout object.
/// </summary>
[AddComponentMenu( "" )]
public class SkippableLockout : MonoBehaviour
{
    private static SkippableLockout m_instance;

    // The time when the lockout was last active, according to
    // Unity's Time.time property.
    public static float LastLockoutEndTime { get; private set; }

    public static bool Active
    {
        get
        {
            if( m_instance )
            {
                return m_instance.m_count > 0;
            }
            else
            {
                Debug.LogWarning( "Skippable lockout instance does not exist" );
                return false;
            }
        }
    }

    public static int Count
    {
        get
        {
            if( m_instance )
            {
                return m_instance.m_count;
            }
            else
            {
                Debug.LogWarning( "Skippable lockout instance does not exist" );
                return 0;
            }
        }
    }

    /// <summary>
    /// Requires an awoken instance, since m_instance is dereferenced without a check; the layer is
    /// set on every call, not only the first.
    /// </summary>
    public static void Add()
    {
        m_instance.m_count++;
        Layer.SetLayerRecursive( m_instance.gameObject, Layers.IngameUI );

        if( m_instance.m_count == 1 )
        {
            foreach ( ILockoutWatcher subscriber in m_watchers )
            {
                subscriber.OnLockoutEnable();
            }
        }
    }

    public static void Subtract()
    {
        if( !m_instance ) return;

        // Example: two Adds then two Subtracts notify enable once and disable once; a third
        // Subtract takes the count to -1, which only logs a warning.
        m_instance.m_count--;
        if( m_instance.m_count == 0 )
        {
            Layer.SetLayerRecursive( m_instance.gameObject, Layers.Hidden );
            LastLockoutEndTime = Time.time;

			foreach ( ILockoutWatcher subscriber in m_watchers )
			{
				subscriber.OnLockoutDisable();
			}
        }

        if( m_instance.m_count < 0 )
        {
            Debug.LogWarning( "Skippable Lockout count dropped below 0" );
        }
    }

    private int m_count;

    /// <summary>
    /// Static, so watchers stay registered across instances until they deregister; the HashSet
    /// ignores duplicate registrations.
    /// </summary>
    private static HashSet<ILockoutWatcher> m_watchers = new HashSet<ILockoutWatcher>();

    public static void RegisterWatcher( ILockoutWatcher watcher )
    {
        m_watchers.Add( watcher );
    }

    public static void DeregisterWatcher( ILockoutWatcher watcher )
    {
        m_watchers.Remove( watcher );
    }

    private void Awake()
    {
        if( m_instance != null )
        {
            Debug.LogWarning( "Multiple Skippable Lockouts trying to set up" );
        }
        else
        {
            m_instance = this;
        }
    }
}

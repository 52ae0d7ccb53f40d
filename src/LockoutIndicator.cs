/*
 * Shows an indicator in place of the system cursor, following the last input position, while the
 * skippable lockout is active. Each Update chooses Show or Hide from the cheat panel flag, the
 * lockout state, skip-button hover and the static suppressor list. Show and Hide return early when
 * already in the requested state, so the cursor and renderer are toggled only when the state
 * changes.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("GUI/Lockout Indicator")]
public class LockoutIndicator : MonoBehaviour
{
    protected bool m_showing;

    /// <summary>
    /// Suppressors are counted, not keyed: any non-empty list hides the indicator, and List.Remove
    /// drops one occurrence, so an object added twice needs two removals.
    /// </summary>
    public static void AddSuppressor( Object obj )
    {
        m_suppressors.Add( obj );
    }

    public static void RemoveSuppressor( Object obj )
    {
        m_suppressors.Remove( obj );
    }

    protected void Update()
    {
        // Should be no lockout on the cheat panel!
        if( Cheats.m_showCheatPanel )
        {
            Hide();
        }
        // Show when the skippable lockout is present
        else if( SkippableLockout.Active )
        {
            // unless we're hovering the skip button or we're suppressed
            if( SkipButton.IsHovered() || m_suppressors.Count > 0 )
            {
                Hide();
            }
            else
            {
                Show();
            }
        }
        // Hide for everything else
        else
        {
            Hide();
        }

        if( m_showing )
        {
            transform.position =
                new Vector3( HybridInput.LastInputPosition.x, HybridInput.LastInputPosition.y, transform.position.z );
        }
    }

    protected void Show()
    {
        if( m_showing ) return;

        m_showing = true;

        Screen.showCursor = false;
        renderer.enabled = true;
    }

    protected void Hide()
    {
        if( !m_showing ) return;

		m_showing = false;

        Screen.showCursor = true;
        renderer.enabled = false;
    }

    protected void OnLevelWasLoaded()
    {
		// Destroyed Unity objects compare equal to null, so this purges suppressors unloaded with
		// the previous level that would otherwise keep the indicator hidden.
		m_suppressors.RemoveAll( x => x == null );
    }

    protected static List<Object> m_suppressors = new List<Object>();
}

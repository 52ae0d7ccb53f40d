/*
 * Turns particle emission on while the given inventory item is selected. It turns emission off
 * once the item is deselected and has finished animating. The m_running flag keeps a single
 * watcher coroutine alive, and the component removes itself when no item is set.
 */
using UnityEngine;
using System.Collections;

public class ItemHeldEmit : MonoBehaviour
{
    public InventoryItem m_item;

    private ParticleEmitter m_emitter;
    private bool m_running;

    private void Start()
    {
        if (m_item == null)
        {
            Destroy(this);
            return;
        }

            m_emitter = GetComponent<ParticleEmitter>();
            m_emitter.emit = false;
    }

    private void Update()
    {
        if( InventoryDisplay.CurrentlySelectedItem == m_item && !m_running )
        {
            m_emitter.emit = true;
            StartCoroutine(_WatchHeldItem());
        }
    }

    public IEnumerator _WatchHeldItem()
    {
        m_running = true;
        while( InventoryDisplay.CurrentlySelectedItem == m_item )
        {
            yield return null;
        }
        // Emission continues until the item's put-away animation ends.
        while( InventoryDisplay.IsAnimating( m_item ))
        {
            yield return null;
        }
        m_emitter.emit = false;
        m_running = false;
    }
}

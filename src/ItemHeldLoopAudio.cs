/*
 * Plays a looping sound while the given inventory item is selected. The sound stops after the item
 * is deselected and has finished animating, and its source object is destroyed 5 seconds later.
 * Each selection gets a new source, and m_running prevents overlapping watchers.
 */
using UnityEngine;
using System.Collections;

public class ItemHeldLoopAudio : MonoBehaviour
{
    public InventoryItem m_item;
    public AudioClip m_clip;

    private AudioSource m_audioSource;
	private bool m_running;

    private void Start()
    {
        if (m_item == null || m_clip == null)
        {
            Destroy(this);
        }
    }

    private void Update()
    {
        if (InventoryDisplay.CurrentlySelectedItem == m_item && !m_running)
        {
            StartCoroutine(_WatchHeldItem());
        }
    }

    public IEnumerator _WatchHeldItem()
    {
        m_running = true;
        m_audioSource = AudioManager.PlaySFX(m_clip, false, true);

        while (InventoryDisplay.CurrentlySelectedItem == m_item)
        {
            yield return null;
        }
        while (InventoryDisplay.IsAnimating(m_item))
        {
            yield return null;
        }

		// m_running is cleared only after the source is stopped, so a new selection cannot start a
		// second loop before the old one ends.
		m_audioSource.Stop();      
        Destroy(m_audioSource.gameObject, 5.0f);
		m_running = false;
    }
}

/*
 * Waits half a second, then for this object's animation to stop and for no inventory item to be
 * selected, then copies m_completer's value into m_toggle. It runs only when both are assigned.
 */
using UnityEngine;
using System.Collections;

public class TutorialDropItem : MonoBehaviour 
{
	public StateBool m_toggle;
	public StateBool m_completer;
	
	private void Start ()
	{
		if (m_toggle != null && m_completer != null)
		{
			StartCoroutine(_dropWatch());
		}
	}
	
	public IEnumerator _dropWatch()
	{
		yield return new WaitForSeconds(0.5f);
		// With no Animation component, the animation wait is skipped.
		if (this.gameObject.animation != null) {
			while(this.gameObject.animation.isPlaying)
			{
				yield return null;
			}
		}
		while(InventoryDisplay.CurrentlySelectedItem != null)
		{
			yield return null;
		}
		m_toggle.Value = m_completer.Value;
	}
}

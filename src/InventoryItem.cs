using UnityEngine;

/// <summary>
/// Definition of a collectable item (an asset). The player holds the item while any of its
/// enabler state variables is true.
/// </summary>
public class InventoryItem : ScriptableObject
{
	/// <summary>
	/// Text key of the item's name.
	/// </summary>
	public string m_name = string.Empty;
	/// <summary>
	/// Text key shown under the item when it is presented; empty for the default text.
	/// </summary>
	public string m_presentationText = string.Empty;

	public SpriteUV m_icon;
	/// <summary>
	/// Shown by the item presentation instead of m_icon when set.
	/// </summary>
	public SpriteUV m_largeIcon;

	public SpriteSequence m_iconAnimation;
	public float m_secondsPerFrame = 0.1f;
	public bool m_loop = true;

	public AudioClip m_grabSound;
	public AudioClip m_recieveSound;

	public StateBool[] m_enablers = new StateBool[0];

	/// <summary>
	/// Items found in hidden-object scenes fly straight to the inventory instead of being presented.
	/// </summary>
	public bool m_isHOItem;

	public bool Owned {
		get { return System.Array.Exists(m_enablers, e => e != null && e.Value); }
	}
}

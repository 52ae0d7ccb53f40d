using UnityEngine;

/// <summary>
/// A findable object of a hidden-object scene. Clicking it hands it to the scene
/// (HiddenObjectScene.GetObject); it needs a collider and an Animation whose clip plays on pickup.
/// </summary>
[AddComponentMenu("Activity/Hidden Object Scene/Hidden Object")]
public class HiddenObject : MonoBehaviour
{
	/// <summary>
	/// Text key of the name on the list; objects sharing it share one label. Empty means the
	/// object's name.
	/// </summary>
	public string m_prettyName = string.Empty;

	public string PrettyName {
		get { return string.IsNullOrEmpty(m_prettyName) ? name : m_prettyName; }
	}

	/// <summary>
	/// Position in the scene's list of chosen objects; -1 when not chosen or already found.
	/// </summary>
	public int ChosenIndex { get; set; }

	protected void OnInputUp()
	{
		HiddenObjectScene.GetObject(this);
	}
}

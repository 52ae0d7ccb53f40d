using UnityEngine;

/// <summary>
/// One name slot of the hidden-object list, on a SpriteText. It stands for every chosen object of
/// one name and shows that name (with the count left when more than one).
/// </summary>
[RequireComponent(typeof(SpriteText))]
[AddComponentMenu("Activity/Hidden Object Scene/Hidden Object Label")]
public class HiddenObjectLabel : MonoBehaviour
{
	protected string m_name;
	protected int m_count;

	/// <summary>
	/// The pretty name held, null while the slot is unused.
	/// </summary>
	public string Name {
		get { return m_name; }
	}

	/// <summary>
	/// Adds one object of that name to the slot.
	/// </summary>
	public void Add(string name)
	{
		m_name = name;
		m_count++;
	}

	/// <summary>
	/// One of the slot's objects was found.
	/// </summary>
	public void Remove()
	{
		m_count--;
	}

	/// <summary>
	/// Shows the name and count; true once no object of the name is left to find.
	/// </summary>
	public bool UpdateName()
	{
		string text = m_name != null ? LocalText.Get(m_name) : string.Empty;
		if (m_count > 1) {
			text += " (" + m_count + ")";
		}
		GetComponent<SpriteText>().Text = text;
		return m_count <= 0;
	}
}

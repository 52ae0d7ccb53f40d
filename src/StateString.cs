using UnityEngine;

/// <summary>
/// A line of story text, e.g. the scene the player was last in ("" in a new game).
/// </summary>
public class StateString : StateVariable
{
	[SerializeField]
	protected string m_value = "";

	/// <summary>
	/// Every assignment, even of the same value, tells the subscribers.
	/// </summary>
	public string Value
	{
		get { return m_value; }
		set
		{
			m_value = value;
			StateManager.NotifySubscribers(this);
		}
	}

	public override string Serialize()
	{
		return m_value;
	}

	public override void Deserialize(string s)
	{
		Value = s;
	}

	public override void Reset()
	{
		Value = "";
	}
}

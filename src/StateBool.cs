using UnityEngine;

/// <summary>
/// A true/false story flag, e.g. "door opened" (false in a new game).
/// </summary>
public class StateBool : StateVariable
{
	[SerializeField]
	protected bool m_value;

	/// <summary>
	/// Every assignment, even of the same value, tells the subscribers.
	/// </summary>
	public bool Value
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
		return m_value.ToString();
	}

	public override void Deserialize(string s)
	{
		Value = bool.Parse(s);
	}

	public override void Reset()
	{
		Value = false;
	}
}

using UnityEngine;
using System.Globalization;

/// <summary>
/// A whole-number story counter, e.g. pieces collected (0 in a new game).
/// </summary>
public class StateInt : StateVariable
{
	[SerializeField]
	protected int m_value;

	/// <summary>
	/// Every assignment, even of the same value, tells the subscribers.
	/// </summary>
	public int Value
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
		return m_value.ToString(CultureInfo.InvariantCulture);
	}

	public override void Deserialize(string s)
	{
		Value = int.Parse(s, CultureInfo.InvariantCulture);
	}

	public override void Reset()
	{
		Value = 0;
	}
}

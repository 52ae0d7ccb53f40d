using UnityEngine;

/// <summary>
/// One condition on a state variable: a StateBool equals m_value (true unless set otherwise), a
/// StateInt is at least m_meetOrExceed. Other kinds of variable, or none, never pass.
/// </summary>
[System.Serializable]
public class StateVariableChecker
{
	public StateVariable m_variable;
	public bool m_value = true;
	public int m_meetOrExceed;

	public StateVariableChecker()
	{
	}

	public StateVariableChecker(StateVariable variable)
	{
		m_variable = variable;
	}

	/// <summary>
	/// The variable this condition reads.
	/// </summary>
	public StateVariable Relevant()
	{
		return m_variable;
	}

	public bool Check()
	{
		StateBool b = m_variable as StateBool;
		if (b != null) return b.Value == m_value;
		StateInt i = m_variable as StateInt;
		return i != null && i.Value >= m_meetOrExceed;
	}
}

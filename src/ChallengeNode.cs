using UnityEngine;

/// <summary>
/// One challenge of the challenge graph: where it is (Location), the object its hint points at
/// (ObjectName, a "HintPositions" marker name), and the text keys of its hint and task. A node
/// from the graph is done when its DoneFlag StateBool is true and open when every node it Needs
/// is done; nodes made for path hints have neither.
/// </summary>
public class ChallengeNode
{
	public ChallengeNode(string name)
	{
		Name = name;
	}

	public string Name { get; private set; }

	public string Location { get; set; }

	public string ObjectName { get; set; }

	public string HintKey { get; set; }

	public string TaskKey { get; set; }

	/// <summary>
	/// The hint shown for this challenge: its text key, which the popup and subtitles localise.
	/// </summary>
	public string Hint
	{
		get { return HintKey; }
	}

	/// <summary>
	/// Name of the StateBool that is true once the challenge is done.
	/// </summary>
	public string DoneFlag { get; set; }

	/// <summary>
	/// The challenges that must be done before this one can be.
	/// </summary>
	public ChallengeNode[] Needs { get; set; }

	public bool Done
	{
		get
		{
			StateBool flag = StateManager.FindVariable(DoneFlag) as StateBool;
			return flag != null && flag.Value;
		}
	}

	public bool Open
	{
		get { return !Done && System.Array.TrueForAll(Needs, n => n.Done); }
	}
}

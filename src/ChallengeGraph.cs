using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The game's challenges and what each needs done first, read once at boot. Text format, one
/// challenge a line, '#' starts a comment line:
/// name | location | object name | hint key | task key | done flag (StateBool) | needs (names, comma separated)
/// </summary>
public static class ChallengeGraph
{
	private static List<ChallengeNode> s_nodes = new List<ChallengeNode>();

	public static void Initialize(TextAsset graph)
	{
		s_nodes.Clear();
		Dictionary<string, ChallengeNode> byName = new Dictionary<string, ChallengeNode>();
		List<string> needs = new List<string>();
		foreach (string line in graph.text.Split('\n'))
		{
			string text = line.Trim();
			if (text.Length == 0 || text.StartsWith("#"))
				continue;
			string[] fields = text.Split('|');
			ChallengeNode node = new ChallengeNode(fields[0].Trim());
			node.Location = fields[1].Trim();
			node.ObjectName = fields[2].Trim();
			node.HintKey = fields[3].Trim();
			node.TaskKey = fields[4].Trim();
			node.DoneFlag = fields[5].Trim();
			s_nodes.Add(node);
			byName[node.Name] = node;
			needs.Add(fields[6]);
		}
		// Needs may name challenges listed further down, so they are linked once all are read.
		for (int i = 0; i < s_nodes.Count; i++)
		{
			List<ChallengeNode> list = new List<ChallengeNode>();
			foreach (string need in needs[i].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
				list.Add(byName[need.Trim()]);
			s_nodes[i].Needs = list.ToArray();
		}
	}

	/// <summary>
	/// The first open challenge (in file order) at the location, or null if it has none.
	/// </summary>
	public static ChallengeNode GetChallengeForLocation(string location)
	{
		return s_nodes.Find(n => n.Location == location && n.Open);
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A* path search over AStarNode states. FindPath leaves the path in Solution, start node first
/// and goal last, or an empty Solution when the goal cannot be reached.
/// </summary>
public class AStar
{
	private List<AStarNode> m_open = new List<AStarNode>();
	private List<AStarNode> m_closed = new List<AStarNode>();
	private List<AStarNode> m_successors = new List<AStarNode>();
	private List<AStarNode> m_solution = new List<AStarNode>();

	public List<AStarNode> Solution
	{
		get { return m_solution; }
	}

	public void FindPath(AStarNode startNode, AStarNode goalNode)
	{
		m_open.Clear();
		m_closed.Clear();
		m_solution.Clear();
		startNode.Calculate();
		m_open.Add(startNode);
		while (m_open.Count > 0)
		{
			// The nodes sort most expensive first (see AStarNode.CompareTo), so the best is last.
			m_open.Sort();
			AStarNode node = m_open[m_open.Count - 1];
			m_open.RemoveAt(m_open.Count - 1);
			if (node.IsSameState(goalNode))
			{
				for (; node != null; node = node.Parent)
					m_solution.Insert(0, node);
				return;
			}
			node.GetSuccessors(m_successors);
			foreach (AStarNode successor in m_successors)
			{
				successor.Calculate();
				// A state already known at no greater cost is not worth opening again.
				if (!Replace(m_open, successor) || !Replace(m_closed, successor))
					continue;
				m_open.Add(successor);
			}
			m_closed.Add(node);
		}
	}

	/// <summary>
	/// Drops a costlier copy of the node's state from the list; false if the list holds one that is
	/// no costlier.
	/// </summary>
	private static bool Replace(List<AStarNode> list, AStarNode node)
	{
		int index = list.FindIndex(n => n.IsSameState(node));
		if (index < 0)
			return true;
		if (list[index].TotalCost <= node.TotalCost)
			return false;
		list.RemoveAt(index);
		return true;
	}
}

using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One state of an A* search: the path cost so far, an estimate of the rest, and the node it was
/// reached from. Subclasses say which states are the same, estimate the rest and list successors.
/// </summary>
public abstract class AStarNode : IComparable
{
	protected AStarNode()
	{
	}

	protected AStarNode(AStarNode parent, AStarNode goalNode, double cost)
	{
		m_parent = parent;
		GoalNode = goalNode;
		m_cost = cost;
	}

	// Fields with get-only properties, so XmlSerializer (WorldMap) leaves them alone.
	private AStarNode m_parent;
	private double m_cost;

	/// <summary>
	/// The node this one was reached from; null for the start.
	/// </summary>
	public AStarNode Parent
	{
		get { return m_parent; }
	}

	public AStarNode GoalNode { get; set; }

	/// <summary>
	/// Cost of the path from the start to this node.
	/// </summary>
	public double Cost
	{
		get { return m_cost; }
	}

	/// <summary>
	/// Estimated cost from here to the goal, set by Calculate.
	/// </summary>
	public double GoalEstimate { get; set; }

	public double TotalCost
	{
		get { return Cost + GoalEstimate; }
	}

	public abstract bool IsSameState(AStarNode node);

	/// <summary>
	/// Sets GoalEstimate from this node and GoalNode.
	/// </summary>
	public abstract void Calculate();

	/// <summary>
	/// Fills the list with the nodes one step from this one, each with this node as Parent.
	/// </summary>
	public abstract void GetSuccessors(List<AStarNode> successors);

	public abstract void PrintNodeInfo();

	/// <summary>
	/// Descending by TotalCost, so after a sort the cheapest node is last, where AStar takes it.
	/// </summary>
	public virtual int CompareTo(object obj)
	{
		return ((AStarNode)obj).TotalCost.CompareTo(TotalCost);
	}
}

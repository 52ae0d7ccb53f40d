/*
 * Loads a world graph of named nodes from XML and lets A* search run over it. Nodes link to other
 * nodes through named paths, and each path is gated by metastates whose state-variable checks
 * decide if it is open. Search nodes are rebuilt from map nodes by name, and the goal estimate is
 * the straight-line distance between coordinates. Load must fill s_instance before GetNode or
 * successor expansion can find anything.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
[XmlRoot("world")]
public class WorldMap
{
	public static WorldMap s_instance = null;
	/// <summary>
	/// Reads the "map" text resource and deserializes it into s_instance, replacing any earlier
	/// map.
	/// </summary>
	static public void Load (string path)
	{		
		TextAsset textAsset = Resources.Load("map") as TextAsset;
		XmlSerializer serializer = new XmlSerializer (typeof(WorldMap));
	    	StringReader textReader = new StringReader(textAsset.text);
 		s_instance = serializer.Deserialize(textReader) as WorldMap;
	}
	/// <summary>
	/// This is a linear scan that returns the first node whose name matches exactly, case included,
	/// or null if there is no map or no match.
	/// </summary>
	public static WorldNode GetNode(string Name)
	{
		if(s_instance == null)
		{
			return null;
		}
		foreach(WorldNode nd in s_instance.m_nodes)
		{
			if(nd.name == Name)
			{
				return nd;
			}
		}	
		return null;
	}
	public static WorldMap Map
	{
		get
		{
			return s_instance;
		}
	}
	[XmlArray("map")][XmlArrayItem("node")]
	public  List <WorldNode> m_nodes;
}
[XmlType("node")]
public class WorldNode : AStarNode
{
	public WorldNode(){;}
	public WorldNode( AStarNode AParent, AStarNode AGoalNode, double ACost, int AX, int AY ) : base( AParent, AGoalNode, ACost )
	{ 
		x=AX;
		y=AY;
	}
	[XmlAttribute("name")]
	public string name;
	[XmlAttribute("x")]
	public int x;
	[XmlAttribute("y")]
	public int y;
	[XmlArray("paths")][XmlArrayItem("path")]
	public List <WorldPath> m_paths;

	/// <summary>
	/// Each open path yields a new search node one step costlier, copying the target's name,
	/// position and paths. A successor equal to the current node's parent is dropped, so the search
	/// does not step straight back.
	/// </summary>
	void AddSuccessor( List<AStarNode> ASuccessors )
	{
		for(int i=0;i<m_paths.Count;i++)
		{
			if(m_paths[i].PathIsOpen)
			{
				WorldNode nd = WorldMap.GetNode(m_paths[i].name);				
				WorldNode newstate = new WorldNode( this, GoalNode, Cost + 1, nd.x,nd.y );
				newstate.name = nd.name;
				newstate.m_paths = nd.m_paths;
				if( !newstate.IsSameState( Parent ) )  
					ASuccessors.Add( newstate );
			}
		}	
	}
				
	public override bool IsSameState( AStarNode ANode )
	{
		if( ANode == null ) 
			return false;	
		// Names are compared without regard to case.
		return string.Compare(((WorldNode)ANode).name,name,true)==0;
	}

	public override void Calculate()
	{
		if( GoalNode != null )
		{
			double dx = x - ((WorldNode)GoalNode).x;
			double dy = y - ((WorldNode)GoalNode).y;
			// For example, a node at (3,4) with the goal at (0,0) gets an estimate of 5.
			GoalEstimate = Mathf.Sqrt( (float)(dx * dx + dy * dy) );
		}
		else
		{
			GoalEstimate = 0;		
		}
	}

	public override void GetSuccessors( List<AStarNode> ASuccessors )
	{
		ASuccessors.Clear();
		AddSuccessor( ASuccessors);
	}

	public override void PrintNodeInfo()
	{
		string pathout = string.Empty;		
			
		foreach(WorldPath wp in m_paths)
		{
			pathout += "Path: " + wp.name + "\n";
			// Metastates are printed from the last index down, in the same order PathIsOpen checks
			// them.
			for(int i = wp.m_metastates.Count-1;i>=0;i--)
			{
				pathout += "  Metastate: " +  wp.m_metastates[i].index + " (" + wp.m_metastates[i].locked + ") Enabled: " + wp.m_metastates[i].Enabled + "\n";	
				for(int j = 0;j<wp.m_metastates[i].m_statevarsnames.Count;j++)
				{
					pathout += "    StateVar: " +  wp.m_metastates[i].m_statevarsnames[j] + " > " + wp.m_metastates[i].m_statevars[j].Check() + "\n";				
				}
			}	
		}
				
		string parentname = "null";
		if(Parent != null)
		{
			parentname = ((WorldNode) Parent).name;
		}
		Debug.Log("Name: " + name + " Parent: " + parentname + "\nX: " + x.ToString() + " Y: " + y.ToString() + "\nCost: " + Cost.ToString () + " Est: " + GoalEstimate.ToString () + " Total: " + TotalCost.ToString () + "\n" + pathout);
	}
	public override int CompareTo(System.Object obj)
	{
		// The comparison is reversed: a node with total 5 compared to one with total 3 gives
		// 3.CompareTo(5) = -1, so higher totals sort first.
		return ((WorldNode)obj).TotalCost.CompareTo(TotalCost);
	}
	public void EvaluateGoal()
	{
		// A node becomes its own goal only when ChallengeGraph has a challenge for its name;
		// otherwise GoalNode is left unchanged.
		if(ChallengeGraph.GetChallengeForLocation(name) != null)
		{
			GoalNode = this;
		}
	}
}
[XmlType("path")]
public class WorldPath
{
	[XmlAttribute("name")]
	public string name;
	[XmlArray("metastates")][XmlArrayItem("metastate")]
	public List<WorldStates> m_metastates;
	public bool PathIsOpen
	{
		get
		{
			// A path with no metastates is always open.
			if(m_metastates.Count == 0)
			{
				return true;			
			}
			// The last enabled metastate decides. For example, with [0 enabled unlocked, 1 enabled
			// locked] the path is closed, and with no metastate enabled it is closed as well.
			for(int i = m_metastates.Count-1;i>=0;i--)
			{
				if(m_metastates[i].Enabled)
				{
					return !m_metastates[i].locked;
				}				
			}
			return false;
		}
	}
}
[XmlType("metastate")]
public class WorldStates
{
	[XmlAttribute("index")]
	public int index;
	[XmlAttribute("locked")]
	public bool locked;
	[XmlArray("statevars")][XmlArrayItem("statevar")]
	public List<string> m_statevarsnames;
	public List<StateVariableChecker> m_statevars;
	public bool Enabled
	{
		get{
			// The checkers are rebuilt lazily whenever their count differs from the names list,
			// which includes the first access after loading. Each name is looked up in
			// StateManager and cast to StateBool.
			if(m_statevarsnames.Count != m_statevars.Count)
			{
				m_statevars.Clear();
				for(int i = 0;i< m_statevarsnames.Count;i++)
				{
					m_statevars.Add(new StateVariableChecker((StateBool)StateManager.FindVariable(m_statevarsnames[i])));
				}
			}
			// Every checker must pass, so an empty list counts as enabled.
			for(int i = 0;i< m_statevars.Count;i++)
			{
				if(!m_statevars[i].Check())
				{
					return false;
				}
			}
			return true;
		}
	}
}

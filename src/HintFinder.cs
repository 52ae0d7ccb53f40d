using UnityEngine;

/*
 * Goal: Help Players find hints to solve the current Challenge.
 */
public class HintFinder : MonoBehaviour 
{
    /// <summary>
    /// Statics shared by all instances; only the first Awake loads the world map.
    /// </summary>
    private static AStar m_astar = new AStar();
    private static WorldNode m_goalNode;
    private static WorldNode m_startNode;
    private static string m_currentZoomup = string.Empty;
    protected static ChallengeNode m_currentChallengeNode;
    protected static bool m_currentChallengeNodeCost = false;

    protected static HintFinder s_instance = null;

    protected void Awake()
    {
        if(s_instance == null)
        {
            s_instance = this; 
			WorldMap.Load("TextAssets/map.xml");
        }
    }

    //Gets the Hint/Challenge Information
    public static ChallengeNode CurrentChallenge
    {
        get { return m_currentChallengeNode; }
    }

    //Are we looking for a hint in a zoomup
    public static string CurrentZoomup
    {
        get { return m_currentZoomup; }
    }

    //Is the current hint location traversable
    public static bool CurrentCost
    {
        get { return m_currentChallengeNodeCost; }
    }

    public static void ClearZoomup()
    {
        SetZoomup(string.Empty);
        HintHandler.KillHint();
    }

    public static void SetZoomup(string ZoomupName)
    {
        m_currentZoomup = ZoomupName;
        HintHandler.KillHint();
    }

    /// <summary>
    /// Search order: challenge in the open zoomup, then a path step from a world-node zoomup, then
    /// the scene location (closing the zoomup), then a path toward "EndGame".
    /// </summary>
    public static void InitNextChallengeNode()
    {
        //Checks if we're in a zoomup currently
        if(Zoomup.Current != null && m_currentZoomup != string.Empty)
        {
            Debug.Log("Looking for Challenge in Zoomup: " + CurrentZoomup);
            m_currentChallengeNode = ChallengeGraph.GetChallengeForLocation(CurrentZoomup);

            //2.5: If we can't find something to do in this zoomup, go to the next based on the map.xml
            if(CurrentChallenge == null && Zoomup.Current.m_isWorldNode)
            {
                Debug.Log("2.5(World Node Zoomup)Looking For Path\nCurrent Location: " + m_currentZoomup);
		        ChallengeNode tempChallengeNode = new ChallengeNode("PathCN");
		        // Single-space keys mark a synthetic path hint that has no task text.
		        tempChallengeNode.HintKey = " ";
		        tempChallengeNode.TaskKey = " ";
		        m_startNode = WorldMap.GetNode(m_currentZoomup);
                tempChallengeNode.Location = m_currentZoomup;
		        m_goalNode = WorldMap.GetNode("EndGame");
		        m_startNode.GoalNode = m_goalNode;
                m_astar.FindPath(m_startNode, m_goalNode);
                // Solution[0] is the start node, so at least two nodes are needed to name the next
                // location, e.g. A to B to EndGame gives "hint-B".
                if(m_astar.Solution.Count>=2)
                {
                    tempChallengeNode.ObjectName = "hint-"+((WorldNode)m_astar.Solution[1]).name;
                    m_currentChallengeNode = tempChallengeNode;
					m_currentChallengeNodeCost = true;
                }
                else
                {
                    Debug.Log("Couldn't Find Next Location in Zoomup World Node");
                }
            }

            //3: If we can't find anything in this zoomup, try the location this zoomup is in.
            if(CurrentChallenge == null)
            {
                // Closes the zoomup so the hint can point at the scene that contains it.
                Zoomup.Current.Close();
                Debug.Log("2(Closed Zoom)Looking For Path\nCurrent Location: "+StateManager.CurrentLocationVar().Value);
                m_currentChallengeNode = ChallengeGraph.GetChallengeForLocation(StateManager.CurrentLocationVar().Value);
            }
        }
        else
        {
            //4: Not in a zoomup, so look for a challenge in the current location.
            Debug.Log("4(HINT IN SCENE)Looking For Path\nCurrent Location: " + StateManager.CurrentLocationVar().Value);
            m_currentChallengeNode = ChallengeGraph.GetChallengeForLocation(StateManager.CurrentLocationVar().Value);
        }

        //5: If still nothing, just try to find the first node on the way
		if (CurrentChallenge == null)
		{
			ChallengeNode tempChallengeNode = new ChallengeNode("PathCN");
			tempChallengeNode.HintKey = " ";
			tempChallengeNode.TaskKey = " ";
			Debug.Log("6Looking For Path\nCurrent Location: "+StateManager.CurrentLocationVar().Value);
			m_startNode = WorldMap.GetNode(StateManager.CurrentLocationVar().Value);
			tempChallengeNode.Location = StateManager.CurrentLocationVar().Value;
			m_goalNode = WorldMap.GetNode("EndGame");
			m_startNode.GoalNode = m_goalNode;
            m_astar.FindPath(m_startNode, m_goalNode);
            if(m_astar.Solution.Count >= 2)
            {
                tempChallengeNode.ObjectName = "hint-" + ((WorldNode)m_astar.Solution[1]).name;
            }
            else
            {
                Debug.Log("Couldn't Find Next Location");
            }
			// Used even when no path exists, then with an empty ObjectName, so CurrentChallenge is
			// never null below.
			m_currentChallengeNode = tempChallengeNode;
			m_currentChallengeNodeCost = true;
		}
        else if (m_currentChallengeNode.Name != "PathCN")
        {
            m_currentChallengeNodeCost = false;
		}


        Debug.Log("Next Hint: " + CurrentChallenge.Name + " Loc: " + CurrentChallenge.Location + " Obj: " + CurrentChallenge.ObjectName);
    }
}

using UnityEngine;

/// <summary>
/// One location of the world: the Node in a location's scene. The node of the scene loaded last is
/// CurrentNode; its NodeName is that scene's name, and waking records it as the profile's saved
/// location, so Continue resumes there. BackHotspot is the hotspot that leads back out of it.
/// </summary>
[AddComponentMenu("Scene/Node")]
public class Node : MonoBehaviour
{
	[SerializeField]
	protected GameObject m_backHotspot;

	protected string m_nodeName;

	private static Node s_currentNode;

	public static Node CurrentNode
	{
		get { return s_currentNode; }
	}

	public GameObject BackHotspot
	{
		get { return m_backHotspot; }
	}

	public string NodeName
	{
		get { return m_nodeName; }
	}

	/// <summary>
	/// Goes to the location whose scene is named name, through black.
	/// </summary>
	public static void LoadNode(string name)
	{
		SceneLoader.LoadSceneThroughBlack(name);
	}

	protected void Awake()
	{
		m_nodeName = Application.loadedLevelName;
		s_currentNode = this;
		StateManager.CurrentLocationVar().Value = m_nodeName;
	}
}

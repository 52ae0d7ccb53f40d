/*
 * Module whose active modes come from the inspector-set array instead of a fixed list. This lets
 * SystemGUI match it against whatever modes the scene configures.
 */
using UnityEngine;
using Veltalia;

public class NewsletterButton : SystemGUIModule
{
	//------------------------------------------------------------
	// Editor
	
	[SerializeField]
	protected string[]			m_activeModes;
	
	[SerializeField]
	protected ScriptableRect	m_area;
	
	protected bool m_waitingForNewsletter;
	
	//------------------------------------------------------------
	// SystemGUIModule
	public override string[] ActiveModes 
	{ 
		get 
		{ 
			return m_activeModes;
		} 
	}

	//------------------------------------------------------------
	// SystemGUIModule
	public override void DrawGUI()
	{
	}
}

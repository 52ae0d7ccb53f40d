/*
 * Takes its active states from the inspector-set m_activeModes array, which it returns as is
 * rather than as a copy.
 */
using UnityEngine;

public class RatingTeaserButton : SystemGUIModule {

	#region Inspector

	[SerializeField]
	protected string[] m_activeModes;

	[SerializeField]
	protected ScriptableRect m_area;

	#endregion

	#region Properties

	public override string[] ActiveModes { get { return m_activeModes; } }

	#endregion

	public override void DrawGUI ()
	{

	}
}

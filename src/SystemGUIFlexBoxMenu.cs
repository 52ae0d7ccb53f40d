/*
 * Calls every registered button draw function in list order inside a flexible centred box of
 * m_area's width.
 */
using UnityEngine;

public class SystemGUIFlexBoxMenu : SystemGUIMenu
{
	public override void DrawGUI()
	{
		SystemGUI.StartFlexibleCenteredBox ( m_area.width );
		foreach ( MenuButtonInfo drawable in m_buttons)
		{
			drawable.drawFunction();
		}
		SystemGUI.EndFlexibleCenteredBox();
	}

}

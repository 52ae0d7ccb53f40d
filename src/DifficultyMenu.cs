/*
 * Module for the "difficulty" mode. Because a module matches this mode, SystemGUI does not show
 * its "no GUI defined" fallback for it.
 */
using UnityEngine;
using Veltalia;

public class DifficultyMenu : SystemGUIModule
{
	//------------------------------------------------------------
	// SystemGUIModule
	
	public override string[] ActiveModes { get { return new string[]{"difficulty"}; } }

	//------------------------------------------------------------
	// SystemGUIModule
	
	public override void DrawGUI()
	{

	}
}

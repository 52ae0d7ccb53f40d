/*
 * Warning box for the "NoWindowedMode" state. SystemGUI pushes this state after forcing full
 * screen when the window is too small, and ok pops back to the state beneath.
 */
using UnityEngine;
using Veltalia;

public class NoWindowedMode : SystemGUIModule
{
	//------------------------------------------------------------
	// Constants

	[Localizable]
	public const string kNoWindowedModeKey  = "Your current resolution does not meet the minimum requirements for windowed mode.";
	
	[Localizable]
	public const string kOkKey  = "ok";
	
	//------------------------------------------------------------
	// Editor

	[SerializeField]
	protected float m_width;

	//------------------------------------------------------------
	// SystemGUIModule
	
	public override string[] ActiveModes { get { return new string[]{"NoWindowedMode"}; } }

	//------------------------------------------------------------
	// SystemGUIModule
	
	public override void DrawGUI()
	{
		GUIBlackout();
		
		GUISkin skin = SystemGUI.GetGUISkin();
		
		GUILayout.BeginArea( SystemGUI.CenteredRectFromSize(new Vector2(skin.GetStyle("InGame_Background").fixedWidth, skin.GetStyle("InGame_Background").fixedHeight )), skin.GetStyle("InGame_Background") );
		GUILayout.BeginVertical(skin.GetStyle("InGame_Background"));
		// The label is fixed at 190 pixels wide between two flexible spaces, which centres the
		// long message inside the background.
		GUILayout.Space(40);
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label( LocalText.Get( kNoWindowedModeKey ), GUILayout.Width(190) );
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		GUILayout.EndVertical();
		GUILayout.EndArea ();
		
		// The button sits outside the layout area at absolute coordinates, in the same rectangle
		// the in-game menu uses for resume.
		if(GUI.Button(new Rect(410,445,200,50),LocalText.Get(kOkKey), skin.GetStyle("InGame_Text_32")))
		{
			SystemGUI.PlayClick();
			SystemGUI.PopState();
		}
	}
}

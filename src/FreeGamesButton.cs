/*
 * During Awake, adds a localized "Free Games" button to an inspector-chosen menu at the given draw
 * order. Button uses GUILayout, so the menu must call it while drawing; a click opens the
 * library's more-games screen.
 */
using UnityEngine;
using Veltalia;

public class FreeGamesButton : MonoBehaviour
{
	//------------------------------------------------------------
	// Constants

	[Localizable]
	public const string kMoreGamesKey		= "Free Games";

	//------------------------------------------------------------
	// Editor

	[SerializeField]
	protected SystemGUIMenuSignup m_menu;

	//------------------------------------------------------------
	protected void Button()
	{
		if( GUILayout.Button( LocalText.Get( kMoreGamesKey ) ) )
		{
			BFGLib.ShowMoreGames();
		}
	}
	protected void Awake()
	{
		m_menu.menu.AddButton( new SystemGUIMenu.MenuButtonDrawFunction(Button), m_menu.drawOrder );
	}
}

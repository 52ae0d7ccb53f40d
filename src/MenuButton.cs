/*
 * Opens the in-game menu when pressed and activates a blocker object; while the menu is marked
 * open, Update polls the SystemGUI state stack each frame and drops the blocker once "ingame" is
 * no longer on it.
 */
using UnityEngine;

[AddComponentMenu("GUI/Menu Button")]
public class MenuButton : MonoBehaviour
{
    public GameObject Blocker;
	
	private bool IngameActive = false;
	
	void Start ()
	{
		Blocker.active = false;
	}
	
	public void OnButtonPressed()
	{
		SystemGUI.StartInGameMenu();
		IngameActive = true;
		Blocker.active = true;
	}
	
	void Update ()
	{
		if (IngameActive)
		{
			bool InGame = false;
			foreach (string state in SystemGUI.ReturnStateStack())
			{
				if ( state == "ingame")
				{
					InGame = true;
					break;
				}
			}
			if (IngameActive != InGame)
			{
				IngameActive = false;
				Blocker.active = false;
			}
		}
	}
}

using UnityEngine;

/// <summary>
/// Inspector record of a menu button component: the SystemGUIMenu it adds itself to and its place
/// among that menu's buttons.
/// </summary>
[System.Serializable]
public class SystemGUIMenuSignup
{
	public SystemGUIMenu menu;
	public int drawOrder;
}

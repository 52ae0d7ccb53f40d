/*
 * Adds a support button to a SystemGUI menu in Awake; a click calls BFGLib.ShowSupport unless
 * Application.internetReachability is NotReachable, in which case it only writes a debug log.
 */
using UnityEngine;

public class SupportButton : MonoBehaviour {

	[Localizable] public const string kSupportKey = "Support";
	[Localizable] public const string kInternetRequiredForBrowserErrorHeader = "Unable to open page";
	[Localizable] public const string kInternetRequiredForBrowserErrorBody = "You have to enable an internet connection in order to open this webpage.";
	[Localizable] public const string kOkKey = "Ok";

	[SerializeField] protected SystemGUIMenuSignup m_menu;	

	protected void Button()
	{
		if (GUILayout.Button(LocalText.Get(kSupportKey)))
		{
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				Debug.Log ( "No internet connection found, did not open webpage" );
			}
			else
			{
				BFGLib.ShowSupport();
			}
		}
	}
	protected void Awake()
	{
		m_menu.menu.AddButton(new SystemGUIMenu.MenuButtonDrawFunction(Button), m_menu.drawOrder);
	}
}

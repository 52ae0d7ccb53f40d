// Stand-in for the publisher's SDK (BFGLib, outside the project): calls are logged, nothing is shown or sent.
using UnityEngine;

/// <summary>Publisher SDK calls; each is logged.</summary>
public static class BFGLib
{
	static void L(string call) { Debug.Log("BFGLib." + call); }
	public static void ShowMoreGames() { L("ShowMoreGames()"); }
	public static void ShowPrivacyPolicy() { L("ShowPrivacyPolicy()"); }
	public static void ShowSupport() { L("ShowSupport()"); }
	public static void FlurryEvent(string eventName) { L("FlurryEvent(\"" + eventName + "\")"); }
	public static void LogRateMainMenuCanceled() { L("LogRateMainMenuCanceled()"); }
	public static void LogOptionsShown() { L("LogOptionsShown()"); }
	public static void LogMainMenuShown() { L("LogMainMenuShown()"); }
}

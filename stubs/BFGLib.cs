// Stand-in for the publisher's SDK (BFGLib, outside the project): calls are logged, nothing is shown or sent.
using UnityEngine;

/// <summary>Publisher SDK calls; each is logged.</summary>
public static class BFGLib
{
	static void Log(string call) { Debug.Log("BFGLib." + call); }
	public static void ShowMoreGames() { Log("ShowMoreGames()"); }
	public static void ShowPrivacyPolicy() { Log("ShowPrivacyPolicy()"); }
	public static void ShowSupport() { Log("ShowSupport()"); }
	public static void FlurryEvent(string eventName) { Log("FlurryEvent(\"" + eventName + "\")"); }
	public static void LogRateMainMenuCanceled() { Log("LogRateMainMenuCanceled()"); }
	public static void LogOptionsShown() { Log("LogOptionsShown()"); }
	public static void LogMainMenuShown() { Log("LogMainMenuShown()"); }
}

/*
 * Turns analytics on only when a marker file exists in streaming assets; a second marker file
 * selects the internal tracking id. Initialization waits for a uuid and then starts a session
 * tagged with the difficulty. Destroying the component reports the exit scene and ends the
 * session.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class VeltaliaAnalytics : MonoBehaviour 
{
	/// <summary>
	/// Holds the last loaded scene other than "title", so the exit report names the last gameplay
	/// scene.
	/// </summary>
	string previousScene = "";
	
	protected void Start()
	{
		// The path is joined with the platform separator, and then any backslashes are turned into
		// forward slashes.
		string path = (Paths.StreamingAssetsPath + Path.DirectorySeparatorChar + enabler).Replace("\\", "/");
		
		if (System.IO.File.Exists(path))
		{
			previousScene = Application.loadedLevelName;
			StartCoroutine(_InitAnalytics());
		}
	}
	
	private const string enabler = "gogiia.inc";
	private const string internalenabler = "gogiiainternal.inc";
	
	IEnumerator _InitAnalytics()
	{
		// Wait for uuid
		while(GameSettings.uuid == string.Empty)
		{
			yield return null;
		}
		
		Debug.Log("### Init Analytics ###\nProduct: " + VersionInfo.ProductName + "\nVersion: " + VersionInfo.Revision + "\nUUID: " + GameSettings.uuid);

		if (System.IO.File.Exists((Paths.StreamingAssetsPath + Path.DirectorySeparatorChar + internalenabler).Replace("\\", "/")))
		{
			Veltalia.HogAnalytics.init(VersionInfo.ProductName, VersionInfo.Revision, GameSettings.uuid, "YOUR_INTERNAL_TRACKING_ID", true);
		}
		else
		{
			Veltalia.HogAnalytics.init(VersionInfo.ProductName, VersionInfo.Revision, GameSettings.uuid, "YOUR_TRACKING_ID", true);
		}

		Debug.Log("### Start Session (" + DifficultyManager.GetDifficultyString() + ") ###");
		Veltalia.HogAnalytics.startSession(DifficultyManager.GetDifficultyString());
	}
	
	void OnDestroy()
	{
		Debug.Log("### Exit Game (" + previousScene + ") ###"); 
		Veltalia.HogAnalytics.exitGame(previousScene);

		Debug.Log("### End Session ###");
		Veltalia.HogAnalytics.endSession();
	}
	
	void OnLevelWasLoaded(int level)
	{
		if (Application.loadedLevelName != "title")
		{
			previousScene = Application.loadedLevelName;
		}
		
		// The paywall is reported every time the "Pay Wall" scene loads.
		if (Application.loadedLevelName == "Pay Wall") 
		{
			Debug.Log("### Hit Pay Wall ###"); 
			Veltalia.HogAnalytics.hitPaywall();
		}
	}
}

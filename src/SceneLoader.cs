using UnityEngine;
using System.Collections;

/// <summary>
/// Scene changes behind a full-screen fade: the screen fades to black (or white) over kFadeTime,
/// the level loads, and the new scene fades in from that colour. When the loaded scene is the title
/// (it holds the TitleActionQueue), the title's action queue and the main menu are started.
/// </summary>
public static class SceneLoader
{
	public const float kFadeTime = 0.5f;

	public static void LoadSceneThroughBlack(string scene)
	{
		Load(scene, Color.black);
	}

	public static void LoadSceneThroughWhite(string scene)
	{
		Load(scene, Color.white);
	}

	private static void Load(string scene, Color colour)
	{
		// The fader outlives the load, so it runs the whole sequence.
		FullscreenFader fader = FullscreenFader.Instance;
		fader.StartCoroutine(_Load(fader, scene, colour));
	}

	private static IEnumerator _Load(FullscreenFader fader, string scene, Color colour)
	{
		yield return fader.StartCoroutine(fader.FadeTo(colour, 1, kFadeTime));
		Application.LoadLevel(scene);
		// The level is swapped at the end of this frame.
		yield return null;
		// The title scene starts its action queue and the main menu once it has loaded.
		if (Object.FindObjectOfType<TitleActionQueue>())
		{
			TitleActionQueue.Go();
			SystemGUI.StartMainMenu();
		}
		yield return fader.StartCoroutine(fader.FadeTo(colour, 0, kFadeTime));
	}
}

/*
 * Draws the localized "return to main menu" label, with an invisible button over the same
 * rectangle; a click resets the GUI state stack and loads the title scene through black.
 */
using UnityEngine;

public class CreditsReturn : MonoBehaviour {

	[Localizable]	// input key for dynamic localization
	public const string kReturnKey = "return to main menu";

	private void OnGUI() {

		GUISkin skin = SystemGUI.GetGUISkin();

        GUI.Label( 	new Rect(800f, 0f, 224f, 100f),
					LocalText.Get(kReturnKey),
					skin.GetStyle("InGame_Text_14") );

        if (GUI.Button(new Rect(800f, 0f, 224f, 100f), string.Empty, skin.GetStyle("InGame_Text_14")))
        {
            SystemGUI.SetStateStack();
            SceneLoader.LoadSceneThroughBlack("title");
        }
    }
}

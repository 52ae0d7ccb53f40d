using UnityEngine;

#region *** FadingButton3D class ***
/// <summary>
/// 3D button that can be faded.  Sends *OnButtonPressed* message to object when pressed.
/// </summary>
[AddComponentMenu("GUI/Fading Button 3D")]
public class FadingButton3D : FadingGUIItem
{
	#region *** MonoBehaviour event functions ***

	/// <summary>
	/// This method is called when the button is pressed.
	/// </summary>
	private void OnInputUp()
	{
		// Presses are ignored while the GUI is not interactive; the handler is found by
		// SendMessage on this object.
		if (GameGUIManager.Interactive){
			SendMessage("OnButtonPressed");
		}
	}
	#endregion
}
#endregion

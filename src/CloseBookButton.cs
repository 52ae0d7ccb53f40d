using UnityEngine;

#region *** CloseBookButton class ***
/// <summary>
/// Closes the book when clicked.
/// </summary>
[AddComponentMenu("GUI/Close Book Button")]
public class CloseBookButton : MonoBehaviour
{
	#region *** MonoBehaviour event functions ***

	/// <summary>
	/// This method is called when the button is pressed.
	/// </summary>
	protected void OnInputUp()
	{
		// Closing is done by writing the static Book.Open flag, so any instance of this button
		// closes the same book.
		Book.Open = false;
	}
	#endregion
}
#endregion

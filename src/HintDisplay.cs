/*
 * Shows the static CurrentChallenge's Hint through PopupMessageDisplay in a new PopupMessage. If
 * no challenge is set, it logs an error and shows nothing. Awake stores the latest instance.
 */
using UnityEngine;

[AddComponentMenu("GUI/Hint Display")]
public class HintDisplay : MonoBehaviour
{
	public static HintDisplay m_instance;

	public static ChallengeNode CurrentChallenge
	{
		get;
		set;
	}

	public static void Show()
	{
		if( CurrentChallenge == null )
		{
			Debug.LogError( "Can't show null hint!" );
			return;
		}
        Debug.LogWarning("This is leaking your memory");
		PopupMessage msg = (PopupMessage)ScriptableObject.CreateInstance( typeof( PopupMessage ) );
		msg.key = CurrentChallenge.Hint;
		PopupMessageDisplay.ShowMessage( msg, null );
	}

	#region *** MonoBehaviour event functions ***

	/// <summary>
	/// This method is called when the object is first initialized.
	/// </summary>
	protected void Awake()
	{
		m_instance = this;
	}
	#endregion
}

/*
 * Draws the confirmation box for the "confirmNewGame" mode. Confirming replaces the current
 * profile with a fresh one under the same name, then runs the static StartGame delegate; a caller
 * sets that delegate before pushing this mode. Cancelling or pressing Escape pops back to the
 * state underneath.
 */
using UnityEngine;
using Veltalia;

public class ConfirmNewGameWindow : SystemGUIModule
{
	//================================================================
	public delegate void StartGameAction();
	/// <summary>
	/// PlayButton assigns this just before it pushes "confirmNewGame". It runs only when the
	/// recreated profile is not corrupted.
	/// </summary>
	public static StartGameAction StartGame { get; set; }
	
	//================================================================
	[Localizable]
	public const string kDeleteQueryKey		= "Are you sure you want to start a new game?\nThe current story progress will be lost.";

	[Localizable]
	public const string kDeleteConfirmKey 	= "Yes";

	[Localizable]
	public const string kDeleteCancelKey	= "No";

	[SerializeField]
	protected float m_width;
	
	//---------------------------------------------------------------
	public override string[] ActiveModes { get { return new string[]{"confirmNewGame"}; } }

	//---------------------------------------------------------------
	public override void DrawGUI()
	{
		SystemGUI.StartFlexibleCenteredBox(m_width);
		
		GUILayout.Label( LocalText.Get( kDeleteQueryKey ) );
		if( GUILayout.Button( LocalText.Get( kDeleteConfirmKey ) ) )
		{
			if(ProfileManager.CurrentProfile != null)
			{
				// The name is read before Delete so the replacement keeps it. With no current
				// profile, an empty name is used instead.
				string profName = ProfileManager.CurrentProfile.Name;
				ProfileManager.CurrentProfile.Delete();
				ProfileManager.CurrentProfile = ProfileManager.CreateProfile(profName);
			}
			else
			{
				ProfileManager.CurrentProfile = ProfileManager.CreateProfile("");
			}
			
			// A corrupted new profile is sent to the validity check instead of starting play.
			if(ProfileManager.CurrentProfile.Corrupted)
			{
				ProfileManager.EnsureProfilesValid();
			}
			else
			{
				StartGame();
			}
		}

		if( GUILayout.Button( LocalText.Get( kDeleteCancelKey ) ) )
		{
			SystemGUI.PopState();
		}

		SystemGUI.EndFlexibleCenteredBox();
	}//------------------------------------------------------------
	public override void HandleEscape()
	{
		SystemGUI.PopState();
	}//------------------------------------------------------------
}

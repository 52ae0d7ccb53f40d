using UnityEngine;

public class HideDuringSubtitles : GameGUIItem
{
	#region *** MonoBehaviour event functions ***

	/// <summary>
	/// This method is called once per frame.
	/// </summary>
	protected override void Update()
	{
		base.Update();

		// Runs after the base update so that hiding wins over whatever the base enabled this
		// frame.
		if( Subtitles.IsPlaying ) {
			renderer.enabled = false;
		}
	}
	#endregion
}

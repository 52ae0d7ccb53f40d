using UnityEngine;

/// <summary>
/// A clickable face. It sings its voice and reports itself to the controller.
/// </summary>
public class FaceUp : MonoBehaviour {
	
	//Reference to controller script
	public FaceController Controller;
	public AudioClip FaceVoice;

	//For input
	void OnInputUp()
	{
		AudioManager.PlaySFX(FaceVoice);

		// The voice plays on every click, whether or not the controller accepts the input.
		Controller.UpdateMinigame(gameObject);
	}
	
	//For messaging
	public void Yell()
	{
		AudioManager.PlaySFX(FaceVoice);
	}
}

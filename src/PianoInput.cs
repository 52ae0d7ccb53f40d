/*
 * Handles one piano key. Start caches the up sprite's UV from the first child and the down
 * sprite's UV from that child's first child, then hides the down sprite; a release plays KeySound,
 * reports KeyID to the controller and shows the key down for half a second.
 */
using UnityEngine;
using System.Collections;

public class PianoInput : MonoBehaviour {

	public PianoController Controller;
    public int KeyID;

    private Sprite UpSprite;
    private SpriteUV UpUV;

    private Sprite DownSprite;
    private SpriteUV DownUV;

    public AudioClip KeySound;

	// Use this for initialization
	void Start () {
        UpSprite = transform.GetChild(0).GetComponent<Sprite>();
        UpUV = UpSprite.GetSpriteUV();

        DownSprite = transform.GetChild(0).GetChild(0).GetComponent<Sprite>();
        DownUV = DownSprite.GetSpriteUV();

        DownSprite.SetSpriteUV(null);

	}

    void OnInputUp()
    {
        // Presses count only while the game is unfinished and ItemUsed is set; Skip passes through
        // the same checks.
        if (!Controller.Complete.Value)
        {
            if (Controller.ItemUsed.Value)
            {
                if (KeySound != null)
		        {
			        AudioManager.PlaySFX( KeySound );
		        }

                Controller.PressKey(KeyID);

                StartCoroutine("Press");
                
            }
        }
    }

    public void Skip()
    {
        OnInputUp();
    }
    IEnumerator Press()
    {
        DownSprite.FadeToSpriteUV(DownUV, 0.2f);
        UpSprite.FadeToSpriteUV(null, 0.2f);
        yield return new WaitForSeconds(0.5f);
        DownSprite.FadeToSpriteUV(null, 0.2f);
        UpSprite.FadeToSpriteUV(UpUV, 0.2f);
    }
}

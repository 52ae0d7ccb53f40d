/*
 * A dialogue presenter singleton. Show enables the collider, can turn on the blur and its camera
 * and fade them in, and can slide in the bars. Hide reverses this, and _HideEnd waits out the blur
 * fade before switching the blur off. AddCharacters puts a named prefab under CharacterTwo.
 * DisplayLine sets localized text and marks Displaying, and with a clip time it runs Speak, which
 * broadcasts EndLine to CharacterTwo. A click or StopDisplay clears Displaying, and Speaking also
 * reports Subtitles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterDialog : MonoBehaviour
{
    public GameObject UpperBar, LowerBar, Blur;
    public Camera BlurCam;
    public GameObject CharacterOne, CharacterTwo;
    /// <summary>
    /// Prefabs here are matched to speakers by GameObject name.
    /// </summary>
    public List<GameObject> CharacterList;

    public SpriteText TextSprite;
    public Material TextColour;
    public GameObject ClickText;

    private string Character1Name = string.Empty, Character2Name = string.Empty;
    private bool Displaying = false, EndCoroutine = false;

    ////////
    private static CharacterDialog s_instance = null;

    ////////
    private void OnInputUp() { Displaying = false; Subtitles.UnlockClick(); }

    /// <summary>
    /// Index 1 adds a copy under CharacterOne without removing the children already there. Index 2
    /// first destroys CharacterTwo's first child. Every list entry whose name matches is
    /// instantiated, and any other index does nothing.
    /// </summary>
    public void UpdateSprites(int Index)
    {
        if (Index == 1)
        {
            for (int i = 0; i < CharacterList.Count; i++)
            {
                if (CharacterList[i].name == Character1Name)
                {
                    GameObject TempChara = Instantiate(CharacterList[i], CharacterOne.transform.position, CharacterOne.transform.rotation) as GameObject;
                    TempChara.transform.parent = CharacterOne.transform;
                }
            }
        }

        if (Index == 2)
        {
            if (CharacterTwo.transform.childCount > 0)
            {
                Destroy(CharacterTwo.transform.GetChild(0).gameObject);
            }

            for (int i = 0; i < CharacterList.Count; i++)
            {
                if (CharacterList[i].name == Character2Name)
                {
                    GameObject TempChara = Instantiate(CharacterList[i], CharacterTwo.transform.position, CharacterTwo.transform.rotation) as GameObject;
                    TempChara.transform.position = CharacterTwo.transform.position;
                    TempChara.transform.parent = CharacterTwo.transform;
                }
            }
        }
    }

    ////////
    public static bool Speaking() { return ((s_instance.Displaying) || (Subtitles.isDisplaying())); }
    public static void FadeInText() { s_instance.StartCoroutine(FadeIn()); }
    /// <summary>
    /// Waits 0.05 seconds, then raises alpha linearly over 0.2 seconds, so alpha is 0.5 at 0.1
    /// seconds into the fade.
    /// </summary>
    private static IEnumerator FadeIn()
    {
        yield return new WaitForSeconds(0.05f);
        float time = 0;

        while (time < 0.2f)
        {
            time += Time.deltaTime;
            s_instance.TextSprite.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, time / 0.2f);
            yield return 1;
        }
    }

    public static void FadeOutText() { s_instance.StartCoroutine(FadeOut()); }
    /// <summary>
    /// Lowers alpha over 0.2 seconds. The loop exits with time at least 0.2, so the last wait is at
    /// most 0.05 seconds.
    /// </summary>
    private static IEnumerator FadeOut()
    {
        float time = 0;

        while (time < 0.2f)
        {
            time += Time.deltaTime;
            s_instance.TextSprite.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f - (time / 0.2f));
            yield return 1;
        }
        yield return new WaitForSeconds(0.25f - time);
    }

    /// <summary>
    /// The blur camera copies the main camera's culling mask so it renders the same layers.
    /// </summary>
    public static void Show(bool ShowBars = true, bool ShowBlur = true)
    {
        s_instance.collider.enabled = true;

        if (ShowBlur)
        {
            s_instance.Blur.active = true;
            s_instance.BlurCam.gameObject.active = true;
            s_instance.BlurCam.cullingMask = Camera.main.cullingMask;
            s_instance.Blur.animation.Play("FadeIn");
        }

        if (ShowBars)
        {
            s_instance.UpperBar.animation.Play("TopBarIn");
            s_instance.LowerBar.animation.Play("BottomBarIn");
        }
    }

    /// <summary>
    /// The collider is disabled only together with the bars. ClickText and CharacterTwo's speaker
    /// are removed in every case.
    /// </summary>
    public static void Hide(bool HideBars = true, bool HideBlur = true)
    {
        s_instance.ClickText.renderer.enabled = false;

        if (HideBlur)
        {
            s_instance.Blur.animation.Play("FadeOut");
            s_instance.StartCoroutine(s_instance._HideEnd());
        }

        if (HideBars)
        {
            s_instance.UpperBar.animation.Play("TopBarOut");
            s_instance.LowerBar.animation.Play("BottomBarOut");
            s_instance.collider.enabled = false;
        }

        if (s_instance.CharacterTwo.transform.childCount > 0)
        {
            Destroy(s_instance.CharacterTwo.transform.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// Checks the fade-out once per frame.
    /// </summary>
    public IEnumerator _HideEnd()
    {
        while (Blur.animation.IsPlaying("FadeOut"))
        {
            yield return null;
        }
        // A Show during the fade-out has played FadeIn; the blur it shows stays on.
        if (Blur.animation.IsPlaying("FadeIn"))
            yield break;

        Blur.active = false;
        BlurCam.gameObject.active = false;

        yield return null;
    }

    /// <summary>
    /// The given name goes to Character2Name, so the speaker replaces the one under CharacterTwo.
    /// </summary>
    public static void AddCharacters(string Chara1)
    {
        s_instance.ClickText.renderer.enabled = true;
        s_instance.Character2Name = Chara1;
        s_instance.UpdateSprites(2);
    }

    public static void DisplayLine(string Text, Color Colour, float ClipTime)
    {
        s_instance.EndCoroutine = false;
        s_instance.TextSprite.Text = LocalText.Get(Text);
        s_instance.Displaying = true;

        s_instance.BroadcastMessage("StartLine", SendMessageOptions.DontRequireReceiver);
        // The previous line's Speak is stopped, so its EndLine cannot end this line's talk.
        s_instance.StopCoroutine("Speak");
        // Starting the coroutine by name is what lets StopCoroutine("Speak") above stop it.
        s_instance.StartCoroutine("Speak", ClipTime);
    }

    public static void DisplayLine(string Text, Color Colour)
    {
        s_instance.TextSprite.Text = LocalText.Get(Text);
        s_instance.Displaying = true;
    }

    /// <summary>
    /// One second comes off the clip, so a 3.5-second clip ends the talk after about 2.5 seconds. A
    /// clip of 1 second or less broadcasts EndLine without waiting a frame.
    /// </summary>
    IEnumerator Speak(float ClipTime)
    {
        ClipTime--;
        float Starttime = 0f;
        EndCoroutine = false;

        while (ClipTime > Starttime)
        {
            if (EndCoroutine)
            {
                s_instance.CharacterTwo.BroadcastMessage("EndLine", SendMessageOptions.DontRequireReceiver);
                yield break;
            }

            Starttime += Time.deltaTime;
            yield return 0;
        }

        s_instance.CharacterTwo.BroadcastMessage("EndLine", SendMessageOptions.DontRequireReceiver);
    }

    private void Awake()
    {
        if (s_instance != null)
        {
            Debug.LogWarning("Multiple instances of Subtitles singleton.");
        }
        else
        {
            s_instance = this;
        }

        // The text starts fully transparent and the blur starts off, so FadeIn and Show control
        // when they appear.
        TextSprite.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        s_instance.Blur.active = false;
        s_instance.BlurCam.gameObject.active = false;
    }

    public static void StopDisplay() { s_instance.Displaying = false; }
}

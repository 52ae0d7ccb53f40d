/*
 * Singleton instruction text that starts hidden and ignores raycasts. ShowText sets the localized
 * text and marks it as updated. SetActive(true) reveals the text only if ShowText ran since the
 * last hide, and hiding clears that mark. ShowText must therefore come before each SetActive(true)
 * for the text to appear.
 */
using UnityEngine;

public class HintInstruction : MonoBehaviour
{
    private static HintInstruction s_instance = null;

    public PixelCorrectSpriteText TextSprite;

    private static bool ShowActive = false;//for determining the instruction text, whether it should be displayed or not
    private static bool TextUpdated = false;//whether text has been set since the instruction was last hidden

    void Awake()
    {
        gameObject.layer = Layers.IgnoreRaycast;
        renderer.enabled = false;
        TextSprite.renderer.enabled = false;

        if (s_instance != null)
        {
            Debug.LogWarning("Multiple instances of Subtitles singleton.");
        }
        else
        {
            s_instance = this;
        }
    }

    public static bool GetActive()
    {
        return ShowActive;
    }

    public static void ShowText(TaggedText MGTaggedText)
    {
        TextUpdated = true;
        // Text set while inactive is kept fully transparent until SetActive(true) restores full
        // alpha.
        if (ShowActive)
        {
            s_instance.TextSprite.renderer.material.color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            s_instance.TextSprite.renderer.material.color = new Color(1f, 1f, 1f, 0f);
        }
        s_instance.TextSprite.Text = LocalText.Get(MGTaggedText.text.InterpretEscapeStrings());
    }

    public static void SetActive(bool isActive)
    {
        ShowActive = isActive;
        if (ShowActive)
        {
            // Without a ShowText call since the last hide, ShowActive becomes true but nothing is
            // made visible.
            if (TextUpdated == true)
            {
                s_instance.TextSprite.renderer.material.color = new Color(1f, 1f, 1f, 1f);
                s_instance.gameObject.layer = Layers.Default;
                s_instance.renderer.enabled = true;
                s_instance.TextSprite.renderer.enabled = true;
            }
        }
        else
        {
            // Hiding clears TextUpdated, so the next show needs fresh text.
            s_instance.TextSprite.renderer.material.color = new Color(1f, 1f, 1f, 0f);
            TextUpdated = false;
            s_instance.gameObject.layer = Layers.IgnoreRaycast;
            s_instance.renderer.enabled = false;
            s_instance.TextSprite.renderer.enabled = false;
        }
    }

}

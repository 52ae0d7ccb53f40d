/*
 * Shows one popup message at a time through a single static instance. ShowMessage applies a style,
 * then a coroutine fades in the backdrop, fills in the text and image, starts the particles, and
 * after 0.33 s accepts a tap to dismiss. Dismissal comes from OnInputUp or Clear setting
 * m_dismissed, after which the coroutine hides everything and runs the callback. IsOpen reads the
 * object's layer, which the coroutine switches between IngameUI and Hidden; PopupMessage is the
 * data asset, a localisation key plus an optional image.
 */
using UnityEngine;
using System.Collections;

public class PopupMessage : ScriptableObject
{
    public string key;
    public Texture2D image;
}

/// <summary>
///  Displays popup messages.
/// </summary>
[AddComponentMenu( "" )]
public class PopupMessageDisplay : MonoBehaviour
{
    public OnGUITextImage text;
    public Sprite m_backdropSprite;
    public SpriteUV m_backdropSpriteUV;
    public TextMesh m_continueText;
    public ParticleEmitter[] m_emitters;

    public PopupMessageStyle m_defaultStyle;

    public static void ShowMessage(PopupMessage pm, PopupMessageStyle style)
    {
        ShowMessage(pm, style, null);
    }

    public static void ShowMessage(PopupMessage pm, PopupMessageStyle style, OnMessageCleared callback)
    {
        s_instance.SetStyle(style);
        s_instance._ShowMessage(pm, callback);
    }

    public static void Clear()
    {
        s_instance._Clear();
    }

    /// <summary>
    /// True from the start of the coroutine until its cleanup moves the object back to the Hidden
    /// layer, which may come later than Clear.
    /// </summary>
    public static bool IsOpen { get { return s_instance.gameObject.layer==Layers.IngameUI; } }

    public delegate void OnMessageCleared();

    protected static PopupMessageDisplay s_instance;

    /// <summary>
    /// Each coroutine takes a new ID, and only the one whose ID is still current runs the cleanup,
    /// so an older coroutine finishing after a newer one has started leaves the newer popup intact.
    /// </summary>
    protected int m_currentCoroutineId;
    protected int GetNewCoroutineID() { return ++m_currentCoroutineId; }
    protected int CurrentCoroutineID { get { return m_currentCoroutineId; } }

    protected bool m_showing;
    protected bool m_dismissable;
    protected bool m_dismissed;

    /// <summary>
    /// With no style supplied and no default set, returns and keeps the current settings.
    /// </summary>
    protected virtual void SetStyle(PopupMessageStyle style)
    {
        // use the default style if none was supplied
        if(style == null)
        {
            if(m_defaultStyle == null) return;
            style = m_defaultStyle;
        }

        // change styling variables
        if(style != null)
        {
            m_backdropSpriteUV      = style.m_backdropSpriteUV;
        }
        text.m_rect                 = style.m_textImageRect;
        m_continueText.transform.localPosition = style.m_continueSpriteOffset;
    }

    protected virtual void _ShowMessage(PopupMessage pm, OnMessageCleared callbackFunc)
    {
        // A second message is refused, but its callback still runs at once so a caller waiting on
        // it still gets its signal.
        if(m_showing)
        {
            Debug.LogWarning("Was already showing a popup message.");
            if(callbackFunc != null) callbackFunc();
            return;
        }

        StartCoroutine(MessageCoroutine(pm, callbackFunc));
    }

    protected virtual IEnumerator MessageCoroutine(PopupMessage pm, OnMessageCleared callbackFunc)
    {
        int coroutineID = GetNewCoroutineID();

        m_showing = true;
        Layer.SetLayerRecursive(gameObject, Layers.IngameUI);

        // Show the backdrop
        m_backdropSprite.FadeToSpriteUV(m_backdropSpriteUV, 0.25f);

        // Fill and show the main GUI.
        text.Visible = true;
        text.Text = LocalText.Get(pm.key);
        text.Image = pm.image;

        // Emit some particles
        for(int i = 0; i < m_emitters.Length; ++i)
            m_emitters[i].emit = true;

        yield return new WaitForSeconds(0.33f);

        // Show the "tap to continue" sprite.
        m_continueText.renderer.enabled = true;
        m_dismissable = true;
        // A Clear during the wait above has already dismissed the message; only a showing one
        // drops the taps made before the prompt.
        if (m_showing) m_dismissed = false;

        // Wait for a dismiss
        while(!m_dismissed) yield return 1;
        if (coroutineID == CurrentCoroutineID)
        {
            // Hide everything
            text.Visible = false;
            m_backdropSprite.FadeToSpriteUV(null, 0.25f);
            m_continueText.renderer.enabled = false;
            for (int i = 0; i < m_emitters.Length; ++i)
                m_emitters[i].emit = false;
            Layer.SetLayerRecursive(gameObject, Layers.Hidden);

            m_showing = false;

            // Signal to the callback that the message has been cleared.
            if (callbackFunc != null) callbackFunc();
        }
    }

    protected void _Clear()
    {
        // Ends the coroutine's wait; because m_showing drops at once, a ShowMessage made before
        // the old coroutine's cleanup is accepted and supersedes it through the coroutine ID.
        if(m_showing)
        {
            m_dismissed = true;
            m_showing = false;
        }
    }

    protected virtual void Awake()
    {
        // Only the first instance becomes s_instance; the static methods dereference it, so they
        // throw if no instance has awoken.
        if(s_instance==null) s_instance = this;
        else Debug.Log("Multiple instances of PopupMessageDisplay.");

        // Starts on the Hidden layer, so IsOpen stays false until a message is shown.
        Layer.SetLayerRecursive(gameObject, Layers.Hidden);

        for(int e=0; e<m_emitters.Length; ++e) m_emitters[e].emit = false;
        text.Visible = false;
        m_backdropSprite.SetSpriteUV(null);
        m_continueText.renderer.enabled = false;
    }

    /// <summary>
    /// Any input release counts, but only once the prompt has appeared after the 0.33-second delay.
    /// </summary>
    protected virtual void OnInputUp(Vector2 position)
    {
        if(m_dismissable) m_dismissed = true;
    }
}

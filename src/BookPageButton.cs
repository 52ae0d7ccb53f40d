/*
 * A book page arrow. Book sets Show to display or blank the sprite, and a press moves the book
 * back or forward depending on m_prevPage.
 */
using UnityEngine;

public class BookPageButton : MonoBehaviour
{
    public bool m_prevPage;
    public SpriteUV m_spriteUV;
    protected Sprite m_sprite;

    /// <summary>
    /// A hidden arrow has no sprite UV and sits on IgnoreRaycast, so raycast input does not hit it.
    /// </summary>
    public bool Show
    {
        set
        {
            if (value)
            {
                m_sprite.SetSpriteUV(m_spriteUV);
                gameObject.layer = Layers.Default;
            }
            else
            {
                m_sprite.SetSpriteUV(null);
                gameObject.layer = Layers.IgnoreRaycast;
            }
        }
    }

    public void Awake()
    {
        m_sprite = GetComponent<Sprite>();
    }

    public void OnInputDown(Vector2 position)
    {
        if (m_prevPage)
        {
            Book.PrevPage();
        }
        else
        {
            Book.NextPage();
        }
    }
}

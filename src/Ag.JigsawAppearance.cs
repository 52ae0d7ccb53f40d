/*
 * Shows its sprite only while the word at m_index in a space-separated state string is present and
 * is not "x", "p" or empty. For "a x b", index 1 is hidden and index 3 is out of range, so it is
 * hidden too. Awake keeps the original UV so it can be restored after the sprite is cleared.
 */
using UnityEngine;

public class JigsawAppearance : MonoBehaviour, IStateListener
{
    [SerializeField]
    private StateString m_stateString;
    [SerializeField]
    private int m_index;

    private Sprite m_sprite;
    private SpriteUV m_spriteUV;

    void Awake()
    {
        m_sprite = GetComponent<Sprite>();
        m_spriteUV = m_sprite.GetSpriteUV();
    }

    void Start()
    {
        StateManager.Subscribe(m_stateString, this);
        OnStateChange();
    }

    protected void OnDestroy()
    {
        StateManager.Unsubscribe(m_stateString, this);
    }

    public void OnStateChange()
    {
        string[] data = m_stateString.Value.Split(' ');

        if (m_index >= data.Length)
        {
            m_sprite.SetSpriteUV(null);
        }
        else
        {
            string suggestion = data[m_index];

            if (suggestion == "x" || suggestion == "p" || suggestion == string.Empty)
            {
                m_sprite.SetSpriteUV(null);
            }
            else
            {
                m_sprite.SetSpriteUV(m_spriteUV);
            }
        }
    }
}

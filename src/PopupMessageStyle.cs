/*
 * Asset holding the backdrop sprite, text area rect and continue-prompt offset that
 * PopupMessageDisplay.SetStyle copies into the display.
 */
using UnityEngine;

public class PopupMessageStyle : ScriptableObject
{
    public SpriteUV m_backdropSpriteUV;
    public Rect m_textImageRect;
    public Vector3 m_continueSpriteOffset;
}

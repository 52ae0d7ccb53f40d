/*
 * Extends OnGUIText with an optional image drawn in its own horizontally centred row, before or
 * after the text. It always lays out in m_rect under the adjusted matrix, so m_UITransform has no
 * effect here.
 */
using UnityEngine;
 
[AddComponentMenu("GUI/OnGUI Text + Image")]
public class OnGUITextImage : OnGUIText
{
    public OnGUITextImagePlacement m_placement;

    public Texture Image { get; set; }

    protected override void OnGUI()
    {
        if( !Visible ) return;

        GUI.matrix = Screenx.AdjustedMatrix;
        GUILayout.BeginArea(m_rect);
		if( !m_alignToTop ) GUILayout.FlexibleSpace();

        // BESIDE puts the image row before the label in the vertical layout, so the image shows
        // above the text; with no Image the row is skipped.
        if( m_placement == OnGUITextImagePlacement.BESIDE && Image != null )
        {
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.Label(Image);
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
        }

        GUILayout.Label(Text, m_skin == null ? m_style : m_skin.GetStyle(m_styleInSkin) );

        if( m_placement == OnGUITextImagePlacement.BELOW && Image != null )
        {
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.Label(Image);
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
        }

        GUILayout.FlexibleSpace();
        GUILayout.EndArea();
    }
}

/*
 * Draws a text label through immediate-mode GUILayout in each OnGUI while Visible is set. With a
 * UI transform, the label sits inside nested areas that Screenx derives from that transform;
 * without one, m_rect is used under the global adjusted matrix. The label sinks to the bottom of
 * its area unless m_alignToTop is set, and a skin, when present, replaces m_style with its named
 * style.
 */
using UnityEngine;

[AddComponentMenu("GUI/OnGUI Text")]
public class OnGUIText : MonoBehaviour
{
    public Rect m_rect;
    public GUISkin m_skin;
    public string m_styleInSkin;
    public bool m_alignToTop;
    public GUIStyle m_style;
    public Transform m_UITransform;

    public bool Visible { get; set; }

    public string Text { get; set; }

    protected virtual void OnGUI()
    {
        if( !Visible ) return;

		if( m_UITransform != null )
		{
			GUI.matrix = Screenx.LocalAdjustedMatrix( m_UITransform );
			GUILayout.BeginArea( Screenx.GroupRect( m_UITransform ) );
	        GUILayout.BeginArea(Screenx.AdjustedRect(m_UITransform,  m_rect) );
			if( !m_alignToTop ) GUILayout.FlexibleSpace();
			GUILayout.Label( Text, m_skin == null ? m_style : m_skin.GetStyle( m_styleInSkin ) );
			GUILayout.FlexibleSpace();
		    GUILayout.EndArea();
			GUILayout.EndArea();
		}
		else
		{
			GUI.matrix = Screenx.AdjustedMatrix;
        	GUILayout.BeginArea(m_rect);
			if( !m_alignToTop ) GUILayout.FlexibleSpace();
			GUILayout.Label( Text, m_skin == null ? m_style : m_skin.GetStyle( m_styleInSkin ) );
			GUILayout.FlexibleSpace();
		    GUILayout.EndArea();
		}
    }
}

using UnityEngine;

/// Class for a 3D text object that supports localization.

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(TextMesh))]
[ExecuteInEditMode]
[AddComponentMenu("Text/Local 3D Text")]
public class Local3dText : MonoBehaviour
{
	public TaggedText m_text;			// Text asset, not the string itself, so further text processing can still happen.
	public TextMesh m_textMesh;
	private TaggedText m_oldText;		// Used to check if the text changed in the inspector.

	public void Reset()
	{
		m_textMesh = this.GetComponent<TextMesh>();
	}

	public void Start()
	{
		this.UpdateTextMesh();
	}

	protected void Update()
	{
		if(Application.isPlaying)
		{
			// Reference comparison against the last seen asset, so at runtime only swapping the
			// asset triggers a refresh, not edits to its text.
			if(m_text != m_oldText)
			{
				m_oldText = m_text;
				this.UpdateTextMesh();
			}
		} 
		else 
		{
			// In the editor the raw text is shown without localization lookup, rewritten only when
			// it differs to avoid dirtying the mesh every frame.
			string checkText = (m_text != null) ? Stringx.InterpretEscapeStrings(m_text.text) : string.Empty;
			if(m_textMesh.text != checkText)
			{
				m_textMesh.text = checkText;
			}
		}
	}

	protected void UpdateTextMesh()
	{
		m_textMesh.text = (m_text != null) ? LocalText.Get(Stringx.InterpretEscapeStrings(m_text.text)) : string.Empty;
	}
}

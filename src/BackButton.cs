using UnityEngine;

/// <summary>
/// The BackButton causes the player to back out of the current hotspot.
/// </summary>
[AddComponentMenu("GUI/Back Button")]
public class BackButton : GameGUIItem
{
	////////
	// Inspector settable fields
	public Local3dText m_label;
	public TaggedText m_backText;
    public TaggedText m_closeZoomupText;

    [SerializeField] 
    protected HoverGlow m_hoverGlow;

	// Fading in and out
    protected Color m_startColor;
    protected Color m_labelStartColor;
	[SerializeField]
    protected float m_fadeTime = .35f;
	protected float m_fadeParam = 1;
	
	////////
	// Event Handlers
	void OnInputUp()
	{
		// An open zoomup takes priority over the node's back hotspot.
		if (CloseZoomupAvailable)
		{
            Zoomup.Current.Close();
        }
        else if (BackAvailable)
		{
			// The back action is forwarded as a click on the hotspot, using the last input
			// position.
			Node.CurrentNode.BackHotspot.SendMessage("OnInputUp", HybridInput.LastInputPosition, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	////////
	// Unity functions
	protected override void Awake()
	{
		base.Awake();
		
		// Save starting color
		m_startColor = renderer.material.color;
		if (m_label)
			m_labelStartColor = m_label.renderer.material.color;
	}
	
	
	protected override void Update()
	{
		// Set fade parameter
		if (GameGUIManager.Visible && Available)
		{
			// Alpha goes toward 1 or 0 by deltaTime over m_fadeTime, so a full fade takes about
			// 0.35 s by default.
			m_fadeParam = Mathf.Min(1, m_fadeParam + (Time.deltaTime / m_fadeTime));
		}
		else
		{
			m_fadeParam = Mathf.Max(0, m_fadeParam - (Time.deltaTime / m_fadeTime));
		}


        // Manage its layer
        gameObject.layer = GameGUIManager.Interactive ? Layers.Default : Layers.IgnoreRaycast;

		// Fade alpha
		renderer.material.color = Color.Lerp(Color.clear, m_startColor, m_fadeParam);

        if (m_label != null)
        {
            if (CloseZoomupAvailable)
            {
                // The label is assigned only when it changes. When nothing is available it keeps
                // its last text.
                if (m_label.m_text != m_closeZoomupText)
                {
                    m_label.m_text = m_closeZoomupText;
                }
            }
            else if (BackAvailable)
            {
                if (m_label.m_text != m_backText)
                {
                    m_label.m_text = m_backText;
                }
            }
        }

        if (m_hoverGlow)
        {
            m_hoverGlow.CanGlow = BackAvailable;
        }
    }

	////////
	// Private helpers
	protected bool Available { get { return BackAvailable || CloseZoomupAvailable; } }
    /// <summary>
    /// A hotspot on the IgnoreRaycast layer counts as disabled.
    /// </summary>
    protected bool BackAvailable { get { return Node.CurrentNode.BackHotspot != null && Node.CurrentNode.BackHotspot.gameObject.layer != Layers.IgnoreRaycast; } }
    protected bool CloseZoomupAvailable { get { return Zoomup.Current != null; } }
}

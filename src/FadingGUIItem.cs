using UnityEngine;

#region *** FadingGUIItem class ***
/// <summary>
/// UI component that will fade in and out when GUI mode changes.
/// </summary>
[AddComponentMenu("GUI/Fading GUI Item")]
public class FadingGUIItem : GameGUIItem
{
	[SerializeField]
	protected float m_fadeTime = 0.35f;

	protected Color m_startColor;
	protected float m_fadeParam;

	#region *** MonoBehaviour event functions ***

	/// <summary>
	/// This method is called after all objects are initialized.
	/// </summary>
	protected virtual void Start()
	{
		// The initial material colour is the fully faded-in target.
		m_startColor = renderer.material.color;
	}

	/// <summary>
	/// This method is called once per frame.
	/// </summary>
	protected override void Update()
	{
		if( GameGUIManager.Visible )
		{
			// The value moves by deltaTime divided by the fade time each frame. For example, 0.35
			// s at 60 fps takes about 21 frames to go from 0 to 1.
			m_fadeParam = Mathf.Min( 1, m_fadeParam + Time.deltaTime / m_fadeTime );
		}
		else
		{
			m_fadeParam = Mathf.Max( 0, m_fadeParam - Time.deltaTime / m_fadeTime );
		}

		if( renderer )
		{
			// Lerping from clear fades alpha and RGB together.
			renderer.material.color = Color.Lerp( Color.clear, m_startColor, m_fadeParam );
		}

		OnGUIText onGuiText = GetComponent<OnGUIText>();
		if( onGuiText )
		{
			onGuiText.Visible = GameGUIManager.Visible && !FullscreenFader.Visible;
		}

		// Layer 2 is Unity's Ignore Raycast layer, so the item cannot be clicked while not
		// interactive.
		gameObject.layer = GameGUIManager.Interactive ? Layers.Default : Layers.IgnoreRaycast;
	}
	#endregion
}
#endregion

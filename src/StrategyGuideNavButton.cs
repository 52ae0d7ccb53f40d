/*
 * Previous and Next move the page by one. Jump goes to a fixed page number or to a named page.
 * Every move passes through StrategyGuide.Page, so out-of-range moves are dropped or trigger the
 * demo lockout. Update hides Previous or Next, along with its whole hierarchy, when there is no
 * page in that direction.
 */
using UnityEngine;

[RequireComponent(typeof(Button3D))]
[RequireComponent(typeof(BoxCollider))]
public class StrategyGuideNavButton : MonoBehaviour 
{
	public StrategyGuideNavButtonType m_buttonType;
	public string m_jumpToPageName;
	/// <summary>
	/// Defaults to -1. If -1, use m_jumpToPageName instead
	/// </summary>
	public int m_jumpToPageNumber = -1;

	bool m_buttonEnabled = true;
	
	void OnButtonPressed () 
	{
		switch(m_buttonType)
		{
		case StrategyGuideNavButtonType.Previous:
			// On page 0 this writes -1, which the Page setter rejects.
			StrategyGuide.Page--;
			break;
		case StrategyGuideNavButtonType.Next:
			StrategyGuide.Page++;
			break;
		case StrategyGuideNavButtonType.Jump:
			// A non-negative number wins over the name. With the default of -1 and an empty name,
			// the press does nothing.
			if (m_jumpToPageNumber >= 0)
			{
				StrategyGuide.Page = m_jumpToPageNumber;
			}
			else if (m_jumpToPageName != string.Empty)
			{
				StrategyGuide.SetPageByName(m_jumpToPageName);	
			}
			break;
		}
	}
	
	protected void Update()
	{
		// Disable button if it can't go any further
		switch (m_buttonType)
		{
		case StrategyGuideNavButtonType.Previous:
			// m_buttonEnabled makes the renderers and colliders change only when the navigation
			// state flips, rather than every frame.
			if (!StrategyGuide.NavLeft && m_buttonEnabled)
			{
				SetRendererAndCollider(this.gameObject, false);
				m_buttonEnabled = false;
			}
			else if (StrategyGuide.NavLeft && !m_buttonEnabled)
			{
				SetRendererAndCollider(this.gameObject, true);
				m_buttonEnabled = true;
			}
			break;
		case StrategyGuideNavButtonType.Next:
			if (!StrategyGuide.NavRight && m_buttonEnabled)
			{
				SetRendererAndCollider(this.gameObject, false);
				m_buttonEnabled = false;
			}
			else if (StrategyGuide.NavRight && !m_buttonEnabled)
			{
				SetRendererAndCollider(this.gameObject, true);
				m_buttonEnabled = true;
			}
			break;
		}
	}
	
	/// <summary>
	/// Recurses through all descendants. Turning the colliders off makes a hidden button impossible
	/// to press.
	/// </summary>
	protected void SetRendererAndCollider(GameObject gameObject, bool enabled)
	{
		if (gameObject.renderer)
		{
			gameObject.renderer.enabled = enabled;
		}
		if (gameObject.collider)
		{
			gameObject.collider.enabled = enabled;
		}
		foreach(Transform child in gameObject.transform)
		{
			SetRendererAndCollider(child.gameObject, enabled);
		}
	}
}

/*
 * When pressed, opens, closes or toggles the guide by setting StrategyGuide.Open, whose setter
 * handles the sounds, analytics and building of the book.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(Button3D))]
public class StrategyGuideButton : MonoBehaviour {

	public StrategyGuideButtonType m_buttonType;
	
	void OnButtonPressed () 
	{
		switch(m_buttonType)
		{
		case StrategyGuideButtonType.Open:
			StrategyGuide.Open = true;
			break;
		case StrategyGuideButtonType.Close:
			StrategyGuide.Open = false;
			break;
		case StrategyGuideButtonType.Toggle:
            Debug.Log("Strat Guide Toggle");
			StrategyGuide.Open = !StrategyGuide.Open;
			break;
		}
	}
}

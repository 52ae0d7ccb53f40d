/*
 * Activates or deactivates all direct children, with their descendants, to match an option flag.
 * The flag is reapplied whenever OptionManager reports a change, and the subscription follows
 * enable, disable and level load.
 */
using UnityEngine;

public class StrategyGuideDisabler : MonoBehaviour, IOptionListener
{
	public OptionBool m_isCE;
	
	protected void Start()
	{
		OptionManager.Subscribe(m_isCE, this);
		OnOptionChange();
	}
	
	public void OnOptionChange()
	{
		foreach(Transform child in transform)
		{
			child.gameObject.SetActiveRecursively(m_isCE.Value);
		}
	}
	
	void OnDestory()
	{
		OptionManager.Unsubscribe(m_isCE,this);	
	}
	void OnLevelWasLoaded()
	{
		OptionManager.Unsubscribe(m_isCE,this);	
	}
	void OnEnable()
	{
		OptionManager.Subscribe(m_isCE, this);
	}
	void OnDisable()
	{
		OptionManager.Unsubscribe(m_isCE,this);	
	}
}

/*
 * A base class that turns the hint bar value into Charging, Full and Discharge calls for
 * subclasses to override.
 */
using UnityEngine;

public class HintCompanion : MonoBehaviour
{
	protected float m_prevHint = 0.0f;
	protected bool m_full = false;
	
	void Update()
	{
		// Because the check uses the value stored last frame, every reaction lags one frame. Full
		// fires once, on reaching exactly 1.0, and Discharge fires once when the bar drops from
		// full.
		if(m_prevHint != 1.0f)
		{
			if(m_full)
			{
				m_full = false;
				Discharge();
			}
			else
			{
				Charging(HintStatus.GetHintBarValue());
			}
		}
		else if (m_full == false)
		{
			m_full = true;
			Full();
		}
			
		
		m_prevHint = HintStatus.GetHintBarValue();
	}
	
	
	protected virtual void Charging(float fill){}
	protected virtual void Discharge(){}
	protected virtual void Full(){}
}

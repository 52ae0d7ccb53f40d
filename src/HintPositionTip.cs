/*
 * Lets a hint marker name the InteractTip its hint should use.
 */
using UnityEngine;

public class HintPositionTip : MonoBehaviour
{
	
	public InteractTip m_interactTip;
	
}

/*
 * Jitters the object's local position around m_animatedPosition: each axis picks a random offset
 * between its min and max range every m_frequency seconds, and OnEnable starts the loop only when
 * none is marked running. OnDisable clears m_running, which ends the loop and restores the base
 * position if the coroutine is still stepping.
 */
using UnityEngine;
using System.Collections;

public class ShakeEffect : MonoBehaviour 
{
	
	
	//public vars
	public Vector3 m_animatedPosition = Vector3.zero;
	public Vector3 m_minRange = Vector3.zero;
	public Vector3 m_maxRange = Vector3.zero;
	public Vector3 m_frequency = Vector3.zero;
	
	
	//properties
	bool m_running = false;
	
	protected void OnEnable()
	{
		if( !m_running )
		{ StartCoroutine(_ShakeTransform()); }
	}
	
	protected void OnDisable()
	{
		m_running=false;
	}
	
	//_animated position
	protected System.Collections.IEnumerator _ShakeTransform() 
	{
		
		float runningTimeX = 0, 
			  runningTimeY = 0, 
			  runningTimeZ = 0;
		m_running = true; 				//setting running flag
		
		// Offsets live outside the loop, so each axis holds its last pick until its timer fires;
		// with frequency.x 0.1 a new x offset appears about every 0.1 s.
		float modX = 0, modY = 0, modZ = 0;
		
		do
		{
			runningTimeX += Time.deltaTime;
			runningTimeY += Time.deltaTime;
			runningTimeZ += Time.deltaTime;
			
			//_frequency is 0 or below, then shake on this axis is off
			if( m_frequency.x > 0 && runningTimeX >= m_frequency.x ) 
			{ modX = UnityEngine.Random.Range(m_minRange.x,m_maxRange.x); runningTimeX=0; }
			if( m_frequency.y > 0 && runningTimeY >= m_frequency.y )
			{ modY = UnityEngine.Random.Range(m_minRange.y,m_maxRange.y); runningTimeY=0; }
			if( m_frequency.z > 0 && runningTimeZ >= m_frequency.z )
			{ modZ = UnityEngine.Random.Range(m_minRange.z,m_maxRange.z); runningTimeZ=0; }
			
			transform.localPosition = new Vector3(m_animatedPosition.x + modX,
												 m_animatedPosition.y + modY, 
												 m_animatedPosition.z + modZ );
		
			yield return null;
			
		} while( m_running ); 
		
		transform.localPosition = new Vector3(m_animatedPosition.x, 
											 m_animatedPosition.y, 
											 m_animatedPosition.z);
		
		yield return null;
		
	}
}

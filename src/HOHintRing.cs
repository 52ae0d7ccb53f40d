/*
 * Draws a particle diamond around its position as a hint. It plays a sound, traces two opposite
 * sides at once, waits, traces the other two, and destroys itself 20 seconds after starting. A
 * single emitter is moved along each side and emits one particle per step, so concurrent segments
 * can share it.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Effects/HO Hint")]
public class HOHintRing : MonoBehaviour
{
	public float m_sideLength;
	public float m_overlap;
	public float m_slashTime;
    public float m_interSlashTime;
	public float m_particleSpacing;
    public AudioClip m_sound;
	
	public float m_upperCornerAngle = 90.0f;
    
	protected ParticleEmitter m_emitter;
	
    protected IEnumerator Start()
    {
        AudioManager.PlaySFX(m_sound);

		m_emitter = GetComponent<ParticleEmitter>();
		
		Vector3 origin = transform.position;
		// Half the corner angle places the corners: at 90° with side 1, both offsets are sin 45° ≈
		// 0.707, giving a square turned 45°.
		float sideFactorX = Mathf.Sin(Mathf.PI / 180.0f * m_upperCornerAngle / 2.0f) * m_sideLength;
		float sideFactorY = Mathf.Cos(Mathf.PI / 180.0f * m_upperCornerAngle / 2.0f) * m_sideLength;
		Vector3 topCorner = new Vector3(origin.x, origin.y + sideFactorY, origin.z);
		Vector3 bottomCorner = new Vector3(origin.x, origin.y - sideFactorY, origin.z);
		Vector3 leftCorner = new Vector3(origin.x - sideFactorX, origin.y, origin.z);
		Vector3 rightCorner = new Vector3(origin.x + sideFactorX, origin.y, origin.z);
		
		StartCoroutine(DrawSegment(topCorner, rightCorner));
		StartCoroutine(DrawSegment(leftCorner, bottomCorner));
		
		yield return new WaitForSeconds(m_slashTime + m_interSlashTime);
		
		StartCoroutine(DrawSegment(topCorner, leftCorner));
		StartCoroutine(DrawSegment(rightCorner, bottomCorner));
		
		Destroy(this.gameObject, 20.0f);
    }
	
	protected IEnumerator DrawSegment(Vector3 start, Vector3 end)
	{
		Vector3 startToEndNormalized = (end - start).normalized;
		// Each end is pushed out by m_overlap so that neighbouring sides cross at the corners.
		start -= startToEndNormalized * m_overlap;
		end += startToEndNormalized * m_overlap;
		float startToEndMagnitude = (end - start).magnitude;
		
		float distance = 0.0f;
		
		float t = 0.0f;
		while( true )
		{
			// lerpT runs from 0 to 1 over m_slashTime, and particles fill that fraction of the
			// length. With length 2, spacing 0.5 and lerpT 0.5, particles go at 0 and 0.5, and the
			// loop stops at 1.0. The spacing must be positive for the inner loop to end.
			float lerpT = Mathf.InverseLerp(0.0f, m_slashTime, t);
			while( distance < lerpT * startToEndMagnitude )
			{
				m_emitter.transform.position = start + startToEndNormalized * distance;
				m_emitter.Emit(1);
				distance += m_particleSpacing;
			}
			
			if( lerpT >= 1.0f ) break;
			
			yield return 0;
			t += Time.deltaTime;
		}
	}
}

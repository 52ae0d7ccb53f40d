/*
 * Wobbles the four corners of a quad. _Distort keeps the original vertices and, each frame, sets
 * vertices 0 to 3 to their originals plus offsets from the bottom-left, bottom-right, top-left and
 * top-right VectorDistortion. StopDistortion clears the flag, so the loop exits and restores the
 * originals. Start runs this automatically only when there is no Appearance component.
 * VectorDistortion maps time times speed through sin or cos on each axis.
 */
using UnityEngine;
using System.Collections;

public class VeltaliaSpriteDistorter : MonoBehaviour
{
	
	public VectorDistortion m_topLeft;
	public VectorDistortion m_topRight;
	public VectorDistortion m_bottomLeft;
	public VectorDistortion m_bottomRight;
	
	private bool m_isRunning;
	private float m_time;
	
	
	
	public void Start()
	{
		if (gameObject.GetComponent<Appearance>() == null) {
			StartDistortion();
		}
	}
	
	public void StartDistortion()
	{
		if (!m_isRunning) {
			StartCoroutine(_Distort());
		}
	}
	
	public void StopDistortion()
	{
		m_isRunning = false;
	}
	
	public IEnumerator _Distort()
	{
		// The coroutine runs up to its first yield at once, so the flag is set before
		// StartDistortion can be called again.
		if (m_isRunning) {
			yield break;	
		} else {
			m_isRunning = true;
		}
		
		Mesh mesh = null;
		while(mesh == null) {
			// Retries once per frame until the MeshFilter returns a mesh.
			mesh = GetComponent<MeshFilter>().mesh;
			yield return null;
		}
				
		// Two arrays: vertices is edited each frame and originalVertices restores the shape. The
		// mesh needs at least four vertices.
		Vector3[] vertices = mesh.vertices;
		Vector3[] originalVertices = mesh.vertices;
		
		m_time = 0.0f;
		while(m_isRunning) {
			
			m_time += Time.deltaTime;
			
			// A destroyed mesh has nothing left to restore.
			if (mesh == null) {
				StopDistortion();
				yield break;
			}
			
			
			vertices[0] = originalVertices[0] + m_bottomLeft.Distort(m_time);
			vertices[1] = originalVertices[1] + m_bottomRight.Distort(m_time);
			vertices[2] = originalVertices[2] + m_topLeft.Distort(m_time);
			vertices[3] = originalVertices[3] + m_topRight.Distort(m_time);
			mesh.vertices = vertices;
			
			
			yield return null;
		}
		
		// Reached after StopDistortion, and puts back the undistorted corners.
		mesh.vertices = originalVertices;	
				
		
	}
}


[System.Serializable]
public class VectorDistortion
{
	public DistortionGraph m_graphX;
	public DistortionGraph m_graphY;
	public DistortionGraph m_graphZ;
	
	public Vector3 m_min = Vector3.zero;
	public Vector3 m_max = Vector3.zero;
	
	public Vector3 m_speed = Vector3.zero;
	
	private Vector3 m_absDistance = Vector3.zero;
	
	public Vector3 Distort(float time) 
	{
		// Result is m_min plus the graph value times the span. For example, with min 0, max 2 and
		// Sin at speed 1, time π/2 gives 2 and 3π/2 gives -2.
		m_absDistance = new Vector3(Mathf.Abs(m_max.x - m_min.x), Mathf.Abs(m_max.y - m_min.y), Mathf.Abs(m_max.z - m_min.z));
		return new Vector3(m_min.x + (GetValue(time * m_speed.x, m_graphX) * m_absDistance.x),
			               m_min.y + (GetValue(time * m_speed.y, m_graphY) * m_absDistance.y),
	                       m_min.z + (GetValue(time * m_speed.z, m_graphZ) * m_absDistance.z));
	}
	
	private float GetValue(float time, DistortionGraph graph)
	{
		switch (graph) {
		case DistortionGraph.Cos:
			return Mathf.Cos(time);
		case DistortionGraph.Sin:
			return Mathf.Sin(time);
		// Any other graph value gives 0, so that axis stays at m_min.
		default:
			return 0.0f;
		}
	}
	
}

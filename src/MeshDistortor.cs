using UnityEngine;
using System.Collections;

[AddComponentMenu("Effects/Mesh Distorter")]
public class MeshDistortor : MonoBehaviour
{
    private float m_time;
    private Vector3[] m_originalVertices;
    [SerializeField] private float m_distance = 10f;
    [SerializeField] private float m_speed = 0.2f;

    private void OnEnable()
    {
        StartCoroutine(Distort());
    }

    /// <summary>
    /// The original vertex positions are kept, also across a restart from OnEnable, so offsets
    /// never accumulate. Each vertex moves by up to m_distance on each axis.
    /// </summary>
    private IEnumerator Distort()
    {
        Mesh mesh = GetComponent<MeshFilter>().mesh;
        Vector3[] vertices = mesh.vertices;
        if (m_originalVertices == null)
            m_originalVertices = mesh.vertices;
        Vector3[] originalVertices = m_originalVertices;

        while (true)
        {
            if (renderer.enabled)
            {
                // Time advances only while visible, so hidden objects resume where they stopped.
                m_time += Time.deltaTime * m_speed;
                for (var i = 0; i < mesh.vertices.Length; i++)
                {
                    Vector3 original = originalVertices[i];
                    Vector3 offset = new Vector3(Mathf.Cos(m_time - original.x), Mathf.Sin(m_time + original.y), Mathf.Sin(m_time + original.z));
                    vertices[i] = original + (offset * m_distance);
                }
                mesh.vertices = vertices;
            }
            yield return 1;
        }
    }
}

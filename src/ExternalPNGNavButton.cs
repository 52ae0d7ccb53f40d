/*
 * A press pages the assigned controller back or forward, as m_navType says.
 */
using UnityEngine;

public class ExternalPNGNavButton : MonoBehaviour
{
    public enum NavType
    {
        Back,
        Next
    }

    [SerializeField]
	private ExternalPNGController m_controller = null;
	public NavType m_navType = NavType.Back;

    private void OnInputDown(Vector2 position)
    {
		if (m_navType == NavType.Back)
		{
            m_controller.PreviousPage();
		}
		else if (m_navType == NavType.Next)
		{
			m_controller.NextPage();
		}
	}
}

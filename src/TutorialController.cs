/*
 * Starts the action queue at once when tutorials are switched off.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour
{
    public ActionQueue m_aq;

    private void Start()
    {
        if(!DifficultyManager.s_tutorialsEnabled)
        {
            m_aq.StartActionQueue();
        }
    }
}

/*
 * Plays each animation in array order and waits m_interLaunchDelay seconds after each one, the
 * last included.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Miscellaneous/Animation Utils/Staggered Animation Play")]
public class StaggeredAnimationPlay : MonoBehaviour
{
    /////////
    //Inspector settable fields
    public Animation[]  m_animations;
    public float        m_interLaunchDelay;



    /////////
    //public methods
    public void StaggeredPlay()
    {
        // Each call starts its own coroutine, so calls that overlap play together.
        StartCoroutine(StaggeredPlayCoroutine());
    }


    /////////
    //protected methods
    protected IEnumerator StaggeredPlayCoroutine()
    {
        for (int animId = 0; animId < m_animations.Length; ++animId)
        {
            m_animations[animId].Play();
            yield return new WaitForSeconds(m_interLaunchDelay);
        }
    }
}

/*
 * A pressed chain plays its and its partner's pull animation and the controller's pull sound, then
 * calls the controller's Pull one second later.
 */
using UnityEngine;
using System.Collections;

public class NumbersChain : MonoBehaviour {
    public NumbersController Controller;
    public Transform OtherChain;
    void OnInputDown()
    {
        Controller.PullSFX();
        transform.animation.Play("Pull");
        OtherChain.animation.Play("Pull");
        StartCoroutine("CallPull");
    }
    IEnumerator CallPull()
    {
        yield return new WaitForSeconds(1);
        Controller.Pull();
    }
    public void Pull()
    {
        OnInputDown();
    }
}

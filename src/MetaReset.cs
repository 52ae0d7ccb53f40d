/*
 * Sets TargetBool back to false one frame after it turns true; yielding the int 20 waits only one
 * frame, so the flag acts as a pulse.
 */
using UnityEngine;
using System.Collections;

public class MetaReset : MonoBehaviour {
    public StateBool TargetBool;
    private bool CourtineRunning = false;


    // Update is called once per frame
    void Update () {

        if (TargetBool.Value == true && CourtineRunning == false)
        {
            CourtineRunning = true;
            StartCoroutine(Reset());
        }
    }

    IEnumerator Reset()
    {
        yield return 20;
        CourtineRunning = false;
        TargetBool.Value = false;
    }
}

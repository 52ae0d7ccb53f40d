/*
 * Slides one portrait tile into the open cell. The controller gives the tile its grid coordinates
 * through AdjustPos and the direction of the open cell through UpdateOpenPos, and a press then
 * slides the tile one cell. During the slide it locks the controller's input, and when the slide
 * ends it reports its grid coordinates back through UpdatePositions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PortaitShuffleInput : MonoBehaviour {

    private Vector2 MoveOffest = new Vector2(165f, 165f);
    private int XArrayPos;
    private int YArrayPos;
    private int XOpenPos;
    private int YOpenPos;
    private bool CanMove;
    private int Direction;
    private bool LockInput;
    private float smooth = 5.0f;
    
    public AudioClip SwapSound;
    public PortraitShuffleController Controller;
    public StateBool EnabledPeice;

    public List<Vector2> CorrectPositions = new List<Vector2>();

    public void AdjustPos(int xpos, int ypos)
    {
        XArrayPos = xpos;
        YArrayPos = ypos;
    }

    public void UpdateOpenPos(int xpos, int ypos, int direction) 
    {
        XOpenPos = xpos;
        YOpenPos = ypos;
        Direction = direction;
        CanMove = true;
    }

    public void InputLock()
    {
        LockInput = true;
        CanMove = false;
    }

    public void InputUnlock()
    {
        LockInput = false;
    }

    IEnumerator Move(int Pos)
    {
        Vector3 TargetVector = transform.position;

        Controller.LockInput();
        // Direction 0 moves +y, 1 moves +x, 2 moves -y and 3 moves -x; any other value leaves the
        // target where it is.
        switch (Pos)
        {
            case 0:
                TargetVector.y += MoveOffest.y;
                break;

            case 1:
                TargetVector.x += MoveOffest.x;
                break;

            case 2:
                TargetVector.y -= MoveOffest.y;
                break;

            case 3:
                TargetVector.x -= MoveOffest.x;
                break;
            default:

                break;
        }

        // Reparenting keeps the world position, so the slide starts where the tile was.
        transform.parent = Controller.transform;
        float DeltaTime = 0.0f;

        // Eases toward the target for 1.2 seconds, each frame closing deltaTime*5 of the remaining
        // gap, then resets the local rotation.
        while (DeltaTime < 1.2f)
        {
            DeltaTime += Time.deltaTime;
            transform.position = Vector3.Lerp(gameObject.transform.position, TargetVector, Time.deltaTime * smooth);
            yield return new WaitForSeconds(0.0f);
        }

        transform.localRotation = Quaternion.identity;
        Controller.UnlockInput();
        // Reports XArrayPos and YArrayPos, which Move itself does not change.
        Controller.UpdatePositions(XArrayPos, YArrayPos);
    }

    public void OnInputDown()
    {
        if (EnabledPeice != null)
        {
            // CanMove stays set after a slide until InputLock clears it; when EnabledPeice is
            // assigned, it must also be true.
            if (CanMove && !LockInput && EnabledPeice.Value)
            {
                if (SwapSound != null)
                {
                    AudioManager.PlaySFX (SwapSound);
                }

                StartCoroutine("Move", Direction);
            }
        }

        else
        {
            if (CanMove && !LockInput)
            {
                if (SwapSound != null)
                {
                    AudioManager.PlaySFX (SwapSound);
                }
                StartCoroutine("Move", Direction);
            }
        }
    }
}

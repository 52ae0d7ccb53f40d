/*
 * A draggable dial that turns with the pointer around its pivot and snaps to SnapValue steps on
 * release. It keeps a glow flag that is true while its angle lies within 22.5 degrees of Target,
 * which NumbersController reads as a correct setting. RotateTo plays a scripted turn and sets the
 * glow on arrival, whatever Target is.
 */
using UnityEngine;
using System.Collections;

public class NumbersInput: MonoBehaviour {
    public NumbersController Controller;
    private Vector2 CurrPos;     //Current position
    private Vector2 LastPos;     //Last position
    private Vector2 PivotPoint;
    private float LastAngle;
    private float CurrAngle;

    public Sprite GlowSprite;
    private SpriteUV GlowUV;
    private bool Glowing = false;
    public bool InputLock = false;

    private int TargetRot;
    public AudioClip SwapSound;
    public float SnapValue = 45;
    /// <summary>
    /// Centre of the glow band in degrees; 45 until SetTarget is called.
    /// </summary>
    private int Target = 45;
    void OnInputDown()
    {
        // A drag starts only while the controller allows input and InputLock is off.
        if (Controller.isEnabled() == true && InputLock == false)
        {
            if (SwapSound != null)
            {
                AudioManager.PlaySFX(SwapSound);
            }
            StartCoroutine("InputWatch");
        }
    }
    void Start() { }

    public void SetTarget(int target)
    {
        Target = target;
        // Clearing the glow means the new target counts only after the dial is moved into its
        // band.
        Glowing = false;
    }
    public void RotateTo(int Degrees, bool Add)
    {
        Glowing = false;
        if (Add == true)
        {
            // For example, 315 plus 45 gives 0.
            TargetRot = Mathf.RoundToInt(transform.rotation.eulerAngles.z + Degrees) % 360;
        }
        else
        {
            TargetRot = Degrees;
        }
        StartCoroutine("MoveTo");
    }

    IEnumerator MoveTo()
    {
        CurrAngle = transform.rotation.eulerAngles.z;

        // Turns counterclockwise at 50 degrees per second until within 5 degrees, then snaps.
        // Because eulerAngles wraps to 0-360, RotateTo keeps a relative TargetRot below 360.
        while (Mathf.RoundToInt(CurrAngle) < TargetRot - 5 || Mathf.RoundToInt(CurrAngle) > TargetRot + 5)
        {
            CurrAngle = transform.rotation.eulerAngles.z;
            CurrAngle += 50 * Time.deltaTime;
            transform.eulerAngles = new Vector3(0.0f, 0.0f, CurrAngle);
            yield return 0;
        }
        transform.eulerAngles = new Vector3(0.0f, 0.0f, TargetRot);
        Glowing = true;
    }
    public bool IsGlowing()
    {
        return Glowing;
    }
    IEnumerator InputWatch()
    {
        int DivideValue = Mathf.RoundToInt(CurrAngle / SnapValue) % 24;
        CurrPos = HybridInput.LastInputPosition;
        LastPos = HybridInput.LastInputPosition; 
        PivotPoint = transform.position;

        while (HybridInput.Dragging == true)
        {
            CurrPos = HybridInput.LastInputPosition;
            // Each frame the dial turns by the change in pointer angle around its pivot; a pointer
            // going from 10 to 25 degrees turns it 15 degrees.
            CurrAngle = Mathf.Atan2(CurrPos.y - PivotPoint.y, CurrPos.x - PivotPoint.x) * Mathf.Rad2Deg;
            LastAngle = Mathf.Atan2(LastPos.y - PivotPoint.y, LastPos.x - PivotPoint.x) * Mathf.Rad2Deg;
            transform.Rotate(0, 0, CurrAngle - LastAngle);

            LastPos = CurrPos;
            yield return null;

            CurrAngle = transform.eulerAngles.z;
            DivideValue = Mathf.RoundToInt(CurrAngle / SnapValue) % 24;

            // With Target 90 the glow is on for angles strictly between 67.5 and 112.5.
            if (transform.eulerAngles.z < Target + 22.5 && transform.eulerAngles.z > Target - 22.5 && Glowing == false)
            {
                Glowing = true;
                continue;
            }
            if ((transform.eulerAngles.z > Target + 22.5 || transform.eulerAngles.z < Target - 22.5))
            {
                if (Glowing == true)
                {
                    Glowing = false;
                }
            }
        }

        // On release the angle snaps to the nearest SnapValue step: with 45, 100 degrees becomes
        // 90 and 350 becomes 360, read back as 0.
        transform.eulerAngles = new Vector3(0.0f, 0.0f, DivideValue * SnapValue);
        if (transform.eulerAngles.z < Target + 22.5 && transform.eulerAngles.z > Target - 22.5 && Glowing == false)
        {
            Glowing = true;
        }
        else if ((transform.eulerAngles.z > Target + 22.5 || transform.eulerAngles.z < Target - 22.5))
        {
            if (Glowing == true)
            {
                Glowing = false;
            }
        }
    }
}

/*
 * Runs a wand mode through one static instance. MonitorWand starts a coroutine that loops while
 * the selected inventory item matches a WandState, setting that state's cursor and waiting for the
 * selection to change. A deselection while charges remain plays the fail effect and reselects the
 * item, unless UseWand or ResetCharges has set m_dontFail first. DropWand ends the loop. On exit
 * the coroutine restores the wand's own look, plays the put-away animation and pops the cursor.
 */
using UnityEngine;
using System.Collections;

/// Adds Use Wand behavior to a wand object
/// Must add this to an inventory item that shows up in the wand state
public class Wand : MonoBehaviour
{
    public static Wand s_instance = null;
    public int m_wandCharges = 3;
    public WandState[] m_wandStates = new WandState[0];
    public Animation m_Animation = null;
    public AnimationClip m_AnimationClip = null;
    public AudioClip m_putAwayWandSFX = null;
    public GameObject m_wandCatcher = null;
    private int m_wandChargesUsed = 0;
    private bool m_isRunning = false;
    private bool m_dontFail = false;

    private void Awake()
    {
        // Only the first instance registers; a later one logs an error and leaves the static
        // untouched.
        if (s_instance == null)
        {
            s_instance = this;
            if (m_wandCatcher != null)
                m_wandCatcher.active = false;
        }
        else
            Debug.LogError("Duplicate Wand Controller");
    }

    public static void MonitorWand() //called by wand inv item
    {
        s_instance.StartCoroutine(s_instance._MonitorWand());
    }

    public static void ResetCharges()
    {
        s_instance._ResetCharges();
    }

    public void _ResetCharges()
    {
        m_wandChargesUsed = 0;
        // Also suppresses the fail on the next deselection.
        m_dontFail = true;
    }

    public static void DropWand()
    {
        s_instance._DropWand();
    }

    public static void UseWand()
    {
        s_instance._UseWand();
    }

    private void _UseWand()
    {
        Debug.Log("Use Wand: " + InventoryDisplay.CurrentlySelectedItem.name);
        if (m_isRunning)
        {
            foreach (WandState ws in m_wandStates)
            {
                if (ws.m_item == InventoryDisplay.CurrentlySelectedItem)
                {
                    // This makes the deselection that follows a use count as success rather than
                    // failure. No break here, so every matching state plays its effects.
                    m_dontFail = true;
                    if (ws.m_UseEffect != null)
                    {
                        GameObject g = (GameObject)Instantiate(ws.m_UseEffect);
                        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        // Effect depth depends only on whether a Zoomup is current.
                        if (Zoomup.Current == null)
                            pos.z = -2450f;
                        else
                            pos.z = -2750f;
                        g.transform.position = pos;
                    }
                    if (ws.m_UseSFX != null)
                        AudioManager.PlaySFX(ws.m_UseSFX);
                }
            }
        }
    }

    private void Fail(InventoryItem item)
    {
        // Fail plays only the first matching state's effect, because of the break below.
        if (m_dontFail)
            return;
        foreach (WandState ws in m_wandStates)
        {
            if (ws.m_item == item)
            {
                //do fail
                if (ws.m_FailEffect != null)
                {
                    GameObject g = (GameObject)Instantiate(ws.m_FailEffect);
                    Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    if (Zoomup.Current == null)
                        pos.z = -2450f;
                    else
                        pos.z = -2750f;
                    g.transform.position = pos;
                }
                if (ws.m_FailSFX != null)
                    AudioManager.PlaySFX(ws.m_FailSFX);
                break;
            }
        }
    }

    private void _DropWand()
    {
        if (m_isRunning)
        {
            // Marking all charges used keeps the monitor from reselecting. The null selection then
            // fails the loop condition, so the wand mode ends.
            m_wandChargesUsed = m_wandCharges;
            InventoryDisplay.CurrentlySelectedItem = null;
        }
    }

    private IEnumerator _MonitorWand()
    {
        // A second MonitorWand call while one is running does nothing.
        if (m_isRunning)
            yield break;
        if (m_wandCatcher != null)
            m_wandCatcher.active = true;
        InventoryItem prevItem = null;
        m_wandChargesUsed = 0;
        Debug.Log("Start WAND MONITOR");
        this.renderer.enabled = false;
        HoverGlow hg = GetComponent<HoverGlow>();
        if (hg != null)
            hg.CanGlow = false;
        m_isRunning = true;
        while (InventoryDisplay.CurrentlySelectedItem != null && IsHoldingWandState(InventoryDisplay.CurrentlySelectedItem))
        {
            Debug.Log("WAND MONITOR: " + InventoryDisplay.CurrentlySelectedItem.name);
            prevItem = InventoryDisplay.CurrentlySelectedItem;
            SetWandState(InventoryDisplay.CurrentlySelectedItem);
            while (InventoryDisplay.CurrentlySelectedItem == prevItem)
                yield return null; //wait until no longer selected
            // Only a plain deselection with charges left is treated as a failed use. Switching to
            // another item skips this step and is re-tested by the loop condition.
            if (InventoryDisplay.CurrentlySelectedItem == null && m_wandChargesUsed < m_wandCharges) //no longer selected, might be a fail or success
            {
                Fail(prevItem);
                // Reselecting the item keeps the inner wait going, so the wand stays in hand after
                // a miss.
                InventoryDisplay.CurrentlySelectedItem = prevItem;
            }
            // Clears the suppression after each selection change, so it covers only one
            // deselection.
            m_dontFail = false;
        }
        if (m_wandCatcher != null)
            m_wandCatcher.active = false;
        // Waits for the inventory's animation of the last wand item before the put-away animation.
        while (prevItem != null && InventoryDisplay.IsAnimating(prevItem))
            yield return null;
        if (m_Animation != null && m_AnimationClip != null)
        {
            m_Animation.Play(m_AnimationClip.name);
            if (m_putAwayWandSFX != null)
                AudioManager.PlaySFX(m_putAwayWandSFX);
        }
        if (hg != null)
            hg.CanGlow = true;
        if (!this.renderer.enabled)
            this.renderer.enabled = true;
        CursorController.PopCursor();
        m_isRunning = false;
    }

    private bool IsHoldingWandState(InventoryItem item)
    {
        foreach (WandState ws in m_wandStates)
        {
            if (ws.m_item == item)
                return true;
        }
        return false;
    }

    private void SetWandState(InventoryItem item)
    {
        foreach (WandState ws in m_wandStates)
        {
            if (ws.m_item == item)
            {
                // Popping before pushing swaps the cursor instead of stacking another one each
                // time the selection changes.
                CursorController.PopCursor();
                CursorController.PushCursor(ws.m_HardwareCursor, ws.m_SoftwareCursor);
            }
        }
    }
}

[System.Serializable]
public class WandState
{
    public InventoryItem m_item = null;
    public GameObject m_FailEffect = null;
    public GameObject m_UseEffect = null;
    public AudioClip m_FailSFX = null;
    public AudioClip m_UseSFX = null;
    public string m_HardwareCursor = string.Empty;
    public string m_SoftwareCursor = string.Empty;
}

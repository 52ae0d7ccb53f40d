/*
 * Per-state settings a minigame controller reads by MetaState index: its zoomup, enabled and
 * completed flags, and an optional action queue.
 */
using UnityEngine;

[System.Serializable]
public class MinigameInfo
{
    public int msiID;
    public bool completed;
    public bool isZoomup;
    public string ZoomupName = string.Empty;
    public ActionQueue aq;

    public bool enabled = true;
    public bool Available
    {
        get
        {
            return enabled;
        }
    }

    public bool HasActionQueue
    {
        get
        {
            return aq != null;
        }
    }


}

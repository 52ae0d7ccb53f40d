/*
 * Keeps one scene-wide cursor controller that layers cursor choices on a stack of named states.
 * Each push copies the current hard and soft names, replaces one or both, and applies the new top.
 * A pop reapplies the state beneath. A hard cursor is applied through HardwareCursor, falling back
 * to the system cursor when DifficultyManager.s_customCursor is false. A soft cursor is a texture
 * drawn at the mouse in OnGUI. Every static member goes through s_instance, so they need Awake to
 * have run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class CursorController : MonoBehaviour
{
    private static CursorController s_instance;

    public SoftCursor[] m_softCursors;
    private Rect m_rect;
    public HardCursor[] m_hardCursors;

    /// <summary>
    /// The top of the stack is index 0. PopCursor never removes the last entry, so the bottom state
    /// pushed in Start stays in place.
    /// </summary>
    private List<CursorState> m_cursorStates = new List<CursorState>();

    private SoftCursor m_currentSoftCursor;
    private HardCursor m_currentHardCursor;

    private bool m_softCursorsEnabled = true;
    
    private bool m_visible = true;

    /// <summary>
    /// The setter also toggles the system pointer through Screen.showCursor, and OnGUI skips
    /// drawing the soft cursor while this is false.
    /// </summary>
    public static bool Visible {
        get {
            return s_instance.m_visible;
        }
        set {
            Screen.showCursor = value;
            s_instance.m_visible = value;
        }
    }

    public static void PushCursor(string cursor) {
        PushCursor(cursor, cursor);
    }

    /// <summary>
    /// Starts from a snapshot of the current names, so a null or empty argument means "none" rather
    /// than "unchanged". For example, Start's push of (first hard name, null) turns soft-cursor
    /// drawing off.
    /// </summary>
    public static void PushCursor(string hCursor, string sCursor) {
        CursorState prev = GetCursorState();
        prev.m_hardName = hCursor;
        prev.m_softName = sCursor;

        s_instance.m_cursorStates.Insert(0, prev);
        SetCursorState(s_instance.m_cursorStates[0]);
    }

    /// <summary>
    /// Keeps the current hard cursor name and replaces only the soft one.
    /// </summary>
    public static void PushSoftCursor(string sCursor) {
        CursorState prev = GetCursorState();
        prev.m_softName = sCursor;

        s_instance.m_cursorStates.Insert(0, prev);
        SetCursorState(s_instance.m_cursorStates[0]);
    }

    public static void PushHardCursor(string hCursor) {
        CursorState prev = GetCursorState();
        prev.m_hardName = hCursor;

        s_instance.m_cursorStates.Insert(0, prev);
        SetCursorState(s_instance.m_cursorStates[0]);
    }

    /// <summary>
    /// Does nothing when only the bottom state is left.
    /// </summary>
    public static void PopCursor() {
        if (s_instance.m_cursorStates.Count > 1) {
            s_instance.m_cursorStates.RemoveAt(0);
            SetCursorState(s_instance.m_cursorStates[0]);
        }
    }

    /// <summary>
    /// Stored in DifficultyManager.s_customCursor. Setting it true reads m_currentHardCursor's
    /// name, so a hard cursor must already be current.
    /// </summary>
    private bool m_hardCursorsEnabled {
        set { 
            if (value) {
                HardwareCursor.SetHWCursor(m_currentHardCursor.m_name); 
            }
            DifficultyManager.s_customCursor = value;
        }
        get { return DifficultyManager.s_customCursor; }
    }

    /// <summary>
    /// The input is the name of the SoftCursor to set as the cursor.  It must be listed in the m_softCursors array.
    /// </summary>
    /// <param name="name"></param>
    private static void SetSoftCursor(string name) {
        // A null or empty name only stops drawing and keeps m_currentSoftCursor, so
        // ResetSoftCursor can bring it back.
        if (string.IsNullOrEmpty(name)) {
            s_instance.m_softCursorsEnabled = false;
            return;
        }
        else {
            s_instance.m_softCursorsEnabled = true;
        }

        // The enabled flag is already set above, so an unchanged name needs nothing more.
        if (s_instance.m_currentSoftCursor != null && s_instance.m_currentSoftCursor.m_name == name) {
            return;
        }

        foreach(SoftCursor curs in s_instance.m_softCursors) {
            if (curs.m_name == name) {
                s_instance.m_currentSoftCursor = curs;
                // Only the size is set here; OnGUI sets the position every frame.
                s_instance.m_rect.width = curs.m_dimensions.x;
                s_instance.m_rect.height = curs.m_dimensions.y;
                return;
            }
        }

        // An unknown name stops drawing but leaves the previous soft cursor current.
        s_instance.m_softCursorsEnabled = false;
        
        Debug.LogWarning("Did not find SoftCursor: " + name);
    }

    /// <summary>
    /// The input is the name of the HardCursor to set as the cursor.  It must be listed in the m_hardCursors array.
    /// </summary>
    /// <param name="name"></param>
    private static void SetHardCursor(string name) {
        // A null or empty name shows the system cursor and keeps m_currentHardCursor for later
        // resets.
        if (string.IsNullOrEmpty(name)) {
            HardwareCursor.SetHWCursor(HardwareCursor.kSystemCursor);
            return;
        }

        // Applied again even when the name is unchanged, so a change to the custom-cursor setting
        // shows on the next set or reset.
        if (s_instance.m_currentHardCursor != null && s_instance.m_currentHardCursor.m_name == name) {
            if (s_instance.m_hardCursorsEnabled) {
                HardwareCursor.SetHWCursor(name);
            } else {
                HardwareCursor.SetHWCursor(HardwareCursor.kSystemCursor);
            }
            return;
        }

        foreach(HardCursor curs in s_instance.m_hardCursors) {
            if (curs.m_name == name) {
                s_instance.m_currentHardCursor = curs;
                if (s_instance.m_hardCursorsEnabled) {
                    HardwareCursor.SetHWCursor(name);
                } else {
                    HardwareCursor.SetHWCursor(HardwareCursor.kSystemCursor);
                }
                return;
            }
        }

        Debug.LogWarning("Did not find HardCursor: " + name);
    }

    public static void ResetSoftCursor() {
        if (s_instance.m_currentSoftCursor != null) {
            SetSoftCursor(s_instance.m_currentSoftCursor.m_name);
        }
    }

    public static void ResetHardCursor() {
        if (s_instance.m_currentHardCursor != null) {
            SetHardCursor(s_instance.m_currentHardCursor.m_name);
        }
    }

    /// <summary>
    /// Reapplies the current soft and hard cursors by name without touching the stack.
    /// </summary>
    public static void ResetCursor() {
        ResetSoftCursor();
        ResetHardCursor();
    }

    /// <summary>
    /// Drops every state above the bottom one. It does not call SetCursorState, so the shown cursor
    /// stays the same until the next push, pop or reset.
    /// </summary>
    private static void ResetToDefault() {
        while(s_instance.m_cursorStates.Count > 1) {
            s_instance.m_cursorStates.RemoveAt(0);
        }
    }

    private static CursorState GetCursorState() {
        return new CursorState(s_instance.m_currentHardCursor, s_instance.m_currentSoftCursor);
    }
    private static void SetCursorState(CursorState state) {
        if (state != null) {
            SetHardCursor(state.m_hardName);
            SetSoftCursor(state.m_softName);
        }
    }

    /// <summary>
    /// Only the first instance becomes s_instance and registers ResetToDefault for exit-to-title
    /// cleanup; any later instance just warns.
    /// </summary>
    protected void Awake() {
        if (s_instance == null) {
            s_instance = this;
            SystemGUI.OnExitToTitleCleanup += ResetToDefault;
        }
        else {
            Debug.LogWarning("Multiple instances of CursorController singleton.");
        }
    }

    protected void Start() {
        // Registers every hard cursor's name and file with HardwareCursor before the first push
        // selects m_hardCursors[0], which must exist.
        HardwareCursor.InitHWCursors();
        foreach(HardCursor curs in s_instance.m_hardCursors) {
            HardwareCursor.Add(curs.m_name, curs.m_filename);
        }
        PushCursor(m_hardCursors[0].m_name, null);
    }

    protected void OnGUI() {
        if (m_softCursorsEnabled && m_visible && m_currentSoftCursor != null) {
            GUI.depth = 0;
            m_rect.x = Input.mousePosition.x + m_currentSoftCursor.m_offset.x;
            // Input.mousePosition counts y up from the bottom, while GUI rectangles count down
            // from the top. For example, with a height of 768 and mouse y 100, the cursor's y is
            // 668 plus offset.y.
            m_rect.y = Screen.height - Input.mousePosition.y + m_currentSoftCursor.m_offset.y;
            UnityEngine.GUI.DrawTexture(m_rect, m_currentSoftCursor.m_graphic);
        }
    }
}

[System.Serializable]
public class SoftCursor
{
    public string m_name;
    public Texture2D m_graphic;
    public Vector2 m_dimensions;
    public Vector2 m_offset;
}

[System.Serializable]
public class HardCursor
{
    public string m_name;
    public string m_filename;
}

public class CursorState
{
    public string m_hardName;
    public string m_softName;

    /// <summary>
    /// A null cursor gives a null name, which the Set methods treat as "no cursor".
    /// </summary>
    public CursorState(HardCursor hCursor, SoftCursor sCursor) {
        m_hardName = hCursor != null ? hCursor.m_name : null;
        m_softName = sCursor != null ? sCursor.m_name : null;
    }
    public CursorState(string hCursor, string sCursor) {
        m_hardName = hCursor;
        m_softName = sCursor;
    }

    public override string  ToString()
    {
 	     return "Hard Cursor: " + m_hardName + "\nSoft Cursor: " + m_softName;
    }
}

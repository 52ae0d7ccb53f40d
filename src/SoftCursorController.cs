/*
 * Swaps the soft cursor to match a MetaState. Each state names a cursor; on every handled state
 * change the current cursor is popped and the state's name pushed. Changes are skipped in the logo
 * parade and title scenes.
 */
using UnityEngine;

public class SoftCursorController : MonoBehaviour, IMetaStateControlled
{
    public SoftCursorInfo[] m_stateInfo = new SoftCursorInfo[0];

    protected MetaState m_controller = null;

    #region IMetaStateControlled implementation

    public MetaState Controller
    {
        get
        {
            // Outside play mode in the editor the controller is looked up on each access; in play,
            // only while unset.
            if((Application.isEditor && !Application.isPlaying) || !m_controller)
                m_controller = MetaState.FindController(transform);
            return m_controller;
        }
        set
        {
            m_controller = value;
        }
    }

    public void OnMetaStateChange()
    {
        if(Controller == null)
        {
            Debug.LogWarning(name + " cannot handle callback without MetaState component");
            return;
        }

        if(Controller.State >= m_stateInfo.Length)
        {
            Debug.LogWarning(name + " lacks info for state " + Controller.State + ", is it synced?");
            return;
        }

        // No cursor changes happen in the logo parade or title scene, so the stack is not popped
        // there.
        if (Application.loadedLevelName.Equals("logoParade") || Application.loadedLevelName.Equals(SystemGUI.GetTitleSceneName()))
        { return; }

        SoftCursorInfo info = CurrentStateInfo();

        // Each change pops one entry and pushes one, null names included.
        CursorController.PopCursor();
        if(info.CursorName != null)
        {
            CursorController.PushSoftCursor(info.CursorName);
        }
        else
        {
            CursorController.PushSoftCursor(null);
        }
        
    }

    public void SyncToMetaState()
    {
        if (Controller != null)
        {
            Controller.StandardSync(this, ref m_stateInfo);
        }
    }

    #endregion

    public SoftCursorInfo CurrentStateInfo()
    {
        // Indexed by state without a range check; OnMetaStateChange checks the range before
        // calling.
        return m_stateInfo[Controller.State];
    }
}

[System.Serializable]
public class SoftCursorInfo : IMetaStateLinked
{
    public int msiID;
    public string m_name;

    #region IMetaStateLinked implementation
    public int StateID { get { return msiID; } set { msiID = value; } }
    #endregion

    public string CursorName
    {
        get { return m_name; }
    }
}

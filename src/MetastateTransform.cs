/*
 * Reparents an object whenever its MetaState controller changes state, using one info entry per
 * state that names the new parent. MetastateTransformInfo carries the state id and the target
 * Transform. MetastateTransform finds its controller, checks the state against its info array,
 * snaps to the new parent's origin, and can resize the array through StandardSync.
 */
using UnityEngine;

[System.Serializable]
public class MetastateTransformInfo : IMetaStateLinked
{
		
	public int msiID;
	
	public int StateID {get{return msiID;} set{msiID = value;	}}
	
	public Transform m_newTransform;
 	public Transform NewTransform { 
		get { return m_newTransform; } 
	}
	
}

public class MetastateTransform : MonoBehaviour, IMetaStateControlled {
	
	#region IMetaStateControlled
	
	public MetastateTransformInfo[] m_stateInfo = new MetastateTransformInfo[0];
	
	protected MetaState m_controller = null;
	public MetaState Controller {
		get {
			// Because && binds tighter than ||, the controller is looked up on every access in the
			// editor outside play mode. Otherwise it is looked up only when unset or destroyed.
			if(Application.isEditor && !Application.isPlaying || !m_controller)
			{
				m_controller = MetaState.FindController(transform);
			}
			return m_controller;
		}
		set {
			m_controller = value;
			
		}
	}
	
	public virtual void OnMetaStateChange() {
		if (Controller == null) {
			Debug.LogWarning(name + " cannot handle callback without MetaState component");
			return;
		}
		
		// States past the end of the array are refused here, because CurrentStateInfo below does
		// no bounds check of its own.
		if (Controller.State >= m_stateInfo.Length) {
			Debug.LogWarning(name + " lacks info for state " + Controller.State + ", is it synced?");
			return;
		}
	
		MetastateTransformInfo info = CurrentStateInfo();
		// An entry with no transform leaves the object where it is.
		if (info.NewTransform != null) {
			gameObject.transform.parent = info.NewTransform;
            // Only the position is reset, so the object sits at the new parent's origin while
            // keeping its local rotation and scale.
            gameObject.transform.localPosition = Vector3.zero;
		}
	}
	
	public void SyncToMetaState() {
		if (Controller != null) {
			Controller.StandardSync<MetastateTransformInfo>(this, ref m_stateInfo);
		}
	}
	
	public MetastateTransformInfo CurrentStateInfo() {
		return m_stateInfo[Controller.State];
	}
	
	#endregion
}

/*
 * Gives a meta-state a time limit. On each state change a countdown starts for that state's
 * TimerChallengeInfo, and once m_lifeTime seconds pass it fails the current state's checks: bool
 * variables become false and int variables drop below their threshold. A rising coroutine ID lets
 * only the newest countdown act, so a state change cancels the previous one on its next frame.
 * Controller re-finds the MetaState when none is cached.
 */
using UnityEngine;
using System.Collections;

public class MetaStateTimerChallenge : MonoBehaviour, IMetaStateControlled {
	protected int m_currentCoroutineID = 0;

	protected int GetNewCoroutineID() {
		return ++m_currentCoroutineID;
	}
	protected int CurrentCoroutineID { get { return m_currentCoroutineID; } }


	#region Unity Editor Code
	protected MetaState m_controller;
	public TimerChallengeInfo[] m_stateInfo = new TimerChallengeInfo[0];
	#endregion


	//count down coroutine
	IEnumerator _CountDown() {
		int id = GetNewCoroutineID();
		
		TimerChallengeInfo tci = CurrentStateInfo();
		// States flagged m_end get no countdown.
		if ( tci.m_end ) 
		{ yield break; }
		
		float timeWaited = 0;
		while (timeWaited < tci.m_lifeTime) {
			
			// A newer countdown took a higher ID, so this one ends without touching any variable.
			if( id != CurrentCoroutineID ) { yield break; }
			
			timeWaited += Time.deltaTime;
			if (timeWaited >= tci.m_lifeTime)
			{
				foreach( StateVariableChecker svc in Controller.States[Controller.State].checks )
				{
					StateVariable sv = svc.Relevant();
					StateBool sb = sv as StateBool;
					if( sb != null )
					{
						sb.Value = false;
					}
					StateInt si = sv as StateInt;
					if( si != null )
					{
						// One below the threshold makes the check fail; threshold 3 gives 2, and
						// threshold 0 clamps -1 up to 0.
						si.Value = Mathf.Clamp(svc.m_meetOrExceed-1,0,svc.m_meetOrExceed);
					}
				}

				yield break;
			}
			yield return null;
		}
		
		yield break;
	}
	
	public MetaState Controller {
		get {
			if ((Application.isEditor && !Application.isPlaying) || !m_controller) {
                m_controller = MetaState.FindController(transform);
			}
			return m_controller;
		}
		set {
			m_controller = value;
		}
	}
	
	public void OnMetaStateChange() {

		if ( Controller == null ) {
		    Debug.LogWarning( name + " cannot handle callback without MetaState component" );
		    return;
		}
		if ( Controller.State >= m_stateInfo.Length ) {
			Debug.LogWarning( name + " lacks info for state " + Controller.State + ", is it synced?" );
			return;
		}
		
		StartCoroutine( _CountDown() );
	}

	public void SyncToMetaState() {
		if ( Controller != null )
			Controller.StandardSync<TimerChallengeInfo>( this, ref m_stateInfo );
	}

	public TimerChallengeInfo CurrentStateInfo() {
		return m_stateInfo[Controller.State];
	}
	
}

[System.Serializable]
public class TimerChallengeInfo : IMetaStateLinked {

	public int msiID;
	public float m_lifeTime;
	public bool m_end = false;
	
	public int StateID 
	{ 
		get { return msiID; } 
		set { msiID = value; }
	}
	
}

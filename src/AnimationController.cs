using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Plays an Animation clip per MetaState state. A state whose info sets m_delayTransition holds
/// the next state change until AllowTransition is called (e.g. by an animation event at the end of
/// its clip).
/// </summary>
[AddComponentMenu("Miscellaneous/Animation Utils/Animation Controller")]
public class AnimationController : MonoBehaviour, IMetaStateControlled
{
	public AnimationControllerInfo[] m_stateInfo = new AnimationControllerInfo[0];

	protected MetaState m_controller;
	protected bool m_delayTransition;
	protected bool m_waiting;

	public MetaState Controller
	{
		get
		{
			if (!m_controller)
				m_controller = MetaState.FindController(transform);
			return m_controller;
		}
		set { m_controller = value; }
	}

	/// <summary>
	/// Releases a held transition.
	/// </summary>
	public void AllowTransition()
	{
		m_waiting = false;
	}

	public void OnMetaStateChange()
	{
		if (Controller.State >= m_stateInfo.Length)
		{
			Debug.LogWarning(name + " lacks info for state " + Controller.State + ", is it synced?");
			return;
		}

		if (m_delayTransition)
		{
			// One held transition at a time; it plays whichever state is current when released.
			if (!m_waiting)
				StartCoroutine(_DelayTransition());
		}
		else
		{
			PlayCurrentState();
		}
	}

	public void SyncToMetaState()
	{
		if (Controller != null)
		{
			Controller.StandardSync(this, ref m_stateInfo);
		}
	}

	protected IEnumerator _DelayTransition()
	{
		m_waiting = true;
		while (m_waiting)
		{
			yield return null;
		}
		PlayCurrentState();
	}

	protected void PlayCurrentState()
	{
		AnimationControllerInfo info = m_stateInfo[Controller.State];
		m_delayTransition = info.m_delayTransition;
		if (!string.IsNullOrEmpty(info.m_clipName))
		{
			animation.CrossFade(info.m_clipName);
		}
	}
}

/// <summary>
/// The clip a state plays, and whether it holds the next transition.
/// </summary>
[Serializable]
public class AnimationControllerInfo : IMetaStateLinked
{
	public int msiID;
	public string m_clipName = string.Empty;
	public bool m_delayTransition;

	public int StateID { get { return msiID; } set { msiID = value; } }
}

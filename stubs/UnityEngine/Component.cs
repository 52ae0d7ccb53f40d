// Part of the engine stand-in (UnityEngine, Unity 4 API): Component and Behaviour.
using System;

namespace UnityEngine
{
	/// <summary>Something attached to a GameObject; shortcuts to its siblings.</summary>
	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_Awoken, m_EnableCalled, m_Started;
		internal virtual void EngineStart() { }

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		/// <summary>
		/// Only compares strings: an undefined tag just gives false here, while Unity also logs an
		/// error for it.
		/// </summary>
		public bool CompareTag(string t) { return m_GameObject.tag == t; }
		public Renderer renderer { get { return m_GameObject.renderer; } }
		public Collider collider { get { return m_GameObject.collider; } }
		public Animation animation { get { return m_GameObject.animation; } }
		public AudioSource audio { get { return m_GameObject.audio; } }
		public ParticleEmitter particleEmitter { get { return m_GameObject.particleEmitter; } }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, options); }
	}

	/// <summary>A component that can be enabled; OnEnable/OnDisable follow the flag while its object is active.</summary>
	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (value == m_Enabled) return;
				m_Enabled = value;
				if (m_GameObject == null || !m_GameObject.activeInHierarchy || !m_Awoken) return;
				if (value && !m_EnableCalled) { m_EnableCalled = true; Host.Call(this, "OnEnable"); }
				else if (!value && m_EnableCalled) { m_EnableCalled = false; Host.Call(this, "OnDisable"); }
			}
		}
	}
}

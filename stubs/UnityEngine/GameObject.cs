// Part of the engine stand-in (UnityEngine, Unity 4 API): GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>An object in the scene: a Transform, components, active flag, layer and tag.</summary>
	public sealed class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true, m_DontDestroy, m_IsAsset;
		Transform m_Transform;
		/// <summary>
		/// Any int is kept here; Unity rejects layers outside 0 to 31 with an error.
		/// </summary>
		public int layer;
		/// <summary>
		/// Any string can be assigned here; Unity throws when the tag is not defined in the tag
		/// manager.
		/// </summary>
		public string tag = "Untagged";

		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true) { foreach (var t in components) AddComponent(t); }
		internal GameObject(string name, bool _)
		{
			m_Name = name;
			m_Transform = new Transform { m_GameObject = this };
			m_Components.Add(m_Transform);
			Host.s_Objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_Transform; } }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy { get { return m_ActiveSelf && !m_Destroyed && !m_IsAsset && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value) { if (value != m_ActiveSelf) Host.ChangeActive(this, () => m_ActiveSelf = value); }
		public void SetActiveRecursively(bool state) { Host.ChangeActive(this, () => { foreach (var g in Host.Subtree(this)) g.m_ActiveSelf = state; }); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.m_Type0 != null && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (activeInHierarchy) Host.Awaken(this, false);
			return c;
		}

		public Component GetComponent(Type type) { foreach (var c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c; return null; }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type type) { var l = new List<Component>(); foreach (var c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) l.Add(c); return l.ToArray(); }
		public T[] GetComponents<T>() { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c); }
		public Component GetComponentInChildren(Type type)
		{
			foreach (var g in Host.Subtree(this)) if (g.activeInHierarchy) { var c = g.GetComponent(type); if (c != null) return c; }
			return null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var l = new List<Component>();
			foreach (var g in Host.Subtree(this)) if (includeInactive || g.activeInHierarchy) l.AddRange(g.GetComponents(type));
			return l.ToArray();
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Host.Send(new[] { this }, methodName, value, options); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Host.Send(Host.Subtree(this), methodName, parameter, options); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (var g in Host.s_Objects.ToArray())
			{
				if (g.m_Destroyed || g.m_Name != parts[0] || (rooted && g.m_Transform.m_Parent != null)) continue;
				var t = parts.Length > 1 ? g.m_Transform.Find(parts[1]) : g.m_Transform;
				if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
			}
			return null;
		}
		/// <summary>
		/// An undefined tag just yields an empty array here, while Unity throws for it.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Host.s_Objects.FindAll(g => !g.m_Destroyed && g.tag == tag && g.activeInHierarchy).ToArray(); }
	}
}

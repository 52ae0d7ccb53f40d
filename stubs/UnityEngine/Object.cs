// Part of the engine stand-in (UnityEngine, Unity 4 API): the base Object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Base of every engine object: a name, and `==`/bool treating a destroyed object as null.</summary>
	public class Object
	{
		static int s_NextId;
		internal bool m_Destroyed;
		internal string m_Name = "";
		int m_Id = ++s_NextId;

		public string name
		{
			get { var c = this as Component; return c != null && c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name; }
			set { var c = this as Component; if (c != null && c.m_GameObject != null) c.m_GameObject.m_Name = value; else m_Name = value; }
		}
		public HideFlags hideFlags { get; set; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && IsNull(this); }
		public override int GetHashCode() { return m_Id; }

		internal static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }
		public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Host.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Host.DestroyNow(obj, true); }
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null); }
		internal Object ShallowCopy() { var o = (Object)MemberwiseClone(); o.m_Id = ++s_NextId; o.CloneFixup(); return o; }
		/// <summary>Gives a fresh copy its own mutable collections.</summary>
		internal virtual void CloneFixup() { }

		public static Object[] FindObjectsOfType(Type type) { var l = Host.FindAll(type); var a = (Object[])Array.CreateInstance(type, l.Count); l.CopyTo(a); return a; }
		public static T[] FindObjectsOfType<T>() where T : Object { return Host.FindAll(typeof(T)).ConvertAll(o => (T)o).ToArray(); }
		public static Object FindObjectOfType(Type type) { var l = Host.FindAll(type); return l.Count > 0 ? l[0] : null; }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
	}

	/// <summary>Clones objects for Instantiate: a GameObject with its children and components, references remapped into the clone.</summary>
	static class Cloner
	{
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original as GameObject ?? (original is Component ? ((Component)original).m_GameObject : null);
			if (srcGo == null)
			{
				var o = original.ShallowCopy();
				o.m_Name = original.m_Name + "(Clone)";
				if (o is ScriptableObject) Host.s_Scriptables.Add((ScriptableObject)o);
				return o;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var root = CloneTree(srcGo, null, map);
			root.m_Name = srcGo.m_Name + "(Clone)";
			if (pos.HasValue) root.transform.position = pos.Value;
			if (rot.HasValue) root.transform.rotation = rot.Value;
			foreach (var kv in new List<KeyValuePair<object, object>>(map))
			{
				var src = kv.Key as Component;
				if (src == null || src is Transform) continue;
				var dst = (Component)kv.Value;
				// Unlike Unity, which copies only serialized fields (public or marked
				// SerializeField, and not NonSerialized) and leaves the rest at their defaults,
				// this stub copies every non-readonly instance field down to MonoBehaviour,
				// private ones included.
				for (var t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
					foreach (var f in t.GetFields(All))
						if (!f.IsInitOnly) { var v = Copy(f.GetValue(src), map); if (v != Skip) f.SetValue(dst, v); }
				if (src is Behaviour) ((Behaviour)dst).m_Enabled = ((Behaviour)src).m_Enabled;
				dst.CloneFixup();
			}
			Host.Awaken(root, true);
			return original is Component ? (Object)map[original] : root;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(src.m_Name, true);
			map[src] = go;
			go.m_ActiveSelf = src.m_ActiveSelf; go.layer = src.layer; go.tag = src.tag;
			Transform st = src.transform, dt = go.transform;
			map[st] = dt;
			dt.m_Parent = parent; if (parent != null) parent.m_Children.Add(dt);
			dt.m_LocalPosition = st.m_LocalPosition; dt.m_LocalRotation = st.m_LocalRotation; dt.m_LocalScale = st.m_LocalScale;
			foreach (var c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_GameObject = go; go.m_Components.Add(n); map[c] = n;
			}
			foreach (var ch in st.m_Children.ToArray()) CloneTree(ch.gameObject, dt, map);
			return go;
		}

		static readonly object Skip = new object();
		static object Elem(object e, Dictionary<object, object> map) { var x = Copy(e, map); return x == Skip ? e : x; }
		/// <summary>The value for the clone: Objects remapped, arrays/lists/[Serializable] classes copied; other references (dictionaries, delegates...) are not copied (Skip), as Unity does not serialize them.</summary>
		static object Copy(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			object m;
			if (map.TryGetValue(v, out m)) return m;
			if (v is Object) return v;
			var t = v.GetType();
			if (t.IsArray)
			{
				var a = (Array)v; var n = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = n;
				for (int i = 0; i < a.Length; i++) n.SetValue(Elem(a.GetValue(i), map), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)v; var n = (IList)Activator.CreateInstance(t);
				map[v] = n;
				foreach (var e in l) n.Add(Elem(e, map));
				return n;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !t.Assembly.FullName.StartsWith("System") && t.Assembly != typeof(object).Assembly && t.GetConstructor(Type.EmptyTypes) != null)
			{
				var n = Activator.CreateInstance(t);
				// In Unity, plain serializable classes are copied by value, so two fields sharing
				// one instance get separate copies in the clone; this stub's map keeps them
				// sharing a single copy.
				map[v] = n;
				for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (var f in bt.GetFields(All)) if (!f.IsInitOnly) { var x = Copy(f.GetValue(v), map); if (x != Skip) f.SetValue(n, x); }
				return n;
			}
			return Skip;
		}
	}
}

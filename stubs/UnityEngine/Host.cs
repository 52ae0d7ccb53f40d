// Part of the engine stand-in (UnityEngine, Unity 4 API): Host, the driver that runs the frame loop and feeds input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>A control recorded during the last OnGUI pass (screen space, origin top-left, after GUI.matrix).</summary>
	public class GUIControl
	{
		public string Kind, Text, Style, Name;
		public Rect Rect;
		public bool Enabled = true;
		public override string ToString() { return Kind + " \"" + Text + "\" " + Rect; }
	}

	/// <summary>Drives the engine stand-in: frames, time, input, GUI clicks, scenes, application events.</summary>
	public static class Host
	{
		internal static List<GameObject> s_Objects = new List<GameObject>();
		internal static List<ScriptableObject> s_Scriptables = new List<ScriptableObject>();
		internal static List<Coroutine> s_Coroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, double>> s_PendingDestroy = new List<KeyValuePair<Object, double>>();
		static List<KeyValuePair<string, Action>> s_Scenes = new List<KeyValuePair<string, Action>>();
		internal static string s_PendingLevel;
		internal static double s_Time, s_Unscaled;
		static string s_DataPath;

		/// <summary>Game seconds per frame (times Time.timeScale).</summary>
		public static float FrameTime = 0.05f;
		public static readonly List<string> OpenedUrls = new List<string>();
		public static bool QuitRequested;
		public static NetworkReachability Reachability = NetworkReachability.NotReachable;
		/// <summary>Exceptions thrown by scripts during messages and coroutines (logged, then the frame goes on as in Unity).</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		/// <summary>Every Debug.Log* message, prefixed "Log: ", "Warning: " or "Error: ".</summary>
		public static readonly List<string> Logs = new List<string>();
		/// <summary>When true Debug output is only kept in Logs, not written to standard error.</summary>
		public static bool Quiet;
		/// <summary>Touches Input reports (empty: a desktop has none).</summary>
		public static readonly List<Touch> Touches = new List<Touch>();
		public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
		/// <summary>The desktop's resolution, which Screen.currentResolution answers (1920x1080 until set; Reset puts it back).</summary>
		public static Resolution Desktop = new Resolution { width = 1920, height = 1080, refreshRate = 60 };
		public static IList<GUIControl> Drawn { get { return GUI.s_Drawn; } }

		/// <summary>The repo's data/ folder: walks up from the program's folder to the one holding data/Resources.</summary>
		public static string DataPath
		{
			get
			{
				if (s_DataPath != null) return s_DataPath;
				for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
					if (Directory.Exists(Path.Combine(d.FullName, "data", "Resources"))) return s_DataPath = Path.Combine(d.FullName, "data");
				return s_DataPath = Path.Combine(Directory.GetCurrentDirectory(), "data");
			}
			set { s_DataPath = value; }
		}

		/// <summary>Destroys every object without callbacks and puts the engine back to its start state.</summary>
		public static void Reset()
		{
			foreach (var g in s_Objects) { g.m_Destroyed = true; foreach (var c in g.m_Components) c.m_Destroyed = true; }
			foreach (var s in s_Scriptables) s.m_Destroyed = true;
			s_Objects.Clear(); s_Scriptables.Clear(); s_Coroutines.Clear(); s_PendingDestroy.Clear(); s_Scenes.Clear();
			s_PendingLevel = null; s_Time = s_Unscaled = 0; Time.s_FrameCount = 0; Time.timeScale = 1f; Time.s_DeltaTime = 0;
			Input.Reset(); GUI.Reset(); Touches.Clear(); OpenedUrls.Clear(); QuitRequested = false; Errors.Clear(); Logs.Clear();
			Screen.Reset(); Desktop = new Resolution { width = 1920, height = 1080, refreshRate = 60 }; Application.s_LoadedLevelName = ""; Application.s_LoadedLevel = 0;
			Resources.s_Cache.Clear(); PlayerPrefs.DeleteAll(); Reachability = NetworkReachability.NotReachable;
			AudioListener.pause = false; s_Contacts.Clear();
		}

		// ---- contacts (no Rigidbody in the stand-in: any two colliders touch) ----
		static HashSet<KeyValuePair<Collider, Collider>> s_Contacts = new HashSet<KeyValuePair<Collider, Collider>>();
		/// <summary>Overlapping enabled colliders: a new pair gets OnTriggerEnter(other) on both objects if one is a trigger,
		/// else OnCollisionEnter(Collision naming the other); a pair that stopped overlapping while both stay enabled gets
		/// OnTriggerExit or OnCollisionExit.</summary>
		static void Contacts()
		{
			var cs = AllComponents<Collider>().FindAll(c => c.m_Enabled);
			var bs = cs.ConvertAll(c => c.bounds);
			var now = new HashSet<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < cs.Count; i++)
				for (int j = i + 1; j < cs.Count; j++)
					if (bs[i].Intersects(bs[j])) now.Add(new KeyValuePair<Collider, Collider>(cs[i], cs[j]));
			// Only Enter and Exit messages are sent here. A pair that keeps overlapping gets no
			// OnTriggerStay or OnCollisionStay, unlike Unity, which sends those on every physics
			// step.
			foreach (var p in now) if (!s_Contacts.Contains(p)) Touch(p, "Enter");
			foreach (var p in s_Contacts) if (!now.Contains(p) && cs.Contains(p.Key) && cs.Contains(p.Value)) Touch(p, "Exit");
			s_Contacts = now;
		}
		static void Touch(KeyValuePair<Collider, Collider> p, string phase)
		{
			bool t = p.Key.isTrigger || p.Value.isTrigger;
			string message = (t ? "OnTrigger" : "OnCollision") + phase;
			Send(new[] { p.Key.gameObject }, message, t ? (object)p.Value : new Collision { collider = p.Value }, SendMessageOptions.DontRequireReceiver);
			Send(new[] { p.Value.gameObject }, message, t ? (object)p.Key : new Collision { collider = p.Key }, SendMessageOptions.DontRequireReceiver);
		}

		// ---- frames ----
		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
		/// <summary>Runs the frames that make up this many seconds at Host.FrameTime (unscaled, so it ends even at timeScale 0).</summary>
		public static void RunFor(float seconds) { Frames(Mathf.CeilToInt(seconds / FrameTime - 1e-3f)); }
		public static void Frame()
		{
			Time.s_FrameCount++;
			Input.BeginFrame();
			// Time.deltaTime is a fixed step here: FrameTime times timeScale, so 0.05 s at scale 1
			// and 0 at scale 0. Unity instead measures the real time that passed between frames.
			Time.s_DeltaTime = FrameTime * Time.timeScale;
			s_Time += Time.s_DeltaTime; s_Unscaled += FrameTime;
			foreach (var b in Alive<Behaviour>())
				if (!b.m_Started && b.m_Awoken && IsAlive(b)) { b.m_Started = true; if (b is MonoBehaviour) Call(b, "Start"); else b.EngineStart(); }
			// Contacts are checked once per frame, and this loop never calls FixedUpdate. Unity
			// runs FixedUpdate and its physics callbacks on a separate fixed timestep.
			Contacts();
			foreach (var b in Alive<MonoBehaviour>()) if (b.m_Started && IsAlive(b)) Call(b, "Update");
			ResumeCoroutines();
			foreach (var a in Alive<Animation>()) a.Tick(Time.s_DeltaTime);
			// Audio sources are advanced by the scaled delta, so at timeScale 0 they are ticked by
			// zero. In Unity, audio keeps playing whatever timeScale is.
			foreach (var a in Alive<AudioSource>()) a.Tick(Time.s_DeltaTime);
			foreach (var c in AllComponents<ParticleEmitter>()) c.Tick(Time.s_DeltaTime);
			foreach (var b in Alive<MonoBehaviour>()) if (b.m_Started && IsAlive(b)) Call(b, "LateUpdate");
			foreach (var cam in Alive<Camera>()) foreach (var b in cam.GetComponents<MonoBehaviour>()) { var m = b.GetType().GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic); if (m != null && b.m_Started && IsAlive(b)) try { m.Invoke(b, new object[] { new RenderTexture(Screen.width, Screen.height, 24), null }); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException); } }
			GUI.RunPass(Alive<MonoBehaviour>().Where(b => Methods(b.GetType(), "OnGUI").Length > 0).OrderByDescending(b => b.m_GuiDepth).ToList());
			foreach (var d in s_PendingDestroy.ToArray())
				if (d.Value <= s_Time + 1e-5) { s_PendingDestroy.Remove(d); if (!d.Key.m_Destroyed) DestroyNow(d.Key, true); }
			if (s_PendingLevel != null) { var l = s_PendingLevel; s_PendingLevel = null; LoadLevelNow(l); }
			Input.EndFrame();
		}

		internal static bool IsAlive(Component c) { return !c.m_Destroyed && c.m_GameObject.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).m_Enabled); }
		internal static List<T> AllComponents<T>() where T : Component
		{
			var l = new List<T>();
			foreach (var g in s_Objects.ToArray()) if (g.activeInHierarchy) foreach (var c in g.m_Components.ToArray()) if (c is T && !c.m_Destroyed) l.Add((T)c);
			return l;
		}
		internal static List<T> Alive<T>() where T : Component { return AllComponents<T>().FindAll(c => IsAlive(c)); }
		internal static List<GameObject> Subtree(GameObject g)
		{
			var l = new List<GameObject> { g };
			for (int i = 0; i < l.Count; i++) foreach (var c in l[i].transform.m_Children) l.Add(c.m_GameObject);
			return l;
		}
		internal static List<Object> FindAll(Type t)
		{
			var l = new List<Object>();
			foreach (var g in s_Objects.ToArray())
			{
				if (g.m_Destroyed || !g.activeInHierarchy) continue;
				if (t.IsInstanceOfType(g)) l.Add(g);
				foreach (var c in g.m_Components) if (!c.m_Destroyed && t.IsInstanceOfType(c)) l.Add(c);
			}
			foreach (var s in s_Scriptables) if (!s.m_Destroyed && t.IsInstanceOfType(s)) l.Add(s);
			return l;
		}
		internal static Type FindType(string name)
		{
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
			{
				var t = a.GetType(name);
				if (t != null) return t;
				try { t = a.GetTypes().FirstOrDefault(x => x.Name == name); } catch (ReflectionTypeLoadException) { }
				if (t != null) return t;
			}
			return null;
		}

		// ---- lifecycle ----
		/// <summary>Makes an object a prefab: an asset outside the scene that Instantiate copies into it.</summary>
		public static GameObject Prefab(GameObject g) { g.m_IsAsset = true; return g; }
		internal static void ChangeActive(GameObject g, Action change)
		{
			var sub = Subtree(g); var before = sub.ConvertAll(x => x.activeInHierarchy);
			change();
			for (int i = 0; i < sub.Count; i++)
			{
				bool now = sub[i].activeInHierarchy;
				if (before[i] && !now) Deactivate(sub[i]);
				else if (!before[i] && now) Awaken(sub[i], false);
			}
		}
		internal static void Awaken(GameObject g, bool recursive)
		{
			foreach (var go in recursive ? Subtree(g) : new List<GameObject> { g })
				foreach (var c in go.m_Components.ToArray())
				{
					if (c.m_Destroyed || !go.activeInHierarchy) continue;
					if (!c.m_Awoken) { c.m_Awoken = true; Call(c, "Awake"); }
					var b = c as Behaviour;
					if (b != null && b.m_Enabled && !b.m_EnableCalled && !b.m_Destroyed && go.activeInHierarchy) { b.m_EnableCalled = true; Call(b, "OnEnable"); }
				}
		}
		static void Deactivate(GameObject g)
		{
			foreach (var c in g.m_Components.ToArray())
			{
				if (c.m_EnableCalled) { c.m_EnableCalled = false; Call(c, "OnDisable"); }
				if (c is MonoBehaviour) ((MonoBehaviour)c).StopAllCoroutines();
			}
		}
		internal static void ScheduleDestroy(Object o, float t) { s_PendingDestroy.Add(new KeyValuePair<Object, double>(o, s_Time + t)); }
		internal static void DestroyNow(Object o, bool callbacks)
		{
			var g = o as GameObject;
			if (g != null)
			{
				var sub = Subtree(g);
				if (callbacks) foreach (var x in sub) { if (x.activeInHierarchy) Deactivate(x); foreach (var c in x.m_Components.ToArray()) if (c.m_Awoken && !c.m_Destroyed) Call(c, "OnDestroy"); }
				if (g.transform.m_Parent != null) g.transform.m_Parent.m_Children.Remove(g.transform);
				g.transform.m_Parent = null;
				foreach (var x in sub) { foreach (var c in x.m_Components) Kill(c); x.m_Destroyed = true; s_Objects.Remove(x); }
				return;
			}
			var comp = o as Component;
			if (comp != null)
			{
				if (comp is Transform) { Debug.LogError("Can't destroy Transform component of '" + comp.name + "'."); return; }
				if (callbacks) { if (comp.m_EnableCalled) { comp.m_EnableCalled = false; Call(comp, "OnDisable"); } if (comp.m_Awoken) Call(comp, "OnDestroy"); }
				Kill(comp); comp.m_GameObject.m_Components.Remove(comp);
				return;
			}
			if (callbacks && o is ScriptableObject) Call(o, "OnDestroy");
			o.m_Destroyed = true;
			if (o is ScriptableObject) s_Scriptables.Remove((ScriptableObject)o);
		}
		static void Kill(Component c)
		{
			c.m_Destroyed = true;
			if (c is MonoBehaviour) ((MonoBehaviour)c).StopAllCoroutines();
		}

		// ---- messages ----
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		internal static MethodInfo[] Methods(Type t, string name)
		{
			Dictionary<string, MethodInfo[]> d; MethodInfo[] r;
			if (!s_Methods.TryGetValue(t, out d)) s_Methods[t] = d = new Dictionary<string, MethodInfo[]>();
			if (d.TryGetValue(name, out r)) return r;
			var l = new List<MethodInfo>();
			for (var bt = t; bt != null && bt != typeof(MonoBehaviour) && bt != typeof(ScriptableObject) && bt != typeof(Behaviour) && bt != typeof(Component) && bt != typeof(Object); bt = bt.BaseType)
				foreach (var m in bt.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1
						&& !l.Exists(x => x.GetParameters().Select(p => p.ParameterType).SequenceEqual(m.GetParameters().Select(p => p.ParameterType))))
						l.Add(m);
			return d[name] = l.ToArray();
		}
		/// <summary>Calls a method by name (public or not); returns its result; found tells whether there was one.</summary>
		internal static object Invoke(object target, string name, object arg, bool hasArg, out bool found)
		{
			var ms = Methods(target.GetType(), name);
			found = ms.Length > 0;
			if (!found) return null;
			MethodInfo m = null;
			if (hasArg) m = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && (arg == null || x.GetParameters()[0].ParameterType.IsInstanceOfType(arg)));
			if (m == null) m = ms.FirstOrDefault(x => x.GetParameters().Length == 0) ?? ms[0];
			object[] args = null;
			if (m.GetParameters().Length == 1)
			{
				var pt = m.GetParameters()[0].ParameterType;
				object a = arg;
				if (a == null) a = pt.IsValueType ? Activator.CreateInstance(pt) : null;
				else if (!pt.IsInstanceOfType(a) && a is IConvertible) { try { a = Convert.ChangeType(a, pt); } catch (Exception) { } }
				args = new[] { a };
			}
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}
		internal static object Invoke(object target, string name, object arg, bool hasArg) { bool f; return Invoke(target, name, arg, hasArg, out f); }
		/// <summary>Sends a message: an IEnumerator result starts as a coroutine (as in Unity).</summary>
		internal static bool Call(object target, string name, object arg = null, bool hasArg = false)
		{
			if (target is Component && !(target is MonoBehaviour)) return false;
			bool found; var r = Invoke(target, name, arg, hasArg, out found);
			if (r is IEnumerator && target is MonoBehaviour) StartCoroutine((MonoBehaviour)target, (IEnumerator)r, name);
			return found;
		}
		internal static void Send(IEnumerable<GameObject> targets, string name, object value, SendMessageOptions options)
		{
			bool any = false;
			foreach (var g in targets.ToList())
				if (!g.m_Destroyed && g.activeInHierarchy)
					foreach (var c in g.m_Components.ToArray())
						if (c is MonoBehaviour && !c.m_Destroyed && Call(c, name, value, value != null)) any = true;
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}
		static void SendAll(string name, object arg, bool hasArg) { foreach (var b in Alive<MonoBehaviour>()) if (!b.m_Destroyed) Call(b, name, arg, hasArg); }

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator e, string name)
		{
			if (owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
			{ Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!", owner); return null; }
			var c = new Coroutine { m_Owner = owner, m_Name = name };
			c.m_Stack.Push(e);
			s_Coroutines.Add(c);
			Step(c);
			return c;
		}
		static void Step(Coroutine c)
		{
			c.m_LastFrame = Time.s_FrameCount; c.m_WaitFor = null; c.m_ResumeAt = 0;
			while (!c.m_Done)
			{
				var top = c.m_Stack.Peek(); bool more;
				try { more = top.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); c.m_Done = true; break; }
				if (c.m_Done) break;
				if (!more) { c.m_Stack.Pop(); if (c.m_Stack.Count == 0) c.m_Done = true; continue; }
				var y = top.Current;
				if (y is IEnumerator) { c.m_Stack.Push((IEnumerator)y); continue; }
				// Any yielded value that is not an IEnumerator, a Coroutine or a WaitForSeconds
				// just waits for the next frame's resume, which comes after Update. That includes
				// null and WaitForEndOfFrame, whereas Unity resumes WaitForEndOfFrame later in the
				// same frame.
				if (y is Coroutine) { if (!((Coroutine)y).m_Done) c.m_WaitFor = (Coroutine)y; }
				else if (y is WaitForSeconds) c.m_ResumeAt = s_Time + ((WaitForSeconds)y).m_Seconds;
				// The list is kept in the order the waits began: due coroutines wake in that order.
				s_Coroutines.Remove(c); s_Coroutines.Add(c);
				return;
			}
		}
		static void ResumeCoroutines()
		{
			foreach (var c in s_Coroutines.ToArray())
			{
				if (c.m_Done) continue;
				if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.activeInHierarchy) { c.m_Done = true; continue; }
				if (c.m_LastFrame >= Time.s_FrameCount || (c.m_WaitFor != null && !c.m_WaitFor.m_Done) || c.m_ResumeAt > s_Time + 1e-5) continue;
				Step(c);
			}
			s_Coroutines.RemoveAll(c => c.m_Done);
		}

		// ---- input ----
		public static void MouseMove(Vector2 screen) { Input.s_MousePosition = new Vector3(screen.x, screen.y, 0); }
		public static void MouseDown(int button = 0) { Input.s_PendingDown[button] = true; }
		public static void MouseUp(int button = 0) { Input.s_PendingUp[button] = true; }
		public static void Click(Vector2 screen) { MouseMove(screen); MouseDown(); Frame(); MouseUp(); Frame(); }
		public static void ClickWorld(Vector3 world)
		{
			var cam = Camera.main;
			if (cam == null) throw new InvalidOperationException("ClickWorld needs an enabled camera");
			Click(cam.WorldToScreenPoint(world));
		}
		public static void Drag(Vector2 from, Vector2 to, int steps)
		{
			MouseMove(from); MouseDown(); Frame();
			for (int i = 1; i <= steps; i++) { MouseMove(Vector2.Lerp(from, to, i / (float)steps)); Frame(); }
			MouseUp(); Frame();
		}
		public static void KeyDown(KeyCode key) { Input.s_PendingKeys.Add(new KeyValuePair<KeyCode, bool>(key, true)); }
		public static void KeyUp(KeyCode key) { Input.s_PendingKeys.Add(new KeyValuePair<KeyCode, bool>(key, false)); }
		public static void Key(KeyCode key) { KeyDown(key); Frame(); KeyUp(key); Frame(); }
		/// <summary>Text for the focused (or else the first) TextField of the next OnGUI pass; '\b' deletes a character.</summary>
		public static void Type(string text) { GUI.s_Typed += text; }

		// ---- GUI ----
		public static GUIControl Find(string text) { return GUI.s_Drawn.FirstOrDefault(c => c.Text == text); }
		public static void ClickGUI(string text)
		{
			var c = Find(text);
			if (c == null) throw new InvalidOperationException("No GUI control drawn with text \"" + text + "\"");
			ClickGUI(c.Rect);
		}
		public static void ClickGUI(Rect screenRectTopLeft) { var p = screenRectTopLeft.center; Click(new Vector2(p.x, Screen.height - p.y)); }

		// ---- scenes and application ----
		public static void RegisterScene(string name, Action build) { s_Scenes.Add(new KeyValuePair<string, Action>(name, build)); }
		static void LoadLevelNow(string name)
		{
			foreach (var g in s_Objects.ToArray())
				if (!g.m_Destroyed && g.transform.m_Parent == null && !g.m_DontDestroy) DestroyNow(g, true);
			int index = s_Scenes.FindIndex(s => s.Key == name);
			if (index < 0) { Debug.LogWarning("Level '" + name + "' has no registered builder; loading it empty"); s_Scenes.Add(new KeyValuePair<string, Action>(name, null)); index = s_Scenes.Count - 1; }
			Application.s_LoadedLevelName = name; Application.s_LoadedLevel = index;
			if (s_Scenes[index].Value != null) s_Scenes[index].Value();
			SendAll("OnLevelWasLoaded", index, true);
		}
		public static void Focus(bool focus) { SendAll("OnApplicationFocus", focus, true); }
		public static void Pause(bool pause) { SendAll("OnApplicationPause", pause, true); }
		/// <summary>
		/// This only sends OnApplicationQuit and sets QuitRequested, and frames keep running
		/// afterwards. A built Unity player shuts down after Application.Quit.
		/// </summary>
		internal static void Quit() { SendAll("OnApplicationQuit", null, false); QuitRequested = true; }
	}
}

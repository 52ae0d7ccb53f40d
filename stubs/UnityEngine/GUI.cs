// Part of the engine stand-in (UnityEngine, Unity 4 API): immediate-mode GUI; each OnGUI pass records the controls drawn (Host.Drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Immediate-mode GUI: controls are recorded with their screen rects; buttons react to the Host's clicks.</summary>
	public class GUI
	{
		internal static List<GUIControl> s_Drawn = new List<GUIControl>();
		internal static string s_Typed = "", s_Focus, s_NextName;
		static GUIControl s_Hot;
		static bool s_FieldSeen;
		static List<Vector2> s_Offsets = new List<Vector2>();
		static GUISkin s_DefaultSkin = new GUISkin();
		internal static Rect s_LastRect;

		public static Color color = Color.white, contentColor = Color.white;
		public static bool enabled = true;
		public static int depth;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static GUISkin skin { get { return s_Skin ?? s_DefaultSkin; } set { s_Skin = value; } }
		static GUISkin s_Skin;

		internal static void Reset() { s_Drawn.Clear(); s_Typed = ""; s_Focus = s_NextName = null; s_Hot = null; s_DefaultSkin = new GUISkin(); Event.s_Current = null; Event.s_LastMouse = Vector2.zero; }
		internal static Vector2 Mouse { get { return new Vector2(Input.s_MousePosition.x, Screen.height - Input.s_MousePosition.y); } }

		/// <summary>One OnGUI pass over the given behaviours (back to front), then the pressed control becomes hot.</summary>
		internal static void RunPass(List<MonoBehaviour> behaviours)
		{
			s_Drawn.Clear(); s_FieldSeen = false;
			Event.s_Current = Event.FromInput();
			foreach (var b in behaviours)
			{
				if (!Host.IsAlive(b)) continue;
				color = contentColor = Color.white; enabled = true; matrix = Matrix4x4.identity; s_Skin = null;
				depth = b.m_GuiDepth; s_Offsets.Clear(); s_NextName = null; GUILayout.Begin();
				Host.Call(b, "OnGUI");
				b.m_GuiDepth = depth;
			}
			if (Input.s_Down[0])
			{
				s_Hot = null;
				for (int i = s_Drawn.Count - 1; i >= 0 && s_Hot == null; i--)
				{
					var c = s_Drawn[i];
					if (c.Enabled && (c.Kind == "Button" || c.Kind == "Toggle" || c.Kind == "TextField" || c.Kind == "Slider") && c.Rect.Contains(Mouse)) s_Hot = c;
				}
				if (s_Hot != null && s_Hot.Kind == "TextField") s_Focus = s_Hot.Name;
			}
			else if (Input.s_Up[0] || !Input.s_Held[0]) s_Hot = null;
			s_Typed = "";
			Event.s_Current = null;
		}

		internal static Rect ToScreen(Rect r)
		{
			foreach (var o in s_Offsets) { r.x += o.x; r.y += o.y; }
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.xMin, r.yMin, 0)), b = matrix.MultiplyPoint3x4(new Vector3(r.xMax, r.yMax, 0));
			return Rect.MinMaxRect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
		}
		internal static GUIControl Record(string kind, Rect r, string text, GUIStyle style, string defStyle)
		{
			s_LastRect = r;
			var c = new GUIControl { Kind = kind, Text = text ?? "", Rect = ToScreen(r), Style = style != null ? style.name : defStyle, Name = s_NextName, Enabled = enabled };
			s_NextName = null;
			s_Drawn.Add(c);
			return c;
		}
		/// <summary>
		/// A press and a release are matched by kind, screen rect and caption rather than by
		/// Unity's control IDs, so a button whose caption or rect changes while it is held never
		/// reports a click here.
		/// </summary>
		static bool Clicked(GUIControl c)
		{
			return c.Enabled && Input.s_Up[0] && s_Hot != null && c.Rect.Contains(Mouse) && s_Hot.Kind == c.Kind && s_Hot.Rect == c.Rect && (s_Hot.Text == c.Text || c.Kind == "Toggle");
		}
		static string TextureName(Texture t) { return t != null ? t.name : ""; }

		public static void Label(Rect r, string text) { Record("Label", r, text, null, "label"); }
		public static void Label(Rect r, string text, GUIStyle style) { Record("Label", r, text, style, "label"); }
		public static void Label(Rect r, Texture image) { Record("Label", r, TextureName(image), null, "label"); }
		public static void Box(Rect r, string text, GUIStyle style = null) { Record("Box", r, text, style, "box"); }
		public static void DrawTexture(Rect r, Texture image) { Record("Texture", r, TextureName(image), null, null); }

		public static bool Button(Rect r, string text) { return Clicked(Record("Button", r, text, null, "button")); }
		public static bool Button(Rect r, string text, GUIStyle style) { return Clicked(Record("Button", r, text, style, "button")); }
		public static bool Toggle(Rect r, bool value, string text, GUIStyle style = null) { if (Clicked(Record("Toggle", r, text, style, "toggle"))) value = !value; return value; }

		public static string TextField(Rect r, string text) { return TextField(r, text, -1, null); }
		/// <summary>Returns the text plus what the Host typed, if this is the focused (or else the first) field.</summary>
		public static string TextField(Rect r, string text, int maxLength, GUIStyle style)
		{
			text = text ?? "";
			string name = s_NextName;
			bool first = !s_FieldSeen; s_FieldSeen = true;
			if (enabled && s_Typed != "" && (s_Focus != null ? name == s_Focus : first))
			{
				foreach (var ch in s_Typed)
					if (ch == '\b') { if (text.Length > 0) text = text.Substring(0, text.Length - 1); }
					else if (ch >= ' ' && (maxLength < 0 || text.Length < maxLength)) text += ch;
				s_Typed = "";
			}
			Record("TextField", r, text, style, "textfield");
			return text;
		}

		public static float HorizontalSlider(Rect r, float value, float left, float right) { return HorizontalSlider(r, value, left, right, null, null); }
		/// <summary>Takes the value at the mouse x while the button is pressed inside its rect.</summary>
		public static float HorizontalSlider(Rect r, float value, float left, float right, GUIStyle slider, GUIStyle thumb)
		{
			var sr = ToScreen(r);
			if (enabled && (Input.s_Down[0] || Input.s_Held[0] || Input.s_Up[0]) && sr.Contains(Mouse) && sr.width > 0)
				value = Mathf.Lerp(left, right, (Mouse.x - sr.x) / sr.width);
			Record("Slider", r, value.ToString("0.###"), slider, "horizontalslider");
			return value;
		}

		/// <summary>
		/// Only shifts later rects by the group origin; Unity also clips the group's controls to
		/// its rect, which nothing here does.
		/// </summary>
		public static void BeginGroup(Rect r) { s_Offsets.Add(new Vector2(r.x, r.y)); }
		public static void EndGroup() { if (s_Offsets.Count > 0) s_Offsets.RemoveAt(s_Offsets.Count - 1); }

		public static void SetNextControlName(string name) { s_NextName = name; }
		public static void FocusControl(string name) { s_Focus = name; }
	}

	/// <summary>The current GUI event of the pass: KeyDown for a key pressed this frame, else mouse down/up/drag, else Repaint.</summary>
	public sealed class Event
	{
		internal static Event s_Current;
		internal static Vector2 s_LastMouse;
		public static Event current { get { return s_Current; } set { s_Current = value; } }
		public EventType type;
		public KeyCode keyCode;
		public Vector2 mousePosition, delta;
		public Event() { }
		public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
		public void Use() { type = EventType.Used; }
		internal static Event FromInput()
		{
			var e = new Event { mousePosition = GUI.Mouse, type = EventType.Repaint };
			e.delta = e.mousePosition - s_LastMouse; s_LastMouse = e.mousePosition;
			// Each pass gets one event: the first key pressed this frame wins, so further keys and
			// a mouse press in the same frame never appear as Event.current; Unity runs Layout and
			// Repaint passes plus one pass per input event.
			foreach (var k in Input.s_KeysDown) { e.type = EventType.KeyDown; e.keyCode = k; return e; }
			for (int b = 0; b < 3; b++) if (Input.s_Down[b]) { e.type = EventType.MouseDown; return e; }
			for (int b = 0; b < 3; b++) if (Input.s_Up[b]) { e.type = EventType.MouseUp; return e; }
			foreach (var k in Input.s_KeysUp) { e.type = EventType.KeyUp; e.keyCode = k; return e; }
			if (e.delta != Vector2.zero) e.type = Input.s_Held[0] ? EventType.MouseDrag : EventType.MouseMove;
			return e;
		}
		public override string ToString() { return "Event:" + type + (isKey ? " " + keyCode : ""); }
	}
}

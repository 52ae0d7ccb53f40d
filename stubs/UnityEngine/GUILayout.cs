// Part of the engine stand-in (UnityEngine, Unity 4 API): GUILayout (plain row/column layout), GUIStyle, GUISkin.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A layout option (Width, Height, MinWidth, ...).</summary>
	public sealed class GUILayoutOption
	{
		internal enum Kind { Width, Height, MinWidth, MaxWidth, MinHeight, MaxHeight, ExpandWidth, ExpandHeight }
		internal Kind m_Kind; internal float m_Value;
		internal GUILayoutOption(Kind k, float v) { m_Kind = k; m_Value = v; }
	}

	/// <summary>Automatic layout: controls placed one after another in a plain row or column inside the area; FlexibleSpace adds nothing.</summary>
	public class GUILayout
	{
		class Group { public float X, Y, Used, Cross; public bool Horizontal, Area; public float? W, H; }
		static List<Group> s_Stack = new List<Group>();
		static Group Top { get { return s_Stack[s_Stack.Count - 1]; } }
		internal static void Begin() { s_Stack.Clear(); s_Stack.Add(new Group { Area = true }); }

		static float? Opt(GUILayoutOption[] o, GUILayoutOption.Kind k) { float? v = null; if (o != null) foreach (var x in o) if (x.m_Kind == k) v = x.m_Value; return v; }
		static Rect Place(float w, float h)
		{
			var g = Top;
			var r = new Rect(g.X + (g.Horizontal ? g.Used : 0), g.Y + (g.Horizontal ? 0 : g.Used), w, h);
			g.Used += g.Horizontal ? w : h; g.Cross = Mathf.Max(g.Cross, g.Horizontal ? h : w);
			return r;
		}
		/// <summary>Size from the options, else the style's fixed size, else the default (text length * 9 + 20 by 24).</summary>
		static Rect Layout(string text, Texture image, GUIStyle style, GUILayoutOption[] o, float defWidth = -1)
		{
			float w = Opt(o, GUILayoutOption.Kind.Width) ?? (style != null && style.fixedWidth > 0 ? style.fixedWidth : image != null ? image.width : defWidth >= 0 ? defWidth : (text ?? "").Length * 9 + 20);
			float h = Opt(o, GUILayoutOption.Kind.Height) ?? (style != null && style.fixedHeight > 0 ? style.fixedHeight : image != null ? image.height : 24);
			// Of the size options only Width, Height and MinWidth are read, so controls never
			// stretch to fill the row or area as they can in Unity's GUILayout.
			w = Mathf.Max(w, Opt(o, GUILayoutOption.Kind.MinWidth) ?? 0);
			return Place(w, h);
		}

		public static GUILayoutOption Width(float w) { return new GUILayoutOption(GUILayoutOption.Kind.Width, w); }
		public static GUILayoutOption Height(float h) { return new GUILayoutOption(GUILayoutOption.Kind.Height, h); }
		public static GUILayoutOption MinWidth(float w) { return new GUILayoutOption(GUILayoutOption.Kind.MinWidth, w); }

		public static void BeginArea(Rect r) { BeginArea(r, "", GUIStyle.none); }
		public static void BeginArea(Rect r, GUIStyle style) { BeginArea(r, "", style); }
		public static void BeginArea(Rect r, string text, GUIStyle style)
		{
			// A background box is recorded only when text is given, so BeginArea(r, style) shows
			// nothing here, while Unity draws the style's background.
			if (!string.IsNullOrEmpty(text)) GUI.Box(r, text, style);
			GUI.BeginGroup(r);
			s_Stack.Add(new Group { Area = true, W = r.width, H = r.height });
		}
		public static void EndArea() { if (s_Stack.Count > 1) s_Stack.RemoveAt(s_Stack.Count - 1); GUI.EndGroup(); }

		static void BeginGroup(bool horizontal, GUIStyle style, GUILayoutOption[] o)
		{
			var p = Top;
			float? w = Opt(o, GUILayoutOption.Kind.Width) ?? (style != null && style.fixedWidth > 0 ? style.fixedWidth : (float?)null);
			float? h = Opt(o, GUILayoutOption.Kind.Height) ?? (style != null && style.fixedHeight > 0 ? style.fixedHeight : (float?)null);
			s_Stack.Add(new Group { X = p.X + (p.Horizontal ? p.Used : 0), Y = p.Y + (p.Horizontal ? 0 : p.Used), Horizontal = horizontal, W = w, H = h });
		}
		static void EndGroup()
		{
			if (s_Stack.Count < 2 || Top.Area) return;
			var g = Top; s_Stack.RemoveAt(s_Stack.Count - 1);
			GUI.s_LastRect = Place(g.W ?? (g.Horizontal ? g.Used : g.Cross), g.H ?? (g.Horizontal ? g.Cross : g.Used));
		}
		public static void BeginHorizontal(params GUILayoutOption[] options) { BeginGroup(true, null, options); }
		public static void EndHorizontal() { EndGroup(); }
		public static void BeginVertical(params GUILayoutOption[] options) { BeginGroup(false, null, options); }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { BeginGroup(false, style, options); }
		public static void EndVertical() { EndGroup(); }
		public static void Space(float pixels) { Top.Used += pixels; }
		public static void FlexibleSpace() { }

		public static void Label(string text, params GUILayoutOption[] options) { GUI.Label(Layout(text, null, null, options), text); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Label(Layout(text, null, style, options), text, style); }
		public static void Label(Texture image, params GUILayoutOption[] options) { GUI.Label(Layout(null, image, null, options), image); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Button(Layout(text, null, null, options), text); }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GUI.Toggle(Layout(text, null, null, options), value, text); }
		public static string TextField(string text, params GUILayoutOption[] options) { return GUI.TextField(Layout(text, null, null, options, 120), text); }
		/// <summary>Slider, 100 pixels wide unless an option or style says otherwise.</summary>
		public static float HorizontalSlider(float value, float left, float right, params GUILayoutOption[] options) { return GUI.HorizontalSlider(Layout(null, null, null, options, 100), value, left, right); }
	}

	/// <summary>Rects of the layout.</summary>
	public class GUILayoutUtility
	{
		public static Rect GetLastRect() { return GUI.s_LastRect; }
	}

	/// <summary>Text colour and background of a style state.</summary>
	public sealed class GUIStyleState
	{
		public Color textColor = Color.black;
		internal GUIStyleState Copy() { return (GUIStyleState)MemberwiseClone(); }
	}

	/// <summary>How a control looks: name, fixed size, alignment and text colour.</summary>
	public sealed class GUIStyle
	{
		public string name = "";
		public float fixedWidth, fixedHeight;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			name = other.name; fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight; alignment = other.alignment; normal = other.normal.Copy();
		}
		/// <summary>
		/// A new style is built on every read, so changes made to it are lost; Unity's
		/// GUIStyle.none is one shared instance.
		/// </summary>
		public static GUIStyle none { get { return new GUIStyle { name = "none" }; } }
		public static implicit operator GUIStyle(string name) { return GUI.skin.GetStyle(name); }
		public override string ToString() { return name; }
	}

	/// <summary>A set of styles; GetStyle creates a missing style on demand.</summary>
	public sealed class GUISkin : ScriptableObject
	{
		Dictionary<string, GUIStyle> m_Styles = new Dictionary<string, GUIStyle>(System.StringComparer.OrdinalIgnoreCase);
		/// <summary>
		/// Unity instead warns about an unknown name and returns its error style without storing
		/// anything.
		/// </summary>
		public GUIStyle GetStyle(string name) { GUIStyle s; if (!m_Styles.TryGetValue(name, out s)) m_Styles[name] = s = new GUIStyle { name = name }; return s; }
		GUIStyle Set(string name, GUIStyle s) { s.name = name; m_Styles[name] = s; return s; }
		public GUIStyle box { get { return GetStyle("box"); } set { Set("box", value); } }
	}
}

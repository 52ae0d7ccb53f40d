// Part of the engine stand-in (UnityEngine, Unity 4 API): textures, materials, shaders, meshes, text assets, ScriptableObject, Resources, Graphics.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>Base of textures: size and sampling settings.</summary>
	public class Texture : Object
	{
		internal int m_Width, m_Height;
		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; } = 1;
	}

	/// <summary>A texture with pixels; LoadImage reads the PNG size.</summary>
	public sealed class Texture2D : Texture
	{
		Color[] m_Pixels;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
		/// <summary>
		/// format, mipmap and linear are ignored, and only the size is kept.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) { m_Width = width; m_Height = height; }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) Pixels()[y * m_Width + x] = c; }
		/// <summary>
		/// Out-of-range coordinates are always clamped here, whatever wrapMode is, whereas Unity
		/// repeats them when the wrap mode is Repeat.
		/// </summary>
		public Color GetPixel(int x, int y) { x = Mathf.Clamp(x, 0, m_Width - 1); y = Mathf.Clamp(y, 0, m_Height - 1); return Pixels()[y * m_Width + x]; }
		Color[] Pixels() { if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height) m_Pixels = new Color[m_Width * m_Height]; return m_Pixels; }
		internal override void CloneFixup() { if (m_Pixels != null) m_Pixels = (Color[])m_Pixels.Clone(); }
		public void Apply() { }
		public bool LoadImage(byte[] data)
		{
			m_Pixels = null;
			// Only the PNG header is read: width and height come from the IHDR fields at bytes 16
			// and 20, and no pixels are decoded. JPEG data fails here and leaves an 8x8 texture,
			// whereas Unity decodes JPEG as well.
			if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{ m_Width = ReadBigEndian(data, 16); m_Height = ReadBigEndian(data, 20); return true; }
			m_Width = m_Height = 8;
			return false;
		}
		static int ReadBigEndian(byte[] d, int o) { return d[o] << 24 | d[o + 1] << 16 | d[o + 2] << 8 | d[o + 3]; }
	}

	/// <summary>A render target (nothing is drawn).</summary>
	public sealed class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }
	}

	/// <summary>A shader, known by name.</summary>
	public sealed class Shader : Object
	{
		static Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		/// <summary>
		/// Any name yields a shader, and an unknown name gets a new one, whereas Unity returns null
		/// for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { Shader s; if (!s_Shaders.TryGetValue(name, out s) || s == null) s_Shaders[name] = s = new Shader { m_Name = name }; return s; }
		/// <summary>
		/// Fixed to true, so ImageEffectBase.Start never disables itself for an unsupported shader,
		/// as Unity's can.
		/// </summary>
		public bool isSupported { get { return true; } }
	}

	/// <summary>A material: shader and named properties (colour, textures, floats).</summary>
	public class Material : Object
	{
		Dictionary<string, object> m_Props = new Dictionary<string, object>();
		public Shader shader { get; set; }
		public Material(Shader shader) { this.shader = shader; m_Name = shader != null ? shader.name : ""; }
		public Material(Material source) { shader = source.shader; m_Name = source.m_Name; m_Props = new Dictionary<string, object>(source.m_Props); }
		internal override void CloneFixup() { m_Props = new Dictionary<string, object>(m_Props); }
		internal Material Instance() { var m = new Material(this); m.m_Name = m_Name + " (Instance)"; return m; }
		T Get<T>(string n, T def) { object v; return m_Props.TryGetValue(n, out v) ? (T)v : def; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Color GetColor(string n) { return Get(n, Color.white); }
		public void SetColor(string n, Color c) { m_Props[n] = c; }
		public Texture GetTexture(string n) { return Get<Texture>(n, null); }
		public void SetTexture(string n, Texture t) { m_Props[n] = t; }
	}

	/// <summary>Mesh data; bounds from the vertices.</summary>
	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); RecalculateBounds(); } }
		/// <summary>
		/// triangles, uv and normals hand back the stored array itself, so editing it changes the
		/// mesh, whereas Unity returns a copy. Only vertices copies here.
		/// </summary>
		public int[] triangles { get; set; } = new int[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Bounds bounds { get; set; }
		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
			var b = new Bounds(m_Vertices[0], Vector3.zero);
			foreach (var v in m_Vertices) b.Encapsulate(v);
			bounds = b;
		}
	}

	/// <summary>Holds the mesh of an object.</summary>
	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
	}

	/// <summary>Draws an object (nothing is drawn): enabled, material(s), bounds.</summary>
	public class Renderer : Component
	{
		Material m_Material;
		bool m_Instanced, m_HasBounds;
		Bounds m_Bounds;
		public bool enabled { get; set; } = true;
		/// <summary>The object's own copy of its material (made on first use, as in Unity).</summary>
		public Material material
		{
			get { if (!m_Instanced && m_Material != null) { m_Material = m_Material.Instance(); m_Instanced = true; } return m_Material; }
			set { m_Material = value; m_Instanced = true; }
		}
		public Material sharedMaterial { get { return m_Material; } set { m_Material = value; m_Instanced = false; } }
		/// <summary>World bounds: set ones (following the transform position), else the mesh's, else a point.</summary>
		public Bounds bounds
		{
			get
			{
				if (m_HasBounds) return new Bounds(transform.position + m_Bounds.center, m_Bounds.size);
				var f = GetComponent<MeshFilter>();
				if (f == null || f.sharedMesh == null) return new Bounds(transform.position, Vector3.zero);
				var b = f.sharedMesh.bounds;
				// Rotation only moves the centre: the size is the mesh size times lossyScale, made
				// positive, not the axis-aligned box around the rotated mesh that Unity reports.
				return new Bounds(transform.TransformPoint(b.center), Collider.Abs(Vector3.Scale(b.size, transform.lossyScale)));
			}
			set { m_HasBounds = true; m_Bounds = new Bounds(value.center - transform.position, value.size); }
		}
		internal override void CloneFixup() { m_Instanced = false; }
	}

	/// <summary>Renderer for a MeshFilter's mesh.</summary>
	public class MeshRenderer : Renderer { }

	/// <summary>3D text.</summary>
	public sealed class TextMesh : Component
	{
		public string text = "";
	}

	/// <summary>Legacy particle emitter: counts particles emitted and alive (energy = lifetime in seconds).</summary>
	public sealed class ParticleEmitter : Component
	{
		List<float> m_Deaths = new List<float>();
		float m_Accum;
		public bool emit = true, enabled = true;
		public float minEmission = 50f, maxEmission = 50f, minEnergy = 3f, maxEnergy = 3f;
		public int particleCount { get { return m_Deaths.Count; } }
		public void Emit() { Emit(Mathf.RoundToInt(Random.Range(minEmission, maxEmission))); }
		public void Emit(int count) { for (int i = 0; i < count; i++) m_Deaths.Add(Time.time + Random.Range(minEnergy, maxEnergy)); }
		internal override void CloneFixup() { m_Deaths = new List<float>(); }
		internal void Tick(float dt)
		{
			m_Deaths.RemoveAll(d => d <= Time.time);
			if (!emit || !enabled) return;
			m_Accum += Random.Range(minEmission, maxEmission) * dt;
			int n = (int)m_Accum; m_Accum -= n; Emit(n);
		}
	}

	/// <summary>A text file's contents.</summary>
	public sealed class TextAsset : Object
	{
		byte[] m_Bytes;
		internal TextAsset(string name, byte[] bytes) { m_Name = name; m_Bytes = bytes; }
		public string text { get { return Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF'); } }
		public override string ToString() { return text; }
	}

	/// <summary>An object that is not on a GameObject; Awake/OnEnable called on creation.</summary>
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(string className) { var t = Host.FindType(className); return t != null ? CreateInstance(t) : null; }
		public static ScriptableObject CreateInstance(Type type)
		{
			var o = (ScriptableObject)Activator.CreateInstance(type, true);
			o.m_Name = "";
			Host.s_Scriptables.Add(o);
			Host.Call(o, "Awake"); Host.Call(o, "OnEnable");
			return o;
		}
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}

	/// <summary>Drawing calls; nothing is drawn.</summary>
	public class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
	}

	/// <summary>Loads assets from Host.DataPath/Resources: text (.txt .json .xml .csv .bytes ...) as TextAsset, .png/.jpg as Texture2D, .wav/.ogg as AudioClip.</summary>
	public sealed class Resources
	{
		internal static Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
		static readonly string[] s_Text = { ".txt", ".json", ".xml", ".csv", ".bytes", ".html", ".htm", ".yaml", ".fnt" }, s_Image = { ".png", ".jpg", ".jpeg" }, s_Audio = { ".wav", ".ogg" };
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			var dir = Path.Combine(Host.DataPath, "Resources", Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			foreach (var f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
			{
				var ext = Path.GetExtension(f).ToLowerInvariant();
				if (Path.GetFileNameWithoutExtension(f) != Path.GetFileName(path)) continue;
				Object o;
				if (s_Cache.TryGetValue(f, out o) && o) { if (type.IsInstanceOfType(o)) return o; continue; }
				var name = Path.GetFileNameWithoutExtension(f);
				if (Array.IndexOf(s_Text, ext) >= 0) o = new TextAsset(name, File.ReadAllBytes(f));
				else if (Array.IndexOf(s_Image, ext) >= 0) { var t = new Texture2D(2, 2) { name = name }; t.LoadImage(File.ReadAllBytes(f)); o = t; }
				else if (Array.IndexOf(s_Audio, ext) >= 0) o = new AudioClip(name, AudioLength(File.ReadAllBytes(f), ext));
				else continue;
				s_Cache[f] = o;
				if (type.IsInstanceOfType(o)) return o;
			}
			return null;
		}
		/// <summary>Seconds of sound: from a WAV header, or an Ogg Vorbis last granule position over its sample rate.</summary>
		static float AudioLength(byte[] d, string ext)
		{
			if (ext == ".wav" && d.Length > 44)
			{
				int byteRate = BitConverter.ToInt32(d, 28);
				for (int i = 12; i + 8 <= d.Length; i += 8 + BitConverter.ToInt32(d, i + 4))
					if (Encoding.ASCII.GetString(d, i, 4) == "data") return byteRate > 0 ? BitConverter.ToInt32(d, i + 4) / (float)byteRate : 0f;
				return 0f;
			}
			if (ext == ".ogg" && d.Length > 40)
			{
				int rate = BitConverter.ToInt32(d, 40);
				for (int i = d.Length - 14; i >= 0; i--)
					if (d[i] == 'O' && d[i + 1] == 'g' && d[i + 2] == 'g' && d[i + 3] == 'S') return rate > 0 ? BitConverter.ToInt64(d, i + 6) / (float)rate : 0f;
			}
			return 0f;
		}
	}
}

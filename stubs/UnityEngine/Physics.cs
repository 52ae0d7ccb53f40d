// Part of the engine stand-in (UnityEngine, Unity 4 API): colliders, Physics.Raycast, Camera, Collision.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A collider: enabled flag and world bounds (settable; kept relative to the transform position).</summary>
	public class Collider : Component
	{
		internal bool m_Enabled = true, m_HasBounds;
		internal Bounds m_Bounds;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get; set; }
		public Bounds bounds
		{
			get { return m_HasBounds ? new Bounds(transform.position + m_Bounds.center, m_Bounds.size) : ComputeBounds(); }
			set { m_HasBounds = true; m_Bounds = new Bounds(value.center - transform.position, value.size); }
		}
		internal virtual Bounds ComputeBounds()
		{
			var r = renderer;
			return r != null ? r.bounds : new Bounds(transform.position, Vector3.zero);
		}
		public bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			float d; hit = new RaycastHit();
			if (!bounds.IntersectRay(ray, out d) || d > distance) return false;
			hit = new RaycastHit { collider = this, distance = d, point = ray.GetPoint(d) };
			return true;
		}
		internal static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
	}

	/// <summary>Box: center and size scaled by lossyScale about the transform position.</summary>
	public sealed class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Bounds ComputeBounds() { var s = transform.lossyScale; return new Bounds(transform.position + Vector3.Scale(center, s), Abs(Vector3.Scale(size, s))); }
	}

	/// <summary>Mesh collider: bounds of its mesh (or the renderer's, or set ones).</summary>
	public sealed class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		internal override Bounds ComputeBounds()
		{
			if (sharedMesh == null) return base.ComputeBounds();
			var b = sharedMesh.bounds; var s = transform.lossyScale;
			return new Bounds(transform.TransformPoint(b.center), Abs(Vector3.Scale(b.size, s)));
		}
	}

	/// <summary>Information about a collision: the other collider (the Host sends one for overlapping non-trigger colliders).</summary>
	public class Collision
	{
		public Collider collider { get; set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	/// <summary>Ray casts against the world bounds of enabled colliders on active objects.</summary>
	public class Physics
	{
		public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = ~IgnoreRaycastLayer;

		public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			// As in Unity, a collider that holds the ray's origin is not hit.
			var l = new List<RaycastHit>(); RaycastHit h;
			foreach (var c in Host.AllComponents<Collider>())
				if (c.m_Enabled && !c.bounds.Contains(ray.origin) && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out h, distance)) l.Add(h);
			l.Sort((a, b) => a.distance.CompareTo(b.distance));
			return l.ToArray();
		}
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			var a = RaycastAll(ray, distance, layerMask);
			hit = a.Length > 0 ? a[0] : new RaycastHit();
			return a.Length > 0;
		}
	}

	/// <summary>Orthographic camera, 1 world unit = 1 pixel, screen centre = camera x,y; rays go along +z.</summary>
	public sealed class Camera : Behaviour
	{
		public int cullingMask = -1;
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (var c in Host.Alive<Camera>()) { if (c.CompareTag("MainCamera")) return c; if (first == null) first = c; }
				return first;
			}
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) { var c = transform.position; return new Vector3(c.x + p.x - Screen.width / 2f, c.y + p.y - Screen.height / 2f, c.z + p.z); }
		public Vector3 WorldToScreenPoint(Vector3 p) { var c = transform.position; return new Vector3(p.x - c.x + Screen.width / 2f, p.y - c.y + Screen.height / 2f, p.z - c.z); }
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), Vector3.forward); }
	}
}

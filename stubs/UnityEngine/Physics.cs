// Stand-in for the Unity engine's physics queries and cameras: colliders on layers, overlap, ray
// and sphere casts, trigger messages, and camera conversions between world, viewport and screen.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public Vector3 normal;
		public float distance;

		public Transform transform
		{
			// This is always the collider's own Transform here; Unity's RaycastHit.transform gives
			// the Transform of the attached Rigidbody when there is one.
			get { return collider == null ? null : collider.transform; }
		}
	}

	public class Rigidbody : Component { }

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal bool Live
		{
			get { return enabled && !destroyed && gameObject.activeInHierarchy; }
		}

		internal abstract Vector3 ClosestPoint(Vector3 p);

		// Distance along the ray to the surface grown by radius, or -1.
		internal abstract float Cast(Ray ray, float radius);

		public Bounds bounds
		{
			get
			{
				var b = new Bounds(ClosestPoint(transform.position), Vector3.zero);
				foreach(Vector3 d in new[] { Vector3.right, Vector3.left, Vector3.up, Vector3.down, Vector3.forward, Vector3.back })
					b.Encapsulate(ClosestPoint(transform.position + d * 1e6f));
				return b;
			}
		}

		internal static float SphereCast(Ray ray, Vector3 c, float r)
		{
			Vector3 m = ray.origin - c;
			float b = Vector3.Dot(m, ray.direction);
			float cc = Vector3.Dot(m, m) - r * r;
			if(cc <= 0f)
				return 0f;
			if(b > 0f)
				return -1f;
			float disc = b * b - cc;
			return disc < 0f ? -1f : -b - Mathf.Sqrt(disc);
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

		internal float WorldRadius
		{
			get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); }
		}

		internal override Vector3 ClosestPoint(Vector3 p)
		{
			Vector3 d = p - WorldCenter;
			return d.magnitude <= WorldRadius ? p : WorldCenter + d.normalized * WorldRadius;
		}

		internal override float Cast(Ray ray, float r)
		{
			return SphereCast(ray, WorldCenter, WorldRadius + r);
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;

		void Segment(out Vector3 a, out Vector3 b, out float r)
		{
			Vector3 s = transform.lossyScale;
			Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
			r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.z));
			float half = Mathf.Max(0f, height * Mathf.Abs(s[direction]) / 2f - r);
			Vector3 c = transform.TransformPoint(center);
			Vector3 w = transform.rotation * axis;
			a = c - w * half;
			b = c + w * half;
		}

		internal override Vector3 ClosestPoint(Vector3 p)
		{
			Vector3 a, b;
			float r;
			Segment(out a, out b, out r);
			Vector3 ab = b - a;
			float t = ab.sqrMagnitude > 0f ? Mathf.Clamp01(Vector3.Dot(p - a, ab) / ab.sqrMagnitude) : 0f;
			Vector3 q = a + ab * t;
			Vector3 d = p - q;
			return d.magnitude <= r ? p : q + d.normalized * r;
		}

		internal override float Cast(Ray ray, float radius)
		{
			Vector3 a, b;
			float r;
			Segment(out a, out b, out r);
			float best = -1f;
			// The capsule is cast as 17 spheres spaced along its axis and the nearest hit is kept,
			// so a cast can miss between spheres; Unity casts against the exact capsule.
			for(int i = 0; i <= 16; i++)
			{
				float d = SphereCast(ray, Vector3.Lerp(a, b, i / 16f), r + radius);
				if(d >= 0f && (best < 0f || d < best))
					best = d;
			}
			return best;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override Vector3 ClosestPoint(Vector3 p)
		{
			Vector3 local = transform.InverseTransformPoint(p) - center;
			Vector3 h = size / 2f;
			var clamped = new Vector3(Mathf.Clamp(local.x, -h.x, h.x), Mathf.Clamp(local.y, -h.y, h.y), Mathf.Clamp(local.z, -h.z, h.z));
			return transform.TransformPoint(clamped + center);
		}

		// Slab test in the box's space, with the box grown by the cast's radius.
		internal override float Cast(Ray ray, float radius)
		{
			Vector3 s = transform.lossyScale;
			Vector3 o = Quaternion.Inverse(transform.rotation) * (ray.origin - transform.TransformPoint(center));
			Vector3 d = Quaternion.Inverse(transform.rotation) * ray.direction;
			float tMin = 0f, tMax = float.MaxValue;
			for(int i = 0; i < 3; i++)
			{
				float h = Mathf.Abs(size[i] * s[i]) / 2f + radius;
				if(Mathf.Abs(d[i]) < 1e-8f)
				{
					if(Mathf.Abs(o[i]) > h)
						return -1f;
					continue;
				}
				float t1 = (-h - o[i]) / d[i], t2 = (h - o[i]) / d[i];
				tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
				tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
				if(tMin > tMax)
					return -1f;
			}
			return tMin;
		}
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = -1;
		internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static IEnumerable<Collider> All(int mask)
		{
			return Host.objects.ToList().Where(g => g.activeInHierarchy && (mask & (1 << g.layer)) != 0)
				.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.Live);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			return All(layerMask).Where(c => (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
		}

		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit>();
			foreach(Collider c in All(layerMask))
			{
				// Every cast here skips triggers; Unity's casts hit triggers by default
				// (Physics.queriesHitTriggers).
				if(c.isTrigger)
					continue;
				// A cast that starts inside a collider gets distance 0 here and is reported;
				// Unity's Raycast and SphereCast leave out colliders they start inside.
				float d = c.Cast(ray, radius);
				if(d >= 0f && d <= distance)
				{
					Vector3 centre = ray.GetPoint(d);
					Vector3 point = c.ClosestPoint(centre);
					hits.Add(new RaycastHit { collider = c, distance = d, point = point, normal = (centre - point).normalized });
				}
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static bool SphereCast(Ray ray, float radius, out RaycastHit hit, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = SphereCastAll(ray, radius, distance, layerMask);
			hit = hits.FirstOrDefault();
			return hits.Length > 0;
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return SphereCast(ray, 0f, out hit, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hit, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(new Ray(origin, direction), out hit, distance, layerMask);
		}

		static bool HasBody(Collider c)
		{
			for(Transform t = c.transform; t != null; t = t.parent)
				if(t.GetComponent<Rigidbody>() != null)
					return true;
			return false;
		}

		static bool Overlaps(Collider a, Collider b)
		{
			var sa = a as SphereCollider;
			var sb = b as SphereCollider;
			if(sa != null || sb != null)
			{
				SphereCollider s = sa ?? sb;
				Collider o = sa != null ? b : a;
				return (o.ClosestPoint(s.WorldCenter) - s.WorldCenter).magnitude <= s.WorldRadius;
			}
			// Pairs without a sphere count as overlapping when their axis-aligned bounds meet, so
			// rotated boxes or capsules can touch before their shapes do; Unity tests the real
			// shapes.
			return a.bounds.Intersects(b.bounds);
		}

		// Sends OnTriggerEnter/OnTriggerExit to both sides when a trigger starts or stops touching
		// another collider, one of the two having a Rigidbody, as the engine requires.
		internal static void Step()
		{
			List<Collider> all = All(AllLayers).ToList();
			var now = new HashSet<(Collider, Collider)>();
			for(int i = 0; i < all.Count; i++)
				for(int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && (HasBody(a) || HasBody(b)) && Overlaps(a, b))
						now.Add((a, b));
				}
			// Only entry and exit are sent. Unity also sends OnTriggerStay every frame a pair
			// stays touching, and this stub sends no collision messages at all.
			foreach(var p in now.Where(p => !touching.Contains(p)).ToList())
				Notify(p, "OnTriggerEnter");
			foreach(var p in touching.Where(p => !now.Contains(p)).ToList())
				Notify(p, "OnTriggerExit");
			touching.Clear();
			touching.UnionWith(now);
		}

		static void Notify((Collider, Collider) p, string message)
		{
			if(p.Item1.gameObject && p.Item2)
				Messages.Send(p.Item1.gameObject, message, p.Item2, true);
			if(p.Item2.gameObject && p.Item1)
				Messages.Send(p.Item2.gameObject, message, p.Item1, true);
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public int cullingMask = -1;
		public RenderTexture targetTexture;

		// The engine draws the scene into targetTexture (or the screen) here; this host draws nothing.
		public void Render() { }

		public static Camera main
		{
			get
			{
				return Host.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
					.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
			}
		}

		public float pixelWidth { get { return Screen.width * rect.width; } }
		public float pixelHeight { get { return Screen.height * rect.height; } }
		public float aspect { get { return pixelWidth / pixelHeight; } }

		float HalfHeightAt(float z)
		{
			return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeightAt(local.z);
			return new Vector3(local.x / (h * aspect) / 2f + 0.5f, local.y / h / 2f + 0.5f, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeightAt(v.z);
			var local = new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 ViewportToScreenPoint(Vector3 v)
		{
			return new Vector3(v.x * pixelWidth + rect.x * Screen.width, v.y * pixelHeight + rect.y * Screen.height, v.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 s)
		{
			return new Vector3((s.x - rect.x * Screen.width) / pixelWidth, (s.y - rect.y * Screen.height) / pixelHeight, s.z);
		}

		public Ray ViewportPointToRay(Vector3 v)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			Vector3 far = ViewportToWorldPoint(new Vector3(v.x, v.y, farClipPlane));
			return new Ray(near, far - near);
		}

		public Ray ScreenPointToRay(Vector3 s)
		{
			return ViewportPointToRay(ScreenToViewportPoint(s));
		}
	}
}

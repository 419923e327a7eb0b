// Stand-in for Unity's physics: colliders (sphere, capsule, box) with world-space shapes, bounds and
// ray tests, trigger messages (OnTriggerEnter/OnTriggerExit) at each fixed step, Rigidbody, Ray,
// RaycastHit, Bounds and LayerMask. No simulation: rigidbodies never move by themselves.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public partial class Collider
	{
		bool enabledFlag = true;
		public bool isTrigger;

		public Collider() { PhysicsWorld.Add(this); }

		/// <summary>Disabling takes the collider out of the world: its overlaps end without OnTriggerExit.</summary>
		public bool enabled
		{
			get { return enabledFlag; }
			set { if (enabledFlag == value) return; enabledFlag = value; if (!value) PhysicsWorld.Forget(this); }
		}
		public Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>();

		/// <summary>World axis-aligned box; a disabled collider (or one of an inactive object) has empty bounds at the origin.</summary>
		public Bounds bounds
		{
			get
			{
				if (!PhysicsWorld.Live(this)) return new Bounds(Vector3.zero, Vector3.zero);
				Shape s = WorldShape();
				return new Bounds((s.min + s.max) * 0.5f, s.max - s.min);
			}
		}

		/// <summary>Casts a ray against this collider only; a ray starting inside it hits nothing.</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			if (!PhysicsWorld.Live(this)) return false;
			Shape s = WorldShape();
			Vector3 dir = ray.direction;
			if (s.Distance(ray.origin) <= 0f) return false;
			float t = 0f;
			for (int i = 0; i < 1000 && t <= maxDistance; i++)
			{
				Vector3 p = ray.origin + dir * t;
				float d = s.Distance(p);
				if (d < 1e-4f)
				{
					hitInfo = new RaycastHit { point = p, normal = s.Normal(p), distance = t, collider = this };
					return true;
				}
				t += d;
			}
			return false;
		}

		internal virtual Shape WorldShape() => Shape.Sphere(transform.position, 0f);

		internal static float MaxAbs(float a, float b) => Math.Max(Math.Abs(a), Math.Abs(b));
	}

	public partial class SphereCollider
	{
		public float radius = 0.5f;
		public Vector3 center;
		internal override Shape WorldShape()
		{
			Vector3 s = transform.lossyScale;
			return Shape.Sphere(transform.TransformPoint(center), radius * MaxAbs(s.x, MaxAbs(s.y, s.z)));
		}
	}

	public partial class CapsuleCollider
	{
		public float radius = 0.5f;
		public float height = 2f;
		/// <summary>The axis of the capsule: 0 X, 1 Y, 2 Z.</summary>
		public int direction = 1;
		public Vector3 center;
		internal override Shape WorldShape()
		{
			Vector3 s = transform.lossyScale;
			Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
			float along = Math.Abs(s[direction]);
			float across = direction == 0 ? MaxAbs(s.y, s.z) : direction == 2 ? MaxAbs(s.x, s.y) : MaxAbs(s.x, s.z);
			float r = radius * across;
			float half = Math.Max(0f, height * along * 0.5f - r);
			Vector3 c = transform.TransformPoint(center), a = transform.rotation * axis * half;
			return Shape.Capsule(c - a, c + a, r);
		}
	}

	public partial class BoxCollider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;
		internal override Shape WorldShape()
		{
			Vector3 h = Vector3.Scale(size, transform.lossyScale) * 0.5f;
			return Shape.Box(transform.TransformPoint(center), transform.rotation, new Vector3(Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z)));
		}
	}

	public partial class Rigidbody
	{
		public bool isKinematic;
		public bool useGravity = true;
		public bool freezeRotation;
	}

	public struct Ray
	{
		Vector3 dir;
		public Vector3 origin { get; set; }
		public Vector3 direction { get { return dir; } set { dir = value.normalized; } }
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
		public Vector3 GetPoint(float distance) => origin + dir * distance;
		public override string ToString() => "Origin: " + origin + ", Dir: " + dir;
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Transform transform => collider != null ? collider.transform : null;
		public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
	}

	[Serializable]
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;
		public bool Intersects(Bounds b)
		{
			Vector3 amin = min, amax = max, bmin = b.min, bmax = b.max;
			return amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y && amin.z <= bmax.z && amax.z >= bmin.z;
		}
		public override string ToString() => "Center: " + center + ", Extents: " + extents;
	}

	public struct LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Environment", "Player", "Enemy" };
		public int value;
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
		/// <summary>The stand-in's fixed layer table: Default 0, TransparentFX 1, Ignore Raycast 2, Water 4, UI 5, Environment 8, Player 9, Enemy 10.</summary>
		public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
		public static string LayerToName(int layer) => layer >= 0 && layer < names.Length ? names[layer] ?? string.Empty : string.Empty;
	}

	/// <summary>A collider's world shape: a sphere or capsule (a segment with a radius) or an oriented box.</summary>
	internal struct Shape
	{
		public bool box;
		public Vector3 a, b;        // segment ends (sphere: a == b); box: a is the centre
		public float r;             // radius of sphere or capsule
		public Quaternion rot;      // box rotation
		public Vector3 half;        // box half extents
		public Vector3 min, max;    // world AABB

		public static Shape Sphere(Vector3 c, float r) => Capsule(c, c, r);
		public static Shape Capsule(Vector3 p, Vector3 q, float r)
		{
			Vector3 lo = new Vector3(Math.Min(p.x, q.x), Math.Min(p.y, q.y), Math.Min(p.z, q.z));
			Vector3 hi = new Vector3(Math.Max(p.x, q.x), Math.Max(p.y, q.y), Math.Max(p.z, q.z));
			Vector3 rr = new Vector3(r, r, r);
			return new Shape { a = p, b = q, r = r, min = lo - rr, max = hi + rr };
		}
		public static Shape Box(Vector3 c, Quaternion rot, Vector3 half)
		{
			Vector3 x = rot * Vector3.right, y = rot * Vector3.up, z = rot * Vector3.forward;
			Vector3 e = new Vector3(
				Math.Abs(x.x) * half.x + Math.Abs(y.x) * half.y + Math.Abs(z.x) * half.z,
				Math.Abs(x.y) * half.x + Math.Abs(y.y) * half.y + Math.Abs(z.y) * half.z,
				Math.Abs(x.z) * half.x + Math.Abs(y.z) * half.y + Math.Abs(z.z) * half.z);
			return new Shape { box = true, a = c, rot = rot, half = half, min = c - e, max = c + e };
		}

		/// <summary>Signed distance from a point to the shape's surface (negative inside).</summary>
		public float Distance(Vector3 p)
		{
			if (!box) return (p - ClosestOnSegment(p)).magnitude - r;
			Vector3 l = Quaternion.Inverse(rot) * (p - a);
			Vector3 q = new Vector3(Math.Abs(l.x) - half.x, Math.Abs(l.y) - half.y, Math.Abs(l.z) - half.z);
			Vector3 outside = new Vector3(Math.Max(q.x, 0f), Math.Max(q.y, 0f), Math.Max(q.z, 0f));
			return outside.magnitude + Math.Min(Math.Max(q.x, Math.Max(q.y, q.z)), 0f);
		}
		/// <summary>Distance from a point to the shape's core: the segment, or the solid box.</summary>
		float CoreDistance(Vector3 p)
		{
			if (!box) return (p - ClosestOnSegment(p)).magnitude;
			return Math.Max(0f, Distance(p));
		}
		Vector3 ClosestOnSegment(Vector3 p)
		{
			Vector3 d = b - a;
			float len = d.sqrMagnitude;
			if (len < 1e-12f) return a;
			return a + d * Mathf.Clamp01(Vector3.Dot(p - a, d) / len);
		}
		public Vector3 Normal(Vector3 p)
		{
			const float h = 1e-3f;
			Vector3 n = new Vector3(
				Distance(p + new Vector3(h, 0, 0)) - Distance(p - new Vector3(h, 0, 0)),
				Distance(p + new Vector3(0, h, 0)) - Distance(p - new Vector3(0, h, 0)),
				Distance(p + new Vector3(0, 0, h)) - Distance(p - new Vector3(0, 0, h)));
			return n.normalized;
		}

		public static bool Overlap(Shape s, Shape o)
		{
			const float eps = 1e-4f;
			if (s.min.x > o.max.x + eps || o.min.x > s.max.x + eps || s.min.y > o.max.y + eps || o.min.y > s.max.y + eps || s.min.z > o.max.z + eps || o.min.z > s.max.z + eps) return false;
			if (s.box && o.box) return BoxesOverlap(s, o);
			if (s.box) { Shape t = s; s = o; o = t; }
			// s is a sphere or capsule: the distance from its segment to o's core is convex along the segment.
			float lo = 0f, hi = 1f;
			Vector3 d = s.b - s.a;
			if (d.sqrMagnitude > 1e-12f)
				for (int i = 0; i < 60; i++)
				{
					float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
					if (o.CoreDistance(s.a + d * m1) <= o.CoreDistance(s.a + d * m2)) hi = m2; else lo = m1;
				}
			return o.CoreDistance(s.a + d * ((lo + hi) * 0.5f)) <= s.r + o.r + eps;
		}
		static bool BoxesOverlap(Shape s, Shape o)
		{
			Vector3[] ax = { s.rot * Vector3.right, s.rot * Vector3.up, s.rot * Vector3.forward };
			Vector3[] bx = { o.rot * Vector3.right, o.rot * Vector3.up, o.rot * Vector3.forward };
			Vector3 t = o.a - s.a;
			List<Vector3> axes = new List<Vector3>(ax.Concat(bx));
			foreach (Vector3 u in ax) foreach (Vector3 v in bx) { Vector3 c = Vector3.Cross(u, v); if (c.sqrMagnitude > 1e-8f) axes.Add(c.normalized); }
			foreach (Vector3 n in axes)
			{
				float ra = 0f, rb = 0f;
				for (int i = 0; i < 3; i++) { ra += Math.Abs(Vector3.Dot(ax[i], n)) * s.half[i]; rb += Math.Abs(Vector3.Dot(bx[i], n)) * o.half[i]; }
				if (Math.Abs(Vector3.Dot(t, n)) > ra + rb + 1e-4f) return false;
			}
			return true;
		}
	}

	/// <summary>The trigger bookkeeping: every collider made, and the trigger pairs now overlapping.</summary>
	internal static class PhysicsWorld
	{
		static readonly List<Collider> colliders = new List<Collider>();
		static readonly List<(Collider a, Collider b)> touching = new List<(Collider, Collider)>();

		static PhysicsWorld()
		{
			Host.PhysicsStep += Step;
			Host.ResetExtras += () => { colliders.Clear(); touching.Clear(); };
		}

		internal static void Add(Collider c) { colliders.Add(c); }
		internal static void Forget(Collider c) { touching.RemoveAll(p => ReferenceEquals(p.a, c) || ReferenceEquals(p.b, c)); }
		static bool Gone(Collider c) => c.destroyed || c.gameObject == null || c.gameObject.destroyed;
		internal static bool Live(Collider c) => !Gone(c) && c.enabled && c.gameObject.activeInHierarchy;

		/// <summary>One fixed step: new trigger overlaps get OnTriggerEnter on both sides, ended ones OnTriggerExit.
		/// A collider destroyed, disabled or deactivated leaves its overlaps without a message.</summary>
		static void Step()
		{
			colliders.RemoveAll(Gone);
			List<Collider> live = colliders.Where(Live).ToList();
			Dictionary<Collider, Shape> shapes = live.ToDictionary(c => c, c => c.WorldShape());
			Dictionary<Collider, Rigidbody> bodies = live.ToDictionary(c => c, c => c.attachedRigidbody);
			List<(Collider, Collider)> now = new List<(Collider, Collider)>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider a = live[i], b = live[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					if (a.gameObject == b.gameObject) continue;
					if (bodies[a] != null && ReferenceEquals(bodies[a], bodies[b])) continue;
					if (Shape.Overlap(shapes[a], shapes[b])) now.Add((a, b));
				}
			HashSet<(Collider, Collider)> overlapping = new HashSet<(Collider, Collider)>(now);
			foreach (var p in touching.ToList())
			{
				if (!Live(p.a) || !Live(p.b)) { touching.Remove(p); continue; }
				if (overlapping.Contains(p)) continue;
				touching.Remove(p);
				Message(p.a, p.b, "OnTriggerExit");
			}
			foreach (var p in now)
			{
				if (touching.Contains(p) || !Live(p.Item1) || !Live(p.Item2)) continue;
				touching.Add(p);
				Message(p.Item1, p.Item2, "OnTriggerEnter");
			}
		}

		/// <summary>Sends the message to each collider's object (and its rigidbody's object, when that is another one).</summary>
		static void Message(Collider a, Collider b, string name)
		{
			Send(a, b, name);
			if (!Gone(a) && !Gone(b)) Send(b, a, name);
		}
		static void Send(Collider self, Collider other, string name)
		{
			GameObject go = self.gameObject;
			Rigidbody rb = self.attachedRigidbody;
			Host.Send(go, name, other);
			if (rb != null && rb.gameObject != go && !rb.gameObject.destroyed) Host.Send(rb.gameObject, name, other);
		}
	}
}

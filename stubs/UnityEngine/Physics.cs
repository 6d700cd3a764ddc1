// Stand-in for Unity's physics: colliders with world bounds, rigidbodies, queries and trigger/collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		/// <summary>World-space bounds from the shape, the object's position and its scale.</summary>
		public abstract Bounds bounds { get; }
		/// <summary>The Rigidbody on this object or the nearest parent: the body this collider moves with.</summary>
		public Rigidbody attachedRigidbody { get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; } }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		// The world box around the turned box: a quarter turn swaps its width and height.
		public override Bounds bounds
		{
			get
			{
				Vector3 e = Vector3.Scale(size, transform.lossyScale) * 0.5f;
				Quaternion r = transform.rotation;
				if (r.x != 0f || r.y != 0f || r.z != 0f) e = Abs(r * new Vector3(e.x, 0f, 0f)) + Abs(r * new Vector3(0f, e.y, 0f)) + Abs(r * new Vector3(0f, 0f, e.z));
				return new Bounds(transform.TransformPoint(center), Abs(e) * 2f);
			}
		}
		internal static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
	}
	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public override Bounds bounds { get { Vector3 s = BoxCollider.Abs(transform.lossyScale); float r = radius * Mathf.Max(s.x, Mathf.Max(s.y, s.z)); return new Bounds(transform.TransformPoint(center), Vector3.one * 2f * r); } }
	}
	public class CharacterController : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		public override Bounds bounds { get { Vector3 s = BoxCollider.Abs(transform.lossyScale); float r = radius * Mathf.Max(s.x, s.z); return new Bounds(transform.TransformPoint(center), new Vector3(2f * r, Mathf.Max(height * s.y, 2f * r), 2f * r)); } }
		/// <summary>Moves by motion without collision response, then sends OnControllerColliderHit for each solid collider it overlaps.</summary>
		public void Move(Vector3 motion)
		{
			if (!enabled || !gameObject.activeInHierarchy) { Debug.LogError("CharacterController.Move called on inactive controller"); return; }
			transform.position += motion;
			Bounds b = bounds;
			foreach (Collider c in Physics.Colliders(Physics.AllLayers).ToList())
			{
				if (c.isTrigger || c.gameObject == gameObject || !Physics.Overlap(b, c.bounds)) continue;
				Vector3 p = Physics.Closest(b.center, c.bounds);
				Vector3 n = (b.center - p).normalized;
				Engine.Send(gameObject, "OnControllerColliderHit", new ControllerColliderHit { controller = this, collider = c, point = p, normal = n == Vector3.zero ? -motion.normalized : n, moveDirection = motion.normalized });
			}
		}
	}
	public class Rigidbody : Component
	{
		public bool isKinematic;
		public Vector3 velocity;
		public void MovePosition(Vector3 position) { transform.position = position; }
		/// <summary>Sweeps the bounds of this body's solid colliders along direction against other solid colliders (triggers are passed through).</summary>
		public bool SweepTest(Vector3 direction, out RaycastHit hit, float distance = Mathf.Infinity)
		{
			hit = default(RaycastHit);
			if (!gameObject.activeInHierarchy) return false;
			var targets = Physics.Colliders(Physics.AllLayers).Where(c => !c.isTrigger && c.attachedRigidbody != this).ToList();
			bool found = false;
			foreach (Collider own in GetComponentsInChildren<Collider>())
			{
				if (!own.enabled || own.isTrigger || own.attachedRigidbody != this) continue;
				Bounds b = own.bounds;
				RaycastHit h;
				if (Physics.Cast(b.center, direction, distance, b.extents, targets, out h) && (!found || h.distance < hit.distance)) { hit = h; found = true; }
			}
			return found;
		}
	}
	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point, normal;
		public float distance;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}
	public class ControllerColliderHit
	{
		public CharacterController controller;
		public Collider collider;
		public Vector3 point, normal, moveDirection;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}
	public class Collision
	{
		public Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		public const int AllLayers = -1, DefaultRaycastLayers = ~(1 << 2);
		// Touching is not overlapping: boxes on a grid meet exactly, so a contact must go deeper than this.
		const float Tolerance = 0.01f;

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, distance, Vector3.zero, Colliders(layerMask), out hit);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, distance, layerMask);
		}
		/// <summary>Colliders the sphere overlaps at its start are not hit, as in the engine.</summary>
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, distance, Vector3.one * Mathf.Max(radius, 0f), Colliders(layerMask), out hit);
		}
		/// <summary>The sphere casts from both ends, nearest hit; colliders the capsule overlaps at its start are not hit.</summary>
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hit, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			var targets = Colliders(layerMask).Where(c => !Touches(c.bounds, point1, point2, radius)).ToList();
			Vector3 grow = Vector3.one * Mathf.Max(radius, 0f);
			RaycastHit endHit;
			bool hitFromStart = Cast(point1, direction, distance, grow, targets, out hit), hitFromEnd = Cast(point2, direction, distance, grow, targets, out endHit);
			if (hitFromEnd && (!hitFromStart || endHit.distance < hit.distance)) hit = endHit;
			return hitFromStart || hitFromEnd;
		}
		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask = DefaultRaycastLayers)
		{
			return Colliders(layerMask).Any(c => Touches(c.bounds, start, end, radius));
		}
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			return Colliders(layerMask).Where(c => Touches(c.bounds, position, position, radius)).ToArray();
		}

		/// <summary>Enabled colliders of active objects on a layer in the mask; triggers included.</summary>
		internal static IEnumerable<Collider> Colliders(int layerMask)
		{
			foreach (GameObject go in Engine.LiveObjects())
				if (((1 << go.layer) & layerMask) != 0 && go.activeInHierarchy)
					for (int i = 0; i < go.components.Count; i++)
						if (go.components[i] is Collider col && col.enabled && !col.destroyed) yield return col;
		}

		/// <summary>Nearest hit of a box of half-size grow moved from origin along direction (a ray when grow is zero).
		/// A collider the moving shape starts inside is not hit.</summary>
		internal static bool Cast(Vector3 origin, Vector3 direction, float distance, Vector3 grow, IEnumerable<Collider> targets, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			Vector3 d = direction.normalized;
			if (d.sqrMagnitude == 0f || distance < 0f) return false;
			Vector3 g = new Vector3(Shrink(grow.x), Shrink(grow.y), Shrink(grow.z));
			bool found = false;
			foreach (Collider c in targets)
			{
				Bounds b = c.bounds;
				float t; Vector3 n;
				if (!RayBox(origin, d, b.min - g, b.max + g, out t, out n) || t > distance || found && t >= hit.distance) continue;
				Vector3 at = origin + d * t;
				hit = new RaycastHit { collider = c, distance = t, normal = n, point = grow.sqrMagnitude == 0f ? at : Closest(at, b) };
				found = true;
			}
			return found;
		}
		static float Shrink(float g) { return g > Tolerance ? g - Tolerance : g; }

		// Slab test: entry distance and the normal of the face entered; false when missed, behind, or starting inside.
		static bool RayBox(Vector3 o, Vector3 d, Vector3 lo, Vector3 hi, out float t, out Vector3 normal)
		{
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				float oi = Get(o, i), di = Get(d, i), l = Get(lo, i), h = Get(hi, i);
				if (Mathf.Abs(di) < 1e-9f) { if (oi < l || oi > h) { t = 0f; return false; } continue; }
				float a = (l - oi) / di, b = (h - oi) / di;
				if (a > b) { float s = a; a = b; b = s; }
				if (a > near) { near = a; normal = Vector3.zero; Set(ref normal, i, di > 0f ? -1f : 1f); }
				far = Mathf.Min(far, b);
			}
			t = near;
			return near <= far && near >= 0f;
		}
		static float Get(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
		static void Set(ref Vector3 v, int i, float f) { if (i == 0) v.x = f; else if (i == 1) v.y = f; else v.z = f; }

		internal static Vector3 Closest(Vector3 p, Bounds b) { return Vector3.Max(b.min, Vector3.Min(b.max, p)); }
		// Whether the capsule (segment a-b grown by radius) reaches into the box; a point inside always does.
		static bool Touches(Bounds box, Vector3 a, Vector3 b, float radius)
		{
			Vector3 lo = box.min, hi = box.max;
			float s0 = 0f, s1 = 1f;
			// The squared distance to the box is convex along the segment: narrow down on its minimum.
			for (int i = 0; i < 40 && a != b; i++)
			{
				float m1 = s0 + (s1 - s0) / 3f, m2 = s1 - (s1 - s0) / 3f;
				if (DistSq(a + (b - a) * m1, lo, hi) <= DistSq(a + (b - a) * m2, lo, hi)) s1 = m2; else s0 = m1;
			}
			float d2 = a == b ? DistSq(a, lo, hi) : Mathf.Min(DistSq(a + (b - a) * s0, lo, hi), Mathf.Min(DistSq(a, lo, hi), DistSq(b, lo, hi)));
			return d2 == 0f || radius > Tolerance && d2 < (radius - Tolerance) * (radius - Tolerance);
		}
		static float DistSq(Vector3 p, Vector3 lo, Vector3 hi)
		{
			float dx = p.x < lo.x ? lo.x - p.x : p.x > hi.x ? p.x - hi.x : 0f;
			float dy = p.y < lo.y ? lo.y - p.y : p.y > hi.y ? p.y - hi.y : 0f;
			float dz = p.z < lo.z ? lo.z - p.z : p.z > hi.z ? p.z - hi.z : 0f;
			return dx * dx + dy * dy + dz * dz;
		}
		// Overlap deeper than the tolerance on every axis; a flat box only has to reach the other.
		internal static bool Overlap(Bounds a, Bounds b) { return Overlap(a.min, a.max, b.min, b.max); }
		static bool Overlap(Vector3 alo, Vector3 ahi, Vector3 blo, Vector3 bhi)
		{
			return Overlap(alo.x, ahi.x, blo.x, bhi.x) && Overlap(alo.y, ahi.y, blo.y, bhi.y) && Overlap(alo.z, ahi.z, blo.z, bhi.z);
		}
		static bool Overlap(float alo, float ahi, float blo, float bhi)
		{
			float depth = (ahi < bhi ? ahi : bhi) - (alo > blo ? alo : blo);
			return depth > Tolerance || depth >= 0f && (alo == ahi || blo == bhi);
		}

		class Contact { public Collider a, b; public bool trigger; }
		static Dictionary<(int, int), Contact> contacts = new Dictionary<(int, int), Contact>();
		struct Entry { public Collider c; public Vector3 lo, hi; public Rigidbody rb; public bool body; }

		/// <summary>Runs after each FixedUpdate: trigger enter/stay/exit and collision enter messages.</summary>
		internal static void Simulate()
		{
			var all = new List<Entry>();
			var bodies = new Dictionary<Transform, Rigidbody>();
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				bool controller = false;
				foreach (Component c in go.components) controller |= c is CharacterController cc && cc.enabled && !cc.destroyed;
				foreach (Component c in go.components)
					if (c is Collider col && col.enabled && !col.destroyed)
					{
						Rigidbody rb = Body(go.transform, bodies);
						all.Add(new Entry { c = col, rb = rb, body = controller || (object)rb != null });
					}
			}
			if (!all.Any(e => e.body)) { contacts.Clear(); return; }
			for (int i = 0; i < all.Count; i++) { Entry e = all[i]; Bounds b = e.c.bounds; e.lo = b.min; e.hi = b.max; all[i] = e; }
			var now = new Dictionary<(int, int), Contact>();
			for (int i = 0; i < all.Count; i++)
			{
				if (!all[i].body) continue;
				Entry x = all[i];
				for (int j = 0; j < all.Count; j++)
				{
					Entry y = all[j];
					if (y.body && j <= i || !Overlap(x.lo, x.hi, y.lo, y.hi) || y.c.gameObject == x.c.gameObject || (object)x.rb != null && (object)x.rb == y.rb) continue;
					bool trigger = x.c.isTrigger || y.c.isTrigger;
					if (trigger || (object)x.rb != null || (object)y.rb != null) now[Key(x.c, y.c)] = new Contact { a = x.c, b = y.c, trigger = trigger };
				}
			}
			var before = contacts;
			contacts = now;
			// No exit when a collider was disabled, destroyed or deactivated, or stopped being a trigger.
			foreach (var pair in before)
				if (pair.Value.trigger && !now.ContainsKey(pair.Key) && Live(pair.Value.a) && Live(pair.Value.b) && (pair.Value.a.isTrigger || pair.Value.b.isTrigger))
					Both(pair.Value, "OnTriggerExit", false);
			foreach (var pair in now)
			{
				Contact old;
				bool was = before.TryGetValue(pair.Key, out old) && old.trigger == pair.Value.trigger;
				if (pair.Value.trigger) Both(pair.Value, was ? "OnTriggerStay" : "OnTriggerEnter", false);
				else if (!was) Both(pair.Value, "OnCollisionEnter", true);
			}
		}
		// The Rigidbody on the object or its nearest parent, remembered per transform for this step.
		static Rigidbody Body(Transform t, Dictionary<Transform, Rigidbody> seen)
		{
			if (t == null) return null;
			Rigidbody rb;
			if (seen.TryGetValue(t, out rb)) return rb;
			foreach (Component c in t.gameObject.components) if (c is Rigidbody r && !r.destroyed) { rb = r; break; }
			return seen[t] = (object)rb != null ? rb : Body(t.parent, seen);
		}
		static (int, int) Key(Collider a, Collider b) { int x = a.GetInstanceID(), y = b.GetInstanceID(); return x < y ? (x, y) : (y, x); }
		static bool Live(Collider c) { return c && c.enabled && c.gameObject.activeInHierarchy; }
		static void Both(Contact p, string message, bool collision)
		{
			if (!p.a || !p.b) return;
			Engine.Send(p.a.gameObject, message, collision ? new Collision { collider = p.b } : (object)p.b);
			if (!p.a || !p.b) return;
			Engine.Send(p.b.gameObject, message, collision ? new Collision { collider = p.a } : (object)p.a);
		}
	}
}

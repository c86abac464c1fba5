// Stand-in for Unity's physics, plainly: axis-aligned boxes (rotation ignored), ray and sphere casts, 2D point
// tests, and trigger contacts for objects with a Rigidbody.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		internal virtual bool Bounds(out Vector3 min, out Vector3 max) { min = max = transform.position; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override bool Bounds(out Vector3 min, out Vector3 max)
		{
			Vector3 s = Vector3.Scale(size, transform.lossyScale);
			Vector3 half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f;
			Vector3 p = transform.position;
			min = p - half;
			max = p + half;
			return true;
		}
	}

	public class Collider2D : Component
	{
		public bool enabled = true;
		public Vector2 size = new Vector2(1, 1);
	}

	public class BoxCollider2D : Collider2D { }

	public class Rigidbody : Component
	{
		bool sleeping;
		/// <summary>
		/// This is always false, since nothing in this stub puts a body to sleep, unlike Unity.
		/// </summary>
		public bool IsSleeping() { return sleeping; }
		public void WakeUp() { sleeping = false; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		static List<Collider> Active()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Engine.SceneObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Collider col && col.enabled && !col.destroyed) list.Add(col);
			return list;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance) { return Cast(ray, 0f, distance); }
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance) { return Cast(ray, radius, distance); }

		static RaycastHit[] Cast(Ray ray, float radius, float distance)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Active())
			{
				if (!c.Bounds(out Vector3 min, out Vector3 max)) continue;
				Vector3 grow = Vector3.one * radius;
				if (Slab(ray, min - grow, max + grow, out float t) && t <= distance)
					hits.Add(new RaycastHit { collider = c, point = ray.GetPoint(t) });
			}
			return hits.ToArray();
		}

		static bool Slab(Ray r, Vector3 min, Vector3 max, out float enter)
		{
			float t0 = 0f, t1 = float.MaxValue;
			float[] o = { r.origin.x, r.origin.y, r.origin.z }, d = { r.direction.x, r.direction.y, r.direction.z };
			float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			enter = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f) { if (o[i] < lo[i] || o[i] > hi[i]) return false; continue; }
				float a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
				if (a > b) { float s = a; a = b; b = s; }
				t0 = Math.Max(t0, a); t1 = Math.Min(t1, b);
				if (t0 > t1) return false;
			}
			enter = t0;
			return true;
		}

		// OnTriggerEnter to both, on the first frame that a body's box meets another box.
		internal static void Contacts(ref HashSet<(Collider, Collider)> previous)
		{
			// Unity sends OnTriggerEnter only when a collider is a trigger. Here any overlap sends
			// it, and no stay or exit message follows.
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<Collider> all = Active();
			foreach (Collider a in all)
			{
				if (a.gameObject.GetComponent<Rigidbody>() == null || !a.Bounds(out Vector3 amin, out Vector3 amax)) continue;
				foreach (Collider b in all)
				{
					if (ReferenceEquals(a.gameObject, b.gameObject) || !b.Bounds(out Vector3 bmin, out Vector3 bmax)) continue;
					if (amin.x > bmax.x || bmin.x > amax.x || amin.y > bmax.y || bmin.y > amax.y || amin.z > bmax.z || bmin.z > amax.z) continue;
					now.Add((a, b));
					if (previous.Contains((a, b))) continue;
					if (!a.destroyed) a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
					if (!b.destroyed) b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
				}
			}
			previous = now;
		}
	}

	public static class Physics2D
	{
		public static Collider2D OverlapPoint(Vector2 point)
		{
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				Collider2D c = go.GetComponent<Collider2D>();
				if (c == null || !c.enabled) continue;
				Vector3 p = go.transform.position, s = go.transform.lossyScale;
				if (Math.Abs(point.x - p.x) <= Math.Abs(c.size.x * s.x) / 2 && Math.Abs(point.y - p.y) <= Math.Abs(c.size.y * s.y) / 2) return c;
			}
			return null;
		}
	}
}

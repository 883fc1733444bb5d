// Stand-in for the Unity 5 engine's physics as the game uses it: box colliders on layers, raycasts
// that hit the nearest enabled collider in the mask, and trigger enter and exit between boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal bool Live => enabled && !m_Destroyed && !gameObject.m_IsAsset && gameObject.activeInHierarchy;
	}

	/// <summary>A box with its centre and size in the object's local space.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal Vector3[] Corners()
		{
			var c = new Vector3[8];
			Vector3 h = size * 0.5f;
			for (int i = 0; i < 8; i++)
			{
				var local = new Vector3(center.x + ((i & 1) == 0 ? -h.x : h.x), center.y + ((i & 2) == 0 ? -h.y : h.y), center.z + ((i & 4) == 0 ? -h.z : h.z));
				c[i] = transform.TransformPoint(local);
			}
			return c;
		}
	}

	public static class Physics
	{
		/// <summary>Every layer but 2, Ignore Raycast.</summary>
		const int DefaultLayers = ~(1 << 2);

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
			Cast(origin, direction, maxDistance, layerMask, out _);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
			Cast(origin, direction, maxDistance, DefaultLayers, out hitInfo);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
			Cast(origin, direction, maxDistance, layerMask, out hitInfo);

		static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int mask, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero) return false;
			float best = float.PositiveInfinity;
			// Only box colliders are tested in this stub, whereas Unity's raycast also hits
			// sphere, capsule, mesh and other colliders.
			foreach (BoxCollider box in Engine.Colliders())
			{
				if ((mask & (1 << box.gameObject.layer)) == 0) continue;
				if (!HitBox(box, origin, dir, out float t, out Vector3 localNormal)) continue;
				if (t > maxDistance || t >= best) continue;
				best = t;
				hit = new RaycastHit
				{
					collider = box,
					point = origin + dir * t,
					normal = (box.transform.rotation * localNormal).normalized,
					distance = t,
				};
			}
			return hit.collider != null;
		}

		/// <summary>Slab test in the box's local space; a ray that starts inside the box misses it.</summary>
		static bool HitBox(BoxCollider box, Vector3 origin, Vector3 dir, out float t, out Vector3 normal)
		{
			t = 0;
			normal = Vector3.zero;
			Transform tr = box.transform;
			Vector3 o = tr.InverseTransformPoint(origin);
			Vector3 d = tr.InverseTransformPoint(origin + dir) - o;
			Vector3 min = box.center - box.size * 0.5f, max = box.center + box.size * 0.5f;
			float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			bool inside = true;
			float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
			int axis = -1;
			float sign = 0;
			for (int i = 0; i < 3; i++)
			{
				if (oo[i] < lo[i] || oo[i] > hi[i]) inside = false;
				if (Math.Abs(dd[i]) < 1e-9f)
				{
					if (oo[i] < lo[i] || oo[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - oo[i]) / dd[i], t2 = (hi[i] - oo[i]) / dd[i];
				float s = -1;
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; s = 1; }
				if (t1 > tEnter) { tEnter = t1; axis = i; sign = s; }
				if (t2 < tExit) tExit = t2;
				if (tEnter > tExit) return false;
			}
			if (inside || axis < 0 || tEnter < 0) return false;
			t = tEnter;
			normal = axis == 0 ? new Vector3(sign, 0, 0) : axis == 1 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign);
			return true;
		}

		/// <summary>Separating-axis test of two oriented boxes.</summary>
		internal static bool Overlap(BoxCollider a, Vector3[] ca, BoxCollider b, Vector3[] cb)
		{
			foreach (Vector3 axis in new[] { Vector3.right, Vector3.up, Vector3.forward })
			{
				Project(ca, axis, out float amin, out float amax);
				Project(cb, axis, out float bmin, out float bmax);
				if (amax < bmin || bmax < amin) return false;
			}
			var axes = new List<Vector3> { a.transform.right, a.transform.up, a.transform.forward, b.transform.right, b.transform.up, b.transform.forward };
			for (int i = 0; i < 3; i++)
			{
				for (int j = 3; j < 6; j++)
				{
					Vector3 c = Vector3.Cross(axes[i], axes[j]);
					if (c.sqrMagnitude > 1e-8f) axes.Add(c);
				}
			}
			foreach (Vector3 axis in axes)
			{
				Project(ca, axis, out float amin, out float amax);
				Project(cb, axis, out float bmin, out float bmax);
				if (amax < bmin || bmax < amin) return false;
			}
			return true;
		}

		static void Project(Vector3[] pts, Vector3 axis, out float min, out float max)
		{
			min = float.PositiveInfinity;
			max = float.NegativeInfinity;
			foreach (Vector3 p in pts)
			{
				float d = Vector3.Dot(p, axis);
				if (d < min) min = d;
				if (d > max) max = d;
			}
		}
	}
}

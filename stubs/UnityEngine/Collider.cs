// Stand-in for UnityEngine.Collider, BoxCollider and SphereCollider: shapes for the Physics queries and bounds.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

		// Sweeps a sphere of radius r (0 for a ray) along origin + t*dir (dir normalized); t is the distance to first contact.
		// A shape the sphere already touches at the start is missed, as in the engine.
		internal virtual bool Sweep(Vector3 origin, Vector3 dir, float r, out float t, out Vector3 normal) { t = 0; normal = Vector3.zero; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
				for (int i = 0; i < 8; i++)
				{
					Vector3 c = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
					Vector3 w = transform.TransformPoint(center + Vector3.Scale(c, size));
					min = Vector3.Min(min, w); max = Vector3.Max(max, w);
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		internal override bool Sweep(Vector3 origin, Vector3 dir, float r, out float t, out Vector3 normal)
		{
			// Work in the box's frame (rotation only), with half extents scaled to world size and grown by r.
			t = 0; normal = Vector3.zero;
			Quaternion rot = transform.rotation, inv = Quaternion.Inverse(rot);
			Vector3 half = Vector3.Scale(size, transform.lossyScale) * 0.5f;
			half = new Vector3(Math.Abs(half.x) + r, Math.Abs(half.y) + r, Math.Abs(half.z) + r);
			Vector3 o = inv * (origin - transform.TransformPoint(center)), d = inv * dir;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < -half[i] || o[i] > half[i]) return false;
					continue;
				}
				float a = (-half[i] - o[i]) / d[i], b = (half[i] - o[i]) / d[i];
				if (a > b) (a, b) = (b, a);
				if (a > tmin) { tmin = a; axis = i; }
				if (b < tmax) tmax = b;
				if (tmin > tmax) return false;
			}
			if (tmin < 0 || axis < 0) return false;
			t = tmin;
			Vector3 n = Vector3.zero;
			n[axis] = d[axis] > 0 ? -1 : 1;
			normal = rot * n;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;

		float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
		public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.one * (2 * WorldRadius));

		internal override bool Sweep(Vector3 origin, Vector3 dir, float r, out float t, out Vector3 normal)
		{
			t = 0; normal = Vector3.zero;
			Vector3 c = transform.TransformPoint(center), m = origin - c;
			float R = WorldRadius + r, b = Vector3.Dot(m, dir), q = Vector3.Dot(m, m) - R * R;
			if (q <= 0) return false;
			float disc = b * b - q;
			if (b > 0 || disc < 0) return false;
			t = -b - (float)Math.Sqrt(disc);
			normal = (origin + dir * t - c).normalized;
			return true;
		}
	}
}

// Stand-in for UnityEngine.Physics, RaycastHit and Ray: ray and sphere casts against the scene's box/sphere colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A cast tests each enabled, live collider on an active object whose layer bit is in the mask,
	/// and keeps hits no farther than the distance. Hits are sorted nearest first, and Raycast and
	/// SphereCast keep the first one. A zero direction hits nothing. RaycastAll here returns hits
	/// ordered by distance, while Unity does not promise any order.
	/// </summary>
	public struct Ray
	{
		Vector3 m_Direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; m_Direction = direction.normalized; }
		public Vector3 origin { get; set; }
		public Vector3 direction { get => m_Direction; set => m_Direction = value.normalized; }
		public Vector3 GetPoint(float distance) => origin + m_Direction * distance;
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform
		{
			get
			{
				if (collider == null) return null;
				Rigidbody rb = collider.attachedRigidbody;
				return rb != null ? rb.transform : collider.transform;
			}
		}
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
			Cast(origin, direction, 0, distance, layerMask, out hitInfo);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
			Cast(ray.origin, ray.direction, 0, distance, layerMask, out hitInfo);
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
			Cast(origin, direction, radius, distance, layerMask, out hitInfo);
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
			CastAll(origin, direction, 0, distance, layerMask).ToArray();

		static bool Cast(Vector3 origin, Vector3 direction, float radius, float distance, int mask, out RaycastHit hit)
		{
			List<RaycastHit> all = CastAll(origin, direction, radius, distance, mask);
			hit = all.Count > 0 ? all[0] : default;
			return all.Count > 0;
		}

		static List<RaycastHit> CastAll(Vector3 origin, Vector3 direction, float radius, float distance, int mask)
		{
			var hits = new List<RaycastHit>();
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero) return hits;
			foreach (Collider c in EngineHost.Colliders)
			{
				if (!c.enabled || !c.IsAlive || !c.gameObject.activeInHierarchy || (mask & (1 << c.gameObject.layer)) == 0) continue;
				if (c.Sweep(origin, dir, radius, out float t, out Vector3 n) && t <= distance)
					hits.Add(new RaycastHit { distance = t, point = origin + dir * t - n * radius, normal = n, collider = c });
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}
	}
}

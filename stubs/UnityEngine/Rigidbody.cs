// Stand-in for UnityEngine.Rigidbody: no simulation beyond moving the body by its velocity each fixed step.
using System;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		public bool isKinematic { get; set; }

		/// <summary>
		/// Only velocity moves the body here, with no gravity, collisions or turning from
		/// angularVelocity, unlike Unity's physics.
		/// </summary>
		internal void Integrate(float dt)
		{
			if (isKinematic) return;
			Vector3 v = velocity;
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
			if (v != Vector3.zero) transform.position += v * dt;
		}
	}
}

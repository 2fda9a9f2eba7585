// Stand-in for UnityEngine.Quaternion: rotations, Euler angles in degrees applied Z, then X, then Y.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Holds a rotation as four floats. Euler angles are built and read back in degrees, in the Z,
	/// X, Y order Unity uses. Equality uses the dot product, as in Unity, so q and -q compare
	/// unequal. Normalize and Inverse return identity for a near-zero quaternion.
	/// </summary>
	public struct Quaternion : IEquatable<Quaternion>
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			double h = angle * Math.PI / 360.0, s = Math.Sin(h);
			return new Quaternion((float)(n.x * s), (float)(n.y * s), (float)(n.z * s), (float)Math.Cos(h));
		}

		// q = qY * qX * qZ: Z is applied first, then X, then Y.
		public static Quaternion Euler(float x, float y, float z)
		{
			double hx = x * Math.PI / 360.0, hy = y * Math.PI / 360.0, hz = z * Math.PI / 360.0;
			double cx = Math.Cos(hx), sx = Math.Sin(hx), cy = Math.Cos(hy), sy = Math.Sin(hy), cz = Math.Cos(hz), sz = Math.Sin(hz);
			return new Quaternion(
				(float)(cy * sx * cz + sy * cx * sz),
				(float)(sy * cx * cz - cy * sx * sz),
				(float)(cy * cx * sz - sy * sx * cz),
				(float)(cy * cx * cz + sy * sx * sz));
		}
		public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

		public Vector3 eulerAngles
		{
			get
			{
				double n = Math.Sqrt((double)x * x + (double)y * y + (double)z * z + (double)w * w);
				if (n < 1e-12) return Vector3.zero;
				double qx = x / n, qy = y / n, qz = z / n, qw = w / n;
				double m12 = 2 * (qy * qz - qw * qx);
				double ex, ey, ez;
				if (m12 < 0.999999 && m12 > -0.999999)
				{
					ex = Math.Asin(-m12);
					ey = Math.Atan2(2 * (qx * qz + qw * qy), 1 - 2 * (qx * qx + qy * qy));
					ez = Math.Atan2(2 * (qx * qy + qw * qz), 1 - 2 * (qx * qx + qz * qz));
				}
				else
				{
					// Gimbal lock: pitch is +-90 degrees, all yaw goes to Y.
					ex = m12 < 0 ? Math.PI / 2 : -Math.PI / 2;
					ey = Math.Atan2(-2 * (qx * qz - qw * qy), 1 - 2 * (qy * qy + qz * qz));
					ez = 0;
				}
				return new Vector3(Wrap360(ex), Wrap360(ey), Wrap360(ez));
			}
			set { this = Euler(value); }
		}

		static float Wrap360(double radians)
		{
			double d = radians * 180.0 / Math.PI % 360.0;
			if (d < 0) d += 360.0;
			float f = (float)d;
			return f >= 360f ? 0f : f;
		}

		// Rotation whose forward is the given direction and whose up is as close to 'up' as possible.
		public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			// A zero forward returns identity silently here. Unity also logs that the viewing
			// vector is zero.
			if (forward.sqrMagnitude < 1e-12f) return identity;
			Vector3 f = forward.normalized;
			Vector3 r = Vector3.Cross(upwards, f);
			if (r.sqrMagnitude < 1e-12f) return FromToRotation(Vector3.forward, f);
			r = r.normalized;
			Vector3 u = Vector3.Cross(f, r);
			return FromAxes(r, u, f);
		}

		// Quaternion of the rotation matrix with columns r, u, f.
		static Quaternion FromAxes(Vector3 r, Vector3 u, Vector3 f)
		{
			double m00 = r.x, m10 = r.y, m20 = r.z, m01 = u.x, m11 = u.y, m21 = u.z, m02 = f.x, m12 = f.y, m22 = f.z;
			double tr = m00 + m11 + m22, s;
			Quaternion q;
			if (tr > 0)
			{
				s = Math.Sqrt(tr + 1.0) * 2;
				q = new Quaternion((float)((m21 - m12) / s), (float)((m02 - m20) / s), (float)((m10 - m01) / s), (float)(0.25 * s));
			}
			else if (m00 > m11 && m00 > m22)
			{
				s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2;
				q = new Quaternion((float)(0.25 * s), (float)((m01 + m10) / s), (float)((m02 + m20) / s), (float)((m21 - m12) / s));
			}
			else if (m11 > m22)
			{
				s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2;
				q = new Quaternion((float)((m01 + m10) / s), (float)(0.25 * s), (float)((m12 + m21) / s), (float)((m02 - m20) / s));
			}
			else
			{
				s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2;
				q = new Quaternion((float)((m02 + m20) / s), (float)((m12 + m21) / s), (float)(0.25 * s), (float)((m10 - m01) / s));
			}
			return Normalize(q);
		}

		public static Quaternion FromToRotation(Vector3 from, Vector3 to)
		{
			Vector3 a = from.normalized, b = to.normalized;
			float d = Vector3.Dot(a, b);
			if (d < -0.999999f)
			{
				Vector3 axis = Vector3.Cross(a, Math.Abs(a.x) < 0.9f ? Vector3.right : Vector3.up);
				return AngleAxis(180f, axis);
			}
			Vector3 c = Vector3.Cross(a, b);
			return Normalize(new Quaternion(c.x, c.y, c.z, 1f + d));
		}

		public static Quaternion Normalize(Quaternion q)
		{
			float m = (float)Math.Sqrt(Dot(q, q));
			return m < Mathf.Epsilon ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}
		public Quaternion normalized => Normalize(this);

		public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		public static Quaternion Inverse(Quaternion q)
		{
			float n = Dot(q, q);
			return n < Mathf.Epsilon ? identity : new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}
		public static float Angle(Quaternion a, Quaternion b)
		{
			float d = Math.Min(Math.Abs(Dot(a, b)), 1f);
			return d > 0.999999f ? 0f : (float)(Math.Acos(d) * 2.0 * 180.0 / Math.PI);
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => SlerpUnclamped(a, b, Mathf.Clamp01(t));
		public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			double d = Dot(a, b);
			if (d < 0) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); d = -d; }
			double s0, s1;
			if (d > 0.9995)
			{
				s0 = 1 - t; s1 = t;
			}
			else
			{
				double th = Math.Acos(Math.Min(d, 1.0)), sn = Math.Sin(th);
				s0 = Math.Sin((1 - t) * th) / sn; s1 = Math.Sin(t * th) / sn;
			}
			return Normalize(new Quaternion((float)(s0 * a.x + s1 * b.x), (float)(s0 * a.y + s1 * b.y), (float)(s0 * a.z + s1 * b.z), (float)(s0 * a.w + s1 * b.w)));
		}
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			if (Dot(a, b) < 0) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			return Normalize(new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t));
		}
		public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
		{
			float angle = Angle(from, to);
			return angle == 0f ? to : SlerpUnclamped(from, to, Math.Min(1f, maxDegreesDelta / angle));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
			float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2, xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
			float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
			return new Vector3(
				(1f - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
				(xy + wz) * v.x + (1f - (xx + zz)) * v.y + (yz - wx) * v.z,
				(xz - wy) * v.x + (yz + wx) * v.y + (1f - (xx + yy)) * v.z);
		}

		public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 0.999999f;
		public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);

		public bool Equals(Quaternion o) => x.Equals(o.x) && y.Equals(o.y) && z.Equals(o.z) && w.Equals(o.w);
		public override bool Equals(object o) => o is Quaternion q && Equals(q);
		public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
		public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
	}
}

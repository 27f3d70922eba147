// Stand-in for the Unity engine (UnityEngine): the Quaternion rotation type with Unity's
// conventions (left-handed, Euler angles applied Z, then X, then Y; eulerAngles in 0..360).
// Not the real engine.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Quaternion : IEquatable<Quaternion>
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		/// <summary>Euler angles in degrees, each in 0..360 (rotation order Z, X, Y as in Unity).</summary>
		public Vector3 eulerAngles
		{
			get { return ToEuler(this); }
			set { this = Euler(value); }
		}

		public Quaternion normalized
		{
			get
			{
				double m = Math.Sqrt((double)x * x + (double)y * y + (double)z * z + (double)w * w);
				if (m < 1e-10)
					return identity;
				return new Quaternion((float)(x / m), (float)(y / m), (float)(z / m), (float)(w / m));
			}
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			double hx = x * (Math.PI / 360.0);
			double hy = y * (Math.PI / 360.0);
			double hz = z * (Math.PI / 360.0);
			double sx = Math.Sin(hx), cx = Math.Cos(hx);
			double sy = Math.Sin(hy), cy = Math.Cos(hy);
			double sz = Math.Sin(hz), cz = Math.Cos(hz);
			// qY * qX * qZ, expanded.
			return new Quaternion(
				(float)(cy * sx * cz + sy * cx * sz),
				(float)(sy * cx * cz - cy * sx * sz),
				(float)(cy * cx * sz - sy * sx * cz),
				(float)(cy * cx * cz + sy * sx * sz));
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		/// <summary>Rotation of angle degrees around axis.</summary>
		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			double m = Math.Sqrt((double)axis.x * axis.x + (double)axis.y * axis.y + (double)axis.z * axis.z);
			if (m < 1e-10)
				return identity;
			double half = angle * (Math.PI / 360.0);
			double s = Math.Sin(half) / m;
			return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(half));
		}

		public static Quaternion Inverse(Quaternion rotation)
		{
			double n = (double)rotation.x * rotation.x + (double)rotation.y * rotation.y
				+ (double)rotation.z * rotation.z + (double)rotation.w * rotation.w;
			if (n < 1e-20)
				return rotation;
			return new Quaternion((float)(-rotation.x / n), (float)(-rotation.y / n), (float)(-rotation.z / n), (float)(rotation.w / n));
		}

		public static float Dot(Quaternion a, Quaternion b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		}

		/// <summary>Angle in degrees between two rotations.</summary>
		public static float Angle(Quaternion a, Quaternion b)
		{
			float dot = Math.Abs(Dot(a, b));
			if (dot > 1f - 1e-6f)
				return 0f;
			return (float)(2.0 * Math.Acos(Math.Min(dot, 1f)) * (180.0 / Math.PI));
		}

		/// <summary>Rotation whose forward (+z) is along forward and whose up is as close to upwards as possible.</summary>
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized;
			// A zero forward gives identity here with nothing logged, unlike Unity, which also
			// logs "Look rotation viewing vector is zero".
			if (f.sqrMagnitude < 1e-10f)
				return identity;
			Vector3 r = Vector3.Cross(upwards, f);
			if (r.sqrMagnitude < 1e-10f)
				return FromToRotation(Vector3.forward, f);
			r = r.normalized;
			Vector3 u = Vector3.Cross(f, r);
			// Columns of the rotation matrix are right, up, forward.
			return FromMatrix(r.x, u.x, f.x, r.y, u.y, f.y, r.z, u.z, f.z);
		}

		public static Quaternion LookRotation(Vector3 forward)
		{
			return LookRotation(forward, Vector3.up);
		}

		/// <summary>Shortest rotation that turns fromDirection onto toDirection.</summary>
		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			Vector3 a = fromDirection.normalized;
			Vector3 b = toDirection.normalized;
			if (a.sqrMagnitude < 1e-10f || b.sqrMagnitude < 1e-10f)
				return identity;
			float dot = Vector3.Dot(a, b);
			if (dot < -1f + 1e-6f)
			{
				// Opposite: turn half a circle around any axis perpendicular to a.
				Vector3 axis = Vector3.Cross(Vector3.right, a);
				if (axis.sqrMagnitude < 1e-6f)
					axis = Vector3.Cross(Vector3.up, a);
				return AngleAxis(180f, axis);
			}
			Vector3 c = Vector3.Cross(a, b);
			return new Quaternion(c.x, c.y, c.z, 1f + dot).normalized;
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		/// <summary>Rotates point by rotation.</summary>
		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			float x2 = rotation.x * 2f, y2 = rotation.y * 2f, z2 = rotation.z * 2f;
			float xx = rotation.x * x2, yy = rotation.y * y2, zz = rotation.z * z2;
			float xy = rotation.x * y2, xz = rotation.x * z2, yz = rotation.y * z2;
			float wx = rotation.w * x2, wy = rotation.w * y2, wz = rotation.w * z2;
			return new Vector3(
				(1f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z,
				(xy + wz) * point.x + (1f - (xx + zz)) * point.y + (yz - wx) * point.z,
				(xz - wy) * point.x + (yz + wx) * point.y + (1f - (xx + yy)) * point.z);
		}

		/// <summary>Like Unity: equal when the dot product is within 1e-6 of 1.</summary>
		public static bool operator ==(Quaternion a, Quaternion b) { return Dot(a, b) > 0.999999f; }
		public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }

		public bool Equals(Quaternion other) { return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w); }
		public override bool Equals(object other) { return other is Quaternion && Equals((Quaternion)other); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }

		public override string ToString() { return ToString("F1"); }

		public string ToString(string format)
		{
			return string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2}, {3})",
				x.ToString(format, CultureInfo.InvariantCulture), y.ToString(format, CultureInfo.InvariantCulture),
				z.ToString(format, CultureInfo.InvariantCulture), w.ToString(format, CultureInfo.InvariantCulture));
		}

		// Rotation matrix (row-major m[row][col]) to quaternion.
		static Quaternion FromMatrix(double m00, double m01, double m02, double m10, double m11, double m12,
			double m20, double m21, double m22)
		{
			double trace = m00 + m11 + m22;
			double qx, qy, qz, qw;
			if (trace > 0.0)
			{
				double s = Math.Sqrt(trace + 1.0) * 2.0;
				qw = 0.25 * s;
				qx = (m21 - m12) / s;
				qy = (m02 - m20) / s;
				qz = (m10 - m01) / s;
			}
			else if (m00 > m11 && m00 > m22)
			{
				double s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2.0;
				qw = (m21 - m12) / s;
				qx = 0.25 * s;
				qy = (m01 + m10) / s;
				qz = (m02 + m20) / s;
			}
			else if (m11 > m22)
			{
				double s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2.0;
				qw = (m02 - m20) / s;
				qx = (m01 + m10) / s;
				qy = 0.25 * s;
				qz = (m12 + m21) / s;
			}
			else
			{
				double s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2.0;
				qw = (m10 - m01) / s;
				qx = (m02 + m20) / s;
				qy = (m12 + m21) / s;
				qz = 0.25 * s;
			}
			return new Quaternion((float)qx, (float)qy, (float)qz, (float)qw).normalized;
		}

		// The rotation is R = Ry * Rx * Rz; read the angles back from its matrix.
		static Vector3 ToEuler(Quaternion q)
		{
			double n = Math.Sqrt((double)q.x * q.x + (double)q.y * q.y + (double)q.z * q.z + (double)q.w * q.w);
			if (n < 1e-10)
				return Vector3.zero;
			double x = q.x / n, y = q.y / n, z = q.z / n, w = q.w / n;
			double m00 = 1.0 - 2.0 * (y * y + z * z);
			double m02 = 2.0 * (x * z + w * y);
			double m10 = 2.0 * (x * y + w * z);
			double m11 = 1.0 - 2.0 * (x * x + z * z);
			double m12 = 2.0 * (y * z - w * x);
			double m20 = 2.0 * (x * z - w * y);
			double m22 = 1.0 - 2.0 * (x * x + y * y);

			double sinX = -m12;
			double ax, ay, az;
			if (sinX >= 0.999999)
			{
				ax = Math.PI / 2.0;
				ay = Math.Atan2(-m20, m00);
				az = 0.0;
			}
			else if (sinX <= -0.999999)
			{
				ax = -Math.PI / 2.0;
				ay = Math.Atan2(-m20, m00);
				az = 0.0;
			}
			else
			{
				ax = Math.Asin(sinX);
				ay = Math.Atan2(m02, m22);
				az = Math.Atan2(m10, m11);
			}
			const double toDeg = 180.0 / Math.PI;
			return new Vector3(WrapDegrees(ax * toDeg), WrapDegrees(ay * toDeg), WrapDegrees(az * toDeg));
		}

		static float WrapDegrees(double degrees)
		{
			degrees %= 360.0;
			if (degrees < 0.0)
				degrees += 360.0;
			// Snap float noise around 0/360 to 0 so that a zero rotation reads back as 0.
			if (degrees < 1e-4 || degrees > 360.0 - 1e-4)
				degrees = 0.0;
			return (float)degrees;
		}
	}
}

// Stand-in for UnityEngine's Quaternion (plain stand-in of the engine; no rendering).
using System;

namespace UnityEngine
{
	// Left-handed, Y up; Euler angles in degrees, applied Z then X then Y (rotation = Y * X * Z).
	public struct Quaternion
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

		public Vector3 eulerAngles
		{
			get
			{
				// rotation matrix entries of R = Ry * Rx * Rz
				double r02 = 2.0 * ((double)x * z + (double)y * w);
				double r22 = 1.0 - 2.0 * ((double)x * x + (double)y * y);
				double r10 = 2.0 * ((double)x * y + (double)z * w);
				double r11 = 1.0 - 2.0 * ((double)x * x + (double)z * z);
				double r12 = 2.0 * ((double)y * z - (double)x * w);
				double cosX = Math.Sqrt(r02 * r02 + r22 * r22);
				double ex = Math.Atan2(-r12, cosX);
				double ey, ez;
				if (cosX > 1E-04)
				{
					ey = Math.Atan2(r02, r22);
					ez = Math.Atan2(r10, r11);
				}
				else
				{
					double r00 = 1.0 - 2.0 * ((double)y * y + (double)z * z);
					double r20 = 2.0 * ((double)x * z - (double)y * w);
					ey = Math.Atan2(-r20, r00);
					ez = 0.0;
				}
				return new Vector3(WrapDegrees(ex), WrapDegrees(ey), WrapDegrees(ez));
			}
		}

		static float WrapDegrees(double radians)
		{
			float deg = (float)(radians * 180.0 / Math.PI) % 360f;
			if (deg < 0f)
			{
				deg += 360f;
			}
			if (deg >= 360f)
			{
				deg -= 360f;
			}
			return deg;
		}

		static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			double half = angle * Math.PI / 360.0;
			float s = (float)Math.Sin(half);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		static float Dot(Quaternion a, Quaternion b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		}

		public static Quaternion Inverse(Quaternion rotation)
		{
			float n = Dot(rotation, rotation);
			return new Quaternion(-rotation.x / n, -rotation.y / n, -rotation.z / n, rotation.w / n);
		}

		public static Quaternion Slerp(Quaternion from, Quaternion to, float t)
		{
			t = Mathf.Clamp01(t);
			double cos = Dot(from, to);
			if (cos < 0.0)
			{
				to = new Quaternion(-to.x, -to.y, -to.z, -to.w);
				cos = -cos;
			}
			double a, b;
			if (cos > 0.9995)
			{
				a = 1.0 - t;
				b = t;
			}
			else
			{
				double theta = Math.Acos(cos);
				double sin = Math.Sin(theta);
				a = Math.Sin((1.0 - t) * theta) / sin;
				b = Math.Sin(t * theta) / sin;
			}
			return Normalize(new Quaternion(
				(float)(a * from.x + b * to.x),
				(float)(a * from.y + b * to.y),
				(float)(a * from.z + b * to.z),
				(float)(a * from.w + b * to.w)));
		}

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 fz = forward.normalized;
			// Unity logs a message about a zero viewing vector before it returns identity, while
			// this stub returns identity without any log.
			if (fz == Vector3.zero)
			{
				return identity;
			}
			Vector3 rx = Vector3.Cross(upwards, fz).normalized;
			if (rx == Vector3.zero)
			{
				// forward parallel to up: any perpendicular right axis will do
				rx = Vector3.Cross(Math.Abs(fz.x) < 0.9f ? Vector3.right : Vector3.forward, fz).normalized;
			}
			Vector3 uy = Vector3.Cross(fz, rx);
			return FromBasis(rx, uy, fz);
		}

		// quaternion of the rotation matrix whose columns are the images of right, up and forward
		static Quaternion FromBasis(Vector3 c0, Vector3 c1, Vector3 c2)
		{
			float m00 = c0.x, m10 = c0.y, m20 = c0.z;
			float m01 = c1.x, m11 = c1.y, m21 = c1.z;
			float m02 = c2.x, m12 = c2.y, m22 = c2.z;
			float trace = m00 + m11 + m22;
			Quaternion q;
			if (trace > 0f)
			{
				float s = Mathf.Sqrt(trace + 1f) * 2f;
				q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			else if (m00 > m11 && m00 > m22)
			{
				float s = Mathf.Sqrt(1f + m00 - m11 - m22) * 2f;
				q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			else if (m11 > m22)
			{
				float s = Mathf.Sqrt(1f + m11 - m00 - m22) * 2f;
				q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			else
			{
				float s = Mathf.Sqrt(1f + m22 - m00 - m11) * 2f;
				q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
			}
			return Normalize(q);
		}

		static Quaternion Normalize(Quaternion q)
		{
			float n = Mathf.Sqrt(Dot(q, q));
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}

		public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
		{
			return new Quaternion(
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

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
	}
}

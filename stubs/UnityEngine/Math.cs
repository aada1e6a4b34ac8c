// Stands in for the Unity engine: its vectors, rects, matrix and Mathf, as far as the scripts use them.
using System;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

		public static Vector2 operator + (Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator - (Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator * (Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public static implicit operator Vector2 (Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Quaternion {
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		// Degrees, turned about z, then x, then y.
		public static Quaternion Euler (float x, float y, float z) {
			return Half(0, 1, 0, y) * Half(1, 0, 0, x) * Half(0, 0, 1, z);
		}

		static Quaternion Half (float ax, float ay, float az, float degrees) {
			double a = degrees * Math.PI / 360;
			float s = (float)Math.Sin(a);
			return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(a));
		}

		public static Quaternion operator * (Quaternion a, Quaternion b) {
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
								  a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
								  a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
								  a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
	}

	public struct Matrix4x4 {
		/// <summary>
		/// Only three rows are held here, unlike Unity's Matrix4x4 with four; MultiplyPoint3x4
		/// reads no more than these, as in Unity.
		/// </summary>
		public float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23;

		public static Matrix4x4 identity { get { return TRS(new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 1), new Vector3(1, 1, 1)); } }

		public static Matrix4x4 TRS (Vector3 t, Quaternion q, Vector3 s) {
			Matrix4x4 m = new Matrix4x4();
			m.m00 = (1 - 2 * (q.y * q.y + q.z * q.z)) * s.x; m.m01 = 2 * (q.x * q.y - q.z * q.w) * s.y; m.m02 = 2 * (q.x * q.z + q.y * q.w) * s.z; m.m03 = t.x;
			m.m10 = 2 * (q.x * q.y + q.z * q.w) * s.x; m.m11 = (1 - 2 * (q.x * q.x + q.z * q.z)) * s.y; m.m12 = 2 * (q.y * q.z - q.x * q.w) * s.z; m.m13 = t.y;
			m.m20 = 2 * (q.x * q.z - q.y * q.w) * s.x; m.m21 = 2 * (q.y * q.z + q.x * q.w) * s.y; m.m22 = (1 - 2 * (q.x * q.x + q.y * q.y)) * s.z; m.m23 = t.z;
			return m;
		}

		public Vector3 MultiplyPoint3x4 (Vector3 p) {
			return new Vector3(m00 * p.x + m01 * p.y + m02 * p.z + m03, m10 * p.x + m11 * p.y + m12 * p.z + m13, m20 * p.x + m21 * p.y + m22 * p.z + m23);
		}
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }

		public bool Contains (Vector2 p) { return p.x >= x && p.x < xMax && p.y >= y && p.y < yMax; }
		public bool Contains (Vector3 p) { return Contains((Vector2)p); }
		public bool Overlaps (Rect r) { return r.xMax > x && r.x < xMax && r.yMax > y && r.y < yMax; }
	}

	public static class Mathf {
		public static float Abs (float f) { return Math.Abs(f); }
		public static int Abs (int i) { return Math.Abs(i); }
		public static float Clamp (float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int Clamp (int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Floor (float f) { return (float)Math.Floor(f); }
		public static float Ceil (float f) { return (float)Math.Ceiling(f); }
		public static float Max (float a, float b) { return a > b ? a : b; }
		/// <summary>
		/// An empty list throws here, unlike Unity, whose Mathf.Max gives 0 for no values.
		/// </summary>
		public static float Max (params float[] values) { float m = values[0]; foreach (float v in values) m = Max(m, v); return m; }
		public static float Min (float a, float b) { return a < b ? a : b; }
		/// <summary>
		/// An empty list throws here as well, where Unity's Mathf.Min gives 0.
		/// </summary>
		public static float Min (params float[] values) { float m = values[0]; foreach (float v in values) m = Min(m, v); return m; }
		public static float Lerp (float a, float b, float t) { return a + (b - a) * Clamp(t, 0, 1); }
	}
}

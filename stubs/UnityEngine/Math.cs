// Stand-in for Unity's math types: vectors, rotations, Mathf, Random and Color, with the members
// that the game calls.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		/// <summary>
		/// Any index other than 0 or 1 gives z, and there is no setter; Unity throws
		/// IndexOutOfRangeException for indexes outside 0 to 2 and lets the indexer be assigned.
		/// </summary>
		public float this[int i] { get { return i == 0 ? x : i == 1 ? y : z; } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Max(0, Mathf.Min(1, t)); return a + (b - a) * t; }
		public override string ToString() { return string.Format("({0:0.##}, {1:0.##}, {2:0.##})", x, y, z); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized * (float)Math.Sin(angle * Mathf.Deg2Rad / 2);
			return new Quaternion(n.x, n.y, n.z, (float)Math.Cos(angle * Mathf.Deg2Rad / 2));
		}

		/// <summary>Turns about z, then x, then y, as Unity does.</summary>
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, Vector3.forward);
		}

		/// <summary>Faces forward with no roll, the world's up kept up.</summary>
		public static Quaternion LookRotation(Vector3 forward)
		{
			Vector3 f = forward.normalized;
			return Euler(-(float)Math.Asin(f.y) * Mathf.Rad2Deg, Mathf.Atan2(f.x, f.z) * Mathf.Rad2Deg, 0);
		}

		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Cross(u, v) * 2;
			return v + t * q.w + Cross(u, t);
		}

		static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		public override string ToString() { return string.Format("({0:0.###}, {1:0.###}, {2:0.###}, {3:0.###})", x, y, z, w); }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180, Rad2Deg = 180 / PI;
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Min(float a, float b) { return Math.Min(a, b); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
	}

	public static class Random
	{
		internal static System.Random rng = new System.Random();
		/// <summary>The top is excluded.</summary>
		public static int Range(int min, int max) { return max > min ? rng.Next(min, max) : min; }
		/// <summary>
		/// Never returns max, since NextDouble stays below 1; Unity's float Range includes both
		/// ends.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1; }
		public override string ToString() { return string.Format("RGBA({0:0.###}, {1:0.###}, {2:0.###}, {3:0.###})", r, g, b, a); }
	}
}

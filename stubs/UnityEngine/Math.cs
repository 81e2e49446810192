// Stand-in for the Unity engine: vectors, rotations and random numbers, with Unity's conventions
// (left-handed, y up, z forward; Euler angles in degrees, applied z, then x, then y). Not the engine itself.
using System;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public float magnitude => (float)Math.Sqrt(Dot(this, this));
		/// <summary>
		/// A zero vector gives NaN components here, unlike Unity, which returns the zero vector.
		/// </summary>
		internal Vector3 normalized => this / magnitude;

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		/// <summary>
		/// Either vector being zero gives NaN here, unlike Unity, which returns 0.
		/// </summary>
		public static float Angle(Vector3 from, Vector3 to) => Quaternion.Degrees(Math.Acos(Math.Clamp(Dot(from, to) / (from.magnitude * to.magnitude), -1, 1)));
		public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion Euler(float x, float y, float z) => Turn(Vector3.up, y) * Turn(new Vector3(1, 0, 0), x) * Turn(Vector3.forward, z);

		// With y up: the yaw and pitch that turn z forward onto the given direction.
		public static Quaternion LookRotation(Vector3 forward)
		{
			if (forward.magnitude == 0)
			{
				return identity;
			}
			return Euler(Degrees(-Math.Asin(forward.y / forward.magnitude)), Degrees(Math.Atan2(forward.x, forward.z)), 0);
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp(t, 0, 1);
			double dot = Dot(a, b);
			double angle = Math.Acos(Math.Min(Math.Abs(dot), 1));
			if (angle < 1e-6)
			{
				return b;
			}
			Quaternion q = Sum(Math.Sin((1 - t) * angle), a, Math.Sign(dot) * Math.Sin(t * angle), b);
			// Brought back to unit length, which rounding would wear away over many steps.
			return Sum(1 / Math.Sqrt(Dot(q, q)), q, 0, q);
		}

		public Vector3 eulerAngles
		{
			get
			{
				double m02 = 2 * (x * z + w * y), m10 = 2 * (x * y + w * z), m11 = 1 - 2 * (x * x + z * z);
				double m12 = 2 * (y * z - w * x), m22 = 1 - 2 * (x * x + y * y);
				return new Vector3(Wrapped(Math.Asin(Math.Clamp(-m12, -1, 1))), Wrapped(Math.Atan2(m02, m22)), Wrapped(Math.Atan2(m10, m11)));
			}
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 axis = new Vector3(q.x, q.y, q.z);
			Vector3 twice = 2 * Vector3.Cross(axis, v);
			return v + q.w * twice + Vector3.Cross(axis, twice);
		}

		static double Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		static Quaternion Sum(double u, Quaternion a, double v, Quaternion b) => new Quaternion((float)(u * a.x + v * b.x), (float)(u * a.y + v * b.y), (float)(u * a.z + v * b.z), (float)(u * a.w + v * b.w));
		internal static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
		internal static float Degrees(double radians) => (float)(radians * 180 / Math.PI);
		static float Wrapped(double radians) => (Degrees(radians) + 360) % 360;

		static Quaternion Turn(Vector3 axis, float degrees)
		{
			double half = degrees * Math.PI / 360;
			float sin = (float)Math.Sin(half);
			return new Quaternion(axis.x * sin, axis.y * sin, axis.z * sin, (float)Math.Cos(half));
		}
	}

	public static class Mathf
	{
		public const float Infinity = float.PositiveInfinity;
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		// The larger bound is left out.
		public static int Range(int min, int max) => random.Next(min, max);
		/// <summary>
		/// Never returns max, since NextDouble stays below 1, unlike Unity's float Range, which can
		/// return it.
		/// </summary>
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}
}

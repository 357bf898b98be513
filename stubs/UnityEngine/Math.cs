// Stand-in for the Unity engine's math types (Vector3, Quaternion, Mathf, Color), with the engine's axes:
// +X right, +Y up, +Z forward.
using System;
using N = System.Numerics;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3 (0, 0, 0);
		public static Vector3 forward => new Vector3 (0, 0, 1);
		public static Vector3 back => new Vector3 (0, 0, -1);
		public static Vector3 up => new Vector3 (0, 1, 0);
		public static Vector3 down => new Vector3 (0, -1, 0);
		public static Vector3 left => new Vector3 (-1, 0, 0);
		public static Vector3 right => new Vector3 (1, 0, 0);

		/// <summary>
		/// Any index other than 0 or 1 gives z in this stub, unlike Unity, which throws
		/// IndexOutOfRangeException.
		/// </summary>
		public float this [int i] => i == 0 ? x : i == 1 ? y : z;
		public float magnitude => MathF.Sqrt (x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator - (Vector3 a) => new Vector3 (-a.x, -a.y, -a.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public static Vector3 operator * (float d, Vector3 a) => a * d;
		public static Vector3 operator / (Vector3 a, float d) => new Vector3 (a.x / d, a.y / d, a.z / d);

		public static float Distance (Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp (t, 0, 1);

		public static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			var step = target - current;
			return step.magnitude <= maxDistanceDelta ? target : current + step.normalized * maxDistanceDelta;
		}

		public override string ToString () => $"({x:F1}, {y:F1}, {z:F1})";
	}

	public struct Quaternion
	{
		N.Quaternion q;

		Quaternion (N.Quaternion q)
		{
			this.q = q;
		}

		public static Quaternion identity => new Quaternion (N.Quaternion.Identity);

		// Degrees, applied as the engine does: Z, then X, then Y.
		public static Quaternion Euler (float x, float y, float z) => new Quaternion (N.Quaternion.CreateFromYawPitchRoll (y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));
		public static Quaternion Euler (Vector3 e) => Euler (e.x, e.y, e.z);

		// Faces forward with the world's up kept up.
		public static Quaternion LookRotation (Vector3 forward)
		{
			var f = forward.normalized;
			return Euler (-MathF.Asin (Mathf.Clamp (f.y, -1, 1)) * Mathf.Rad2Deg, MathF.Atan2 (f.x, f.z) * Mathf.Rad2Deg, 0);
		}

		public static Quaternion Slerp (Quaternion a, Quaternion b, float t) => new Quaternion (N.Quaternion.Slerp (a.q, b.q, Mathf.Clamp (t, 0, 1)));
		public static Quaternion Inverse (Quaternion a) => new Quaternion (N.Quaternion.Inverse (a.q));
		public static Quaternion operator * (Quaternion a, Quaternion b) => new Quaternion (a.q * b.q);

		public static Vector3 operator * (Quaternion a, Vector3 v)
		{
			var r = N.Vector3.Transform (new N.Vector3 (v.x, v.y, v.z), a.q);
			return new Vector3 (r.X, r.Y, r.Z);
		}
	}

	public static class Mathf
	{
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = MathF.PI / 180;
		public const float Rad2Deg = 180 / MathF.PI;

		public static float Clamp (float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static float Lerp (float a, float b, float t) => a + (b - a) * Clamp (t, 0, 1);
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a = 1)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color red => new Color (1, 0, 0);
		public static Color green => new Color (0, 1, 0);
		public static Color yellow => new Color (1, 0.92f, 0.016f);
		public static Color white => new Color (1, 1, 1);
		public static Color black => new Color (0, 0, 0);

		public static Color Lerp (Color x, Color y, float t)
		{
			t = Mathf.Clamp (t, 0, 1);
			return new Color (x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
		}

		public override string ToString () => $"RGBA({r:F2}, {g:F2}, {b:F2}, {a:F2})";
	}
}

// Stand-in for the Unity engine (UnityEngine): Random, the engine's one seeded generator (xorshift128).
using System;

namespace UnityEngine
{
	public static class Random
	{
		private static uint x;
		private static uint y;
		private static uint z;
		private static uint w;

		static Random()
		{
			// As in Unity, the generator starts from a seed that differs from run to run.
			InitState(Environment.TickCount);
		}

		public static void InitState(int seed)
		{
			x = (uint)seed;
			y = x * 1812433253u + 1u;
			z = y * 1812433253u + 1u;
			w = z * 1812433253u + 1u;
		}

		private static uint Next()
		{
			uint t = x ^ (x << 11);
			x = y;
			y = z;
			z = w;
			w = w ^ (w >> 19) ^ t ^ (t >> 8);
			return w;
		}

		// In [0, 1], both ends included.
		public static float value { get { return (Next() & 0x7FFFFFu) / 8388607f; } }

		// Both ends included.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// The max is excluded; Range(n, n) gives n.
		public static int Range(int min, int max)
		{
			if (min < max)
			{
				return (int)(min + Next() % (uint)((long)max - min));
			}
			if (min > max)
			{
				return (int)(min - Next() % (uint)((long)min - max));
			}
			return min;
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				float angle = value * Mathf.PI * 2f;
				float radius = MathF.Sqrt(value);
				return new Vector2(MathF.Cos(angle) * radius, MathF.Sin(angle) * radius);
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				float zz = value * 2f - 1f;
				float angle = value * Mathf.PI * 2f;
				float radius = MathF.Sqrt(Math.Max(0f, 1f - zz * zz));
				return new Vector3(MathF.Cos(angle) * radius, MathF.Sin(angle) * radius, zz);
			}
		}

		public static Vector3 insideUnitSphere { get { return onUnitSphere * MathF.Cbrt(value); } }
	}
}

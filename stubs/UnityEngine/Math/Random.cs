// Stand-in for UnityEngine's Random (the engine is not here): a seeded generator, called members only.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static int s_seed = Environment.TickCount;
		static System.Random s_rng = new System.Random(s_seed);

		// 0..1, both ends included.
		public static float value { get { return s_rng.Next(0, (1 << 24) + 1) / (float)(1 << 24); } }

		// Max included.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// Max excluded (min when the range is empty).
		public static int Range(int min, int max)
		{
			if (min < max) return min + s_rng.Next(max - min);
			if (min > max) return min - s_rng.Next(min - max);
			return min;
		}

		[Obsolete("Use Random.Range instead")]
		public static int RandomRange(int min, int max) { return Range(min, max); }

		public static Vector3 onUnitSphere
		{
			get
			{
				// Uniform on the sphere: z uniform in -1..1, angle uniform around it.
				float z = (float)(s_rng.NextDouble() * 2.0 - 1.0);
				float a = (float)(s_rng.NextDouble() * 2.0 * Math.PI);
				float r = (float)Math.Sqrt(1f - z * z);
				return new Vector3(r * (float)Math.Cos(a), r * (float)Math.Sin(a), z);
			}
		}
		public static Vector3 insideUnitSphere
		{
			get { return onUnitSphere * (float)Math.Pow(s_rng.NextDouble(), 1.0 / 3.0); }
		}
	}
}

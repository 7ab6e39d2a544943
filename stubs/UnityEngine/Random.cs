// Stand-in for the Unity engine: Random, the engine's random numbers, drawn from a reseedable System.Random.
namespace UnityEngine {
	public static class Random {
		static int currentSeed = new System.Random().Next();
		static System.Random rng = new System.Random(currentSeed);

		// Setting the seed restarts the sequence (tests set it for repeatable runs).
		public static int seed {
			get { return currentSeed; }
			set { InitState(value); }
		}

		public static void InitState(int seed) {
			currentSeed = seed;
			rng = new System.Random(seed);
		}

		// 0..1, both ends included.
		public static float value {
			get { return (float)(rng.Next(0, int.MaxValue) / (double)(int.MaxValue - 1)); }
		}

		// min..max with max excluded; min when max <= min.
		public static int Range(int min, int max) {
			if (max <= min) return min;
			return rng.Next(min, max);
		}

		// min..max, both ends included.
		public static float Range(float min, float max) {
			return min + (max - min) * value;
		}

		// A point inside the sphere of radius 1.
		public static Vector3 insideUnitSphere {
			get {
				while (true) {
					Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (p.sqrMagnitude <= 1f) return p;
				}
			}
		}
	}
}

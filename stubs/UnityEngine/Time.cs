// Stand-in for the Unity engine: Time, advanced only by the host's frames (never the wall clock).
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float fixedTime { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		internal static float fixedAccumulator;

		public static float timeSinceLevelLoad {
			get { return time - Engine.levelLoadTime; }
		}

		internal static void BeginFrame(float delta)
		{
			frameCount++;
			unscaledDeltaTime = delta;
			realtimeSinceStartup += delta;
			// Unity caps deltaTime at Time.maximumDeltaTime; here the host's delta is only scaled
			// by timeScale, with no cap, so a long frame gives an equally long deltaTime.
			deltaTime = delta * timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = fixedTime = fixedAccumulator = 0f;
			frameCount = 0;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
		}
	}
}

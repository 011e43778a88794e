// Stand-in for UnityEngine.Time, advanced by the stand-in's frame loop with a fixed step.
namespace UnityEngine
{
	/// <summary>
	/// Advanced only through Advance, never by wall time; smoothDeltaTime returns deltaTime
	/// unsmoothed, unlike Unity.
	/// </summary>
	public static class Time
	{
		public static float time, deltaTime, realtimeSinceStartup, timeSinceLevelLoad;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount;
		public static float smoothDeltaTime { get { return deltaTime; } }
		static float levelLoadTime;

		internal static void Reset()
		{
			time = deltaTime = realtimeSinceStartup = timeSinceLevelLoad = levelLoadTime = 0;
			timeScale = 1f;
			frameCount = 0;
		}
		internal static void Advance(float step)
		{
			frameCount++;
			realtimeSinceStartup += step;
			deltaTime = step * timeScale;
			time += deltaTime;
			timeSinceLevelLoad = time - levelLoadTime;
		}
		internal static void LevelLoaded() { levelLoadTime = time; timeSinceLevelLoad = 0; }
	}
}

// Stand-in for the Unity engine (UnityEngine.Time): plain C#; time advances only by Engine.Step, never by the wall clock.
namespace UnityEngine
{
	public sealed class Time
	{
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale = 1f;

		internal static void Advance(float seconds)
		{
			deltaTime = seconds * timeScale;
			unscaledDeltaTime = seconds;
			time += deltaTime;
			unscaledTime += seconds;
			realtimeSinceStartup += seconds;
			frameCount++;
		}

		internal static void Reset()
		{
			deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}
}

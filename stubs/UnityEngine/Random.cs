// Stand-in for the Unity engine (UnityEngine.Random): plain C# that does the real work; not Unity's code.
namespace UnityEngine
{
	// Deterministic: a fixed seed at start and after Engine.Reset (through Input.ResetState), so runs repeat exactly.
	public static class Random
	{
		private static System.Random generator = new System.Random(0);

		public static void InitState(int seed)
		{
			generator = new System.Random(seed);
		}

		public static float Range(float min, float max)
		{
			return min + (max - min) * (float)generator.NextDouble();
		}

		// Max is exclusive; an empty range returns min, as in Unity.
		public static int Range(int min, int max)
		{
			return max > min ? generator.Next(min, max) : min;
		}
	}
}

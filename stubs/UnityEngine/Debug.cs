// Stand-in for the Unity engine (UnityEngine.Debug): plain C#; log lines go through Engine.Log.
namespace UnityEngine
{
	public sealed class Debug
	{
		public static void Log(object message)
		{
			Engine.Log("[log] " + message);
		}

		public static void LogWarning(object message)
		{
			Engine.Log("[warning] " + message);
		}

		public static void LogError(object message)
		{
			Engine.Log("[error] " + message);
		}

		// Editor-only drawing: nothing to show without a scene view.
		public static void DrawRay(Vector3 start, Vector3 dir, Color color)
		{
		}
	}
}

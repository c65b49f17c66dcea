// Stand-in for the engine's Time (UnityEngine), not the engine: the clock EngineHost.Step advances
// (realtimeSinceStartup follows the stepped time too, so runs are repeatable).
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }

		internal static void Reset()
		{
			time = deltaTime = realtimeSinceStartup = 0;
			frameCount = 0;
		}
	}
}

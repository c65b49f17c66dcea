// Stand-in for the engine's Debug (UnityEngine), not the engine: prints to the console and keeps
// each line, with its level prefix, in EngineHost.Log.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message, Object context = null)
		{
			Write("[log] ", message);
		}

		public static void LogWarning(object message, Object context = null)
		{
			Write("[warning] ", message);
		}

		public static void LogError(object message, Object context = null)
		{
			Write("[error] ", message);
		}

		private static void Write(string prefix, object message)
		{
			string line = prefix + (message == null ? "Null" : message.ToString());
			Console.WriteLine(line);
			EngineHost.Log.Add(line);
		}
	}
}

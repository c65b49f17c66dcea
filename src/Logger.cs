/*
 * Static helpers that prefix each message with its group name and send it to the Unity console;
 * errors always print, while warnings must pass a group filter.
 */
using UnityEngine;
using System.Collections.Generic;

public class Logger {
	private static List<string> excludes = new List<string>{
	};

	private static List<string> filter = new List<string> { "MGD" };

	private static bool enableFileLogging = false;

	public static void Log(string group, string message, Object context = null)
	{
	}

	public static void Error (string group, string message, Object context = null)
	{
		Debug.LogError (group + ": " + message, context);
	}

	public static void Error (string group, System.Exception ex, Object context = null)
	{
		// Only the stack trace is printed, after the group name.
		Debug.LogError (group + ": " + ex.StackTrace, context);
	}

	public static void Warn (string group, string message, Object context = null)
	{
		// A non-empty filter admits only the groups it lists, so "UI" warnings are dropped;
		// excludes apply only when filter is empty.
		if (filter.Count > 0 && filter.Contains(group) || (filter.Count == 0 && !excludes.Contains(group))) {
			Debug.LogWarning (group + ": " + message, context);
		}
	}
}

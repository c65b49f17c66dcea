// Stand-in for the engine's Application (UnityEngine), not the engine: settings the host or a test
// sets (platform, persistentDataPath, systemLanguage), level loading through EngineHost.SceneLoader,
// OpenURL recorded in OpenedUrls and printed, CaptureScreenshot writing a 1x1 placeholder PNG into
// persistentDataPath at the end of the frame.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		private const string PlaceholderPng = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=";
		private static readonly List<string> screenshots = new List<string>();

		public static readonly List<string> OpenedUrls = new List<string>();
		public static RuntimePlatform platform { get; set; }
		public static SystemLanguage systemLanguage { get; set; }
		public static bool runInBackground { get; set; }
		public static string persistentDataPath { get; set; }
		public static string loadedLevelName { get; internal set; }
		public static int loadedLevel { get; internal set; }

		static Application()
		{
			Reset();
		}

		internal static void Reset()
		{
			platform = RuntimePlatform.WindowsPlayer;
			systemLanguage = SystemLanguage.English;
			runInBackground = false;
			persistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "userdata");
			loadedLevelName = "";
			loadedLevel = -1;
			OpenedUrls.Clear();
			screenshots.Clear();
		}

		public static bool isPlaying { get { return true; } }

		public static int levelCount { get { return EngineHost.SceneNames.Count; } }

		/// Unloads the scene (all but DontDestroyOnLoad objects) and has the host assemble `name`: at
		/// once between frames, else at the end of the frame (of the next one while a scene is assembled).
		public static void LoadLevel(string name)
		{
			EngineHost.LoadLevel(name);
		}

		public static void LoadLevel(int index)
		{
			if (index < 0 || index >= EngineHost.SceneNames.Count)
			{
				Debug.LogError("Level " + index + " is out of the scene list");
				return;
			}
			EngineHost.LoadLevel(EngineHost.SceneNames[index]);
		}

		public static void OpenURL(string url)
		{
			OpenedUrls.Add(url);
			Console.WriteLine("[OpenURL] " + url);
		}

		public static void CaptureScreenshot(string filename)
		{
			screenshots.Add(filename);
		}

		internal static void WriteScreenshots()
		{
			foreach (string filename in screenshots)
			{
				Directory.CreateDirectory(persistentDataPath);
				File.WriteAllBytes(Path.Combine(persistentDataPath, filename), Convert.FromBase64String(PlaceholderPng));
			}
			screenshots.Clear();
		}
	}
}

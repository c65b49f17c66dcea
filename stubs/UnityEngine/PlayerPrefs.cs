// Stand-in for the engine's PlayerPrefs (UnityEngine), not the engine: int values kept in
// <Application.persistentDataPath>/playerprefs.txt, read when first needed (again when the path
// changes) and rewritten on every change and on Save.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static Dictionary<string, int> values;
		private static string loadedPath;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		internal static void Reset()
		{
			values = null;
		}

		private static Dictionary<string, int> Values()
		{
			if (values == null || loadedPath != FilePath)
			{
				loadedPath = FilePath;
				values = new Dictionary<string, int>();
				if (File.Exists(loadedPath))
				{
					foreach (string line in File.ReadAllLines(loadedPath))
					{
						string[] parts = line.Split('\t');
						values[Uri.UnescapeDataString(parts[0])] = int.Parse(parts[1]);
					}
				}
			}
			return values;
		}

		public static int GetInt(string key)
		{
			int value;
			return Values().TryGetValue(key, out value) ? value : 0;
		}

		public static void SetInt(string key, int value)
		{
			Values()[key] = value;
			Save();
		}

		public static void DeleteAll()
		{
			Values().Clear();
			Save();
		}

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> pair in Values())
			{
				lines.Add(Uri.EscapeDataString(pair.Key) + "\t" + pair.Value);
			}
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, lines);
		}
	}
}

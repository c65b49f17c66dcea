// The scenes: no scene files exist, so the host assembles each scene that Application.LoadLevel asks
// for, with the objects, links and wiring that scene would hold. A builder is a static method marked
// [Scene("Name")] (or a pattern ending in '*', e.g. "Level-*") taking the scene name, in any host file.
// Builders create their root objects through Root(), inactive, and the scene wakes up (Awake) once the
// builder has linked everything, as a loaded scene does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace PelriBex.Host
{
	[AttributeUsage(AttributeTargets.Method)]
	public class SceneAttribute : Attribute
	{
		public readonly string Pattern;

		public SceneAttribute(string pattern)
		{
			Pattern = pattern;
		}
	}

	public static partial class Scenes
	{
		public const string Home = "HomeScreen";
		public const string ChapterSelect = "ChapterSelectScreen";
		private static List<KeyValuePair<string, MethodInfo>> builders;
		private static readonly List<GameObject> roots = new List<GameObject>();
		private static readonly List<Action> afterWake = new List<Action>();

		/// EngineHost.SceneLoader: builds the scene, then activates its roots (their Awake runs).
		public static void Load(string name)
		{
			MethodInfo builder = Builders().Where(b => Matches(b.Key, name)).Select(b => b.Value).FirstOrDefault();
			roots.Clear();
			afterWake.Clear();
			Host.Print("[host] scene " + name);
			if (builder == null)
			{
				Host.Print("[host] no builder for scene " + name + "; the scene is empty");
				return;
			}
			try
			{
				builder.Invoke(null, new object[] { name });
			}
			finally
			{
				foreach (GameObject root in roots)
				{
					root.SetActive(true);
				}
			}
			foreach (Action action in afterWake.ToArray())
			{
				action();
			}
		}

		/// Work done once the scene is awake, before its first Start.
		public static void AfterWake(Action action)
		{
			afterWake.Add(action);
		}

		/// Scene names in build order: the home screen, the menus, every level of the packs in order
		/// (a level's "next scene" is the next level), then the other scenes, and last the friend puzzle
		/// level: a finished friend puzzle reloads the build's last scene for the next status.
		public static void SetBuildOrder()
		{
			List<string> names = new List<string> { Home, ChapterSelect };
			foreach (Data.LevelPackData pack in PlayerDataManager.API.LevelPackManager.LevelPacks)
			{
				foreach (Data.ChapterData chapter in pack.ChaptersInPack)
				{
					names.AddRange(chapter.LevelsInChapter.Select(l => l.LevelSceneName));
				}
			}
			names.AddRange(Builders().Select(b => b.Key).Where(p => !p.EndsWith("*") && !names.Contains(p)).OrderBy(p => p == FacebookScenes.FacebookLevel).ThenBy(p => p));
			EngineHost.SceneNames.Clear();
			EngineHost.SceneNames.AddRange(names);
		}

		private static bool Matches(string pattern, string name)
		{
			return pattern.EndsWith("*") ? name.StartsWith(pattern.Substring(0, pattern.Length - 1)) : name == pattern;
		}

		private static List<KeyValuePair<string, MethodInfo>> Builders()
		{
			return builders ?? (builders = Host.Marked<SceneAttribute>().Select(b => new KeyValuePair<string, MethodInfo>(b.Key.Pattern, b.Value)).ToList());
		}

		// Building helpers

		/// A root object of the scene being built; inactive until the builder is done.
		public static GameObject Root(string name, string tag = null)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			if (tag != null)
			{
				go.tag = tag;
			}
			roots.Add(go);
			return go;
		}

		public static GameObject Child(GameObject parent, string name, float x = 0, float y = 0, float z = 0)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			go.transform.localPosition = new Vector3(x, y, z);
			return go;
		}

		public static T Add<T>(GameObject go, Action<T> setup = null) where T : Component
		{
			T c = go.AddComponent<T>();
			if (setup != null)
			{
				setup(c);
			}
			return c;
		}

		/// A tappable button: a box and a tk2dUIItem whose click sends `onClick` to `target`.
		public static tk2dUIItem Button(GameObject go, GameObject target, string onClick, float width = 4, float height = 2)
		{
			Add<BoxCollider>(go, b => b.size = new Vector3(width, height, 1));
			return Add<tk2dUIItem>(go, i =>
			{
				i.sendMessageTarget = target;
				i.SendMessageOnClickMethodName = onClick;
			});
		}

		public static AnimationClip Clip(string name, float length)
		{
			return new AnimationClip { name = name, length = length };
		}

		public static AudioClip Sound(string name, float length = 1)
		{
			return new AudioClip { name = name, length = length };
		}

		/// A root button at (x, y) whose tap loads the scene.
		public static GameObject LoadButton(string name, float x, float y, string scene)
		{
			GameObject go = Root(name);
			go.transform.position = new Vector3(x, y, 0);
			Button(go, go, "LoadLevel");
			Add<LoadLevelComponent>(go, l => l.levelToLoadName = scene);
			return go;
		}

		/// The scene's camera: orthographic, tagged MainCamera, looking along +z from z = -100.
		public static Camera MainCamera(float orthographicSize)
		{
			GameObject go = Root("Main Camera", "MainCamera");
			go.transform.position = new Vector3(0, 0, -100);
			return Add<Camera>(go, c => c.orthographicSize = orthographicSize);
		}

		// The home screen: what the start screen holds for the jobs run from it, a play button that
		// goes on to the chapter select screen.

		[Scene(Home)]
		private static void HomeScreen(string name)
		{
			MainCamera(10);
			LoadButton("PlayButton", 0, 0, ChapterSelect);
		}
	}
}

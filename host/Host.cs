// The start: does the engine's part for the game code (creates the engine object, loads scenes through
// Scenes, advances frames) and turns command lines into what the engine would deliver. Input reaches
// the game inside a frame, through FrameHook, as the toolkit's input manager would deliver it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace PelriBex.Host
{
	/// A host command: `[HostCommand("name", "usage")] static void X(string args)` in any host class.
	/// Settings run without starting the engine; any other command starts it first.
	[AttributeUsage(AttributeTargets.Method)]
	public class HostCommandAttribute : Attribute
	{
		public readonly string Name, Usage;
		public bool Setting;

		public HostCommandAttribute(string name, string usage)
		{
			Name = name;
			Usage = usage;
		}
	}

	/// Runs the host's frame work at the top of each frame's Update: queued input, then the console.
	public class FrameHook : MonoBehaviour
	{
		private void Update()
		{
			Host.RunFrameActions();
			CUDLR.Console.Update();
		}
	}

	public static partial class Host
	{
		public const float FrameSeconds = 1f / 30f;
		private static readonly Queue<Action> frameActions = new Queue<Action>();
		private static Dictionary<string, KeyValuePair<HostCommandAttribute, MethodInfo>> commands;

		public static bool Started { get; private set; }

		/// Starts the engine as the player would: settings first, then the engine object from the
		/// ZenEngine prefab, then the first scene, then a few frames so Awake/Start/Update run.
		public static void Start(string dataDir = null)
		{
			if (dataDir != null)
			{
				Application.persistentDataPath = Path.GetFullPath(dataDir);
			}
			Started = true;
			EngineHost.SceneLoader = Scenes.Load;
			GameObject hooks = new GameObject("HostFrameHook");
			hooks.AddComponent<FrameHook>();
			Object.DontDestroyOnLoad(hooks);
			Print("[host] data " + Application.persistentDataPath + ", platform " + Application.platform);
			_ = ZenEngine.Instance;
			Scenes.SetBuildOrder();
			Application.LoadLevel(0);
			Step(3);
		}

		/// Wipes the engine (objects, time, settings, PlayerPrefs cache, log) so the next command starts afresh.
		public static void Reset()
		{
			EngineHost.Reset();
			Started = false;
			frameActions.Clear();
			Scenes.Phrases.Clear();
			lastShownLog = 0;
		}

		/// Runs the commands and returns what was printed meanwhile (game log and reports).
		public static string Run(params string[] lines)
		{
			TextWriter old = Console.Out;
			StringWriter captured = new StringWriter();
			Console.SetOut(captured);
			try
			{
				foreach (string line in lines)
				{
					Execute(line);
				}
			}
			finally
			{
				Console.SetOut(old);
			}
			return captured.ToString();
		}

		/// One command line.
		public static void Execute(string line)
		{
			line = line.Trim();
			if (line.Length == 0)
			{
				return;
			}
			int space = line.IndexOf(' ');
			string name = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
			string args = space < 0 ? "" : line.Substring(space + 1).Trim();
			Print("> " + line);
			KeyValuePair<HostCommandAttribute, MethodInfo> command;
			if (!Commands().TryGetValue(name, out command))
			{
				Print("[host] unknown command '" + name + "' (try help)");
				return;
			}
			if (!command.Key.Setting && !Started)
			{
				Start();
			}
			try
			{
				command.Value.Invoke(null, new object[] { args });
			}
			catch (TargetInvocationException e)
			{
				Print("[host] " + name + " failed: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
			}
		}

		/// Advances the given number of frames.
		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++)
			{
				EngineHost.Step(FrameSeconds);
			}
		}

		/// Work done inside the next frame, before the scene's own Update.
		public static void InFrame(Action action)
		{
			frameActions.Enqueue(action);
		}

		internal static void RunFrameActions()
		{
			while (frameActions.Count > 0)
			{
				frameActions.Dequeue()();
			}
		}

		public static void Print(string text)
		{
			Console.WriteLine(text);
		}

		private static Dictionary<string, KeyValuePair<HostCommandAttribute, MethodInfo>> Commands()
		{
			return commands ?? (commands = Marked<HostCommandAttribute>().ToDictionary(c => c.Key.Name));
		}

		/// The static methods of the host marked with the attribute A.
		internal static IEnumerable<KeyValuePair<A, MethodInfo>> Marked<A>() where A : Attribute
		{
			return typeof(Host).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				.Where(m => m.GetCustomAttribute<A>() != null).Select(m => new KeyValuePair<A, MethodInfo>(m.GetCustomAttribute<A>(), m));
		}

		// Settings

		[HostCommand("platform", "platform [NAME]: the player platform (WindowsPlayer, Android, IPhonePlayer), set before the engine starts", Setting = true)]
		private static void PlatformCommand(string args)
		{
			if (args.Length > 0)
			{
				Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args, true);
			}
			Print("platform " + Application.platform);
		}

		[HostCommand("data", "data [DIR]: the folder of saved data (PlayerPrefs), set before the engine starts", Setting = true)]
		private static void DataCommand(string args)
		{
			if (args.Length > 0)
			{
				Application.persistentDataPath = Path.GetFullPath(args);
			}
			Print("data " + Application.persistentDataPath);
		}

		[HostCommand("help", "help: this list", Setting = true)]
		private static void HelpCommand(string args)
		{
			foreach (KeyValuePair<HostCommandAttribute, MethodInfo> c in Commands().Values.OrderBy(c => c.Key.Name))
			{
				Print("  " + c.Key.Usage);
			}
		}

		// Play

		[HostCommand("scene", "scene NAME: load a scene (Application.LoadLevel)")]
		private static void SceneCommand(string args)
		{
			InFrame(() => Application.LoadLevel(args));
			Step(3);
		}

		[HostCommand("wait", "wait SECONDS: let frames pass")]
		private static void WaitCommand(string args)
		{
			Step(Math.Max(1, (int)Math.Ceiling(ParseFloat(args) / FrameSeconds - 0.001)));
		}

		[HostCommand("console", "console LINE: a debug-console line (CUDLR), e.g. console help")]
		private static void ConsoleCommand(string args)
		{
			CUDLR.Console.Run(args);
			Step(3);
		}

		[HostCommand("scroll", "scroll AMOUNT: the mouse scroll wheel for one frame")]
		private static void ScrollCommand(string args)
		{
			Input.SetAxis("Mouse ScrollWheel", ParseFloat(args));
			Step(1);
		}

		[HostCommand("pinch", "pinch PIXELS: two fingers spread apart (positive) or pinched together (negative) by PIXELS over a few frames")]
		private static void PinchCommand(string args)
		{
			const int moves = 4;
			float step = ParseFloat(args) / moves / 2;
			Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f), apart = new Vector2(100, 0);
			for (int i = 0; i <= moves; i++)
			{
				Vector2 offset = apart + new Vector2(step * i, 0), delta = new Vector2(i == 0 ? 0 : step, 0);
				Input.SetTouches(new Touch(0, centre + offset, delta, i == 0 ? TouchPhase.Began : TouchPhase.Moved),
					new Touch(1, centre - offset, -delta, i == 0 ? TouchPhase.Began : TouchPhase.Moved));
				Step(1);
			}
			Input.SetTouches(new Touch(0, centre + apart, Vector2.zero, TouchPhase.Ended), new Touch(1, centre - apart, Vector2.zero, TouchPhase.Ended));
			Step(1);
		}

		[HostCommand("tap", "tap [OBJECT]: press and release on an object's tk2dUIItem (a word, or a name or path, NAME:2 for the second); none: the screen centre")]
		private static void TapCommand(string args)
		{
			if (args.Length == 0)
			{
				Vector3 centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
				Input.SetMouse(centre, true);
				Step(1);
				Input.SetMouse(centre, false);
				Step(3);
				return;
			}
			GameObject target = FindTarget(args);
			tk2dUIItem item = target == null ? null : target.GetComponent<tk2dUIItem>();
			if (item == null)
			{
				Print("[host] tap: no tk2dUIItem on '" + args + "'");
				return;
			}
			Tap(item, target.transform.position);
		}

		/// Press and release on the item, the mouse on the given world point.
		public static void Tap(tk2dUIItem item, Vector3 world)
		{
			Vector3 screen = ScreenPoint(world);
			Input.SetMouse(screen, true);
			InFrame(() => item.SimulateDown());
			Step(1);
			Input.SetMouse(screen, false);
			InFrame(() => item.SimulateUpAndClick());
			Step(3);
		}

		[HostCommand("drag", "drag WORD DX DY: press on a word, move its tree by (DX, DY) world units over a few frames, release")]
		private static void DragCommand(string args)
		{
			string[] parts = args.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			WordComponent word = parts.Length == 3 ? FindWord(parts[0]) : null;
			if (word == null)
			{
				Print("[host] drag: " + (parts.Length == 3 ? "no word '" + parts[0] + "'" : "usage drag WORD DX DY"));
				return;
			}
			Vector3 delta = new Vector3(ParseFloat(parts[1]), ParseFloat(parts[2]), 0);
			const int moves = 6;
			tk2dUIItem item = word.linkedUiItem;
			Vector3 start = ScreenPoint(word.transform.position), end = ScreenPoint(word.transform.position + delta);
			Input.SetMouse(start, true);
			InFrame(() => item.SimulateDown());
			Step(1);
			tk2dUIDragItem dragItem = word.linkedWordTree.linkedDraggableComponent;
			for (int i = 1; i <= moves; i++)
			{
				Input.SetMouse(Vector3.Lerp(start, end, i / (float)moves), true);
				InFrame(() => dragItem.DragBy(delta / moves));
				Step(1);
			}
			Input.SetMouse(end, false);
			InFrame(() => item.SimulateUpAndClick());
			Step(4);
		}

		internal static float ParseFloat(string s)
		{
			return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
		}

		internal static Vector3 ScreenPoint(Vector3 world)
		{
			Camera camera = Camera.main;
			return camera == null ? new Vector3(Screen.width / 2f, Screen.height / 2f, 0) : camera.WorldToScreenPoint(world);
		}

		/// A word of the scene by its text ("WORD"), else an active object whose path ends with the given
		/// path (names compared in any case, a clone's "(Clone)" left out); "NAME:2" takes the second match.
		public static GameObject FindTarget(string name)
		{
			WordComponent word = FindWord(name);
			if (word != null)
			{
				return word.gameObject;
			}
			int index = Nth(ref name);
			foreach (Transform t in Object.FindObjectsOfType(typeof(Transform)))
			{
				string path = "";
				for (Transform p = t; p != null; p = p.parent)
				{
					path = "/" + p.name.Replace("(Clone)", "") + path;
				}
				if (path.EndsWith("/" + name, StringComparison.OrdinalIgnoreCase) && --index == 0)
				{
					return t.gameObject;
				}
			}
			return null;
		}

		public static WordComponent FindWord(string name)
		{
			int index = Nth(ref name);
			foreach (WordComponent w in Object.FindObjectsOfType(typeof(WordComponent)))
			{
				if (w.CompareTag(WordComponent.WORD_TAG) && string.Equals(w.wordString, name, StringComparison.OrdinalIgnoreCase) && --index == 0)
				{
					return w;
				}
			}
			return null;
		}

		private static int Nth(ref string name)
		{
			int index, colon = name.LastIndexOf(':');
			if (colon > 0 && int.TryParse(name.Substring(colon + 1), out index))
			{
				name = name.Substring(0, colon);
				return index;
			}
			return 1;
		}
	}
}

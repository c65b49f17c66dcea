// Scrolling lists, the updates pull-down and the frame-rate checks (jobs 15 and 16): their scenes,
// `listdrag` (a mouse drag that ScrollableList reads from Input), `fps` (frames of another length),
// `lists` (their state) and ListWatch, which prints what the lists, the pull-down and the counters do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

namespace PelriBex.Host
{
	public static class ListScenes
	{
		private static readonly string[] itemClips = { "UI_StoreScrollableChunkScaleUpAnimation", "UI_StoreScrollableChunkScaleDownAnimation" };
		private static readonly string[] scrimClips = { "UI_StoreScrollableChunkScaleUpHighlightAnimation", "UI_StoreScrollableChunkScaleDownHighlightAnimation" };

		// A horizontal list of four store chunks with a ListSnapper at its centre and a row of
		// shortcut icons under it.
		[Scene("ScrollList")]
		private static void ScrollList(string name)
		{
			Scenes.MainCamera(10);
			Scenes.Add<ListWatch>(Scenes.Root("ListWatch"));
			GameObject listObject = Scenes.Root("ScrollList");
			Scenes.Add<BoxCollider>(listObject, b => b.size = new Vector3(36, 8, 1));
			ScrollableList list = Scenes.Add<ScrollableList>(listObject);
			for (int i = 0; i < 4; i++)
			{
				GameObject chunk = Scenes.Child(listObject, "Chunk" + (i + 1), 10 * i);
				Scenes.Add<BoxCollider>(chunk, b => b.size = new Vector3(8, 6, 1));
				Scenes.Add<ListItem>(chunk);
				Clips(chunk, itemClips);
				GameObject scrim = Scenes.Child(chunk, "ScrollableChunkScrim");
				Scenes.Add<tk2dSprite>(scrim);
				Clips(scrim, scrimClips);
			}
			GameObject snapper = Scenes.Child(listObject, "Snapper");
			Scenes.Add<BoxCollider>(snapper, b => { b.size = new Vector3(2, 6, 1); b.isTrigger = true; });
			list.listSnapper = Scenes.Add<ListSnapper>(snapper, s => s.timeToSnap = 0.5f);
			GameObject shortcuts = Scenes.Root("Shortcuts");
			shortcuts.transform.position = new Vector3(0, -6, 0);
			Scenes.Add<ListShortcutHandler>(shortcuts, h => h.list = list);
			for (int i = 0; i < 4; i++)
			{
				Scenes.Add<tk2dSprite>(Scenes.Child(shortcuts, "Shortcut" + (i + 1), 2 * i - 3));
			}
		}

		// The updates pull-down at the top of the screen: its in, loop and out states and the tab that
		// closes it; closing opens the ScrollableUpdatesDialog prefab (AutoScrollSnapper, shortcuts).
		[Scene("UpdatesMenu")]
		private static void UpdatesMenu(string name)
		{
			Scenes.MainCamera(20);
			Scenes.Add<ListWatch>(Scenes.Root("ListWatch"));
			GameObject menu = Scenes.Root("PullDownMenu");
			menu.transform.position = new Vector3(0, 17, 0);
			Scenes.Add<PullDownMenuController>(menu, c =>
			{
				c.animIn = PullDownState(menu, "In", 1, true);
				c.animLoop = PullDownState(menu, "Loop", 2, false);
				c.animOut = PullDownState(menu, "Out", 1, false);
			});
			Scenes.Button(Scenes.Child(menu, "PullDownTab"), menu, "ChangePullDownState", 6, 2);
		}

		[Scene("FrameRate")]
		private static void FrameRate(string name)
		{
			Scenes.Add<ListWatch>(Scenes.Root("ListWatch"));
			Scenes.Add<FPSCounter>(Scenes.Root("FPSCounter"));
		}

		[Scene("AutoQuality")]
		private static void AutoQuality(string name)
		{
			Scenes.Add<ListWatch>(Scenes.Root("ListWatch"));
			Scenes.Add<AutoQualityConfig>(Scenes.Root("AutoQualityConfig"));
		}

		private static GameObject PullDownState(GameObject menu, string state, float length, bool active)
		{
			GameObject go = Scenes.Child(menu, state);
			Scenes.Add<Animation>(go, a => a.clip = Scenes.Clip("UI_UpdatesPullDown" + state + "Animation", length));
			go.SetActive(active);
			return go;
		}

		private static void Clips(GameObject go, string[] names)
		{
			Scenes.Add<Animation>(go, a => a.clips.AddRange(names.Select(n => Scenes.Clip(n, 0.3f))));
		}

		[HostCommand("listdrag", "listdrag OBJECT DX DY: press the mouse on an object (e.g. a list or its item), move it by (DX, DY) world units over six frames, release")]
		private static void ListDragCommand(string args)
		{
			string[] parts = args.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			GameObject target = parts.Length == 3 ? Host.FindTarget(parts[0]) : null;
			Camera camera = Camera.main;
			if (target == null || camera == null)
			{
				Host.Print("[host] listdrag: " + (parts.Length != 3 ? "usage listdrag OBJECT DX DY" : target == null ? "no object '" + parts[0] + "'" : "no camera"));
				return;
			}
			Vector3 start = target.transform.position;
			Vector3 delta = new Vector3(Parse(parts[1]), Parse(parts[2]), 0);
			Input.SetMouse(camera.WorldToScreenPoint(start), true);
			Host.Step(1);
			for (int i = 1; i <= 6; i++)
			{
				Input.SetMouse(camera.WorldToScreenPoint(start + delta * (i / 6f)), true);
				Host.Step(1);
			}
			Input.SetMouse(camera.WorldToScreenPoint(start + delta), false);
			Host.Step(2);
		}

		[HostCommand("fps", "fps RATE SECONDS: let SECONDS pass in frames of 1/RATE s (the frame rate FPSCounter measures)")]
		private static void FpsCommand(string args)
		{
			string[] parts = args.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			float rate = Parse(parts[0]);
			int frames = Math.Max(1, (int)Math.Round(Parse(parts[1]) * rate));
			for (int i = 0; i < frames; i++)
			{
				EngineHost.Step(1f / rate);
			}
			Host.Print("[host] " + frames + " frames at " + parts[0] + " frames/s, time " + F(Time.time) + " s");
		}

		[HostCommand("lists", "lists: the scrolling lists (state, current item, items, shortcut icons), the pull-down, frame-rate counters, quality level")]
		private static void ListsCommand(string args)
		{
			Host.Print(Report());
		}

		public static string Report()
		{
			StringBuilder s = new StringBuilder();
			foreach (ScrollableList list in Object.FindObjectsOfType(typeof(ScrollableList)))
			{
				Transform mover = list.transform.FindChild("ChunkMover");
				s.AppendLine("list " + list.name + ": " + list.direction + ", " + Field(list, "currentState") + ", item " + Index(list) + " of " + list.Length + ", items moved to " + V(mover.position) + (list.listSnapper == null ? "" : ", " + list.listSnapper.GetType().Name + " at " + V(list.listSnapper.transform.position)));
				foreach (Transform item in mover)
				{
					s.AppendLine("  " + item.name + " at " + V(item.position));
				}
			}
			foreach (ListShortcutHandler handler in Object.FindObjectsOfType(typeof(ListShortcutHandler)))
			{
				s.AppendLine("shortcuts " + handler.name + ": " + Shortcuts(handler));
			}
			foreach (PullDownMenuController menu in Object.FindObjectsOfType(typeof(PullDownMenuController)))
			{
				s.AppendLine("pull-down " + menu.name + ": showing " + PullDownShown(menu));
			}
			foreach (FPSCounter counter in Object.FindObjectsOfType(typeof(FPSCounter)))
			{
				s.AppendLine(counter.GetType().Name + ": " + counter.FramesPerSec + " frames/s, every " + F(counter.Frequency) + " s");
			}
			s.Append("quality level " + Quality());
			return s.ToString();
		}

		internal static string Index(ScrollableList list)
		{
			return Field(list, "currentSnappedItem") == null ? "none" : list.CurrentIndex.ToString();
		}

		internal static string Shortcuts(ListShortcutHandler handler)
		{
			return string.Join(" ", handler.GetComponentsInChildren<tk2dSprite>().OrderBy(t => t.transform.position.x).Select(t => t.name + (t.color.a == 1 ? " lit" : " dim")));
		}

		internal static string PullDownShown(PullDownMenuController menu)
		{
			return string.Join(" ", new[] { menu.animIn, menu.animLoop, menu.animOut }.Where(g => g.activeSelf).Select(g => g.name));
		}

		internal static string Quality()
		{
			return QualitySettings.GetQualityLevel() + " (" + QualitySettings.names[QualitySettings.GetQualityLevel()] + ")";
		}

		private static object Field(object o, string name)
		{
			return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
		}

		private static float Parse(string s)
		{
			return float.Parse(s, CultureInfo.InvariantCulture);
		}

		internal static string F(float f)
		{
			return f.ToString("0.##", CultureInfo.InvariantCulture);
		}

		private static string V(Vector3 v)
		{
			return "(" + F(v.x) + ", " + F(v.y) + ")";
		}
	}

	/// Prints, as they happen, the list events (state, scrolled-to item and the lit shortcut), the
	/// item animations that start, the pull-down's shown state, frame-rate reports and quality changes.
	public class ListWatch : MonoBehaviour
	{
		private readonly HashSet<Object> watched = new HashSet<Object>();
		private readonly Dictionary<Object, string> shown = new Dictionary<Object, string>();
		private int quality = -1;

		private void Update()
		{
			foreach (ScrollableList list in FindObjectsOfType(typeof(ScrollableList)))
			{
				if (watched.Add(list))
				{
					ScrollableList l = list;
					Host.Print("[list] " + l.name + (l.transform.parent == null ? "" : " in " + l.transform.parent.name) + ": " + l.Length + " items, " + l.direction + ", item " + ListScenes.Index(l));
					l.OnStateChange += state => Host.Print("[list] " + l.name + ": " + state);
					l.OnScrolledToItem += index => Host.Print("[list] " + l.name + ": scrolled to item " + index + ShortcutsOf(l));
				}
			}
			foreach (ListItem item in FindObjectsOfType(typeof(ListItem)))
			{
				foreach (Animation a in item.GetComponentsInChildren<Animation>())
				{
					Changed(a, a.isPlaying ? a.clips.Where(c => a[c.name].time > 0).Select(c => c.name).FirstOrDefault() : null, "[list] " + item.name + (a.gameObject == item.gameObject ? "" : "/" + a.name) + " plays ");
				}
			}
			foreach (PullDownMenuController menu in FindObjectsOfType(typeof(PullDownMenuController)))
			{
				Changed(menu, ListScenes.PullDownShown(menu), "[pulldown] " + menu.name + " shows ");
			}
			foreach (FPSCounter counter in FindObjectsOfType(typeof(FPSCounter)))
			{
				if (watched.Add(counter))
				{
					counter.Update += (sender, e) => Host.Print("[fps] " + e.FPSCounter.GetType().Name + ": " + e.FPSCounter.FramesPerSec + " frames/s at " + ListScenes.F(Time.time) + " s");
				}
			}
			if (quality != QualitySettings.GetQualityLevel())
			{
				Host.Print("[quality] level " + ListScenes.Quality());
				quality = QualitySettings.GetQualityLevel();
			}
		}

		private void Changed(Object key, string now, string text)
		{
			string before;
			shown.TryGetValue(key, out before);
			if (now != before && now != null)
			{
				Host.Print(text + now);
			}
			shown[key] = now;
		}

		private static string ShortcutsOf(ScrollableList list)
		{
			ListShortcutHandler handler = FindObjectsOfType(typeof(ListShortcutHandler)).Cast<ListShortcutHandler>().FirstOrDefault(h => h.list == list);
			return handler == null ? "" : "; shortcuts " + ListScenes.Shortcuts(handler);
		}
	}
}

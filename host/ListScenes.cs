// Scrolling lists, the updates pull-down and the frame-rate checks (jobs 15 and 16): their scenes,
// `listdrag` (a mouse drag that ScrollableList reads from Input), `fps` (frames of another length)
// and ListWatch, which prints what the lists, the pull-down and the counters do.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;
using static PelriBex.Host.Scenes;

namespace PelriBex.Host
{
	/// <summary>
	/// Scene builders and commands for lists, the pull-down and frame-rate checks. Every scene here
	/// adds a ListWatch root, so what its objects do is printed as frames run.
	/// </summary>
	public static class ListScenes
	{
		/// <summary>
		/// Each chunk gets the scale-up and scale-down clips, and its scrim gets the matching
		/// highlight clips; Clips gives every clip a length of 0.3 s.
		/// </summary>
		private static readonly string[] itemClips = { "UI_StoreScrollableChunkScaleUpAnimation", "UI_StoreScrollableChunkScaleDownAnimation" };
		private static readonly string[] scrimClips = { "UI_StoreScrollableChunkScaleUpHighlightAnimation", "UI_StoreScrollableChunkScaleDownHighlightAnimation" };

		// A horizontal list of four store chunks with a ListSnapper at its centre and a row of
		// shortcut icons under it.
		[Scene("ScrollList")]
		private static void ScrollList(string name)
		{
			MainCamera(10);
			Add<ListWatch>(Root("ListWatch"));
			GameObject listObject = Root("ScrollList");
			Add<BoxCollider>(listObject, b => b.size = new Vector3(36, 8, 1));
			ScrollableList list = Add<ScrollableList>(listObject);
			for (int i = 0; i < 4; i++)
			{
				// Chunks sit 10 units apart at offsets 0, 10, 20 and 30. Each has an 8-wide
				// collider, which leaves 2-unit gaps between them.
				GameObject chunk = Child(listObject, "Chunk" + (i + 1), 10 * i);
				Add<BoxCollider>(chunk, b => b.size = new Vector3(8, 6, 1));
				Add<ListItem>(chunk);
				Clips(chunk, itemClips);
				// The scrim is a child of the chunk. ListWatch looks at the Animation components
				// of each ListItem and its children, so scrim clips are reported as
				// "Chunk/ScrollableChunkScrim plays ...".
				GameObject scrim = Child(chunk, "ScrollableChunkScrim");
				Add<tk2dSprite>(scrim);
				Clips(scrim, scrimClips);
			}
			GameObject snapper = Child(listObject, "Snapper");
			// A 2-wide trigger at the list's origin, with the snap taking 0.5 s.
			Add<BoxCollider>(snapper, b => { b.size = new Vector3(2, 6, 1); b.isTrigger = true; });
			list.listSnapper = Add<ListSnapper>(snapper, s => s.timeToSnap = 0.5f);
			GameObject shortcuts = Root("Shortcuts");
			shortcuts.transform.position = new Vector3(0, -6, 0);
			// ListWatch.ShortcutsOf finds the handler through this list link.
			Add<ListShortcutHandler>(shortcuts, h => h.list = list);
			for (int i = 0; i < 4; i++)
			{
				// The icons sit at x -3, -1, 1 and 3; ShortcutsOf reports them ordered by x.
				Add<tk2dSprite>(Child(shortcuts, "Shortcut" + (i + 1), 2 * i - 3));
			}
		}

		// The updates pull-down at the top of the screen: its in, loop and out states and the tab that
		// closes it; closing opens the ScrollableUpdatesDialog prefab (AutoScrollSnapper, shortcuts).
		[Scene("UpdatesMenu")]
		private static void UpdatesMenu(string name)
		{
			MainCamera(20);
			Add<ListWatch>(Root("ListWatch"));
			GameObject menu = Root("PullDownMenu");
			menu.transform.position = new Vector3(0, 17, 0);
			Add<PullDownMenuController>(menu, c =>
			{
				// Only the In state starts active. PullDownShown prints the names of whichever
				// state objects are active, so the menu first shows "In".
				c.animIn = PullDownState(menu, "In", 1, true);
				c.animLoop = PullDownState(menu, "Loop", 2, false);
				c.animOut = PullDownState(menu, "Out", 1, false);
			});
			Button(Child(menu, "PullDownTab"), menu, "ChangePullDownState", 6, 2);
		}

		[Scene("FrameRate")]
		private static void FrameRate(string name)
		{
			// This scene builds no camera, only the watcher and the counter; the fps command
			// drives its frames.
			Add<ListWatch>(Root("ListWatch"));
			Add<FPSCounter>(Root("FPSCounter"));
		}

		[Scene("AutoQuality")]
		private static void AutoQuality(string name)
		{
			Add<ListWatch>(Root("ListWatch"));
			Add<AutoQualityConfig>(Root("AutoQualityConfig"));
		}

		/// <summary>
		/// Builds one state child with its clip. For example, state "Loop" with length 2 gets the
		/// clip "UI_UpdatesPullDownLoopAnimation" of 2 s.
		/// </summary>
		private static GameObject PullDownState(GameObject menu, string state, float length, bool active)
		{
			GameObject go = Child(menu, state);
			Add<Animation>(go, a => a.clip = Clip("UI_UpdatesPullDown" + state + "Animation", length));
			go.SetActive(active);
			return go;
		}

		private static void Clips(GameObject go, string[] names)
		{
			Add<Animation>(go, a => a.clips.AddRange(names.Select(n => Clip(n, 0.3f))));
		}

		/// <summary>
		/// Unlike drag, nothing is simulated on a tk2dUIItem. Only the mouse in Input moves,
		/// leaving the list to read it itself.
		/// </summary>
		[HostCommand("listdrag", "listdrag OBJECT DX DY: press the mouse on an object (e.g. a list or its item), move it by (DX, DY) world units over six frames, release")]
		private static void ListDragCommand(string args)
		{
			string[] parts = args.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			GameObject target = parts.Length == 3 ? Host.FindTarget(parts[0]) : null;
			if (target == null)
			{
				Host.Print("[host] listdrag: " + (parts.Length == 3 ? "no object '" + parts[0] + "'" : "usage listdrag OBJECT DX DY"));
				return;
			}
			Vector3 start = target.transform.position;
			Vector3 delta = new Vector3(Host.ParseFloat(parts[1]), Host.ParseFloat(parts[2]), 0);
			// One pressed frame at the start point comes before any movement, so the press lands
			// where the object is.
			Input.SetMouse(Host.ScreenPoint(start), true);
			Host.Step(1);
			// Each frame moves the mouse a sixth of the way; DX 6 moves it one world unit per
			// frame. Two frames after release let the list react.
			for (int i = 1; i <= 6; i++)
			{
				Input.SetMouse(Host.ScreenPoint(start + delta * (i / 6f)), true);
				Host.Step(1);
			}
			Input.SetMouse(Host.ScreenPoint(start + delta), false);
			Host.Step(2);
		}

		[HostCommand("fps", "fps RATE SECONDS: let SECONDS pass in frames of 1/RATE s (the frame rate FPSCounter measures)")]
		private static void FpsCommand(string args)
		{
			string[] parts = args.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			float rate = Host.ParseFloat(parts[0]);
			// Frames are seconds times rate, rounded, with at least one. For example, "fps 20 1.5"
			// runs 30 frames of 0.05 s each.
			int frames = Math.Max(1, (int)Math.Round(Host.ParseFloat(parts[1]) * rate));
			for (int i = 0; i < frames; i++)
			{
				EngineHost.Step(1f / rate);
			}
			Host.Print("[host] " + frames + " frames at " + parts[0] + " frames/s, time " + Host.F(Time.time) + " s");
		}
	}

	/// Prints, as they happen, the list events (state, scrolled-to item and the lit shortcut), the
	/// item animations that start, the pull-down's shown state, frame-rate reports and quality changes.
	public class ListWatch : MonoBehaviour
	{
		/// <summary>
		/// Lists and counters already subscribed to. HashSet.Add returns false for a seen object,
		/// so each one gets its handlers only once.
		/// </summary>
		private readonly HashSet<Object> watched = new HashSet<Object>();
		/// <summary>
		/// The last text reported per animation or menu, so only changes are printed.
		/// </summary>
		private readonly Dictionary<Object, string> shown = new Dictionary<Object, string>();
		/// <summary>
		/// Starting at -1 makes the first Update always print the current quality level.
		/// </summary>
		private int quality = -1;

		private void Update()
		{
			// The scan runs every frame, so a list created later is introduced on the first frame
			// it exists.
			foreach (ScrollableList list in FindObjectsOfType(typeof(ScrollableList)))
			{
				if (watched.Add(list))
				{
					ScrollableList l = list;
					Host.Print("[list] " + l.name + (l.transform.parent == null ? "" : " in " + l.transform.parent.name) + ": " + l.Length + " items, " + l.direction + ", item " + Index(l));
					l.OnStateChange += state => Host.Print("[list] " + l.name + ": " + state);
					l.OnScrolledToItem += index => Host.Print("[list] " + l.name + ": scrolled to item " + index + ShortcutsOf(l));
				}
			}
			foreach (ListItem item in FindObjectsOfType(typeof(ListItem)))
			{
				foreach (Animation a in item.GetComponentsInChildren<Animation>())
				{
					// The playing clip is the first one whose state time is above zero. When
					// nothing plays the value is null; that prints nothing but clears the record,
					// so the same clip prints again when replayed.
					Changed(a, a.isPlaying ? a.clips.Where(c => a[c.name].time > 0).Select(c => c.name).FirstOrDefault() : null, "[list] " + item.name + (a.gameObject == item.gameObject ? "" : "/" + a.name) + " plays ");
				}
			}
			foreach (PullDownMenuController menu in FindObjectsOfType(typeof(PullDownMenuController)))
			{
				Changed(menu, PullDownShown(menu), "[pulldown] " + menu.name + " shows ");
			}
			foreach (FPSCounter counter in FindObjectsOfType(typeof(FPSCounter)))
			{
				if (watched.Add(counter))
				{
					counter.Update += (sender, e) => Host.Print("[fps] " + e.FPSCounter.GetType().Name + ": " + e.FPSCounter.FramesPerSec + " frames/s at " + Host.F(Time.time) + " s");
				}
			}
			if (quality != QualitySettings.GetQualityLevel())
			{
				quality = QualitySettings.GetQualityLevel();
				Host.Print("[quality] level " + quality + " (" + QualitySettings.names[quality] + ")");
			}
		}

		private void Changed(Object key, string now, string text)
		{
			string before;
			// TryGetValue leaves before null for a new key, so the first non-null value is always
			// printed.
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
			// Sprites are listed left to right. Alpha of exactly 1 counts as lit; any other alpha
			// counts as dim.
			return handler == null ? "" : "; shortcuts " + string.Join(" ", handler.GetComponentsInChildren<tk2dSprite>().OrderBy(t => t.transform.position.x).Select(t => t.name + (t.color.a == 1 ? " lit" : " dim")));
		}

		private static string Index(ScrollableList list)
		{
			// The private snapped-item field is read by reflection: while it is null no item has
			// been snapped, and "none" is printed instead of CurrentIndex.
			return typeof(ScrollableList).GetField("currentSnappedItem", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(list) == null ? "none" : list.CurrentIndex.ToString();
		}

		private static string PullDownShown(PullDownMenuController menu)
		{
			return string.Join(" ", new[] { menu.animIn, menu.animLoop, menu.animOut }.Where(g => g.activeSelf).Select(g => g.name));
		}
	}
}

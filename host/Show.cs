// `show`: what a run can read of the game's state: the scene, the level (title, state, trees, words and
// letters with their positions), the camera, the saved progress of every pack, chapter and level, store
// ownership, and the engine log since the last show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Data;
using Purchases;
using UnityEngine;
using Object = UnityEngine.Object;

namespace PelriBex.Host
{
	public static partial class Host
	{
		/// <summary>
		/// The index in EngineHost.Log of the first line no report has printed yet. Each Report
		/// moves it to the log's count, so consecutive shows never repeat a line.
		/// </summary>
		private static int lastShownLog;

		[HostCommand("show", "show: scene, level, words and trees, camera, saved progress, store, log since the last show")]
		private static void ShowCommand(string args)
		{
			Print(Report());
		}

		/// <summary>
		/// Builds the text in a fixed order: scene, session level, title, level state, words,
		/// one-shot sounds, camera, progress and store, then new log lines. Title, level, sound and
		/// camera lines are left out when there is nothing to show.
		/// </summary>
		public static string Report()
		{
			StringBuilder s = new StringBuilder();
			s.AppendLine("== scene " + Application.loadedLevelName + " (#" + Application.loadedLevel + "), frame " + Time.frameCount + ", time " + F(Time.time) + " s");
			LevelProgressManager level = Object.FindObjectOfType(typeof(LevelProgressManager)) as LevelProgressManager;
			BoundingConditionsManager bounds = Object.FindObjectOfType(typeof(BoundingConditionsManager)) as BoundingConditionsManager;
			LevelData current = PlayerDataManager.API.CurrentSessionData.CurrentlyLoadedLevel;
			s.AppendLine("session level: " + (current == null ? "none" : current.LevelSceneName));
			SetTextToLevelNameOnStart title = Object.FindObjectOfType(typeof(SetTextToLevelNameOnStart)) as SetTextToLevelNameOnStart;
			if (title != null)
			{
				s.AppendLine("title: " + title.GetComponent<TextMesh>().text);
			}
			if (level != null)
			{
				// "Words in bounds" appears only when a BoundingConditionsManager exists.
				s.AppendLine("level: " + level.CurrentLevelState + (bounds == null ? "" : ", words in bounds: " + YesNo(bounds.AreWordsInBounds())));
			}
			ShowWords(s);
			// Only playing, non-looping sources are listed, so looped music stays out. The query
			// is lazy and runs again for Any and for Join.
			IEnumerable<string> sounds = Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Where(a => a.isPlaying && !a.loop).Select(a => a.clip.name);
			if (sounds.Any())
			{
				s.AppendLine("sounds playing: " + string.Join(", ", sounds));
			}
			Camera camera = Camera.main;
			if (camera != null)
			{
				tk2dCamera zoom = camera.GetComponent<tk2dCamera>();
				// Zoom is shown only when the main camera carries a tk2dCamera.
				s.AppendLine("camera: at " + V(camera.transform.position) + ", size " + F(camera.orthographicSize) + (zoom == null ? "" : ", zoom " + F(zoom.ZoomFactor)));
				foreach (UneffectedByCameraPosition kept in Object.FindObjectsOfType(typeof(UneffectedByCameraPosition)))
				{
					// The viewport point places the object on screen, from (0,0) at the bottom
					// left to (1,1) at the top right, so (0.5,0.5) is the centre.
					s.AppendLine("  " + kept.name + " kept on screen: at " + V(kept.transform.position) + ", viewport " + V(camera.WorldToViewportPoint(kept.transform.position)) + ", scale " + F(kept.transform.localScale.x));
				}
			}
			ShowProgress(s);
			List<string> log = EngineHost.Log;
			s.AppendLine("log since the last show (" + (log.Count - lastShownLog) + " lines):");
			for (; lastShownLog < log.Count; lastShownLog++)
			{
				s.AppendLine("  " + log[lastShownLog]);
			}
			// TrimEnd removes the newline left by the last AppendLine.
			return s.ToString().TrimEnd();
		}

		private static void ShowWords(StringBuilder s)
		{
			// Every object tagged "Tree" must carry a WordTreeComponent with a linked recolor
			// component.
			GameObject[] trees = GameObject.FindGameObjectsWithTag("Tree");
			if (trees.Length > 0)
			{
				s.AppendLine("trees: " + trees.Length);
			}
			foreach (GameObject tree in trees)
			{
				WordTreeComponent t = tree.GetComponent<WordTreeComponent>();
				s.AppendLine("  tree at " + V(tree.transform.position) + ", colour " + C(t.linkedWordTreeRecolorComponent.TreeColor) + (t.IsBeingDragged ? ", dragged" : "") + ":");
				foreach (WordComponent w in t.GetAllWordsInTree())
				{
					s.AppendLine("    " + Word(w));
				}
			}
			GameObject[] passage = GameObject.FindGameObjectsWithTag(LevelGeneration.SolutionDisplayer.FINAL_PHRASE_WORD_TAG);
			if (passage.Length > 0)
			{
				// The passage words are joined in the order FindGameObjectsWithTag returns them.
				s.AppendLine("closing passage shown: " + string.Join(" ", passage.Select(p => p.GetComponent<WordComponent>().wordString)));
			}
		}

		private static string Word(WordComponent w)
		{
			// Each letter is written as its character followed by its position, for example
			// "A(1.5,-2)".
			string letters = string.Join(" ", w.GetLetterTileComponents().Select(l => l.letterCharacter + V(l.transform.position)));
			return w.wordString + " " + (w.wordOrientation == WordComponent.WordOrientation.HORIZONTAL ? "horizontal" : "vertical")
				+ " at " + V(w.transform.position) + ", letters " + letters + (w.IsWordInBounds() ? "" : ", out of bounds");
		}

		private static void ShowProgress(StringBuilder s)
		{
			PelriBexStore store = PelriBexEngine.Instance.GameStore;
			s.AppendLine("progress (C completed, U unlocked, L locked, $ not owned):");
			foreach (LevelPackData pack in PlayerDataManager.API.LevelPackManager.LevelPacks)
			{
				s.AppendLine("  pack " + pack.ID + " \"" + pack.Name + "\": owned " + YesNo(pack.Owned) + ", fully owned " + YesNo(pack.FullyOwned) + ", bought " + YesNo(store.PlayerOwnsProduct(pack)));
				foreach (ChapterData chapter in pack.ChaptersInPack)
				{
					// One letter per level, tested in order: Completed wins, then not owned gives
					// '$', then unlocked gives 'U', otherwise 'L'. A completed level that is not
					// owned still shows 'C', so a chapter can read "CCU$$".
					string levels = new string(chapter.LevelsInChapter.Select(l => l.Completed ? 'C' : !l.Owned ? '$' : l.Unlocked ? 'U' : 'L').ToArray());
					s.AppendLine("    chapter " + chapter.ChapterNumber + ": " + levels + (chapter.Owned ? " owned" : "") + (chapter.Unlocked ? " unlocked" : ""));
				}
			}
			// The store layer is the engine's own (internal); the report reads its product list.
			ITransactionLayer layer = typeof(ZenEngine).GetProperty("AppStoreLayer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(PelriBexEngine.Instance) as ITransactionLayer;
			// Each product prints its id, its price when purchase info exists, and whether the
			// player owns it, for example "<id> 0.99 not owned".
			IEnumerable<string> products = layer.ProductIDs.Select(id =>
			{
				IPurchaseInfo info = layer.GetPurchaseInfo(id);
				return id + (info == null ? "" : " " + info.price) + (store.PlayerOwnsProduct(id) ? " owned" : " not owned");
			});
			s.AppendLine("store " + layer.GetType().Name + ": " + string.Join(", ", products));
		}

		internal static string YesNo(bool b)
		{
			return b ? "yes" : "no";
		}

		/// <summary>
		/// Prints at most two decimals, drops trailing zeros, and uses the invariant culture so the
		/// point is always '.': 2.5 prints "2.5", 3 prints "3" and 1.234 prints "1.23".
		/// </summary>
		internal static string F(float f)
		{
			// Rounded first, so a tiny negative prints 0, not -0.
			return (Math.Round(f, 2) + 0.0).ToString("0.##", CultureInfo.InvariantCulture);
		}

		internal static string V(Vector3 v)
		{
			// z is left out.
			return "(" + F(v.x) + "," + F(v.y) + ")";
		}

		private static string C(Color c)
		{
			// Alpha is left out.
			return "(" + F(c.r) + "," + F(c.g) + "," + F(c.b) + ")";
		}
	}
}

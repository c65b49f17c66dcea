// Menu commands: `menu` prints what the menu scenes show (chapter and level buttons, watch-ad button,
// store panel, sound button and volumes, the awarded popup, opened URLs, analytics events); `chapter N`
// taps the chapter button of chapter N; settings of the ad and billing stand-ins.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Assets.Scripts.Components.UIComponents;
using UnityEngine;
using Object = UnityEngine.Object;

namespace PelriBex.Host
{
	/// <summary>
	/// Static command handlers, each tagged with HostCommand giving its name and usage text; only
	/// `menu` keeps state between calls, in lastShownEvent.
	/// </summary>
	public static class MenuCommands
	{
		/// <summary>
		/// The newest analytics event the last `menu` printed; the next `menu` prints only the
		/// events after it in GA.Events. It starts null.
		/// </summary>
		private static GA.Event lastShownEvent;

		[HostCommand("ads", "ads [on|off|load]: whether the ad stand-in has an ad to give (default on); load: the ad manager asks for one now", Setting = true)]
		private static void AdsCommand(string args)
		{
			// Any other argument, including an empty one, changes nothing and only prints the
			// current state.
			if (args == "on" || args == "off")
			{
				MediabrixPluginAndroid.AdAvailable = args == "on";
			}
			else if (args == "load")
			{
				// The host is started before asking for an ad, and one step runs before the status
				// is printed.
				if (!Host.Started)
				{
					Host.Start();
				}
				MediaBrixAdManager.Instance().StartLoadingAd();
				Host.Step(1);
			}
			// Whether an ad is loaded is read only once the host has started; before that, only
			// availability prints.
			Host.Print("ads available " + Host.YesNo(MediabrixPluginAndroid.AdAvailable) + (Host.Started ? ", ad loaded " + Host.YesNo(MediaBrixAdManager.Instance().IsViewsAdLoaded) : ""));
		}

		[HostCommand("billing", "billing [later|now|answer]: Google billing stand-in answers purchases at once (now) or on `billing answer` (later); it answers unpaid", Setting = true)]
		private static void BillingCommand(string args)
		{
			// While AnswerLater is true, purchases wait for `billing answer`.
			if (args == "later" || args == "now")
			{
				GoogleIAB.AnswerLater = args == "later";
			}
			else if (args == "answer")
			{
				GoogleIAB.AnswerPurchases();
				// Answering works before the host starts, but the three steps run only once it
				// has.
				if (Host.Started)
				{
					Host.Step(3);
				}
			}
			Host.Print("billing answers " + (GoogleIAB.AnswerLater ? "later" : "now"));
		}

		[HostCommand("chapter", "chapter N: tap the chapter select button of chapter N")]
		private static void ChapterCommand(string args)
		{
			// Takes the first loaded button whose chapter number, as a string, equals the argument
			// exactly: "3" matches chapter 3, but "03" or " 3" match none. Buttons with no chapter
			// are skipped.
			ChapterSelectButtonComponent button = Object.FindObjectsOfType(typeof(ChapterSelectButtonComponent)).Cast<ChapterSelectButtonComponent>()
				.FirstOrDefault(b => Chapter(b) != null && Chapter(b).ChapterNumber.ToString() == args);
			if (button == null)
			{
				Host.Print("[host] chapter: no button of chapter " + args);
				return;
			}
			// The tap goes through the button's tk2dUIItem at its world position.
			Host.Tap(button.GetComponent<tk2dUIItem>(), button.transform.position);
		}

		[HostCommand("menu", "menu: the menu scene's buttons and panels, sound state and volumes, opened URLs, analytics events since the last menu")]
		private static void MenuCommand(string args)
		{
			StringBuilder s = new StringBuilder("== menu of " + Application.loadedLevelName + "\n");
			// One line per pack panel, for example "chapters 1 unlocked, 2 locked, 3
			// purchase-required, watch-ad button hidden"; a button with no chapter shows "-".
			foreach (LevelPackPanel panel in Objects<LevelPackPanel>())
			{
				s.Append("pack panel \"" + panel.titleName.text + "\": chapters");
				foreach (ChapterSelectButtonComponent b in panel.GetComponentsInChildren<ChapterSelectButtonComponent>())
				{
					s.Append(" " + (Chapter(b) == null ? "-" : Chapter(b).ChapterNumber.ToString()) + " " + States(b.unlockedChapterState, "unlocked", b.lockedChapterState, "locked", b.purchaseRequiredChapterState, "purchase-required") + ",");
				}
				s.AppendLine(" watch-ad button " + Shown(panel.linkedWatchAdButton.gameObject));
			}
			foreach (PopulateLevelsInChapterComponent list in Objects<PopulateLevelsInChapterComponent>())
			{
				// Each level button prints its number text followed by its active state letters,
				// so a completed level 1 shows "1C", and one with no active state shows "4(none)".
				s.AppendLine("level buttons of \"" + list.LevelPackName.text + "\" " + list.ChapterName.text + " (C completed, U unlocked, L locked, $ purchase required): "
					+ string.Join(" ", list.levelSelectButtons.Select(b => b.linkedLevelNumberText[0].text + States(b.completedLevelState, "C", b.unlockedLevelState, "U", b.lockedLevelState, "L", b.purchaseRequiredState, "$"))));
			}
			// Entries in MenuParts that compare equal to null are skipped.
			foreach (WatchAdButtonComponent ad in Scenes.MenuParts.OfType<WatchAdButtonComponent>().Where(a => a != null))
			{
				s.AppendLine("watch-ad button " + Shown(ad.gameObject));
			}
			foreach (StorePanelComponent store in Scenes.MenuParts.OfType<StorePanelComponent>().Where(p => p != null))
			{
				s.AppendLine("store panel " + store.purchaseInfoID + ": " + Shown(store.gameObject) + ", price " + store.Price.text);
			}
			foreach (CycleAudioStateButtonComponent audio in Objects<CycleAudioStateButtonComponent>())
			{
				s.AppendLine("sound button: " + PlayerData().CurrentAudioState + ", shows " + States(audio.soundOnGameObject, "sound on", audio.musicOffGameObject, "music off", audio.muteGameObject, "mute"));
			}
			// The find is turned into a list so that both the count check and the join use the
			// same objects.
			List<AudioSourceTypeComponent> sources = Objects<AudioSourceTypeComponent>().ToList();
			if (sources.Count > 0)
			{
				s.AppendLine("volumes: " + string.Join(", ", sources.Select(a => a.name + " " + a.audioSourceType + " " + a.associatedAudioSource.volume
					+ (a.associatedSoundItem == null ? "" : " (click sound " + (a.associatedSoundItem.enabled ? "on" : "off") + ")"))));
			}
			// One line is printed per popup found; the loop variable itself is not read.
			foreach (FreeLevelsAwardedNextButtonComponent popup in Objects<FreeLevelsAwardedNextButtonComponent>())
			{
				s.AppendLine("free levels awarded popup shown (tap NextButton)");
			}
			s.AppendLine("ad loaded " + Host.YesNo(MediaBrixAdManager.Instance().IsViewsAdLoaded) + "; opened URLs: " + (Application.OpenedUrls.Count == 0 ? "none" : string.Join(", ", Application.OpenedUrls)));
			// IndexOf gives -1 when lastShownEvent is null or no longer in the list, so shown is 0
			// and every event prints. With 5 events and the last one shown at index 2, shown is 3
			// and events 3 and 4 print.
			int shown = GA.Events.IndexOf(lastShownEvent) + 1;
			s.Append("analytics events since the last menu: " + (GA.Events.Count == shown ? "none" : string.Join("; ", GA.Events.Skip(shown).Select(e => e.Kind + " " + e.Name + (e.Values.Length > 0 ? " " + string.Join(" ", e.Values) : "")))));
			// If there are no events this stays null, so the next `menu` starts from the first
			// event.
			lastShownEvent = GA.Events.LastOrDefault();
			Host.Print(s.ToString());
		}

		/// The chapter a button was given (ChapterSelectButtonComponent keeps it private).
		public static Data.ChapterData Chapter(ChapterSelectButtonComponent button)
		{
			// Reads the non-public instance property ChapterDataToLoad by reflection; a button
			// that was given no chapter yields null.
			return (Data.ChapterData)typeof(ChapterSelectButtonComponent).GetProperty("ChapterDataToLoad", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(button);
		}

		/// The player data (PlayerDataManager keeps its DataManager internal).
		public static Data.IDataTransformer PlayerData()
		{
			// Reads the non-public DataManager property from the PlayerDataManager.API instance.
			return (Data.IDataTransformer)typeof(PlayerDataManager).GetProperty("DataManager", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(PlayerDataManager.API);
		}

		private static IEnumerable<T> Objects<T>() where T : Object
		{
			return Object.FindObjectsOfType(typeof(T)).Cast<T>();
		}

		// The names of the active state objects.
		private static string States(params object[] objectsAndNames)
		{
			// Arguments alternate between a GameObject and its label, so i steps by 2. States(a,
			// "on", b, "off") with both active gives "on+off"; with neither active it gives
			// "(none)".
			List<string> active = new List<string>();
			for (int i = 0; i < objectsAndNames.Length; i += 2)
			{
				// activeSelf reads only the object's own flag, not its parents', whereas Shown
				// uses activeInHierarchy.
				if (((GameObject)objectsAndNames[i]).activeSelf)
				{
					active.Add((string)objectsAndNames[i + 1]);
				}
			}
			return active.Count == 0 ? "(none)" : string.Join("+", active);
		}

		private static string Shown(GameObject go)
		{
			// An object is "hidden" when it or any of its parents is inactive.
			return go.activeInHierarchy ? "shown" : "hidden";
		}
	}
}

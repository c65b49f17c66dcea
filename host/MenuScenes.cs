// The menu scenes: the chapter select screen (one LevelPackPanel per pack, a store panel per pack, the sound
// button, rate and link buttons), the level select screen that lists the chapter handed on by a chapter
// button (PersistantDataPrefabComponent), and the free-levels screen (watch an ad or buy the pack).
// A chapter button's "ChapterSelected" clip ends with an animation event calling LoadLevel (prefab).
using System.Collections.Generic;
using Assets.Scripts.Components.UIComponents;
using UnityEngine;

namespace PelriBex.Host
{
	public static partial class Scenes
	{
		public const string LevelSelect = "LevelSelectScreen";
		public const string LinkUrl = "https://example.com/pelribex/soundtrack";

		/// The store panels and lone watch-ad buttons of the menu scene built last (they may hide).
		public static readonly List<Component> MenuParts = new List<Component>();

		[Scene(ChapterSelect)]
		private static void ChapterSelectScreen(string name)
		{
			MenuParts.Clear();
			MainCamera(20);
			Add<LevelPackSelectionComponent>(Root("LevelPacks"));
			StorePanel(0, -14);
			StorePanel(14, -14, "ExtraStorePanel", "extra_purchasepack");

			GameObject audioButton = Root("AudioButton");
			audioButton.transform.position = new Vector3(-20, 12, 0);
			Button(audioButton, audioButton, "CycleAudioState", 3, 3);
			Add<CycleAudioStateButtonComponent>(audioButton, c =>
			{
				c.soundOnGameObject = Child(audioButton, "SoundOn");
				c.musicOffGameObject = Child(audioButton, "MusicOff");
				c.muteGameObject = Child(audioButton, "Mute");
			});
			SoundEffects(audioButton);
			GameObject music = Root("Music");
			Add<AudioSource>(music, a =>
			{
				a.clip = Sound("MenuMusic", 120);
				a.loop = true;
			});
			Add<AudioSourceTypeComponent>(music, a => a.audioSourceType = AudioSourceTypeComponent.PelriBexAudioType.MUSIC);

			GameObject rate = Root("RateButton");
			rate.transform.position = new Vector3(-14, 12, 0);
			Button(rate, rate, "RateApp", 3, 3);
			Add<RateAppManager>(rate);
			SoundEffects(rate);

			GameObject link = Root("LinkButton");
			link.transform.position = new Vector3(-8, 12, 0);
			Button(link, link, "OpenUrlInBrowser", 3, 3).SendMessageOnUpMethodName = "LogClickedSoundTrackPromo";
			Add<OpenUrlComponent>(link, o => o.urlToOpen = LinkUrl);
			Add<ButtonStatLogger>(link);
			LoadButton("BackButton", 20, 12, Home);
		}

		[Scene(LevelSelect)]
		private static void LevelSelectScreen(string name)
		{
			MenuParts.Clear();
			MainCamera(12);
			GameObject list = Root("LevelButtons");
			LevelSelectButtonComponent[] buttons = new LevelSelectButtonComponent[Data.ChapterData.LEVEL_COUNT];
			for (int i = 0; i < buttons.Length; i++)
			{
				GameObject b = Child(list, "Level" + (i + 1), -12 + 6 * (i % 5), 6 - 4 * (i / 5));
				Button(b, b, "OnLevelSelectClicked", 3, 3);
				buttons[i] = LevelButton(b);
			}
			Add<PopulateLevelsInChapterComponent>(list, p =>
			{
				p.levelSelectButtons = buttons;
				p.ChapterName = Add<TextMesh>(Child(list, "ChapterName", 0, 10));
				p.LevelPackName = Add<TextMesh>(Child(list, "LevelPackName", 0, 11));
			});

			// Back: SetLevelToLoad on the press names the scene, LoadLevel on the click loads it.
			GameObject back = Root("BackButton");
			back.transform.position = new Vector3(-14, 10, 0);
			Button(back, back, "LoadLevel", 3, 3).SendMessageOnDownMethodName = "SetLevelToLoad";
			LoadLevelComponent backLoad = Add<LoadLevelComponent>(back);
			Add<SetLevelToLoadComponent>(back, s =>
			{
				s.levelToLoadName = ChapterSelect;
				s.linkedLoadLevelComponent = backLoad;
			});
		}

		// Reached when the next level or chapter is not owned: watch an ad for free levels (the pack of
		// the session's level) or buy the pack; the awarded popup's next button goes to chapter select.
		[Scene(FreeLevelsAwarded)]
		private static void FreeLevelsScreen(string name)
		{
			MenuParts.Clear();
			MainCamera(12);
			GameObject ad = Root("WatchAdButton");
			Button(ad, ad, "OnWatchAdButtonClicked");
			MenuParts.Add(Add<WatchAdButtonComponent>(ad, w => w.levelsAwardedPrefabToLoad = (GameObject)Resources.Load("FreeLevelsAwardedPopup")));
			StorePanel(0, -6);
			LoadButton("ChapterSelectButton", 0, 8, ChapterSelect);
		}

		/// A level select button's state objects, number text and level loader.
		public static LevelSelectButtonComponent LevelButton(GameObject b)
		{
			LoadLevelComponent load = Add<LoadLevelComponent>(b);
			return Add<LevelSelectButtonComponent>(b, c =>
			{
				c.completedLevelState = Child(b, "Completed");
				c.unlockedLevelState = Child(b, "Unlocked");
				c.lockedLevelState = Child(b, "Locked");
				c.purchaseRequiredState = Child(b, "PurchaseRequired");
				c.linkedLevelNumberText = new TextMesh[] { Add<TextMesh>(Child(b, "Number")) };
				c.linkedLoadLevelComponent = load;
			});
		}

		/// A store panel; with no product it sells the panel's default one.
		private static void StorePanel(float x, float y, string name = "StorePanel", string product = null)
		{
			GameObject store = Root(name);
			store.transform.position = new Vector3(x, y, 0);
			MenuParts.Add(Add<StorePanelComponent>(store, s =>
			{
				s.Price = Add<TextMesh>(Child(store, "Price", 0, 2));
				s.purchaseInfoID = product ?? s.purchaseInfoID;
			}));
			Button(Child(store, "BuyButton", -4, 0), store, "BuyItem");
			Button(Child(store, "RestoreButton", 4, 0), store, "RestoreItem");
		}

		// A button's click sound, muted with "mute all".
		private static void SoundEffects(GameObject button)
		{
			Add<AudioSource>(button);
			Add<tk2dUISoundItem>(button, s => s.clickButtonSound = Sound("ButtonClick", 0.2f));
			Add<AudioSourceTypeComponent>(button, a => a.audioSourceType = AudioSourceTypeComponent.PelriBexAudioType.SOUND_EFFECTS);
		}
	}
}

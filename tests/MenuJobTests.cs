/*
 * Runs the menu scenes through the host: chapter and level buttons, the store panel on the default
 * platform and on Android, the ad button, the sound button and the rate and link buttons.
 * Assertions read the text printed by the host's "menu" command, the loaded scene name and
 * recorded analytics events. NewStart is shared by the constructor, Dispose and tests that need a
 * second start. A second start over the same folder keeps saved state, and one over a fresh
 * subfolder begins from defaults.
 */
using System;
using System.IO;
using System.Linq;
using Data;
using PelriBex.Host;
using UnityEngine;
using Xunit;

// Jobs 2 (chapters), 3 (levels), 6 (store), 7 (ad for free levels), 8 (sound), 12 (rate, link,
// analytics) through the host's menu scenes; `menu` prints what those scenes show.
public class MenuJobTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "pelribex-menus-" + Guid.NewGuid().ToString("N"));

	public MenuJobTests()
	{
		NewStart(dir);
	}

	public void Dispose()
	{
		NewStart(null);
		Directory.Delete(dir, true);
	}

	// Ends the run (the scene's handlers unregister on destroy) and sets up the next one over `data`.
	static void NewStart(string data)
	{
		// Only a started host has a scene to leave; loading HomeScreen destroys the current
		// scene's objects before the reset.
		if (Host.Started)
		{
			Host.Run("scene HomeScreen");
		}
		Host.Reset();
		// Clears recorded analytics and puts the ad and billing fakes back to their defaults, so a
		// second start inside one test begins like the first.
		GA.Events.Clear();
		MediabrixPluginAndroid.AdAvailable = true;
		GoogleIAB.AnswerLater = GoogleIAB.PurchasesSucceed = false;
		GoogleIAB.OwnedProductIds.Clear();
		// Dispose passes null, so the host is reset without loading any data folder.
		if (data != null)
		{
			Host.Run("data " + data);
		}
	}

	static string Menu()
	{
		return Host.Run("menu");
	}

	static int Carriers()
	{
		// Counts persistent chapter-data carriers: 1 means an opened chapter's data is waiting for
		// the level list, and 0 means none is pending or it has been taken.
		return PersistantDataPrefabComponent.GetAllPersistantDataPrefabs(PopulateLevelsInChapterComponent.CHAPTER_DATA_CATEGORY).Count;
	}

	const string Legend = " (C completed, U unlocked, L locked, $ purchase required): ";

	[Fact]
	public void ChapterButtonsShowSavedStatesAndAnOpenChapterHandsItsDataToTheLevelList()
	{
		Host.Run("scene ChapterSelectScreen");
		string menu = Menu();
		Assert.Contains("pack panel \"Classic\": chapters 1 unlocked, 2 purchase-required, 3 purchase-required,", menu);
		Assert.Contains("pack panel \"Extra\": chapters 4 purchase-required, 5 purchase-required,", menu);
		// Purchase-required chapters neither leave the screen nor create a carrier.
		Host.Run("chapter 2", "chapter 4", "wait 1");
		Assert.Equal("ChapterSelectScreen", Application.loadedLevelName);
		Assert.Equal(0, Carriers());

		Host.Run("chapter 1");
		Assert.Equal(1, Carriers());
		// After 0.6 seconds the level list loads and takes the carrier, so the count falls back to
		// 0.
		Host.Run("wait 0.6");
		Assert.Equal("LevelSelectScreen", Application.loadedLevelName);
		Assert.Contains("level buttons of \"Classic\" CHAPTER 1" + Legend + "1U 2L", Menu());
		Assert.Equal(0, Carriers());

		Host.Run("console unlockall", "scene ChapterSelectScreen", "chapter 5", "wait 0.6");
		// Chapter 5 is the Extra pack's second chapter, so it is titled CHAPTER 2, numbered within
		// its pack.
		Assert.Contains("level buttons of \"Extra\" CHAPTER 2" + Legend + "1C 2C", Menu());
	}

	[Fact]
	public void LevelButtonsShowProgressAndOnlyAnUnlockedLevelLoads()
	{
		// Chapter 1 done but its last level, four levels of chapter 2 owned by an ad, then level 1-20 beaten.
		Host.Run("console clearch1", "scene ChapterSelectScreen", "tap LevelPackPanel/WatchAdButton", "tap NextButton",
			"phrase 1-20 the quick brown fox jumps", "play 1-20", "wait 2", "console beatlevel", "wait 3",
			"scene ChapterSelectScreen", "chapter 1", "wait 0.6");
		Assert.Contains("CHAPTER 1" + Legend + "1C 2C 3C", Menu());
		Host.Run("tap BackButton", "chapter 2", "wait 0.6");
		// The levels owned through the ad but not reached show as locked (L), and the unowned ones
		// as purchase-required ($).
		Assert.Contains("CHAPTER 2" + Legend + "1U 2L 3L 4L 5$ 6$", Menu());

		// Neither the locked level nor the purchase-required one loads a scene.
		Host.Run("tap Level2", "tap Level5");
		Assert.Equal("LevelSelectScreen", Application.loadedLevelName);
		Host.Run("tap Level1");
		Assert.Equal("Level-2-1", Application.loadedLevelName);
		Assert.Equal("Level-2-1", PlayerDataManager.API.CurrentSessionData.CurrentlyLoadedLevel.LevelSceneName);
		Assert.Contains("title: Level 2-1", Host.Report());
	}

	[Fact]
	public void BuyingOwnsThePackAndHidesThePanelAndOnAndroidTheUnpaidAnswerLeavesItUnowned()
	{
		Host.Run("scene ChapterSelectScreen", "tap StorePanel/BuyButton");
		string menu = Menu();
		Assert.Contains("store panel classic_purchasepack: hidden, price $1.00", menu);
		Assert.Contains("\"Classic\": chapters 1 unlocked, 2 locked, 3 locked,", menu);
		Assert.Contains("\"Extra\": chapters 4 purchase-required, 5 purchase-required,", menu);
		Assert.Contains("Business BUY:classic_purchasepack:SELECTED:SUCCESS USD 199", menu);
		Assert.True(PelriBexEngine.Instance.GameStore.PlayerOwnsProduct("classic_purchasepack"));

		// A fresh subfolder gives the Android run its own data, with nothing bought.
		NewStart(Path.Combine(dir, "android"));
		// With billing answers held back, the second buy tap adds no event; after the answer,
		// exactly one FAIL is recorded.
		Host.Run("platform Android", "scene ChapterSelectScreen", "billing later", "tap StorePanel/BuyButton", "tap StorePanel/BuyButton", "billing answer");
		menu = Menu();
		Assert.Single(GA.Events, e => e.Name == "BUY:classic_purchasepack:SELECTED:FAIL");
		Assert.Contains("store panel classic_purchasepack: shown, price $0.99", menu);
		Assert.Contains("\"Classic\": chapters 1 unlocked, 2 purchase-required, 3 purchase-required,", menu);
		// A restore answers through InventoryLoaded (nothing bought); buying is open again after it.
		Host.Run("billing now", "tap StorePanel/RestoreButton", "tap StorePanel/BuyButton");
		// Once the restore has answered, a new buy tap is answered and fails again, giving a
		// second FAIL event.
		Assert.Equal(2, GA.Events.Count(e => e.Name == "BUY:classic_purchasepack:SELECTED:FAIL"));
		Assert.False(PelriBexEngine.Instance.GameStore.PlayerOwnsProduct("classic_purchasepack"));
	}

	[Fact]
	public void TheAdButtonShowsWithAnAdAndWatchingOwnsTheNextFreeLevels()
	{
		Host.Run("ads off", "scene ChapterSelectScreen");
		Assert.Contains("\"Classic\": chapters 1 unlocked, 2 purchase-required, 3 purchase-required, watch-ad button hidden", Menu());
		Host.Run("ads on", "ads load");
		Assert.Contains("\"Classic\": chapters 1 unlocked, 2 purchase-required, 3 purchase-required, watch-ad button shown", Menu());

		Host.Run("tap LevelPackPanel/WatchAdButton");
		string menu = Menu();
		// Watching the ad owns part of chapter 2, which turns from purchase-required to locked,
		// while chapter 3 is unchanged.
		Assert.Contains("\"Classic\": chapters 1 unlocked, 2 locked, 3 purchase-required, watch-ad button hidden", menu);
		Assert.Contains("free levels awarded popup shown", menu);
		ChapterData chapter2 = PlayerDataManager.API.LevelPackManager.LevelPacks[0].ChaptersInPack[1];
		// Indices are zero-based, so levels 1 to 4 of chapter 2 are owned and level 5 is not.
		Assert.True(chapter2[3].Owned);
		Assert.False(chapter2[4].Owned);
		Host.Run("tap NextButton", "wait 0.1");
		Assert.DoesNotContain("popup", Menu());
		Assert.Equal("ChapterSelectScreen", Application.loadedLevelName);

		Host.Run("console unlockall", "scene ChapterSelectScreen");
		Assert.Contains("\"Classic\": chapters 1 unlocked, 2 unlocked, 3 unlocked, watch-ad button hidden", Menu());
	}

	[Fact]
	public void EachTapCyclesTheSoundStateWhichIsSavedAndTheVolumesFollow()
	{
		Host.Run("scene ChapterSelectScreen");
		// Taps cycle AUDIO_ON, MUSIC_OFF, MUTE_ALL, then back to AUDIO_ON; music volume drops
		// first, and effects drop only at MUTE_ALL.
		Assert.Contains("sound button: AUDIO_ON, shows sound on\nvolumes: AudioButton SOUND_EFFECTS 1 (click sound on), Music MUSIC 1", Menu());
		Host.Run("tap AudioButton");
		Assert.Contains("sound button: MUSIC_OFF, shows music off\nvolumes: AudioButton SOUND_EFFECTS 1 (click sound on), Music MUSIC 0", Menu());
		Host.Run("tap AudioButton");
		Assert.Contains("sound button: MUTE_ALL, shows mute\nvolumes: AudioButton SOUND_EFFECTS 0 (click sound off), Music MUSIC 0", Menu());

		// Restarting over the same folder keeps the MUTE_ALL state that was saved.
		NewStart(dir);
		Host.Run("scene ChapterSelectScreen");
		Assert.Contains("sound button: MUTE_ALL, shows mute\nvolumes: AudioButton SOUND_EFFECTS 0 (click sound off), Music MUSIC 0", Menu());
		Host.Run("tap AudioButton");
		Assert.Contains("sound button: AUDIO_ON, shows sound on\nvolumes: AudioButton SOUND_EFFECTS 1 (click sound on), Music MUSIC 1", Menu());
	}

	[Fact]
	public void RateAndLinkButtonsOpenTheirUrlsAndTheLinkTapIsRecorded()
	{
		Host.Run("scene ChapterSelectScreen", "tap RateButton", "tap LinkButton", "tap LinkButton");
		Assert.Equal(new[] { RateAppManager.ANDROID_RATE_APP_URL, Scenes.LinkUrl, Scenes.LinkUrl }, Application.OpenedUrls);
		// Only the link taps record the cross-promo design event, once per tap.
		Assert.Equal(2, GA.Events.Count(e => e.Kind == "Design" && e.Name == "DIALOG:CROSSPROMO:ChapterSelectScreenSOUNDTRACK"));
	}
}

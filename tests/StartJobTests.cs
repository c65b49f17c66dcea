/*
 * Checks engine start and the debug console through Host.Run: the packs, store and progress
 * printed by "show", the console's help, unknown-command, background-run, unlock and clear
 * commands, and whether progress survives a reset and a restart over the same folder. Each test
 * loads the data folder itself, because the constructor only resets the host.
 */
using System;
using System.IO;
using PelriBex.Host;
using UnityEngine;
using Xunit;

// Jobs 1 (engine start and player data) and 13 (debug console) through Host.Run.
public class StartJobTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "pelribex-start-" + Guid.NewGuid().ToString("N"));

	public StartJobTests()
	{
		Host.Reset();
	}

	public void Dispose()
	{
		// Leaving for HomeScreen before the reset destroys the level scene's objects.
		Host.Run("scene HomeScreen");
		Host.Reset();
		Directory.Delete(dir, true);
	}

	[Fact]
	public void Job1EngineStartLoadsPacksStoreAndKeepsProgress()
	{
		string run = Host.Run("data " + dir, "show");
		Assert.Contains("pack CLASSIC \"Classic\": owned yes", run);
		// One character per level: on fresh data, level 1 is unlocked and the other 19 are locked.
		Assert.Contains("chapter 1: ULLLLLLLLLLLLLLLLLLL owned unlocked", run);
		Assert.Contains("chapter 2: $$$$$$$$$$$$$$$$$$$$", run);
		Assert.Contains("pack EXTRA \"Extra\": owned no", run);
		Assert.Contains("[log] Store Load Succeeded!", run);
		Assert.Contains("[log] Store Product List Load Succeeded!", run);
		Assert.Contains("[log] ProductID: classic_purchasepack", run);
		Assert.Contains("store FauxStoreManager: classic_purchasepack $1.00 not owned", run);
		Assert.NotNull(ZenEngine.Instance);

		Host.Run("phrase 1-1 the cat ate a tart", "play 1-1", "console beatlevel");
		Host.Run("scene HomeScreen");
		// Reset and reload over the same folder; the saved win shows as C for level 1, with level
		// 2 now unlocked.
		Host.Reset();
		run = Host.Run("data " + dir, "show");
		Assert.Contains("chapter 1: CULLLLLLLLLLLLLLLLLL owned unlocked", run);
	}

	[Fact]
	public void Job13ConsoleCommands()
	{
		Host.Run("data " + dir);
		string run = Host.Run("console help", "console frobnicate 3");
		Assert.Contains("[log] clearch1: Markes level 1-1 through 1-19 as complete and 1-20 as unlocked", run);
		Assert.Contains("[log] unlockall: Unlocks and sets all levels as complete", run);
		Assert.Contains("[log] unknown command: frobnicate", run);

		// Background running is off until the bgrun command turns it on.
		Assert.False(Application.runInBackground);
		Assert.Contains("runInBackground set to True", Host.Run("console bgrun"));
		Assert.True(Application.runInBackground);

		Assert.Contains("chapter 1: CCCCCCCCCCCCCCCCCCCU owned unlocked", Host.Run("console clearch1", "show"));
		run = Host.Run("console unlockall", "show");
		Assert.Contains("chapter 3: CCCCCCCCCCCCCCCCCCCC owned unlocked", run);
		Assert.Contains("pack EXTRA \"Extra\": owned yes, fully owned yes", run);

		// After clearplayerdata and a restart, chapter 1 is back to its fresh-data state.
		Host.Run("console clearplayerdata", "scene HomeScreen");
		Host.Reset();
		Assert.Contains("chapter 1: ULLLLLLLLLLLLLLLLLLL owned unlocked", Host.Run("data " + dir, "show"));
	}
}

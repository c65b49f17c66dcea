using System;
using System.IO;
using System.Reflection;
using Data;
using Xunit;

// Statics (PlayerDataManager.API, PlayerPrefs, the engine stand-in) are shared: no parallel tests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Progress rules of LocalDataManager, reached through PlayerDataManager over the shipped LevelPacksData:
// replaying an earlier level (job 4) and a second ad's free levels (job 7).
public class ProgressTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "pelribex-tests-" + Guid.NewGuid().ToString("N"));
	IDataTransformer data;
	LevelPackData classic;

	public ProgressTests()
	{
		Directory.CreateDirectory(dir);
		UnityEngine.EngineHost.Reset();
		UnityEngine.Application.persistentDataPath = dir;
		new PlayerDataManager().InitSession();
		// DataManager is internal to the game assembly; its type is the public IDataTransformer.
		data = (IDataTransformer)typeof(PlayerDataManager).GetProperty("DataManager", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(PlayerDataManager.API);
		classic = PlayerDataManager.API.LevelPackManager.GetLevelPackData("classic");
	}

	public void Dispose()
	{
		UnityEngine.EngineHost.Reset();
		Directory.Delete(dir, true);
	}

	LevelData Level(int chapter, int level) { return classic.ChaptersInPack[chapter - 1].LevelsInChapter[level - 1]; }

	[Fact]
	public void UnlockingNeverLocksAgain()
	{
		data.UnlockLevel(Level(1, 5));
		Assert.True(Level(1, 5).Unlocked && !Level(1, 5).Completed && Level(1, 4).Completed);
		data.UnlockLevel(Level(1, 2));
		data.CompleteLevel(Level(1, 1));
		Assert.True(Level(1, 5).Unlocked);
		Assert.False(Level(1, 6).Unlocked);
	}

	[Fact]
	public void OwningNextLevelsAddsToWhatIsOwned()
	{
		data.OwnNextLevelsInLevelPack(classic, 3);
		Assert.True(data.LevelIsOwned(Level(2, 3)));
		Assert.False(data.LevelIsOwned(Level(2, 4)));
		data.OwnNextLevelsInLevelPack(classic, 2);
		Assert.True(data.LevelIsOwned(Level(1, 20)) && data.LevelIsOwned(Level(2, 5)));
		Assert.False(data.LevelIsOwned(Level(2, 6)));
	}
}

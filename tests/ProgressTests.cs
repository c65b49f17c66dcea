using System;
using System.IO;
using System.Reflection;
using Data;
using Purchases;
using Xunit;

// Statics (PlayerDataManager.API, PlayerPrefs, the engine stand-in) are shared: no parallel tests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Progress rules of LocalDataManager, reached through PlayerDataManager over the shipped LevelPacksData.
public class ProgressTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "pelribex-tests-" + Guid.NewGuid().ToString("N"));
	IDataTransformer data;
	LevelPackData classic;

	class Product : IProductInfo
	{
		public Product(string id) { ProductID = id; }
		public string ProductID { get; private set; }
		public string ProductName { get { return ProductID; } }
	}

	public ProgressTests()
	{
		Directory.CreateDirectory(dir);
		NewRun();
	}

	// A new start of the game over the same saved data.
	void NewRun()
	{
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

	LevelData OtherPackLevel2()
	{
		LevelPackData other = PlayerDataManager.API.LevelPackManager.LevelPacks[1];
		Assert.NotSame(classic, other);
		return other.ChaptersInPack[0].LevelsInChapter[1];
	}

	[Fact]
	public void NewPlayerOwnsTheFirstChapterAndHasOnlyLevelOneOpen()
	{
		Assert.True(classic.ChaptersInPack.Count >= 2);
		Assert.True(data.LevelIsOwned(Level(1, 1)) && data.LevelIsOwned(Level(1, 20)));
		Assert.False(data.LevelIsOwned(Level(2, 1)));
		Assert.False(data.LevelIsOwned(OtherPackLevel2()));
		Assert.True(Level(1, 1).Unlocked && classic.Unlocked);
		Assert.False(Level(1, 1).Completed);
		Assert.False(Level(1, 2).Unlocked);
	}

	[Fact]
	public void CompletingALevelUnlocksTheNextAndIsKept()
	{
		data.CompleteLevel(Level(1, 1));
		Assert.True(Level(1, 1).Completed && Level(1, 2).Unlocked);
		Assert.False(Level(1, 2).Completed || Level(1, 3).Unlocked);

		data.CompleteLevel(Level(1, 20));
		NewRun();
		Assert.True(Level(1, 20).Completed && classic.ChaptersInPack[0].NextChapter.Unlocked);
		Assert.False(Level(2, 2).Unlocked || OtherPackLevel2().Unlocked);
	}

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

	[Fact]
	public void BoughtPackProductIsOwnedForThatPackOnly()
	{
		PelriBexStore store = new PelriBexStore();
		Assert.False(store.PlayerOwnsProduct(classic));
		data.OwnProduct(new Product("classic_purchasepack"));
		Assert.True(store.PlayerOwnsProduct(classic));
		Assert.True(data.ProductIsOwned("classic_purchasepack"));
		Assert.False(store.PlayerOwnsProduct(PlayerDataManager.API.LevelPackManager.LevelPacks[1]));
	}
}

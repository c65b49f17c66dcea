/*
 * Contract for stored player progress and settings: level ownership, unlocks, completion and
 * skips, a skip counter, the current pack, audio state, app rating, chapter mastery and owned
 * products.
 */
namespace Data
{
	public interface IDataTransformer
	{
		void OwnNextLevelsInLevelPack(LevelPackData packToUnlock, int numLevels);
		
		void OwnLevel(LevelData level);
		bool LevelIsOwned(LevelData level);
		
		void UnlockLevel(LevelData level);
		bool LevelIsUnlocked(LevelData level);
		
		void CompleteLevel(LevelData level);
		bool LevelIsCompleted(LevelData level);
		
		int AvailableSkips { get; set; }
		bool LevelHasBeenSkipped(LevelData level);
		void SkipLevel(LevelData level);
		
		LevelPackData CurrentLevelPack();
		
		AudioState CurrentAudioState { get; set; }
		
		int CurrentAppRating { get; set; }
		
		void SetUserSawMasteryForChapter(int chapterName);
		bool UserSawMasteryForChapter(int chapterName);
		
		void OwnProduct(Purchases.IProductInfo product);
		/// <summary>
		/// Ownership is recorded from a product record but checked by its ID string alone.
		/// </summary>
		bool ProductIsOwned(string productID);
	}
}

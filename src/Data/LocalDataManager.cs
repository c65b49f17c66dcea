/*
 * Persists progress in PlayerPrefs by mapping each level to an ascending number, 20 × (chapter −
 * 1) + level index. For each pack it stores only the highest owned and highest unlocked numbers,
 * so one integer per pack answers ownership, unlock and completion for every level. Completing a
 * level stores its number plus one, which both marks it completed and unlocks the next. Skips,
 * mastery views, audio state, app rating and owned store products use their own flat keys.
 */
using UnityEngine;
using Purchases;

namespace Data
{
    /// <summary>
    /// A data manager which uses the player prefs to update data.
    /// </summary>
    internal class LocalDataManager : IDataTransformer
    {
        private const string UNLOCK_POSTFIX = "_UNLOCKED";
        private const string OWNED_POSTFIX = "_OWNED";
        private const string SKIPPED_POSTFIX = "_SKIPPED";

        private const string MASTERY_POSTFIX = "_MASTERY_SEEN";

        private const string AUDIO_STATE_KEY = "AZ_AUDIO_STATE";
        private const string SKIPS_KEY = "AZ_AVAILABLE_SKIPS";
        private const string APP_RATING_KEY = "AZ_APP_RATING";

        private string ITEM_POSTFIX = "_ITEM";

        /// <summary>
        /// The base is the larger of the stored value and the pack's first level number minus one,
        /// so ownership never falls behind the pack's start. For a pack starting at chapter 6
        /// (level ID 100) with nothing stored, the base is 99, and owning 5 levels stores 104,
        /// covering IDs 100 to 104.
        /// </summary>
        public void OwnNextLevelsInLevelPack(LevelPackData packToUnlock, int numLevels)
        {
            int lastOwned = System.Math.Max(PlayerPrefs.GetInt(packToUnlock.ID + OWNED_POSTFIX), GetUniqueAscendingID(packToUnlock.ChaptersInPack[0].LevelsInChapter[0]) - 1);
            PlayerPrefs.SetInt(packToUnlock.ID + OWNED_POSTFIX, lastOwned + numLevels);
            PlayerPrefs.Save();
        }

        public void OwnLevel(Data.LevelData level)
        {
            int uniqueID = GetUniqueAscendingID(level);

            int currentOwned = PlayerPrefs.GetInt(level.Chapter.LevelPack.ID + OWNED_POSTFIX);
            // Only raises the stored mark, so owning an earlier level never revokes later ones.
            if (uniqueID > currentOwned)
            {
                PlayerPrefs.SetInt(level.Chapter.LevelPack.ID + OWNED_POSTFIX, uniqueID);
                PlayerPrefs.Save();
            }
        }

        public bool LevelIsOwned(Data.LevelData level)
        {
            bool returnValue;

            int uniqueID = GetUniqueAscendingID(level);

            int currentOwned = PlayerPrefs.GetInt(level.Chapter.LevelPack.ID + OWNED_POSTFIX);
            // PlayerPrefs.GetInt returns 0 for a missing key, so the level with ID 0 (chapter 1,
            // level 1) counts as owned and unlocked before anything is saved.
            returnValue = uniqueID <= currentOwned;

            return returnValue;
        }

        public void UnlockLevel(Data.LevelData level)
        {
            int uniqueID = GetUniqueAscendingID(level);

            int currentUnlocked = PlayerPrefs.GetInt(level.Chapter.LevelPack.ID + UNLOCK_POSTFIX);
            if (uniqueID > currentUnlocked)
            {
                PlayerPrefs.SetInt(level.Chapter.LevelPack.ID + UNLOCK_POSTFIX, uniqueID);
                PlayerPrefs.Save();
            }
        }

        public bool LevelIsUnlocked(Data.LevelData level)
        {
            bool returnValue;

            int uniqueID = GetUniqueAscendingID(level);

            int currentUnlocked = PlayerPrefs.GetInt(level.Chapter.LevelPack.ID + UNLOCK_POSTFIX);
            returnValue = uniqueID <= currentUnlocked;

            return returnValue;
        }

        public void CompleteLevel(Data.LevelData level)
        {
            int uniqueID = GetUniqueAscendingID(level);
            // Completing ID 24 stores 25: level 24 then reads as completed (24 < 25), and ID 25,
            // the next level, reads as unlocked (25 <= 25).
            uniqueID++;
            int currentUnlocked = PlayerPrefs.GetInt(level.Chapter.LevelPack.ID + UNLOCK_POSTFIX);
            if (uniqueID > currentUnlocked)
            {
                PlayerPrefs.SetInt(level.Chapter.LevelPack.ID + UNLOCK_POSTFIX, uniqueID);
                PlayerPrefs.Save();
            }
        }

        public bool LevelIsCompleted(Data.LevelData level)
        {
            bool returnValue;

            int uniqueID = GetUniqueAscendingID(level);

            int currentUnlocked = PlayerPrefs.GetInt(level.Chapter.LevelPack.ID + UNLOCK_POSTFIX);
            // Strictly less than, so a level that is merely unlocked is not yet completed.
            returnValue = uniqueID < currentUnlocked;

            return returnValue;
        }

        public int AvailableSkips
        {
            get
            {
                return PlayerPrefs.GetInt(SKIPS_KEY);
            }
            set
            {
                PlayerPrefs.SetInt(SKIPS_KEY, value);
                PlayerPrefs.Save();
            }
        }

        public bool LevelHasBeenSkipped(LevelData level)
        {
            // Skips are tracked per scene name rather than by ascending ID.
            return PlayerPrefs.GetInt(level.LevelSceneName + SKIPPED_POSTFIX) > 0;
        }

        public void SkipLevel(LevelData level)
        {
            PlayerPrefs.SetInt(level.LevelSceneName + SKIPPED_POSTFIX, 1);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// The last pack (in file order) whose first level is unlocked; the first pack otherwise.
        /// </summary>
        public LevelPackData CurrentLevelPack()
        {
            LevelPackData current = null;
            // current stays null only when no packs are loaded.
            foreach (LevelPackData pack in PlayerDataManager.API.LevelPackManager.LevelPacks)
            {
                if (current == null || LevelIsUnlocked(pack.ChaptersInPack[0].LevelsInChapter[0]))
                {
                    current = pack;
                }
            }

            return current;
        }

        public int CurrentAppRating
        {
            get
            {
                return PlayerPrefs.GetInt(APP_RATING_KEY);
            }
            set
            {
                PlayerPrefs.SetInt(APP_RATING_KEY, value);
                PlayerPrefs.Save();
            }
        }

        public void SetUserSawMasteryForChapter(int chapterName)
        {
            // Keyed by the chapter number alone, not by pack.
            PlayerPrefs.SetInt(chapterName + MASTERY_POSTFIX, 1);
            PlayerPrefs.Save();
        }

        public bool UserSawMasteryForChapter(int chapterName)
        {
            return PlayerPrefs.GetInt(chapterName + MASTERY_POSTFIX) > 0;
        }

        public AudioState CurrentAudioState
        {
            get
            {
                // A missing key reads as 0, so the AudioState member with value 0 is the default.
                return (AudioState)PlayerPrefs.GetInt(AUDIO_STATE_KEY);
            }
            set
            {
                PlayerPrefs.SetInt(AUDIO_STATE_KEY, (int)value);
            }
        }

        private static int GetUniqueAscendingID(LevelData level)
        {
            // Chapter 2, level 5 gives 20 × 1 + 4 = 24; the numbering assumes exactly LEVEL_COUNT
            // levels per chapter.
            return ChapterData.LEVEL_COUNT * (level.Chapter.ChapterNumber - 1) + level.LevelIndex;
        }

        public void OwnProduct(Purchases.IProductInfo product)
        {
            PlayerPrefs.SetInt(product.ProductID + ITEM_POSTFIX, 1);
        }

        public bool ProductIsOwned(string productID)
        {
            // Any positive stored value counts as owned; OwnProduct writes 1.
            int returnValue = PlayerPrefs.GetInt(productID + ITEM_POSTFIX);

            return returnValue > 0;
        }
    }
}

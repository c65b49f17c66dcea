/*
 * Builds one chapter of a level pack as a fixed list of twenty LevelData objects numbered 1 to 20,
 * and answers navigation and ownership questions about it. Ownership and unlock state are read
 * from the shared data manager and the game store, judging the whole chapter by its first or last
 * level. OwnChapter writes ownership back through the same data manager, one level at a time.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Data
{
    public class ChapterData
    {
        private static IDataTransformer DataManager { get { return global::PlayerDataManager.API.DataManager; } }

        public const int LEVEL_COUNT = 20;

        public LevelPackData LevelPack { get; private set; }

        public IList<LevelData> LevelsInChapter { get; private set; }

        public int ChapterNumber { get; private set; }

        /// <summary>
        /// One-based position of this chapter within its pack, unlike ChapterNumber, which is the
        /// game-wide number taken from the pack's prefix list.
        /// </summary>
        public int ChapterCountInPack { get; private set; }

        public ChapterData(int chapterName, int chapterCountInPack, LevelPackData levelPack)
        {
            ChapterNumber = chapterName;
            ChapterCountInPack = chapterCountInPack;
            LevelPack = levelPack;
            LevelsInChapter = new List<LevelData>(LEVEL_COUNT);

            for (int i = 1; i <= LEVEL_COUNT; ++i)
            {
                LevelData newLevel = new LevelData(this, i);
                LevelsInChapter.Add(newLevel);
            }
        }

        internal void OwnChapter()
        {
            foreach (LevelData level in LevelsInChapter)
            {
                DataManager.OwnLevel(level);
            }
        }

        public LevelData this[int levelNum]
        {
            get
            {
                LevelData returnData = null;

                // levelNum is a zero-based list index, so 0 gives level 1; out-of-range values
                // throw from the list.
                returnData = LevelsInChapter[levelNum];
                
                return returnData;
            }
        }

        public ChapterData NextChapter
        {
            get
            {
                LevelPackData levelPack = LevelPack;

                ChapterData returnData = null;

                // ChapterCountInPack is one-based, so using it as an index yields the following
                // chapter: the third chapter (count 3) returns index 3, the fourth; the last
                // chapter returns null.
                if (ChapterCountInPack < levelPack.ChaptersInPack.Count)
                {
                    returnData = levelPack.ChaptersInPack[ChapterCountInPack];
                }

                return returnData;
            }
        }

        public bool Owned
        {
            get
            {
                bool owned = false;

                //we don't call fullyOwned here because we don't want to evaluate the other levels
                LevelData level = LevelsInChapter[0];
                owned = level.Owned || PelriBexEngine.Instance.GameStore.PlayerOwnsProduct(LevelPack);

                return owned;
            }
        }

        public bool FullyOwned
        {
            get
            {
                bool owned = false;

                // Checking only the last level works because the local data manager records
                // ownership as a highest-owned position, so owning the last level implies owning
                // the earlier ones.
                LevelData level = LevelsInChapter[LevelsInChapter.Count - 1];
                owned = level.Owned || PelriBexEngine.Instance.GameStore.PlayerOwnsProduct(LevelPack);

                return owned;
            }
        }

        public bool Unlocked
        {
            get
            {
                bool unlocked = false;

                //We say a chapter is unlocked as soon as the first level is unlocked
                LevelData level = LevelsInChapter[0];
                unlocked = level.Unlocked;

                return unlocked;
            }
        }

    }
}

/*
 * Represents one level inside a chapter, identified by its one-based number, and derives its scene
 * name and following level from the chapter. Its status properties each ask the shared data
 * manager, with ownership also granted when the game store reports the enclosing pack as bought.
 */
using System.Text;

namespace Data
{
    public class LevelData
    {
        private static IDataTransformer DataManager { get { return global::PlayerDataManager.API.DataManager; } }

        public ChapterData Chapter { get; private set; }

        public int LevelNumber { get; private set; }

        /// <summary>
        /// Zero-based position in the chapter's level list; level 1 maps to 0.
        /// </summary>
        public int LevelIndex { get { return LevelNumber - 1; } }

        public string LevelSceneName
        {
            get
            {
                StringBuilder builder = new StringBuilder();
                // Builds names like "Level-3-7" for chapter 3, level 7.
                builder.Append("Level-");
                builder.Append(Chapter.ChapterNumber);
                builder.Append('-');
                builder.Append(LevelNumber);

                return builder.ToString();
            }
        }

        public LevelData(ChapterData chapter, int levelNumber)
        {
            Chapter = chapter;
            LevelNumber = levelNumber;
        }

        public LevelData NextLevel
        {
            get
            {
                ChapterData chapter = Chapter;

                LevelData returnData = null;

                // The one-based LevelNumber doubles as the index of the next entry: level 5
                // returns index 5, which is level 6, and level 20 returns null.
                if (LevelNumber < chapter.LevelsInChapter.Count)
                {
                    returnData = chapter.LevelsInChapter[LevelNumber];
                }

                return returnData;
            }
        }

        public bool Owned
        {
            get
            {
                bool owned = false;

                // Either source of ownership is enough; the store check runs only when the data
                // manager says no.
                owned = DataManager.LevelIsOwned(this) || PelriBexEngine.Instance.GameStore.PlayerOwnsProduct(Chapter.LevelPack);

                return owned;
            }
        }

        public bool Unlocked
        {
            get
            {
                bool unlocked = false;

                unlocked = DataManager.LevelIsUnlocked(this);

                return unlocked;
            }
        }

        public bool Skipped
        {
            get
            {
                bool skipped = false;

                skipped = DataManager.LevelHasBeenSkipped(this);

                return skipped;
            }
        }

        public bool Completed
        {
            get
            {
                bool completed = false;

                completed = DataManager.LevelIsCompleted(this);

                return completed;
            }
        }
    }

}

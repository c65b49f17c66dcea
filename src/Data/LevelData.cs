using System.Text;

namespace Data
{
    public class LevelData
    {
        private static IDataTransformer DataManager { get { return global::PlayerDataManager.API.DataManager; } }

        public ChapterData Chapter { get; private set; }

        public int LevelNumber { get; private set; }

        public int LevelIndex { get { return LevelNumber - 1; } }

        public string LevelSceneName
        {
            get
            {
                StringBuilder builder = new StringBuilder();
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

                owned = DataManager.LevelIsOwned(this) || PelriBexEngine.Instance.GameStore.PlayerOwnsProduct(Chapter.LevelPack);

                return owned;
            }
        }

        public bool Unlocked
        {
            get
            {
                bool owned = false;

                owned = DataManager.LevelIsUnlocked(this);

                return owned;
            }
        }

        public bool Skipped
        {
            get
            {
                bool owned = false;

                owned = DataManager.LevelHasBeenSkipped(this);

                return owned;
            }
        }

        public bool Completed
        {
            get
            {
                bool owned = false;

                owned = DataManager.LevelIsCompleted(this);

                return owned;
            }
        }
    }

}

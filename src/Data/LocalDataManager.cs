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

        private const string AUDIO_STATE_KEY = "AZ_AUDIO_STATE";

        private string ITEM_POSTFIX = "_ITEM";

        public void OwnNextLevelsInLevelPack(LevelPackData packToUnlock, int numLevels)
        {
            int lastOwned = PlayerPrefs.GetInt(packToUnlock.ID + OWNED_POSTFIX);
            PlayerPrefs.SetInt(packToUnlock.ID + OWNED_POSTFIX, lastOwned + numLevels);
            PlayerPrefs.Save();
        }

        public void OwnLevel(Data.LevelData level)
        {
            int uniqueID = GetUniqueAscendingID(level);

            int currentOwned = PlayerPrefs.GetInt(level.Chapter.LevelPack.ID + OWNED_POSTFIX);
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
            returnValue = uniqueID < currentUnlocked;

            return returnValue;
        }

        public AudioState CurrentAudioState
        {
            get
            {
                return (AudioState)PlayerPrefs.GetInt(AUDIO_STATE_KEY);
            }
            set
            {
                PlayerPrefs.SetInt(AUDIO_STATE_KEY, (int)value);
            }
        }

        private static int GetUniqueAscendingID(LevelData level)
        {
            return ChapterData.LEVEL_COUNT * (level.Chapter.ChapterNumber - 1) + level.LevelIndex;
        }

        public void OwnProduct(Purchases.IProductInfo product)
        {
            PlayerPrefs.SetInt(product.ProductID + ITEM_POSTFIX, 1);
        }

        public bool ProductIsOwned(string productID)
        {
            int returnValue = PlayerPrefs.GetInt(productID + ITEM_POSTFIX);

            return returnValue > 0;
        }
    }
}

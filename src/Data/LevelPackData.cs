/*
 * Describes a level pack built from its name, ID, icon path and a comma-separated list of chapter
 * numbers, creating one ChapterData per entry along with its one-based position in the pack.
 * Chapter lookup by game-wide number relies on those numbers forming an unbroken ascending run
 * from the first. Owned and Unlocked judge the pack by its first chapter and FullyOwned by its
 * last, with a store purchase of the pack also counting as ownership.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common.Debugging;

namespace Data
{
    public class LevelPackData
    {
        public IList<ChapterData> ChaptersInPack { get; private set; }

        public string Name { get; private set; }

        public string ID { get; private set; }

        public string IconPath { get; private set; }

        public LevelPackData(string sName, string sIdCode, string sIconName, string sChapterPrefixes)
        {
            Name = sName;
            ID = sIdCode;
            IconPath = sIconName;

            // For input "4,5,6" this gives chapters numbered 4, 5 and 6 at positions 1, 2 and 3;
            // an empty or non-numeric entry makes Convert.ToInt32 throw.
            string[] chapters = sChapterPrefixes.Split(',');

            ChapterData newChapterData;
            ChaptersInPack = new List<ChapterData>(chapters.Length);

            for (int i = 0; i < chapters.Length; ++i)
            {
                string chapterStr = chapters[i];
                newChapterData = new ChapterData(System.Convert.ToInt32(chapterStr), i + 1, this);
                ChaptersInPack.Add(newChapterData);
            }
        }

        public bool Contains(int chapterNum)
        {
            int minBoundary = ChaptersInPack[0].ChapterNumber;
            // With chapters 4 to 6 the range is 4 to 4 + 3 - 1 = 6.
            int upperBoundary = minBoundary + ChaptersInPack.Count - 1;

            bool contains = minBoundary <= chapterNum && chapterNum <= upperBoundary;

            return contains;
        }

        public ChapterData this[int chapterNum]
        {
            get
            {
                ChapterData returnData = null;

                if (Contains(chapterNum))
                {
                    int startingChapter = ChaptersInPack[0].ChapterNumber;
                    // Chapter 5 in a pack starting at chapter 4 maps to index 1.
                    int index = chapterNum - startingChapter;
                    returnData = ChaptersInPack[index];
                }
                else
                {
                    throw new System.ArgumentOutOfRangeException("chapterNum", chapterNum, "chapterNum must be in the level pack " + Name);
                }

                return returnData;
            }
        }

        public bool Owned
        {
            get
            {
                bool owned = false;

                ChapterData chapter = ChaptersInPack[0];
                owned = chapter.Owned || PelriBexEngine.Instance.GameStore.PlayerOwnsProduct(this);

                return owned;
            }
        }

        public bool FullyOwned
        {
            get
            {
                bool owned = false;

                // The last chapter's Owned looks only at that chapter's first level.
                ChapterData chapter = ChaptersInPack[ChaptersInPack.Count - 1];
                owned = chapter.Owned || PelriBexEngine.Instance.GameStore.PlayerOwnsProduct(this);

                return owned;
            }
        }

        public bool Unlocked
        {
            get
            {
                bool unlocked = false;

                ChapterData chapter = ChaptersInPack[0];
                unlocked = chapter.Unlocked;

                return unlocked;
            }
        }
    }
}

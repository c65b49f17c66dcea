/*
 * Loads every level pack from the LevelPacksData text resource at construction, keeping them in
 * file order in LevelPacks and also in a map keyed by each pack's identifier code. Lookups go by
 * ID through the map, or by game-wide chapter number by scanning the packs in order and then
 * indexing the matching pack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Data.XML;
using Common.Debugging;

namespace Data
{
    public class LevelPackDataManager
    {
        private Dictionary<string, LevelPackData> m_pLevelPackDataMap;

        public IList<LevelPackData> LevelPacks { get; private set; }

        public LevelPackDataManager()
        {
            // LevelPacks is also filled inside this call, so both collections are ready once the
            // constructor returns.
            m_pLevelPackDataMap = GetAllLevelPackDataFromXml();
        }

        public LevelPackData GetLevelPackData(string levelPackId)
        {
            LevelPackData levelPackData;
            // The key is upper-cased before lookup; a miss returns null rather than throwing.
            string sKeyValue = levelPackId.ToUpper();

            if (!m_pLevelPackDataMap.TryGetValue(sKeyValue, out levelPackData))
            {
                levelPackData = null;
            }

            return levelPackData;
        }

        public ChapterData GetChapterFromChapterNum(int chapterNum, out LevelPackData associatedPack)
        {
            ChapterData returnData = null;
            IList<LevelPackData> packs = LevelPacks;
            associatedPack = null;

            // The first pack whose chapter range covers the number wins; if none does, an error is
            // logged and null is returned with associatedPack left null.
            foreach (LevelPackData pack in packs)
			{
                if (pack.Contains(chapterNum))
                {
                    associatedPack = pack;
                    break;
                }
			}

            if (associatedPack != null)
            {
                returnData = associatedPack[chapterNum];
            }
            else
            {
                returnData = null;
                DebugUtils.LogError("Fell out of index for getting the chapter " + chapterNum);
            }

            return returnData;
        }

        private Dictionary<string, LevelPackData> GetAllLevelPackDataFromXml()
	    {
            string sLevelPackName;
            string sLevelPackIDCode;
		    string sIconName;
            string chapterPrefixes;
		    XMLNode levelPackData;

            XMLParser levelPackParser = new XMLParser();
            XMLNode levelPackFileData = null;

            TextAsset xmlFile = Resources.Load("LevelPacksData") as TextAsset;
            string sXmlData = xmlFile.ToString();

            Dictionary<string, LevelPackData> tempLevelPackDictionary = new Dictionary<string, LevelPackData>();

            levelPackFileData = levelPackParser.Parse(sXmlData);

            XMLNodeList levelPacksData = levelPackFileData.GetNodeList("LEVEL_PACKS>0>LEVEL_PACK");
            LevelPacks = new List<LevelPackData>(levelPacksData.Count);
            LevelPackData newPackData;

            for (int i = 0; i < levelPacksData.Count; ++i)
            {
                levelPackData = (XMLNode)(levelPacksData[i]);
                sLevelPackName = levelPackData.GetValue("@NAME");
                sLevelPackIDCode = levelPackData.GetValue("@IDENTIFIER_CODE");
                sIconName = levelPackData.GetValue("@ICON_NAME");
                // The chapter list is passed on as raw text, which LevelPackData splits on commas.
                chapterPrefixes = levelPackData.GetValue("@CHAPTER_PREFIXES");

                newPackData = new LevelPackData(sLevelPackName, sLevelPackIDCode, sIconName, chapterPrefixes);
                // A repeated identifier code makes Dictionary.Add throw, which aborts the whole
                // load.
                tempLevelPackDictionary.Add(sLevelPackIDCode, newPackData);
                LevelPacks.Add(newPackData);
            }

            levelPackParser = null;
            levelPackFileData = null;

            return tempLevelPackDictionary;
	    }
    }
}

/*
 * Fills the chapter screen's level buttons from a ChapterData carried by a
 * PersistantDataPrefabComponent in CHAPTER_DATA_CATEGORY, falling back to LevelPacks[0][1] when
 * there is none. It then sets the chapter and pack titles. Finally it destroys every carrier
 * object, so none lasts beyond this scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class PopulateLevelsInChapterComponent : MonoBehaviour 
{
	public LevelSelectButtonComponent[] levelSelectButtons;
	
	public static string CHAPTER_DATA_CATEGORY = "CHAPTER_DATA_CATEGORY";
    private static string STR_CHAPTER_NAME = "CHAPTER #VALUE#";
    public TextMesh ChapterName;
    public TextMesh LevelPackName;
	
	void Start () 
	{
		// data from chapter select
		Data.ChapterData loadedChapterData = null;
		List<PersistantDataPrefabComponent> persistantDataPrefabs = PersistantDataPrefabComponent.GetAllPersistantDataPrefabs(CHAPTER_DATA_CATEGORY);
		// With several carriers the first one returned is used.
		if(persistantDataPrefabs.Count > 1)
		{	
			Debug.LogError("PopulateLevelsInChapterComponent - We found more than one chapter data prefab. This is bad. Using the first one and discarding the rest");
            loadedChapterData = persistantDataPrefabs[0].StoredData as Data.ChapterData;
		}
		else if(persistantDataPrefabs.Count == 0)
		{
            loadedChapterData = PlayerDataManager.API.LevelPackManager.LevelPacks[ 0 ][ 1 ];
		}
        else
        {
            loadedChapterData = persistantDataPrefabs[0].StoredData as Data.ChapterData;
        }
		
		// Button i shows level i of the chapter, so the chapter needs at least as many levels as
		// there are buttons.
		for(int buttonIDX = 0; buttonIDX < levelSelectButtons.Length; buttonIDX++)
		{
			LevelSelectButtonComponent currButton = levelSelectButtons[buttonIDX];
			Data.LevelData levelDataForButton = loadedChapterData.LevelsInChapter[buttonIDX];
			currButton.ShowButton(levelDataForButton);
		}

        if (this.ChapterName != null)
        {
            // A ChapterCountInPack of 3 gives "CHAPTER 3".
            this.ChapterName.text = STR_CHAPTER_NAME.Replace( "#VALUE#", loadedChapterData.ChapterCountInPack.ToString() );
        }

        if (this.LevelPackName != null)
        {
            this.LevelPackName.text = loadedChapterData.LevelPack.Name;
        }
		
		// Every carrier is destroyed, including the one read.
		foreach(PersistantDataPrefabComponent dataChapterComponent in persistantDataPrefabs)
		{
			Destroy(dataChapterComponent.gameObject);
		}
		
	}
}

/*
 * Decides which scene follows the chapter-complete animation, using the level stored as currently
 * loaded in the session data. At the end of a chapter it loads one of three scenes: the first
 * level of the next chapter when that chapter is owned, the free-levels-complete scene when it is
 * not owned, or the home screen when no chapter follows. If no level is stored, or the stored
 * level still has a next level in its chapter, it only logs an error and loads nothing.
 */
using UnityEngine;
using Data;

public class ChapterCompleteAnimationFinishedEvent : MonoBehaviour
{
	public string freeLevelCompleteAnimationScene;
	
	public void TriggerNextChapterCompleteAction()
	{
		LevelData currentLevel = PlayerDataManager.API.CurrentSessionData.CurrentlyLoadedLevel;
		if (currentLevel != null)
		{
			LevelData nextLevel = currentLevel.NextLevel;
			if (nextLevel == null)
			{
				ChapterData nextChapter = currentLevel.Chapter.NextChapter;
                if (nextChapter != null && !nextChapter.Owned)
				{
					Application.LoadLevel(freeLevelCompleteAnimationScene);
				}
                else if (nextChapter != null && nextChapter.Owned)
                {
                    // Expects the owned next chapter to hold at least one level, since its first
                    // entry is taken directly.
                    nextLevel = nextChapter.LevelsInChapter[0];
                    // The session level is updated before the scene loads, so the next ending's
                    // lookup of the next level starts from this one.
                    PlayerDataManager.API.CurrentSessionData.CurrentlyLoadedLevel = nextLevel;
                    Application.LoadLevel(nextLevel.LevelSceneName);
                }
				else
                {
                    Application.LoadLevel("HomeScreen");
				}
			}
			else
			{
				Debug.LogError("We're playing the chapter complete animation, but we're not at the end of the chapter (we found a next level in this chapter). Expect sequence errors.");
			}
		}
		else
		{
			Debug.LogError("Playing the chapter complete animation without having played any levels. Expect sequence errors.");
		}
	}
}

/*
 * Handles the next button on the free-levels-awarded display. On the chapter select screen it
 * destroys the display and its parents, leaving the player on that screen. In any other scene it
 * runs the linked level load.
 */
using UnityEngine;

public class FreeLevelsAwardedNextButtonComponent : MonoBehaviour
{
    public DestroySelfAndParentsComponent linkedDestroySelfAndParentsComponent;
    public LoadLevelComponent linkedLoadLevelComponent;

	public void OnFreeLevelsAwardedNextButtonClicked()
	{
        if (Application.loadedLevelName == "ChapterSelectScreen")
        {
            linkedDestroySelfAndParentsComponent.DestroySelfAndParents();
        }
        else
        {
            linkedLoadLevelComponent.LoadLevel();
        }
	}
}

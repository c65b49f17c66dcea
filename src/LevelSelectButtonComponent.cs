/*
 * Sets one level button's number text and visible state from a LevelData. When clicked, it loads
 * that level and records it as the session's current level.
 */
using UnityEngine;

public class LevelSelectButtonComponent : BaseMonoBehaviour 
{
	[RequiresLinkToGameObject]
	public GameObject completedLevelState;
	[RequiresLinkToGameObject]
	public GameObject unlockedLevelState;
	[RequiresLinkToGameObject]
	public GameObject lockedLevelState;
    [RequiresLinkToGameObject]
    public GameObject purchaseRequiredState;
	public TextMesh[] linkedLevelNumberText;
	public LoadLevelComponent linkedLoadLevelComponent;
	
    private Data.LevelData LevelDataToLoad { get; set; }

	public void ShowButton(Data.LevelData currentLevelData)
	{
        this.LevelDataToLoad = currentLevelData;
        this.linkedLoadLevelComponent.levelToLoadName = currentLevelData.LevelSceneName;
		for(int textIDX = 0; textIDX < linkedLevelNumberText.Length; textIDX++)
		{
			this.linkedLevelNumberText[textIDX].text = currentLevelData.LevelNumber.ToString();
		}

        bool bCompleted = currentLevelData.Completed;
        bool bUnlocked = currentLevelData.Unlocked;
        bool bOwned = currentLevelData.Owned;
        // A completed level shows the completed state, and an owned level shows unlocked when
        // unlocked and not completed, or locked when not unlocked. An unowned level shows the
        // purchase state, plus completed if it is completed. For example, a level that is
        // completed, unlocked and owned shows only completed.
        this.completedLevelState.SetActive(bCompleted);
        this.unlockedLevelState.SetActive((bCompleted == false)
                                          && bUnlocked
                                          && bOwned);
        this.lockedLevelState.SetActive(!bUnlocked
                                        && bOwned);
        this.purchaseRequiredState.SetActive(!bOwned);
    }
    
    public void OnLevelSelectClicked()
    {
        // A locked level does nothing. ShowButton must run first, because LevelDataToLoad is unset
        // until then.
        if (this.LevelDataToLoad.Unlocked)
        {
            this.linkedLoadLevelComponent.LoadLevel();
            PlayerDataManager.API.CurrentSessionData.CurrentlyLoadedLevel = this.LevelDataToLoad;
        }
    }
}

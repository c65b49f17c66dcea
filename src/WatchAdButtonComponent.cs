using UnityEngine;

public class WatchAdButtonComponent : MonoBehaviour
{
	public PopulateChapterButtonsComponent linkedPopulateChapterButtons;
	public GameObject levelsAwardedPrefabToLoad;

	public Data.LevelPackData LevelPackToUnlockLevelsIn
	{ 
		get; 
		set;
	}

	// Use this for initialization
	void Start ()
	{
		// An assigned pack takes priority; otherwise the pack comes from the level loaded in the
		// current session.
		if (this.LevelPackToUnlockLevelsIn == null)
		{
			this.LevelPackToUnlockLevelsIn = PlayerDataManager.API.CurrentSessionData.CurrentlyLoadedLevel.Chapter.LevelPack;
		}

		print ("WatchAdButtonComponent::Start");
		//If we don't have an ad or if we already own all of the levels, don't show the ad button
		if (!MediaBrixAdManager.Instance().IsViewsAdLoaded || LevelPackToUnlockLevelsIn.FullyOwned)
		{
			print ("WatchAdButtonComponent - Setting this to false");
			gameObject.SetActive (false);
		}

		print ("WatchAdButtonComponent - Registering ad ready");
		// Registration happens even when the button hides itself, so a later ad load shows it
		// again, even for a fully owned pack; OnDestroy removes the handler.
		MediaBrixAdManager.AdHasBeenLoaded += HandleAdReady;
	}

	void OnDestroy()
	{
		print ("WatchAdButtonComponent - Unregistering ad ready");
		MediaBrixAdManager.AdHasBeenLoaded -= HandleAdReady;
	}

	void HandleAdReady (object sender, System.EventArgs e)
	{
		print ("Enabling watch ad button because an ad is ready");
		//Enable this button when an ad is available
		gameObject.SetActive (true);
	}
	
	public void AdViewedSuccessfully()
	{
		//you're awesome and you get to see this
		Instantiate (levelsAwardedPrefabToLoad);

		//give player the configured number of free locked levels
		PlayerDataManager.API.DataManager.OwnNextLevelsInLevelPack(this.LevelPackToUnlockLevelsIn, MediaBrixAdManager.Instance().numFreeLevels);
		
		//Show the latest list of levels in the chapter
		if (linkedPopulateChapterButtons != null)
		{
			linkedPopulateChapterButtons.ShowPanel(this.LevelPackToUnlockLevelsIn);
		}
	}

	public void OnWatchAdButtonClicked()
	{
		MediaBrixAdManager.Instance().ShowAd(AdViewedSuccessfully);
		// The button hides immediately, so it cannot be tapped twice while the ad plays.
		gameObject.SetActive(false);
	}
}

/*
 * Shows a chapter-select button in one of three looks, chosen from a chapter's Unlocked and Owned
 * flags, and opens that chapter when clicked. ShowButton keeps the chapter. Store purchase and
 * inventory events are subscribed in Start and removed in OnDestroy, and they use the kept chapter
 * to redraw the button after ownership changes. A click on an unlocked, owned chapter plays an
 * animation and creates a prefab that carries the chapter as persistent data under the chapter
 * category.
 */
using UnityEngine;
using Data;
using Purchases;


public class ChapterSelectButtonComponent : BaseMonoBehaviour 
{
    [RequiresLinkToGameObject]
	public GameObject unlockedChapterState;
    [RequiresLinkToGameObject]
	public GameObject lockedChapterState;
    [RequiresLinkToGameObject]
    public GameObject purchaseRequiredChapterState;

	public TextMesh linkedChapterNumberText;
	public PlayAnimationComponent linkedPlayAnimationComponent;
	public CreateInstanceOfPrefabComponent linkedCreateInstanceOfPrefabComponent;

    private ChapterData ChapterDataToLoad { get; set; }

    protected override void Start()
    {
        base.Start();
        PelriBexEngine.Instance.AppStoreLayer.PurchaseComplete += ReShowButton;
        PelriBexEngine.Instance.AppStoreLayer.InventoryLoaded += ReShowButton;
    }

    public void OnDestroy()
    {
        PelriBexEngine.Instance.AppStoreLayer.PurchaseComplete -= ReShowButton;
        PelriBexEngine.Instance.AppStoreLayer.InventoryLoaded -= ReShowButton;
    }

	public void ShowButton(ChapterData associatedChapter)
	{
        ChapterDataToLoad = associatedChapter;
        linkedChapterNumberText.text = associatedChapter.ChapterCountInPack.ToString();

		bool chapterIsUnlocked = associatedChapter.Unlocked;
        bool isChapterOwned = associatedChapter.Owned;

        // Exactly one look is active. Owned and unlocked shows the unlocked look, owned but locked
        // shows the locked look, and an unowned chapter shows the purchase look whatever its
        // unlock flag.
        unlockedChapterState.SetActive( chapterIsUnlocked && isChapterOwned);
        lockedChapterState.SetActive( !chapterIsUnlocked && isChapterOwned);
        purchaseRequiredChapterState.SetActive( !isChapterOwned );
	}

    public void ReShowButton(object sender, InventoryEventArgs e)
    {
        // A failed request, or a button never given a chapter, leaves the display unchanged.
        if (e.State == Network.RequestState.Success && ChapterDataToLoad != null)
        {
            ShowButton(ChapterDataToLoad);
        }
    }

	public void OnChapterSelectClicked()
	{
		if (ChapterDataToLoad.Unlocked && ChapterDataToLoad.Owned)
		{
            linkedPlayAnimationComponent.PlayAnimation();
            GameObject chapterDataToLoadPrefab = linkedCreateInstanceOfPrefabComponent.CreateInstanceOfPrefab();
		    PersistantDataPrefabComponent persistantData = chapterDataToLoadPrefab.GetComponent<PersistantDataPrefabComponent>();
		    persistantData.StoredData = ChapterDataToLoad;
		    persistantData.DataCategory = PopulateLevelsInChapterComponent.CHAPTER_DATA_CATEGORY;
		}
	}
}

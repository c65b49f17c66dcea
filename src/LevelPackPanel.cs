/*
 * Fills one level pack panel. It stores the given pack and passes it to the chapter-button
 * populator in its children and to the linked watch-ad button. It then sets the title text, but
 * only if a title mesh is linked.
 */
using UnityEngine;
using Data;

public class LevelPackPanel : MonoBehaviour
{
    public TextMesh titleName;
    
    public WatchAdButtonComponent linkedWatchAdButton = null;
    
    private LevelPackData dataToPopulateWith = null;
    
    public void ShowPanel(LevelPackData levelPack)
	{
		
		this.dataToPopulateWith = levelPack;
		// A PopulateChapterButtonsComponent must exist among the children, and linkedWatchAdButton
		// must be set; only titleName is optional.
		PopulateChapterButtonsComponent populate = GetComponentInChildren<PopulateChapterButtonsComponent>();
		populate.ShowPanel(this.dataToPopulateWith);
		linkedWatchAdButton.LevelPackToUnlockLevelsIn = this.dataToPopulateWith;
		
        if (titleName != null)
            titleName.text = this.dataToPopulateWith.Name;
	}
}

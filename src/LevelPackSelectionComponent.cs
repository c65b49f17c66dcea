/*
 * At Start, builds one panel per level pack from the "LevelPackPanel" resource prefab. Each panel
 * is shifted along x by the summed collider widths of the panels before it, then parented under
 * this object. Panels follow the order of the pack manager's list.
 */
using UnityEngine;
using System.Collections;
using System.Extensions;
using Data;
using System.Collections.Generic;

public class LevelPackSelectionComponent : MonoBehaviour
{
	private const string PACK_PREFAB = "LevelPackPanel";
	
	public LevelPackSelectionComponent ()  {}
	
	void Start ()
	{
		IList<LevelPackData> levelPacks = PlayerDataManager.API.LevelPackManager.LevelPacks;
	
		GameObject levelPackPanel;
		BoxCollider boxCollider;
		LevelPackPanel levelPackScript;
		UnityEngine.Object prefab = Resources.Load(PACK_PREFAB, typeof(GameObject));
		float distancePushed = 0f;
		
		foreach (LevelPackData levelPack in levelPacks)
		{
	
			levelPackPanel = Instantiate(prefab) as GameObject;
			boxCollider = levelPackPanel.GetComponent<BoxCollider>();
			
			levelPackScript = levelPackPanel.GetComponentInChildren<LevelPackPanel>();
			
			levelPackPanel.transform.Translate(distancePushed, 0,0);
			// Offsets accumulate: with collider widths of 5 each, the panels are shifted by 0, 5
			// and 10. Every prefab needs a BoxCollider on its root.
			distancePushed += boxCollider.size.x;
			
			levelPackScript.ShowPanel(levelPack);
			
			levelPackPanel.SetParent (gameObject, false, true);
		}
	}
}

using UnityEngine;

public class PelriBexUiManagerComponent : MonoBehaviour
{
	public tk2dUIManager linkedTk2dUiManager;

	protected void Awake() 
	{
		tk2dUIManager[] uiManagers = FindObjectsOfType(typeof(tk2dUIManager)) as tk2dUIManager[];

		// With two or more loaded tk2dUIManagers, this whole GameObject is removed at once.
		if (uiManagers.Length > 1)
		{
			DestroyImmediate(gameObject); // only one ui manager, because that doesnt cause us to have any problems
		}

	}
}

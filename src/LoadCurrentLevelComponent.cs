/*
 * Reloads whichever scene is currently loaded, by name, on LoadLevel.
 */
using UnityEngine;

public class LoadCurrentLevelComponent : BaseMonoBehaviour 
{
	public LoadCurrentLevelComponent()
	{
		
	}
	
	public void LoadLevel()
	{
        Application.LoadLevel(Application.loadedLevelName);
	}
}

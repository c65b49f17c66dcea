/*
 * Loads the scene named by levelToLoadName and sends an analytics design event naming the scene
 * being left.
 */
using UnityEngine;

public class LoadLevelComponent : BaseMonoBehaviour 
{
	public Object levelToLoad;
	
	public string levelToLoadName = string.Empty;
	
	public bool reloadIfLevelIsAlreadyLoaded = true;
	
	public LoadLevelComponent()
	{
		
	}
	
	public void LoadLevel()
	{
		if(levelToLoadName == string.Empty)
		{
			Debug.LogError("LoadLevelComponent is expecting to have a level to load, but it doesn't.", this);
		}
		
		// With reloadIfLevelIsAlreadyLoaded off, asking for the scene already loaded does nothing;
		// an empty name is logged but still tried.
		if(reloadIfLevelIsAlreadyLoaded == true || Application.loadedLevelName != levelToLoadName)
		{
			GA.API.Design.NewEvent("SCREENS:" + Application.loadedLevelName);
			Application.LoadLevel(levelToLoadName);
		}
	}
}

/*
 * When SetLevelToLoad is called, it copies levelToLoadName into the linked LoadLevelComponent.
 * Start only logs an error when neither levelToLoad nor levelToLoadName is set.
 */
using UnityEngine;

public class SetLevelToLoadComponent : BaseMonoBehaviour
{
	public Object levelToLoad = null;
	public string levelToLoadName = string.Empty;
	
	[RequiredOrLinkedComponent(false)]
	public LoadLevelComponent linkedLoadLevelComponent = null;

	
	public SetLevelToLoadComponent() { }
	
	protected override void Start ()
	{
		if((levelToLoad == null) && (levelToLoadName == string.Empty)) {
			Debug.LogError("LoadLevelComponent is expecting to have a level to load, but it doesn't.", this);
		}
	}
	
	public void SetLevelToLoad()
	{
		// Only the name is passed on; the levelToLoad object is checked at Start but never copied.
		linkedLoadLevelComponent.levelToLoadName = levelToLoadName;
	}
}

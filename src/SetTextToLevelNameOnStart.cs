/*
 * At Start, shows the loaded scene's name on this object's TextMesh. Names beginning with "Level-"
 * get "Level " instead, and one specific scene name is replaced with "Friend Puzzle".
 */
using UnityEngine;

public class SetTextToLevelNameOnStart : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		//getting text mesh
		TextMesh textMesh = GetComponent<TextMesh>();
		if (textMesh == null)
		{
			Debug.LogError("There was no text mesh on a game object with the component SetTextToLevelNameOnStart");
		} 
		else
		{
			string levelName = Application.loadedLevelName;
			if (levelName.IndexOf("Level-") == 0)
			{
				// Replace changes every "Level-" in the name, not only the prefix; for example,
				// "Level-12" becomes "Level 12".
				levelName = levelName.Replace("Level-", "Level ");
			}
			else if (levelName == "FacebookEmptyLevel")
			{
				levelName = "Friend Puzzle";
			}
			
			textMesh.text = levelName;
		}
	}
	
	
}

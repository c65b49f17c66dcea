/*
 * Opens urlToOpen in the system browser on request; Start logs an error if the string is empty.
 */
using UnityEngine;

public class OpenUrlComponent : MonoBehaviour 
{
	public string urlToOpen;
	void Start () 
	{
		if(urlToOpen == string.Empty)
		{
			Debug.LogError("OpenUrlComponent doesn't have an assigned url", this);
		}
	}
	
	public void OpenUrlInBrowser()
	{
		Application.OpenURL(urlToOpen);
	}
}

using UnityEngine;

/// <summary>
/// A Facebook friend as FacebookDataManager reads it; profileImage stays null until the picture
/// has been fetched.
/// </summary>
public class FasebookFriend
{
	public string id;
	public string name;
	public string Status;
	public Texture2D profileImage;
}

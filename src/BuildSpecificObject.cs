using UnityEngine;

/// <summary>
/// Shows or hides an object per build flag at Awake.
/// </summary>
public class BuildSpecificObject : MonoBehaviour
{
	public bool ShowOnAndroid;
	public bool ShowOnIOS;
	public bool ShowOnAmazon;
	
	void Awake ()
	{
		updateVisibility();

	}

	void Start() {
	}


	void OnDestroy ()
	{
	}
	
	
	protected void updateVisibility(){
		bool enableThis = true;
			
		// iOS follows its own flag; every other platform follows the Android flag.
		if(Application.platform == RuntimePlatform.IPhonePlayer ? !ShowOnIOS : !ShowOnAndroid){
			enableThis = false;
		}
		
		gameObject.SetActive(enableThis);
	}
	
	
}

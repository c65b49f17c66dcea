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
			
		// Only the Android flag is checked; the iOS and Amazon flags have no effect.
		if(!ShowOnAndroid){
			enableThis = false;
		}
		
		gameObject.SetActive(enableThis);
	}
	
	
}

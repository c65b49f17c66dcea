/*
 * Shows one of three objects for the screenshot-posting button, chosen from the static state held
 * on EndingWordAnimator. The state enum is declared here. EndingWordAnimator sets the state and
 * calls UpdateGameObjectActiveBasedOnState after it changes.
 */
using UnityEngine;

public class CyclePostScreenshotToFacebookButtonComponent : MonoBehaviour
{
	public GameObject postScreenshotToFacebookDefaultGameObject;
	public GameObject postScreenshotToFacebookWorkingGameObject;
	public GameObject postScreenshotToFacebookDoneGameObject;

    public enum ButtonState
    {
        DEFAULT = 0,
        CAPTURING = 1,
        SENDING = 2,
        DONE = 3,
    }
	
	private void Start()
	{
		UpdateGameObjectActiveBasedOnState();
	}
	
	private void Update()
	{
	}
	
	public void UpdateGameObjectActiveBasedOnState()
	{
		postScreenshotToFacebookDefaultGameObject.SetActive(false);
		postScreenshotToFacebookWorkingGameObject.SetActive(false);
		postScreenshotToFacebookDoneGameObject.SetActive(false);
		
		ButtonState buttonState = EndingWordAnimator.postScreenshotToFacebookState;
		if ( buttonState == ButtonState.DEFAULT)
		{
			postScreenshotToFacebookDefaultGameObject.SetActive(true);
		}
		else if (buttonState == ButtonState.SENDING )
		{
			postScreenshotToFacebookWorkingGameObject.SetActive(true);
		}
		else if (buttonState == ButtonState.DONE )
		{
			postScreenshotToFacebookDoneGameObject.SetActive(true);
		}
	}
}

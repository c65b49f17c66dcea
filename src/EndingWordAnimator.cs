/*
 * Runs the end of a level: it moves the player's words onto matching hidden placeholder words of
 * the final passage, reveals the placeholders left unmatched, waits for a tap, then plays an exit
 * animation and loads the next scene. Awake collects the placeholders tagged EndFillWord and hides
 * them, along with the passage background and the attribution object. Each finished word move
 * calls back OnObjectReachedDestination, which counts down and at zero turns on the tap wait that
 * Update checks. Screenshot posting is tracked in a static state shared with the button component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class EndingWordAnimator : BaseMonoBehaviour {

    /// <summary>
    /// Static, so the button component reads it directly and it survives scene loads. It is reset
    /// to DEFAULT whenever the final animation is requested.
    /// </summary>
    public static CyclePostScreenshotToFacebookButtonComponent.ButtonState postScreenshotToFacebookState = CyclePostScreenshotToFacebookButtonComponent.ButtonState.DEFAULT;

public bool FinalPassageExists { get; private set; }
    public GameObject AttributionGameObject { get; private set; }
    public bool AttributionFinishedAnimatingIn { get; private set; }

	protected GameObject finalWordsObject;
	protected SceneWordTreeDataManagerComponent sceneWordTreeDataManager;
	protected List<WordComponent> finalWordsForPositioning = new List<WordComponent>();
	
	public float timeToDestination = 1.0f;
	public float delayBetweenWords = 0.1f;
	public float delayTillPhraseAnimation = 2.0f;
	public SceneManagerComponent linkedSceneManagerComponent;
	public AnimationCurve animationCurve;
	
	/// <summary>
	/// Number of word moves still running. OnObjectReachedDestination decrements it and acts once
	/// it reaches zero or below.
	/// </summary>
	protected int numberOfWordsToTransition = 0;
	public AnimationClip genericLevelWordTransitionIn;
	public AnimationClip genericLevelWordTransitionOut;
	public AnimationClip nonDraggableWordAnimateIn;
	public Animation finalPassageBackgroundAnimationComponent;

	[RequiredOrLinkedComponent(false)]
	public Animation linkedAnimationComponentWithEndingAnimations;
	public string chapterCompleteScreenName;
    public string freeLevelsCompleteScreenName;
	/// <summary>
	/// Set once all moves have finished. Update reacts to taps only while this is true, and clears
	/// it on the first tap outside the share button.
	/// </summary>
	protected bool waitingForClickToTransitionOut;
	/// <summary>
	/// Makes repeated calls to animateWordsToFinalPositions start the animation only once.
	/// </summary>
	protected bool finalWordAnimationBegun;
	public GameObject linkedPauseButton; //hiding the pause button so it doesn't look crazy in level intro
	public GameObject linkedImageWatermark; //including the image watermark so it doesn't look crazy in level intro
	
	protected void Awake()
	{
		// Placeholders are gathered first so FinalPassageExists is known. The scene manager link
		// must be set in the editor, since it is dereferenced just below.
		InitializeFinalPassageWords();
        AttributionFinishedAnimatingIn = false;

		sceneWordTreeDataManager = linkedSceneManagerComponent.linkedSceneWordTreeDataManagerComponent;
	}
		
	public void InitializeFinalPassageWords()
	{
		// Get objects with tags ahead of time.
        GameObject[] taggedObjects = GameObject.FindGameObjectsWithTag("EndFillWord");
        foreach (GameObject taggedObject in taggedObjects)
        {
            WordComponent tempWord = taggedObject.GetComponent<WordComponent>();
            finalWordsForPositioning.Add(tempWord);
            taggedObject.SetActive(false); // so color is not applied when the words are initialized
        }

        finalPassageBackgroundAnimationComponent.gameObject.SetActive(false);
        // A level with no EndFillWord objects has no passage, and this decides which exit path
        // runs later.
        FinalPassageExists = finalWordsForPositioning.Count != 0;

        // Only one Attribution object is used. When none is found, the attribution coroutine just
        // reports that it is finished.
        AttributionGameObject = GameObject.FindGameObjectWithTag("Attribution");
        if (AttributionGameObject != null)
        {
            AttributionGameObject.SetActive(false);
        }
	}
		
	public void PlayTransitionIn()
	{
		linkedAnimationComponentWithEndingAnimations.clip = genericLevelWordTransitionIn;
		linkedAnimationComponentWithEndingAnimations.Play();
	}
	
	public void animateWordsToFinalPositions()
	{
        postScreenshotToFacebookState = CyclePostScreenshotToFacebookButtonComponent.ButtonState.DEFAULT;
        if (!finalWordAnimationBegun)
		{
			// Deactivate the bounding condition borders when words get into position
			linkedSceneManagerComponent.linkedBoundingConditionsManager.DeactivateBoundingOutlineSprites();
			
			// With no placeholders there is nothing to move, so the level goes straight to the
			// delayed exit.
			if (finalWordsForPositioning.Count == 0)
			{
				StartCoroutine(BeginNonPassageLevelAnimateOut());
			}
			else
			{
				BeginWordAnimations();
			}
			
			finalWordAnimationBegun = true;
			linkedPauseButton.SetActive(false);
		}	
	}

	public IEnumerator BeginNonPassageLevelAnimateOut()
	{
		yield return new WaitForSeconds(delayTillPhraseAnimation);
		StartCoroutine(LoadNextLevelWhenAnimationFinished());
	}
	
	protected void BeginWordAnimations()
	{
		finalPassageBackgroundAnimationComponent.gameObject.SetActive(true);
		
		List<WordComponent> orderedListOfPlayerWords = sceneWordTreeDataManager.GetAllWordsInScene();
		StartCoroutine(PlayPassageAnimationSoundAfterDelay());
		
		numberOfWordsToTransition = 0;
		
		// Player words are taken in scene order, and word i starts after
		// delayBetweenWords*(i+1)+delayTillPhraseAnimation. With 0.1 and 2.0, the word at index 2
		// starts moving at 2.3 s.
		for (int playerWordIndex = 0; playerWordIndex < orderedListOfPlayerWords.Count; ++playerWordIndex)
		{
			WordComponent playerWord = orderedListOfPlayerWords[playerWordIndex];
				
			WordComponent theWinningWordToMimick = null;
			bool willTheWordAnimate = false;
			
			// if the placeholder word matches the player word...
			// move the placeholder word from its initial position to its final position...
			// then remove the word from the final words data list so the next player match is a different word from the same placeholder
			for (int finalWordPlaceholderIndex = 0; finalWordPlaceholderIndex < finalWordsForPositioning.Count; ++finalWordPlaceholderIndex)
			{
				theWinningWordToMimick = finalWordsForPositioning[finalWordPlaceholderIndex];
				// The comparison ignores case. Each player word claims the first unclaimed
				// placeholder with the same text.
				if (playerWord.wordString.ToLower() == theWinningWordToMimick.wordString.ToLower())
				{
					++numberOfWordsToTransition;
					willTheWordAnimate = true;
					
					//Animate word
					StartCoroutine( animateWord( playerWord, delayBetweenWords * (playerWordIndex + 1) + delayTillPhraseAnimation, theWinningWordToMimick.transform.position, theWinningWordToMimick.wordOrientation) );
	
					//Break so it does not animate the same word to multiple placeholders
					break;
				}
			}
			
			// if we're going to animate the word, remove it from the list so the next word that tries to match it,
			// will look at the remaining placeholders
			if (willTheWordAnimate)
			{
				// Whatever remains in this list after the loop is the set of placeholders that
				// OnObjectReachedDestination reveals.
				finalWordsForPositioning.Remove(theWinningWordToMimick);
			}
		}
		
		// With no word to move, no callback would come; the placeholders show and the tap is taken now.
		if (numberOfWordsToTransition == 0)
		{
			OnObjectReachedDestination(null);
		}
		
		if (FinalPassageExists)
		{
			finalPassageBackgroundAnimationComponent.gameObject.SetActive(true);
			finalPassageBackgroundAnimationComponent.Play();
		}
	}

	protected IEnumerator PlayPassageAnimationSoundAfterDelay()
	{
		yield return new WaitForSeconds(delayTillPhraseAnimation);
		// Plays the AudioSource on this same object, so one must be attached.
		audio.Play();
	}


	protected IEnumerator animateWord(WordComponent playerWord, float delay, Vector3 toPos, WordComponent.WordOrientation orientation)
	{
		yield return new WaitForSeconds( delay );
		
		playerWord.EnableAllLetterCollisions( false );
		playerWord.gameObject.AddComponent("GameObjectMoveAnimationComponent");
		GameObjectMoveAnimationComponent moveComponent = playerWord.gameObject.GetComponent<GameObjectMoveAnimationComponent>();
		
		// Do the animation with the AnimationCurve
		moveComponent.MoveAtLocation(toPos, this.OnObjectReachedDestination, 0.0f, false, timeToDestination, animationCurve);

		// The rotation starts alongside the move when the player's word faces a different way from
		// the placeholder it fills.
		if (playerWord.wordOrientation != orientation)
		{
			//Rotate Word 90;
			playerWord.linkedRotateWordComponent.OnRotateWord();
		}
	}
	
	public void OnObjectReachedDestination(GameObject movingObject)
	{
		// Called once per finished word move, or once directly with null when nothing moves. In
		// that case the count goes from 0 to -1, which still passes the check below.
		--numberOfWordsToTransition;
		if (numberOfWordsToTransition <= 0)
		{
			// Only unclaimed placeholders remain, so these are the passage words the player did
			// not supply.
			for (int finalWordPlaceholderIndex = 0; finalWordPlaceholderIndex < finalWordsForPositioning.Count; ++finalWordPlaceholderIndex)
			{
				WordComponent theWinningWordToMimick = finalWordsForPositioning[finalWordPlaceholderIndex];
				theWinningWordToMimick.gameObject.SetActive(true);
				theWinningWordToMimick.linkedLetterContainer.RebuildLetterLists(); //Update word letters
				Color textColor = theWinningWordToMimick.textColor;
				// Zero alpha is written to the word and pushed through its tree's recolor
				// component, so the text is transparent when the animate-in clip starts.
				textColor.a = 0f;
				theWinningWordToMimick.textColor = textColor;
				theWinningWordToMimick.linkedWordTree.linkedWordTreeRecolorComponent.UpdateTextColor(textColor);
				// Moves the revealed word under the scene's word layer.
				theWinningWordToMimick.transform.parent = sceneWordTreeDataManager.linkedWordLayer.transform;
				theWinningWordToMimick.animation.Play(nonDraggableWordAnimateIn.name);
			}
			
			waitingForClickToTransitionOut = true;
		}
	}
	
    public IEnumerator PlayAttributionAnimationIn()
    {
        if (AttributionGameObject != null)
        {
            AttributionGameObject.SetActive(true);
            AttributionGameObject.animation.Play();
			// Sample applies the just-started clip's pose at once, instead of waiting for the next
			// animation update.
			AttributionGameObject.animation.Sample();
            // Waits the clip's full length. The finished flag is set even when there is no
            // attribution object.
            yield return new WaitForSeconds(AttributionGameObject.animation.clip.length);
        }

        AttributionFinishedAnimatingIn = true;
    }

    protected void Update() {
        if (waitingForClickToTransitionOut) {
            // Any mouse press or any touch counts. A touch on the share button keeps the wait
            // active, so it is checked again on later frames.
            if (Input.GetMouseButtonDown(0)  || Input.touchCount >= 1) {

                bool didCollide = false;
                Vector3 mousePosition = Input.mousePosition;
                // The share button is looked up on every tap and its BoxCollider is used as the
                // excluded area, so the scene must contain that button.
                CyclePostScreenshotToFacebookButtonComponent buttonComponent = (CyclePostScreenshotToFacebookButtonComponent) FindObjectOfType(typeof(CyclePostScreenshotToFacebookButtonComponent));
                BoxCollider collider = buttonComponent.GetComponent<BoxCollider>();
                // The ray origin gives the tap's world x and y. Depth is ignored.
                Ray ray = Camera.main.ScreenPointToRay(mousePosition);
                float mouseX = ray.origin.x;
                float mouseY = ray.origin.y;
                float xPosition = collider.collider.bounds.center.x;
                float yPosition = collider.collider.bounds.center.y;
                float xWidth = collider.collider.bounds.extents.x;
                float yHeight = collider.collider.bounds.extents.y;
                // Extents are half sizes, so this is the collider's whole box.
                if (mouseX >= xPosition- xWidth && mouseX <= xPosition + xWidth && mouseY >= yPosition - yHeight && mouseY <= yPosition + yHeight) {
                  didCollide = true;
                }
                // A tap on the share button is left to that button, so the level exits only on
                // taps elsewhere.
                if (!didCollide) {
                	waitingForClickToTransitionOut = false;
                	StartCoroutine(LoadNextLevelWhenAnimationFinished());
                }
            }
        }
    }

    public void PostScreenshotToFacebook()
    {
        // Only DEFAULT starts a post, so taps while capturing, sending or done do nothing. The
        // state returns to DEFAULT only when the ending animation is requested again.
        if (postScreenshotToFacebookState != CyclePostScreenshotToFacebookButtonComponent.ButtonState.DEFAULT) { return; }

        postScreenshotToFacebookState = CyclePostScreenshotToFacebookButtonComponent.ButtonState.CAPTURING;
        CyclePostScreenshotToFacebookButtonComponent buttonComponent = (CyclePostScreenshotToFacebookButtonComponent)FindObjectOfType(typeof(CyclePostScreenshotToFacebookButtonComponent));
        buttonComponent.UpdateGameObjectActiveBasedOnState();

        // The watermark is on while the post call starts and is hidden again at the end of this
        // frame.
        linkedImageWatermark.SetActive(true);
        PelriBexEngine.Instance.PostScreenshotToFacebook(Application.loadedLevelName, PostedScreenshotToFacebook);
        StartCoroutine(TurnOffWatermarkNextFrame());
    }

    protected IEnumerator TurnOffWatermarkNextFrame()
    {
        yield return new WaitForEndOfFrame();
        linkedImageWatermark.SetActive(false);
    }

    protected void PostedScreenshotToFacebook(string error, object result)
    {
        // Set to DONE whatever error the callback reports, so a failed post also shows the done
        // look.
        postScreenshotToFacebookState = CyclePostScreenshotToFacebookButtonComponent.ButtonState.DONE;
        CyclePostScreenshotToFacebookButtonComponent buttonComponent = (CyclePostScreenshotToFacebookButtonComponent)FindObjectOfType(typeof(CyclePostScreenshotToFacebookButtonComponent));
        // The null check covers a callback that arrives when no button object is present.
        if (buttonComponent != null) { buttonComponent.UpdateGameObjectActiveBasedOnState(); }

        // The file name is built from the loaded scene name, so a scene named X gives
        // AZXScreenshot.png in the persistent data folder. That file is deleted if it exists.
        string thePath = Application.persistentDataPath + "/AZ" + Application.loadedLevelName +  "Screenshot.png";
        if (File.Exists(thePath))
        {
            File.Delete(thePath);
        }
    }

    protected IEnumerator LoadNextLevelWhenAnimationFinished()
    {
    	// The first yield lets the clip start before isPlaying is polled. The loop then waits for
    	// the clip to end.
    	linkedAnimationComponentWithEndingAnimations.Play(genericLevelWordTransitionOut.name);
    	yield return null;
    	while (linkedAnimationComponentWithEndingAnimations.isPlaying)
    	{
    		yield return null;
    	}

        // tell all the backgrounds we're transitioning to the next level so they can keep transitioning during the loading time
        List<BackgroundImageComponent> allBgImages = BackgroundImageComponent.GetAllBackgroundImageComponents();
        for ( int iBackgroundIndex = 0; iBackgroundIndex < allBgImages.Count; ++iBackgroundIndex )
        {
            allBgImages[iBackgroundIndex].LoadingNextLevel();
        }
        // On the last scene in the build the current scene is reloaded. For example, with 5
        // scenes, index 4 gives 4+1 = 5, which is greater than 4.
        if (Application.loadedLevel + 1 > Application.levelCount - 1)
        {
            Application.LoadLevel(Application.loadedLevelName);
        }
        else if (PlayerDataManager.API.CurrentSessionData.CurrentlyLoadedLevel != null)
        {
            Data.LevelData currentlyLoadedLevel = PlayerDataManager.API.CurrentSessionData.CurrentlyLoadedLevel;
            Data.LevelData nextLevelToLoad = currentlyLoadedLevel.NextLevel;

            // No next level means the chapter has ended. An unowned next level sends the player to
            // the free-levels-complete scene. Otherwise the session level is updated before
            // loading.
            if (nextLevelToLoad == null)
            {
                Application.LoadLevel(chapterCompleteScreenName);
            }
            else if (nextLevelToLoad.Owned)
            {
                PlayerDataManager.API.CurrentSessionData.CurrentlyLoadedLevel = nextLevelToLoad;
                Application.LoadLevel(nextLevelToLoad.LevelSceneName);
            }
            else
            {
                Application.LoadLevel(freeLevelsCompleteScreenName);
            }
        }
        else
        {
            // Without a session level, scenes simply follow build order.
            Application.LoadLevel(Application.loadedLevel + 1);
        }
    }
    
}

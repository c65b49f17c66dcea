using UnityEngine;
using System.Extensions;
using System.Collections;
using System.Collections.Generic;
using Data;

// Manages the progress of the level in the scene (i.e. when to animate words in, when to show the sentences, etc).
public class LevelProgressManager : MonoBehaviour
{
	public enum LevelState
	{
		NO_LEVEL_LOADED,
		ANIMATING_IN,
		PLAYING,
		ANIMATING_OUT
	}

	// State for this level (whether we're playing, or animating in).
	public LevelState CurrentLevelState { get; private set; }

	public SceneManagerComponent linkedSceneManagerComponent;
	private SceneWordTreeDataManagerComponent sceneWordTreeDataManagerComponent;
	private EndingWordAnimator endingWordAnimator;

	protected void Awake()
	{
        // The analytics event name embeds the scene name, so renaming a scene changes the event
        // key.
        GA.API.Design.NewEvent("LEVEL:STARTED:" + Application.loadedLevelName);

		// The linked scene manager must be assigned in the inspector before Awake runs, or these
		// reads throw.
		sceneWordTreeDataManagerComponent = linkedSceneManagerComponent.linkedSceneWordTreeDataManagerComponent;
		endingWordAnimator = linkedSceneManagerComponent.linkedEndingWordAnimator;
	}

	protected void Start()
	{
		// Start animating this level's words into place.
		CurrentLevelState = LevelState.ANIMATING_IN;
		List<BackgroundImageComponent> allBackgroundImageComponents = BackgroundImageComponent.GetAllBackgroundImageComponents();
		for (int iBackground = 0; iBackground < allBackgroundImageComponents.Count; iBackground++)
		{
			BackgroundImageComponent curBackgroundImage = allBackgroundImageComponents[iBackground];
			if (curBackgroundImage.IsFromPreviousLevel)
			{
				curBackgroundImage.FadeBackgroundOut();
			}
		}

		// Only wait for the transition in if we have a "tree" to animate in.
		if (WordLayerHasTrees())
		{
			// Without trees the state stays ANIMATING_IN, because only this coroutine ever sets
			// PLAYING.
			StartCoroutine(SetPlayingStateAfterTransitionInFinished());
		}
	}

	public IEnumerator SetPlayingStateAfterTransitionInFinished()
	{
		endingWordAnimator.PlayTransitionIn();
		// The clip length is read a frame later than the play call because it may not be available
		// on the same frame.
		yield return null; // Wait one frame since there's a bug in unity where it can take a frame for the animation length to be available.
		float animateInLength = endingWordAnimator.linkedAnimationComponentWithEndingAnimations.clip.length;
		yield return new WaitForSeconds(animateInLength);

		CurrentLevelState = LevelState.PLAYING;
	}

	public void InitializeNewLevelData(bool rethemeLevel = true)
	{
		// enable background animation component
		endingWordAnimator.finalPassageBackgroundAnimationComponent.gameObject.SetActive(true);

		if (rethemeLevel) {
			GameObject[] endFillWords = GameObject.FindGameObjectsWithTag("EndFillWord");

			foreach (GameObject endFillWord in endFillWords) {
				WordComponent wordComponent = endFillWord.GetComponent<WordComponent>();
				// A color index of -1 with a clear color resets the word so the rebuild can pick a
				// color from the new theme.
				wordComponent.wordColorIndexInTheme = -1;
				wordComponent.wordColor = Color.clear;
				wordComponent.RebuildLetterTiles ();
			}
		}

		// Initialize the finished word
		endingWordAnimator.InitializeFinalPassageWords();

		// Initialize the set of level data for this level
		sceneWordTreeDataManagerComponent.InitializeSceneData(rethemeLevel);
		
	}

	/// <summary>
	/// This assumes exactly one object tagged LevelProgressManager. If none exists, the
	/// GetComponent call throws.
	/// </summary>
	public static LevelProgressManager GetLevelProgressManager()
	{
		GameObject goLevelProgressManager = GameObject.FindGameObjectWithTag("LevelProgressManager");
		return goLevelProgressManager.GetComponent<LevelProgressManager>();
	}

	/// <summary>
	/// The win check waits two frames so that word positions and tree membership settle after the
	/// move that triggered it.
	/// </summary>
	protected IEnumerator CheckLevelWinConditionsNextFrame()
	{
		yield return null;
		yield return null;

		// Make sure ALL words in scene are inside the level's bounds
		List<WordComponent> wordsInScene = sceneWordTreeDataManagerComponent.GetAllWordsInScene();
		for (int iWordIndex = 0; iWordIndex < wordsInScene.Count; iWordIndex++)
		{
			WordComponent curWord = wordsInScene[iWordIndex];
			if (!curWord.IsWordInBounds())
			{
				// Any single word out of bounds cancels the whole check without changing state;
				// the next call starts over.
				yield break;
			}
		}

		// Find the tree with words. If we don't find exactly one tree with words, don't complete. Otherwise, last tree standing!
		GameObject[] wordTrees = GameObject.FindGameObjectsWithTag("Tree");
		int iTreesWithWords = 0;
		for (int iTreeIndex = 0; iTreeIndex < wordTrees.Length; iTreeIndex++)
		{
			WordTreeComponent treeComponent = wordTrees[iTreeIndex].GetComponent<WordTreeComponent>();
			if (treeComponent.GetAllWordsInTree().Count > 0)
			{
				iTreesWithWords++;
			}
		}

		// Zero trees with words also fails, as does more than one. The level completes only when
		// every word has gathered into one tree.
		if (iTreesWithWords != 1)
		{
			yield break;
		}

		// Disable all tree colliders so the player can't play with last word(s)
		for (int iTreeIndex = 0; iTreeIndex < wordTrees.Length; iTreeIndex++)
		{
			WordTreeComponent treeComponent = wordTrees[iTreeIndex].GetComponent<WordTreeComponent>();
			treeComponent.DisableAllColliders();			
		}

		// All the words are correct! Continue with level logic
        CurrentLevelState = LevelState.ANIMATING_OUT;

        LevelData currentLevelData = PlayerDataManager.API.CurrentSessionData.CurrentlyLoadedLevel;
        if (currentLevelData != null)
        {
            GA.API.Design.NewEvent("LEVEL:COMPLETE:" + Application.loadedLevelName);
            PlayerDataManager.API.DataManager.CompleteLevel(currentLevelData);
            LevelData nextLevelData = currentLevelData.NextLevel;

            // NOTE: This block attempts to unlock the next level based on the user's current progress.
            //       While it doesn't get blocked if something fails, it will try to unlock the "next" level - which could be a different chapter.
            if (nextLevelData == null)
            {
                // At the end of a chapter, the next level is the first level of the next chapter,
                // and only if that chapter is owned. An owned chapter with no levels would throw
                // here.
                ChapterData nextChapter = currentLevelData.Chapter.NextChapter;
                // NOTE: this check to see if the chapter is owned is performed by the client 
                if (nextChapter != null && nextChapter.Owned)
                {
                    // NOTE: this function should return at least one level for each chapter!
                    nextLevelData = nextChapter.LevelsInChapter[0];
                }
            }
            // Unlocking happens only for owned levels, even when a next level exists.
            if (nextLevelData != null && nextLevelData.Owned)
            {
                PlayerDataManager.API.DataManager.UnlockLevel(nextLevelData);
            }
        }

		// Start the positive reinforcement audio
		audio.Play();

		// Start moving the words to final positions and revealing sentence
		endingWordAnimator.gameObject.SetActive(true);	// Just to be safe we activate it. At the very least it makes sure Update() function gets called, even if GameObject was never enabled after awake.
		endingWordAnimator.animateWordsToFinalPositions();
		
		yield return true;
	}

	/// <summary>
	/// Each call starts a new coroutine. Calls made in quick succession can run the check more than
	/// once.
	/// </summary>
	public void CompleteLevelIfValid()
	{
		StartCoroutine(CheckLevelWinConditionsNextFrame());
	}

	protected bool WordLayerHasTrees()
	{
		GameObject goWordLayer = GameObject.Find("WordLayer");

		if (goWordLayer == null)
		{
			return false;
		}

		WordTreeComponent[] componentsInChildren = goWordLayer.GetComponentsInChildren<WordTreeComponent>();
		if (componentsInChildren.Length > 0)
		{
			return true;
		}

		return false;
	}
}

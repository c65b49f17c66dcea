using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sets up all the words to set a bool variable upon all words being in bounds plus no other word colliding with them
/// </summary>
public class BoundingConditionsManager : BaseMonoBehaviour
{
	/// <summary>
	/// The tag in the scene that denotes all our bounding sprites
	/// </summary>
	public const string BOUNDS_TAG = "WinningsBounds"; 

	/// <summary>
	/// When the words are out of the bounding box, we animate the color.
	/// </summary>
	public AnimationClip wordNotInBoundsAnimation; 

	/// <summary>
	/// The scene manager to call createNewScene on
	/// </summary>
	public SceneManagerComponent linkedScenedManagerComponent; 

	/// <summary>
	/// A list of all sprite messages that we use
	/// </summary>
	protected List<tk2dSprite> allBoundingSprites; 

	/// <summary>
	/// Whether the words were in bounds last update
	/// </summary>
	protected bool wereWordsInBounds = false; 

	/// <summary>
	/// Calls start of our base class and then initializes our properties 
	/// </summary>
	protected override void Start()
	{
		// We first create the list of bounding sprites
		allBoundingSprites = new List<tk2dSprite>(); 


		// We populate all tk2d sprite messages and animations with the animation information we have
		GameObject[] boundingSprites = GameObject.FindGameObjectsWithTag(BOUNDS_TAG); 

		// Each tagged object with a tk2dSprite gets an Animation and a ColorAnimatingSprite and
		// starts the out-of-bounds clip forward. Tagged objects without a sprite are ignored.
		for (int i = 0; i < boundingSprites.Length; ++i)
		{
			tk2dSprite boundingSprite = boundingSprites[i].GetComponent<tk2dSprite>(); 

			if (boundingSprite)
			{
				allBoundingSprites.Add(boundingSprite); 

				boundingSprite.gameObject.AddComponent<Animation>(); 
				boundingSprite.gameObject.AddComponent<ColorAnimatingSprite>(); 

				boundingSprite.animation.AddClip(wordNotInBoundsAnimation, wordNotInBoundsAnimation.name); 
				boundingSprite.animation.Play(wordNotInBoundsAnimation.name); 
			}
		}

		// Starting false means that words already in bounds on the first checked frame trigger the
		// reverse animation and the sound.
		wereWordsInBounds = false; 
	}

	/// <summary>
	/// Checks to see if we should continue to the next level or not.  Called every frame
	/// </summary>
	protected void Update()
	{

		// No checks run while no level is loaded or while animating out. wereWordsInBounds is not
		// updated then, so the first frame afterwards compares against the value from before.
		if (linkedScenedManagerComponent.linkedLevelProgressManager.CurrentLevelState == 
			LevelProgressManager.LevelState.NO_LEVEL_LOADED ||
		    linkedScenedManagerComponent.linkedLevelProgressManager.CurrentLevelState == 
			LevelProgressManager.LevelState.ANIMATING_OUT)
		{
			return; 
		}



		bool wordsAreInBounds = AreWordsInBounds(); 

		// Update the bounding boxes if the boolean changes
		if (wordsAreInBounds && !wereWordsInBounds)
		{
			// We now have all the words in bounds, so we animate all the words to show we're good to go
			for (int i = 0; i < allBoundingSprites.Count; ++i)
			{
				tk2dSprite animatingSprite = allBoundingSprites[i]; 
				
				string animationName = wordNotInBoundsAnimation.name; 

				// We need to set the animation time so we can reverse it in the right place if we're not all the
				// way through
				animatingSprite.animation[animationName].time = 
					animatingSprite.animation[animationName].length; 

				animatingSprite.animation[animationName].speed = -1.0f; 
				
				animatingSprite.animation.Play(animationName); 

			}

			// Audio feedback as well
			audio.Play(); 

		}


		// We have to update the words are already no longer in bounds so they animate back to regular
		else if (!wordsAreInBounds && wereWordsInBounds)
		{
			// The words are no longer all in bounds, so we animate the bounding sprites forward again
			for (int i = 0; i < allBoundingSprites.Count; ++i)
			{
				tk2dSprite animatingSprite = allBoundingSprites[i]; 
				
				string animationName = wordNotInBoundsAnimation.name; 
				
				// We restart the animation from the beginning so it plays forward
				animatingSprite.animation[animationName].time = 0.0f; 
				
				animatingSprite.animation[animationName].speed = 1.0f; 
				
				animatingSprite.animation.Play(animationName); 

			}

			// The same clip on this object sounds for both transitions.
			audio.Play(); 

		}

		// Kept for edge detection: animations and sound fire only on the frame the result changes.
		wereWordsInBounds = wordsAreInBounds; 
	}

	/// <summary>
	/// Returns whether all the words are in bounds or not.  If you ever want to see if we're ready to go
	/// to the next scene, this is it.
	/// </summary>
	public bool AreWordsInBounds()
	{
		// We check each word to make sure it's in bounds
		List<WordComponent> allWords = linkedScenedManagerComponent.linkedSceneWordTreeDataManagerComponent.GetAllWordsInScene(); 

		// An empty word list returns true.
		for (int i = 0; i < allWords.Count; ++i)
		{
			WordComponent wordComponent = allWords[i]; 

			// We check to see if this word is in bounds.  At the end of it all, all the words need to be in bounds for us to set this value true
			if (!wordComponent.IsWordInBounds())
			{
				return false; 
			}
		}

		return true; 

	}

	/// <summary>
	/// Turns off all the bounding outline sprites.
	/// </summary>
	public void DeactivateBoundingOutlineSprites()
	{
		// Only deactivates the sprites; they stay in allBoundingSprites.
		for (int i = 0; i < allBoundingSprites.Count; ++i)
		{
			allBoundingSprites[i].gameObject.SetActive(false); 
		}
	}
}

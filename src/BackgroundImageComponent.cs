using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An image script to allow us to animate things on the background of the level
/// </summary>
public class BackgroundImageComponent : MonoBehaviour
{
	/// <summary>
	/// Upon loading the next level, we have to move the background forward a bit, 
	/// so we have a smooth transition
	/// </summary>
	public Vector3 amountToMoveForward = new Vector3(0, 0, -10); 

	/// <summary>
	/// Animation to fade back to white out
	/// </summary>
	public AnimationClip fadeOutAnimation; 

	/// <summary>
	/// Stores the top level parent so we can destroy that and all children upon fading back
	/// to white
	/// </summary>
	protected GameObject highestLevelParent; 

	public bool IsFromPreviousLevel
	{
		get; private set; 
	}

	void Start()
	{
		// Start resets the flag, so LoadingNextLevel has to run after Start for it to stay true.
		IsFromPreviousLevel = false; 
	}

	/// <summary>
	/// Builds a new list of the active components on every call.
	/// </summary>
	public static List<BackgroundImageComponent> GetAllBackgroundImageComponents()
	{
		List<BackgroundImageComponent> allBackgroundImageComponents =
			new List<BackgroundImageComponent>(); 

		BackgroundImageComponent[] allBackgroundImageComponentsArray = 
			FindObjectsOfType(typeof(BackgroundImageComponent)) as BackgroundImageComponent[]; 

		for (int i = 0; i < allBackgroundImageComponentsArray.Length; ++i)
		{
			allBackgroundImageComponents.Add(allBackgroundImageComponentsArray[i]); 
		}

		return allBackgroundImageComponents; 
	}

	/// <summary>
	/// Moves us forward and keeps us and all our parents alive across the next level load
	/// </summary>
	public void LoadingNextLevel()
	{
		IsFromPreviousLevel = true; 

		// We find the very topmost parent (usually the level root) so we can safely delete that later.
		// After we do that and change things, we dont want to create a new one.
		GameObject iterateParent = gameObject; 
		Transform iterateTransform;

		// Marks every object from here up to the root. The loop ends with iterateParent on the
		// root, which is kept so that one Destroy later removes the whole carried-over hierarchy.
		do 
		{
			DontDestroyOnLoad(iterateParent);
			iterateTransform = iterateParent.transform.parent;
			if (iterateTransform != null)
			{
				iterateParent = iterateTransform.gameObject; 
			}
		}
		while (iterateTransform != null); // we keep going until our iteration is the highest one

		highestLevelParent = iterateParent; 

		// We move the background forward so it looks smooth between levels
		Vector3 newPosition = transform.position + amountToMoveForward; 
		// Each call shifts by amountToMoveForward again, so two calls with the default move z by
		// -20.
		transform.position = newPosition; 

	}

	/// <summary>
	/// Animates the background image back to the main menu state (usually color with only alpha), then destroys
	/// everything after so the next level that loads by isnt also dark, but fully white with its own fade-in
	/// animations queued up
	/// </summary>
	public void FadeBackgroundOut()
	{
		// We fade the background and fade ourselves out
		animation.Play(fadeOutAnimation.name); 

		StartCoroutine(DestroyWhenAnimationFinished()); 
	}

	/// <summary>
	/// Waits until the animation is over, then destroys us
	/// </summary>
	protected IEnumerator DestroyWhenAnimationFinished()
	{
		yield return null; // one wait for a frame so we dont check it too soon when we havent actually begun the animation
		while (animation.isPlaying)
		{
			yield return null;
		}

		// Targets the root stored by LoadingNextLevel. This object goes with it, which ends the
		// coroutine.
		Destroy(highestLevelParent); 
	}

	/// <summary>
	/// Destroys this background and all parents up until the root one. Usually used if 
	/// we make it back from a previous level to the main menu
	/// </summary>
	public void DestroyBackgroundAndParentsImmediately()
	{
		// We find the very topmost parent (usually the level root) so we can safely delete it.
		GameObject iterateParent = gameObject; 
		Transform iterateTransform;
		
		do 
		{
			iterateTransform = iterateParent.transform.parent;
			if (iterateTransform != null)
			{
				iterateParent = iterateTransform.gameObject; 
			}
		}
		while (iterateTransform != null); // we keep going until our iteration is the highest one

		// Uses the root found by this walk, not highestLevelParent, so it works whether or not
		// LoadingNextLevel ran.
		DestroyImmediate(iterateParent); 
	}

}

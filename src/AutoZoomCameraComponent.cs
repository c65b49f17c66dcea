using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A component that is added to the TK2DCamera object to allow it to automatically zoom in and out based on the words
/// remaining in the scene
/// </summary>
public class AutoZoomCameraComponent : MonoBehaviour
{
	/// <summary>
	/// The amount to zoom in per second
	/// </summary>
	public float zoomSpeedPerSecond = 0.1f;

	/// <summary>
	/// The amount of zoom when there are no words in the scene.  Basically, this is the final zoom factor before
	/// we load a new scene.
	/// </summary>
	public float minimumZoomAmount = 1.0f;

	/// <summary>
	/// The maximum amount we ever want to zoom in, i.e. 0.0 = infinity zoom, 1.0 = no zoom.  Basically, this value controls how
	/// far in we can possibly zoom when the words are small.
	/// </summary>
	/// <remarks>The closer to 0 this value is, the more "zoomed" in the view can get</remarks>
	public float maximumZoomAmount = 0.45f;

	/// <summary>
	/// If we're in the final passage, we want to zoom (lol) through the word levels as fast as possible.  So
	/// we compensate with this value
	/// </summary>
	public float finalPassageSpeedMultiplier = 3.0f;

	/// <summary>
	/// Words vibrate a bit when you use differential zoom.  To minimize the effects (visually) of this, we
	/// only zoom the camera at a certain time to reduce the possibility of camera lockups.
	/// </summary>
	public float minimumTimeBetweenDirectionReversal = 1.0f;

	/// <summary>
	/// The last time the camera changed zoom state (switch from zoomin in to out
	/// </summary>
	protected float lastTimeWeZoomed = 0.0f;

	/// <summary>
	/// The last direction we zoomed (true = zoomin)
	/// </summary>
	protected bool lastDirectionWasZoomIn = true;

	/// <summary>
	/// The camera whose zoom we control
	/// </summary>
	public tk2dCamera linkedCamera;

	/// <summary>
	/// The scene manager we're associated with.
	/// </summary>
	public SceneManagerComponent linkedSceneManagerComponent;

	/// <summary>
	/// Added to each attribution child's outside value and taken from its inside value, so a child
	/// counts 0.05 viewport further out.
	/// A child at x 0.97 gives -0.03 + 0.05 = 0.02, which is above the tolerance, so the camera
	/// zooms out.
	/// </summary>
	protected float attributionPadding = 0.05f;
	/// <summary>
	/// Dead band in viewport units: overshoots or margins of 0.01 or less trigger no zoom.
	/// </summary>
	protected float zoomErrorTolerance = 0.01f;
	
	/// <summary>
	/// Processes the camera zoom.
	/// </summary>
	/// <remarks>
	/// <para>We're trying to ensure that at all times, the terms are visible, but that the camera is as zoomed in as possible.
	/// To do that, we need to know the words closest to the edge of the screen and figure out how far outside of the view they are.</para>
	/// <para>We then zoom out by the amount the farthest word is outside the view, or zoom in by the amount the words are
	/// all inside the view.</para>
	/// </remarks>
	void Update()
	{
		// With no words and no attribution children, both extremes stay at float.MinValue, so
		// neither zoom branch runs and the zoom holds.
		List<WordComponent> allWordsInScene = linkedSceneManagerComponent.linkedSceneWordTreeDataManagerComponent.GetAllWordsInScene();

		// The amount of the word mostly "outside" bounds
		float mostOut = float.MinValue;

		// The amount of words mostly inside bounds
		float mostIn = float.MinValue;


		float speedMultiplier = 1.0f;
		// During ANIMATING_OUT both zoom directions move finalPassageSpeedMultiplier times faster.
		if (linkedSceneManagerComponent.linkedLevelProgressManager.CurrentLevelState == LevelProgressManager.LevelState.ANIMATING_OUT)
		{
			speedMultiplier = finalPassageSpeedMultiplier;
		}



		// Attribution children count only once it has finished animating in, and only by their
		// transform position.
		if (linkedSceneManagerComponent.linkedEndingWordAnimator.AttributionFinishedAnimatingIn)
		{
			GameObject attributionParent = linkedSceneManagerComponent.linkedEndingWordAnimator.AttributionGameObject;

			if (attributionParent != null)
			{
				for (int i = 0; i < attributionParent.transform.childCount; ++i)
				{
					GameObject iterateChild = attributionParent.transform.GetChild(i).gameObject;
					float thisMostIn = GetObjectMostInsideBound(iterateChild) - attributionPadding;
					float thisMostOut = GetObjectMostOutsideBound(iterateChild) + attributionPadding;

					if (thisMostOut > mostOut)
					{
						mostOut = thisMostOut;
					}

					if (thisMostIn > mostIn)
					{
						mostIn = thisMostIn;
					}
				}
			}
		}



		// We loop through every typed word and check if it is out of bounds
		for (int i = 0; i < allWordsInScene.Count; ++i)
		{
			float thisAmountInside = allWordsInScene[i].GetAmountInsideBounds(linkedCamera.camera); 
			float thisAmountOutside = allWordsInScene[i].GetAmountOutsideBounds(linkedCamera.camera); 

			// We check if this word is mostly in or mostly out, and then mark it
			if (thisAmountOutside > mostOut)
			{
				mostOut = thisAmountOutside; 
			}	

			// We check if the camera is most in to zoom in
			if (thisAmountInside > mostIn)
			{
				mostIn = thisAmountInside; 
			}	
		}


		// lastTimeWeZoomed is refreshed on every zoom step, so reversing direction needs a full
		// minimumTimeBetweenDirectionReversal without zooming. Zooming on in the same direction is
		// never delayed.
		bool waitedLongEnough = (Time.time - lastTimeWeZoomed > minimumTimeBetweenDirectionReversal); 


		// Now we see if we need to zoom out, and we zoom out and return out of this handler if so
		if (mostOut > zoomErrorTolerance && (!lastDirectionWasZoomIn || waitedLongEnough ))
		{
			// We update out last time we zoomed
			lastTimeWeZoomed = Time.time; 
			// The step scales with the worst overshoot: 0.1 per second over a 0.016 s frame with
			// mostOut 0.2 takes 0.00032 off ZoomFactor, and three times that while ANIMATING_OUT.
			lastDirectionWasZoomIn = false; 
		
			// We zoom out the camera at the set prefab speed then return out of this handler
			linkedCamera.ZoomFactor -= zoomSpeedPerSecond * Time.deltaTime * mostOut * speedMultiplier; 

			// And if we're below the maximum zoom amount, we clamp it
			if (linkedCamera.ZoomFactor <= maximumZoomAmount)
			{
				// maximumZoomAmount is the lower bound of ZoomFactor, and minimumZoomAmount below
				// is the upper bound.
				linkedCamera.ZoomFactor = maximumZoomAmount; 
			}
		}

		else if (mostIn > zoomErrorTolerance && mostOut < 0 && (lastDirectionWasZoomIn || waitedLongEnough) )
		{
			// We update out last time we zoomed
			lastTimeWeZoomed = Time.time; 
			// Zooming in also needs mostOut below zero, so while the worst overshoot lies between
			// 0 and the tolerance, neither direction runs.
			lastDirectionWasZoomIn = true; 


			// We zoom in the camera at the set prefab speed
			linkedCamera.ZoomFactor += 
				zoomSpeedPerSecond * Time.deltaTime * mostIn * speedMultiplier; 


			// And if we're above the minimum zoom amount, we clamp it
			if (linkedCamera.ZoomFactor >= minimumZoomAmount)
			{
				linkedCamera.ZoomFactor = minimumZoomAmount; 
			}
		}
	}


	/// <summary>
	/// Viewport coordinates run 0 to 1 across the view. This returns the largest overshoot past any
	/// edge, negative when inside: x 1.1, y 0.5 gives max(-1.1, 0.1, -0.5, -0.5) = 0.1.
	/// </summary>
	public float GetObjectMostOutsideBound(GameObject objectToCheck)
	{
		// We want to get the top, bottom, left, and right edge of the output image by intersecting the relevant planes with the world object, and finding the biggest value of those.
		Vector3 wordObjectInCameraSpace = linkedCamera.camera.WorldToViewportPoint(objectToCheck.transform.position); 

		float left = -wordObjectInCameraSpace.x; // if the object is inside the left bound, this is negative, otherwise it is positive
		float right = wordObjectInCameraSpace.x - 1f; // if the object is inside the right bound, this is negative, otherwise it is positive
		float top = -wordObjectInCameraSpace.y; // if the object is inside the lower bound, this is negative, otherwise it is positive
		float bottom = wordObjectInCameraSpace.y - 1f; // if the object is inside the upper bound, this is negative, otherwise it is positive
		
		// This tells how far outside the image we are
		return Mathf.Max(Mathf.Max(left,right), Mathf.Max(top,bottom)); 
	}

	public float GetObjectMostInsideBound(GameObject objectToCheck)
	{
		// We want to get the top, bottom, left, and right edge of the output image by intersecting the relevant planes with the world object, and finding the smallest value of those.
		Vector3 wordObjectInCameraSpace = linkedCamera.camera.WorldToViewportPoint(objectToCheck.transform.position); 
		
		float left = wordObjectInCameraSpace.x; // if the object is inside the left bound, this is positive, otherwise it is negative
		float right = 1f - wordObjectInCameraSpace.x; // if the object is inside the right bound, this is positive, otherwise it is negative
		float top = wordObjectInCameraSpace.y; // if the object is inside the lower bound, this is positive, otherwise it is negative
		float bottom = 1f - wordObjectInCameraSpace.y; // if the object is inside the upper bound, this is positive, otherwise it is negative
		
		// Smallest margin to any edge, always the negation of GetObjectMostOutsideBound for the
		// same point: x 0.2, y 0.7 gives min(0.2, 0.8, 0.7, 0.3) = 0.2.
		float mostInside = Mathf.Min(Mathf.Min(left,right), Mathf.Min(top,bottom)); 
			
		// This tells how far inside the image we are
		return mostInside; 
	}
}

/*
 * Measures, in viewport fractions, how far a word's four padding objects lie outside or inside a
 * camera's view. The paddingObjects array holds left, right, top and bottom at indices 0 to 3, so
 * it needs at least four entries. GetAmountOutsideBounds returns the largest overshoot of any
 * side, and GetAmountInsideBounds returns the smallest inward margin.
 */
using UnityEngine;

public class WordCameraPaddingColliderContainerComponent : MonoBehaviour
{
	// PROPERTIES
	public GameObject LeftPaddingObject
	{
		get{ return paddingObjects[0];}
		private set{ paddingObjects[0] = value; }
	}
	public GameObject RightPaddingObject
	{
		get{ return paddingObjects[1];}
		private set{ paddingObjects[1] = value; }
	}
	public GameObject TopPaddingObject
	{
		get{ return paddingObjects[2];}
		private set{ paddingObjects[2] = value; }
	}
	public GameObject BottomPaddingObject
	{
		get{ return paddingObjects[3];}
		private set{ paddingObjects[3] = value; }
	}
	
	// MEMBER VARIABLES
	public GameObject[] paddingObjects;
	public float paddingAmount = 1.0f;
	
	// MEMBER METHODS
	public float GetAmountOutsideBounds(Camera camera)
	{
		float maxHorizontal = Mathf.Max(GetAmountOutsideBoundsPerSide(camera, LeftPaddingObject), GetAmountOutsideBoundsPerSide(camera, RightPaddingObject));
		float maxVertical = Mathf.Max(GetAmountOutsideBoundsPerSide(camera, TopPaddingObject), GetAmountOutsideBoundsPerSide(camera, BottomPaddingObject));
		
		return Mathf.Max( maxHorizontal, maxVertical );
	}
	
	protected float GetAmountOutsideBoundsPerSide(Camera camera, GameObject paddingObject)
	{
		Vector3 viewportPosition = camera.WorldToViewportPoint(paddingObject.transform.position);
		
		// Example: a viewport point of (1.2, 0.5) gives values -1.2, 0.2, -0.5 and -0.5, so the
		// result is 0.2. A point inside the view yields a negative value.
		float percentOutsideLeft = -viewportPosition.x;
		float percentOutsideRight = viewportPosition.x - 1.0f;
		float percentOutsideDown = -viewportPosition.y;
		float percentOutsideUp = viewportPosition.y - 1.0f;
		
		return Mathf.Max(Mathf.Max(percentOutsideLeft, percentOutsideRight), Mathf.Max(percentOutsideDown, percentOutsideUp));
	}
	
	public float GetAmountInsideBounds(Camera camera)
	{
		float minHorizontal = Mathf.Min(GetAmountInsideBoundsPerSide(camera, LeftPaddingObject), GetAmountInsideBoundsPerSide(camera, RightPaddingObject));
		float minVertical = Mathf.Min(GetAmountInsideBoundsPerSide(camera, TopPaddingObject), GetAmountInsideBoundsPerSide(camera, BottomPaddingObject));
		
		return Mathf.Min( minHorizontal, minVertical );
	}
	
	protected float GetAmountInsideBoundsPerSide(Camera camera, GameObject paddingObject)
	{
		Vector3 viewportPosition = camera.WorldToViewportPoint(paddingObject.transform.position);
		
		// Example: a viewport point of (0.1, 0.5) gives a margin of 0.1. A point past any edge
		// makes the result negative.
		float percentInsideLeft = viewportPosition.x;
		float percentInsideRight = 1.0f - viewportPosition.x;
		float percentInsideDown = viewportPosition.y;
		float percentInsideUp = 1.0f - viewportPosition.y;
		
		float percentInside = Mathf.Min(Mathf.Min(percentInsideLeft, percentInsideRight), Mathf.Min(percentInsideDown, percentInsideUp));
		
		return percentInside;
	}
	
	/// <summary>
	/// Returns whichever argument has the larger magnitude, keeping its sign; on a tie it returns
	/// num2.
	/// </summary>
	protected float GetLargestValueBetweenTwoNumbers(float num1, float num2)
	{
		if ( Mathf.Abs(num1) > Mathf.Abs(num2) )
		{
			return num1;
		}
		
		return num2;
	}
}

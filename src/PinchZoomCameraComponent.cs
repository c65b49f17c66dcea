/*
 * Zooms a tk2dCamera each frame, by two-finger pinch or by the mouse scroll wheel. The pinch
 * compares the finger spread with the previous frame's, and updatedTouchLastFrame records whether
 * that previous spread is usable.
 */
using UnityEngine;

public class PinchZoomCameraComponent : MonoBehaviour 
{
	public float zoomSpeed = 0.00075f;
	public float panSpeed = 0.075f;
	
	public float minimumTouchSensitivity = 0.0f;
	
	
	private Vector2 lastTouch1Pos = new Vector2(0f, 0f);
	private Vector2 lastTouch2Pos = new Vector2(0f, 0f);
	private Vector2 lastTouchDifference = new Vector2(0f, 0f);
	
	public tk2dCamera selectedCamera;
	
	private Vector3 lastDragPosition = new Vector3(0f, 0f, 0f);
	
	void Update ()
	{
		// Manages zooming via pinch
		if( Input.touchCount == 2 )
		{
			if(Input.GetTouch(0).phase == TouchPhase.Moved)
			{
				if(Input.GetTouch(1).phase == TouchPhase.Moved)
				{
					Vector2 currTouch1Pos = Input.GetTouch(0).position;
					Vector2 currTouch2Pos = Input.GetTouch(1).position;
					Vector2 currTouchDifference = currTouch1Pos - currTouch2Pos;
	
					// The first frame of a pinch only records a baseline; zooming starts once a
					// spread from the previous frame exists.
					if(updatedTouchLastFrame == true)
					{
						float differenceOfDifferences = currTouchDifference.magnitude - lastTouchDifference.magnitude;
						if(differenceOfDifferences > minimumTouchSensitivity)
						{
							// The factor scales with the change in spread: with zoomSpeed 0.00075,
							// spreading 100 pixels multiplies ZoomFactor by 1.075 and pinching 100
							// pixels multiplies it by 0.925. Changes within
							// minimumTouchSensitivity leave it unchanged.
							selectedCamera.ZoomFactor = selectedCamera.ZoomFactor * (1.0f + (zoomSpeed * Mathf.Abs(differenceOfDifferences)) );  
						}
						else if(differenceOfDifferences < -minimumTouchSensitivity)
						{
							selectedCamera.ZoomFactor = selectedCamera.ZoomFactor * (1.0f - (zoomSpeed * Mathf.Abs(differenceOfDifferences)));
						}
					}

					
					lastTouch1Pos = Input.GetTouch(0).position;
					lastTouch2Pos = Input.GetTouch(1).position;
					lastTouchDifference = lastTouch1Pos - lastTouch2Pos;
					updatedTouchLastFrame = true;
				}
				else 
				{
					updatedTouchLastFrame = false;
				}
			}
			else 
			{
				updatedTouchLastFrame = false;//so we don't get false positives
			}
		}
		else 
		{
			updatedTouchLastFrame = false;
		}
		
		
		if (Input.GetAxis("Mouse ScrollWheel") != 0)
		{
			// Scroll adds to ZoomFactor rather than multiplying it, 0.1 per unit of axis.
			selectedCamera.ZoomFactor +=  (Input.GetAxis("Mouse ScrollWheel") * 0.1f);
		}
	}
	
	private bool updatedTouchLastFrame = false;
	private bool bIsMouseDown = false;
	public void OnMouseDown()
	{
		this.bIsMouseDown = true;
	}	
	
	public void OnMouseUp()
	{
		bIsMouseDown = false;
	}
	
	/// <summary>
	/// Returns the mouse position only on the frame the left button goes down, and the zero vector
	/// otherwise.
	/// </summary>
	protected Vector3 GetCurrentInputPosition()
	{
		//if using the mouse, make sure the mouse is down first. if it is then return the position.
		if(Input.GetMouseButtonDown(0) == true)
		{
			return Input.mousePosition;
		}
		return new Vector3(0.0f, 0.0f, 0.0f);
	}
}

/*
 * Keeps an object fixed on screen under a tk2dCamera. Awake records its viewport position and
 * scale, and every frame it is put back at that viewport point, its scale is divided by the zoom
 * factor, and it takes the camera's rotation.
 */
using UnityEngine;

public class UneffectedByCameraPosition : MonoBehaviour
{
	//
	// Member Variables
	//
	public tk2dCamera linkedCameraToTrack;
	
	protected Vector3 startingPositionInCameraSpace;
	protected Vector3 startingScale;
	
	//
	// Member Methods
	//
	
	// Unity Methods
	void Awake()
	{
		if (linkedCameraToTrack == null)
		{
			// Falls back to the first tk2dCamera found in the scene when none is assigned.
			linkedCameraToTrack = (tk2dCamera)GameObject.FindObjectOfType(typeof(tk2dCamera));
		}
		startingPositionInCameraSpace = linkedCameraToTrack.camera.WorldToViewportPoint(transform.position);
		startingScale = transform.localScale;
	}
	
	void Update()
	{
		Vector3 newPosition = linkedCameraToTrack.camera.ViewportToWorldPoint(startingPositionInCameraSpace);
		newPosition.z = transform.position.z;
		transform.position = newPosition;
		
		// Example: at zoom 2 a starting scale of 1 becomes 0.5, offsetting the zoom; z keeps its
		// current value.
		Vector3 newScale = startingScale / linkedCameraToTrack.ZoomFactor;
		newScale.z = transform.localScale.z;
		transform.localScale = newScale;
		
		transform.rotation = linkedCameraToTrack.transform.rotation;
	}
}

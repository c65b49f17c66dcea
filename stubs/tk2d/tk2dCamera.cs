// Stand-in for the 2D toolkit's camera (tk2dCamera), not the toolkit: it drives the Camera on its
// own object (the `camera` shortcut); ZoomFactor divides that camera's orthographic size, which it
// reads as the unzoomed size the first time the zoom changes.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	public float zoomFactor = 1;
	private float unzoomedSize;

	public float ZoomFactor
	{
		get { return zoomFactor; }
		set
		{
			if (unzoomedSize <= 0)
			{
				unzoomedSize = camera.orthographicSize * zoomFactor;
			}
			zoomFactor = value;
			camera.orthographicSize = unzoomedSize / zoomFactor;
		}
	}
}

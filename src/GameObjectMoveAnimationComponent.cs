using UnityEngine;
using System.Collections;

/// <summary>
/// Moves its object to a destination along a curve, optionally after a delay, then calls back once.
/// </summary>
public class GameObjectMoveAnimationComponent : MonoBehaviour
{
	public delegate void OnObjectReachedDestination(GameObject movingObject);

	public AnimationCurve curve;

	/// <summary>
	/// Static counter shared by all instances; each move takes the next id.
	/// </summary>
	private static long s_nextAnimationId = 0;

	private float moveAnimationDuration = .8f;
	private bool colliderInitialState;
	private long animationId;
	private Vector3 destination;
	private Quaternion destinationRotation;
	private float delay;
	private OnObjectReachedDestination onMoveDoneCallback;
	private bool isLocalPosition;
    private bool animationCancelled;

    // this version uses an animation curve
	public void MoveAtLocation(Vector3 dest, OnObjectReachedDestination OnDoneCallback = null, float delay = 0.0f, bool isLocalPositionAnimation = false, float animationDuration = 0.3f, AnimationCurve animationCurve = null)
	{
		// A missing curve becomes a straight 0 to 1 line, giving constant speed.
		if (animationCurve == null) {
			curve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
		} else {
			curve = animationCurve;
		}
		// The rotation passed here is not applied by the animation below.
		MoveAtLocation(dest, Quaternion.identity, OnDoneCallback, delay, isLocalPositionAnimation, animationDuration);
	}

	public void MoveAtLocation(Vector3 dest, Quaternion rotation, OnObjectReachedDestination OnDoneCallback = null, float delay = 0.0f, bool isLocalPositionAnimation = false, float animationDuration = 0.3f)
	{
		animationId = s_nextAnimationId++;
		isLocalPosition = isLocalPositionAnimation;
		destination = dest;
		destinationRotation = rotation;
		onMoveDoneCallback = OnDoneCallback;
		moveAnimationDuration = animationDuration;
		// The collider's enabled state is saved so it can be restored when the move ends.
		colliderInitialState = collider != null && collider.enabled;

        Invoke("Animate", delay);
    }

    private void Animate()
    {
        // A new Animate cancels the running move, so the latest request wins; the flag is then
        // cleared so the new coroutine runs.
        CancelAnimation();  // cancel any existing animation, including delayed ones
        animationCancelled = false;
        StartCoroutine("AnimateCoroutine");
    }

    private IEnumerator AnimateCoroutine()
    {
        float t = 0.0f;
        Vector3 initialPosition = isLocalPosition ? transform.localPosition : transform.position;
        Quaternion initialRotation = transform.localRotation;

		//Custom animation curve calls and the appropriate Lerp.
		//This animation's Evaluate() doesn't have to be in this function, it just needs to be one variable that continuously 
		//lerps to its new value, because that value is being lerped over and over too.

        while (t < moveAnimationDuration)
        {
            if (animationCancelled)
            {
                yield break; // this means the animation was stopped
            }

            if (isLocalPosition)
            {
                transform.localPosition = Vector3.Lerp(initialPosition, destination, curve.Evaluate(t / moveAnimationDuration));
            }
            else
            {
                transform.position = Vector3.Lerp(initialPosition, destination, curve.Evaluate(t / moveAnimationDuration));
            }

            t += Time.deltaTime;
            yield return null;
        }

        // The loop stops before t reaches the duration, so the exact destination is set at the
        // end.
        if (isLocalPosition)
        {
			transform.localPosition = destination;
		} else {
            transform.position = destination;
		}
		if (collider != null)
		{
			collider.enabled = colliderInitialState;
		}
		if (onMoveDoneCallback != null)
		{
			onMoveDoneCallback(gameObject);
		}
    }

	// this cancels a delayed animation as well
    public void CancelAnimation()
    {
        // The move runs as a coroutine started by name, so the by-name stop ends it; the flag also
        // ends a running move at its next frame.
        StopCoroutine("AnimateCoroutine"); // stop the previous animation ASAP
        CancelInvoke("Animate");
        animationCancelled = true;
    }

}

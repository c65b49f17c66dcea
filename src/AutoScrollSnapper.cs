/*
 * Extends the snapper so that, after each finished snap, it waits autoScrollTime seconds and then
 * scrolls the linked list to a neighbouring item, going back and forth between the two ends. When
 * the list reports SNAPPING, the pending wait is cancelled. When it reports SCROLLING, the wait is
 * cancelled and auto-scrolling is switched off. The list subscription is made in InitSnapper,
 * which the base Start calls.
 */
using UnityEngine;
using System.Collections;

public class AutoScrollSnapper : ListSnapper 
{
	public ScrollableList 	listToAutoScroll 	=	null;
	public float 			autoScrollTime 		= 	1.0f;
	
	private GameObject 		currentFocus 		= 	null;
	/// <summary>
	/// Nothing in this class sets this back to true once a SCROLLING state clears it, so one user
	/// scroll stops auto-scrolling for the life of the component.
	/// </summary>
	private bool 			isAutoScrolling 	=   true;
	private bool 			isMovingForward 	=   true;

	protected override void InitSnapper()
	{
		base.InitSnapper();
		listToAutoScroll.OnStateChange +=  HandleListToAutoScrollOnStateChange;
	}
	protected override void FireFinishedSnapping(GameObject initiator)
	{
		base.FireFinishedSnapping(initiator);
		
		if(isAutoScrolling) {
			if(autoScrollTime != 0) {
				// Each finished snap schedules exactly one delayed step, so the scroll chain
				// continues only as long as each step ends in another snap.
				StartCoroutine(ScrollAfterDelay(autoScrollTime));
			}else {
				Debug.LogError("FireFinishedSnapping : can not determine scroll time for : " + gameObject.name);
			}
		}
	}
	
	
	private void HandleListToAutoScrollOnStateChange (ScrollState newState)
	{
		if((newState == ScrollState.SCROLLING || newState == ScrollState.SNAPPING))
		{
				// StopAllCoroutines stops every coroutine on this component, including any pending
				// ScrollAfterDelay.
				StopAllCoroutines();
				
			if(newState == ScrollState.SCROLLING) {
				isAutoScrolling = false;
			}
		}
	}
	
	private IEnumerator ScrollAfterDelay(float delay ) {
		
		yield return new WaitForSeconds(delay);
		int nextIndex = GetNextIndex();
		listToAutoScroll.ScrollToItemAtIndex(nextIndex);
	}
	
	private int GetNextIndex () {
		int nextIndex = 0;
		int oldIndex = listToAutoScroll.CurrentIndex;
		if(isMovingForward) {
			// Example with Length 4: forward from index 2 gives 3, which is Length-1, so the
			// direction flips and the next call steps back to 2. Stepping back from 1 gives 0,
			// which flips it forward again.
			nextIndex = (oldIndex+1)%listToAutoScroll.Length; 
			if(nextIndex == listToAutoScroll.Length-1) {
				isMovingForward = false;
			}
		}else {
			nextIndex = (oldIndex-1)%listToAutoScroll.Length;
			if(nextIndex == 0) {
				isMovingForward = true;
			}
		}
		return nextIndex;
	}
}

/*
 * A fixed trigger volume that centres a list on itself. Its collider reports items entering and
 * leaving through OnItemEntered and OnItemExited. A caller then passes an item and its parent to
 * SnapListItems, which slides the parent along one axis over timeToSnap seconds until the item
 * sits at the snapper's x or y, and then raises OnFinishedSnapping. While a slide runs, isSnapping
 * blocks both new snaps and item-entered events. Subclasses hook in through the protected virtual
 * methods.
 */
using System;
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(BoxCollider))]
[ExecuteInEditMode()]
public class ListSnapper : MonoBehaviour 
{
	public 	float 			timeToSnap 			= 	1;//time it takes the list to snap to a new focus
	/// <summary>
	/// Set when a slide starts and cleared only when SnapToCenter reaches its end.
	/// </summary>
	private bool 			isSnapping 			= 	false;
	
	/// <summary>
	/// The sender argument carries the entering object or the snap initiator, except OnItemExited,
	/// which passes the snapper itself. The EventArgs are always null.
	/// </summary>
	public event EventHandler<System.EventArgs> OnItemEntered;	
	public event EventHandler<System.EventArgs> OnFinishedSnapping;
	public event EventHandler<System.EventArgs> OnItemExited;
	
	private void Start () 
	{
		InitSnapper();
	}
	private void Update () 
	{
		UpdateSnapper();
	}
	
	private void OnTriggerEnter (Collider other) 
	{
		ItemEntered(other);	
	}
	
	private void OnTriggerExit (Collider other)
	{
		ItemExited(other);	
	}
	

	
	
	public void SnapListItems(GameObject initiator , Transform chunkParent , ListDirection direction)
	{
		// A call made during a running slide is dropped, not queued.
		if(!isSnapping)
		{
			if(!isAlreadySnapped(initiator.transform,direction))
			{
				isSnapping = true;
				StartCoroutine(SnapToCenter(initiator , chunkParent , direction));
			}
			else 
			{
				// An item already exactly on the axis still raises OnFinishedSnapping, at once and
				// without moving anything.
				FireFinishedSnapping(initiator);
			}
		}
	}
	
	
	
	protected virtual void InitSnapper()
	{
		rigidbody.isKinematic = true;
		rigidbody.useGravity = false;
		rigidbody.constraints = 	RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | 
									RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | 
									RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
	}
	protected virtual void UpdateSnapper()
	{
	}
	
	protected virtual
	void ItemEntered(Collider other)
	{
		bool itemCanBeFocused = false;
		if(!isSnapping) 
		{
			ScrollableList otherScrollList = other.gameObject.GetComponent<ScrollableList>();
			if(otherScrollList == null) 
			{
				itemCanBeFocused = true;
			}
			else 
			{
				// Another list entering counts only if it is not the list this snapper is parented
				// to. Reaching this branch requires the snapper's parent to have a ScrollableList.
				ScrollableList parentScrollList = transform.parent.GetComponent<ScrollableList>();
				if(parentScrollList.GetInstanceID() !=  otherScrollList.GetInstanceID()) 
				{
					itemCanBeFocused = true;
				}
			}
		}
		
		if(itemCanBeFocused) 
		{
			if(OnItemEntered != null)
			{
				OnItemEntered(other.gameObject, null);
			}
		}
	}
	protected virtual void ItemExited(Collider other)
	{
		if(OnItemExited != null)
		{
			OnItemExited(this, null);
		}
	}	
	
	protected virtual void FireFinishedSnapping(GameObject initiator)
	{
		if(OnFinishedSnapping != null)
		{
			OnFinishedSnapping(initiator, null);
		}
	}

	
	private bool isAlreadySnapped(Transform toCheck, ListDirection dir)
	{
		bool answer= false;
		if(dir == ListDirection.HORIZONTAL)
		{
			// Exact float equality, so an item a tiny fraction off-centre is still snapped.
			answer = (toCheck.position.x == transform.position.x);
		}else {
			answer = (toCheck.position.y == transform.position.y);
		}
		return answer;
	} 
	
	private IEnumerator SnapToCenter(GameObject initiator , Transform chunkParent, ListDirection direction)
	{
		float currentTime = 0;
		Vector3 startPos;
		Vector3 endPos;
		
		if(direction == ListDirection.HORIZONTAL)
		{
			startPos = chunkParent.transform.position;
			endPos   = startPos;
			// Moves the parent by the world distance from the initiator to the snapper.
			endPos.x = startPos.x + transform.position.x  - initiator.transform.position.x; 
		} 
		else 
		{
			startPos = chunkParent.transform.position;
			endPos   = startPos;
			// Example: snapper y 0, initiator y 3, parent y 10 gives end y 7, which brings the
			// initiator to 0.
			endPos.y = startPos.y + transform.position.y  - initiator.transform.position.y; 
		}
		
		var yielder = new WaitForEndOfFrame();
		while(currentTime < timeToSnap)
		{
			// The fraction runs from 0 toward 1. If timeToSnap is 0 or less, the loop is skipped
			// and the parent jumps straight to endPos.
			chunkParent.position = Vector3.Lerp(startPos , endPos , currentTime / timeToSnap);
			currentTime += Time.deltaTime;
			yield return yielder;
		}
		
		// This final assignment lands exactly on endPos, since frame steps rarely hit a fraction
		// of 1.
		chunkParent.position = endPos;
		isSnapping = false;
		FireFinishedSnapping(initiator);
	}
}

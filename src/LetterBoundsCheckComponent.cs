/*
 * Tracks which trigger volumes tagged WinningsBounds a letter currently overlaps, adding each one
 * on enter and removing it on exit. IsTileInBounds reports true only while no such volume is
 * overlapped.
 */
using UnityEngine;
using System.Collections.Generic;

public class LetterBoundsCheckComponent : MonoBehaviour 
{
	protected List<GameObject> currentlyCollidingWinnigsBounds = new List<GameObject>();


	private void OnTriggerEnter(Collider otherTrigger)
	{
		bool otherColliderWasWinningsBounds = otherTrigger.gameObject.CompareTag("WinningsBounds");
		if (otherColliderWasWinningsBounds)
		{
			currentlyCollidingWinnigsBounds.Add(otherTrigger.gameObject);
		}
	}

	private void OnTriggerExit(Collider otherTrigger)
	{
		bool otherColliderWasWinningsBounds = otherTrigger.gameObject.CompareTag("WinningsBounds");
		if (otherColliderWasWinningsBounds)
		{
			// Remove drops a single entry, so an object entered twice needs two exits before it is
			// cleared.
			currentlyCollidingWinnigsBounds.Remove(otherTrigger.gameObject);
		}
	}
	
	public bool IsTileInBounds()
	{
		return currentlyCollidingWinnigsBounds.Count == 0;
	}

	public void DEV_ManuallyCleanCollisions()
	{
		// After clearing, IsTileInBounds returns true until a new enter arrives.
		currentlyCollidingWinnigsBounds.Clear();
	}
}

using UnityEngine;

/// <summary>
/// Scroll state.
/// </summary>
public enum ScrollState
{
	/// <summary>
	/// IDLE is zero, so an unset ScrollState field starts idle.
	/// </summary>
	IDLE, // Stopped in the middle of a safe delta to change shown item
	SCROLLING, // Generally scrolling
	SNAPPING // Animating from mid-delta to a new item
}

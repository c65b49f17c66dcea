using UnityEngine;

/// <summary>
/// List direction.
/// </summary>
public enum ListDirection
{
	/// <summary>
	/// Fixed values keep stored numbers meaning the same if members are reordered.
	/// </summary>
	HORIZONTAL = 0,
	VERTICAL = 1
}

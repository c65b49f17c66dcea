using UnityEngine;

/// <summary>
/// Values sit in bits 24 to 26, so they combine freely without overlapping lower bits.
/// </summary>
[System.Flags]
public enum tk2dTileFlags
{
	None = 0, // no flip

	// all non-uniform transforms
	FlipX = 1 << 24,
	FlipY = 1 << 25,
	Rot90 = 1 << 26, // CLOCKWISE
}

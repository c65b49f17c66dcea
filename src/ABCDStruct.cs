/*
 * Four unsigned 32-bit values, A to D, held together as one struct.
 */
using UnityEngine;

struct ABCDStruct
{
	public uint A;
	public uint B;
	public uint C;
	public uint D;
}

/*
 * Outcome of a network request: succeeded, failed or cancelled.
 */
using UnityEngine;

namespace Network
{
	public enum RequestState
	{
		Success,
		Fail,
		Cancelled
	}
}

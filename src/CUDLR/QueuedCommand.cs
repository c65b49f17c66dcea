/*
 * Holds one command attribute together with the string arguments given to it.
 */
using UnityEngine;

namespace CUDLR
{
	struct QueuedCommand
	{
		public CommandAttribute command;
		public string[] args;
	};
}

using System;

namespace LevelGeneration
{
	/// <summary>
	/// Thrown when a layout or word set breaks one of the generator's own assumptions.
	/// </summary>
	public class LevelGenerationException : Exception
	{
		public LevelGenerationException(string message) : base(message)
		{
		}
	}
}

using UnityEngine;

namespace PF
{
	/// <summary>
	/// Stop is 0, so a default MovingState reads as stopped.
	/// </summary>
	public enum MovingState
	{
		Stop,
		Move,
		DetourCW,
		DetourCCW,
		HemInWait,
		Null = -1, // a disabled moving object
	}
}

/*
 * Enumerates three detour constraint values: None, ForceCW and ForceCCW.
 */
using UnityEngine;

namespace PF
{
	public enum DetourConstraint
	{
		None,
		ForceCW,
		ForceCCW,
	}
}

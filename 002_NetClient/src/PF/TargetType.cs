/*
 * Assembly-internal target kind (object or position), with None as the zero default.
 */
using UnityEngine;

namespace PF
{
	enum TargetType
	{
		None = 0,
		Object = 1,
		Position = 2,
	}
}

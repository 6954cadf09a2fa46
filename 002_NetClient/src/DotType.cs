/// <summary>
/// Kind of damage over time. Values start at 1 and run on without gaps: ActorDotManager keeps type N
/// in slot N - 1, and RefDotType is keyed by the value. Heal (5) is kept by a cleanse.
/// </summary>
public enum DotType
{
	Poison = 1,
	Burn = 2,
	Bleed = 3,
	Plague = 4,
	Heal = 5,
	Slow = 6,
}

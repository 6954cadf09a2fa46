/// <summary>
/// Kind of damage over time. Values start at 1 and run on without gaps: ActorDotManager keeps type N
/// in slot N - 1, and RefDotType is keyed by the value. Slow (5) is no debuff: a cleanse keeps it and
/// it does not count for crit-to-debuff.
/// </summary>
public enum DotType
{
	Poison = 1,
	Burn = 2,
	Bleed = 3,
	Plague = 4,
	Slow = 5,
	Heal = 6,
}

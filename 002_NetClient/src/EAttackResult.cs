/// <summary>
/// Outcome of an attack as shown on the damage numbers.
/// </summary>
public enum EAttackResult
{
	Normal = 0,
	Critical = 1,
	Resist = 2,
	Buff = 3,
	Failed = 4,
}

/// <summary>
/// What an actor is doing, as AI conditions see it.
/// </summary>
public enum EAIActionState
{
	None = 0,
	Idle = 1,
	Move = 2,
	CastSkill = 3,
	AttackCombo = 4,
}

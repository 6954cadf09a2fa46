/// <summary>
/// Body state of an actor, a priority ladder: a state is taken only over a lower one. 0 to 9 are
/// states in which the actor acts on its own (AI on; AI actions run only in None/Normal and
/// Combined); from 10 up the actor is hit, held or dead and the AI is off. Normal is None.
/// </summary>
public enum EActorBodyState
{
	None = 0,
	Normal = 0,
	Move = 1,
	Movement = 2,
	Turret = 3,
	Unreal = 4,
	Combined = 5,
	TeamSkill = 6,
	Tornado = 7,
	SpecailSkill = 8,
	Show = 9,
	Vertigo = 10,
	Staggered = 11,
	KnockBack = 12,
	BlackHole = 13,
	Juggled = 14,
	KnockDown = 15,
	KnockFly = 16,
	Lie = 17,
	Lie2Stand = 18,
	Dead = 19,
}

/// <summary>
/// Material set an actor is drawn with.
/// </summary>
public enum ActorMatType
{
	InGame = 0,
	GUI = 1,
	Ice = 2,
	UGCAttack = 3,
	UGCDefend = 4,
	Map = 5,
	UGCAttackDead = 6,
	UGCDefendDead = 7,
	Dead = 8,
	Npc = 9,
	Stone = 10,
	Red = 11,
	Green = 12,
}

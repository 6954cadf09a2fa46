/// <summary>
/// Bubble triggers numbered explicitly 0 to 3; None is the default.
/// </summary>
public enum PlayBubbleType
{
	None = 0,
	BattleStart = 1,
	ActorDead = 2,
	EnemyCome = 3,
}

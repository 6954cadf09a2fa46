/// <summary>
/// Footstep effect of an actor.
/// </summary>
public enum ActorFootEffectType
{
	None = 0,
	Crab = 1,
	Robot = 2,
}

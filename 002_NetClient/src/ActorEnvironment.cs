/// <summary>
/// Where actors are shown: in battle, or presented (no root-motion moves).
/// </summary>
public enum ActorEnvironment
{
	BATTLE = 0,
	Present = 1,
}

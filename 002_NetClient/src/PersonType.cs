/// <summary>
/// Person kinds 0 to 3 in declaration order; None is zero.
/// </summary>
public enum PersonType
{
	None,
	Mob,
	Boss,
	Player
}

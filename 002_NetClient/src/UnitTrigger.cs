/// <summary>
/// Trigger of a placed unit, read by name from the unit table; None is no trigger.
/// </summary>
public enum UnitTrigger
{
	None = 0,
}

/// <summary>
/// Kind of world-time entry; None is a blank row.
/// </summary>
public enum WorldTimeType
{
	None = 0,
}

/// <summary>
/// How an AI mount-hp check compares.
/// </summary>
public enum AIMountHp
{
	lessThan = 0,
}

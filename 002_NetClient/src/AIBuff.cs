/// <summary>
/// What an AI buff check looks for.
/// </summary>
public enum AIBuff
{
	None = 0,
	Shield = 1,
	Buff = 2,
}

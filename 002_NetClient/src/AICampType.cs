/// <summary>
/// Camp an AI condition looks at.
/// </summary>
public enum AICampType
{
	Enemy = 0,
}

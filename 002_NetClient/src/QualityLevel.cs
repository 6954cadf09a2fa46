/// <summary>
/// Quality tiers 0 to 2; Low, being zero, is the default.
/// </summary>
public enum QualityLevel
{
	Low = 0,
	Med = 1,
	High = 2,
}

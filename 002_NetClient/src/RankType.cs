/// <summary>
/// Single-member enum; duelist is 0 and therefore also the default.
/// </summary>
public enum RankType
{
    duelist = 0,
}

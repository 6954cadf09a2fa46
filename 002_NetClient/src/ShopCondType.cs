/// <summary>
/// Conditions start at 1 for None, so the value 0 names nothing.
/// </summary>
public enum ShopCondType
{
    None = 1,
    RankNeed = 2,
    VipLevel = 3,
}

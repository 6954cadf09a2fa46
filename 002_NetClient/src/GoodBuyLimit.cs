/// <summary>
/// How often a shop good may be bought; the byte _limit of a Goods message.
/// </summary>
public enum GoodBuyLimit
{
    /// <summary>
    /// No limit.
    /// </summary>
    None = 0,
    /// <summary>
    /// Once ever.
    /// </summary>
    OnlyOnce = 1,
    /// <summary>
    /// Up to the total times each day.
    /// </summary>
    DailyCountLimit = 2,
    /// <summary>
    /// Up to the total times until the arena resets.
    /// </summary>
    ArenaResetable = 3,
}

/// <summary>
/// How a boss-show unit event plays, named by text in the unit event table (column 6). The stage
/// designer rewrites the event content of Original (eight fields) and Simple (six fields) events.
/// </summary>
public enum BossShowOptionType
{
    /// <summary> 移动出场(默认) </summary>
    OptionTypeMove,

    /// <summary> 完整出场表演 </summary>
    Original,

    /// <summary> 简易出场表演 </summary>
    Simple
}

/// <summary>
/// The value 4 is not used, and soulstone is 5.
/// </summary>
public enum LuckDrawType
{
    /// <summary> 金币抽奖 </summary>
    gold = 1,

    /// <summary> 钻石抽奖 </summary>
    diamond = 2,

    /// <summary> 活动抽奖 </summary>
    Activity = 3,

    /// <summary> 英雄碎片抽奖 </summary>
    soulstone = 5
}

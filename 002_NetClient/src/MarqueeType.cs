/// <summary> 跑马灯类型 </summary>
public enum MarqueeType
{
    /// <summary> 滚动弹窗 </summary>
    ChatWinMarquee = 1,

    /// <summary> 全服广播,可用于游戏战斗中 </summary>
    GlobalMarquee = 2,

    /// <summary> 特殊滚动 </summary>
    SpecialMarquee = 65535,
}

/// <summary>
/// The boards of the leaderboard window, in the order of its toggles; the last one is the
/// cross-server board.
/// </summary>
public enum GeneralRankType
{
    /// <summary> 实力排行 </summary>
    PowerRank,

    /// <summary> 通关排行 </summary>
    Customspass,

    /// <summary> 竞技排行 </summary>
    Asypvprank,

    /// <summary> 爬塔排行 </summary>
    Climbingtower,

    /// <summary> 巅峰排行 </summary>
    Peakednessrank,

    /// <summary> Boss排行 </summary>
    BossRank,

    /// <summary> UGC排行 </summary>
    UGCRank,

    /// <summary> 等级排行 </summary>
    LevelRank,

    /// <summary> 乱斗排行 </summary>
    meleeRank,

    /// <summary> 跨服乱斗排行 </summary>
    CrossMeleeRank
}

/// <summary>
/// The stage of the guild war, as the "type" field of the stage info the server sends in
/// GuildFightInfoQueryOk (a number in the JSON). The stages follow one another in this order:
/// sign-up, rank list, preparation and fight, result, then the cross-server bracket.
/// </summary>
public enum GuildStageType
{
    /// <summary> 无(尚未查询) </summary>
    Null = 0,

    /// <summary> 报名阶段 </summary>
    ApplyInfo = 1,

    /// <summary> 排名阶段 </summary>
    RankList = 2,

    /// <summary> 战前准备阶段 </summary>
    FightInfo = 3,

    /// <summary> 战斗结果阶段 </summary>
    FightResult = 4,

    /// <summary> 跨服阶段 </summary>
    CrossServer = 5
}

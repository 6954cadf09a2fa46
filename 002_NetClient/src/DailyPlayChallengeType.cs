/// <summary>
/// The daily play modes whose counts or times the server reports in the shortcut window's
/// challenge info (_type_id).
/// </summary>
public enum DailyPlayChallengeType
{
    /// <summary> 竞技场 </summary>
    Arena = 1,

    /// <summary> Boss挑战 </summary>
    BossChallenge = 2,

    /// <summary> 爬塔 </summary>
    Tower = 3,

    /// <summary> 试炼 </summary>
    Trial = 4,

    /// <summary> 巅峰对决 </summary>
    Duelist = 5,

    /// <summary> 世界Boss </summary>
    WorldBoss = 6,

    /// <summary> 乱斗 </summary>
    FreePVP = 7
}

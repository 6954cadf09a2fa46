/// <summary>
/// The Google achievements, by the ids the server sends (GoogleQueryAchievementsOk._ids,
/// GoogleAchievementsNotify._ids, one byte each). They unlock in this order, each after the one
/// before it.
/// </summary>
public enum AchievementsType
{
    /// <summary> 英雄数量 </summary>
    GoogleAchievementsType_HeroNum = 1,

    /// <summary> 战斗次数 </summary>
    GoogleAchievementsType_BattleNum = 2,

    /// <summary> 主城等级 </summary>
    GoogleAchievementsType_HomeLevel = 3,

    /// <summary> 武器等级 </summary>
    GoogleAchievementsType_WeaponsLevel = 4,

    /// <summary> UGC数量 </summary>
    GoogleAchievementsType_UGCNum = 5
}

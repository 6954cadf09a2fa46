/// <summary>
/// 自建总积分升级类型
/// RefUGCRate keys its rows as type * 100 + level, so the values are fixed.
/// </summary>
public enum UGCTotalScoreType
{
    Card = 1,   //卡牌积分
    Trap = 2,   //机关积分
}

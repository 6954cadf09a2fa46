/// <summary>
/// Starts at 1, so 0 has no named member.
/// </summary>
public enum PlayerTimerType
{
    Upgrade = 1,    //升级计数
    Station = 2,    //站场领取
    Income = 3, //计算投入和产出数据
    Refresh = 4,  //每天4点刷新，竞技场换积极
    IcQuicken = 5,//集市加速计算
    GoldDrawFree = 6,//金币抽免费
    DiaDrawFree = 7,//钻石抽免费
    PvpcdTime = 8,  //请求排行榜计数
    FreeWarEnd = 9,     //金币战斗结束
}

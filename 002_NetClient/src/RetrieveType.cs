/// <summary>
/// Starts at 1, so 0 has no named member.
/// </summary>
public enum RetrieveType
{
    DailyTask = 1,  //每日任务
    Trail = 2,  //试练之地
    Tower = 3,  //勇者之塔
    BossInvasion = 4,   //魔物狩猎
    Arena = 5,  //竞技场
    GetEnergy = 6,  //领取体力
    BuyEnergy = 7,  //购买体力
    BuyVigour = 8,  //购买体力
    BuyPetroleum = 9, //购买石油
    BuyGold = 10,   //购买金币
}

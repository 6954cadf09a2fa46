/// <summary>
/// 主城建筑类型
/// Each value is the building id the server, MainCityModel and the RefBuildingInfo
/// table use (BuildingData.buildingId is cast straight to this type), so the numbers are fixed:
/// MainCityModel registers ids 1 to 10 and 12 to 16, and the ranking windows look up Rank as
/// RefBuildingInfo 15. None (0) is no building.
/// </summary>
public enum BuildingType
{
    None = 0,
    AdministrationHall = 1,     //行政大厅
    HeroHall = 2,               //英雄殿（抽卡）
    CrystalCollector = 3,       //水晶采集器
    LifeSpring = 4,             //生命之泉
    WarCollege = 5,             //战争学院
    BeastTraining = 6,          //驯兽所
    MysteryStore = 7,           //神秘商店
    EnergySpring = 8,           //能量之泉
    Tavern = 9,                 //酒馆
    Smelter = 10,               //锻造厂
    Union = 12,                 //公会
    FloatIsland = 13,           //浮岛码头（自建）
    ActivityHall = 14,          //活动大厅
    Rank = 15,                  //排行榜
    Mail = 16,                  //邮箱
}

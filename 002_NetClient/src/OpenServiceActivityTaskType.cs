/// <summary>
/// 开服时间活动的任务类型
/// 前面几种登录类型为 AccountCounter中的key，一定要保证一致
/// </summary>
public enum OpenServiceActivityTaskType{

    /// <summary>
    /// Values 0 to 6 are keys shared with other code, so renumbering any member breaks that match.
    /// </summary>
    Login01 = 0,// AccountCounter.LOGIN_01,
    Login02 = 1,// AccountCounter.LOGIN_02,
    Login03 = 2,// AccountCounter.LOGIN_03,
    Login04 = 3,// AccountCounter.LOGIN_04,
    Login05 = 4,// AccountCounter.LOGIN_05,
    Login06 = 5,// AccountCounter.LOGIN_06,
    Login07 = 6,// AccountCounter.LOGIN_07,

    /// <summary>
    /// Values from 7 on carry on in a continuous run up to 31; append new task types after the last
    /// one.
    /// </summary>
    EquipUp = 7,// 装备强化
    NormalLevelStar = 8,// 关卡评星

    ToughLevel = 9,// 通关精英副本

    Power = 10,// 全队战斗力

    ArenaGrade = 11,// 竞技场段位

    ArenaRank = 12,// 竞技场排名

    Trial = 13,// 试练之地层数

    Tower = 14,// 勇者之塔层数

    HeroBreak = 15,// 英雄进阶

    Boss = 16,// 魔物狩猎

    EquipRefine = 17,// 装备精炼

    HeroRuneLevel = 18,	//英雄符文升级

    BuildingLevel = 19,//	自定义建筑升级
    StationHeroNum = 20,//	站场英雄总数

    UgcPoint = 21,//UGC通关积分
    ObtainPyx = 22,//获得金色阵盘（橙色以上）
    UgcCard = 23,//UGC地图到达5级

    UgcTrap = 24,//每种机关达到3级
    DuelWin = 25,//斗剑胜场
    UniqueWeapon = 26,//获得神器
    EquipStarUp = 27,//装备升星
    HeroStar = 28,//英雄升星
    TeamLevel = 29,//阿尔德亚等级
    EquipCompound = 30,//装备合成

    UgcCastleUp = 31,   //自建攻防升级    
}

/// <summary>
/// 功能开启表的id
/// RefFunctionOpen ids, as the quick jumps check them. Values are table ids and are
/// shared with the other function id enums (FunctionOpenType, FucntionID, FuncId, FunctionType).
/// </summary>
public enum FunctionOpenDefineEnum
{
    Gem = 3,                //英雄符文
    LvLimitation = 4,       //英雄升级
    HeroStrengthen = 8,     //装备强化
    Duel = 13,              //竞技场 (声望商店同此)
    BreakLv = 19,           //英雄升阶
    RobPlaceID = 21,        //夺宝
    BossChallenge = 23,     //魔物挑战
    Refining = 25,          //装备精炼
    CultivationRoom = 33,   //英雄训练
    SkillTraining = 34,     //技能训练
    TowerPlaceID = 35,      //勇者之塔
    TrialPlaceID = 36,      //试炼之地
    UniqueWeapon = 37,      //专属武器
    DailyQuest = 40,        //日常任务
    Achievement = 42,       //成就
    DuelistPlaceID = 44,    //决斗
    Starup = 46,            //装备升星
    Pyx = 47,               //阵盘
    Activity = 49,          //公会
    Smelter = 54,           //熔炉
    StarSoul = 57,          //星魂
    WorldBoss = 73,         //世界Boss
    TangledWarfare = 75,    //乱斗
}

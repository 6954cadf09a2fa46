/// <summary>
/// 战力二级指引类型
/// One way to raise combat power, read by name from RefPowerSubDic.
/// </summary>
public enum CombatPowerSecondGuideType
{
    /// <summary>
    /// HeroLevel has value 0 and each following member adds one, up to GetRes at 20. Inserting a
    /// member shifts every later value.
    /// </summary>
    HeroLevel,          //英雄等级
    HeroStarLevel,      //英雄星级
    HeroRun,            //英雄符文
    HeroSkill,          //英雄技能
    HeroTrain,          //英雄培养
    /// <summary>
    /// Members keep their own capitalisation, as in heroStarSoul beside HeroStarLevel, and any
    /// lookup by name has to use them exactly as written.
    /// </summary>
    heroStarSoul,       //英雄星魂
    heroSummon,         //英雄召唤
    EquipStrengthening, //装备强化
    EquipStarUp,        //装备升星
    EquipRefine,        //装备精炼
    EquipGly,           //装备雕文
    PyxStrengthening,   //圣物强化
    UgcCard,            //UGC卡牌
    UgcTrap,            //UGC机关
    ugcBattle,          //UGC战斗
    Stage,              //关卡
    toughStage,         //精英关卡
    dailyTask,          //日常任务
    loot,               //掠夺
    Equip,              //获得装备
    GetRes,             //获得资源
}

/// <summary>
/// 战力一级指引类型
/// The tabs of PowerUpWin, read by name from RefPowerSub.
/// </summary>
public enum CombatPowerFristGuideType
{
    levelUp,    //提升等级
    getHero,    //获得英雄
    heroUp,     //英雄培养
    equipUp,    //装备培养
    ugcUp,      //UGC培养
    getEquip,   //获得装备
    getRes,     //获得资源
}

/// <summary>
/// 英雄红点类型
/// Which part of a hero HeroRedPointBiz.CheckRedPoint checks again.
/// </summary>
public enum HeroRedPointType
{
    HeroEquip,          //装备
    HeroRune,           //符文
    HeroUniqueWeapons,  //神器
    HeroSkill,          //技能
    HeroInfo,           //升级升星
    HeroTrain,          //培养
    HeroBreak,          //突破
    HeroStarSoul,       //星魂
}

/// <summary>
/// 技能描述参数类型
/// The codes of RefSkillDescription's showParam ("1:4" lists two of them), which
/// HeroSkillTrainBiz turns into numbers. The codes count from 1 in the order of its switch; 0 is
/// no parameter.
/// </summary>
public enum AttributeType
{
    PhysAtk = 1,                //物理攻击
    MagicAtk = 2,               //魔法攻击
    MaxHp = 3,                  //生命上限
    PhysDmg = 4,                //物理固定伤害
    MagicDmg = 5,               //魔法固定伤害
    PhysDmgPercent = 6,         //物理百分比伤害
    MagicDmgPercent = 7,        //魔法百分比伤害
    enemyBuffVal = 8,
    enemyBuffDuration = 9,
    selfBuffVal = 10,
    selfBuffDuration = 11,
    shieldVal = 12,
    shieldPer = 13,
    shieldDuration = 14,
    shieldDamage = 15,
    enemyDotPer = 16,
    enemyDotDuration = 17,
    enemyExtraDamageByDot = 18,
    enemyDotTimes = 19,
    selfDotPer = 20,
    selfDotDuration = 21,
    selfExtraDamageByDot = 22,
    selfDotTimes = 23,
    summonLevel = 24,
    summonDuration = 25,
    summonAtkCoef = 26,
    summonLifeCoef = 27,
    summonAtk = 28,
    summonLife = 29,
    LastTime = 30,
}

/// <summary>
/// 星魂四件套效果
/// What a star soul suit does in battle, read by name from RefStarSoulSkill.
/// </summary>
public enum E_StarSoulEffect
{
    /// <summary>
    /// AtkTransformLife has value 0 and each member counts up by one. Anything that stores these
    /// effects as numbers depends on this order, so new members belong at the end.
    /// </summary>
    AtkTransformLife,           //吸血
    LoseLifeAddAttack,          //失血加攻
    AtkAddAnger,                //攻击加怒气
    UnderAtkAddAnger,           //受击加怒气
    AddBuffTime,                //增加增益时间
    AtkCauseBleed,              //出血
    AtkCausePoison,             //中毒
    AtkReduceHurt,              //攻击减伤
    AtkAddPassiveCureEffect,    //被动治疗加成
    CritDmgToDebuff,            //暴击伤害转减益
    LoseLifeAddCrit,            //失血加暴击
    AtkResetMoba,               //重置技能
    AtkCauseDizzy,              //眩晕
    AtkCauseArmDmgBonus,        //破甲伤害
    AtkCauseFiring,             //灼烧
    AtkCausePlague,             //瘟疫
    AtkAddCureEffect,           //治疗加成
    AtkReboundHurt,             //反伤
    AtkAddForHighLife,          //高血量加攻
    AtkAddForLowLife,           //低血量加攻
    /// <summary>
    /// AbsorbLifePercentHurt has value 20, the highest, so the enum holds 21 effects.
    /// </summary>
    AbsorbLifePercentHurt,      //吸收伤害
}

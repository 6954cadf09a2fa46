/// <summary>
/// 自建被动技能效果类型
/// RefUgcPassivitySkill names them by text in its type list; the battle code
/// keys its lookup tables by the number, so every member has its own value. The stronghold
/// upgrades carry their table number in the name (..._FIX11 is 11) and keep it.
/// </summary>
public enum UGCPassvitySkillType
{
    PhysicsATK = 1,                     //物理攻击
    PhysicsATKInterval = 2,             //物理攻击间隔
    MagicATK = 3,                       //魔法攻击
    MagicATKInterval = 4,               //魔法攻击间隔
    PhysicsDEF = 5,                     //物理防御
    PhysicsDEFRange = 6,                //物理防御范围
    MagicDEF = 7,                       //魔法防御
    BaseSuperArmor = 8,                 //基地霸体
    Ctrl_Control = 9,                   //控制类机关
    Ctrl_Biochemistry = 10,             //生化类机关
    STRONG_HOLD_ATK_UP_FIX11 = 11,
    STRONG_HOLD_MEN_UP_FIX12 = 12,
    STRONG_HOLD_DEF_UP_FIX13 = 13,
    STRONG_HOLD_ATK_CD_UP_FIX14 = 14,
    STRONG_HOLD_MEN_CD_UP_FIX15 = 15,
    STRONG_HOLD_DEF_RANGE_UP_FIX16 = 16,
    STRONG_HOLD_ATK_UP_FIX17 = 17,
    STRONG_HOLD_MEN_UP_FIX18 = 18,
    STRONG_HOLD_DEF_MOVE_UP_FIX19 = 19,
    STRONG_HOLD_ATK_CD_UP_FIX20 = 20,
    STRONG_HOLD_MEN_CD_UP_FIX21 = 21,
    Ctrl_Boom = 22,                     //爆炸类机关
    FightMelee = 23,                    //近战怪物
    FightMelee2 = 24,
    FightMelee3 = 25,
    FightDistance = 26,                 //远程怪物
    FightDistance2 = 27,
    FightDistance3 = 28,
    STRONG_HOLD_MEN_UP_FIX29 = 29,
    STRONG_HOLD_MEN_CD_UP_FIX30 = 30,
    FightFly = 31,                      //飞行怪物
    FightFly2 = 32,
    FightFly3 = 33,
    FightSiege = 34,                    //攻城怪物
    FightSiege2 = 35,
    FightSiege3 = 36,
    CandleMelee = 37,                   //所有怪物
    CandleMelee2 = 38,
    CandleMelee3 = 39,
    CandleMelee4 = 40,
}

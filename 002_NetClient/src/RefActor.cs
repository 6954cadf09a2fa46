/*
 * Holds one actor configuration row and its lookups. OnGetValue fills the fields from a SQLite
 * statement by fixed column position. GetRefData finds an instance by Id through the base class.
 * If the Id is missing, it logs the error and returns a blank instance. It then builds a
 * per-instance map from integer property keys to base stat values once. GetRefDataByAuxiliaryForm
 * builds a static reverse map from deformationActorId to Id on its first call, then resolves
 * through GetRefData. copy returns a new instance with a subset of fields copied. Rows must be
 * loaded before the first auxiliary-form lookup, because that map is built once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Configuration record for one actor, keyed by Id. OnGetValue must read every column in the same
/// order as these fields.
/// </summary>
[NeedToExportSqlite]
public class RefActor : CatConfigDataBase<RefActor>, IDirectSQLiteData
{
    /// <summary>
    /// 主键。Actor编号
    /// </summary>
    [PrimaryKey]
    public int Id;

    /// <summary>
    /// 名字
    /// </summary>
    public string Name;

    /// <summary>
    /// 名字
    /// </summary>
    public string TitleKey;

    /// <summary>
    /// 小头像
    /// </summary>
    public string HeadIcon;

    /// <summary>
    /// 战斗头像
    /// </summary>
    public string BattleHeadIcon;

    /// <summary>
    /// 左下角普攻图标
    /// </summary>
    public string CommonAttackIcon;

    /// <summary>
    /// Character：可操控角色	Monster：怪物
    /// </summary>
    public EActorType ActorType;

    /// <summary>
    /// 模型编号
    /// </summary>
    public int ModelId;

    /// <summary>
    /// 模型比例
    /// </summary>
    public float ActorScale;

    /// <summary>
    /// UI肖像模型缩放系数
    /// </summary>
    public float HeroInfoWinActorScale;

    /// <summary>
    /// BUFF缩放
    /// </summary>
    public float BuffScale;

    /// <summary>
    /// BUFF偏移，关联模型编号
    /// </summary>
    public Vector3 BuffVector;

    /// <summary>
    /// 怪物等级
    /// </summary>
    public int MonstetLevel;

    /// <summary>
    /// 怨恨值系数
    /// </summary>
    public float EnmityCoefficient;

    /// <summary>
    /// Crit, CritResist and CritDmg are read from columns 14, 15 and 16. GetRefData exposes them in
    /// propertiesCache under keys 22, 38 and 23.
    /// </summary>
    public int Crit;
    public int CritResist;
    public int CritDmg;

    /// <summary>
    /// 超级霸体值为空的恢复时间（ms）
    /// </summary>
    public int SuperArmorEmptyRecoveryInterval;

    /// <summary>
    /// 脱离霸体状态后的恢复延迟（ms）
    /// </summary>
    public int SuperArmorRecoverDelay;

    /// <summary>
    /// 超级霸体值上限 (点)
    /// </summary>
    public int SuperArmor;

    /// <summary>
    /// 超级霸体恢复韵律值列表，如果配置多个,要求第一个是 0 	[数值]%
    /// </summary>
    public List<int> SuperArmorRecoverRhythm;

    /// <summary>
    /// 超级霸体恢复间隔时间， ms为单位
    /// </summary>
    public int SuperArmorRecoveryInterval;

    /// <summary>
    /// RotateSpeed_f is read as a double and narrowed to float. RunSpeed_f, FlySpeed_f and
    /// MassFator_f are read as integers. Only RunSpeed_f goes into propertiesCache, and it is
    /// divided by 10000 first.
    /// </summary>
    public float RotateSpeed_f;
    public int RunSpeed_f;
    public int FlySpeed_f;
    public int MassFator_f;
    /// <summary>
    /// Filled from column 26 by String2IntList. copy does not carry this list over, so a copy
    /// leaves it null.
    /// </summary>
    public List<int> normalAttack;

    /// <summary>
    /// MOBA模式装备技能配置列表
    /// </summary>
    public List<int> mobaSkillIds;

    /// <summary>
    /// 完整怒气技能列表 1级
    /// </summary>
    public List<int> RageSkill_1_Ids;

    /// <summary>
    /// 完整怒气技能列表 2级
    /// </summary>
    public List<int> RageSkill_2_Ids;

    /// <summary>
    /// 抵消技能id
    /// </summary>
    public int OffsettingSkillId;
    /// <summary>
    /// Read from column 31. copy carries it over.
    /// </summary>
    public int TeamSkillId;

    /// <summary>
    /// 警戒范围
    /// </summary>
    public int AlertRange_f;
    /// <summary>
    /// List read from column 33. It is separate from the single AlertRange_f value in column 32.
    /// </summary>
    public List<int> AlertRanges;
    /// <summary>
    /// LifeBarNum, AiKey, AssaultId and ChargeId are read from columns 34 to 37 in this order.
    /// </summary>
    public int LifeBarNum;
    public string AiKey;
    public int AssaultId;
    public int ChargeId;

    /// <summary>
    /// 人物宽度
    /// </summary>
    public int SkinWidth;

    /// <summary>
    /// 冲刺持续时间
    /// </summary>
    public int ChargeDuration_f;

    /// <summary>
    /// Foot Type: human,bigfoot_small,bigfoot_large,dragon,small_dragon, none
    /// </summary>
    public ActorFootEffectType FootType;

    /// <summary>
    /// 进入下场景时，角色在入场动画开头的移动时间
    /// </summary>
    public float ShowAnimationMoveTime;

    /// <summary>
    /// 初始力量
    /// </summary>
    public int Strength;

    /// <summary>
    /// 初始智力
    /// </summary>
    public int Intelligence;

    /// <summary>
    /// 初始敏捷
    /// </summary>
    public int Dexterity;

    /// <summary>
    /// 初始体质
    /// </summary>
    public int Constitution;

    /// <summary>
    /// 力量成长
    /// </summary>
    public float StrengthGrowth;

    /// <summary>
    /// 智力成长
    /// </summary>
    public float IntelligenceGrowth;

    /// <summary>
    /// 敏捷成长
    /// </summary>
    public float DexterityGrowth;

    /// <summary>
    /// 体质成长
    /// </summary>
    public float ConstitutionGrowth;

    /// <summary>
    /// 基础生命
    /// </summary>
    public int MaxHP;

    /// <summary>
    /// 基础物理攻击
    /// </summary>
    public int PhysAtk;

    /// <summary>
    /// 基础魔法攻击
    /// </summary>
    public int MagicAtk;

    /// <summary>
    /// 基础物理防御
    /// </summary>
    public int PhysDef;

    /// <summary>
    /// 基础魔法防御
    /// </summary>
    public int MagicDef;

    /// <summary>
    /// 无视物防
    /// </summary>
    public int PhysDefIgnore;

    /// <summary>
    /// 无视法防
    /// </summary>
    public int MagicDefIgnore;

    /// <summary>
    /// 攻击速度
    /// </summary>
    public int AtkSpeedBounus;

    /// <summary>
    /// 移动速度
    /// </summary>
    public int MovementSpeedBounus;

    /// <summary>
    /// 技能冷却缩短
    /// </summary>
    public int CoolDown;

    /// <summary>
    /// 普攻增伤
    /// </summary>
    public int NormalAtkDmgBounus;

    /// <summary>
    /// 技能增伤
    /// </summary>
    public int SkillDmgBounus;

    /// <summary>
    /// 物理增伤
    /// </summary>
    public int PhysDmgBounus;

    /// <summary>
    /// 魔法增伤
    /// </summary>
    public int MagicDmgBounus;

    /// <summary>
    /// 破霸增伤
    /// </summary>
    public int SuperArmorDmgBounus;

    /// <summary>
    /// 团队技能增益
    /// </summary>
    public int TeamSkillEnergeBounus;

    /// <summary>
    /// 普攻吸血
    /// </summary>
    public int NormalAtkLeech;

    /// <summary>
    /// 技能吸血
    /// </summary>
    public int SkillLeech;

    /// <summary>
    /// 怒气加成
    /// </summary>
    public int AngerBounus;

    /// <summary>
    /// 爆伤抗性
    /// </summary>
    public int CritDmgResist;

    /// <summary>
    /// 生命恢复
    /// </summary>
    public int HPRegen;

    /// <summary>
    /// 治疗增加
    /// </summary>
    public int CureBounus;
    /// <summary>
    /// Read from column 72. In propertiesCache it sits under key 55, not next to CureBounus at 41.
    /// copy does not carry it over.
    /// </summary>
    public int CureFix;

    /// <summary>
    /// 反伤
    /// </summary>
    public int DmgRefelect;

    /// <summary>
    /// 普攻减伤
    /// </summary>
    public int NormalAtkDmgReduction;

    /// <summary>
    /// 技能减伤
    /// </summary>
    public int SkillDmgReduction;

    /// <summary>
    /// 物理减伤
    /// </summary>
    public int PhysDmgReduction;

    /// <summary>
    /// 魔法减伤
    /// </summary>
    public int MagicDmgReduction;

    /// <summary>
    /// 霸体减伤
    /// </summary>
    public int SuperArmorDmgReduction;

    /// <summary>
    /// 硬直抗性
    /// </summary>
    public bool StaggerResist;

    /// <summary>
    /// 击退抗性
    /// </summary>
    public bool KnockBackResist;

    /// <summary>
    /// 击倒抗性
    /// </summary>
    public bool KnockDownResist;

    /// <summary>
    /// 击飞抗性
    /// </summary>
    public bool KnockFlyResist;

    /// <summary>
    /// 浮空抗性
    /// </summary>
    public bool KnockJuggledResist;

    /// <summary>
    /// 黑洞抗性
    /// </summary>
    public bool BlackHoleResist;

    /// <summary>
    /// 职业类型编号
    /// </summary>
    public int Class;

    /// <summary>
    /// 主属性类型
    /// </summary>
    public PrimaryAttrType PrimaryAttrType;

    /// <summary>
    /// 力量属性转换
    /// </summary>
    public List<ActorPropertyType> StrConvertType;
    /// <summary>
    /// Paired by position with StrConvertType; the two lists are parsed from separate columns, 87
    /// and 88. Nothing here checks that they have equal length.
    /// </summary>
    public List<float> StrConvertValue;

    /// <summary>
    /// 敏捷属性转换
    /// </summary>
    public List<ActorPropertyType> DexConvertType;
    /// <summary>
    /// Float values paired by position with DexConvertType, read from column 90.
    /// </summary>
    public List<float> DexConvertValue;

    /// <summary>
    /// 智力属性转换
    /// </summary>
    public List<ActorPropertyType> IntConvertType;
    /// <summary>
    /// Float values paired by position with IntConvertType, read from column 92.
    /// </summary>
    public List<float> IntConvertValue;

    /// <summary>
    /// 体质属性转换
    /// </summary>
    public List<ActorPropertyType> ConConvertType;
    /// <summary>
    /// Float values paired by position with ConConvertType, read from column 94.
    /// </summary>
    public List<float> ConConvertValue;

    /// <summary>
    /// monPhase and HitedSound come from columns 95 and 96. Neither is carried over by copy.
    /// </summary>
    public int monPhase;
    public string HitedSound;

    /// <summary>
    /// 变形免疫
    /// </summary>
    public bool morphingRes;

    /// <summary>
    /// 冰冻免疫
    /// </summary>
    public bool frozenRes;

    /// <summary>
    /// 禁锢免疫
    /// </summary>
    public bool imprisonRes;

    /// <summary>
    /// 定身免疫
    /// </summary>
    public bool tangledRes;

    /// <summary>
    /// 沉默免疫
    /// </summary>
    public bool silentRes;

    /// <summary>
    /// 恐惧免疫
    /// </summary>
    public bool fearRes;

    /// <summary>
    /// 致盲免疫
    /// </summary>
    public bool blindRes;

    /// <summary>
    /// 眩晕免疫
    /// </summary>
    public bool stunRes;

    /// <summary>
    /// 嘲讽免疫
    /// </summary>
    public bool tauntRes;

    /// <summary>
    /// 变型系数
    /// </summary>
    public int morphingCoef;

    /// <summary>
    /// 冰冻系数
    /// </summary>
    public int frozenCoef;

    /// <summary>
    /// 禁锢系数
    /// </summary>
    public int imprisonCoef;

    /// <summary>
    /// 定身系数
    /// </summary>
    public int tangledCoef;

    /// <summary>
    /// 沉默系数
    /// </summary>
    public int silentCoef;

    /// <summary>
    /// 恐惧系数
    /// </summary>
    public int fearCoef;

    /// <summary>
    /// 致盲系数
    /// </summary>
    public int blindCoef;

    /// <summary>
    /// 眩晕系数
    /// </summary>
    public int stunCoef;

    /// <summary>
    /// 嘲讽系数
    /// </summary>
    public int tauntCoef;

    /// <summary>
    /// 变石系数
    /// </summary>
    public int petrifactionCoef;

    /// <summary>
    /// 等待QTE时气泡表现类型
    /// </summary>
    public List<string> ChatIds;

    /// <summary>
    /// Read as an integer from column 117.
    /// </summary>
    public int ScaleInUI;

    /// <summary>
    /// Read from column 118.
    /// </summary>
    public int CombinedPartId;

    /// <summary>
    /// 合体技
    /// </summary>
    public float TeamComboCameraDis;

    /// <summary>
    /// 是否拥有地面，仅玩家
    /// </summary>
    public bool ifMap;

    /// <summary>
    /// 是否飞行
    /// </summary>
    public bool ifFly;

    /// <summary>
    /// 常驻光环
    /// </summary>
    public List<int> auras;

    /// <summary>
    /// 减麻痹
    /// </summary>
    public int poisonReduce;

    /// <summary>
    /// 减燃烧
    /// </summary>
    public int burnReduce;

    /// <summary>
    /// 减流血
    /// </summary>
    public int bleedReduce;

    /// <summary>
    /// 减瘟疫
    /// </summary>
    public int plagueReduce;

    /// <summary>
    /// 麻痹免疫
    /// </summary>
    public bool poisonRes;

    /// <summary>
    /// 燃烧免疫
    /// </summary>
    public bool burnRes;

    /// <summary>
    /// 流血免疫
    /// </summary>
    public bool bleedRes;

    /// <summary>
    /// 瘟疫免疫
    /// </summary>
    public bool plagueRes;

    /// <summary>
    /// 巨人标识
    /// </summary>
    public bool giant;

    /// <summary>
    /// 近身碰撞模式
    /// </summary>
    public int collideWithOther;

    /// <summary>
    /// 死亡动作时长
    /// </summary>
    public int deadAnimDuration = 2000;
    /// <summary>
    /// Raw string from column 134.
    /// </summary>
    public string ugcshadow;

    /// <summary>
    /// 武器类型
    /// </summary>
    public ArmsType armsType;

    /// <summary>
    /// 陷阱免疫
    /// </summary>
    public List<int> trapRes;

    /// <summary>
    /// 抗硬直
    /// </summary>
    public bool hitEffectRes;

    /// <summary>
    /// SummonEffect and SummonDisappearEffect are raw strings from columns 138 and 139.
    /// </summary>
    public string SummonEffect;
    public string SummonDisappearEffect;

    /// <summary>
    /// 辅助形态ID
    /// </summary>
    public int deformationActorId;

    /// <summary>
    /// 变形
    /// 固有变身角色图标
    /// </summary>
    public string deformationIcon;

    /// <summary>
    /// 角色性别
    /// </summary>
    public ActorGenderType ActorGenderType;

    /// <summary>
    /// 尸体落地时间
    /// </summary>
    public int deadGroundTime;

    //动画状态机key
    public int animatorId;

    //材质ID
    public int materialId;

    /// <summary>
    /// Boss死亡转摄像机镜头
    /// </summary>
    public string BossDeathCameraAnimation;

    /// <summary>
    /// Maps each deformationActorId to the Id of the actor that declares it. The map is static and
    /// shared by all lookups. It is built lazily by GetRefDataByAuxiliaryForm and never rebuilt
    /// afterwards. If two actors declare the same deformationActorId, the later one in GetAll order
    /// wins.
    /// </summary>
    private static Dictionary<int, int> auxiliaryId2ActorId;

    /// <summary>
    /// Per-instance cache from integer property keys to base stat values. It is excluded from the
    /// SQLite mapping by Ignore. It stays null until GetRefData is called for this instance, so
    /// objects from copy or direct enumeration have none.
    /// </summary>
    [Ignore]
    private Dictionary<int, int> m_PropertiesCache;

    /// <summary>
    /// Exposes Id as this record's key for the base class.
    /// </summary>
    public override int Key
    {
        get { return Id; }
    }

    /// <summary>
    /// Returns the actor with the given Id, and never returns null. On a miss it logs an error and
    /// returns a fresh blank instance with zero or null fields and deadAnimDuration 2000. That
    /// blank instance is not stored here, so each miss creates a new one. Whichever instance is
    /// returned, it gets its propertiesCache on first access.
    /// </summary>
    public static RefActor GetRefData(int _id)
    {
        RefActor data = null;

        data = GetDataByKey(_id, true);

        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefActor doesn't exist key : {0}", _id));
            // The fallback lets callers use the result without a null check, but its stats are all
            // zero.
            data = new RefActor();
        }

        // The cache is built only once per instance. Later changes to the stat fields are not
        // reflected in it.
        if (data.m_PropertiesCache == null)
        {
            data.m_PropertiesCache = new Dictionary<int, int>();
            // Keys are integer property identifiers. 6 to 9 hold the four primary attributes in
            // this order: Strength, Dexterity, Intelligence, Constitution. This differs from the
            // column order in OnGetValue, which puts Intelligence before Dexterity.
            data.m_PropertiesCache[6] = data.Strength;
            data.m_PropertiesCache[7] = data.Dexterity;
            data.m_PropertiesCache[8] = data.Intelligence;
            data.m_PropertiesCache[9] = data.Constitution;
            data.m_PropertiesCache[15] = data.MaxHP;
            data.m_PropertiesCache[16] = data.PhysAtk;
            data.m_PropertiesCache[17] = data.MagicAtk;
            data.m_PropertiesCache[18] = data.PhysDef;
            data.m_PropertiesCache[19] = data.MagicDef;
            // Integer division truncates. For example, RunSpeed_f 35000 gives 3, and any value
            // below 10000 gives 0.
            data.m_PropertiesCache[21] = data.RunSpeed_f/10000;
            data.m_PropertiesCache[20] = data.SuperArmor;
            data.m_PropertiesCache[22] = data.Crit;
            data.m_PropertiesCache[23] = data.CritDmg;
            data.m_PropertiesCache[24] = data.PhysDefIgnore;
            data.m_PropertiesCache[25] = data.MagicDefIgnore;
            data.m_PropertiesCache[26] = data.AtkSpeedBounus;
            data.m_PropertiesCache[27] = data.MovementSpeedBounus;
            data.m_PropertiesCache[28] = data.CoolDown;
            data.m_PropertiesCache[29] = data.NormalAtkDmgBounus;
            data.m_PropertiesCache[30] = data.SkillDmgBounus;
            data.m_PropertiesCache[31] = data.PhysDmgBounus;
            data.m_PropertiesCache[32] = data.MagicDmgBounus;
            data.m_PropertiesCache[33] = data.SuperArmorDmgBounus;
            data.m_PropertiesCache[34] = data.TeamSkillEnergeBounus;
            data.m_PropertiesCache[35] = data.NormalAtkLeech;
            data.m_PropertiesCache[36] = data.SkillLeech;
            data.m_PropertiesCache[38] = data.CritResist;
            data.m_PropertiesCache[39] = data.CritDmgResist;
            data.m_PropertiesCache[40] = data.HPRegen;
            data.m_PropertiesCache[41] = data.CureBounus;
            // CureFix uses key 55, outside the 40s block used by the neighbouring healing and
            // reduction values.
            data.m_PropertiesCache[55] = data.CureFix;
            data.m_PropertiesCache[42] = data.DmgRefelect;
            data.m_PropertiesCache[43] = data.NormalAtkDmgReduction;
            data.m_PropertiesCache[44] = data.SkillDmgReduction;
            data.m_PropertiesCache[45] = data.PhysDmgReduction;
            data.m_PropertiesCache[46] = data.MagicDmgReduction;
            data.m_PropertiesCache[47] = data.SuperArmorDmgReduction;
            // SuperArmor is stored twice, under key 5 and under key 20.
            data.m_PropertiesCache[5] = data.SuperArmor;
            // Key 37 sits between the leech (35, 36) and crit resist (38) entries but is assigned
            // here, after the reduction block.
            data.m_PropertiesCache[37] = data.AngerBounus;
            // Keys 56 to 59 hold the four damage-over-time reduction values.
            data.m_PropertiesCache[56] = data.poisonReduce;
            data.m_PropertiesCache[57] = data.burnReduce;
            data.m_PropertiesCache[58] = data.bleedReduce;
            data.m_PropertiesCache[59] = data.plagueReduce;
        }

        return data;
    }

    /// <summary>
    /// Finds the actor whose deformationActorId equals _id. It returns null when none declares it.
    /// This differs from GetRefData, which never returns null. A hit goes through GetRefData, so
    /// the result has its propertiesCache built.
    /// </summary>
    public static RefActor GetRefDataByAuxiliaryForm(int _id)
    {
        // Built from whatever GetAll yields on the first call. Actors with deformationActorId 0 or
        // negative are skipped. For example, actor 1001 with deformationActorId 2001 adds the
        // entry 2001 to 1001.
        if (auxiliaryId2ActorId == null)
        {
            auxiliaryId2ActorId = new Dictionary<int, int>();
            foreach (var data in RefActor.GetAll())
            {
                if (data.deformationActorId > 0)
                {
                    auxiliaryId2ActorId[data.deformationActorId] = data.Id;
                }
            }
        }

        // The ContainsKey check keeps the indexer from throwing for unknown ids.
        if (auxiliaryId2ActorId.ContainsKey(_id))
        {
            return GetRefData(auxiliaryId2ActorId[_id]);
        }

        return null;
    }

    /// <summary>
    /// Returns null until GetRefData has run for this instance.
    /// </summary>
    public Dictionary<int, int> propertiesCache
    {
        get { return m_PropertiesCache; }
    }

    /// <summary>
    /// Builds a new instance with a subset of fields copied. Fields not listed keep their defaults,
    /// for example BattleHeadIcon, BuffVector, normalAttack, Class, the control-immunity flags and
    /// coefficients, and deformationActorId. deadAnimDuration stays 2000, and propertiesCache stays
    /// null.
    /// </summary>
    public RefActor copy()
    {
        RefActor copydata = new RefActor();
        copydata.Id = Id;
        copydata.Name= Name;
        copydata.TitleKey = TitleKey;
        copydata.HeadIcon = HeadIcon;
        copydata.CommonAttackIcon = CommonAttackIcon;
        copydata.ActorType = ActorType;
        copydata.ModelId = ModelId;
        copydata.ActorScale = ActorScale;
        copydata.MonstetLevel = MonstetLevel;
        copydata.EnmityCoefficient = EnmityCoefficient;
        copydata.Crit = Crit;
        copydata.CritResist = CritResist;
        copydata.CritDmg = CritDmg;
        copydata.SuperArmorRecoverDelay = SuperArmorRecoverDelay;
        copydata.SuperArmor = SuperArmor;
        // Lists are assigned by reference, so the copy and the original share the same list
        // objects. Editing one list changes both.
        copydata.SuperArmorRecoverRhythm = SuperArmorRecoverRhythm;
        copydata.SuperArmorRecoveryInterval = SuperArmorRecoveryInterval;
        copydata.RotateSpeed_f = RotateSpeed_f;
        copydata.RunSpeed_f = RunSpeed_f;
        copydata.FlySpeed_f = FlySpeed_f;
        copydata.MassFator_f = MassFator_f;
        copydata.mobaSkillIds = mobaSkillIds;
        copydata.OffsettingSkillId = OffsettingSkillId;
        copydata.AlertRange_f = AlertRange_f;
        copydata.LifeBarNum = LifeBarNum;
        copydata.AiKey = AiKey;
        copydata.AssaultId = AssaultId;
        copydata.ChargeId = ChargeId;
        copydata.SkinWidth = SkinWidth;
        copydata.ChargeDuration_f = ChargeDuration_f;
        copydata.FootType = FootType;
        copydata.TeamSkillId = TeamSkillId;
        copydata.ShowAnimationMoveTime = ShowAnimationMoveTime;
        copydata.StrengthGrowth = StrengthGrowth;
        copydata.IntelligenceGrowth = IntelligenceGrowth;
        copydata.ConstitutionGrowth = ConstitutionGrowth;
        copydata.DexterityGrowth = DexterityGrowth;
        copydata.MaxHP = MaxHP;
        copydata.PhysAtk= PhysAtk;
        copydata.MagicAtk= MagicAtk;
        copydata.PhysDef = PhysDef;
        copydata.MagicDef = MagicDef;
        copydata.Strength = Strength;
        copydata.Dexterity = Dexterity;
        copydata.Intelligence = Intelligence;
        copydata.Constitution = Constitution;
        copydata.PhysDefIgnore = PhysDefIgnore;
        copydata.MagicDefIgnore = MagicDefIgnore;
        copydata.AtkSpeedBounus = AtkSpeedBounus;
        copydata.MovementSpeedBounus = MovementSpeedBounus;
        copydata.CoolDown = CoolDown;
        copydata.NormalAtkDmgBounus = NormalAtkDmgBounus;
        copydata.SkillDmgBounus = SkillDmgBounus;
        copydata.PhysDmgBounus = PhysDmgBounus;
        copydata.MagicDmgBounus = MagicDmgBounus;
        copydata.SuperArmorDmgBounus = SuperArmorDmgBounus;
        copydata.TeamSkillEnergeBounus = TeamSkillEnergeBounus;
        copydata.NormalAtkLeech = NormalAtkLeech;
        copydata.SkillLeech = SkillLeech;
        copydata.CritDmgResist = CritDmgResist;
        copydata.HPRegen = HPRegen;
        copydata.CureBounus = CureBounus;
        copydata.DmgRefelect = DmgRefelect;
        copydata.NormalAtkDmgReduction = NormalAtkDmgReduction;
        copydata.SkillDmgReduction = SkillDmgReduction;
        copydata.PhysDmgReduction = PhysDmgReduction;
        copydata.MagicDmgReduction = MagicDmgReduction;
        copydata.SuperArmorDmgReduction = SuperArmorDmgReduction;
        copydata.StaggerResist = StaggerResist;
        copydata.KnockBackResist = KnockBackResist;
        copydata.KnockDownResist = KnockDownResist;
        copydata.KnockFlyResist = KnockFlyResist;
        copydata.KnockJuggledResist = KnockJuggledResist;
        copydata.BlackHoleResist = BlackHoleResist;
        copydata.PrimaryAttrType = PrimaryAttrType;
        copydata.StrConvertType = StrConvertType;
        copydata.StrConvertValue = StrConvertValue;
        copydata.DexConvertType = DexConvertType;
        copydata.DexConvertValue = DexConvertValue;
        copydata.IntConvertType = IntConvertType;
        copydata.IntConvertValue = IntConvertValue;
        copydata.ConConvertType = ConConvertType;
        copydata.ConConvertValue = ConConvertValue;
        copydata.AngerBounus = AngerBounus;
        copydata.TeamComboCameraDis = TeamComboCameraDis;
        copydata.ActorGenderType = ActorGenderType;
        copydata.deadGroundTime = deadGroundTime;
        copydata.BossDeathCameraAnimation = BossDeathCameraAnimation;

        return copydata;
    }

    /// <summary>
    /// Static enumeration over all loaded rows, delegating to the base class GetEnumeratorT.
    /// </summary>
    public static IEnumerator<RefActor> GetEnumerator()
    {
        return GetEnumeratorT();
    }

    /// <summary>
    /// Reads one result row by fixed column index, from 0 to 146, in declaration order. Inserting
    /// or removing a column shifts every index after it. Integer columns used as flags become true
    /// only when exactly 1. Enum columns are parsed by name, ignoring case. An empty or unmatched
    /// name makes Enum.Parse throw.
    /// </summary>
    public void OnGetValue(System.IntPtr stmt)
    {
        Id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        Name = SQLite4Unity3d.SQLite3.ColumnString(stmt, 1);
        TitleKey = SQLite4Unity3d.SQLite3.ColumnString(stmt, 2);
        HeadIcon = SQLite4Unity3d.SQLite3.ColumnString(stmt, 3);
        BattleHeadIcon = SQLite4Unity3d.SQLite3.ColumnString(stmt, 4);
        CommonAttackIcon = SQLite4Unity3d.SQLite3.ColumnString(stmt, 5);
        // Enum.Parse throws ArgumentException if the column text names no EActorType member.
        ActorType = (EActorType)System.Enum.Parse(typeof(EActorType), SQLite4Unity3d.SQLite3.ColumnString(stmt, 6), true);
        ModelId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 7);
        ActorScale = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 8);
        HeroInfoWinActorScale = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 9);
        BuffScale = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 10);
        // The Vector3 is parsed from a string column by the base helper String2Vector3.
        BuffVector = String2Vector3(SQLite4Unity3d.SQLite3.ColumnString(stmt, 11));
        MonstetLevel = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 12);
        EnmityCoefficient = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 13);
        Crit = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 14);
        CritResist = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 15);
        CritDmg = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 16);
        SuperArmorEmptyRecoveryInterval = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 17);
        SuperArmorRecoverDelay = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 18);
        SuperArmor = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 19);
        // List columns are stored as strings and converted into the ref field by the base helper.
        String2IntList(ref SuperArmorRecoverRhythm, SQLite4Unity3d.SQLite3.ColumnString(stmt, 20));
        SuperArmorRecoveryInterval = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 21);
        RotateSpeed_f = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 22);
        RunSpeed_f = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 23);
        FlySpeed_f = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 24);
        MassFator_f = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 25);
        String2IntList(ref normalAttack, SQLite4Unity3d.SQLite3.ColumnString(stmt, 26));
        String2IntList(ref mobaSkillIds, SQLite4Unity3d.SQLite3.ColumnString(stmt, 27));
        String2IntList(ref RageSkill_1_Ids, SQLite4Unity3d.SQLite3.ColumnString(stmt, 28));
        String2IntList(ref RageSkill_2_Ids, SQLite4Unity3d.SQLite3.ColumnString(stmt, 29));
        OffsettingSkillId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 30);
        TeamSkillId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 31);
        AlertRange_f = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 32);
        String2IntList(ref AlertRanges, SQLite4Unity3d.SQLite3.ColumnString(stmt, 33));
        LifeBarNum = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 34);
        AiKey = SQLite4Unity3d.SQLite3.ColumnString(stmt, 35);
        AssaultId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 36);
        ChargeId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 37);
        SkinWidth = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 38);
        ChargeDuration_f = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 39);
        FootType = (ActorFootEffectType)System.Enum.Parse(typeof(ActorFootEffectType), SQLite4Unity3d.SQLite3.ColumnString(stmt, 40), true);
        ShowAnimationMoveTime = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 41);
        Strength = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 42);
        Intelligence = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 43);
        Dexterity = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 44);
        Constitution = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 45);
        StrengthGrowth = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 46);
        IntelligenceGrowth = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 47);
        DexterityGrowth = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 48);
        ConstitutionGrowth = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 49);
        MaxHP = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 50);
        PhysAtk = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 51);
        MagicAtk = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 52);
        PhysDef = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 53);
        MagicDef = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 54);
        PhysDefIgnore = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 55);
        MagicDefIgnore = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 56);
        AtkSpeedBounus = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 57);
        MovementSpeedBounus = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 58);
        CoolDown = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 59);
        NormalAtkDmgBounus = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 60);
        SkillDmgBounus = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 61);
        PhysDmgBounus = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 62);
        MagicDmgBounus = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 63);
        SuperArmorDmgBounus = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 64);
        TeamSkillEnergeBounus = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 65);
        NormalAtkLeech = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 66);
        SkillLeech = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 67);
        AngerBounus = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 68);
        CritDmgResist = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 69);
        HPRegen = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 70);
        CureBounus = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 71);
        CureFix = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 72);
        DmgRefelect = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 73);
        NormalAtkDmgReduction = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 74);
        SkillDmgReduction = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 75);
        PhysDmgReduction = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 76);
        MagicDmgReduction = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 77);
        SuperArmorDmgReduction = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 78);
        // A stored 2 or -1 reads as false, not true.
        StaggerResist = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 79) == 1;
        KnockBackResist = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 80) == 1;
        KnockDownResist = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 81) == 1;
        KnockFlyResist = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 82) == 1;
        KnockJuggledResist = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 83) == 1;
        BlackHoleResist = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 84) == 1;
        Class = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 85);
        PrimaryAttrType = (PrimaryAttrType)System.Enum.Parse(typeof(PrimaryAttrType), SQLite4Unity3d.SQLite3.ColumnString(stmt, 86), true);
        // Parses the string into a list of ActorPropertyType values through the base helper. The
        // matching values come from the next column.
        String2List(ref StrConvertType, SQLite4Unity3d.SQLite3.ColumnString(stmt, 87), typeof(ActorPropertyType));
        String2FloatList(ref StrConvertValue, SQLite4Unity3d.SQLite3.ColumnString(stmt, 88));
        String2List(ref DexConvertType, SQLite4Unity3d.SQLite3.ColumnString(stmt, 89), typeof(ActorPropertyType));
        String2FloatList(ref DexConvertValue, SQLite4Unity3d.SQLite3.ColumnString(stmt, 90));
        String2List(ref IntConvertType, SQLite4Unity3d.SQLite3.ColumnString(stmt, 91), typeof(ActorPropertyType));
        String2FloatList(ref IntConvertValue, SQLite4Unity3d.SQLite3.ColumnString(stmt, 92));
        String2List(ref ConConvertType, SQLite4Unity3d.SQLite3.ColumnString(stmt, 93), typeof(ActorPropertyType));
        String2FloatList(ref ConConvertValue, SQLite4Unity3d.SQLite3.ColumnString(stmt, 94));
        monPhase = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 95);
        HitedSound = SQLite4Unity3d.SQLite3.ColumnString(stmt, 96);
        morphingRes = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 97) == 1;
        frozenRes = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 98) == 1;
        imprisonRes = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 99) == 1;
        tangledRes = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 100) == 1;
        silentRes = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 101) == 1;
        fearRes = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 102) == 1;
        blindRes = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 103) == 1;
        stunRes = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 104) == 1;
        tauntRes = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 105) == 1;
        morphingCoef = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 106);
        frozenCoef = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 107);
        imprisonCoef = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 108);
        tangledCoef = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 109);
        silentCoef = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 110);
        fearCoef = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 111);
        blindCoef = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 112);
        stunCoef = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 113);
        tauntCoef = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 114);
        petrifactionCoef = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 115);
        // Parses a string list from column 116 into ChatIds.
        String2StringList(ref ChatIds, SQLite4Unity3d.SQLite3.ColumnString(stmt, 116));
        ScaleInUI = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 117);
        CombinedPartId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 118);
        TeamComboCameraDis = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 119);
        ifMap = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 120) == 1;
        ifFly = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 121) == 1;
        String2IntList(ref auras, SQLite4Unity3d.SQLite3.ColumnString(stmt, 122));
        poisonReduce = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 123);
        burnReduce = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 124);
        bleedReduce = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 125);
        plagueReduce = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 126);
        poisonRes = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 127) == 1;
        burnRes = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 128) == 1;
        bleedRes = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 129) == 1;
        plagueRes = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 130) == 1;
        giant = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 131) == 1;
        collideWithOther = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 132);
        // Overwrites the 2000 initializer. That default survives only on instances not filled from
        // a row.
        deadAnimDuration = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 133);
        ugcshadow = SQLite4Unity3d.SQLite3.ColumnString(stmt, 134);
        armsType = (ArmsType)System.Enum.Parse(typeof(ArmsType), SQLite4Unity3d.SQLite3.ColumnString(stmt, 135), true);
        String2IntList(ref trapRes, SQLite4Unity3d.SQLite3.ColumnString(stmt, 136));
        hitEffectRes = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 137) == 1;
        SummonEffect = SQLite4Unity3d.SQLite3.ColumnString(stmt, 138);
        SummonDisappearEffect = SQLite4Unity3d.SQLite3.ColumnString(stmt, 139);
        deformationActorId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 140);
        deformationIcon = SQLite4Unity3d.SQLite3.ColumnString(stmt, 141);
        // Throws if the column text is not an ActorGenderType name.
        ActorGenderType = (ActorGenderType)System.Enum.Parse(typeof(ActorGenderType), SQLite4Unity3d.SQLite3.ColumnString(stmt, 142), true);
        deadGroundTime = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 143);
        animatorId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 144);
        materialId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 145);
        // Column 146 is the last one read. A new field needs column 147 and the matching schema
        // position.
        BossDeathCameraAnimation = SQLite4Unity3d.SQLite3.ColumnString(stmt, 146);
    }
}

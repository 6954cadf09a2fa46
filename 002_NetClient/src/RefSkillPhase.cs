/*
 * Holds one phase row of skill data: gain values, buff, dot and shield id lists, condition and
 * bonus pairs for extra effects, and damage factors. It also carries a control effect, mark values
 * and a target mode. OnGetValue maps columns 0 to 49 onto these fields by ordinal. It parses seven
 * enum columns from text and builds every list from a text column through base helpers. GetRefData
 * and GetEnumerator read the rows loaded by CatConfigDataBase<RefSkillPhase>. An absent id gives a
 * logged, empty instance rather than null.
 */
using System;
using System.Collections.Generic;

[NeedToExportSqlite]
public class RefSkillPhase : CatConfigDataBase<RefSkillPhase> , IDirectSQLiteData
{
    /// <summary>
    /// Id is read from column 0.
    /// </summary>
    [PrimaryKey]
    public int Id;
    /// <summary>角色使用技能后增加精灵的技 能能量的百分比</summary>
    public int			SuperDamage;
    /// <summary>角色使用技能后增加精灵的技 能能量的百分比</summary>
    public int			TeamSkillEnerge;
    /// <summary>连击次数相关</summary>
    public int			ComboCount;
    /// <summary>branchA主角作为施法者时如果在身上，触发该技能</summary>
    public List<int>	CasterBuffs;
    /// <summary>该技能产生的作用Buff</summary>
    public List<int>	Buffs;
    /// <summary>攻击效果</summary>
    public int			AttackEffectId;
    /// <summary>技能音效id</summary>
    public List<int>    audioList;
    /// <summary>技能音效pitch调整</summary>
    public List<float>  audioPitchList;
    /// <summary>施法者施放该技能需要有的dot</summary>
    public List<int>	CasterDots;
    /// <summary>该技能伤害产生的Dot</summary>
    public List<int>	Dots;
    /// <summary>该技能伤害产生的护盾</summary>
    public List<int>	Shields;
    /// <summary>施法者身上如果有列表中的护盾则施放技能能进行额外伤害加成</summary>
    public List<int>	CasterShields;
	/// <summary>无视霸体</summary>
	public int			IgnoreSuperArmor;
    /// <summary>目标身上有Buff额外加成</summary>
    public List<int>	BuffSetForDamage;
    /// <summary>目标身上有Buff额外加成</summary>
    public int			ExtraDamageByBuff_f;
    /// <summary>目标身上有Dot额外加成</summary>
    public List<int>	DotSetForDamage;
    /// <summary>目标身上有Dot额外加成</summary>
    public int			ExtraDamageByDot_f;
    /// <summary>如果目标身上有buff,则额外令目标身上buff额外加成好久</summary>
    public List<int>	BuffSetForBuff;
    /// <summary>如果目标身上有buff,则额外令目标身上buff额外加成好久</summary>
    public List<int>	ExtraBuffByBuff;
    /// <summary>如果目标身上有buff,则额外令目标身上dot额外加成好久</summary>
    public List<int>	DotSetForBuff;
    /// <summary>如果目标身上有buff,则额外令目标身上dot额外加成好久</summary>
    public List<int>	ExtraBuffByDot;
    /// <summary>如果目标身上有dot,则额外令目标身上buff额外加成好久</summary>
    public List<int>	BuffSetForDot;
    /// <summary>如果目标身上有dot,则额外令目标身上buff额外加成好久</summary>
    public List<int>	ExtraDotByBuff;
    /// <summary>如果目标身上有dot,则额外令目标身上dot额外加成好久</summary>
    public List<int>	DotSetForDot;
    /// <summary>如果目标身上有dot,则额外令目标身上dot额外加成好久</summary>
    public List<int>	ExtraDotByDot;
    /// <summary>增加怒气</summary>
    public int          AddAnger;
    /// <summary>攻击类型</summary>
    public AttackType	AttackType;
    /// <summary>伤害类型</summary>
    public DamageType	DamageType;
    /// <summary>物伤倍率</summary>
    public int			PhysDmgPercent_f;
    /// <summary>法伤倍率 DamagePhysOnly 和 DamageMagicOnly 才会使用这个 </summary>
    public int			MagicDmgPercent_f;
    /// <summary>造成的物理伤害（附加/固伤,不带次数）</summary>
    public int			PhysDmg;
    /// <summary>造成的魔法伤害（附加/固伤,不带次数）</summary>
    public int			MagicDmg;
    /// <summary>CC类型</summary>
    public UnderControl EffectType;
    /// <summary>CC类型</summary>
    public int			CtrlEffectId;
	/// <summary>CC持续时间(单位:2^11=2048毫秒，不是毫秒)</summary>
	public float		LastTime;
	/// <summary>额外效果类型</summary>
	public AttackExtraEffectType extraEffectType;
	/// <summary>额外效果参数</summary>
	public string extraEffectVals;
	/// <summary>最大连击数</summary>
	public int maxHitCount;
	/// <summary>标记类型</summary>
	public MarksType marksType;
	/// <summary>标记数值</summary>
	public int marksValue1;
	/// <summary>标记数值</summary>
	public int marksValue2;
	/// <summary>标记数值</summary>
	public int marksValue3;
	/// <summary>增加对某种状态目标的伤害类型</summary>
	public HurtByBodyStateType AddHurtByBodyState;
	/// <summary>增加对某种状态目标的伤害值百分比</summary>
	public float AddHurtByBodyStateDmgPer;
	/// <summary>增加对某种状态目标的伤害值固定值</summary>
	public int AddHurtByBodyStateDmgVal;
	/// <summary>受回合加成影响</summary>
	public int hitBonusAdd;
	/// <summary>增加使用技能方主角的精灵能量（天舞SP）假设该Phase代表用时装技能打了3打则消耗技能方主角的精灵能量3倍</summary>
	public int gainEnergyId;
	/// <summary>消耗使用技能方精灵的精灵能量（亭炉SP等）假设该Phase代表用时装技能打了3打则消耗使用技能方的精灵能量3倍</summary>
	public List<int> useEnergyId;
	/// <summary>技能目标方式,覆盖原有技能中的逻辑,当Battle.ProcessSkillAction中targetActorIds长度大于0时生效</summary>
	public SkillPhaseTargetType TargetType;

    /// <summary>
    /// The empty constructor leaves every list null and every number zero, which is what the
    /// fallback from GetRefData carries.
    /// </summary>
    public RefSkillPhase()
    {
	}

	/// <summary>
	/// Returns the stored row for _id, or logs the miss and returns a new empty RefSkillPhase. A
	/// missing phase therefore shows up with zero damage and null lists instead of a null
	/// reference.
	/// </summary>
	public static RefSkillPhase GetRefData (int _id)
	{
		RefSkillPhase refData = null;

		refData = GetDataByKey(_id, true);

		if (refData == null)
		{
			CatDebugger.LogError(string.Format("RefSkillPhase doesn't exist key : {0}", _id));
			refData = new RefSkillPhase();
		}

		return refData;
	}

	/// <summary>
	/// Gives the base class enumerator over every loaded phase row; unlike RefSkill, there is no
	/// Foreach wrapper here.
	/// </summary>
	public static IEnumerator<RefSkillPhase> GetEnumerator()
	{
		return CatConfigDataBase<RefSkillPhase>.GetEnumeratorT();
	}

    /// <summary>
    /// Fields are filled in declaration order, from column 0 to 49. A new column must be added both
    /// here and in the table at the same position, or every later field reads the wrong value.
    /// </summary>
    public void OnGetValue(IntPtr stmt)
    {
        Id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        SuperDamage = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 1);
        TeamSkillEnerge = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2);
        ComboCount = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 3);
        String2IntList(ref CasterBuffs, SQLite4Unity3d.SQLite3.ColumnString(stmt, 4));
        String2IntList(ref Buffs, SQLite4Unity3d.SQLite3.ColumnString(stmt, 5));
        AttackEffectId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 6);
        String2IntList(ref audioList, SQLite4Unity3d.SQLite3.ColumnString(stmt, 7));
        // audioList and audioPitchList come from separate columns, and nothing here checks that
        // their lengths agree.
        String2FloatList(ref audioPitchList, SQLite4Unity3d.SQLite3.ColumnString(stmt, 8));
        String2IntList(ref CasterDots, SQLite4Unity3d.SQLite3.ColumnString(stmt, 9));
        String2IntList(ref Dots, SQLite4Unity3d.SQLite3.ColumnString(stmt, 10));
        String2IntList(ref Shields, SQLite4Unity3d.SQLite3.ColumnString(stmt, 11));
        String2IntList(ref CasterShields, SQLite4Unity3d.SQLite3.ColumnString(stmt, 12));
		// IgnoreSuperArmor stays an integer rather than being reduced to a bool like the flags in
		// the other tables.
		IgnoreSuperArmor = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 13);
        // From column 14 to 25, conditions and bonuses alternate. BuffSetForDamage and
        // DotSetForDamage are each followed by an integer bonus, and the eight list columns after
        // them come in Set-then-Extra pairs.
        String2IntList(ref BuffSetForDamage, SQLite4Unity3d.SQLite3.ColumnString(stmt, 14));
        ExtraDamageByBuff_f = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 15);
        String2IntList(ref DotSetForDamage, SQLite4Unity3d.SQLite3.ColumnString(stmt, 16));
        ExtraDamageByDot_f = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 17);
        String2IntList(ref BuffSetForBuff, SQLite4Unity3d.SQLite3.ColumnString(stmt, 18));
        String2IntList(ref ExtraBuffByBuff, SQLite4Unity3d.SQLite3.ColumnString(stmt, 19));
        String2IntList(ref DotSetForBuff, SQLite4Unity3d.SQLite3.ColumnString(stmt, 20));
        String2IntList(ref ExtraBuffByDot, SQLite4Unity3d.SQLite3.ColumnString(stmt, 21));
        String2IntList(ref BuffSetForDot, SQLite4Unity3d.SQLite3.ColumnString(stmt, 22));
        String2IntList(ref ExtraDotByBuff, SQLite4Unity3d.SQLite3.ColumnString(stmt, 23));
        String2IntList(ref DotSetForDot, SQLite4Unity3d.SQLite3.ColumnString(stmt, 24));
        String2IntList(ref ExtraDotByDot, SQLite4Unity3d.SQLite3.ColumnString(stmt, 25));
        AddAnger = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 26);
        // Enum columns are stored as names and matched ignoring case. A blank or unknown name
        // makes Enum.Parse throw, and the fields after it stay unset.
        AttackType = (AttackType)Enum.Parse(typeof(AttackType), SQLite4Unity3d.SQLite3.ColumnString(stmt, 27), true);
        DamageType = (DamageType)Enum.Parse(typeof(DamageType), SQLite4Unity3d.SQLite3.ColumnString (stmt, 28), true);
        PhysDmgPercent_f = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 29);
        MagicDmgPercent_f = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 30);
        PhysDmg = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 31);
        MagicDmg = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 32);
        EffectType = (UnderControl)Enum.Parse(typeof(UnderControl), SQLite4Unity3d.SQLite3.ColumnString (stmt, 33), true);
        CtrlEffectId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 34);
        // LastTime is read as double and narrowed to float; no unit conversion happens here.
        LastTime = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 35);
        extraEffectType = (AttackExtraEffectType)Enum.Parse(typeof(AttackExtraEffectType), SQLite4Unity3d.SQLite3.ColumnString (stmt, 36), true);
        // extraEffectVals is kept as raw text and is not split into a list here.
        extraEffectVals = SQLite4Unity3d.SQLite3.ColumnString(stmt, 37);
        maxHitCount = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 38);
 		marksType = (MarksType)Enum.Parse(typeof(MarksType), SQLite4Unity3d.SQLite3.ColumnString (stmt, 39), true);
      	// The three mark values come from consecutive columns 40 to 42.
      	marksValue1 = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 40);
      	marksValue2 = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 41);
      	marksValue3 = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 42);
       	AddHurtByBodyState = (HurtByBodyStateType)Enum.Parse(typeof(HurtByBodyStateType), SQLite4Unity3d.SQLite3.ColumnString (stmt, 43), true);
       	AddHurtByBodyStateDmgPer = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 44);
       	AddHurtByBodyStateDmgVal = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 45);
       	hitBonusAdd = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 46);
       	gainEnergyId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 47);
       	// useEnergyId is parsed as a list, while gainEnergyId above is a single int.
       	String2IntList(ref useEnergyId, SQLite4Unity3d.SQLite3.ColumnString(stmt, 48));
       	// Column 49 is the last one read, so each row needs 50 columns.
       	TargetType = (SkillPhaseTargetType)Enum.Parse(typeof(SkillPhaseTargetType), SQLite4Unity3d.SQLite3.ColumnString (stmt, 49), true);
    }

}

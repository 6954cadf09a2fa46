/*
 * Holds one row of the skill configuration table and offers static lookups over the loaded rows.
 * OnGetValue fills every field from a prepared SQLite statement by fixed column ordinal. Along the
 * way it turns text columns into enums and lists and narrows double columns to float. GetRefData,
 * GetEnumerator and Foreach read rows through the CatConfigDataBase<RefSkill> base. An absent key
 * is logged and answered with a blank instance instead of null, so callers still run but see zero
 * numbers, null lists and zero-valued enums.
 */
using System;
using System.Collections.Generic;

[NeedToExportSqlite]
public class RefSkill : CatConfigDataBase<RefSkill> , IDirectSQLiteData
{
    [PrimaryKey]
    public int			Id;
    /// <summary>施放者ActorId</summary>
    public int          CasterId;
	public string		Icon;
    /// <summary>技能分类</summary>
    public SkillType	SkillType;
    /// <summary>技能CD</summary>
    public int			SkillCD;
    /// <summary>释放消耗主角技能点</summary>
    public int			CostTeamSkillEnerge;
    /// <summary>连击技能专用<连击技能共用ID></summary>
    public int			CumulativeTimes;
	public int			WarnEffectId;
	public int			WarningDuration;
	public int			Distance_f;
	/// <summary>对应的ANIM动作名</summary>
	public string		AnimatorStateName;
    /// <summary>是否有hit动画</summary>
    public int          BaseLayerAction;
    public string       RedEffectName;
    /// <summary>该技能需要的怒气</summary>
    public int          AngerRequirement;
    /// <summary>施放技能时的状态<该字段要改动可直接联系技术></summary>
    public EActorBodyState BodyState;
    /// <summary>技能移动速度</summary>
    public int          SkillMoveSpeed_f;
    public int          SkillRotSpeed_f;
    /// <summary>走线旋转速度</summary>
    public float        SkillRotConstSpeed_f;
    /// <summary>技能施放者身上带的Buff</summary>
    public List<int>	CasterBuff;
    /// <summary>技能施放者身上带的Dot</summary>
    public List<int>	CasterDot;
    /// <summary>技能施放者身上带的护盾</summary>
    public List<int>	CasterShields;
	/// <summary>分裂物类型</summary>
	public SplitType	SplitType;
	/// <summary>分裂物数量</summary>
	public int			SplitNum;
    /// <summary>分裂延时时间_f</summary>
    public int			SplitDelay_f;
    /// <summary>分裂存在时间_f</summary>
    public int			SplitDuration_f;
    /// <summary>召唤物索引</summary>
    public int          SummonId;
    /// <summary>持续时间(<0则一直存在)</summary>
    public int          SummonLifeTime;
    /// <summary>召唤生物的属性系数</summary>
    public float        SummonCoefficient;
    /// <summary>召唤物摆的位置(十字、相对横躺皇冠、相对竖躺皇冠)<三种摆法都要在本文件配置一个位置></summary>
    public List<float>  SummonPoses;
	/// <summary>强制施法，遇到主Actor禁止施放的条件也施放</summary>
	public bool			Force;
	/// <summary>技能AI应使用的中心点</summary>
	public PatternType	Pattern;
	/// <summary>技能描述(外键)</summary>
	public string		SkillDes;
	/// <summary>技能魔法效果(外键)</summary>
	public string		SkillEffect;
    /// <summary>技能名称(外键)</summary>
    public string		SkillNameKey;
	/// <summary>物理固伤</summary>
	public int			PhyFix;
	/// <summary>法术固伤</summary>
	public int			MagFix;
	/// <summary>伤害类型(物理、法术、虚拟)</summary>
	public SkillDmgType	SkillDmgType;
	/// <summary>施放技能怒气值增加</summary>
	public int			castIncrRageValue;
	/// <summary>技能范围类型</summary>
	public SkillRangeShowType skillRangeShowType;
	/// <summary>技能范围参数</summary>
	public List<string> skillRangeShowVals;
    /// <summary>挂载大招范围特效</summary>
    public string       effectOnShowRange;
	/// <summary>技能范围偏移量</summary>
	public float        SkillRangeShowOffset;
	/// <summary>技能范围持续时间</summary>
	public float        SkillRangeShowDuration;
	/// <summary>技能范围CC持续时间</summary>
	public float        SkillRangeShowwCCOffset;
    /// <summary>基础仇恨值</summary>
    public List<float>  BaseHatredVal;
    /// <summary>技能额外霸体值</summary>
    public float		AddSuperArmor;
    /// <summary>变身技能获取目标的heroId</summary>
    public int 			deformTargetHeroId;
    /// <summary>进入该技能后cd是否重置及清除额外的cd时间</summary>
    public int 			enterCdSkillId;
    /// <summary>技能仇恨值系数</summary>
    public List<float>  HatredValFix;
    /// <summary>技能针对兵种列表</summary>
    public List<ArmsType> restrainType;
    /// <summary>技能针对兵种伤害加成列表, null则所有类型都buff</summary>
    public List<float> restrainDamagePer;
	/// <summary>敌人死亡掉落物品</summary>
	public int			DropItemWhenKill;
    /// 掉落概率
    public float        DropItemRate;
    /// <summary>施法时间</summary>
    public float        CastTime;

    /// <summary>
    /// The empty constructor sets no field, so a fallback object from GetRefData has every list
    /// null and every number zero; readers of such a row must null-check list fields.
    /// </summary>
    public RefSkill()
    {
	}

	/// <summary>
	/// Never returns null. When GetDataByKey finds nothing for _id, the miss is logged with the key
	/// and a freshly constructed RefSkill is returned. For example, GetRefData(999) for an absent
	/// id yields an object whose Id is 0, not 999.
	/// </summary>
	public static RefSkill GetRefData (int _id)
	{
		RefSkill refData = null;

		refData = GetDataByKey(_id, true);

		if (refData == null)
		{
			CatDebugger.LogError(string.Format("RefSkill doesn't exist key : {0}", _id));
			refData = new RefSkill();
		}

		return refData;
	}

	/// <summary>
	/// Exposes the base class enumerator over all loaded rows; Foreach below walks it.
	/// </summary>
	public static IEnumerator<RefSkill> GetEnumerator()
	{
		return CatConfigDataBase<RefSkill>.GetEnumeratorT();
	}

	/// <summary>
	/// Visits rows in enumerator order. The callback returns true to stop early, so a search can
	/// break on its first match; returning false for every row walks the whole table.
	/// </summary>
	public static void Foreach(Func<RefSkill, bool> _cb)
	{
		IEnumerator<RefSkill> iter = GetEnumerator();
		while (iter.MoveNext())
		{
			RefSkill target = iter.Current;
			// The null test comes first, so _cb is never called with a null row.
			if (target != null && _cb(target)) break;
		}
	}

	/// <summary>
	/// Fills this object from the current row of a SQLite statement. Every field is read by a fixed
	/// column ordinal, from 0 to 53, so the table's column order must match these indices exactly.
	/// Inserting a column in the table shifts every later read.
	/// </summary>
	public void OnGetValue(IntPtr stmt)
	{
		Id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
		CasterId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 1);
        Icon = SQLite4Unity3d.SQLite3.ColumnString(stmt, 2);
		// Enum columns are stored as text and parsed ignoring case. Enum.Parse throws if the text
		// is empty, null or names no member. The exception leaves this call unfinished, with every
		// later field still unset.
		SkillType = (SkillType)Enum.Parse(typeof(SkillType), SQLite4Unity3d.SQLite3.ColumnString (stmt, 3), true);
		SkillCD = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 4);
		CostTeamSkillEnerge = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 5);
		CumulativeTimes = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 6);
		WarnEffectId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 7);
		WarningDuration = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 8);
		Distance_f = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 9);
		AnimatorStateName = SQLite4Unity3d.SQLite3.ColumnString(stmt, 10);
		BaseLayerAction = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 11);
        RedEffectName = SQLite4Unity3d.SQLite3.ColumnString(stmt, 12);
        AngerRequirement = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 13);
        BodyState = (EActorBodyState)Enum.Parse(typeof(EActorBodyState), SQLite4Unity3d.SQLite3.ColumnString(stmt, 14), true);
        SkillMoveSpeed_f = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 15);
        SkillRotSpeed_f = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 16);
        // Float columns come back from SQLite as double and are narrowed to float.
        SkillRotConstSpeed_f = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 17);
        // Each list column arrives as one string, and a base-class helper builds the list from it,
        // writing through ref into the field.
        String2IntList(ref CasterBuff, SQLite4Unity3d.SQLite3.ColumnString(stmt, 18));
        String2IntList(ref CasterDot, SQLite4Unity3d.SQLite3.ColumnString(stmt, 19));
        String2IntList(ref CasterShields, SQLite4Unity3d.SQLite3.ColumnString(stmt, 20));
		SplitType = (SplitType)Enum.Parse(typeof(SplitType), SQLite4Unity3d.SQLite3.ColumnString (stmt, 21), true);
		SplitNum = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 22);
		SplitDelay_f = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 23);
		SplitDuration_f = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 24);
        SummonId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 25);
        SummonLifeTime = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 26);
        SummonCoefficient = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 27);
        String2FloatList(ref SummonPoses, SQLite4Unity3d.SQLite3.ColumnString(stmt, 28));
        // Only the stored value 1 maps to true; 0, 2 or any other number gives false.
        Force = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 29) == 1 ? true : false;
        Pattern = (PatternType)Enum.Parse(typeof(PatternType), SQLite4Unity3d.SQLite3.ColumnString(stmt, 30), true);
        SkillDes = SQLite4Unity3d.SQLite3.ColumnString(stmt, 31);
        SkillEffect = SQLite4Unity3d.SQLite3.ColumnString(stmt, 32);
		SkillNameKey = SQLite4Unity3d.SQLite3.ColumnString(stmt, 33);
		PhyFix = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 34);
		MagFix = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 35);
		SkillDmgType = (SkillDmgType)Enum.Parse(typeof(SkillDmgType), SQLite4Unity3d.SQLite3.ColumnString (stmt, 36), true);
		castIncrRageValue = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 37);
		skillRangeShowType = (SkillRangeShowType)Enum.Parse(typeof(SkillRangeShowType), SQLite4Unity3d.SQLite3.ColumnString (stmt, 38), true);
		String2StringList(ref skillRangeShowVals, SQLite4Unity3d.SQLite3.ColumnString(stmt, 39));
        effectOnShowRange = SQLite4Unity3d.SQLite3.ColumnString(stmt, 40);
		SkillRangeShowOffset = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 41);
		SkillRangeShowDuration = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 42);
        SkillRangeShowwCCOffset = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 43);
        String2FloatList(ref BaseHatredVal, SQLite4Unity3d.SQLite3.ColumnString(stmt, 44));
		AddSuperArmor =  (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 45);
		deformTargetHeroId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 46);
		enterCdSkillId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 47);
        String2FloatList(ref HatredValFix, SQLite4Unity3d.SQLite3.ColumnString(stmt, 48));
        // Unlike the int, float and string list helpers, this generic helper is also handed the
        // ArmsType Type next to the text.
        String2List<ArmsType>(ref restrainType, SQLite4Unity3d.SQLite3.ColumnString(stmt, 49), typeof(ArmsType));
        String2FloatList(ref restrainDamagePer, SQLite4Unity3d.SQLite3.ColumnString(stmt, 50));
		DropItemWhenKill = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 51);
		DropItemRate = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 52);
		// Column 53 is the last one read, so each row must carry at least 54 columns.
		CastTime =  (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 53);
    }

}

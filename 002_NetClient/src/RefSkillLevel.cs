/*
 * Holds one row of the per-skill level table: base damage factors, four cost item id lists and
 * four count lists, growth rates, and buff and dot id lists. OnGetValue reads columns 0 to 40 by
 * ordinal. It parses Category and DmgType from text and builds UseList as a list of SkillUse
 * values. GetRefData looks a row up by id and falls back to a logged, empty instance whose lists
 * are all null. The rates marked as per ten-thousand are stored as raw integers, and nothing in
 * this class scales them.
 */
using System;
using System.Collections.Generic;

[NeedToExportSqlite]
public class RefSkillLevel : CatConfigDataBase<RefSkillLevel> , IDirectSQLiteData
{
	/// <summary>skillId</summary>
	[PrimaryKey]
	public int                  SkillId;
	/// <summary>角色id</summary>
	public int					HeroId;
	/// <summary>技能类型</summary>
	public SkillCategory		Category;
	/// <summary>伤害计算类型</summary>
	public SkillDmgType			DmgType;
	/// <summary>技能使用类型</summary>
	public List<SkillUse>		UseList;
	/// <summary>技能名称key</summary>
	public string				NameKey;
	/// <summary>技能描述</summary>
	public string				DescriptionKey;
	/// <summary>技能效果描述</summary>
	public string				EffectDescriptionKey;

	/// <summary>基础物攻系数-万分比</summary>
	public int					PhyPerBase;
	/// <summary>基础物攻固伤</summary>
	public int					PhyFixBase;
	/// <summary>基础魔攻系数-万分比</summary>
	public int					MagPerBase;
	/// <summary>基础魔攻固伤</summary>
	public int					MagFixBase;

	/// <summary>基础消耗物品id01</summary>
	public List<int>			CostIdList01;
	/// <summary>基础消耗物品id02</summary>
	public List<int>			CostIdList02;
	/// <summary>基础消耗物品id03</summary>
	public List<int>			CostIdList03;
	/// <summary>基础消耗物品id04</summary>
	public List<int>			CostIdList04;

	/// <summary>基础消耗物品数量01</summary>
	public List<int>			CostBaseNumList01;
	/// <summary>基础消耗物品数量02</summary>
	public List<int>			CostBaseNumList02;
	/// <summary>基础消耗物品数量03</summary>
	public List<int>			CostBaseNumList03;
	/// <summary>基础消耗物品数量04</summary>
	public List<int>			CostBaseNumList04;

	/// <summary>所有消耗物品数量 成长率-万分比</summary>
	public int					CostGrowthRate;
	/// <summary>物攻系数 成长率-万分比</summary>
	public int					PhyPerGrowthRate;
	/// <summary>魔攻系数 成长率-万分比</summary>
	public int					MagPerGrowthRate;
	/// <summary>物攻固伤 成长率-万分比</summary>
	public int					PhyFixGrowthRate;
	/// <summary>魔攻固伤 成长率-万分比</summary>
	public int					MagFixGrowthRate;
	/// <summary>rage成长-万分比</summary>
	public int					RageGrowthRate;
	/// <summary>大招伤害 成长率-万分比</summary>
	public int					SuperDmgGrowthRate;
	/// <summary>精灵能量值 成长率-万分比</summary>
	public int					TeamEnergyGrowthRate;
	/// <summary>技能冷却时间缩减 成长率-万分比</summary>
	public int					CoolDownGrowthRate;
	/// <summary>护盾类型</summary>
	public int					shieldType;
	/// <summary>持续时间(<0则一直存在)</summary>
    public int          		SummonLifeTime;
    /// <summary>召唤生物的属性系数(万份比)</summary>
    public int        			SummonCoefficient;
	/// <summary> 召唤生物的属性系数 成长率-万分比</summary>
	public int 					SummonGrowthRate;
	/// <summary> 持续时间(<0则一直存在) </summary>
	public int					LastTime;
	/// <summary> 额外伤害大BUFF额外增加伤害系数(万份比) </summary>
	public int					ExtraDamageByDot_f;

	/// <summary>(用于拼接字符串)被施加的buff</summary>
	public List<int>			showBuffParam;
	/// <summary>(用于拼接字符串)被施加的dot</summary>
	public List<int>			showDotParam;
	/// <summary>施放时造成钭次的buff+不会叠加</summary>
	public List<int>			TargetBuffs;
	/// <summary>施放时角色中是否有这个buff</summary>
	public List<int>			CasterBuffs;
	/// <summary>施放时造成的Dot</summary>
	public List<int>			TargetDots;
	/// <summary>施放时角色中是否有这个dot</summary>
	public List<int>			CasterDots;

    /// <summary>
    /// The empty constructor sets nothing, so the fallback object from GetRefData has SkillId 0,
    /// zero rates and null lists.
    /// </summary>
    public RefSkillLevel()
    {
	}

	/// <summary>
	/// Never returns null. A missing _id is logged and answered with a new empty instance, so
	/// callers reading its lists must expect null.
	/// </summary>
	public static RefSkillLevel GetRefData (int _id)
	{
		RefSkillLevel refData = null;

		refData = GetDataByKey(_id, true);

		if (refData == null)
		{
			CatDebugger.LogError(string.Format("RefSkillLevel doesn't exist key : {0}", _id));
			refData = new RefSkillLevel();
		}

		return refData;
	}

	/// <summary>
	/// Reads the current statement row into the fields by column index 0 to 40, and the table's
	/// column order must match. A text value that names no enum member makes Enum.Parse throw
	/// before later columns are read.
	/// </summary>
	public void OnGetValue(IntPtr stmt)
	{
		SkillId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
		HeroId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 1);
		// Category and DmgType are stored as names and matched ignoring case.
		Category = (SkillCategory)Enum.Parse(typeof(SkillCategory), SQLite4Unity3d.SQLite3.ColumnString (stmt, 2), true);
		DmgType = (SkillDmgType)Enum.Parse(typeof(SkillDmgType), SQLite4Unity3d.SQLite3.ColumnString (stmt, 3), true);
		// The generic list helper receives the SkillUse type alongside the text of column 4.
		String2List<SkillUse>(ref UseList, SQLite4Unity3d.SQLite3.ColumnString(stmt, 4), typeof(SkillUse));
		NameKey = SQLite4Unity3d.SQLite3.ColumnString(stmt, 5);
		DescriptionKey = SQLite4Unity3d.SQLite3.ColumnString(stmt, 6);
		EffectDescriptionKey = SQLite4Unity3d.SQLite3.ColumnString(stmt, 7);
		PhyPerBase = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 8);
		PhyFixBase = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 9);
		MagPerBase = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 10);
		MagFixBase = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 11);
		// Columns 12 to 15 hold the four item id lists, and columns 16 to 19 hold the four count
		// lists, in the same 01 to 04 order as the field names.
		String2IntList(ref CostIdList01, SQLite4Unity3d.SQLite3.ColumnString(stmt, 12));
		String2IntList(ref CostIdList02, SQLite4Unity3d.SQLite3.ColumnString(stmt, 13));
		String2IntList(ref CostIdList03, SQLite4Unity3d.SQLite3.ColumnString(stmt, 14));
		String2IntList(ref CostIdList04, SQLite4Unity3d.SQLite3.ColumnString(stmt, 15));
		String2IntList(ref CostBaseNumList01, SQLite4Unity3d.SQLite3.ColumnString(stmt, 16));
		String2IntList(ref CostBaseNumList02, SQLite4Unity3d.SQLite3.ColumnString(stmt, 17));
		String2IntList(ref CostBaseNumList03, SQLite4Unity3d.SQLite3.ColumnString(stmt, 18));
		String2IntList(ref CostBaseNumList04, SQLite4Unity3d.SQLite3.ColumnString(stmt, 19));
		// The growth rates in columns 20 to 28 are kept as raw integers, exactly as stored.
		CostGrowthRate = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 20);
		PhyPerGrowthRate = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 21);
		MagPerGrowthRate = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 22);
		PhyFixGrowthRate = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 23);
		MagFixGrowthRate = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 24);
		RageGrowthRate = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 25);
		SuperDmgGrowthRate = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 26);
		TeamEnergyGrowthRate = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 27);
		CoolDownGrowthRate = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 28);
		shieldType = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 29);
		SummonLifeTime = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 30);
		// SummonCoefficient is an int here, read with ColumnInt, unlike the float field of the
		// same name in RefSkill.
		SummonCoefficient = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 31);
		SummonGrowthRate = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 32);
		LastTime = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 33);
		ExtraDamageByDot_f = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 34);
		// The six id lists from column 35 onward are each parsed from their own text column.
		String2IntList(ref showBuffParam, SQLite4Unity3d.SQLite3.ColumnString(stmt, 35));
		String2IntList(ref showDotParam, SQLite4Unity3d.SQLite3.ColumnString(stmt, 36));
		String2IntList(ref TargetBuffs, SQLite4Unity3d.SQLite3.ColumnString(stmt, 37));
		String2IntList(ref CasterBuffs, SQLite4Unity3d.SQLite3.ColumnString(stmt, 38));
		String2IntList(ref TargetDots, SQLite4Unity3d.SQLite3.ColumnString(stmt, 39));
		// Column 40 is the last one read, so each row needs 41 columns.
		String2IntList(ref CasterDots, SQLite4Unity3d.SQLite3.ColumnString(stmt, 40));
    }

}

/*
 * Holds one rank of craft essence growth: the attribute coefficient, step and level, the
 * experience needed and granted, the level-up costs, whether a breakthrough is needed, and the
 * breakthrough costs. Rows are keyed by Rank and filled column by column in OnGetValue. GetRefData
 * logs an error and returns an empty instance for a missing rank.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[NeedToExportSqlite]
public class RefCraftEssenceRank : CatConfigDataBase<RefCraftEssenceRank> ,IDirectSQLiteData
{
	[PrimaryKey]
	public int Rank;	//rank等级
	public int BaseAttributeCoefficient;	//基础属性提升系数（百分比）
	public int Steps;	//阶
	public int Level;	//等级
	public int NeedExp;	//升级所需经验
	public List<int> LvUpCostType;	//升级消耗类型
	public List<int> LvUpCostValue;	//升级消耗值
	public int NormalExp;	//升级给予经验
	public int CritExp;	//暴击经验
	public bool NeedBreak;	//是否需要突破
	public List<int> BreakCostType;	//突破消耗类型
	public List<int> BreakCostValue;	//突破消耗值
	
	public static RefCraftEssenceRank GetRefData(int _id)
	{
		RefCraftEssenceRank refData = null;
		refData = GetDataByKey(_id, true);
	
		if(refData == null)
		{
			CatDebugger.LogError(string.Format("RefCraftEssenceRank  doesn't exist key : {0}", _id));
			refData = new RefCraftEssenceRank();
		}
	
		return refData;
	}

	public void OnGetValue(IntPtr stmt)
	{
		Rank = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
		BaseAttributeCoefficient = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 1);
		Steps = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2);
		Level = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 3);
		NeedExp = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 4);
		String2IntList(ref LvUpCostType, SQLite4Unity3d.SQLite3.ColumnString(stmt, 5));
		String2IntList(ref LvUpCostValue, SQLite4Unity3d.SQLite3.ColumnString(stmt, 6));
		NormalExp = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 7);
		CritExp = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 8);
		// Only the integer 1 maps to true; 0, any other number, or a NULL column (which SQLite
		// reads as 0) gives false.
		NeedBreak = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 9) == 1;
		String2IntList(ref BreakCostType, SQLite4Unity3d.SQLite3.ColumnString(stmt, 10));
		String2IntList(ref BreakCostValue, SQLite4Unity3d.SQLite3.ColumnString(stmt, 11));
	}
}

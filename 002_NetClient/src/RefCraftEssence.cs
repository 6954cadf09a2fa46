/*
 * Holds one craft essence definition: activation costs, the heroes it applies to, base attributes
 * and per-step effects, each kept as a list parsed from a text column. GetCraftEssence logs an
 * error and returns an empty instance for an unknown id. GetCount reports how many rows the base
 * class holds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[NeedToExportSqlite]
public class RefCraftEssence : CatConfigDataBase<RefCraftEssence> ,IDirectSQLiteData
{
	[PrimaryKey]
	public int ID;	//唯一ID
	public string Name;	//名称
	public List<int> ActivateCostType;	//激活消耗类型
	public List<int> ActivateCostValue;	//激活消耗值
	public List<int> HeroList;	//激活英雄列表
	public List<string> BaseAttributeType;	//基础属性
	public List<int> BaseAttributeValue;	//基础属性值
	public List<string> StepsEffectType;	//阶效果类型
	public List<int> StepsEffectValue;	//阶效果值
	public List<string> StepsEffectDescription;	//阶效果描述


	public static RefCraftEssence GetCraftEssence(int _id)
	{
		RefCraftEssence refData = null;
		refData = GetDataByKey(_id, true);
		
		if(refData == null)
		{
			CatDebugger.LogError(string.Format("no CraftEssence id -> {0}", _id));
			refData = new RefCraftEssence();
		}
		
		return refData;
	}

	public static int GetCount()
	{
		// Delegates to the base class's row count and exposes it under a public name.
		return Count();
	}

	public void OnGetValue(IntPtr stmt)
	{
		ID = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
		Name = SQLite4Unity3d.SQLite3.ColumnString(stmt, 1);
		// Cost types and cost values come from separate columns, and nothing here checks that the
		// two lists have the same length.
		String2IntList(ref ActivateCostType, SQLite4Unity3d.SQLite3.ColumnString(stmt, 2));
		String2IntList(ref ActivateCostValue, SQLite4Unity3d.SQLite3.ColumnString(stmt, 3));
		String2IntList(ref HeroList, SQLite4Unity3d.SQLite3.ColumnString(stmt, 4));
		String2StringList(ref BaseAttributeType, SQLite4Unity3d.SQLite3.ColumnString(stmt, 5));
		String2IntList(ref BaseAttributeValue, SQLite4Unity3d.SQLite3.ColumnString(stmt, 6));
		String2StringList(ref StepsEffectType, SQLite4Unity3d.SQLite3.ColumnString(stmt, 7));
		String2IntList(ref StepsEffectValue, SQLite4Unity3d.SQLite3.ColumnString(stmt, 8));
		String2StringList(ref StepsEffectDescription, SQLite4Unity3d.SQLite3.ColumnString(stmt, 9));
	}
}

/*
 * Describes one damage-over-time entry: its DotType, the low-tier damage and parameter factors,
 * and a list of growth factors. GetRefData logs an error and returns an empty instance when the id
 * is missing. IsValidDot checks whether an id exists by scanning all rows, and GetEnumerator
 * exposes the base-class enumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[NeedToExportSqlite]
public class RefDotInfo : CatConfigDataBase<RefDotInfo> ,IDirectSQLiteData
{
	[PrimaryKey]
	public int Id;	//唯一ID
	public DotType Type;	//DOT类型
	public int DmgPer;	//低阶伤害系数
	public int ParamPer;	//低阶参数系数
	public List<int> growthFactors;	//成长系数记录（低阶伤害-低阶参数-高阶伤害-高阶参数）

	public static RefDotInfo GetRefData(int _id)
	{
		RefDotInfo refData = null;
		refData = GetDataByKey(_id, true);
		
		if(refData == null)
		{
			CatDebugger.LogError(string.Format("RefDotInfo doesn't exist key : {0}", _id));
			refData = new RefDotInfo();
		}
		
		return refData;
	}

	public static bool IsValidDot(int _id)
	{
		bool valid = false;
		RefDotInfo[] refData = GetAll();

		// Compares the id against each row until a match is found, so the cost grows with table
		// size; an id with no row returns false without logging.
		foreach(var item in refData)
		{
			if(item.Id == _id)
			{
				valid = true;
				break;
			}
		}

		return valid;
	}

	public static IEnumerator<RefDotInfo> GetEnumerator()
	{
		return GetEnumeratorT();
	}

	public void OnGetValue(IntPtr stmt)
	{
		Id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
		Type = (DotType)Enum.Parse(typeof(DotType), SQLite4Unity3d.SQLite3.ColumnString(stmt, 1), true);
		DmgPer = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2);
		ParamPer = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 3);
		String2IntList(ref growthFactors, SQLite4Unity3d.SQLite3.ColumnString(stmt, 4));
	}
}

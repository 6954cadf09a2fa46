/*
 * Maps one SQLite row per ActorID to soul-level cost and attribute data, with four list columns
 * parsed from text by base-class helpers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Object = System.Object;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefSoulLevel : CatConfigDataBase<RefSoulLevel>, IDirectSQLiteData
{
	[PrimaryKey]
	public int ActorID;
	public int SoulLevel;
	public int CostType;
	public int CostCount;
	public List<int> AttributeType;
	public List<int> AttributeValue;
	public List<int> SpecialAttributeType;
	public List<int> SpecialAttributeValue;

	/// <summary>
	/// On a missing key this logs and returns a new empty instance. Its four lists stay null
	/// because only OnGetValue fills them.
	/// </summary>
	public static RefSoulLevel GetRefData (int _id)
	{
		RefSoulLevel mRefData = null;

		mRefData = GetDataByKey (_id);
		if (mRefData == null)
		{
			CatDebugger.LogError(string.Format ("RefSoulLevel doesn't exist key : {0}", _id));
			mRefData = new RefSoulLevel();
		}

	    return mRefData;
    }

    public void OnGetValue(IntPtr stmt)
    {
		ActorID = SQLite3.ColumnInt (stmt, 0);
		SoulLevel = SQLite3.ColumnInt (stmt, 1);
		CostType = SQLite3.ColumnInt (stmt, 2);
		CostCount = SQLite3.ColumnInt (stmt, 3);

		// The list fields are passed by ref, so the helper may assign a new list to each field
		// from text columns 4 to 7.
		String2IntList(ref AttributeType, SQLite3.ColumnString (stmt, 4));
        String2IntList(ref AttributeValue, SQLite3.ColumnString(stmt, 5));
        String2IntList(ref SpecialAttributeType, SQLite3.ColumnString(stmt, 6));
        String2IntList(ref SpecialAttributeValue, SQLite3.ColumnString(stmt, 7));
	}
}

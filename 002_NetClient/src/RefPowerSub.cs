/*
 * Holds one first-level combat power guide entry: its type, a spare note and an ordered list of
 * second-level index ids, read from one SQLite row. The class also offers lookup by id and the
 * table's row count.
 */
using LitJson;
using SQLite4Unity3d;
using System;
using System.Collections.Generic;
using UnityEngine;


//< sqlite_data
[NeedToExportSqlite]
public class RefPowerSub :
    CatConfigDataBase<RefPowerSub>,
    IDirectSQLiteData
{
	// - gen data start -
	/// <summary>
	///  ID
	/// </summary>
	[PrimaryKey]
	public int id;
	/// <summary>
	///  战力一级指引类型
	/// </summary>
	public CombatPowerFristGuideType type;
	/// <summary>
	///  备用说明
	/// </summary>
	public string des;
	/// <summary>
	///  二级索引列表规则按顺序生成
	/// </summary>
	public List<int> index = new List<int>();
	
	public static RefPowerSub GetRefData ( int _id )
	{
        RefPowerSub _data = null;
        _data = CatConfigDataBase<RefPowerSub>.GetDataByKey( _id, true);
        // A missing id logs an error and returns a blank object whose index is an empty list
        // rather than null, because of the field initializer.
        if (_data == null)
        {
            CatDebugger.LogError(string.Format("RefPowerSub doesn't exist key : {0}", _id));
            _data = new RefPowerSub();
        }
        return _data;

	}

    public void OnGetValue(IntPtr stmt)
    {
        id = SQLite3.ColumnInt( stmt, 0);
        // The guide type is stored as a member name and parsed ignoring case; an unknown name
        // throws.
        type = (CombatPowerFristGuideType)Enum.Parse(typeof(CombatPowerFristGuideType), SQLite3.ColumnString(stmt, 1), true);
        des = SQLite3.ColumnString( stmt, 2);
        String2IntList(ref index, SQLite3.ColumnString(stmt, 3));
    }
	
	/// <summary>
	/// Returns the row count that CatConfigDataBase holds for this type, which can be used to walk
	/// ids or size lists.
	/// </summary>
	public static int GetCount ( )
	{
        return CatConfigDataBase<RefPowerSub>.Count();

	}

	// - gen data end -
}
//> sqlite_data

/*
 * Holds one row of the materials synthesis table, keyed by ItemID. OnGetValue fills the row column
 * by column from a SQLite statement. Rows are fetched by key, or walked through the enumerator
 * shared by CatConfigDataBase.
 */
using LitJson;
using SQLite4Unity3d;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


//< sqlite_data
[NeedToExportSqlite]
public class RefMaterialsSynthesis :
    CatConfigDataBase<RefMaterialsSynthesis>,
    IDirectSQLiteData
{
	// - gen data start -
	/// <summary>
	///  物品ID
	/// </summary>
	[PrimaryKey]
	public int ItemID;
	/// <summary>
	///  是否可用
	/// </summary>
	public bool Enable;
	/// <summary>
	///  物品合成类型
	/// </summary>
	public int Type;
	/// <summary>
	///  展示权重
	/// </summary>
	public int Weight;
	
	public static RefMaterialsSynthesis GetRefData ( int id )
	{
        RefMaterialsSynthesis  _data = null  ;
        _data = CatConfigDataBase<RefMaterialsSynthesis>.GetDataByKey( id, true) ;
        // Unlike the other lookups in these classes, a missing key logs nothing and comes back as
        // null, so callers must check for null before reading any field.
        if ( _data == null)
        {
            _data = null ;
        }
        return _data;

	}
	public static IEnumerator< RefMaterialsSynthesis> GetEnumerator ()
	{
		    
            return CatConfigDataBase<RefMaterialsSynthesis>.GetEnumeratorT();
	}

    public void OnGetValue(IntPtr stmt)
    {
        ItemID = SQLite3.ColumnInt( stmt, 0);
        // Only a stored 1 counts as enabled; 0, 2 or any other integer gives false.
        Enable = SQLite3.ColumnInt( stmt, 1) == 1;
        Type = SQLite3.ColumnInt( stmt, 2);
        Weight = SQLite3.ColumnInt( stmt, 3);
    }

	// - gen data end -
}
//> sqlite_data

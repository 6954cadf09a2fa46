/*
 * Holds one mystery store item row: its ID, the black market building level that opens it and its
 * item type. OnGetValue reads the row from SQLite and GetRefData looks it up by ID.
 */
using LitJson;
using SQLite4Unity3d;
using System;
using UnityEngine;


//< sqlite_data
[NeedToExportSqlite]
public class RefMysteryStoreItem :
    CatConfigDataBase<RefMysteryStoreItem>,
    IDirectSQLiteData
{
	// - gen data start -
	/// <summary>
	///  物资ID
	/// </summary>
	[PrimaryKey]
	public int ID;
	/// <summary>
	///  开启需要黑市的等级
	/// </summary>
	public int BuildingLevel;
	/// <summary>
	///  商品类型
	/// </summary>
	public MysteryStoreItemType Type;
	
	public static RefMysteryStoreItem GetRefData ( int id )
	{
        RefMysteryStoreItem _data = null;
        _data = CatConfigDataBase<RefMysteryStoreItem>.GetDataByKey( id, true);
        // A missing ID logs an error and returns a blank object, so callers get ID 0,
        // BuildingLevel 0 and the enum's zero value rather than null.
        if (_data == null)
        {
            CatDebugger.LogError(string.Format("RefMysteryStoreItem doesn't exist key : {0}", id));
            _data = new RefMysteryStoreItem();
        }
        return _data;

	}

    public void OnGetValue(IntPtr stmt)
    {
        ID = SQLite3.ColumnInt( stmt, 0);
        BuildingLevel = SQLite3.ColumnInt( stmt, 1);
        // The type column holds an enum member name matched ignoring case; an unknown name throws.
        Type = (MysteryStoreItemType)Enum.Parse(typeof(MysteryStoreItemType), SQLite3.ColumnString(stmt, 2), true);
    }

	// - gen data end -
}
//> sqlite_data

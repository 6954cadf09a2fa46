/*
 * Maps an Id to a label string read from a SQLite row. When the key is missing, GetRefData returns
 * a new instance with Id 0 and a null label instead of null.
 */
using System;
using UnityEngine;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefActivityActiveLable : CatConfigDataBase<RefActivityActiveLable>, IDirectSQLiteData {
    /// <summary>
    /// Id
    /// </summary>
    [PrimaryKey]
    public int Id;
    /// <summary>
    /// ActivityLable
    /// </summary>
    public String ActivityLable;


	public RefActivityActiveLable() {
		
	}

	public static RefActivityActiveLable GetRefData(int _id) {
		RefActivityActiveLable data = null;
        data = GetDataByKey(_id);
        if (data== null) {
            data = new RefActivityActiveLable();

        }
		return data;
	}


	public void OnGetValue(IntPtr stmt) {
		Id = SQLite3.ColumnInt(stmt, 0);
		ActivityLable = SQLite3.ColumnString(stmt, 1);
	}
}

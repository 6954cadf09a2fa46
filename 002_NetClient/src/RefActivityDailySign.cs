using System;
using UnityEngine;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefActivityDailySign : CatConfigDataBase<RefActivityDailySign>, IDirectSQLiteData {
    /// <summary>
    /// SignId
    /// </summary>
    [PrimaryKey]
    public int SignId;
    /// <summary>
    /// Type
    /// </summary>
    public String Type;
    /// <summary>
    /// uniformId
    /// </summary>
    public int uniformId;
    /// <summary>
    /// count
    /// </summary>
    public int count;
    /// <summary>
    /// vipLevel
    /// </summary>
    public int vipLevel;
    /// <summary>
    /// heroSlot
    /// </summary>
    public int heroSlot;

	public RefActivityDailySign() {
		
	}

	/// <summary>
	/// A missing id yields an empty record whose fields are all zero or null.
	/// </summary>
	public static RefActivityDailySign GetRefData(int _id) {
        RefActivityDailySign data = null;
        data = GetDataByKey(_id);
        if (data== null) {
            data = new RefActivityDailySign();

        }
        return data;
	}

	public void OnGetValue(IntPtr stmt) {
	    SignId = SQLite3.ColumnInt(stmt, 0);
	    Type = SQLite3.ColumnString(stmt, 1);
	    uniformId = SQLite3.ColumnInt(stmt, 2);
	    count = SQLite3.ColumnInt(stmt, 3);
	    vipLevel = SQLite3.ColumnInt(stmt, 4);
	    heroSlot = SQLite3.ColumnInt(stmt, 5);
	}
}

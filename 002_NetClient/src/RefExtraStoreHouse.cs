/*
 * Holds one extra-storehouse configuration row with an actor id, hit points, a scene position id,
 * a run time, and item id and item count lists. OnGetValue fills the row from a SQLite statement,
 * and GetRefData fetches it by id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefExtraStoreHouse : CatConfigDataBase<RefExtraStoreHouse> , IDirectSQLiteData
{
    [PrimaryKey]
    public int id;
   
    public int actorId;
   
    public int Hp;
 
    public int scenePosId;
   
    public float runTime;
   
    public List<int> itemId;
   
    public List<int> itemNum;

    public RefExtraStoreHouse() { }

    /// <summary>
    /// A missing id only logs a warning and returns null, unlike several sibling tables that
    /// substitute a default instance, so callers must check the result.
    /// </summary>
    public static RefExtraStoreHouse GetRefData(int _id)
    {
        RefExtraStoreHouse data = null;

        data = GetDataByKey(_id);

        if (data == null)
        {
            CatDebugger.LogWarning(string.Format("RefExtraStoreHouse doesn't exist key : {0}", _id));
        }
        return data;
    }

    public void OnGetValue(System.IntPtr stmt)
    {
        this.id = SQLite3.ColumnInt(stmt, 0);
        this.actorId = SQLite3.ColumnInt(stmt, 1);
        this.Hp = SQLite3.ColumnInt(stmt, 2);
        this.scenePosId = SQLite3.ColumnInt(stmt, 3);
        // The run time is stored as a double and narrowed to float.
        this.runTime = (float)SQLite3.ColumnDouble(stmt, 4);
        String2IntList(ref this.itemId, SQLite3.ColumnString(stmt, 5));
        String2IntList(ref this.itemNum, SQLite3.ColumnString(stmt, 6));
    }
}

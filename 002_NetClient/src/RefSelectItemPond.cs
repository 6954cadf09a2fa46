/*
 * An item pond row holds item ids and item counts, each parsed from its own column. Nothing here
 * checks that both lists have the same length, and a missing id is not replaced.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefSelectItemPond : CatConfigDataBase<RefSelectItemPond>, IDirectSQLiteData
{
    [PrimaryKey]
    public int Id;
    public List<int> ItemIdList;
    public List<int> ItemCountList;

    static public RefSelectItemPond GetRefData(int _id)
    {
        return GetDataByKey(_id, true);
    }

    public void OnGetValue(IntPtr stmt)
    {
        Id = SQLite3.ColumnInt(stmt, 0);
        String2IntList(ref ItemIdList, SQLite3.ColumnString(stmt, 1));
        String2IntList(ref ItemCountList, SQLite3.ColumnString(stmt, 2));
    }
}

/*
 * Holds one resource table row read from SQLite, with a cost in gold and in a second currency and
 * a reward item list for each. GetRefData looks rows up by id, and OnGetValue fills the fields
 * from a prepared statement.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefResourceBack : CatConfigDataBase<RefResourceBack>, IDirectSQLiteData
{
    [PrimaryKey]
    public int id;
    public RetrieveType type;
    public int level;
    public int goldCost;
    public int dimCost;
    public List<int> goldRwardItemIds;
    public List<int> goldRewardItemNum;
    public string name;
    public string des;
    public List<int> dimRewardItemIds;
    public List<int> dimRewardItemNum;

    static public RefResourceBack GetRefData(int _id)
    {
        // A missing id is logged and replaced by a fresh instance, so callers get id 0, zero costs
        // and null lists instead of null.
        var refData = GetDataByKey(_id, true);
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("RefResBackCost doesn't exist key : {0}", _id));
            refData = new RefResourceBack();
        }
        return refData;
    }

    public void OnGetValue(IntPtr stmt)
    {
        id = SQLite3.ColumnInt(stmt, 0);
        // Enum.Parse ignores case here and throws if the text names no RetrieveType member.
        type = (RetrieveType)Enum.Parse(typeof(RetrieveType), SQLite3.ColumnString(stmt, 1), true);
        level = SQLite3.ColumnInt(stmt, 2);
        goldCost = SQLite3.ColumnInt(stmt, 3);
        dimCost = SQLite3.ColumnInt(stmt, 4);
        // Column indexes are fixed, so the table's column order must match these reads.
        String2IntList(ref goldRwardItemIds, SQLite3.ColumnString(stmt, 5));
        String2IntList(ref goldRewardItemNum, SQLite3.ColumnString(stmt, 6));
        name = SQLite3.ColumnString(stmt, 7);
        des = SQLite3.ColumnString(stmt, 8);
        String2IntList(ref dimRewardItemIds, SQLite3.ColumnString(stmt, 9));
        String2IntList(ref dimRewardItemNum, SQLite3.ColumnString(stmt, 10));
    }
}

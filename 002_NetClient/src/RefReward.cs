using System;
using System.Collections.Generic;
using SQLite4Unity3d;

/// <summary>
/// 奖励表
/// The items a reward gives, each with its least count (paired by index).
/// </summary>
[NeedToExportSqlite]
public class RefReward : CatConfigDataBase<RefReward>, IDirectSQLiteData
{
    [PrimaryKey]
    public int Id;
    public List<int> ItemList = new List<int>();
    public List<int> ItemCountMinList = new List<int>();

    public RefReward()
    {
    }

    /// <summary>
    /// Never returns null: a missing id is logged and gives a reward with no items.
    /// </summary>
    public static RefReward GetRefData(int _id)
    {
        RefReward data = CatConfigDataBase<RefReward>.GetDataByKey(_id, true);
        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefReward doesn't exist key : {0}", _id));
            data = new RefReward();
        }
        return data;
    }

    public void OnGetValue(IntPtr stmt)
    {
        Id = SQLite3.ColumnInt(stmt, 0);
        String2IntList(ref ItemList, SQLite3.ColumnString(stmt, 1));
        String2IntList(ref ItemCountMinList, SQLite3.ColumnString(stmt, 2));
    }
}

using System;
using System.Collections.Generic;
using SQLite4Unity3d;

/// <summary>
/// 夺宝碎片表
/// An item composed from shards (requireShardId), with the chance, in ten-thousandths,
/// of robbing a shard from a robot (plunderNpc) or a player (plunderPlayer). Base rows are shown
/// even when no shard is owned.
/// </summary>
[NeedToExportSqlite]
public class RefRobFragmentData : CatConfigDataBase<RefRobFragmentData>, IDirectSQLiteData
{
    [PrimaryKey]
    public int id;
    public int compoundItem;                                //合成物品
    public List<int> requireShardId = new List<int>();      //所需碎片
    public bool isBase;
    public int plunderNpc;
    public int plunderPlayer;

    public RefRobFragmentData()
    {
    }

    /// <summary>
    /// Never returns null: a missing id is logged and gives a blank row.
    /// </summary>
    public static RefRobFragmentData GetRefData(int _id)
    {
        RefRobFragmentData data = CatConfigDataBase<RefRobFragmentData>.GetDataByKey(_id, true);
        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefRobFragmentData doesn't exist key : {0}", _id));
            data = new RefRobFragmentData();
        }
        return data;
    }

    public static IEnumerator<RefRobFragmentData> GetEnumerator()
    {
        return CatConfigDataBase<RefRobFragmentData>.GetEnumeratorT();
    }

    /// <summary>
    /// This row's id when _fragmentId is one of its shards, else -1.
    /// </summary>
    public int GetDataIdforFragmentId(int _fragmentId)
    {
        return requireShardId.Contains(_fragmentId) ? id : -1;
    }

    public void OnGetValue(IntPtr stmt)
    {
        id = SQLite3.ColumnInt(stmt, 0);
        compoundItem = SQLite3.ColumnInt(stmt, 1);
        String2IntList(ref requireShardId, SQLite3.ColumnString(stmt, 2));
        isBase = SQLite3.ColumnInt(stmt, 3) == 1;
        plunderNpc = SQLite3.ColumnInt(stmt, 4);
        plunderPlayer = SQLite3.ColumnInt(stmt, 5);
    }
}

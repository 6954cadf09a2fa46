/*
 * Config row for an equipment shard item: the equipment it combines into, how many shards that
 * takes, and the gold and diamond cost. It is filled from SQLite and looked up by shard item ID.
 */
using System;
using SQLite4Unity3d;

/// <summary>
/// 装备碎片注册表
/// </summary>
[NeedToExportSqlite]
public class RefEquipShard : CatConfigDataBase<RefEquipShard>, IDirectSQLiteData
{

    [PrimaryKey]
    public int ItemID;
    /// <summary>
    /// 碎片对应装备的ID
    /// </summary>
    public int EquipID;
    /// <summary>
    /// 合成装备所需的数量
    /// </summary>
    public int ShardCount;
    /// <summary>
    /// 花费的金钱
    /// </summary>
    public int CostGold;
    /// <summary>
    /// 花费的钻石
    /// </summary>
    public int CostDiamond;


    public RefEquipShard()
    {

    }

    public static RefEquipShard GetRefdata(int _id)
    {

        RefEquipShard equipShard = new RefEquipShard();
        equipShard = CatConfigDataBase<RefEquipShard>.GetDataByKey(_id);
        // A missing ID is logged and answered with a new default instance rather than null.
        if (equipShard == null)
        {
            CatDebugger.LogError(string.Format("RefEquipShard doesn't exist key : {0}", _id));
            equipShard = new RefEquipShard();
        }
        return equipShard;
    }

    public void OnGetValue(IntPtr stmt)
    {
        // Columns 0 to 4 map to the fields in declared order.
        ItemID = SQLite3.ColumnInt(stmt, 0);
        EquipID = SQLite3.ColumnInt(stmt, 1);
        ShardCount = SQLite3.ColumnInt(stmt, 2);
        CostGold = SQLite3.ColumnInt(stmt, 3);
        CostDiamond = SQLite3.ColumnInt(stmt, 4);
    }
}

/*
 * Holds one bounty-challenge row: its id, entry cost and reward id, loaded from SQLite. GetRefData
 * returns null for an unknown id and logs nothing, unlike most lookups of this kind.
 */
using SQLite4Unity3d;
using System;
/// <summary>
/// boss胜负赏金获得配置
/// Table:RefBossRaidBounty
/// </summary>
[NeedToExportSqlite()]
public class RefBossRaidBounty : CatConfigDataBase<RefBossRaidBounty>, IDirectSQLiteData
{
  [PrimaryKey()] public int id; //赏金挑战序号
  public int cost; //入场费消耗天ceStone数
  public int rewardId; //奖励编号（Boss趴对应的奖励编号均在这里）

  public static RefBossRaidBounty GetRefData(int _id)
  {
    RefBossRaidBounty refData = null;

    refData = GetDataByKey(_id);
    return refData;
  }

  public void OnGetValue(System.IntPtr stmt)
  {
    id = SQLite3.ColumnInt(stmt, 0);
    cost = SQLite3.ColumnInt(stmt, 1);
    rewardId = SQLite3.ColumnInt(stmt, 2);
  }
}

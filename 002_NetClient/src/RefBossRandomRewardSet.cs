/*
 * Holds one boss random-reward entry: the boss id, item id, item count and a boss level limit,
 * loaded from SQLite. GetRefdata logs an unknown id and returns an empty instance.
 * GetAllRefdataByBossId groups row ids by boss id in a static dictionary that is built on its
 * first call and never rebuilt afterwards.
 */
using System.Collections.Generic;
using SQLite4Unity3d;
using System;

/// <summary>
/// Boss随机奖励库
/// Table:RefBossRandomRewardSet
/// </summary>
[NeedToExportSqlite()]
public class RefBossRandomRewardSet : CatConfigDataBase<RefBossRandomRewardSet>, IDirectSQLiteData
{
  [PrimaryKey()]
  public int id; //序号
  public int bossId; //BossID
  public int itemId; //奖励的物品ID
  public int count; //奖励的物品数量
  public int bossLevelLimit; //该boss当前最大等级限制，小于此等级的boss掉落物品

  /// <summary>
  /// Maps a bossId to the ids of its reward rows, in GetAll order. It stays null until
  /// GetAllRefdataByBossId first runs.
  /// </summary>
  private static Dictionary<int, List<int>> bossIdRefdataDict;
  public static RefBossRandomRewardSet GetRefdata(int _id)
  {
    RefBossRandomRewardSet refData = null;
    refData = GetDataByKey(_id);
    if (refData == null)
    {
      CatDebugger.LogError(string.Format("RefBossRandomRewardSet doesn't exist key : {0}", _id));
      refData = new RefBossRandomRewardSet();
    }
    return refData;
  }

  /// <summary>
  /// 根据bossid获取随机奖励id列表
  /// </summary>
  public static List<int> GetAllRefdataByBossId(int _buildingId)
  {
    List<int> list = null;

    RefBossRandomRewardSet refData = null;

    if (bossIdRefdataDict == null)
    {
      bossIdRefdataDict = new Dictionary<int, List<int>>();
      RefBossRandomRewardSet[] refDatas = GetAll();
      for (int i = 0; i < refDatas.Length; ++i)
      {
        // Rows that share a bossId are appended to the same list, and a new list is created the
        // first time each boss appears.
        if (bossIdRefdataDict.TryGetValue(refDatas[i].bossId, out list))
        {
          list.Add(refDatas[i].id);
        }
        else
        {
          list = new List<int>();
          bossIdRefdataDict.Add(refDatas[i].bossId, list);
          list.Add(refDatas[i].id);
        }
      }
    }

    // The argument is matched against bossId. A known boss gets the cached list itself, so
    // changing it changes later results. An unknown boss gets a new empty list.
    return bossIdRefdataDict.TryGetValue(_buildingId, out list) ? list : new List<int>();
  }

  public void OnGetValue(System.IntPtr stmt)
  {
    id = SQLite3.ColumnInt(stmt, 0);
    bossId = SQLite3.ColumnInt(stmt, 1);
    itemId = SQLite3.ColumnInt(stmt, 2);
    count = SQLite3.ColumnInt(stmt, 3);
    bossLevelLimit = SQLite3.ColumnInt(stmt, 4);
  }
}

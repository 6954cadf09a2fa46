/*
 * Configures arena rank brackets. Each row holds a rank range, reward item ids with their counts,
 * real ranks, an icon, a grade name and a listing quota. Rows load from SQLite through OnGetValue.
 * GetRefData returns one bracket, GetCount returns the number of rows, and
 * GetAllRefAsyncArenaRankBonus returns every row as a list.
 */
using UnityEngine;
using System.Collections.Generic;
using SQLite4Unity3d;
using System;

/// <summary>
/// 跨服演武排名组别和奖励配置
/// Table:RefAsyncArenaRankBonus
/// </summary>
[NeedToExportSqliteAttribute()]
public class RefAsyncArenaRankBonus : CatConfigDataBase<RefAsyncArenaRankBonus>, IDirectSQLiteData
{
  [PrimaryKeyAttribute()]
  public int BonusId; //奖励ID

  public int RankTop; //排名区间_上限

  public int RankBotton; //排名区间_下限

  /// <summary>
  /// BonusItemId and BonusItemNum are filled separately from columns 3 and 4, and nothing here
  /// checks that the two lists have the same length.
  /// </summary>
  public List<int> BonusItemId; //物品ID

  public List<int> BonusItemNum; //物品数量

  public List<int> RankReal; //实际排名

  public string Icon; //图标

  public string GradeName; //段位名称

  public int UpQuota; //上榜名额
  public string UpQuotaKey; //上榜名额对应的Key值

  public static RefAsyncArenaRankBonus GetRefData(int id)
  {
    RefAsyncArenaRankBonus refData = null;

    refData = GetDataByKey(id);
    if (refData == null)
    {
      CatDebugger.LogError(string.Format("RefAsyncArenaRankBonus doesn't exist key : {0}", id));
      // An unknown id is logged and replaced by an empty instance, so callers never receive null,
      // but its lists are null.
      refData = new RefAsyncArenaRankBonus();
    }
    return refData;
  }

  public static int GetCount()
  {
    return Count();
  }

  /// <summary>
  /// Builds a new list on every call from the array that GetAll returns, keeping the same order.
  /// </summary>
  public static List<RefAsyncArenaRankBonus> GetAllRefAsyncArenaRankBonus()
  {
    List<RefAsyncArenaRankBonus> list = new List<RefAsyncArenaRankBonus>();
    RefAsyncArenaRankBonus[] cfgMsg = GetAll();
    for (int index = 0; index < cfgMsg.Length; index++)
      list.Add(cfgMsg[index]);
    return list;
  }

  public void OnGetValue(System.IntPtr stmt)
  {
    BonusId = SQLite3.ColumnInt(stmt, 0);
    RankTop = SQLite3.ColumnInt(stmt, 1);
    RankBotton = SQLite3.ColumnInt(stmt, 2);
    // Columns 3 to 5 hold delimited strings, which String2IntList turns into integer lists.
    String2IntList(ref BonusItemId, SQLite3.ColumnString(stmt, 3));
    String2IntList(ref BonusItemNum, SQLite3.ColumnString(stmt, 4));
    String2IntList(ref RankReal, SQLite3.ColumnString(stmt, 5));
    Icon = SQLite3.ColumnString(stmt, 6);
    GradeName = SQLite3.ColumnString(stmt, 7);
    UpQuota = SQLite3.ColumnInt(stmt, 8);
    UpQuotaKey = SQLite3.ColumnString(stmt, 9);
  }
}

/*
 * Holds one level range for boss raids, made up of a minimum, a maximum and a description, loaded
 * from SQLite. GetRefdata returns null without logging for an unknown id. GetAllKeys lists every
 * rangeId.
 */
using System.Collections.Generic;
using SQLite4Unity3d;
using System;
/// <summary>
/// boss讨伐等级范围配置
/// Table:RefBossRaidLevelRanges
/// </summary>
[NeedToExportSqlite()]
public class RefBossRaidLevelRanges : CatConfigDataBase<RefBossRaidLevelRanges>, IDirectSQLiteData
{
  [PrimaryKey()]
  public int rangeId; //等级范围编号
  public int minLevel; //等级范围最小值
  public int maxLevel; //等级范围最大值
  public string description; //描述

  /// <summary>
  /// Returns null without logging when the id is unknown, so callers must check for null.
  /// </summary>
  public static RefBossRaidLevelRanges GetRefdata(int _id)
  {
    RefBossRaidLevelRanges refData = null;

    refData = GetDataByKey(_id);

    return refData;
  }

  public static List<int> GetAllKeys()
  {
    // A new list is built on every call, in the order GetAll returns the rows.
    List<int> eyes = new List<int>();
    RefBossRaidLevelRanges[] configDatas = GetAll();
    for (int i = 0; i < configDatas.Length; ++i)
    {
      eyes.Add(configDatas[i].rangeId);
    }
    return eyes;
  }

  public void OnGetValue(System.IntPtr stmt)
  {
    rangeId = SQLite3.ColumnInt(stmt, 0);
    minLevel = SQLite3.ColumnInt(stmt, 1);
    maxLevel = SQLite3.ColumnInt(stmt, 2);
    description = SQLite3.ColumnString(stmt, 3);
  }
}

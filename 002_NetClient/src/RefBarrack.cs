/*
 * Configures a barrack at a given level: its icon, army id, type, level, tile and space types,
 * footprint, name, description, upgrade costs, a cost-increase factor and a thumbnail. Rows load
 * from SQLite. They can be fetched by their raw key or by barrack id and level, which are combined
 * into the key.
 */
using UnityEngine;
using System.Collections.Generic;
using SQLite4Unity3d;
using System;

/// <summary>
/// 兵营配置
/// Table:RefBarrack
/// </summary>
[NeedToExportSqlite()]
public class RefBarrack : CatConfigDataBase<RefBarrack>, IDirectSQLiteData
{
  [PrimaryKeyAttribute()]
  public int barrackId; //兵营ID（与建筑ID匹配）

  public string barrackIcon; //兵营图标 资源参数

  public int actorId; //对应的军队ID

  public int barrackType; //兵营类型

  public int barrackLv; //兵营等级

  /// <summary>
  /// This field is parsed from text in column 5, ignoring case, and the parse throws on an unknown
  /// name.
  /// </summary>
  public UGC_BUILDING_TYPE tileType;  //格子类型
  public string spaceType; //空间类型
  public int unit_x; //兵营占地宽(世界sizeX)
  public int unit_z; //兵营占地长（世界sizeZ）

  public string barrackName; //兵营名称

  public string barrackDesc; //兵营描述

  public List<int> costId; //升级消耗资源类型

  public List<int> costNum; //升级消耗资源数量

  public float upFix; //买路财上涨系数

  public string ThumbnailIcon; //兵营选择界面缩略图

  public static RefBarrack GetRefData(int id)
  {
    RefBarrack refData = null;

    refData = GetDataByKey(id);
    if (refData == null)
    {
      // An unknown key is logged and replaced by an empty instance, so callers never get null.
      CatDebugger.LogError(string.Format("RefBarrack doesn't exist key : {0}", id));
      refData = new RefBarrack();
    }

    return refData;
  }
  /// <summary>
  /// The key is _id * 100 + _level, so id 12 at level 3 gives 1203. Only levels 0 to 99 stay
  /// distinct: id 12 at level 100 gives 1300, which is the same key as id 13 at level 0.
  /// </summary>
  public static RefBarrack GetRefData(int _id, int _level)
  {
    //兵营等级配置表
    return GetRefData(_id * 100 + _level);
  }

  public void OnGetValue(System.IntPtr stmt)
  {
    barrackId = SQLite3.ColumnInt(stmt, 0);
    barrackIcon = SQLite3.ColumnString(stmt, 1);
    actorId = SQLite3.ColumnInt(stmt, 2);
    barrackType = SQLite3.ColumnInt(stmt, 3);
    barrackLv = SQLite3.ColumnInt(stmt, 4);
    tileType = (UGC_BUILDING_TYPE)Enum.Parse(typeof(UGC_BUILDING_TYPE), SQLite3.ColumnString(stmt, 5), true);
    spaceType = SQLite3.ColumnString(stmt, 6);
    unit_x = SQLite3.ColumnInt(stmt, 7);
    unit_z = SQLite3.ColumnInt(stmt, 8);
    barrackName = SQLite3.ColumnString(stmt, 9);
    barrackDesc = SQLite3.ColumnString(stmt, 10);
    // costId and costNum come from separate columns and are not checked for equal length.
    String2IntList(ref costId, SQLite3.ColumnString(stmt, 11));
    String2IntList(ref costNum, SQLite3.ColumnString(stmt, 12));
    // upFix is read as a double and narrowed to float.
    upFix = (float)SQLite3.ColumnDouble(stmt, 13);
    ThumbnailIcon = SQLite3.ColumnString(stmt, 14);
  }
}

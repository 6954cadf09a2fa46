/*
 * Holds the effect names used to show a buff: the overhead, start and end effects, loaded from
 * SQLite. GetRefData logs an unknown id and returns an empty instance whose strings are null.
 */
using UnityEngine;
using SQLite4Unity3d;
using System;

/// <summary>
/// buff表现
/// Table:RefbuffEffect表
/// </summary>
[NeedToExportSqlite()]
public class RefBuffEffect : CatConfigDataBase<RefBuffEffect>, IDirectSQLiteData
{
  [PrimaryKey()]
  public int Id; //序号

  public string EffectName;

  public string HeadEffect; //施法头顶特效

  public string StartEffect; //施法特效

  public string EndEffect; //结束特效

  public static RefBuffEffect GetRefData(int _id)
  {
    RefBuffEffect refData = null;

    refData = GetDataByKey(_id);
    if (refData == null)
    {
      CatDebugger.LogError(string.Format("RefBuffEffect doesn't exist key : {0}", _id));
      refData = new RefBuffEffect();
    }

    return refData;
  }

  public void OnGetValue(System.IntPtr stmt)
  {
    // Columns 0 to 4 are read by position and must stay in this order.
    Id = SQLite3.ColumnInt(stmt, 0);
    EffectName = SQLite3.ColumnString(stmt, 1);
    HeadEffect = SQLite3.ColumnString(stmt, 2);
    StartEffect = SQLite3.ColumnString(stmt, 3);
    EndEffect = SQLite3.ColumnString(stmt, 4);
  }
}

/*
 * Holds one row of the actor color table, filled column by column from an SQLite statement.
 * GetRefData looks a row up by actor id and, when none exists, logs a warning rather than an error
 * and returns null.
 */
using UnityEngine;
using SQLite4Unity3d;
using System;

/// <summary>
/// 演员颜色配置 
/// Table:RefActorColor
/// </summary>
[NeedToExportSqlite()]
public class RefActorColor : CatConfigDataBase<RefActorColor>, IDirectSQLiteData
{
  [PrimaryKey()] public int actorId; //演员id
  public int color; //颜色（16进制颜色码，比如FFFFFF，可以直接填入）

  public static RefActorColor GetRefData(int _id)
  {
    RefActorColor refData = null;

    refData = GetDataByKey(_id);
    if (refData == null)
    {
      CatDebugger.LogWarning(string.Format("RefActorColor doesn't exist key : {0}", _id));
    }

    return refData;
  }

  public void OnGetValue(System.IntPtr stmt)
  {
    actorId = SQLite3.ColumnInt(stmt, 0);
    // The color is read as an integer column, not as text.
    color = SQLite3.ColumnInt(stmt, 1);
  }
}

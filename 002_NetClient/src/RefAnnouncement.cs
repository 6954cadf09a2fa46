/*
 * Holds one announcement row: title, introduction, update notes and contact text, all loaded from
 * SQLite. GetRefData never returns null. An unknown id is logged and replaced by a new, empty
 * instance whose strings are all null.
 */
using UnityEngine;
using SQLite4Unity3d;
using System;

[NeedToExportSqlite()]
public class RefAnnouncement : CatConfigDataBase<RefAnnouncement>, IDirectSQLiteData
{
  [PrimaryKey()]
  public int Id; //ID

  public string Title; //标题

  public string Introduction; //简介

  public string UpdateInformation; //更新内容

  public string Contact; //联系我们

  public static RefAnnouncement GetRefData(int _id)
  {
    RefAnnouncement refData = null;

    refData = GetDataByKey(_id);
    if (refData == null)
    {
      CatDebugger.LogError(string.Format("RefAnnouncement doesn't exist key : {0}", _id));
      refData = new RefAnnouncement();
    }

    return refData;
  }

  public void OnGetValue(System.IntPtr stmt)
  {
    // Columns 0 to 4 are read by position, so the table's column order must match the field order
    // used here.
    Id = SQLite3.ColumnInt(stmt, 0);
    Title = SQLite3.ColumnString(stmt, 1);
    Introduction = SQLite3.ColumnString(stmt, 2);
    UpdateInformation = SQLite3.ColumnString(stmt, 3);
    Contact = SQLite3.ColumnString(stmt, 4);
  }
}

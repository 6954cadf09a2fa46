/*
 * Holds one audio entry, made up of an id, a name and a list of file paths, loaded from SQLite.
 * GetRefData logs an unknown id and returns an empty instance instead of null.
 */
using UnityEngine;
using System.Collections.Generic;
using SQLite4Unity3d;
using System;

/// <summary>
/// 音频
/// Table:Ref音频
/// </summary>
[NeedToExportSqlite()]
public class RefAudio : CatConfigDataBase<RefAudio>, IDirectSQLiteData
{
  [PrimaryKey()]
  public int Id; //序号

  public string audioName; //名称

  public List<string> filePath; //文件路径

  public static RefAudio GetRefData(int _id)
  {
    RefAudio refData = null;

    refData = GetDataByKey(_id);

    if (refData == null)
    {
      CatDebugger.LogError(string.Format("RefAudio doesn't exist key : {0}", _id));
      refData = new RefAudio();
    }
    return refData;
  }

  public void OnGetValue(System.IntPtr stmt)
  {
    Id = SQLite3.ColumnInt(stmt, 0);
    audioName = SQLite3.ColumnString(stmt, 1);
    // Column 2 is a single delimited string that is split into the filePath list.
    String2StringList(ref filePath, SQLite3.ColumnString(stmt, 2));
  }
}

/*
 * Maps an art-font key string to an index into the art font library. GetIndex reads the
 * RefDataMgr.Instance.artfont dictionary directly instead of using the base-class key lookup.
 */
using UnityEngine;
using SQLite4Unity3d;
using System;

/// <summary>
/// 艺术字符ID
/// Table:RefArtFont
/// </summary>
[NeedToExportSqlite()]
public class RefArtFont : CatConfigDataBase<RefArtFont>, IDirectSQLiteData
{
  [PrimaryKey()]
  public string ID; //艺术字 班牌数字前的文字 "我要其他风格" 可以写在这里

  public int Index; // 艺术字体库序号 资源参数 数字或文字用同一套字库，可以是数字也可以为字母

  public static int GetIndex(string _id)
  {
    RefArtFont refData = null;

    RefDataMgr.Instance.artfont.TryGetValue(_id, out refData);

    if (refData != null)
    {
      return refData.Index;
    }

    CatDebugger.LogError(string.Format("RefArtFont doesn't exist key : {0}", _id));
    refData = new RefArtFont();
    // An unknown key is logged and yields index 0, so callers cannot tell it apart from an entry
    // whose Index really is 0.
    return 0;
  }

  public void OnGetValue(System.IntPtr stmt)
  {
    ID = SQLite3.ColumnString(stmt, 0);
    Index = SQLite3.ColumnInt(stmt, 1);
  }
}

using System;
using System.Collections.Generic;
using SQLite4Unity3d;

/// <summary>
/// 规则说明表
/// The language keys of a rule window's lines; RuleGetKey names, line by line, the
/// general value formatted into each line.
/// </summary>
[NeedToExportSqlite]
public class RefRule : CatConfigDataBase<RefRule>, IDirectSQLiteData
{
    [PrimaryKey]
    public int Id;
    public List<string> RuleKey = new List<string>();
    public List<string> RuleGetKey = new List<string>();

    public RefRule()
    {
    }

    /// <summary>
    /// Null for a missing id, after logging it.
    /// </summary>
    public static RefRule GetRefData(int _id)
    {
        RefRule data = CatConfigDataBase<RefRule>.GetDataByKey(_id, true);
        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefRule doesn't exist key : {0}", _id));
        }
        return data;
    }

    public void OnGetValue(IntPtr stmt)
    {
        Id = SQLite3.ColumnInt(stmt, 0);
        String2StringList(ref RuleKey, SQLite3.ColumnString(stmt, 1));
        String2StringList(ref RuleGetKey, SQLite3.ColumnString(stmt, 2));
    }
}

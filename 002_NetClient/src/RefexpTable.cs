using System;
using SQLite4Unity3d;

/// <summary>
/// The table part of RefexpTable (its lookups are in ConfigDataClass.cs): rows keyed by id.
/// </summary>
[NeedToExportSqlite]
public partial class RefexpTable : CatConfigDataBase<RefexpTable>, IDirectSQLiteData
{
    [PrimaryKey]
    public int id;

    public void OnGetValue(IntPtr stmt)
    {
        id = SQLite3.ColumnInt(stmt, 0);
    }
}

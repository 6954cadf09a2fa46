using System;
using SQLite4Unity3d;

/// <summary>
/// The table part of RefftRateTable (its lookups are in ConfigDataClass.cs): rows keyed by id.
/// </summary>
[NeedToExportSqlite]
public partial class RefftRateTable : CatConfigDataBase<RefftRateTable>, IDirectSQLiteData
{
    [PrimaryKey]
    public int id;

    public void OnGetValue(IntPtr stmt)
    {
        id = SQLite3.ColumnInt(stmt, 0);
    }
}

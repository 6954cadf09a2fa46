using System;

/// <summary>
/// 配置表直读接口
/// A table class that fills itself from the current row of a prepared statement,
/// reading each column by its index with SQLite3.ColumnInt / ColumnString / ColumnDouble. The
/// column order of the table must therefore follow the order OnGetValue reads them in.
/// </summary>
public interface IDirectSQLiteData
{
    void OnGetValue(IntPtr stmt);
}

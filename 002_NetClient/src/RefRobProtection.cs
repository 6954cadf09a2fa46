using System;
using SQLite4Unity3d;

/// <summary>
/// 免战牌表
/// Keyed by the protection item's id: the hours of protection it gives and its price.
/// </summary>
[NeedToExportSqlite]
public class RefRobProtection : CatConfigDataBase<RefRobProtection>, IDirectSQLiteData
{
    [PrimaryKey]
    public int itemId;
    public int protectTime;
    public int price;

    public RefRobProtection()
    {
    }

    /// <summary>
    /// Never returns null: a missing item is logged and gives a blank row.
    /// </summary>
    public static RefRobProtection GetRefData(int _itemId)
    {
        RefRobProtection data = CatConfigDataBase<RefRobProtection>.GetDataByKey(_itemId, true);
        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefRobProtection doesn't exist key : {0}", _itemId));
            data = new RefRobProtection();
        }
        return data;
    }

    public void OnGetValue(IntPtr stmt)
    {
        itemId = SQLite3.ColumnInt(stmt, 0);
        protectTime = SQLite3.ColumnInt(stmt, 1);
        price = SQLite3.ColumnInt(stmt, 2);
    }
}

/*
 * Config row for energy points, filled from SQLite. It holds the recovery time, the point cap, and
 * the low and high power levels, each with its effect asset name.
 */
using System;
using System.Xml.Serialization;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefEnergyPoint : CatConfigDataBase<RefEnergyPoint>,IDirectSQLiteData
{
    /// <summary>
    /// ID
    /// </summary>
    [PrimaryKey]
    public int id;
    /// <summary>
    /// 恢复活力点时间(s)
    /// </summary>
    public int increasePoint;
    /// <summary>
    /// 活力点上限
    /// </summary>
    public int limit;
    /// <summary>
    /// 低动感等级
    /// </summary>
    public int lowPower;
    /// <summary>
    /// 低动感特效资源
    /// </summary>
    public string effect1;
    /// <summary>
    /// 超活跃等级
    /// </summary>
    public int highPower;
    /// <summary>
    /// 超活跃特效资源
    /// </summary>
    public string effect2;

    public RefEnergyPoint()
    {
    }

    public static RefEnergyPoint GetRefData(int _id)
    {

        RefEnergyPoint data = null;
        data = CatConfigDataBase<RefEnergyPoint>.GetDataByKey(_id);
        // Returns null for a missing id without logging, so callers must handle null.
        return data;
    }
    public void OnGetValue(IntPtr stmt)
    {
        // All seven columns are read by position in field order.
        id = SQLite3.ColumnInt(stmt, 0);
        increasePoint = SQLite3.ColumnInt(stmt, 1);
        limit = SQLite3.ColumnInt(stmt, 2);
        lowPower = SQLite3.ColumnInt(stmt, 3);
        effect1 = SQLite3.ColumnString(stmt, 4);
        highPower = SQLite3.ColumnInt(stmt, 5);
        effect2 = SQLite3.ColumnString(stmt, 6);
    }
}

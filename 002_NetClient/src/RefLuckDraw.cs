/*
 * Holds draw settings keyed by id: cost item, draw type, counts, a ten-draw cost, points, a
 * guaranteed item and amount, a first guaranteed drop and a priority value. GetRefData never
 * returns null. OnGetValue reads the 11 columns in order.
 */
using System;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefLuckDraw : CatConfigDataBase<RefLuckDraw>, IDirectSQLiteData
{
    #region Primitive Field

    [PrimaryKey]
    public int id;

    public int costItemID;
    public LuckDrawType type;
    public int drawNum;
    public int itemNum;
    public int tenCost;
    public int addPoint;
    public int mustItemId;
    public int mustItemNum;
    public int firstMustDrop;
    public int priorityUse;

    #endregion

    #region Static Method

    /// <summary>
    /// GetHeroData
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    public static RefLuckDraw GetRefData(int _id)
    {
        RefLuckDraw refData = null;
        refData = GetDataByKey(_id, true);
        // A missing key is logged and replaced by a fresh instance whose fields are 0 and whose
        // type is LuckDrawType's zero value.
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("RefLuckDraw doesn't exist key : {0}", _id));
            refData = new RefLuckDraw();
        }
        return refData;
    }

    #endregion

    #region IDirectSQLiteData Interface

    public void OnGetValue(IntPtr stmt)
    {
        id = SQLite3.ColumnInt(stmt, 0);
        costItemID = SQLite3.ColumnInt(stmt, 1);
        // Column 2 holds the LuckDrawType member name, matched ignoring case. Text that names no
        // member makes Enum.Parse throw.
        type = (LuckDrawType)Enum.Parse(typeof(LuckDrawType), SQLite3.ColumnString(stmt, 2), true);
        drawNum = SQLite3.ColumnInt(stmt, 3);
        itemNum = SQLite3.ColumnInt(stmt, 4);
        tenCost = SQLite3.ColumnInt(stmt, 5);
        addPoint = SQLite3.ColumnInt(stmt, 6);
        mustItemId = SQLite3.ColumnInt(stmt, 7);
        mustItemNum = SQLite3.ColumnInt(stmt, 8);
        firstMustDrop = SQLite3.ColumnInt(stmt, 9);
        priorityUse = SQLite3.ColumnInt(stmt, 10);
    }

    #endregion
}

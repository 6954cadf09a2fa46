/*
 * Holds a star level, a shard need and a quality per actorID, read from four integer columns.
 * GetRefData returns the lookup result directly.
 */
using System;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefHeroStar : CatConfigDataBase<RefHeroStar>, IDirectSQLiteData
{
    #region Primitive Field

    [PrimaryKey]
    public int actorID;

    public int starLv = 0;
    public int needShard = 0;
    public int quality = 0;

    #endregion

    #region Static Method

    /// <summary>
    /// GetAdvanceAttrData
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    public static RefHeroStar GetRefData(int _id)
    {
        RefHeroStar refData = null;
        // No fallback here: whatever GetDataByKey gives, null included, reaches the caller.
        refData = GetDataByKey(_id, true);
        return refData;
    }

    #endregion

    #region IDirectSQLiteData Interface

    public void OnGetValue(IntPtr stmt)
    {
        actorID = SQLite3.ColumnInt(stmt, 0);
        starLv = SQLite3.ColumnInt(stmt, 1);
        needShard = SQLite3.ColumnInt(stmt, 2);
        quality = SQLite3.ColumnInt(stmt, 3);
    }

    #endregion
}

/*
 * Maps a giving quality, the primary key, to a list of qualities parsed from the second column.
 * GetRefData returns the lookup result with no fallback.
 */
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

/// <summary>
/// 英雄继承限制
/// </summary>
[NeedToExportSqlite]
public class RefHeroInheritLimit : CatConfigDataBase<RefHeroInheritLimit>, IDirectSQLiteData
{
    #region Primitive Field

    /// <summary>
    /// 被传承英雄品质
    /// </summary>
    [PrimaryKey]
    public int giveQuality;

    /// <summary>
    /// 传承英雄所需品质
    /// </summary>
    public List<int> receiveQuality = new List<int>();

    #endregion

    #region Static Method

    /// <summary>
    /// GetRefData
    /// </summary>
    /// <returns></returns>
    public static RefHeroInheritLimit GetRefData(int _id)
    {
        RefHeroInheritLimit refData = null;
        refData = GetDataByKey(_id, true);
        return refData;
    }

    #endregion

    #region IDirectSQLiteData Interface

    public void OnGetValue(IntPtr stmt)
    {
        giveQuality = SQLite3.ColumnInt(stmt, 0);
        // The second column is text that String2IntList turns into the list, passed by ref so the
        // helper can fill or replace the field's list.
        String2IntList(ref receiveQuality, SQLite3.ColumnString(stmt, 1));
    }

    #endregion
}

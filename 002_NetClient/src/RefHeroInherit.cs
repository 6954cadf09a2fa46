/*
 * Holds inherit costs in diamonds and gold for a star and rank level pair. The table key combines
 * the two levels. GetRefData takes the two levels and derives that key before looking up the row.
 */
using System;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefHeroInherit : CatConfigDataBase<RefHeroInherit>, IDirectSQLiteData
{
    #region Primitive Field

    [PrimaryKey]
    public int id;

    public int starLv = 0;
    public int rankLv = 0;
    public int costDiamond = 0;
    public int costGold = 0;

    #endregion

    #region Static Method

    /// <summary>
    /// GetHeroData
    /// </summary>
    /// <param name="_starLevel"></param>
    /// <param name="_rankLevel"></param>
    /// <returns></returns>
    public static RefHeroInherit GetRefData(int _starLevel, int _rankLevel)
    {
        // For example, star 5 and rank 12 give key 512. A rank of 100 or more would run into the
        // next star's keys, so rank must stay below 100.
        int _id = _starLevel * 100 + _rankLevel; // 以100为位数隔离
        RefHeroInherit refData = null;
        refData = GetDataByKey(_id, true);
        // A missing row is neither logged nor replaced, and the lookup result is returned as is.
        return refData;
    }

    #endregion

    #region IDirectSQLiteData Interface

    public void OnGetValue(IntPtr stmt)
    {
        id = SQLite3.ColumnInt(stmt, 0);
        starLv = SQLite3.ColumnInt(stmt, 1);
        rankLv = SQLite3.ColumnInt(stmt, 2);
        costDiamond = SQLite3.ColumnInt(stmt, 3);
        costGold = SQLite3.ColumnInt(stmt, 4);
    }

    #endregion
}

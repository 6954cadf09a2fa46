/*
 * Holds per-hero, per-level rows keyed by uId: percentage and base values for HP, attack and
 * defence, a needed level, item id and item count lists, and an equip id. A row can be fetched by
 * its raw key or by hero id and level, and the second overload derives the key and calls the
 * first. OnGetValue reads the 17 columns in fixed order.
 */
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefHeroBreachSet : CatConfigDataBase<RefHeroBreachSet>, IDirectSQLiteData
{
    #region Primitive Field
    [PrimaryKey]
    public int uId;

    public int heroId = 0;
    public int level = 0;
    public int maxHpPer = 0;

    public int physAtkPer = 0;
    public int magicAtkPer = 0;

    public int physDefPer = 0;
    public int magicDefPer = 0;

    public int maxHpBase = 0;
    public int physAtkBase = 0;

    public int magicAtkBase = 0;
    public int physDefBase = 0;
    public int magicDefBase = 0;
    public int needLv = 0;

    public List<int> itemId = new List<int>();
    public List<int> itemNum = new List<int>();
    public int equipId;

    #endregion

    #region Static Method

    /// <summary>
    /// GetBreakSetData
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    public static RefHeroBreachSet GetRefData(int _id)
    {
        RefHeroBreachSet refData = null;
        refData = GetDataByKey(_id, true);
        return refData;
    }

    public static RefHeroBreachSet GetRefData(int _heroId, int _level)
    {
        // Packs hero and level into one key. For example, hero 1005 at level 3 gives 100503. Level
        // 100 would give 100600, the same key as hero 1006 at level 0, so levels must stay within
        // 0 to 99.
        int id = _heroId * 100 + _level;
        return GetRefData(id);
    }

    #endregion

    #region IDirectSQLiteData Interface

    public void OnGetValue(IntPtr stmt)
    {
        uId = SQLite3.ColumnInt(stmt, 0);
        heroId = SQLite3.ColumnInt(stmt, 1);
        level = SQLite3.ColumnInt(stmt, 2);
        maxHpPer = SQLite3.ColumnInt(stmt, 3);
        physAtkPer = SQLite3.ColumnInt(stmt, 4);
        magicAtkPer = SQLite3.ColumnInt(stmt, 5);
        physDefPer = SQLite3.ColumnInt(stmt, 6);
        magicDefPer = SQLite3.ColumnInt(stmt, 7);
        maxHpBase = SQLite3.ColumnInt(stmt, 8);
        physAtkBase = SQLite3.ColumnInt(stmt, 9);
        magicAtkBase = SQLite3.ColumnInt(stmt, 10);
        physDefBase = SQLite3.ColumnInt(stmt, 11);
        magicDefBase = SQLite3.ColumnInt(stmt, 12);
        needLv = SQLite3.ColumnInt(stmt, 13);
        // Columns 14 and 15 are text that String2IntList turns into lists. The two lists are
        // parsed separately, so matching an item id to its count by index relies on the table
        // keeping them in step.
        String2IntList(ref itemId, SQLite3.ColumnString(stmt, 14));
        String2IntList(ref itemNum, SQLite3.ColumnString(stmt, 15));
        equipId = SQLite3.ColumnInt(stmt, 16);
    }

    #endregion
}

/*
 * Holds one level of a UGC resource island, read from columns 0 to 12, and looks rows up either by
 * id or by island type and level. The second lookup rebuilds the id from the enum's integer value,
 * so the id column must follow that scheme for it to find anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefUGCResIslands : CatConfigDataBase<RefUGCResIslands>, IDirectSQLiteData
{
    [PrimaryKey]
    public Int32 id;
    public Int32 level;
    /// <summary>
    /// The type is stored as a text name in column 2, after level in column 1, unlike
    /// RefUGCResIslandPrefab where type comes first.
    /// </summary>
    public UgcResIslandTypes type;
    public string buildingPrefabName;
    public List<Int32>		defeatRewardList;
    public List<Int32>		defeatRewardNum;
    public Int32		    attackCost;
    public Int32		    winCost;
    public Int32		    prodSpeed;
    public List<Int32> recommendHeroes;
    public Int32 heroStar;
    public Int32 heroBreachLevel;
    public Int32 heroRuneLevel;

    public static RefUGCResIslands GetRefData(Int32 _id)
    {
        RefUGCResIslands ret = null;
        ret = CatConfigDataBase<RefUGCResIslands>.GetDataByKey(_id);

        // Misses are logged and answered with a blank instance rather than null.
        if (ret == null)
        {
            CatDebugger.LogError(string.Format("RefUGCResIslands doesn't exist key : {0}", _id));

            ret = new RefUGCResIslands();
        }

        return ret;
    }

    public static RefUGCResIslands GetRefData(UgcResIslandTypes _id ,int _level)
    {
        // For example, a type whose value is 2 at level 7 gives 207, and levels of 100 or more
        // would overlap the next type's ids.
        int iId = (int)_id * 100 + _level;
        return GetRefData(iId);
    }
    public static IEnumerator<RefUGCResIslands> GetEnumerator()
	{
		return GetEnumeratorT();
	}

    public void OnGetValue(IntPtr stmt)
    {
        id                  = SQLite3.ColumnInt(stmt, 0);
        level               = SQLite3.ColumnInt(stmt, 1);
        type                = (UgcResIslandTypes)Enum.Parse(typeof(UgcResIslandTypes), SQLite3.ColumnString(stmt, 2), true);
        buildingPrefabName  = SQLite3.ColumnString(stmt, 3);
        String2IntList(ref defeatRewardList, SQLite3.ColumnString(stmt, 4));
        String2IntList(ref defeatRewardNum, SQLite3.ColumnString(stmt, 5));
        attackCost          = SQLite3.ColumnInt(stmt, 6);
        winCost             = SQLite3.ColumnInt(stmt, 7);
        prodSpeed           = SQLite3.ColumnInt(stmt, 8);
        String2IntList(ref recommendHeroes, SQLite3.ColumnString(stmt, 9));
        heroStar            = SQLite3.ColumnInt(stmt, 10);
        heroBreachLevel     = SQLite3.ColumnInt(stmt, 11);
        heroRuneLevel       = SQLite3.ColumnInt(stmt, 12);
	}

}

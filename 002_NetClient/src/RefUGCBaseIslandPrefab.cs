/*
 * Holds one row of a UGC base island prefab table. OnGetValue reads columns 0 to 13 in the same
 * order the fields are declared, turning columns 8 and 9 into integer lists with the base helper,
 * and the static members return a row by id or walk all loaded rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefUGCBaseIslandPrefab : CatConfigDataBase<RefUGCBaseIslandPrefab>, IDirectSQLiteData
{
    [PrimaryKey]
    public Int32            id;
    public Int32		    level;
    public Int32		    baseId;
    public Int32		    formId;
    public Int32		    heroLevel;
    public Int32		    heroStar;
    public Int32		    heroRuneLevel;
    public Int32		    heroBreachLevel;
    public List<Int32>		RewardList;	
    public List<Int32>		RewardNum;	
    public string		    buildingName;
    public string		    buildingPrefabName;
    public Int32		    score;
    public Int32		    enemyScore;

    public static RefUGCBaseIslandPrefab GetRefData(Int32 _id)
    {
        RefUGCBaseIslandPrefab ret = null;
		ret = CatConfigDataBase<RefUGCBaseIslandPrefab>.GetDataByKey(_id);

        // Missing ids are logged and answered with a new, empty instance whose number fields are 0
        // and whose lists and strings are null, so code reading RewardList must allow for null.
        if (ret == null)
        {
            CatDebugger.LogError(string.Format("RefUGCBaseIslandPrefab doesn't exist key : {0}", _id));

            ret = new RefUGCBaseIslandPrefab();
        }

        return ret;
    }
	
	public static IEnumerator<RefUGCBaseIslandPrefab> GetEnumerator()
	{
		return GetEnumeratorT();
	}

    public void OnGetValue(IntPtr stmt)
    {
		id					= SQLite3.ColumnInt(stmt,  0);
		level				= SQLite3.ColumnInt(stmt,  1);
		baseId				= SQLite3.ColumnInt(stmt,  2);
		formId				= SQLite3.ColumnInt(stmt,  3);
		heroLevel			= SQLite3.ColumnInt(stmt,  4);
		heroStar			= SQLite3.ColumnInt(stmt,  5);
		heroRuneLevel		= SQLite3.ColumnInt(stmt,  6);
		heroBreachLevel		= SQLite3.ColumnInt(stmt,  7);
	    String2IntList(ref RewardList, SQLite3.ColumnString(stmt, 8));
	    String2IntList(ref RewardNum, SQLite3.ColumnString(stmt, 9));
		buildingName		= SQLite3.ColumnString(stmt,  10);
		buildingPrefabName	= SQLite3.ColumnString(stmt,  11);
		score				= SQLite3.ColumnInt(stmt,  12);
		enemyScore			= SQLite3.ColumnInt(stmt,  13);
	}
}

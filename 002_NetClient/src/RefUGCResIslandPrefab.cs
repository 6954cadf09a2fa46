/*
 * Holds one row of a UGC resource island prefab table. OnGetValue reads columns 0 to 11 in
 * declaration order, parsing the island type by name and two reward lists with the base helper,
 * and the static members fetch a row by id or enumerate all loaded rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefUGCResIslandPrefab : CatConfigDataBase<RefUGCResIslandPrefab>, IDirectSQLiteData
{
    [PrimaryKey]
    public Int32            id;
    public UgcResIslandTypes type;
    public Int32            level;
    public Int32            baseId;
    public Int32            formId;
    public List<Int32>		RewardList;	
    public List<Int32>		RewardNum;	
    public Int32            heroLevel;
    public Int32            heroStar;
    public Int32            heroRuneLevel;
    public Int32            heroBreachLevel;
    public string           buildingPrefabName;

    public static RefUGCResIslandPrefab GetRefData(Int32 _id)
    {
        RefUGCResIslandPrefab ret = null;
		ret = CatConfigDataBase<RefUGCResIslandPrefab>.GetDataByKey(_id);

        // A missing id is logged and a new, empty instance is returned, with null lists and name
        // and a type equal to the enum's default.
        if (ret == null)
        {
            CatDebugger.LogError(string.Format("RefUGCResIslandPrefab doesn't exist key : {0}", _id));

            ret = new RefUGCResIslandPrefab();
        }

        return ret;
    }

    public static IEnumerator<RefUGCResIslandPrefab> GetEnumerator()
	{
		return GetEnumeratorT();
	}

    public void OnGetValue(IntPtr stmt)
    {
		id					= SQLite3.ColumnInt(stmt,  0);
        // The type text is matched to a UgcResIslandTypes member, ignoring case, and text naming
        // no member throws.
        type                = (UgcResIslandTypes)Enum.Parse(typeof(UgcResIslandTypes), SQLite3.ColumnString(stmt, 1), true);
        level               = SQLite3.ColumnInt(stmt, 2);
        baseId              = SQLite3.ColumnInt(stmt, 3);
        formId              = SQLite3.ColumnInt(stmt, 4);
        String2IntList(ref RewardList, SQLite3.ColumnString(stmt, 5));
        String2IntList(ref RewardNum, SQLite3.ColumnString(stmt, 6));
        heroLevel           = SQLite3.ColumnInt(stmt, 7);
        heroStar            = SQLite3.ColumnInt(stmt, 8);
        heroRuneLevel       = SQLite3.ColumnInt(stmt,9);
        heroBreachLevel     = SQLite3.ColumnInt(stmt, 10);
        buildingPrefabName  = SQLite3.ColumnString(stmt, 11);
	}

}

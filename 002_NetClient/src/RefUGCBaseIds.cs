/*
 * Reads one row of a UGC base table, an id, a fog id and three names, from SQLite columns 0 to 4,
 * and offers keyed lookup plus enumeration over the rows held by CatConfigDataBase.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefUGCBaseIds : CatConfigDataBase<RefUGCBaseIds>, IDirectSQLiteData
{
    [PrimaryKey]
    public Int32            id;
    public Int32		    fogId;
    public string		    basePrefabName;
    public string		    fixGoName;
    public string		    adornPrefabName;

    public static RefUGCBaseIds GetRefData(Int32 _id)
    {
        RefUGCBaseIds ret = null;
		ret = CatConfigDataBase<RefUGCBaseIds>.GetDataByKey(_id);

        // An unknown id is logged and replaced by a blank instance whose string fields are null,
        // so callers should not assume the names are set.
        if (ret == null)
        {
            CatDebugger.LogError(string.Format("RefUGCBaseIds doesn't exist key : {0}", _id));

            ret = new RefUGCBaseIds();
        }

        return ret;
    }
	
	public static IEnumerator<RefUGCBaseIds> GetEnumerator()
	{
		return GetEnumeratorT();
	}

    public void OnGetValue(IntPtr stmt)
    {
		id				    = SQLite3.ColumnInt(stmt,  0);
		fogId				= SQLite3.ColumnInt(stmt,  1);
		basePrefabName		= SQLite3.ColumnString(stmt,  2);
		fixGoName			= SQLite3.ColumnString(stmt,  3);
		adornPrefabName		= SQLite3.ColumnString(stmt,  4);
	}
}

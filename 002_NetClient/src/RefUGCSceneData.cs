/*
 * Reads a UGC scene row, three float lists for view point coordinates and two path strings, and
 * finds it only by map id and map level combined into one key.
 */
using System;
using System.Collections.Generic;

using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefUGCSceneData : CatConfigDataBase<RefUGCSceneData>, IDirectSQLiteData
{
    [PrimaryKey]
    public Int32            Id;
    public List<float>      ViewPointX;
    public List<float>      ViewPointY;
    public List<float>      ViewPointZ;
    public string           GoundPath;
    public string           WallPath;

    public static RefUGCSceneData GetRefData(int _mapId,int _mapLevel)
    {
        // The key is mapId times 10000 plus mapLevel, so map 3 at level 12 is 30012, and a level
        // of 10000 or more would land on the next map's ids.
        int _id = (_mapId * 10000 + _mapLevel);
        RefUGCSceneData ret = null;
		ret = CatConfigDataBase<RefUGCSceneData>.GetDataByKey(_id);
        if (ret == null)
        {
            CatDebugger.LogError(string.Format("RefUGCSceneData doesn't exist key : {0}", _id));

            ret = new RefUGCSceneData();
        }

        return ret;
    }

    public void OnGetValue(IntPtr stmt)
    {
        Id          = SQLite3.ColumnInt(stmt,  0);
        String2FloatList(ref ViewPointX, SQLite3.ColumnString(stmt, 1));
        String2FloatList(ref ViewPointY, SQLite3.ColumnString(stmt, 2));
        String2FloatList(ref ViewPointZ, SQLite3.ColumnString(stmt, 3));
        GoundPath           = SQLite3.ColumnString(stmt,  4);
        WallPath            = SQLite3.ColumnString(stmt,  5);
    }
}

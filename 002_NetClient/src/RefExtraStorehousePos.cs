/*
 * Holds a position and Y rotation for one storehouse placement. The position is parsed from a text
 * column by the base class's String2Vector3, and the rotation is read as a double and narrowed to
 * float.
 */
using UnityEngine;
using System;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefExtraStorehousePos : CatConfigDataBase<RefExtraStorehousePos>, IDirectSQLiteData
{
    [PrimaryKey]
    public int id;
   
    public Vector3 position;
   
    public float RotationY;

    public RefExtraStorehousePos() { }

    /// <summary>
    /// Returns null after a warning when the id is absent, so callers must check the result before
    /// using the position.
    /// </summary>
    public static RefExtraStorehousePos GetRefData(int _id)
    {
        RefExtraStorehousePos data = null;

        data = GetDataByKey(_id);

        if (data == null)
        {
            CatDebugger.LogWarning(string.Format("RefPirateGoblinSceneInfo doesn't exist key : {0}", _id));
        }
        return data;
    }

    public void OnGetValue(System.IntPtr stmt)
    {
        id = SQLite3.ColumnInt(stmt, 0);
        this.position = String2Vector3(SQLite3.ColumnString(stmt, 1));
        this.RotationY = (float)SQLite3.ColumnDouble(stmt, 2);
    }
}

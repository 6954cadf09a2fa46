/*
 * Camera setup per scene id, holding distances and up and side rotations read from SQLite. A
 * missing id is logged and yields an instance with every value 0.
 */
using UnityEngine;
using System;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefSceneCamera : CatConfigDataBase<RefSceneCamera>, IDirectSQLiteData
{
    [PrimaryKey]
    public int Id; 

    public float Distance;
    public float CloseDistance;
    public float RotUp;
    public float RotSide;

    public float MoreCloseDistance;

    static public RefSceneCamera GetRefData(int _id)
    {
        var refData = GetDataByKey(_id, true);
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("RefSceneCamera doesn't exist key : {0}", _id));
            refData = new RefSceneCamera();
        }
        return refData;
    }

    public void OnGetValue(IntPtr stmt)
    {
        Id = SQLite3.ColumnInt(stmt, 0);
        // SQLite returns these as doubles, and each is narrowed to float on read.
        Distance = (float)SQLite3.ColumnDouble(stmt, 1);
        CloseDistance = (float)SQLite3.ColumnDouble(stmt, 2);
        RotUp = (float)SQLite3.ColumnDouble(stmt, 3);
        RotSide = (float)SQLite3.ColumnDouble(stmt, 4);
        MoreCloseDistance = (float)SQLite3.ColumnDouble(stmt, 5);
    }
}

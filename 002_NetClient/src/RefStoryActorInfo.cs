/*
 * Stores per-actor placement for story scenes: left and right positions and rotations, a scale and
 * two dialog box vectors. Each is stored as text and converted to Vector3 on load.
 */
using System;
using UnityEngine;
using LitJson;
using Object = System.Object;
using SQLite4Unity3d;


[NeedToExportSqlite]
public class RefStoryActorInfo:CatConfigDataBase<RefStoryActorInfo>, IDirectSQLiteData
{
    [PrimaryKey]
    public int ActorID;

    public Vector3 LeftPos;

    public Vector3 RightPos;

    public Vector3 LeftRotate;

    public Vector3 RightRotate;

    public Vector3 Sacle;

    public Vector3 DialogBoxLeftBox;

    public Vector3 DialogBoxRigthBox;

    public static RefStoryActorInfo GetRefData(int _id)
    {
        RefStoryActorInfo mRefData = null;

        mRefData = GetDataByKey(_id);
        if (mRefData == null)
        {
            CatDebugger.LogError(string.Format("RefStoryActorInfo doesn't exist key : {0}", _id));
            // A miss returns a new instance whose vectors are all Vector3.zero, since Vector3 is a
            // struct.
            mRefData = new RefStoryActorInfo();
        }

        return mRefData;
    }

    public void OnGetValue(IntPtr stmt)
    {
        ActorID = SQLite3.ColumnInt(stmt, 0);
        // The vector columns are parsed one by one in declaration order, columns 1 to 7.
        LeftPos = String2Vector3(SQLite3.ColumnString(stmt, 1));
        RightPos = String2Vector3(SQLite3.ColumnString(stmt, 2));
        LeftRotate = String2Vector3(SQLite3.ColumnString(stmt, 3));
        RightRotate = String2Vector3(SQLite3.ColumnString(stmt, 4));
        Sacle = String2Vector3(SQLite3.ColumnString(stmt, 5));
        DialogBoxLeftBox = String2Vector3(SQLite3.ColumnString(stmt, 6));
        DialogBoxRigthBox = String2Vector3(SQLite3.ColumnString(stmt, 7));
    }
}

/*
 * Config row placing a plot performer: a model ID plus position and rotation vectors parsed from
 * text. It is filled from SQLite and looked up by id.
 */
using UnityEngine;
using System;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefDungeonStagePlotPerformer : CatConfigDataBase<RefDungeonStagePlotPerformer>, IDirectSQLiteData
{
    [PrimaryKey]
    public int id;
    /// <summary>
    /// modelId
    /// </summary>
    public int modelId;
    /// <summary>
    /// 坐标
    /// </summary>
    public Vector3 pos;
    /// <summary>
    /// 旋转
    /// </summary>
    public Vector3 rot;

    public RefDungeonStagePlotPerformer()
    {

    }

    public static RefDungeonStagePlotPerformer GetRefData(int _id)
    {
        RefDungeonStagePlotPerformer reward = null;
        reward = CatConfigDataBase<RefDungeonStagePlotPerformer>.GetDataByKey(_id);
        if (reward == null)
        {
            // A missing id is logged and null is returned.
            CatDebugger.LogError(string.Format("RefDungeonStagePlotPerformer doesn't exist key : {0}", _id));
        }
        return reward;
    }

    public void OnGetValue(IntPtr stmt)
    {
        id = SQLite3.ColumnInt(stmt, 0);
        modelId = SQLite3.ColumnInt(stmt, 1);
        // Columns 2 and 3 are text, converted to vectors by String2Vector3 from the base class.
        pos = String2Vector3(SQLite3.ColumnString(stmt, 2));
        rot = String2Vector3(SQLite3.ColumnString(stmt, 3));
	}
}

/*
 * Config row for a dungeon stage plot scene, filled from SQLite and looked up by id. It holds when
 * the 2D plot starts, the performer and story ID lists, and a camera animation name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefDungeonStagePlot : CatConfigDataBase<RefDungeonStagePlot>, IDirectSQLiteData
{
    [PrimaryKey]
    public int id;
    /// <summary>
    /// 2dUI开始时间
    /// </summary>
    public float twoDPlotBeginTime;

    /// <summary>
    /// 对白者
    /// </summary>
    public List<int> performerIdList;

    /// <summary>
    /// 相机动画名
    /// </summary>
    public string cameraAnimationName;

    /// <summary>
    /// 对话内容
    /// </summary>
    public List<int> storyIdList;

    public RefDungeonStagePlot()
    {

    }

    public static RefDungeonStagePlot GetRefData(int _id)
    {
        RefDungeonStagePlot reward = null;
        reward = CatConfigDataBase<RefDungeonStagePlot>.GetDataByKey(_id);
        // A missing id is logged and null is returned, so callers must check the result.
        if (reward == null)
        {
            CatDebugger.LogError(string.Format("RefDungeonStagePlot doesn't exist key : {0}", _id));
        }
        return reward;
    }

    public void OnGetValue(IntPtr stmt)
    {
        id = SQLite3.ColumnInt(stmt, 0);
        // Column 1 is read as a double and narrowed to float.
        twoDPlotBeginTime = (float)SQLite3.ColumnDouble(stmt, 1);
        
		String2IntList(ref performerIdList,SQLite3.ColumnString(stmt, 2));
        cameraAnimationName = SQLite3.ColumnString(stmt, 3);
        
		String2IntList(ref storyIdList,SQLite3.ColumnString(stmt, 4));
    }
}

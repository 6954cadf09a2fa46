/*
 * Lists, for one stage id, the actor ids to preload and the counts needed. Both lists are parsed
 * from text columns, and rows are looked up by stage id.
 */
using LitJson;
using SQLite4Unity3d;
using System;
using System.Collections.Generic;
using UnityEngine;


//< sqlite_data
[NeedToExportSqlite]
public class RefPreloadActorData :
    CatConfigDataBase<RefPreloadActorData>,
    IDirectSQLiteData
{
	// - gen data start -
	/// <summary>
	///  关卡Id
	/// </summary>
	///<c>Primary</c>
	[PrimaryKey]
	public int stageId;
	/// <summary>
	///  需要预加载的单位id
	/// </summary>
	public List<int> actorIds;
	/// <summary>
	///  需要预加载的单位数量
	/// </summary>
	public List<int> needCounts;
	
	public static RefPreloadActorData GetRefData ( int _id )
	{
        RefPreloadActorData _data = null;
        _data = CatConfigDataBase<RefPreloadActorData>.GetDataByKey( _id, true);
        if (_data == null)
        {
            // A missing stage logs an error and returns a blank object whose actorIds and
            // needCounts are null, so callers must check them before looping.
            CatDebugger.LogError(string.Format("RefPreloadActorData doesn't exist key : {0}", _id));
            _data = new RefPreloadActorData();
        }
        return _data;

	}

    public void OnGetValue(IntPtr stmt)
    {
        stageId = SQLite3.ColumnInt( stmt, 0);
        // Ids and counts are read from two separate columns, so nothing here checks that the two
        // lists have the same length.
        String2IntList(ref actorIds, SQLite3.ColumnString(stmt, 1));
        String2IntList(ref needCounts, SQLite3.ColumnString(stmt, 2));
    }

	// - gen data end -
}
//> sqlite_data

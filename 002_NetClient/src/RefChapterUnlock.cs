/*
 * Maps a chapter-unlock id to a list of unlock reason types, a list of unlock values and a camera
 * position, all filled from SQLite columns by OnGetValue. GetRefData logs an error and returns an
 * empty instance for an unknown id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[NeedToExportSqlite]
public class RefChapterUnlock : CatConfigDataBase<RefChapterUnlock>, IDirectSQLiteData
{
	[PrimaryKey]
	public int id;
	public List<FogUnlockType>  unlockList;				//解锁原因类型列表
	public List<int>    unlockValue;					//解锁原因值列表
	public Vector3 cameraPos;							//摄像机位置

	public static RefChapterUnlock GetRefData(int id)
	{
		RefChapterUnlock refData = null;
		refData = GetDataByKey(id, true);

		if (refData == null)
		{
			CatDebugger.LogError(string.Format("RefChapterUnlock doesn't exist key : {0}", id));
			refData = new RefChapterUnlock();
		}

		return refData;
	}

	public void OnGetValue(IntPtr stmt)
	{
		id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
		// Each element of this column is parsed as a FogUnlockType by the base-class String2List.
		String2List(ref unlockList, SQLite4Unity3d.SQLite3.ColumnString(stmt, 1),typeof(FogUnlockType));
		String2IntList(ref unlockValue, SQLite4Unity3d.SQLite3.ColumnString(stmt, 2));
		cameraPos = String2Vector3(SQLite4Unity3d.SQLite3.ColumnString(stmt, 3));
	}
}

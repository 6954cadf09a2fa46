/*
 * Describes one online-time reward step: the required total time, reward id and count lists, and
 * an extra shard count for the first claimer, read from a SQLite row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefActivityOnline : CatConfigDataBase<RefActivityOnline>,IDirectSQLiteData {
	[PrimaryKey]
	public int id;
	//time
	public int totalTime;
	//奖励ID
	public List<int> itemId = new List<int>();
	//奖励数量
	public List<int> itemNum = new List<int>();
    //首个获得该奖励的额外碎片数量
    public int firstHeroShardNum;

    public RefActivityOnline() { }

	/// <summary>
	/// A missing id logs through Unity's Debug.LogError and returns null.
	/// </summary>
	public static RefActivityOnline GetRefData(int id) {

        RefActivityOnline _data = null;
        _data = GetDataByKey(id);
        if (_data == null) {
            Debug.LogError(string.Format("RefActivityOnline doesn't exist key : {0}", id));
        }

        return _data;

	}

    public static int GetCount() {
        return Count();
    }

	public void OnGetValue(IntPtr stmt) {
		id = SQLite3.ColumnInt(stmt, 0);
		totalTime = SQLite3.ColumnInt(stmt, 1);

		string strItemId = SQLite3.ColumnString(stmt, 2);
		String2IntList(ref itemId, strItemId);

		string strItemNum = SQLite3.ColumnString(stmt, 3);
		String2IntList(ref itemNum, strItemNum);

        firstHeroShardNum = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 4);
	}
}

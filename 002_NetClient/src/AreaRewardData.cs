/*
 * Holds one config row that pairs a completion threshold with a reward item and its quantity. The
 * row is filled column by column from a SQLite statement and looked up by Id through the shared
 * config base.
 */
using System;
using UnityEngine;

public class AreaRewardData : CatConfigDataBase<AreaRewardData>,IDirectSQLiteData {
	//编号
	[PrimaryKey]
	public int Id;
	public int NeedDegreeOfCompletion;
	//领取的道具ID
	public int RewardItemsID;
	//领取道具的数量
	public int count;

    public AreaRewardData() {
    }
    public static AreaRewardData GetRefData(int _id) {
        return GetDataByKey(_id);
    }

	public void OnGetValue (IntPtr stmt) {
		Id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
		NeedDegreeOfCompletion = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 1);
		RewardItemsID = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2);
		count = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 3);
	}
}

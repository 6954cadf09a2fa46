/*
 * Maps an achievement point total, the primary key, to a chest. The chest has reward id and reward
 * count lists plus a name and description, all read from a SQLite row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefAchievementPointReward : CatConfigDataBase<RefAchievementPointReward>,IDirectSQLiteData {
	[PrimaryKey]
	public int achievementPoint;
	public List<int> rewardId;
	public List<int> rewardNum;
    public string chestName;
    public string des;

    public RefAchievementPointReward() {
        
    }

	public static RefAchievementPointReward GetRefData(int _id) {
        RefAchievementPointReward data = null;
        data = GetDataByKey(_id);
        return data;
	}

	public void OnGetValue(IntPtr stmt) {


		achievementPoint = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);

		// Columns 1 and 2 are list text parsed into the two lists. Each list is filled on its own,
		// so nothing here checks that they have the same length.
		string strrewardId = SQLite4Unity3d.SQLite3.ColumnString(stmt, 1);
		String2IntList(ref rewardId, strrewardId);

		string strrewardNum = SQLite4Unity3d.SQLite3.ColumnString(stmt, 2);
		String2IntList(ref rewardNum, strrewardNum);

		chestName = SQLite4Unity3d.SQLite3.ColumnString(stmt, 3) ;
        des = SQLite4Unity3d.SQLite3.ColumnString(stmt, 4);
	}
}

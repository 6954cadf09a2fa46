/*
 * Describes one cup competition reward tier: a rank span, reward id and count lists, and a
 * required cup value, read from a SQLite row. A missing key gives an empty instance rather than
 * null. Count exposes how many rows the config base holds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefActivityCupCompetition : CatConfigDataBase<RefActivityCupCompetition>, IDirectSQLiteData {
    /// <summary>
    /// Id
    /// </summary>
    [PrimaryKey]
    public int Id;
    /// <summary>
    /// RankHighest
    /// </summary>
    public int RankHighest;
    /// <summary>
    /// RankLowest
    /// </summary>
    public int RankLowest;
    /// <summary>
    /// RewardIds
    /// </summary>
    public List<int> RewardIds;
    /// <summary>
    /// RewardNums
    /// </summary>
    public List<int> RewardNums;
    /// <summary>
    /// RequireCup
    /// </summary>
    public int RequireCup;


	public RefActivityCupCompetition() {
		
	}

	public static RefActivityCupCompetition GetRefData(int _id) {
		RefActivityCupCompetition data = null;
        data = GetDataByKey(_id);
        // The fallback has RankHighest and RankLowest of 0 and null reward lists, so callers
        // iterating RewardIds must allow for null.
        if (data== null) {
            data = new RefActivityCupCompetition();

        }
		return data;
	}

    public static int Count {
        get {
            return CatConfigDataBase<RefActivityCupCompetition>.Count();
        }
    }

	public void OnGetValue(IntPtr stmt) {
		Id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
		RankHighest = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 1);
		RankLowest = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2);
		// Columns 3 and 4 hold list text that String2IntList parses into the list fields passed by
		// reference.
		string strRewardIds = SQLite3.ColumnString(stmt, 3);
		String2IntList(ref RewardIds, strRewardIds);
		string strRewardNums = SQLite3.ColumnString(stmt, 4);
		String2IntList(ref RewardNums, strRewardNums);
		RequireCup = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 5);
	}
}

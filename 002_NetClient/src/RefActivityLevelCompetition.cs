/*
 * Describes one level competition reward tier: a rank span, reward id and count lists, and a
 * required level, read from a SQLite row. The column layout is the same as the cup table, except
 * that column 5 is the level. GetRefData never returns null, and Count reports how many rows the
 * config base holds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefActivityLevelCompetition : CatConfigDataBase<RefActivityLevelCompetition>, IDirectSQLiteData {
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
    /// RequireLevel
    /// </summary>
    public int RequireLevel;


	public RefActivityLevelCompetition() {
		
	}

	public static RefActivityLevelCompetition GetRefData(int _id) {
		RefActivityLevelCompetition data = null;
        data = GetDataByKey(_id);
        // On a miss the returned instance has Id 0 and null reward lists, so the lists still need
        // a null check before use.
        if (data== null) {
            data = new RefActivityLevelCompetition();

        }
		return data;
	}

    public static int Count {
        get {
            return CatConfigDataBase<RefActivityLevelCompetition>.Count();
        }
    }


	public void OnGetValue(IntPtr stmt) {
        Id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        RankHighest = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 1);
        RankLowest = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2);
        string strRewardIds = SQLite3.ColumnString(stmt, 3);
        String2IntList(ref RewardIds, strRewardIds);
        string strRewardNums = SQLite3.ColumnString(stmt, 4);
        String2IntList(ref RewardNums, strRewardNums);
        RequireLevel = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 5);
	}
}

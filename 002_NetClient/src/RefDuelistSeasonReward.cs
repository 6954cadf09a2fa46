/*
 * Config row for a season reward band: a rank range and lists of reward item IDs and counts. It is
 * filled from SQLite and looked up by Id through the base class table.
 */
using System;
using SQLite4Unity3d;
using System.Collections.Generic;

[NeedToExportSqlite]
public class RefDuelistSeasonReward:CatConfigDataBase<RefDuelistSeasonReward>,IDirectSQLiteData
{
    /// <summary>
    /// ID
    /// </summary>
    [PrimaryKey]
    public int Id;
    /// <summary>
    /// 段位范围上值
    /// </summary>
    public int RankHighest;
    /// <summary>
    /// 段位范围下值
    /// </summary>
    public int RankLowest;
    /// <summary>
    /// 对应的段位奖励道具ID
    /// </summary>
    public List<int> RewardIds;
    /// <summary>
    /// 对应段位奖励的道具数量
    /// </summary>
    public List<int> RewardNums;

    public RefDuelistSeasonReward()
    {
    }


    public static RefDuelistSeasonReward GetRefdata(int _id)
    {

        RefDuelistSeasonReward reward = null;
        reward = CatConfigDataBase<RefDuelistSeasonReward>.GetDataByKey(_id);
        // A missing key is logged and answered with a new empty instance. Callers never get null,
        // but they may see zero ranks and null lists.
        if (reward == null)
        {
            CatDebugger.LogError(string.Format("RefDuelistSeasonReward doesn't exist key : {0}", _id));
            reward = new RefDuelistSeasonReward();
        }
        return reward;
    }
  

    public void OnGetValue(IntPtr stmt)
    {
        Id = SQLite3.ColumnInt(stmt, 0);
        RankHighest = SQLite3.ColumnInt(stmt, 1);
        RankLowest = SQLite3.ColumnInt(stmt, 2);
        // Columns 3 and 4 hold the reward lists as text, and each is parsed into its int list in
        // place.
        String2IntList(ref RewardIds, SQLite3.ColumnString(stmt, 3));
        String2IntList(ref RewardNums, SQLite3.ColumnString(stmt, 4));
    }
}

using System;
using System.Collections.Generic;
using SQLite4Unity3d;
/// <summary>
/// 
/// 文件：Assets/1.FoundationCode/260_Data/RefUgcSeasonReward.cs
/// 类名：RefUgcSeasonReward, 
/// 详细：csv数据共 5列 (从第0列至第4列)
/// 格式：[NeedToExportSqlite]
/// 数据库数据字段编号：
/// ID类名：refDataIndex
/// [0]:(用于内置数据库) int Id 
/// [1]:(用于内置数据库) int RankHighest 
/// [2]:(用于内置数据库) int RankLowest 
/// [3]:(用于内置数据库) List<int> RewardIds 
/// [4]:(用于内置数据库) List<int> RewardNums 
/// </summary>
[NeedToExportSqlite]
public class RefUgcSeasonReward : CatConfigDataBase<RefUgcSeasonReward>, IDirectSQLiteData

{
	#region Ref Scheme Variables
    //! If you modify any code in this region, please export the sqlite again.
    [PrimaryKey]
    public int Id;
    public int RankHighest;
    public int RankLowest;
    public List<int> RewardIds;
    public List<int> RewardNums;
    #endregion

    #region Methods.

    public static RefUgcSeasonReward GetRefdata(int _id)
    {
        RefUgcSeasonReward data = null;
        data = GetDataByKey(_id);
        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefUgcSeasonReward doesn't exist key : {0}", _id));
            data = new RefUgcSeasonReward();
        }
        return data;
    }

    /// <summary>
    /// 数据库类接口，禁止调用
    /// </summary>
    /// <param name="stmt"></param>
    public void OnGetValue(System.IntPtr stmt)
    {
        //! GetValue Do not Edit !//
        Id = SQLite3.ColumnInt(stmt, 0);
        RankHighest = SQLite3.ColumnInt(stmt, 1);
        RankLowest = SQLite3.ColumnInt(stmt, 2);
        String2IntList(ref RewardIds, SQLite3.ColumnString(stmt, 3));
        String2IntList(ref RewardNums, SQLite3.ColumnString(stmt, 4));

        //! GetValue End !//
    }

    #endregion
}

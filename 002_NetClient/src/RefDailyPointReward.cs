/*
 * Holds daily activity-point reward tiers and finds the next tier above a given point total. On
 * first use, GetNextDailyAwardPoint builds a sorted cache of every row's point requirement through
 * GetAllDailyPointAwardId and GetRefData, then scans that cache.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[NeedToExportSqlite]
public class RefDailyPointReward : CatConfigDataBase<RefDailyPointReward> , IDirectSQLiteData
{
	[PrimaryKey]
	public int id;
	public int dailyPoint;								//接取该任务的活跃度要求
	public List<int> rewardId;                          //奖励的ID
	public List<int> rewardNum;                         //奖励的数量

	public static RefDailyPointReward GetRefData(int _id)
	{
		RefDailyPointReward refData = null;
		refData = GetDataByKey(_id, true);

		if (refData == null)
		{
			CatDebugger.LogError(string.Format("RefDailyPointReward doesn't exist key: {0}", _id));
			refData = new RefDailyPointReward();
		}

		return refData;
	}

	public static List<int> GetAllDailyPointAwardId()
	{
		List<int> all = new List<int>();
		RefDailyPointReward[] alldata = RefDailyPointReward.GetAll();
		for (int i = 0; i < alldata.Length; i++) 
		{
			all.Add(alldata[i].id);
		}
		return all;
	}

	/// <summary>
	/// Holds the point thresholds in ascending order for the life of the process; nothing here
	/// clears or refreshes it.
	/// </summary>
	private static List<int> dailyAwardPointList = null;

	public static int GetNextDailyAwardPoint(int _point)
	{
		if (dailyAwardPointList == null)
		{
			var all = GetAllDailyPointAwardId();
			dailyAwardPointList = new List<int>();
			for (int i = 0; i < all.Count; i++)
			{
				dailyAwardPointList.Add(GetRefData(all[i]).dailyPoint);
			}
			// Sorts in plain ascending integer order, and duplicate thresholds stay in the list.
			dailyAwardPointList.Sort((a, b) => {
				if (a>b)
				{
					return 1;
				}
				else if(a==b)
				{
					return 0;
				}
				else
				{
					return -1;
				}
			});
		}
		// Returns the smallest threshold strictly greater than _point, or 0 when there is none.
		// For example, with thresholds 20, 50 and 100, a _point of 50 gives 100 and a _point of
		// 100 gives 0.
		int dailyAwardPoint = 0;

		for (int i = 0; i < dailyAwardPointList.Count; i++)
		{
			if (dailyAwardPointList[i] > _point)
			{
				dailyAwardPoint = dailyAwardPointList[i];
				break;
			}
		}

		return dailyAwardPoint;
	}

	public void OnGetValue(IntPtr stmt)
	{
		id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
		dailyPoint = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 1);
		String2IntList(ref rewardId, SQLite4Unity3d.SQLite3.ColumnString(stmt, 2));
		String2IntList(ref rewardNum, SQLite4Unity3d.SQLite3.ColumnString(stmt, 3));
	}
}

/*
 * Describes one reward band of the free PvP ranking, read from a SQLite row: a rank range from
 * RankTop to RankBotton, reward item ids with matching counts, and icon and grade name strings.
 * Lookups go by BonusId, and GetAllRefAsyncArenaRankBonus returns every band as a new list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefFreePvPRankBonus : CatConfigDataBase<RefFreePvPRankBonus>, IDirectSQLiteData
{
    [PrimaryKey]
    public int BonusId;
   
    public int RankTop;
   
    public int RankBotton;

    public List<int> BonusItemId;
   
    public List<int> BonusItemNum;
   
    public string Icon;

    public string GradeName;

    public string rankIcon;

    public RefFreePvPRankBonus() { }

    public static RefFreePvPRankBonus GetRefData(int id)
    {
        RefFreePvPRankBonus data = null;

        data = GetDataByKey(id);

        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefFreePvPRankBonus doesn't exist key : {0}", id));
            // A missing bonus id gives a default instance whose lists and strings are null and
            // whose rank bounds are 0.
            data = new RefFreePvPRankBonus();
        }
        return data;
    }

    public static List<RefFreePvPRankBonus> GetAllRefAsyncArenaRankBonus() {

        // A fresh list is built on each call, so callers can sort or trim it without changing the
        // array from GetAll.
        List<RefFreePvPRankBonus> rtnList = new List<RefFreePvPRankBonus>();

        RefFreePvPRankBonus[] rfs = RefFreePvPRankBonus.GetAll();

        for (int i = 0; i < rfs.Length; i++) {
            rtnList.Add(rfs[i]);
        }

        return rtnList;
    }
    public void OnGetValue(IntPtr stmt){
        BonusId = SQLite3.ColumnInt(stmt, 0);
        this.RankTop = SQLite3.ColumnInt(stmt, 1);
        this.RankBotton = SQLite3.ColumnInt(stmt, 2);
        String2IntList(ref this.BonusItemId, SQLite3.ColumnString(stmt, 3));
        String2IntList(ref this.BonusItemNum, SQLite3.ColumnString(stmt, 4));
        this.Icon = SQLite3.ColumnString(stmt, 5);
        this.GradeName = SQLite3.ColumnString(stmt, 6);
        this.rankIcon = SQLite3.ColumnString(stmt, 7);
    }
}

/*
 * Holds one free PvP quest, read from a SQLite row and looked up by id. A row has the count
 * required, icon, name and description strings, reward id and count lists, and a flag that hides
 * its go button.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefFreePvPTask : CatConfigDataBase<RefFreePvPTask>, IDirectSQLiteData
{
    [PrimaryKey]
    public int id;
   
    public int requireNum;
   
    public string questIcon;
    
    public string questName;
    
    public string questDes;

    public List<int> rewardId;
    
    public List<int> rewardNum;
    
    public bool goBtnHide;

    public RefFreePvPTask() { }

    public static RefFreePvPTask GetRefData(int _id)
    {
        RefFreePvPTask data = null;

        data = GetDataByKey(_id);

        if (data == null)
        {
            // A missing id is logged and replaced by a default instance, whose requireNum is 0 and
            // whose reward lists are null.
            CatDebugger.LogError(string.Format("RefFreePvPTask doesn't exist key : {0}", _id));
            data = new RefFreePvPTask();
        }
        return data;
    }

    public void OnGetValue(System.IntPtr stmt)
    {
        this.id = SQLite3.ColumnInt(stmt, 0);
        this.requireNum = SQLite3.ColumnInt(stmt, 1);
        this.questIcon = SQLite3.ColumnString(stmt, 2);
        this.questName = SQLite3.ColumnString(stmt, 3);
        this.questDes = SQLite3.ColumnString(stmt, 4);
        String2IntList(ref this.rewardId, SQLite3.ColumnString(stmt, 5));
        String2IntList(ref this.rewardNum, SQLite3.ColumnString(stmt, 6));
        // goBtnHide is true only when the column holds exactly 1; 0, 2 or any other value reads as
        // false.
        this.goBtnHide = SQLite3.ColumnInt(stmt, 7) == 1;
    }
}

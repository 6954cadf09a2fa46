/*
 * Holds one gem item's table values read from a SQLite row: gem type, rank, mutex type, attribute
 * type, gem exp, next gem id and level-up exp. A lookup by ItemID that finds nothing logs an error
 * and falls back to a default instance.
 */
using UnityEngine;
using System;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefGem : CatConfigDataBase<RefGem>, IDirectSQLiteData
{
    [PrimaryKey]
    public int ItemID;
   
    public int GemType;
   
    public int Rank; 
   
    public int MutexType;
   
    public int AttributeType; 
    
    public int GemExp;
   
    public int NextGemID;
   
    public int LevelUpExp;

    public RefGem() { }

    public static RefGem GetRefData(int _id)
    {
        RefGem data = null;

        data = GetDataByKey(_id);

        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefGemStone doesn't exist key : {0}", _id));
            data = new RefGem();
        }
        return data;
    }

    /// <summary>
    /// Columns 0 to 7 are read in field order, so the table layout must keep that order.
    /// </summary>
    public void OnGetValue(System.IntPtr stmt)
    {
        this.ItemID = SQLite3.ColumnInt(stmt, 0);
        this.GemType = SQLite3.ColumnInt(stmt, 1);
        this.Rank = SQLite3.ColumnInt(stmt, 2);
        this.MutexType = SQLite3.ColumnInt(stmt, 3);
        this.AttributeType = SQLite3.ColumnInt(stmt, 4);
        this.GemExp = SQLite3.ColumnInt(stmt, 5);
        this.NextGemID = SQLite3.ColumnInt(stmt, 6);
        this.LevelUpExp = SQLite3.ColumnInt(stmt, 7);
    }
}

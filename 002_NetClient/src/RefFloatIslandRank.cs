using UnityEngine;
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefFloatIslandRank : CatConfigDataBase<RefFloatIslandRank>, IDirectSQLiteData
{
    [PrimaryKey]
    public int Id;
   
    public float CampHp;
   
    public float CampPhysAtk;
   
    public float CampMagicAtk;
   
    public int cloudIronBasic;
   
    public int CloudIronProduce;
   
    public List<int> cardCostLimit;
   
    public int trapCostLimit;
   
    public int turretCostLimit;
   
    public int layoutGroundNum;
   
    public int CastleUpgradeExp;
    
    public int HorseFenceNum;
   
    public int teamLevelLimit;
   
    public int timeLimit;

    public RefFloatIslandRank() { }

    public static RefFloatIslandRank GetRefData(int id)
    {
        RefFloatIslandRank data = null;

        // Callers pass a rank, not the row key: the stored Id is offset by 12000, so rank 3 reads
        // row 12003. The log below prints the rank, not the offset key.
        int key = 12000 + id;
        data = GetDataByKey(key);
        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefFloatIslandRank doesn't exist key : {0}", id));
            // On a missing rank an empty record is returned, so every limit reads as zero rather
            // than throwing.
            data = new RefFloatIslandRank();
        }
        return data;
    }

    public void OnGetValue(System.IntPtr stmt)
    {
        Id = SQLite3.ColumnInt(stmt, 0);
        CampHp = (float)SQLite3.ColumnDouble(stmt, 1);
        CampPhysAtk = (float)SQLite3.ColumnDouble(stmt, 2);
        CampMagicAtk = (float)SQLite3.ColumnDouble(stmt, 3);
        cloudIronBasic = SQLite3.ColumnInt(stmt, 4);
        CloudIronProduce = SQLite3.ColumnInt(stmt, 5);
        // cardCostLimit is a list parsed from text in column 6; every other limit is a single int.
        String2IntList(ref cardCostLimit, SQLite3.ColumnString(stmt, 6));
        trapCostLimit = SQLite3.ColumnInt(stmt, 7);
        turretCostLimit = SQLite3.ColumnInt(stmt, 8);
        layoutGroundNum = SQLite3.ColumnInt(stmt, 9);
        CastleUpgradeExp = SQLite3.ColumnInt(stmt, 10);
        HorseFenceNum = SQLite3.ColumnInt(stmt, 11);
        teamLevelLimit = SQLite3.ColumnInt(stmt, 12);
        timeLimit = SQLite3.ColumnInt(stmt, 13);
    }
}

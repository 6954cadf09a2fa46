/*
 * Describes each float-island rank as a SQLite row whose Id is the rank plus 12000, with camp
 * stats, cost limits, and the traps, cards, global skills and card locations unlocked at that
 * rank. The static helpers scan every row from GetAll, and GetRanksUpTo keeps only the rows whose
 * rank does not exceed a requested level. The helpers then concatenate or count those rows' unlock
 * lists, so a total at a level sums what every rank up to it adds. GetRefData applies the same
 * offset for single lookups.
 */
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

    public int TrapLevelLimit;
    
    public int TrapTileCount;
    
    public int StrongholdCount;
    
    public List<int> TrapUnLockList = new List<int>();
    
    public List<int> CardUnLockList = new List<int>();
    
    public List<int> GlobalSkillUnLockList = new List<int>();
    
    public List<int> CardLocationUnLockList = new List<int>();

    public RefFloatIslandRank() { }

    public static RefFloatIslandRank GetRefData(int id)
    {
        RefFloatIslandRank data = null;

        // Callers pass a rank, not a row id: rank 3 reads the row with key 12003, and the error
        // log reports the rank rather than the key.
        int key = 12000 + id;
        data = GetDataByKey(key);
        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefFloatIslandRank doesn't exist key : {0}", id));
            // A missing rank gets a default instance rather than null, and its unlock lists start
            // empty because of their field initialisers.
            data = new RefFloatIslandRank();
        }
        return data;
    }

    /// <summary>
    /// The rows of ranks 0 to _level. A row's rank is its Id less 12000.
    /// </summary>
    static List<RefFloatIslandRank> GetRanksUpTo(int _level)
    {
        List<RefFloatIslandRank> ranks = new List<RefFloatIslandRank>();
        RefFloatIslandRank[] all = GetAll();
        // Each row is tested on its own, so the order GetAll returns does not matter: with rows
        // for ranks 0 to 5 and _level 2, ranks 0, 1 and 2 are kept.
        for (int i = 0; i < all.Length; i++)
        {
            if (all[i].Id - 12000 <= _level)
            {
                ranks.Add(all[i]);
            }
        }
        return ranks;
    }

    /// <summary>
    /// The lowest rank at which card location _location opens; int.MaxValue (never) when no rank
    /// opens it.
    /// </summary>
    public static int GetCardLocaltionUnLockLevel(int _location)
    {
        // int.MaxValue is the starting point for the minimum search: if the rows for ranks 4 and 7
        // both list the location, the loop leaves 4.
        int level = int.MaxValue;
        RefFloatIslandRank[] all = GetAll();
        for (int i = 0; i < all.Length; i++)
        {
            if (all[i].CardLocationUnLockList.Contains(_location))
            {
                level = Math.Min(level, all[i].Id - 12000);
            }
        }
        if (level == int.MaxValue)
        {
            CatDebugger.LogError(string.Format("RefFloatIslandRank: no rank opens card location {0}", _location));
        }
        return level;
    }

    /// <summary>
    /// Every card location open at rank _level, in rising order.
    /// </summary>
    public static List<int> GetAllUnLockedCardLocaltion(int _level)
    {
        List<int> locations = new List<int>();
        List<RefFloatIslandRank> ranks = GetRanksUpTo(_level);
        for (int i = 0; i < ranks.Count; i++)
        {
            // Lists from every rank up to _level are joined before sorting: if rank 0 lists 2;1
            // and rank 1 lists 3, level 1 gives [1, 2, 3].
            locations.AddRange(ranks[i].CardLocationUnLockList);
        }
        locations.Sort();
        return locations;
    }

    public static int CountUnLockedMonsterCard(int _level)
    {
        int count = 0;
        List<RefFloatIslandRank> ranks = GetRanksUpTo(_level);
        for (int i = 0; i < ranks.Count; i++)
        {
            // Sums list lengths rather than distinct ids: if rank 0 adds 2 cards and rank 1 adds
            // 3, level 1 gives 5.
            count += ranks[i].CardUnLockList.Count;
        }
        return count;
    }

    public static int CountUnLockGlobalSkill(int _level)
    {
        int count = 0;
        List<RefFloatIslandRank> ranks = GetRanksUpTo(_level);
        for (int i = 0; i < ranks.Count; i++)
        {
            // Same summation as CountUnLockedMonsterCard, applied to GlobalSkillUnLockList.
            count += ranks[i].GlobalSkillUnLockList.Count;
        }
        return count;
    }

    public static int CountUnLockedTrap(int _level)
    {
        int count = 0;
        List<RefFloatIslandRank> ranks = GetRanksUpTo(_level);
        for (int i = 0; i < ranks.Count; i++)
        {
            count += ranks[i].TrapUnLockList.Count;
        }
        return count;
    }

    public void OnGetValue(System.IntPtr stmt)
    {
        // The reads use fixed positions 0 to 20, so the table's columns must stay in this order.
        Id = SQLite3.ColumnInt(stmt, 0);
        // The three camp stats are stored as doubles and narrowed to float.
        CampHp = (float)SQLite3.ColumnDouble(stmt, 1);
        CampPhysAtk = (float)SQLite3.ColumnDouble(stmt, 2);
        CampMagicAtk = (float)SQLite3.ColumnDouble(stmt, 3);
        cloudIronBasic = SQLite3.ColumnInt(stmt, 4);
        CloudIronProduce = SQLite3.ColumnInt(stmt, 5);
        String2IntList(ref cardCostLimit, SQLite3.ColumnString(stmt, 6));
        trapCostLimit = SQLite3.ColumnInt(stmt, 7);
        turretCostLimit = SQLite3.ColumnInt(stmt, 8);
        layoutGroundNum = SQLite3.ColumnInt(stmt, 9);
        CastleUpgradeExp = SQLite3.ColumnInt(stmt, 10);
        HorseFenceNum = SQLite3.ColumnInt(stmt, 11);
        teamLevelLimit = SQLite3.ColumnInt(stmt, 12);
        timeLimit = SQLite3.ColumnInt(stmt, 13);
        TrapLevelLimit = SQLite3.ColumnInt(stmt, 14);
        TrapTileCount = SQLite3.ColumnInt(stmt, 15);
        StrongholdCount = SQLite3.ColumnInt(stmt, 16);
        // The unlock lists hold what each rank adds: trap, monster card and global skill ids, and
        // the card locations (1-based) that open at this rank.
        String2IntList(ref TrapUnLockList, SQLite3.ColumnString(stmt, 17));
        String2IntList(ref CardUnLockList, SQLite3.ColumnString(stmt, 18));
        String2IntList(ref GlobalSkillUnLockList, SQLite3.ColumnString(stmt, 19));
        String2IntList(ref CardLocationUnLockList, SQLite3.ColumnString(stmt, 20));
    }
}

/*
 * Describes one level of a UGC trap card as read from SQLite. OnGetValue fills the fields from
 * columns 0 to 38, parsing four enum columns by member name and two cost lists with the base
 * helper. Rows are found by id, or by a card id and level combined into that id. GetTrapIdList
 * lazily gathers the cardId of every level-1 row into a static list that later calls share.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefUGCTrap : CatConfigDataBase<RefUGCTrap>, IDirectSQLiteData
{
    [PrimaryKey]
    public Int32 id;
    public Int32 cardId;
    public Int32 level;
    public UGC_BUILDING_TYPE tileType;
    public string icon;
    public UGCTrapType triggerType;
    public UGCCardGroupType cardType;
    public string trapTypeDesc;
    public string trapName;
    public string trapDesc;
    public int shardCost;
    public int costGold;
    public Int32 actorID;
    public Int32 cardRare;
    public string attackEffectName;
    public float growFix;
    public float effectTime;
    public float dotDmgPer;
    public float intervalTime;
    public int dotEffectType;
    public string ThumbnailIcon;
    public Int32 effectCount;
    public Int32 UpgradeGainExp;
    public Int32 MaxHPAdd;
    public Int32 PhysAtkAdd;
    public Int32 MagicAtkAdd;
    public Int32 PhysDefAdd;
    public Int32 MagicDefAdd;
    public Int32 trapId;
    public string trapIcon;
    public UGCTrapType trapType;
    public Int32 trapLvl;
    public Int32 trapRound;
    public Int32 setNum;
    /// <summary>
    /// costId and costNum start as empty lists, so a blank new instance has non-null lists here.
    /// </summary>
    public List<int> costId = new List<int>();
    public List<int> costNum = new List<int>();
    public string spaceType;
    public Int32 unit_x;
    public Int32 unit_z;

    private static Dictionary<int, Dictionary<int, RefUGCTrap>> mTrapTypeDict;
    private static List<RefUGCTrap> mAllTrapTypeList;
    private static Dictionary<UGCTrapType, List<RefUGCTrap>> mTrapTypeListDict;

    static RefUGCTrap()
    {
    }

    public static RefUGCTrap GetRefData(Int32 id)
    {
        RefUGCTrap ret = null;
        ret = CatConfigDataBase<RefUGCTrap>.GetDataByKey(id);

        // A missing id is logged and a blank new instance is returned instead of null.
        if (ret == null)
        {
            CatDebugger.LogError(string.Format("RefUGCTrap doesn't exist key : {0}", id));

            ret = new RefUGCTrap();
        }

        return ret;
    }

    public static RefUGCTrap GetRefData(Int32 _id, Int32 _level)
    {
        // Card 12 at level 3 gives id 1203, and levels of 100 or more would run into the next
        // card's ids.
        Int32 id = _id * 100 + _level;
        return GetRefData(id);
    }

    private static List<int> mAllCardList;

    public static List<int> GetTrapIdList()
    {
        // The list is built on the first call only; if the enumerator yields no rows then, it
        // stays empty, because later calls see a non-null field and skip the rebuild.
        if (mAllCardList == null)
        {
            BuildCardList();
        }
        // Callers get the cached list itself, so changing it affects every later caller.
        return mAllCardList;
    }

    /// <summary>
    /// Assigns a fresh list before filling it, and each level-1 row adds its cardId once, so two
    /// level-1 rows with the same cardId both add it.
    /// </summary>
    private static void BuildCardList()
    {
        mAllCardList = new List<int>();
        var iter = GetEnumerator();
        while (iter.MoveNext())
        {
            var card = iter.Current;
            if (card.level == 1)
            {
                mAllCardList.Add(card.cardId);
            }
        }
    }


    public static IEnumerator<RefUGCTrap> GetEnumerator()
    {
        return GetEnumeratorT();
    }
    public void OnGetValue(IntPtr stmt)
    {
        // Each index must match the table's column order, and inserting a column shifts every
        // later index.
        id = SQLite3.ColumnInt(stmt, 0);
        cardId = SQLite3.ColumnInt(stmt, 1);
        level = SQLite3.ColumnInt(stmt, 2);
        tileType = (UGC_BUILDING_TYPE)Enum.Parse(typeof(UGC_BUILDING_TYPE), SQLite3.ColumnString(stmt, 3), true);
        icon = SQLite3.ColumnString(stmt, 4);
        // triggerType (column 5) and trapType (column 30) are both parsed as UGCTrapType, and an
        // unknown name in either throws.
        triggerType = (UGCTrapType)Enum.Parse(typeof(UGCTrapType), SQLite3.ColumnString(stmt, 5), true);
        cardType = (UGCCardGroupType)Enum.Parse(typeof(UGCCardGroupType), SQLite3.ColumnString(stmt, 6), true);
        trapTypeDesc = SQLite3.ColumnString(stmt, 7);
        trapName = SQLite3.ColumnString(stmt, 8);
        trapDesc = SQLite3.ColumnString(stmt, 9);
        shardCost = SQLite3.ColumnInt(stmt, 10);
        costGold = SQLite3.ColumnInt(stmt, 11);
        actorID = SQLite3.ColumnInt(stmt, 12);
        cardRare = SQLite3.ColumnInt(stmt, 13);
        attackEffectName = SQLite3.ColumnString(stmt, 14);
        growFix = (float)SQLite3.ColumnDouble(stmt, 15);
        effectTime = (float)SQLite3.ColumnDouble(stmt, 16);
        dotDmgPer = (float)SQLite3.ColumnDouble(stmt, 17);
        intervalTime = (float)SQLite3.ColumnDouble(stmt, 18);
        dotEffectType = SQLite3.ColumnInt(stmt, 19);
        ThumbnailIcon = SQLite3.ColumnString(stmt, 20);
        effectCount = SQLite3.ColumnInt(stmt, 21);
        UpgradeGainExp = SQLite3.ColumnInt(stmt, 22);
        MaxHPAdd = SQLite3.ColumnInt(stmt, 23);
        PhysAtkAdd = SQLite3.ColumnInt(stmt, 24);
        MagicAtkAdd = SQLite3.ColumnInt(stmt, 25);
        PhysDefAdd = SQLite3.ColumnInt(stmt, 26);
        MagicDefAdd = SQLite3.ColumnInt(stmt, 27);
        trapId = SQLite3.ColumnInt(stmt, 28);
        trapIcon = SQLite3.ColumnString(stmt, 29);
        trapType = (UGCTrapType)Enum.Parse(typeof(UGCTrapType), SQLite3.ColumnString(stmt, 30), true);
        trapLvl = SQLite3.ColumnInt(stmt, 31);
        trapRound = SQLite3.ColumnInt(stmt, 32);
        setNum = SQLite3.ColumnInt(stmt, 33);
        String2IntList(ref costId, SQLite3.ColumnString(stmt, 34));
        String2IntList(ref costNum, SQLite3.ColumnString(stmt, 35));
        spaceType = SQLite3.ColumnString(stmt, 36);
        unit_x = SQLite3.ColumnInt(stmt, 37);
        unit_z = SQLite3.ColumnInt(stmt, 38);
    }
}

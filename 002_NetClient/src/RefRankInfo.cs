using System;
using System.Collections.Generic;
using SQLite4Unity3d;

/// <summary>
/// 英雄品阶表
/// One row per hero and rank level, keyed heroId * 100 + rankLevel (hero 120 at rank 3
/// is 12003). A rank lists the runes its slots take; a rune id of 0 is an empty slot.
/// </summary>
[NeedToExportSqlite]
public class RefRankInfo : CatConfigDataBase<RefRankInfo>, IDirectSQLiteData
{
    [PrimaryKey]
    public int Id;
    public int HeroId;
    public int RankLevel;
    public int Quality;                                     //品质, 颜色与边框的序号
    public string NameSuffix;                               //名字后缀, 如 "+1"
    public List<int> RuneID = new List<int>();              //各符文槽的符文
    public List<ActorPropertyType> AdvanceAttributeType = new List<ActorPropertyType>();
    public int AdvanceAttributePercentage;                  //进阶属性加成, 万分比
    public List<ActorPropertyType> UnCommonAttributeType = new List<ActorPropertyType>();
    public int UnCommonAttributeValue;                      //特殊属性加成, 万分比

    public RefRankInfo()
    {
    }

    /// <summary>
    /// Never returns null: a missing row is logged and gives a blank rank with empty lists.
    /// </summary>
    public static RefRankInfo GetRefData(int _heroId, int _rankLevel)
    {
        int key = _heroId * 100 + _rankLevel;
        RefRankInfo data = CatConfigDataBase<RefRankInfo>.GetDataByKey(key, true);
        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefRankInfo doesn't exist key : {0}", key));
            data = new RefRankInfo();
        }
        return data;
    }

    /// <summary>
    /// The rune of a slot; 0 (empty) for a slot this rank does not have.
    /// </summary>
    public int GetRuneID(int _slotIndex)
    {
        if (_slotIndex < 0 || _slotIndex >= RuneID.Count)
        {
            return 0;
        }
        return RuneID[_slotIndex];
    }

    public void OnGetValue(IntPtr stmt)
    {
        Id = SQLite3.ColumnInt(stmt, 0);
        HeroId = SQLite3.ColumnInt(stmt, 1);
        RankLevel = SQLite3.ColumnInt(stmt, 2);
        Quality = SQLite3.ColumnInt(stmt, 3);
        NameSuffix = SQLite3.ColumnString(stmt, 4);
        String2IntList(ref RuneID, SQLite3.ColumnString(stmt, 5));
        String2List(ref AdvanceAttributeType, SQLite3.ColumnString(stmt, 6), typeof(ActorPropertyType));
        AdvanceAttributePercentage = SQLite3.ColumnInt(stmt, 7);
        String2List(ref UnCommonAttributeType, SQLite3.ColumnString(stmt, 8), typeof(ActorPropertyType));
        UnCommonAttributeValue = SQLite3.ColumnInt(stmt, 9);
    }
}

/*
 * Describes one trial stage read from a SQLite table. OnGetValue fills every field from a fixed
 * column order, and GetRefdata finds a loaded row either by its raw id or by a trial type and
 * level folded into that id. Enum columns are parsed by name, ignoring case, and list columns go
 * through the base class string helpers. Unlike most lookups in these tables, a missing key yields
 * null after logging, so callers must check the result.
 */
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefTrial : CatConfigDataBase<RefTrial>, IDirectSQLiteData
{
    [PrimaryKey]
    public Int32 id;
    public ETrialType type;
    public string name;
    public Int32 difficulty;
    public Int32 teamLevel;
    public Int32 stageLv;
    public Int32 levelID;
    public Int32 energy;
    public Int32 monsterMaxCount;
    public List<Int32> rewardForClient;
    public StageStarRatingType Star_1_Type;
    public string Star_1_Condition;
    public StageStarRatingType Star_2_Type;
    public string Star_2_Condition;
    public StageStarRatingType Star_3_Type;
    public string Star_3_Condition;
    public List<ActorPropertyType> typeFix;
    public List<Int32> valueFix;
    /// <summary>
    /// The multipliers start at 1, but OnGetValue overwrites each of them from columns 20 to 37, so
    /// the initial value only shows on instances that never went through OnGetValue.
    /// </summary>
    public float phyAtkFix = 1;
    public float magAtkFix = 1;
    public float phyDefFix = 1;
    public float magDefFix = 1;
    public float hpFix = 1;
    public float superArmorFix = 1;
    public float elitePhyAtkFix = 1;
    public float eliteMagAtkFix = 1;
    public float elitePhyDefFix = 1;
    public float eliteMagDefFix = 1;
    public float eliteHpFix = 1;
    public float eliteSuperArmorFix = 1;
    public float bossPhyAtkFix = 1;
    public float bossMagAtkFix = 1;
    public float bossPhyDefFix = 1;
    public float bossMagDefFix = 1;
    public float bossHpFix = 1;
    public float bossSuperArmorFix = 1;
    public List<Int32> killRewardList = new List<Int32>();
    public float comboN;
    public Int32 monN;
    public bool isMaxDistance;
    public string Tips;
    public string RewardTips;

    public static RefTrial GetRefdata(Int32 _id)
    {
        RefTrial ret = null;
        ret = CatConfigDataBase<RefTrial>.GetDataByKey(_id);
        if (ret == null)
        {
            CatDebugger.LogError(string.Format("RefTrial doesn't exist key : {0}", _id));
        }

        return ret;
    }

    /// <summary>
    /// Builds the key as the type value times 100 plus the level: a type whose value is 3 at level
    /// 5 gives key 305, and a level of 100 or more would reach the next type's ids.
    /// </summary>
    public static RefTrial GetRefdata(ETrialType _type, Int32 _level)
    {
        return GetRefdata((Int32)_type*100 + _level);
    }

    public void OnGetValue(IntPtr stmt)
    {
        id = SQLite3.ColumnInt(stmt, 0);
        // Enum.Parse with ignoreCase true accepts any capitalisation of a member name, and throws
        // if the text names no member, so the exception leaves OnGetValue at that column.
        type = (ETrialType)Enum.Parse(typeof(ETrialType), SQLite3.ColumnString(stmt, 1), true);
        name = SQLite3.ColumnString(stmt, 2);
        difficulty = SQLite3.ColumnInt(stmt, 3);
        teamLevel = SQLite3.ColumnInt(stmt, 4);
        stageLv = SQLite3.ColumnInt(stmt, 5);
        levelID = SQLite3.ColumnInt(stmt, 6);
        energy = SQLite3.ColumnInt(stmt, 7);
        monsterMaxCount = SQLite3.ColumnInt(stmt, 8);
        String2IntList(ref rewardForClient, SQLite3.ColumnString(stmt, 9));
        Star_1_Type = (StageStarRatingType)Enum.Parse(typeof(StageStarRatingType), SQLite3.ColumnString(stmt, 10), true);
        Star_1_Condition = SQLite3.ColumnString(stmt, 11);
        Star_2_Type = (StageStarRatingType)Enum.Parse(typeof(StageStarRatingType), SQLite3.ColumnString(stmt, 12), true);
        Star_2_Condition = SQLite3.ColumnString(stmt, 13);
        Star_3_Type = (StageStarRatingType)Enum.Parse(typeof(StageStarRatingType), SQLite3.ColumnString(stmt, 14), true);
        Star_3_Condition = SQLite3.ColumnString(stmt, 15);
        // Columns 16 and 17 hold the tip strings, so the column order differs from the field
        // declaration order, and adding a column means checking every index after it.
        Tips = SQLite3.ColumnString(stmt, 16);
        RewardTips = SQLite3.ColumnString(stmt, 17);
        String2List<ActorPropertyType>(ref typeFix, SQLite3.ColumnString(stmt, 18), typeof(ActorPropertyType));
        String2IntList(ref valueFix, SQLite3.ColumnString(stmt, 19));
        phyAtkFix = (float)SQLite3.ColumnDouble(stmt, 20);
        magAtkFix = (float)SQLite3.ColumnDouble(stmt, 21);
        phyDefFix = (float)SQLite3.ColumnDouble(stmt, 22);
        magDefFix = (float)SQLite3.ColumnDouble(stmt, 23);
        hpFix = (float)SQLite3.ColumnDouble(stmt, 24);
        superArmorFix = (float)SQLite3.ColumnDouble(stmt, 25);
        elitePhyAtkFix = (float)SQLite3.ColumnDouble(stmt, 26);
        eliteMagAtkFix = (float)SQLite3.ColumnDouble(stmt, 27);
        elitePhyDefFix = (float)SQLite3.ColumnDouble(stmt, 28);
        eliteMagDefFix = (float)SQLite3.ColumnDouble(stmt, 29);
        eliteHpFix = (float)SQLite3.ColumnDouble(stmt, 30);
        eliteSuperArmorFix = (float)SQLite3.ColumnDouble(stmt, 31);
        bossPhyAtkFix = (float)SQLite3.ColumnDouble(stmt, 32);
        bossMagAtkFix = (float)SQLite3.ColumnDouble(stmt, 33);
        bossPhyDefFix = (float)SQLite3.ColumnDouble(stmt, 34);
        bossMagDefFix = (float)SQLite3.ColumnDouble(stmt, 35);
        bossHpFix = (float)SQLite3.ColumnDouble(stmt, 36);
        bossSuperArmorFix = (float)SQLite3.ColumnDouble(stmt, 37);
        String2IntList(ref killRewardList, SQLite3.ColumnString(stmt, 38));
        comboN = (float)SQLite3.ColumnDouble(stmt, 39);
        monN = SQLite3.ColumnInt(stmt, 40);
        // Only a stored 1 counts as true; 0, 2 or any other value reads as false.
        isMaxDistance = SQLite3.ColumnInt(stmt, 41) == 1;
    }

}

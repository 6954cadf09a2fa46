/*
 * Holds train stages keyed by Id, each with a required grade and stat limits, plus three tiers of
 * parallel lists of values, ids and costs. GetRefData fetches a row by key. The two level queries
 * scan every row from GetAll to find the stage reached at a level and the level needed for the
 * next one. GetEnumerator exposes the base class enumerator.
 */
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefHeroTrain : CatConfigDataBase<RefHeroTrain>, IDirectSQLiteData
{
    #region Primitive Field

    [PrimaryKey]
    public int Id;

    public int GradeNeed;
    public int HpLimit;
    public int PhyAtLimit;
    public int MagAtLimit;
    public int PhyDfLimit;
    public int MagDfLimit;
    /// <summary>
    /// These list fields have no initializer, so they stay null until OnGetValue passes them by ref
    /// to the parsing helpers. The fallback instance from GetRefData therefore has all of them
    /// null.
    /// </summary>
    public List<float> NormalRagePer;
    public List<float> SeniorRagePer;
    public List<float> PrimeRagePer;
    public List<int> NormalRageId;
    public List<int> NormalRageCost;
    public List<int> SeniorRageId;
    public List<int> SeniorRageCost;
    public List<int> PrimeRageid;
    public List<int> PrimeRageCost;

    #endregion

    #region Static Method

    /// <summary>
    /// GetHeroData
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    public static RefHeroTrain GetRefData(int _id)
    {
        RefHeroTrain refData = null;
        refData = GetDataByKey(_id, true);
        // A missing key is logged and replaced by a new instance whose numbers are 0 and whose
        // lists are null.
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("RefHeroTrain doesn't exist key : {0}", _id));
            refData = new RefHeroTrain();
        }
        return refData;
    }

    /// <summary>
    /// 根据等级获取数据
    /// </summary>
    /// <returns>返回大于等于任意表中所有数据,不存在时则返回为0标记</returns>
    public static RefHeroTrain GetDataByActorLevel(int _level)
    {
        RefHeroTrain refData = null;
		RefHeroTrain item = null;
        int MaxGradeNeed = 0;
        // Keeps the row with the greatest GradeNeed that is still no greater than _level.
        // MaxGradeNeed starts at 0 and the test is strict, so rows with GradeNeed of 0 or less are
        // never chosen. When two rows share a GradeNeed, the first in GetAll order wins. For
        // example, with rows at 10, 20 and 30, level 25 yields the 20 row and level 5 yields none.
        foreach (RefHeroTrain current in GetAll())
        {
            item = current;
            if (item.GradeNeed > MaxGradeNeed && item.GradeNeed <= _level)
            {
                MaxGradeNeed = item.GradeNeed;
                refData = item;
            }
        }

        // No match is logged, and null is returned rather than a fallback instance.
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("Can not find suitable data, level: {0}",_level));
        }

        return refData;
    }

    /// <summary>
    /// 根据当前等级获取下次进阶所需等级
    /// </summary>
    /// <param name="_heroLevel"></param>
    /// <param name="_needLevel"></param>
    /// <returns></returns>
    public static bool GetNextHeroTrainNeedLevel(int _heroLevel, out int _needLevel)
    {
        _needLevel = 0;

        bool result = false;

        RefHeroTrain item = null;

        int tempLevel = int.MaxValue;
        // Finds the smallest GradeNeed strictly above _heroLevel. With rows at 10, 20 and 30,
        // level 20 gives 30 and true. Level 30 gives false, and _needLevel stays 0.
        foreach (RefHeroTrain current in GetAll())
        {
            item = current;
            if (item.GradeNeed > _heroLevel && item.GradeNeed < tempLevel)
            {
                tempLevel = item.GradeNeed;
                result = true;
            }
        }

        if (result)
        {
            _needLevel = tempLevel;
        }

        return result;
    }

    public static IEnumerator<RefHeroTrain> GetEnumerator()
    {
        return GetEnumeratorT();
    }

    #endregion

    #region IDirectSQLiteData Interface

    /// <summary>
    /// Columns 7 to 9 are parsed as float lists and columns 10 to 15 as int lists, all from text.
    /// </summary>
    public void OnGetValue(IntPtr stmt)
    {
        Id = SQLite3.ColumnInt(stmt, 0);
        GradeNeed = SQLite3.ColumnInt(stmt, 1);
        HpLimit = SQLite3.ColumnInt(stmt, 2);
        PhyAtLimit = SQLite3.ColumnInt(stmt, 3);
        MagAtLimit = SQLite3.ColumnInt(stmt, 4);
        PhyDfLimit = SQLite3.ColumnInt(stmt, 5);
        MagDfLimit = SQLite3.ColumnInt(stmt, 6);
        String2FloatList(ref NormalRagePer, SQLite3.ColumnString(stmt, 7));
        String2FloatList(ref SeniorRagePer, SQLite3.ColumnString(stmt, 8));
        String2FloatList(ref PrimeRagePer, SQLite3.ColumnString(stmt, 9));
        String2IntList(ref NormalRageId, SQLite3.ColumnString(stmt, 10));
        String2IntList(ref NormalRageCost, SQLite3.ColumnString(stmt, 11));
        String2IntList(ref SeniorRageId, SQLite3.ColumnString(stmt, 12));
        String2IntList(ref SeniorRageCost, SQLite3.ColumnString(stmt, 13));
        String2IntList(ref PrimeRageid, SQLite3.ColumnString(stmt, 14));
        String2IntList(ref PrimeRageCost, SQLite3.ColumnString(stmt, 15));
    }

    #endregion
}

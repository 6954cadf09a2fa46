/*
 * Holds talent rows keyed by uId, each tied to a hero through its id field and to a break level.
 * Each row carries lists of property types with flat values and percentage values, plus a team
 * buff id. GetRefData derives the key from hero and break level. GetAllRefDataByHeroId builds a
 * hero-to-rows index on first use and serves later calls from it.
 */
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefHeroTalentSet : CatConfigDataBase<RefHeroTalentSet>, IDirectSQLiteData
{
    #region Primitive Field
    [PrimaryKey]
    public int uId;

    public int id;
    public int breakId = 0;
    public List<ActorPropertyType> varValueList = new List<ActorPropertyType>();
    public int isPercent = 0;
    public List<int> varValue = new List<int>();
    public List<ActorPropertyType> varPerList = new List<ActorPropertyType>();
    public List<int> varPer = new List<int>();
    public int teamBuffId = 0;

    #endregion

    #region Static Method

    /// <summary>
    /// GetBreakSetData
    /// </summary>
    /// <param name="_heroId"></param>
    /// <param name="_breakLevel"></param>
    /// <returns></returns>
    public static RefHeroTalentSet GetRefData(int _heroId, int _breakLevel)
    {
        // For example, hero 1005 at break level 2 gives uId 100502. A break level of 100 or more
        // would overlap the next hero's keys.
        int _id = _heroId * 100 + _breakLevel;
        RefHeroTalentSet refData = null;
        refData = GetDataByKey(_id, true);
        return refData;
    }

    /// <summary>
    /// Filled once by the first GetAllRefDataByHeroId call and never rebuilt afterwards.
    /// </summary>
    static Dictionary<int, List<RefHeroTalentSet>> heroIdRefDataDict;

    /// <summary>
    /// 获取所有英雄天赋数据
    /// </summary>
    /// <returns></returns>
    public static List<RefHeroTalentSet> GetAllHeroTalent()
    {
        // Copies the rows into a fresh list on every call, so callers can add or remove entries
        // without touching the table. The row objects themselves stay shared.
        return new List<RefHeroTalentSet>(GetAll());
    }

    /// <summary>
    /// 获取所有英雄天赋数据(二级索引)
    /// </summary>
    /// <returns></returns>
    public static List<RefHeroTalentSet> GetAllRefDataByHeroId(int _heroId)
    {
        if (null == heroIdRefDataDict)
        {
            heroIdRefDataDict = new Dictionary<int, List<RefHeroTalentSet>>();

            var list = GetAllHeroTalent();
            List<RefHeroTalentSet> subList = null;
            RefHeroTalentSet refData = null;

            for (int index = 0; index < list.Count; index++)
            {
                refData = list[index];
                // Rows are grouped by the id field from column 1, not by the uId key. Each hero's
                // rows keep the order in which GetAll returned them.
                if (!heroIdRefDataDict.TryGetValue(refData.id, out subList))
                {
                    subList = new List<RefHeroTalentSet>();
                    heroIdRefDataDict[refData.id] = subList;
                }
                subList.Add(refData);
            }
        }

        // A hero with no talent rows gets an empty list.
        List<RefHeroTalentSet> result;
        // A hero found in the index gets the cached list itself, so changing it changes what later
        // callers receive.
        if (!heroIdRefDataDict.TryGetValue(_heroId, out result))
        {
            return new List<RefHeroTalentSet>();
        }
        return result;

    }

    #endregion

    #region IDirectSQLiteData Interface

    public void OnGetValue(IntPtr stmt)
    {
        uId = SQLite3.ColumnInt(stmt, 0);
        id = SQLite3.ColumnInt(stmt, 1);
        breakId = SQLite3.ColumnInt(stmt, 2);
        // Column 3 is text that String2List turns into ActorPropertyType members. Column 6 is read
        // the same way into varPerList.
        String2List(ref varValueList, SQLite3.ColumnString(stmt, 3), typeof(ActorPropertyType));
        isPercent = SQLite3.ColumnInt(stmt, 4);
        String2IntList(ref varValue, SQLite3.ColumnString(stmt, 5));
        String2List(ref varPerList, SQLite3.ColumnString(stmt, 6), typeof(ActorPropertyType));
        String2IntList(ref varPer, SQLite3.ColumnString(stmt, 7));
        teamBuffId = SQLite3.ColumnInt(stmt, 8);
    }

    #endregion
}

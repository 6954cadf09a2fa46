/*
 * Holds rows of a SQLite table keyed by id, each with a hero count, a level, one property type and
 * value, and a description text. OnGetValue fills a row column by column from a statement.
 * GetRefData fetches one row through the base class. GetAllHeroArrayResTrain lists every row id
 * and keeps that list in a static field.
 */
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefHeroArrayResTrain : CatConfigDataBase<RefHeroArrayResTrain>, IDirectSQLiteData
{
    #region Primitive Field

    [PrimaryKey]
    public int id;

    /// <summary>
    /// 阵容中英雄数
    /// </summary>
    public int arrayNum;

    /// <summary>
    /// 阵容克制等级
    /// </summary>
    public int arrayLevel;

    /// <summary>
    /// 属性类型
    /// </summary>
    public ActorPropertyType attType;

    /// <summary>
    /// 属性值
    /// </summary>
    public int attValue;

    /// <summary>
    /// 阵容克制描述
    /// </summary>
    public string restrainDes;

    #endregion
    
    #region Static Method

    /// <summary>
    /// Built by the first GetAllHeroArrayResTrain call and only then, so later calls return the ids
    /// present at that moment, and every caller shares this one list instance.
    /// </summary>
    private static List<int> allKeys;

    /// <summary>
    /// GetHeroArrayResTrainData
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    public static RefHeroArrayResTrain GetRefData(int _id)
    {
        RefHeroArrayResTrain refData = new RefHeroArrayResTrain();
        // Whatever GetDataByKey gives reaches the caller, with no null fallback or logging.
        refData = GetDataByKey(_id, true);
        return refData;
    }

    public static List<int> GetAllHeroArrayResTrain()
    {
        if (allKeys == null)
        {
            allKeys = new List<int>();

            RefHeroArrayResTrain[] arrayResTrain = GetAll();

            for (int index = 0; index < arrayResTrain.Length; index++)
            {
                allKeys.Add(arrayResTrain[index].id);
            }
        }

        return allKeys;
    }

    #endregion

    #region IDirectSQLiteData Interface

    public void OnGetValue(IntPtr stmt)
    {
        id = SQLite3.ColumnInt(stmt, 0);
        arrayNum = SQLite3.ColumnInt(stmt, 1);
        arrayLevel = SQLite3.ColumnInt(stmt, 2);
        // Column 3 holds an enum member's name as text, matched ignoring case; Enum.Parse throws
        // for text that names no member.
        attType = (ActorPropertyType)Enum.Parse(typeof(ActorPropertyType), SQLite3.ColumnString(stmt, 3), true);
        attValue = SQLite3.ColumnInt(stmt, 4);
        restrainDes = SQLite3.ColumnString(stmt, 5);
    }

    #endregion
}

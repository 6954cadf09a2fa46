/*
 * Holds one building attribute point: the building id, point level, points needed, and a flat and
 * a percentage property bonus, loaded from SQLite. Rows can be fetched by raw id or by building id
 * and level, which are combined into the id. A static map from building id to row ids is built on
 * first use and never rebuilt. GetHighestPointRefdataByBuildingId scans that map's ids for the row
 * with the largest pointLevel.
 */
using UnityEngine;
using System.Collections.Generic;
using SQLite4Unity3d;
using System;

/// <summary>
/// 天赋点的配置
/// Table:RefBuildingAttribute
/// </summary>
[NeedToExportSqlite()]
public class RefBuildingAttribute : CatConfigDataBase<RefBuildingAttribute>, IDirectSQLiteData
{
  [PrimaryKey()] public int id; //建筑加点的ID
  public int buildingId; //建筑加点的ID

  public int pointLevel; //建筑加点的等级

  public int pointNeed; //加点所需要的建筑点数

  public ActorPropertyType AttributeType;  //属性类型

  public int AttributeNum; //属性数值

  public ActorPropertyType AttributePercentType;  //属性百分比分类

  public int AttributePercentNum;  //属性百分比数值

  /// <summary>
  /// Maps buildingId to the ids of its rows, in GetAll order. It stays null until
  /// GetRefdataIdSetByBuildingId first runs.
  /// </summary>
  private static Dictionary<int, List<int>> buildingIdRefdataListDict;
  public static RefBuildingAttribute GetRefdata(int _id)
  {
    RefBuildingAttribute refData = null;

    refData = GetDataByKey(_id);

    if (refData == null)
    {
      CatDebugger.LogError(string.Format("RefBuildingAttribute doesn't exist key : {0}", _id));
      refData = new RefBuildingAttribute();
    }

    return refData;
  }

  public static RefBuildingAttribute GetRefdata(int _buildingId, int _pointLevel)
  {
    // For example, building 5 at level 12 gives the key 5012. Levels of 1000 or more collide with
    // the next building's keys.
    int id = _buildingId * 1000 + _pointLevel;

    return GetRefdata(id);
  }

  //通过建筑ID获取配置
  public static List<int> GetRefdataIdSetByBuildingId(int _buildingId)
  {
    RefBuildingAttribute refData = null;
    List<int> list = null;

    // The map is built only once, from every row that GetAll returns.
    if (buildingIdRefdataListDict == null)
    {
      buildingIdRefdataListDict = new Dictionary<int, List<int>>();
      RefBuildingAttribute[] refDatas = GetAll();
      for (int i = 0; i < refDatas.Length; ++i)
      {
        if (buildingIdRefdataListDict.TryGetValue(refDatas[i].buildingId, out list))
        {
          list.Add(refDatas[i].id);
        }
        else
        {
          list = new List<int>();
          buildingIdRefdataListDict.Add(refDatas[i].buildingId, list);
          list.Add(refDatas[i].id);
        }
      }
    }

    // A known building gets the cached list itself, so changing it changes later results. An
    // unknown building gets a new empty list.
    return buildingIdRefdataListDict.TryGetValue(_buildingId, out list) ? list : new List<int>();
  }

  ///通过建筑ID获取已经解锁的最高级里程碑ID
  public static RefBuildingAttribute GetHighestPointRefdataByBuildingId(int _buildingId)
  {
    RefBuildingAttribute refData = null;
    RefBuildingAttribute candidate = null;
    // Starting below zero lets a row with level 0 be chosen. A row with a negative level is never
    // chosen.
    int maxPointLevel = -1;
    List<int> tempIdList = GetRefdataIdSetByBuildingId(_buildingId);
    for (int i = 0; i < tempIdList.Count; ++i)
    {

      candidate = GetRefdata(tempIdList[i]);

      // The comparison is strict, so when levels tie, the first id in the list wins. With levels
      // 1, 3 and 2 the level-3 row is returned. A building with no rows returns null. Only
      // configured levels are compared; no unlock or progress state is consulted.
      if (candidate.pointLevel > maxPointLevel)
      {
        maxPointLevel = candidate.pointLevel;
        refData = candidate;
      }
    }

    return refData;
  }

  public void OnGetValue(System.IntPtr stmt)
  {
    id = SQLite3.ColumnInt(stmt, 0);
    buildingId = SQLite3.ColumnInt(stmt, 1);
    pointLevel = SQLite3.ColumnInt(stmt, 2);
    pointNeed = SQLite3.ColumnInt(stmt, 3);
    // Both property-type columns are parsed as enum names, ignoring case, and throw on an unknown
    // name.
    AttributeType = (ActorPropertyType)Enum.Parse(typeof(ActorPropertyType), SQLite3.ColumnString(stmt, 4), true);
    AttributeNum = SQLite3.ColumnInt(stmt, 5);
    AttributePercentType = (ActorPropertyType)Enum.Parse(typeof(ActorPropertyType), SQLite3.ColumnString(stmt, 6), true);
    AttributePercentNum = SQLite3.ColumnInt(stmt, 7);
  }

}

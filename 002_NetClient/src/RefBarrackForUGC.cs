/*
 * Configures UGC barracks, one row per barrack id, loaded from SQLite. Lookups by type and level
 * go through a static dictionary of type to level to row. BuildBarrackForUGCDict builds it lazily
 * on first use and skips two id ranges. GetAllBarrackType derives a second cache from that
 * dictionary, holding the level-1 row of each type. Once built, neither cache is cleared anywhere
 * in this class.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

/// <summary>
/// UGC兵营配置
/// Table:RefBarrackForUGC
/// </summary>
[NeedToExportSqlite()]
public class RefBarrackForUGC : CatConfigDataBase<RefBarrackForUGC>, IDirectSQLiteData
{
  [PrimaryKey()] public int barrackId; //兵营ID（与建筑ID匹配）
  public int actorId; //对应的军队ID
  public string barrackIcon; //兵营图标 资源参数
  public UGCBarrackType barrackType; //兵营类型
  public string barrackName; //兵营名称
  public string barrackDesc; //兵营描述
  public int barrackLv; //兵营等级
  public List<int> costId; //升级消耗资源类型
  public List<int> costNum; //升级消耗资源数量
  public float actorBuff; //士兵属性增幅系数
  public List<int> defaultArmyType; //固定的训练兵种
  public List<int> defaultArmyNum; //固定的训练兵种个数
  public List<int> randomArmyType; //随机的训练兵种
  public List<int> barrackNum; //淘汰兵种数量
  public int setNum; //最低可训练兵数量
  public string heroPos; //出征时英雄在兵营中的坐标
  /// <summary>
  /// Stays null until the first lookup by type or the first GetAllBarrackType call, which builds
  /// it.
  /// </summary>
  private static Dictionary<int, Dictionary<int, RefBarrackForUGC>> mBarrackTypeDict; //<类型，<等级，RefBarrackForUGC>>
  /// <summary>
  /// The cached result of GetAllBarrackType; after the first call, the same list instance is
  /// returned every time.
  /// </summary>
  private static List<RefBarrackForUGC> mAllBarrackTypeList;

  public static RefBarrackForUGC GetRefData(int _id)
  {
    RefBarrackForUGC refData = null;
    refData = GetDataByKey(_id);
    if (refData == null)
    {
      CatDebugger.LogError(string.Format("RefBarrackForUGC doesn't exist key : {0}", _id));
      refData = new RefBarrackForUGC();
    }
    return refData;
  }

  /// <summary>
  /// 通过类型和等级获取兵营配置
  /// </summary>
  public static RefBarrackForUGC GetRefBarrackForUGCByType(int barrackType, int barrackLv = 1)
  {
    if (mBarrackTypeDict == null)
    {
      BuildBarrackForUGCDict();
    }
    // Both the type and the level must be present. Otherwise the miss is logged and null is
    // returned, unlike GetRefData, which returns an empty instance.
    if (!mBarrackTypeDict.ContainsKey(barrackType) || !mBarrackTypeDict[barrackType].ContainsKey(barrackLv))
    {
      CatDebugger.LogError(string.Format("RefBarrackForUGC 不存在 barrackType = {0} 并且 barrackLv = {1}的配置", barrackType, barrackLv));
      return null;
    }

    return mBarrackTypeDict[barrackType][barrackLv];
  }

  /// <summary>
  /// 获取所有兵营配置(只获取每种兵营等级为1的配置)
  /// </summary>
  public static List<RefBarrackForUGC> GetAllBarrackType()
  {
    if (mAllBarrackTypeList != null)
    {
      return mAllBarrackTypeList;
    }
    // The cache is assigned before it is filled, so later calls return this same list.
    mAllBarrackTypeList = new List<RefBarrackForUGC>();

    if (mBarrackTypeDict == null)
    {
      BuildBarrackForUGCDict();
    }
    using (Dictionary<int, Dictionary<int, RefBarrackForUGC>>.Enumerator iter = mBarrackTypeDict.GetEnumerator())
    {
      while (iter.MoveNext())
      {
        // Each type is looked up at the default level 1. A type with no level-1 row logs an error
        // and adds null to the list.
        mAllBarrackTypeList.Add(GetRefBarrackForUGCByType(iter.Current.Key));
      }
    }
    return mAllBarrackTypeList;
  }

  private static void BuildBarrackForUGCDict()
  {
    mBarrackTypeDict = new Dictionary<int, Dictionary<int, RefBarrackForUGC>>();
    foreach (RefBarrackForUGC config in GetAll())
    {
      if (config != null)
      {
        // 过滤模板兵营
        if (config.barrackId >= 101 && config.barrackId < 2001)
        {
          continue;
        }
        // 过滤平台兵营
        if (config.barrackId >= 3001)
        {
          continue;
        }
        int type = (int)config.barrackType;
        if (!mBarrackTypeDict.ContainsKey(type))
        {
          mBarrackTypeDict.Add(type, new Dictionary<int, RefBarrackForUGC>());
        }
        int lv = config.barrackLv;
        // If two rows share a type and level, the first one read is kept and each later one is
        // only logged.
        if (!mBarrackTypeDict[type].ContainsKey(lv))
        {
          mBarrackTypeDict[type].Add(lv, config);
        }
        else
        {
          CatDebugger.LogError(string.Format("兵营类型 barrackType = {0}，存在两条barrackLv = {1} 的配置", type, lv));
        }
      }
    }
  }

  public Vector3 GetHeroPosition()
  {
    // heroPos is expected as two integers separated by a semicolon, so "3;5" gives (3, 0, 5). Any
    // other number of parts gives Vector3.zero, and a part that is not an integer makes int.Parse
    // throw.
    string[] pos = heroPos.Split(';');
    if (pos.Length == 2)
    {
      return new Vector3(int.Parse(pos[0]), 0, int.Parse(pos[1]));
    }

    return Vector3.zero;
  }

  public void OnGetValue(System.IntPtr stmt)
  {
    barrackId = SQLite3.ColumnInt(stmt, 0);
    actorId = SQLite3.ColumnInt(stmt, 1);
    barrackIcon = SQLite3.ColumnString(stmt, 2);
    // The barrack type is parsed from text in column 3, ignoring case, and the parse throws on an
    // unknown name.
    barrackType = (UGCBarrackType)Enum.Parse(typeof(UGCBarrackType), SQLite3.ColumnString(stmt, 3), true);
    barrackName = SQLite3.ColumnString(stmt, 4);
    barrackDesc = SQLite3.ColumnString(stmt, 5);
    barrackLv = SQLite3.ColumnInt(stmt, 6);
    String2IntList(ref costId, SQLite3.ColumnString(stmt, 7));
    String2IntList(ref costNum, SQLite3.ColumnString(stmt, 8));
    actorBuff = (float)SQLite3.ColumnDouble(stmt, 9);
    String2IntList(ref defaultArmyType, SQLite3.ColumnString(stmt, 10));
    String2IntList(ref defaultArmyNum, SQLite3.ColumnString(stmt, 11));
    String2IntList(ref randomArmyType, SQLite3.ColumnString(stmt, 12));
    String2IntList(ref barrackNum, SQLite3.ColumnString(stmt, 13));
    setNum = SQLite3.ColumnInt(stmt, 14);
    heroPos = SQLite3.ColumnString(stmt, 15);
  }
}

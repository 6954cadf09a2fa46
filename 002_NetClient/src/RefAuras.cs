/*
 * Configures an aura: its type and level, radius, target faction and actor types, attached buff
 * id, and caster and target effect names. OnGetValue fills these fields from an SQLite row,
 * converting enum columns from their text names. GetRefData logs an unknown id and returns an
 * empty instance.
 */
using UnityEngine;
using System.Collections.Generic;
using SQLite4Unity3d;
using System;


[NeedToExportSqlite()]
public class RefAuras : CatConfigDataBase<RefAuras>, IDirectSQLiteData
{
  [PrimaryKey()] public int id; //光环ID
  public int type; //光环作用类型
  public int typeLv; //光环类型等级
  public float radius; //作用范围
  public EFighterType camp; //作用目标派系
  public List<EActorType> target; //作用目标类型
  public int buffid; //附带buffid
  public string casterEffect; //施法者特效
  public string targetEffect; //施法效果

  public static RefAuras GetRefData(int _id)
  {
    RefAuras refData = null;

    refData = GetDataByKey(_id);
    if (refData == null)
    {
      CatDebugger.LogError(string.Format("RefAuras doesn't exist key : {0}", _id));
      refData = new RefAuras();
    }

    return refData;
  }

  public void OnGetValue(System.IntPtr stmt)
  {
    id = SQLite3.ColumnInt(stmt, 0);
    type = SQLite3.ColumnInt(stmt, 1);
    typeLv = SQLite3.ColumnInt(stmt, 2);
    // The radius is stored as a double and narrowed to float.
    radius = (float)SQLite3.ColumnDouble(stmt, 3);
    // Enum.Parse ignores case here, but it throws if the text names no EFighterType member, and
    // that exception escapes OnGetValue.
    camp = (EFighterType)Enum.Parse(typeof(EFighterType), SQLite3.ColumnString(stmt, 4), true);
    // Column 5 is a delimited string whose parts are converted to EActorType values by
    // String2List.
    String2List<EActorType>(ref target, SQLite3.ColumnString(stmt, 5), typeof(EActorType));
    buffid = SQLite3.ColumnInt(stmt, 6);
    casterEffect = SQLite3.ColumnString(stmt, 7);
    targetEffect = SQLite3.ColumnString(stmt, 8);
  }
}

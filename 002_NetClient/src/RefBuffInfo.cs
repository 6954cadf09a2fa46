/*
 * Describes a buff: its icon and description ids, group, effect id, binding type, changed and
 * referenced properties, base values, duration, priority and growth lists. OnGetValue fills every
 * field from one SQLite row, parsing enum columns from text and flag columns from integers.
 * GetRefData logs an unknown id and returns an empty instance. GetEnumerator exposes the
 * base-class enumerator over all rows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SQLite4Unity3d;
using System;

[NeedToExportSqlite()]
public class RefBuffInfo : CatConfigDataBase<RefBuffInfo>, IDirectSQLiteData
{
  [PrimaryKey()]
  public int Id;
  public string IconId;
  public string DescriptionId;
  public int GroupId; //组ID
  public int BuffEffectId; //Buff效果ID
  public int BindingType; // buff绑定类型
  public ActorPropertyType ChangeProperty;
  public LifeFrom RefTarget;
  public ActorPropertyType RefProperty;
  public int Val;
  public float ValPer;
  public bool GreenBase;
  public bool NeedDmgCalc;
  public int Duration;
  public int Priority;
  public List<int> valGrowth;
  public List<int> valPerGrowth;
  public List<int> timeGrowth;
  public int Type; //Buff效果类型

  public static RefBuffInfo GetRefData(int _buffId)
  {
    RefBuffInfo refData = null;
    refData = GetDataByKey(_buffId);
    if (refData == null)
    {
      CatDebugger.LogError(string.Format("RefBuffInfo doesn't exist key : {0}", _buffId));
      refData = new RefBuffInfo();
    }
    return refData;
  }

  /// <summary>
  /// Overrides the base-class hook so that it returns true for this table. What that changes is
  /// decided in CatConfigDataBase.
  /// </summary>
  public override bool NeedDelayParse()
  {
    return true;
  }

  /// <summary>
  /// This static method forwards to CatConfigDataBase&lt;RefBuffInfo&gt;.GetEnumeratorT.
  /// </summary>
  public static IEnumerator<RefBuffInfo> GetEnumerator()
  {
    return CatConfigDataBase<RefBuffInfo>.GetEnumeratorT();
  }

  public void OnGetValue(System.IntPtr stmt)
  {
    Id = SQLite3.ColumnInt(stmt, 0);
    IconId = SQLite3.ColumnString(stmt, 1);
    DescriptionId = SQLite3.ColumnString(stmt, 2);
    GroupId = SQLite3.ColumnInt(stmt, 3);
    BuffEffectId = SQLite3.ColumnInt(stmt, 4);
    BindingType = SQLite3.ColumnInt(stmt, 5);
    // Columns 6 to 8 are parsed as enum names, ignoring case. An unknown name throws, and the
    // exception escapes OnGetValue.
    ChangeProperty = (ActorPropertyType)Enum.Parse(typeof(ActorPropertyType), SQLite3.ColumnString(stmt, 6), true);
    RefTarget = (LifeFrom)Enum.Parse(typeof(LifeFrom), SQLite3.ColumnString(stmt, 7), true);
    RefProperty = (ActorPropertyType)Enum.Parse(typeof(ActorPropertyType), SQLite3.ColumnString(stmt, 8), true);
    Val = SQLite3.ColumnInt(stmt, 9);
    // ValPer is read as a double and narrowed to float.
    ValPer = (float)SQLite3.ColumnDouble(stmt, 10);
    // A flag is true only when its column holds exactly 1, so 2 or -1 gives false.
    GreenBase = SQLite3.ColumnInt(stmt, 11) == 1;
    NeedDmgCalc = SQLite3.ColumnInt(stmt, 12) == 1;
    Duration = SQLite3.ColumnInt(stmt, 13);
    Priority = SQLite3.ColumnInt(stmt, 14);
    // The three growth columns are delimited strings that String2IntList turns into integer lists.
    String2IntList(ref valGrowth, SQLite3.ColumnString(stmt, 15));
    String2IntList(ref valPerGrowth, SQLite3.ColumnString(stmt, 16));
    String2IntList(ref timeGrowth, SQLite3.ColumnString(stmt, 17));
    Type = SQLite3.ColumnInt(stmt, 18);
  }
}

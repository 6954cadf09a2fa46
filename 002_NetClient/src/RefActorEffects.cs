/*
 * Maps an actor id to the names of the effect files attached to that actor. The names are read
 * from a single string column and split into a list. PreLoadActorEffect uses that row to ask
 * LocalAssetMgr to preload each named effect, passing count through unchanged.
 */
using UnityEngine;
using System.Collections.Generic;
using SQLite4Unity3d;
using System;


[NeedToExportSqlite()]
public class RefActorEffects : CatConfigDataBase<RefActorEffects>, IDirectSQLiteData
{
  [PrimaryKey()] public int actorId; //演员id
  public List<string> effectHashCode;  //演员挂载的特效文件名

  public static RefActorEffects GetRefData(int id)
  {
    RefActorEffects refData = null;
    refData = GetDataByKey(id);
    if (refData == null)
    {
      Debug.LogError(string.Format("RefActorEffects doesn't exist key : {0}", id));
    }
    return refData;
  }

  public static void PreLoadActorEffect(int actorId, int count = 1)
  {
    var environment = RefActorEffects.GetRefData(actorId);
    // GetRefData has already logged the missing key as an error, so preloading simply stops here.
    if (environment == null) return;
    for (int i = 0; i < environment.effectHashCode.Count; i++)
    {
      LocalAssetMgr.Instance.PreLoadEffectCtrl(environment.effectHashCode[i], count);
    }
  }

  public void OnGetValue(System.IntPtr stmt)
  {
    actorId = SQLite3.ColumnInt(stmt, 0);
    // String2StringList, from the base class, turns column 1 into the effectHashCode list.
    String2StringList(ref effectHashCode, SQLite3.ColumnString(stmt, 1));
  }
}

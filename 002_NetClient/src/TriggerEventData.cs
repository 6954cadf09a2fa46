/*
 * Holds one trigger event: its type, content text and PreTime string. It is loaded from a SQLite
 * row by OnGetValue or from a SoStageData.SoTriggerEventData asset by LoadFromSO, and TriggerData
 * builds these for its enter and complete event lists.
 */
using System;
using SQLite4Unity3d;
using UnityEngine;

public class TriggerEventData : CatConfigDataBase<TriggerEventData>, IDirectSQLiteData
{
    [PrimaryKey]
    public int Id;
    public TriggerEventType EventType;
    public string EventContent;
    public string PreTime;

    public static TriggerEventData GetRefData(int _id)
    {
        return GetDataByKey(_id);
    }

    public void LoadFromSO(SoStageData.SoTriggerEventData _data)
    {
        Id = _data.Id;
        EventType = _data.EventType;
        EventContent = _data.EventContent;
        PreTime = _data.PreTime;
    }

    public void OnGetValue(IntPtr stmt)
    {
        Id = SQLite3.ColumnInt(stmt, 0);
        EventType = (TriggerEventType)Enum.Parse(typeof(TriggerEventType), SQLite3.ColumnString(stmt, 1),true);
        EventContent = SQLite3.ColumnString(stmt, 2);
        PreTime = SQLite3.ColumnString(stmt, 3);
    }
}

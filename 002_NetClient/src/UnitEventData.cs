/*
 * Holds one unit event: an HP value, the event type and content, the unit Id it belongs to, a
 * delay and a show option. It is filled from a SQLite row by OnGetValue or from a
 * SoStageData.SoUnitEventData asset by LoadFromSO, and GetRefData fetches it by Id.
 */
using System;
using SQLite4Unity3d;
using UnityEngine;

public class UnitEventData : CatConfigDataBase<UnitEventData>, IDirectSQLiteData
{
    [PrimaryKey]
    public int Id;
    public float HP;
    public UnitEventType EventType;
    public string EventContent;
    public int UnitID;
    public float DelayTime;
    /// <summary>
    /// Either loader replaces the OptionTypeMove default.
    /// </summary>
    public BossShowOptionType eventOptionType = BossShowOptionType.OptionTypeMove;
    public int ActorId;

    public static UnitEventData GetRefData(int _id)
    {
        return GetDataByKey(_id);
    }

    public void LoadFromSO(SoStageData.SoUnitEventData _data)
    {
        Id = _data.Id;
        UnitID = _data.UnitID;
        HP = _data.HP;
        EventType = _data.EventType;
        EventContent = _data.EventContent;
        DelayTime = _data.DelayTime;
        ActorId = _data.ActorId;
        eventOptionType = _data.eventOptionType;
    }

    public void OnGetValue(IntPtr stmt)
    {
        Id = SQLite3.ColumnInt(stmt, 0);
        HP = (float) SQLite3.ColumnDouble(stmt, 1);
        EventType =(UnitEventType) Enum.Parse(typeof(UnitEventType), SQLite3.ColumnString(stmt, 2),true);
        EventContent = SQLite3.ColumnString(stmt, 3);
        UnitID = SQLite3.ColumnInt(stmt, 4);
        DelayTime = (float) SQLite3.ColumnDouble(stmt, 5);
        // The value is parsed from its text column without regard to case, and a name outside
        // BossShowOptionType throws.
        eventOptionType =  (BossShowOptionType)Enum.Parse(typeof(BossShowOptionType), SQLite3.ColumnString(stmt, 6), true);
        ActorId = SQLite3.ColumnInt(stmt, 7);
    }
}

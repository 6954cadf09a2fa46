/*
 * Describes one placed unit in a stage: the actor it spawns, its transform, how it is triggered,
 * its drops, and a set of display and spawn flags. OnGetValue fills it from a 29-column SQLite
 * row, parsing enum names and turning integer cells into bools. LoadFromSO copies the same fields
 * from a SoStageData.SoUnitData asset, and GetRefData looks a unit up by Id through the base
 * class.
 */
using System;
using System.Collections.Generic;
using SQLite4Unity3d;
using UnityEngine;

public class UnitData : CatConfigDataBase<UnitData>, IDirectSQLiteData
{
    [PrimaryKey]
    public int Id;
    public string Name;
    public int ActorId;
    public string ActorName;
    public Vector3 Position;
    public Vector3 EulerAngles;
    public Vector3 Scale;
    public EActorType Actortype;
    public UnitTrigger UnitTrigger;
    public string UnitTriggerArg;
    public int MapTriggerId;
    public string Prefab;
    public int StageId;
    public float ScaleMultiple;
    public List<int> DropIDs = new List<int>();
    public MonsterShowType ShowType;
    public Vector3 PositionAfterBorn;
    /// <summary>
    /// These initial values last only until a loader runs. OnGetValue sets each of them from its
    /// column, so a 0 in column 19 makes IsShowBossUiLifeBar false despite its true default.
    /// </summary>
    public EFighterType FighterType = EFighterType.Defencer;
    public bool IsTip;
    public bool IsShowBossUiLifeBar = true;
    public bool IsCage = false;
    public bool IsShowSuperArmorBar = false;
    public ActorMatType materialType;
    public bool IsExtraDrop;
    public int GroupId;
    public bool IsRefreshMob;
    public int BreakableRefreshMobId;
    public bool IsNeedSpecialShow;
	/// <summary>
	/// The SQLite mapping skips this field, and neither loader sets it.
	/// </summary>
	[Ignore]
	public string guid;
	/// <summary>
	/// Unlike guid, this is a mapped column (index 28), and it reads as true only when the cell
	/// stores 1.
	/// </summary>
	public bool IsNeedShow = true;
	public UnitData()
    {

    }

    public void LoadFromSO(SoStageData.SoUnitData _data)
    {
        Id = _data.Id;
        Name = _data.Name;
        ActorId = _data.ActorId;
        ActorName = _data.ActorName;
        Position = _data.Position;
        EulerAngles = _data.EulerAngles;
        Scale = _data.Scale;
        Actortype = _data.Actortype;
        UnitTrigger = _data.UnitTrigger;
        UnitTriggerArg = _data.UnitTriggerArg;
        MapTriggerId = _data.MapTriggerId;
        Prefab = _data.Prefab;
        StageId = _data.StageId;
        ScaleMultiple = _data.ScaleMultiple;
        // This appends to the existing list, so DropIDs gains the SO's drops on top of any entries
        // already present.
        DropIDs.AddRange(_data.DropIDs);
        ShowType = _data.ShowType;
        PositionAfterBorn = _data.PositionAfterBorn;
        FighterType = _data.FighterType;
        IsTip = _data.IsTip;
        IsShowBossUiLifeBar = _data.IsShowBossUiLifeBar;
        IsCage = _data.IsCage;
        IsShowSuperArmorBar = _data.IsShowSuperArmorBar;
        IsExtraDrop = _data.IsExtraDrop;
        GroupId = _data.GroupId;
        IsRefreshMob = _data.IsRefreshMob;
        materialType = _data.materialType;
        BreakableRefreshMobId = _data.BreakableRefreshMobId;
        IsNeedSpecialShow = _data.IsNeedSpecialShow;
        IsNeedShow = _data.IsNeedShow;
    }


    public static UnitData GetRefData(int _id)
    {
        return GetDataByKey(_id);
    }

    public void OnGetValue(IntPtr stmt)
    {
        Id = SQLite3.ColumnInt(stmt, 0);
        Name = SQLite3.ColumnString(stmt, 1);
        ActorId = SQLite3.ColumnInt(stmt, 2);
        ActorName = SQLite3.ColumnString(stmt, 3);
        Position = String2Vector3(SQLite3.ColumnString(stmt, 4));
        EulerAngles = String2Vector3(SQLite3.ColumnString(stmt, 5));
        Scale = String2Vector3(SQLite3.ColumnString(stmt, 6));
        // Each Enum.Parse here ignores case but throws on a name outside its enum, so one bad text
        // cell fails the whole row.
        Actortype = (EActorType)Enum.Parse(typeof(EActorType), SQLite3.ColumnString(stmt, 7),true);
        UnitTrigger = (UnitTrigger)Enum.Parse(typeof(UnitTrigger), SQLite3.ColumnString(stmt, 8),true);
        UnitTriggerArg = SQLite3.ColumnString(stmt,9);
        MapTriggerId = SQLite3.ColumnInt(stmt, 10);
        Prefab = SQLite3.ColumnString(stmt, 11);
        StageId = SQLite3.ColumnInt(stmt, 12);
        ScaleMultiple = (float)SQLite3.ColumnDouble(stmt, 13);
        // DropIDs is passed by ref, so the list helper can write into this field or replace it.
        String2IntList(ref DropIDs, SQLite3.ColumnString(stmt, 14));
        ShowType = (MonsterShowType)Enum.Parse(typeof(MonsterShowType), SQLite3.ColumnString(stmt, 15), true);
        PositionAfterBorn = String2Vector3(SQLite3.ColumnString(stmt, 16));
        FighterType = (EFighterType)Enum.Parse(typeof(EFighterType), SQLite3.ColumnString(stmt, 17), true);
        IsTip = SQLite3.ColumnInt(stmt, 18) == 1;
        IsShowBossUiLifeBar = SQLite3.ColumnInt(stmt, 19) == 1;
        IsCage = SQLite3.ColumnInt(stmt, 20) == 1;
        IsShowSuperArmorBar = SQLite3.ColumnInt(stmt, 21) == 1;
        materialType = (ActorMatType)Enum.Parse(typeof(ActorMatType), SQLite3.ColumnString(stmt, 22), true);
        IsExtraDrop = SQLite3.ColumnInt(stmt, 23) == 1;
        GroupId = SQLite3.ColumnInt(stmt, 24);
        IsRefreshMob = SQLite3.ColumnInt(stmt, 25) == 1;
        BreakableRefreshMobId = SQLite3.ColumnInt(stmt, 26);
        IsNeedSpecialShow = SQLite3.ColumnInt(stmt, 27) == 1;
        // The query must supply columns 0 to 28 in this order, because each field is read at a
        // fixed index.
        IsNeedShow = SQLite3.ColumnInt(stmt, 28) == 1; 
    }
}

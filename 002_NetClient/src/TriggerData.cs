/*
 * Describes one map trigger: its placement, what activates and completes it, the doors, units,
 * events and earlier triggers it links by Id, and the settings for automatic monster refresh.
 * OnGetValue fills it from a SQLite row and turns delimited strings into lists and vectors.
 * LoadFromSO fills it from a SoStageData.SoTriggerData asset and also builds the nested
 * TriggerEventData objects. GetRefData fetches a record by Id through the base class.
 */
using System;
using System.Collections.Generic;
using SQLite4Unity3d;
using UnityEngine;

public class TriggerData : CatConfigDataBase<TriggerData>, IDirectSQLiteData
{
    [PrimaryKey]
    public int Id;
    public string Name;
    public string Prefab;
    /// <summary>
    /// These defaults last only until a loader runs, because both loaders overwrite TriggerType and
    /// TriggerCompleteType.
    /// </summary>
    public MapTriggerType TriggerType = MapTriggerType.MonsterTrigger;
    public string TriggerArguments;
    public Vector3 Position;
    public Vector3 EulerAngles;
    public Vector3 Scale;
    public DungeonPassType TriggerCompleteType = DungeonPassType.KillAllMonster;
    public string CompleteArguments;
    /// <summary>
    /// The Id lists start empty, and LoadFromSO appends to them rather than replacing them.
    /// </summary>
    public List<int> Doors = new List<int>();
    public List<int> Units = new List<int>();
    public int StageId;
    public List<int> EnterEventIDs = new List<int>();
    public List<int> CompleteEventIDs = new List<int>();
    public List<int> PreTriggerIDs = new List<int>();
    public List<string> GuideWayPoints = new List<string>();

    //自动刷怪相关
    public string RefreshMonsterDate;
    public int PhaseAmount;
    public string RefreshMonsterDate1;
    public Vector3 TargetPosition;
    public bool IsDelayRefreshMonster;
    public float DelayTime;
    public string TimingRefreshMonsterDate;
    public float WaitTime;
    public bool IsInorderRefreshMonster;
    public float InorderRefreshMonsterInterval;
    public bool TimingCanSkip;

    /// <summary>
    /// The SQLite mapping ignores these lists, so OnGetValue leaves EnterEvents and CompleteEvents
    /// as they are; only LoadFromSO fills them.
    /// </summary>
    [Ignore]
    public List<TriggerEventData> EnterEvents = new List<TriggerEventData>();
	[Ignore]
    public List<TriggerEventData> CompleteEvents = new List<TriggerEventData>();
	[Ignore]
	public string guid;

    public TriggerData()
    {
    }

    public static TriggerData GetRefData(int _id)
    {
        return GetDataByKey(_id);
    }

    public void LoadFromSO(SoStageData.SoTriggerData _data)
    {
        Id = _data.Id;
        Name = _data.Name;
        Prefab = _data.Prefab;
        TriggerType = _data.TriggerType;
        TriggerArguments = _data.TriggerArguments;
        Position = _data.Position;
        EulerAngles = _data.EulerAngles;
        Scale = _data.Scale;
        TriggerCompleteType = _data.TriggerCompleteType;
        CompleteArguments = _data.CompleteArguments;
        // AddRange appends, so calling LoadFromSO twice on one instance lists each Id twice; for
        // example, Doors 3 and 5 loaded twice gives 3, 5, 3, 5.
        Doors.AddRange(_data.Doors);
        Units.AddRange(_data.Units);
        StageId = _data.StageId;
        EnterEventIDs.AddRange(_data.EnterEventIDs);
        CompleteEventIDs.AddRange(_data.CompleteEventIDs);
        PreTriggerIDs.AddRange(_data.PreTriggerIDs);
        GuideWayPoints.AddRange(_data.GuideWayPoints);

        RefreshMonsterDate = _data.RefreshMonsterDate;
        PhaseAmount = _data.PhaseAmount;
        RefreshMonsterDate1 = _data.RefreshMonsterDate1;
        TargetPosition = _data.TargetPosition;
        IsDelayRefreshMonster = _data.IsDelayRefreshMonster;
        DelayTime = _data.DelayTime;
        TimingRefreshMonsterDate = _data.TimingRefreshMonsterDate;
        WaitTime = _data.WaitTime;
        IsInorderRefreshMonster = _data.IsInorderRefreshMonster;
        InorderRefreshMonsterInterval = _data.InorderRefreshMonsterInterval;
        TimingCanSkip = _data.TimingCanSkip;

        // Each SO event is wrapped in a new TriggerEventData filled by its own LoadFromSO, so
        // these lists hold new objects rather than the SO entries.
        for (int i = 0; i < _data.EnterEvents.Count; i++)
        {
            var _ev = new TriggerEventData();
            _ev.LoadFromSO(_data.EnterEvents[i]);
            EnterEvents.Add(_ev);
        }
        for (int i = 0; i < _data.CompleteEvents.Count; i++)
        {
            var _ev = new TriggerEventData();
            _ev.LoadFromSO(_data.CompleteEvents[i]);
            CompleteEvents.Add(_ev);
        }
    }

    public void OnGetValue(IntPtr stmt)
    {
        Id = SQLite3.ColumnInt(stmt, 0);
        Name = SQLite3.ColumnString(stmt, 1);
        Prefab = SQLite3.ColumnString(stmt, 2);
        // The parse ignores case, and an unknown name throws and stops the row.
        TriggerType = (MapTriggerType) Enum.Parse(typeof (MapTriggerType), SQLite3.ColumnString(stmt, 3),true);
        TriggerArguments = SQLite3.ColumnString(stmt,4);
        Position = String2Vector3(SQLite3.ColumnString(stmt, 5));
        EulerAngles = String2Vector3(SQLite3.ColumnString(stmt, 6));
        Scale = String2Vector3(SQLite3.ColumnString(stmt, 7));
        TriggerCompleteType = (DungeonPassType) Enum.Parse(typeof (DungeonPassType), SQLite3.ColumnString(stmt, 8),true);
        CompleteArguments = SQLite3.ColumnString(stmt, 9);
        // The list is passed by ref, so the helper can fill the list object or replace it.
        String2IntList(ref Doors, SQLite3.ColumnString(stmt, 10));
        // Column 11 is StageId and column 12 is Units, the reverse of the field order, so the
        // indices follow the table layout and not the declarations.
        StageId = SQLite3.ColumnInt(stmt, 11);
        String2IntList(ref Units, SQLite3.ColumnString(stmt, 12));
        String2IntList(ref EnterEventIDs, SQLite3.ColumnString(stmt, 13));
        String2IntList(ref CompleteEventIDs, SQLite3.ColumnString(stmt, 14));
        String2IntList(ref PreTriggerIDs, SQLite3.ColumnString(stmt, 15));
        String2StringList(ref GuideWayPoints, SQLite3.ColumnString(stmt, 16));

        RefreshMonsterDate = SQLite3.ColumnString(stmt, 17);
        PhaseAmount = SQLite3.ColumnInt(stmt, 18);
        RefreshMonsterDate1 = SQLite3.ColumnString(stmt, 19);
        TargetPosition = String2Vector3(SQLite3.ColumnString(stmt, 20));
        // Only a stored 1 counts as true; 0 or any other integer gives false.
        IsDelayRefreshMonster = SQLite3.ColumnInt(stmt, 21) == 1;
        DelayTime = (float) SQLite3.ColumnDouble(stmt, 22);
        TimingRefreshMonsterDate = SQLite3.ColumnString(stmt, 23);
        WaitTime = (float) SQLite3.ColumnDouble(stmt, 24);
        IsInorderRefreshMonster = SQLite3.ColumnInt(stmt, 25) == 1;
        InorderRefreshMonsterInterval = (float) SQLite3.ColumnDouble(stmt, 26);
        TimingCanSkip = SQLite3.ColumnInt(stmt, 27) == 1;

    }
}

/*
 * Stores one stage's layout as a ScriptableObject asset. Save copies a StageDesigner's stage
 * settings into this asset, along with its doors, units, triggers, traps, scene buffs, unit
 * events, tornadoes and powder kegs, each into the serializable nested type made for it. Each
 * nested type mirrors one source record and has its own Save that copies that record field by
 * field. Top-level lists are cleared and refilled on every Save, so saving the same asset again
 * replaces its earlier content instead of adding to it. No source list is kept: lists are filled
 * by AddRange or with newly created nested objects.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Save never writes LimitTime or navigationPath, so those keep whatever the asset already holds.
/// Field initializers such as dungeonType = LevelChallenge only show on an instance that has not
/// been saved yet.
/// </summary>
public class SoStageData : ScriptableObject{

    public int Id;
    public string stageName;
    public string sceneName;
    public string guideDataName;
    public string roamAnimation;
    public Vector3 playerPosition;
    public Vector3 playerRotation;
    public string levelInfo;
    public CompleteType completeType;
    public List<string> wayPoints = new List<string>();
    public string arguments;
    public string EnvironmentAreaName;
    public int DefaultSpaceTimeType;
    public EDungeonType dungeonType = EDungeonType.LevelChallenge;

    public float LimitTime;
    public int Id_Server;

    public List<int> TargetIDs = new List<int>();
    public int ProtectTargetUnitID;
    public float OverTime;
    public Vector3 Destination;
    public bool IsCanAttack;
    public List<string> navigationPath;//寻路点
    public Vector3 BossDeathPos; // 第N关boss死亡点
    public List<SoDoorData> doorIds = new List<SoDoorData>();
    public List<SoTriggerData> triggerIds = new List<SoTriggerData>();
    public List<SoUnitData> unitDataIds = new List<SoUnitData>();
    public List<SoStageTrapData> trapIdList = new List<SoStageTrapData>();
    public List<SoStageSceneBuffData> sceneBuffIdList = new List<SoStageSceneBuffData>();
    public List<SoUnitEventData> UnitEventIDs = new List<SoUnitEventData>();
    public List<SoTornadoData> tornadoDataIds = new List<SoTornadoData>();
    public List<SoPowderKegData> powderKegDataIds = new List<SoPowderKegData>();

    /// <summary>
    /// 关卡设计师数据转换
    /// </summary>
    /// <param name="_data">StageDesigner</param>
    public void Save(StageDesigner _data) {
        // Scalar stage fields come straight from _data.stageData. The entity lists below are read
        // from lists on the StageDesigner itself, except unit events, which also come from
        // stageData.
        Id = _data.stageData.Id;
        stageName = _data.stageData.stageName;
        sceneName = _data.stageData.sceneName;
        guideDataName = _data.stageData.guideDataName;
        roamAnimation = _data.stageData.roamAnimation;
        playerPosition = _data.stageData.playerPosition;
        playerRotation = _data.stageData.playerRotation;
        levelInfo = _data.stageData.levelInfo;
        completeType = _data.stageData.completeType;
        // Clearing first means a second Save replaces the waypoints instead of appending them
        // after the old ones.
        wayPoints.Clear();
        wayPoints.AddRange(_data.stageData.wayPoints);
        arguments = _data.stageData.arguments;
        EnvironmentAreaName = _data.stageData.EnvironmentAreaName;
        DefaultSpaceTimeType = _data.stageData.DefaultSpaceTimeType;
        TargetIDs.Clear();
        TargetIDs.AddRange(_data.stageData.TargetIDs);
        Id_Server = _data.stageData.Id_Server;
        ProtectTargetUnitID = _data.stageData.ProtectTargetUnitID;
        OverTime = _data.stageData.OverTime;
        Destination = _data.stageData.Destination;
        IsCanAttack = _data.stageData.IsCanAttack;
        dungeonType = _data.stageData.dungeonType;
        BossDeathPos = _data.stageData.BossDeathPos;
        
        //门信息

        doorIds.Clear();
        // Each door entry carries its record in a data member. A new SoDoorData is made for every
        // entry, so the asset holds its own copies in the same order as doorList.
        for (int i = 0; i < _data.doorList.Count; i++) {
            SoDoorData _tmp = new SoDoorData();
            _tmp.Save(_data.doorList[i].data);
            doorIds.Add(_tmp);
        }

        //unit信息   
        unitDataIds.Clear();
        // Unit entries are passed to Save directly, unlike doors, which are unwrapped through
        // data.
        for (int i = 0; i < _data.unitDataList.Count; i++) {
            SoUnitData _unitdata = new SoUnitData();
            _unitdata.Save(_data.unitDataList[i]);
            unitDataIds.Add(_unitdata);
        }

        //trigger信息

        triggerIds.Clear();
        for (int i = 0; i < _data.triggerDataList.Count; i++) {
            SoTriggerData _trigger = new SoTriggerData();
            for (int j = 0; j < _data.triggerDataList[i].EnterEvents.Count; j++) {
                SoTriggerEventData _evt = new SoTriggerEventData();
                _evt.Save(_data.triggerDataList[i].EnterEvents[j]);
            }
            for (int j = 0; j < _data.triggerDataList[i].CompleteEvents.Count; j++) {
                SoTriggerEventData _evt = new SoTriggerEventData();
                _evt.Save(_data.triggerDataList[i].CompleteEvents[j]);
            }
            // SoTriggerData.Save copies the trigger's enter and complete events into the trigger
            // itself, so the stored events live inside each trigger entry.
            _trigger.Save(_data.triggerDataList[i]);
            triggerIds.Add(_trigger);
        }

        //trap信息

        trapIdList.Clear();
        for (int i = 0; i < _data.trapDataList.Count; i++)
        {
            SoStageTrapData _trap = new SoStageTrapData();
            _trap.Save(_data.trapDataList[i]);
            trapIdList.Add(_trap);
        }

        sceneBuffIdList.Clear();
        // Creating a new SoStageSceneBuffData for each entry matters because its Save appends buff
        // IDs; reusing one instance would stack the IDs of several entries.
        for (int i = 0; i < _data.SceneBuffDataList.Count; i++) {
            SoStageSceneBuffData _buff = new SoStageSceneBuffData();
            _buff.Save(_data.SceneBuffDataList[i]);
            sceneBuffIdList.Add(_buff);
        }

        UnitEventIDs.Clear();
        // Unit events are read from stageData.UnitEvents, not from a list on the designer as the
        // other entities are.
        for (int i = 0; i < _data.stageData.UnitEvents.Count; i++)
        {
            SoUnitEventData _event = new SoUnitEventData();
            _event.Save(_data.stageData.UnitEvents[i]);
            UnitEventIDs.Add(_event);
        }

        tornadoDataIds.Clear();
        for (int i = 0; i < _data.tornadoDataList.Count; i++)
        {
            SoTornadoData _tornado = new SoTornadoData();
            _tornado.Save(_data.tornadoDataList[i]);
            tornadoDataIds.Add(_tornado);
        }

        // 爆炸桶信息
        powderKegDataIds.Clear();
        // Powder kegs are copied the same way as tornadoes: one new object per entry, in source
        // order.
        for (int i = 0; i < _data.powderKegDataList.Count; i++)
        {
            SoPowderKegData data = new SoPowderKegData();
            data.Save(_data.powderKegDataList[i]);
            powderKegDataIds.Add(data);
        }
    }



    /// <summary>
    /// One trigger event as stored in the asset; [Serializable] lets Unity store it inline inside
    /// the trigger that holds it. PreTime is kept as a string, exactly as it comes from
    /// TriggerEventData.
    /// </summary>
    [System.Serializable]
    public class SoTriggerEventData
    {
        public int Id;
        public TriggerEventType EventType;
        public string EventContent;
        public string PreTime;
        public void Save(TriggerEventData _data) {
        Id = _data.Id;
        EventType = _data.EventType;
        EventContent = _data.EventContent;
        PreTime = _data.PreTime;
        }
    }

    /// <summary>
    /// A door's placement and settings, stored inside the stage asset.
    /// </summary>
    [System.Serializable]
    public class SoDoorData {
        public int Id;
        public string Name;
        public string Prefab;
        public Vector3 Position;
        public Vector3 EulerAngles;
        public Vector3 Scale;
        public int StageId;
        public DoorState State;
        public bool DeleteColliderAfterOpen;
        public bool IsAirDoor;

        /// <summary>
        /// A field-by-field copy. Vector3 and enum values are copied by value, so later edits to
        /// the source door do not reach the asset.
        /// </summary>
        public void Save(DoorData _data) {
            Id = _data.Id;
            Name = _data.Name;
            Prefab = _data.Prefab;
            Position = _data.Position;
            EulerAngles = _data.EulerAngles;
            Scale = _data.Scale;
            StageId = _data.StageId;
            State = _data.State;
            DeleteColliderAfterOpen = _data.DeleteColliderAfterOpen;
            IsAirDoor = _data.IsAirDoor;
        }
    }

    /// <summary>
    /// One placed unit, with its actor, transform, trigger link, drops and display flags.
    /// </summary>
    [System.Serializable]
    public class SoUnitData{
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
        /// <summary>
        /// The initializer matters because Save calls AddRange on this list, which needs a non-null
        /// list.
        /// </summary>
        public List<int> DropIDs = new List<int>();
        public MonsterShowType ShowType;
        public Vector3 PositionAfterBorn;
        public EFighterType FighterType = EFighterType.Defencer;
        public bool IsTip;
        /// <summary>
        /// This default of true, like the one on IsNeedShow, only holds until Save copies the
        /// designer's value over it.
        /// </summary>
        public bool IsShowBossUiLifeBar = true;
        public bool IsCage;
        public bool IsShowSuperArmorBar;
        public bool IsExtraDrop;
        public ActorMatType materialType;
        public int GroupId;//特殊统计销魔，面向玩家参与的战斗，这部分由副本统计并判定副本结束条件,{1,2,3}全部销魔，-1为不参与统计
        public bool IsRefreshMob;
        public bool IsNeedShow = true;//障碍物怪是否需要出生在场景中
        public int BreakableRefreshMobId;
        public bool IsNeedSpecialShow;

        public void Save(UnitData _data){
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
            // AddRange appends. On the new instance the stage Save creates, the result equals the
            // source DropIDs, but a second Save on the same instance from the same source would
            // list every drop twice.
            DropIDs.AddRange(_data.DropIDs);
            ShowType = _data.ShowType;
            PositionAfterBorn = _data.PositionAfterBorn;
            FighterType = _data.FighterType;
            IsTip = _data.IsTip;
            IsShowBossUiLifeBar = _data.IsShowBossUiLifeBar;
            IsCage = _data.IsCage;
            IsShowSuperArmorBar = _data.IsShowSuperArmorBar;
            IsExtraDrop = _data.IsExtraDrop;
            materialType = _data.materialType;
            GroupId = _data.GroupId;
            IsRefreshMob = _data.IsRefreshMob;
            BreakableRefreshMobId = _data.BreakableRefreshMobId;
            IsNeedSpecialShow = _data.IsNeedSpecialShow;
            IsNeedShow = _data.IsNeedShow;
        }
    }

    /// <summary>
    /// One trap placement: the trap's own trapId, its side as an EFighterType, and its position,
    /// direction and scale.
    /// </summary>
    [System.Serializable]
    public class SoStageTrapData{
        
        public int Id;
        public int trapId;
        public string Name;
        public EFighterType FighterType;
        public Vector3 Position;
        public Vector3 Direction;
        public Vector3 scale;

        public void Save(StageTrapData _data) {
            Id = _data.Id;
            trapId = _data.trapId;
            Name = _data.Name;
            FighterType = _data.FighterType;
            Position = _data.Position;
            Direction = _data.Direction;
            scale = _data.scale;
        }
    }

    /// <summary>
    /// Tornado settings copied one to one from TornadoData; type is stored as a plain int.
    /// </summary>
    [System.Serializable]
    public class SoTornadoData
    {
        public int Id;
        public Vector3 OriginPos;
        public Vector3 TargetPos;
        public Vector3 Scale;
        public float duration;
        public int type;
        public float radius;
        public float delayTime;
        public float controlTime;

        public void Save(TornadoData _data)
        {
            Id = _data.Id;
            OriginPos = _data.OriginPos;
            TargetPos = _data.TargetPos;
            Scale = _data.Scale;
            duration = _data.duration;
            type = _data.type;
            radius = _data.radius;
            delayTime = _data.delayTime;
            controlTime = _data.controlTime;
        }
    }

    /// <summary>
    /// Powder keg placement and blast settings, copied one to one from PowderKegData.
    /// </summary>
    [System.Serializable]
    public class SoPowderKegData
    {
        public int Id;
        public Vector3 Pos;
        public Vector3 Eur;
        public Vector3 Scale;
        public float AttackRadius;
        public float damagePer;

        public void Save(PowderKegData _data)
        {
            Id = _data.Id;
            Pos = _data.Pos;
            Eur = _data.Eur;
            Scale = _data.Scale;
            AttackRadius = _data.AttackRadius;
            damagePer = _data.damagePer;
        }
    }

    /// <summary>
    /// One scene-buff spot: a single position that can carry several buff IDs.
    /// </summary>
    [System.Serializable]
    public class SoStageSceneBuffData
    {
        public int Id;
        public List<int> SceneBuffId = new List<int>();
        public Vector3 Position;

        /// <summary>
        /// SceneBuffId is appended to, not replaced, so this relies on each entry getting a fresh
        /// instance, which the stage Save does.
        /// </summary>
        public void Save(StageSceneBuffData _data) {
            Id = _data.Id;
            SceneBuffId.AddRange(_data.SceneBuffId);
            Position = _data.Position;
        }
    }

    /// <summary>
    /// One unit event: the unit it belongs to, an HP value, the event type and content, a delay and
    /// a boss-show option.
    /// </summary>
    [System.Serializable]
    public class SoUnitEventData
    {
        public int Id;
        public int UnitID;
        public float HP;
        public UnitEventType EventType;
        public string EventContent;
        public float DelayTime;
        public int ActorId;
        public BossShowOptionType eventOptionType;

        public void Save (UnitEventData _data)
        {
            Id = _data.Id;
            UnitID = _data.UnitID;
            HP = _data.HP;
            EventType = _data.EventType;
            EventContent = _data.EventContent;
            DelayTime = _data.DelayTime;
            eventOptionType = _data.eventOptionType;
            ActorId = _data.ActorId;
        }
    }

    /// <summary>
    /// One map trigger with its placement, completion rule, linked doors and units, events,
    /// prerequisite triggers and monster-refresh settings.
    /// </summary>
    [System.Serializable]
    public class SoTriggerData{

        public int Id;
        public string Name;
        public string Prefab;
        /// <summary>
        /// These defaults, like TriggerCompleteType's, only apply until Save overwrites them from
        /// TriggerData.
        /// </summary>
        public MapTriggerType TriggerType = MapTriggerType.MonsterTrigger;
        public string TriggerArguments;
        public Vector3 Position;
        public Vector3 EulerAngles;
        public Vector3 Scale;
        public DungeonPassType TriggerCompleteType = DungeonPassType.KillAllMonster;
        public string CompleteArguments;
        public List<int> Doors = new List<int>();
        public List<int> Units = new List<int>();

        /// <summary>
        /// EnterEventIDs and EnterEvents are parallel lists: Save adds to both in the same loop, so
        /// index i in one matches index i in the other. CompleteEventIDs and CompleteEvents follow
        /// the same rule.
        /// </summary>
        public List<int> EnterEventIDs = new List<int>();
        public List<SoTriggerEventData> EnterEvents = new List<SoTriggerEventData>();

        public List<int> CompleteEventIDs = new List<int>();
        public List<SoTriggerEventData> CompleteEvents = new List<SoTriggerEventData>();

        public int StageId;
        public List<int> PreTriggerIDs = new List<int>();
        public List<string> GuideWayPoints = new List<string>();
        public string RefreshMonsterDate;

        public int PhaseAmount;//阶段数
        public string RefreshMonsterDate1;//阶段2的刷怪
        public Vector3 TargetPosition;//阶段2的目标点
        public bool IsDelayRefreshMonster;//是否需要延时出怪
        public float DelayTime;
        public string TimingRefreshMonsterDate;//定时刷怪时使用的刷怪数据
        public float WaitTime;//黑屏等待时间
        public bool IsInorderRefreshMonster;//是否按顺序刷怪
        public float InorderRefreshMonsterInterval;//按顺序刷怪中怪物出生间隔时间
        public bool TimingCanSkip;//定时刷怪的时候是否可以跳过

        /// <summary>
        /// Every list here is appended to, never cleared. The stage-level Save always calls this on
        /// a new SoTriggerData, so each list ends up as a copy of its source.
        /// </summary>
        public void Save(TriggerData _data) {
            Id = _data.Id;
            Name = _data.Name;
            Prefab = _data.Prefab;
            TriggerType = _data.TriggerType;
            TriggerArguments= _data.TriggerArguments;
            Position = _data.Position;
            EulerAngles = _data.EulerAngles;
            Scale = _data.Scale;
            TriggerCompleteType = _data.TriggerCompleteType;
            CompleteArguments = _data.CompleteArguments;
            Doors.AddRange(_data.Doors);
            Units.AddRange(_data.Units);
            StageId = _data.StageId;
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
            // Example: enter events with Id 5 and 9 give EnterEventIDs [5, 9], and EnterEvents
            // holds copies of those two events in the same order.
            for (int i = 0; i < _data.EnterEvents.Count; i++) {
                SoTriggerEventData _evt = new SoTriggerEventData();
                _evt.Save(_data.EnterEvents[i]);

                EnterEventIDs.Add(_data.EnterEvents[i].Id);
                EnterEvents.Add(_evt);
            }
            for (int i = 0; i < _data.CompleteEvents.Count; i++) {
                SoTriggerEventData _evt = new SoTriggerEventData();
                _evt.Save(_data.CompleteEvents[i]);

                CompleteEventIDs.Add(_data.CompleteEvents[i].Id);
                CompleteEvents.Add(_evt);
            }
        }
    }
    
    /// <summary>
    /// One point on a navigation path: its id, its groupId and its position, copied from
    /// NavigationPathData by Save.
    /// </summary>
    [System.Serializable]
    public class SoNavigationPathData
    {
        public int id;
        public int groupId;
        public Vector3 position;

        public void Save(NavigationPathData _data) {
            id = _data.id;
            groupId = _data.groupId;
            position = _data.position;
        }
    }
}

/*
 * Keeps the editing state of one stage in a Unity scene and moves it to and from a database file
 * through DataService. Objects placed in the scene are registered by OnCreateNewStageObject or
 * CopyCurrentStageObject. Each gets a per-stage id of stage id times 10000 plus a running number,
 * and its designer component is added to the matching live list, while removed objects are queued
 * in the matching delete_ lists. SaveStageData logs any trigger and actor-id problems, then in one
 * transaction deletes the queued records, saves every live one, rebuilds the id lists held in
 * stageData and writes stageData last, before clearing the queues and save flags. LoadStageData
 * goes the other way: it reads the stored StageData and fills the *DataList fields with the
 * records its id lists point to.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// Editor-side component that owns every designer object of the stage under its transform and is
/// the only place here that opens the database for a whole stage.
/// </summary>
public class StageDesigner : MonoBehaviour
{
    public StageDesigner.EditModel editModel;

    /// <summary>
    /// The stage record being edited. Its Id is the base of every object id made here, and its id
    /// lists are rebuilt on each save, so they always mirror the live lists at the moment of
    /// saving.
    /// </summary>
    [NonSerialized]
    public StageData stageData;
    [NonSerialized]
    public GameObject PlayerBornPos;
    [NonSerialized]
    public GameObject bossDeathPosGo;
    /// <summary>
    /// Each object type has a pair of lists: designers in the live list are saved, and designers in
    /// the delete_ list have their records deleted on the next save. SaveStageData empties every
    /// delete_ list once the transaction has ended.
    /// </summary>
    [NonSerialized]
    public List<MapTriggerDesigner> triggerList = new List<MapTriggerDesigner>();
    [NonSerialized]
    public List<MapTriggerDesigner> delete_triggerList = new List<MapTriggerDesigner>();
    [NonSerialized]
    public List<DoorDesigner> doorList = new List<DoorDesigner>();
    [NonSerialized]
    public List<DoorDesigner> delete_doorList = new List<DoorDesigner>();
    [NonSerialized]
    public List<UnitDesigner> unitList = new List<UnitDesigner>();
    [NonSerialized]
    public List<UnitDesigner> delete_unitList = new List<UnitDesigner>();
    [NonSerialized]
    public List<StageTrapDesigner> stageTrapList = new List<StageTrapDesigner>();
    [NonSerialized]
    public List<StageTrapDesigner> delete_stageTrapList = new List<StageTrapDesigner>();
    [NonSerialized]
    public List<StageSceneBuffDesigner> stageSceneBuffList = new List<StageSceneBuffDesigner>();
    [NonSerialized]
    public List<StageSceneBuffDesigner> delete_stageSceneBuffList = new List<StageSceneBuffDesigner>();
    [NonSerialized]
    public List<NavigationPathDesigner> naviList = new List<NavigationPathDesigner>();
    [NonSerialized]
    public List<NavigationPathDesigner> delete_naviList = new List<NavigationPathDesigner>();

    [NonSerialized]
    public List<TornadoDesigner> tornadoList = new List<TornadoDesigner>();
    [NonSerialized]
    public List<TornadoDesigner> delete_tornadoList = new List<TornadoDesigner>();

    [NonSerialized]
    public List<PowderKegDesigner> powderKegList = new List<PowderKegDesigner>();
    [NonSerialized]
    public List<PowderKegDesigner> delete_powderKegList = new List<PowderKegDesigner>();

    /// <summary>
    /// These flags are set to false by SaveStageData and LoadStageData; no code in this class sets
    /// them to true.
    /// </summary>
    [NonSerialized]
    public bool needSaveStageData;
    [NonSerialized]
    public bool needSaveTrigger;
    [NonSerialized]
    public bool needSaveUnit;
    [NonSerialized]
    public bool needSaveDoor;

    /// <summary>
    /// File name passed to each new DataService. Every method here opens its own service and closes
    /// it at the end, so no connection outlives a call.
    /// </summary>
    private static string databaseName = "CatConfigData.unity3d";
    /// <summary>
    /// LoadStageData only appends to these record lists and does not clear them first; it only
    /// fills them and creates no scene objects.
    /// </summary>
    [NonSerialized]
    public List<DoorData> doorDataList = new List<DoorData>();
    [NonSerialized]
    public List<TriggerData> triggerDataList = new List<TriggerData>();
    [NonSerialized]
    public List<UnitData> unitDataList = new List<UnitData>();
    [NonSerialized]
    public List<StageTrapData> trapDataList = new List<StageTrapData>();
    [NonSerialized]
    public List<StageSceneBuffData> SceneBuffDataList = new List<StageSceneBuffData>();
    [NonSerialized]
    public List<NavigationPathData> navigationPathDataList = new List<NavigationPathData>();
    [NonSerialized]
    public List<TornadoData> tornadoDataList = new List<TornadoData>();
    [NonSerialized]
    public List<PowderKegData> powderKegDataList = new List<PowderKegData>();
    /// <summary>
    /// Path points stored as "x|z" strings with two decimals. The y coordinate is not saved, so it
    /// comes back as 0 after a load.
    /// </summary>
    public Vector3[] WayPoints;

    /// <summary>
    /// Holds Id values from the actor table. ActorIdRead appends to it on every SaveStageData, and
    /// nothing here clears it between saves.
    /// </summary>
    private List<string> actorIdList = new List<string>();


    /// <summary>
    /// Unity calls Reset in the editor when the component is first added or reset. Creating
    /// stageData here gives the id arithmetic in OnCreateNewStageObject a stage record to read.
    /// </summary>
    void Reset()
    {
        if (stageData == null)
            stageData = new StageData();
    }

    void Awake()
    {
      
    }

    void OnEnable()
    {

    }


    /// <summary>
    /// Returns one more than the largest DoorData key in the whole database, not just in this
    /// stage. For example, a largest key of 30005 gives 30006.
    /// </summary>
    public int GetNewDoorId()
    {
        DataService dataService = new DataService(databaseName);

        int maxKey = -1;
        if (dataService != null)
        {
            maxKey = dataService.GetMaxKey<DoorData>();
            dataService.Close();
        }
        else
        {
            CatDebugger.LogError("无法获得门数据的最大id");
        }

        return maxKey + 1;
    }

    /// <summary>
    /// Registers a newly placed scene object as a stage object of the given type. It reparents the
    /// object under this designer, attaches the matching designer, assigns an id, renames the
    /// object and copies transform values into the record. The object's current name is kept as the
    /// prefab path before renaming, so callers must pass an object still named after its prefab.
    /// The first object of a type gets stageData.Id * 10000 + 1 (30001 for stage 3); later ones get
    /// one above the highest id already in that list. A type not in the switch is ignored.
    /// </summary>
    public void OnCreateNewStageObject(CatStageObjectType _type, GameObject _ob)
    {
        // One GUID per call. It goes into data.guid and, for doors, triggers, units and traps,
        // into the object name as well, which ties the scene object to its record.
        string guid = System.Guid.NewGuid().ToString();
        string prefabPath = _ob.name;

        switch (_type)
        {
            case CatStageObjectType.Door:

                _ob.transform.SetParent(transform);
                _ob.name = "_door_" + guid;

                DoorDesigner doorDesigner = UGUITool.AddMissingComponent<DoorDesigner>(_ob);

                // AddMissingComponent can return a designer already on the object. Only this door
                // branch creates a missing record; the other branches write straight into the
                // designer's existing data.
                if (doorDesigner.data == null)
                {
                    doorDesigner.data = new DoorData();
                }

                // Ids continue from the current maximum, so gaps left by deletions are not
                // refilled. With doors 30001 and 30004 present, the new door gets 30005.
                if (doorList.Count == 0)
                {
                    doorDesigner.data.Id = stageData.Id * 10000 + 1;
                }
                else
                {

                    //找到当前门列表中，门的Id顺序已 + 1
                    doorDesigner.data.Id = GetCurrentDoorMaxIdIndex(doorList) + 1;
                }

                doorDesigner.data.Name = _ob.name;
                doorDesigner.data.Prefab = prefabPath;
                doorDesigner.data.Position = _ob.transform.position;
                doorDesigner.data.EulerAngles = _ob.transform.eulerAngles;
                doorDesigner.data.Scale = _ob.transform.localScale;
                doorDesigner.data.StageId = stageData.Id;
                doorDesigner.stageDesigner = this;
                doorDesigner.data.guid = guid;

                doorList.Add(doorDesigner);
                break;
            case CatStageObjectType.Trigger:

                _ob.transform.SetParent(transform);
                _ob.name = "_trigger_" + guid;

                MapTriggerDesigner triggerDesigner = UGUITool.AddMissingComponent<MapTriggerDesigner>(_ob);

                if (triggerList.Count == 0)
                {
                    triggerDesigner.data.Id = stageData.Id * 10000 + 1;
                }
                else
                {
                    triggerDesigner.data.Id = GetCurrentTriggerMaxIdIndex(triggerList) + 1;
                }

                triggerDesigner.data.Name = _ob.name;
                triggerDesigner.data.Prefab = prefabPath;
                triggerDesigner.data.Position = _ob.transform.position;
                triggerDesigner.data.EulerAngles = _ob.transform.eulerAngles;
                triggerDesigner.data.Scale = _ob.transform.localScale;
                triggerDesigner.data.StageId = stageData.Id;
                triggerDesigner.stageDesigner = this;
                triggerDesigner.data.guid = guid;

                triggerList.Add(triggerDesigner);
                break;
            case CatStageObjectType.Unit:

                _ob.transform.SetParent(transform);

                UnitDesigner unitDesigner = UGUITool.AddMissingComponent<UnitDesigner>(_ob);

                if (unitList.Count == 0)
                {
                    unitDesigner.data.Id = stageData.Id * 10000 + 1;
                }
                else
                {
                    unitDesigner.data.Id = GetCurrentUnitMaxIdIndex(unitList) + 1;
                }
                // The name encodes actor id, group id, record id and guid after the #A# and #G#
                // markers. It is built only after data.Id is chosen because it contains that id.
                _ob.name = "_unit_#A#" + unitDesigner.ActorId.ToString() + "_#G#" + unitDesigner.GroupId.ToString() + "_" + unitDesigner.data.Id.ToString() + "_" + guid;
                unitDesigner.data.Name = _ob.name;
                unitDesigner.data.Prefab = prefabPath;
                unitDesigner.data.Position = _ob.transform.position;
                // PositionAfterBorn starts equal to Position. OnDrawGizmos draws a line between
                // the two for Special units, so that line starts with zero length.
                unitDesigner.data.PositionAfterBorn = _ob.transform.position;
                unitDesigner.data.EulerAngles = _ob.transform.eulerAngles;
                unitDesigner.data.Scale = _ob.transform.localScale;
                unitDesigner.data.StageId = stageData.Id;
                unitDesigner.data.ScaleMultiple = 1;
                unitDesigner.data.Actortype = EActorType.Mob;
                unitDesigner.data.ShowType = MonsterShowType.None;
                unitDesigner.data.FighterType = EFighterType.Defencer;

                // The designer keeps its own copies of these values next to the record, so both
                // are set.
                unitDesigner.Actortype = EActorType.Mob;
                unitDesigner.FighterType = EFighterType.Defencer;
                unitDesigner.MaterialType = ActorMatType.InGame;
                unitDesigner.ScaleMultiple = 1;
                unitDesigner.stageDesigner = this;
                unitDesigner.data.guid = guid;
                unitList.Add(unitDesigner);
                break;
            //陷阱
            case CatStageObjectType.Trap:
                _ob.transform.SetParent(transform);

                StageTrapDesigner stageTrapDesigner = UGUITool.AddMissingComponent<StageTrapDesigner>(_ob);

                if (stageTrapList.Count == 0)
                {
                    stageTrapDesigner.data.Id = stageData.Id * 10000 + 1;
                }
                else
                {
                    stageTrapDesigner.data.Id = GetCurrentStageTrapMaxIdIndex(stageTrapList) + 1;
                }

                stageTrapDesigner.FighterType = EFighterType.Defencer;
                stageTrapDesigner.stageDesigner = this;
                stageTrapDesigner.data.guid = guid;
                // Built after the id and guid are set, because the trap name contains both, plus
                // the designer's trapId after the #T# marker.
                _ob.name = "trap_" + stageTrapDesigner.data.Id.ToString() + "_#T#" + stageTrapDesigner.trapId.ToString() + "_" + guid;

                stageTrapDesigner.data.Name = _ob.name;
                stageTrapDesigner.data.Position = _ob.transform.position;
                stageTrapDesigner.data.scale = _ob.transform.localScale;
                stageTrapDesigner.data.FighterType = EFighterType.Defencer;
                stageTrapList.Add(stageTrapDesigner);
                // The new trap becomes the static current trap, so code that works through
                // StageTrapDesigner.Current now acts on this trap.
                StageTrapDesigner.Current = stageTrapDesigner;

                break;
            //场景神符
            case CatStageObjectType.SceneBuff:

                _ob.transform.SetParent(transform);
                StageSceneBuffDesigner stageSceneBuffDesigner = UGUITool.AddMissingComponent<StageSceneBuffDesigner>(_ob);
                if (stageSceneBuffList.Count == 0)
                {
                    stageSceneBuffDesigner.data.Id = stageData.Id * 10000 + 1;
                }
                else
                {
                    stageSceneBuffDesigner.data.Id = GetCurrentStageSceneBuffMaxIdIndex(stageSceneBuffList) + 1;
                }
                // Scene buffs, navigation paths, tornadoes and powder kegs are named from their id
                // alone, without the guid, and only their position is copied into the record.
                _ob.name = "SceneBuff_" + stageSceneBuffDesigner.data.Id.ToString();
                stageSceneBuffDesigner.stageDesigner = this;
                stageSceneBuffDesigner.data.Position = _ob.transform.position;
                stageSceneBuffList.Add(stageSceneBuffDesigner);
                break;
            //自动导航路径
            case CatStageObjectType.NavigationPath:

                _ob.transform.SetParent(transform);
                NavigationPathDesigner navigationPathDesigner = UGUITool.AddMissingComponent<NavigationPathDesigner>(_ob);
                if (naviList.Count == 0)
                {
                    // Navigation path records use the lower-case id and position members, unlike
                    // the other types.
                    navigationPathDesigner.data.id = stageData.Id * 10000 + 1;
                }

                else
                {
                    navigationPathDesigner.data.id = GetCurrentNaviMaxIdIndex(naviList) + 1;
                }
                _ob.name = "NavigationPath_" + navigationPathDesigner.data.id.ToString();
                navigationPathDesigner.stageDesigner = this;
                navigationPathDesigner.data.position = _ob.transform.position;
                naviList.Add(navigationPathDesigner);


                break;
            case CatStageObjectType.Tornado:
            
                _ob.transform.SetParent(transform);
                TornadoDesigner tornadoDesigner = UGUITool.AddMissingComponent<TornadoDesigner>(_ob);
                if (tornadoList.Count == 0)
                {
                    tornadoDesigner.data.Id = stageData.Id * 10000 + 1;
                }

                else
                {
                    tornadoDesigner.data.Id = GetCurrentTornadoMaxIdIndex(tornadoList) + 1;
                }
                _ob.name = "Tornado_" + tornadoDesigner.data.Id.ToString();
                tornadoDesigner.stageDesigner = this;
                // Tornado records keep the placement as OriginPos, and powder kegs keep it as Pos
                // below.
                tornadoDesigner.data.OriginPos = _ob.transform.position;
                tornadoList.Add(tornadoDesigner);

                break;
            case CatStageObjectType.PowderKeg:
                _ob.transform.SetParent(transform);
                PowderKegDesigner powderKegDesigner = UGUITool.AddMissingComponent<PowderKegDesigner>(_ob);
                if (powderKegList.Count == 0)
                {
                    powderKegDesigner.data.Id = stageData.Id * 10000 + 1;
                }

                else
                {
                    powderKegDesigner.data.Id = GetCurrentPowderKegMaxIdIndex(powderKegList) + 1;
                }
                _ob.name = "PowderKeg_" + powderKegDesigner.data.Id.ToString();
                powderKegDesigner.stageDesigner = this;
                powderKegDesigner.data.Pos = _ob.transform.position;
                powderKegList.Add(powderKegDesigner);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 保存关卡数据
    /// </summary>
    public void SaveTempToReal(SoStageData _so_data)
    {
        DataService dataService = new DataService(databaseName);
        // Every delete and save below shares this transaction. Any exception rolls all of them
        // back and is logged, and the method then still vacuums and closes the file.
        dataService.BeginTransaction();
        try
        {
            //保存门数据
            int i = 0;
            //可见的门列表id
            if (stageData.doorIds == null)
                stageData.doorIds = new List<int>();
            else
                stageData.doorIds.Clear();

            // Within each type, queued records are deleted before live ones are saved, so the save
            // is the last write for any id that is both deleted and live.
            for (i = 0; i < delete_doorList.Count; i++)
            {
                delete_doorList[i].DeleteData(dataService);
            }

            for (i = 0; i < doorList.Count; i++)
            {
                doorList[i].SaveData(dataService);
                stageData.doorIds.Add(doorList[i].data.Id);
            }

            if (stageData.unitDataIds == null)
                stageData.unitDataIds = new List<int>();
            else
                stageData.unitDataIds.Clear();

            for (i = 0; i < delete_unitList.Count; i++)
            {

                delete_unitList[i].DeleteData(dataService);
            }

            for (i = 0; i < unitList.Count; i++)
            {

                unitList[i].SaveData(dataService);
                stageData.unitDataIds.Add(unitList[i].data.Id);
            }
            if (stageData.triggerIds == null)
                stageData.triggerIds = new List<int>();
            else
                stageData.triggerIds.Clear();

            for (i = 0; i < delete_triggerList.Count; i++)
            {
                delete_triggerList[i].DeleteData(dataService);
            }

            // Each trigger's Units list is rebuilt from scratch from the in-memory unitList: a
            // unit belongs to a trigger when its MapTriggerId equals the trigger's Id. For
            // example, units 30001 and 30003 with MapTriggerId 30002 make trigger 30002's Units
            // [30001, 30003].
            for (i = 0; i < triggerList.Count; i++)
            {
                //重新检查触发器中刷怪数据引用
                triggerList[i].data.Units.Clear();

                for (int j = 0; j < unitList.Count; j++)
                {
                    if (triggerList[i].data.Id == unitList[j].data.MapTriggerId)
                        triggerList[i].data.Units.Add(unitList[j].data.Id);

                }

                triggerList[i].SaveData(dataService);
                stageData.triggerIds.Add(triggerList[i].data.Id);
            }
            stageData.wayPoints.Clear();
            if (WayPoints != null)
            {
                for (int w = 0; w < WayPoints.Length; ++w)
                {
                    // The "#0.00" format keeps at least one integer digit and rounds to two
                    // decimals. For example, point (1.234, 5, 6.789) is stored as "1.23|6.79".
                    stageData.wayPoints.Add(WayPoints[w].x.ToString("#0.00") + "|" + WayPoints[w].z.ToString("#0.00"));
                }
            }
            stageData.UnitEventIDs.Clear();
            for (int w = 0; w < stageData.UnitEvents.Count; w++)
            {
                // The table is created before each event is saved, so a stage with no unit events
                // makes no UnitEventData call at all.
                dataService.CreateTable<UnitEventData>();
                dataService.Save(stageData.UnitEvents[w], stageData.UnitEvents[w].Id);
                stageData.UnitEventIDs.Add(stageData.UnitEvents[w].Id);
            }

            stageData.trapIdList.Clear();

            for (int w = 0; w < stageTrapList.Count; w++)
            {
                stageTrapList[w].SaveData(dataService);
                stageData.trapIdList.Add(stageTrapList[w].data.Id);
            }
            stageData.sceneBuffIdList.Clear();
            for (i = 0; i < delete_stageSceneBuffList.Count; i++)
            {
                delete_stageSceneBuffList[i].DeleteData(dataService);
            }
            for (int w = 0; w < stageSceneBuffList.Count; w++)
            {
                stageSceneBuffList[w].SaveData(dataService);
                stageData.sceneBuffIdList.Add(stageSceneBuffList[w].data.Id);
            }
            stageData.navigationPathIdList.Clear();
            for (i = 0; i < delete_naviList.Count; i++)
            {
                delete_naviList[i].DeleteData(dataService);
            }
            for (int w = 0; w < naviList.Count; w++)
            {
                naviList[w].SaveData(dataService);
                stageData.navigationPathIdList.Add(naviList[w].data.id);
            }
            stageData.TornadoIdList.Clear();
            for (i = 0; i < delete_tornadoList.Count; i++)
            {
                delete_tornadoList[i].DeleteData(dataService);
            }
            for (int w = 0; w < tornadoList.Count; w++)
            {
                tornadoList[w].SaveData(dataService);
                stageData.TornadoIdList.Add(tornadoList[w].data.Id);
            }
            stageData.PowderKegIdList.Clear();
            for (i = 0; i < delete_powderKegList.Count; i++)
            {
                delete_powderKegList[i].DeleteData(dataService);
            }
            for (int w = 0; w < powderKegList.Count; w++)
            {
                powderKegList[w].SaveData(dataService);
                stageData.PowderKegIdList.Add(powderKegList[w].data.Id);
            }
            // StageData is saved last, after every id list has been rebuilt, so the stored record
            // names exactly the live objects saved in this transaction.
            dataService.CreateTable<StageData>();
            dataService.Save(stageData, stageData.Id);
            dataService.Commit();
            CatDebugger.Log("关卡数据保存成功！");
        }
        catch (Exception ex)
        {
            dataService.Connection.Rollback();
            CatDebugger.LogError(string.Format("保存关卡数据失败！错误信息:{0}", ex.Message));
        }

        // Runs after either a commit or a rollback, so the file is compacted and closed in both
        // cases.
        dataService.Vacuum();
        dataService.Close();
    }

    /// <summary>
    /// 保存关卡数据
    /// </summary>
    public void SaveStageData()
    {
        //Actor表配置检查
        ActorIdRead();


        //计时器检查
        List<MapTriggerDesigner> errorTrigger = new List<MapTriggerDesigner>();
        //进入事件相似configs 检查
        for (int i = 0; i < triggerList.Count; i++)
        {
            // The checks in this part only log; the save below runs whatever they find. For each
            // trigger with two or more enter events, every pair is compared, and a pair with the
            // same EventType and equal EventContent puts the trigger into errorTrigger.
            if (triggerList[i].data.EnterEvents.Count > 1)
            {
                for (int j = 0; j < triggerList[i].data.EnterEvents.Count; j++)
                {
                    for (int k = j + 1; k < triggerList[i].data.EnterEvents.Count; k++)
                    {
                        if (triggerList[i].data.EnterEvents[j].EventType == triggerList[i].data.EnterEvents[k].EventType)
                        {
                            if (triggerList[i].data.EnterEvents[j].EventContent.Equals(triggerList[i].data.EnterEvents[k].EventContent))
                            {
                                errorTrigger.Add(triggerList[i]);
                                // This break leaves only the inner k loop. A trigger with several
                                // matching pairs is therefore added and logged more than once:
                                // events A, A, A add it at j=0 and again at j=1.
                                break;
                            }
                        }
                    }
                }
            }
        }
        if (errorTrigger.Count != 0)
        {
            foreach (MapTriggerDesigner mt in errorTrigger)
            {
                CatDebugger.LogError(string.Format("触发器{0}有相同类型的【触发事件】配置", mt.data.Id));
            }
        }

        // The same list is reused for the complete-event check, so it is emptied first to keep
        // enter-event findings from being logged twice.
        errorTrigger.Clear();
        //完成事件相似configs 检查
        for (int i = 0; i < triggerList.Count; i++)
        {
            if (triggerList[i].data.CompleteEvents.Count > 1)
            {
                for (int j = 0; j < triggerList[i].data.CompleteEvents.Count; j++)
                {
                    for (int k = j + 1; k < triggerList[i].data.CompleteEvents.Count; k++)
                    {
                        if (triggerList[i].data.CompleteEvents[j].EventType == triggerList[i].data.CompleteEvents[k].EventType)
                        {
                            if (triggerList[i].data.CompleteEvents[j].EventContent.Equals(triggerList[i].data.CompleteEvents[k].EventContent))
                            {
                                errorTrigger.Add(triggerList[i]);
                                break;
                            }
                        }
                    }
                }
            }
        }
        if (errorTrigger.Count != 0)
        {
            foreach (MapTriggerDesigner mt in errorTrigger)
            {
                CatDebugger.LogError(string.Format("触发器{0}有相同类型的【完成事件】配置", mt.data.Id));
            }
        }

        //怪物检查
        List<UnitDesigner> errorUnit = new List<UnitDesigner>();

        //配置过chk
        for (int i = 0; i < unitList.Count; i++)
        {
            // A unit is flagged when the text of its ActorId matches no entry of actorIdList. The
            // inner loop breaks on a match and adds the unit only on reaching the last entry
            // without one. When actorIdList is empty the inner loop never runs, so no unit is
            // flagged.
            for (int j = 0; j < actorIdList.Count; j++)
            {
                if (unitList[i].ActorId.ToString().Equals(actorIdList[j]))
                    break;

                if (j + 1 == actorIdList.Count)
                    errorUnit.Add(unitList[i]);
            }
        }

        if (errorUnit.Count != 0)
        {
            foreach (UnitDesigner ud in errorUnit)
            {
                CatDebugger.LogError(string.Format("怪物编号 [{0}] ActorId配置异常，当前ActorId：[{1}]", ud.data.Id, ud.ActorId));
            }
        }

        errorUnit.Clear();
        errorUnit = null;
        errorTrigger.Clear();
        errorTrigger = null;
        //怪物检查end

        if (stageData.Id < 1)
        {
            // This is only logged; the save below still runs with the given id.
            CatDebugger.LogError("关卡id必须从1开始");
        }
        DataService dataService = new DataService(databaseName);
        // All writes share this transaction, as in SaveTempToReal. A failure rolls everything back
        // and is logged, and execution continues to the cleanup that follows.
        dataService.BeginTransaction();

        try
        {
            //保存门数据
            int i = 0;

            //可见的门列表id
            if (stageData.doorIds == null)
                stageData.doorIds = new List<int>();
            else
                stageData.doorIds.Clear();

            for (i = 0; i < delete_doorList.Count; i++)
            {
                delete_doorList[i].DeleteData(dataService);
            }

            for (i = 0; i < doorList.Count; i++)
            {
                doorList[i].SaveData(dataService);
                stageData.doorIds.Add(doorList[i].data.Id);
            }


            if (stageData.unitDataIds == null)
                stageData.unitDataIds = new List<int>();
            else
                stageData.unitDataIds.Clear();

            for (i = 0; i < delete_unitList.Count; i++)
            {

                delete_unitList[i].DeleteData(dataService);
            }

            for (i = 0; i < unitList.Count; i++)
            {
                unitList[i].SaveData(dataService);
                stageData.unitDataIds.Add(unitList[i].data.Id);
            }


            if (stageData.triggerIds == null)
                stageData.triggerIds = new List<int>();
            else
                stageData.triggerIds.Clear();



            for (i = 0; i < delete_triggerList.Count; i++)
            {
                delete_triggerList[i].DeleteData(dataService);
            }
            for (i = 0; i < triggerList.Count; i++)
            {
                //重新检查触发器中刷怪数据引用
                triggerList[i].data.Units.Clear();

                for (int j = 0; j < unitList.Count; j++)
                {
                    if (triggerList[i].data.Id == unitList[j].data.MapTriggerId)
                        triggerList[i].data.Units.Add(unitList[j].data.Id);

                }

                triggerList[i].SaveData(dataService);
                stageData.triggerIds.Add(triggerList[i].data.Id);
            }

            stageData.wayPoints.Clear();
            if (WayPoints != null)
            {
                for (int w = 0; w < WayPoints.Length; ++w)
                {
                    stageData.wayPoints.Add(WayPoints[w].x.ToString("#0.00") + "|" + WayPoints[w].z.ToString("#0.00"));
                }
            }

            stageData.UnitEventIDs.Clear();
            // Each unit event and the unit it refers to are rebased onto this stage by keeping the
            // last four digits and putting the stage id in front. With stage 5, event id 30012
            // becomes 50012 and UnitID 30007 becomes 50007, so events copied from another stage
            // line up with this stage's unit ids.
            for (int w = 0; w < stageData.UnitEvents.Count; w++)
            {
                //重设id
                stageData.UnitEvents[w].Id = stageData.Id * 10000 + stageData.UnitEvents[w].Id % 10000;
                stageData.UnitEvents[w].UnitID = stageData.Id * 10000 + stageData.UnitEvents[w].UnitID % 10000;
                //如果第一个参数为boss 则要重新设置第7个参数 生成怪物的关卡id
                switch (stageData.UnitEvents[w].EventType)
                {
                    case UnitEventType.BossShow:
                        // The content is a comma list laid over eight default fields, and field
                        // index 6 holds an id that is rebased the same way. With stage 5,
                        // "1,2,Fire,0,0,0,30003" gives index 6 = "50003" and index 7 = "0". More
                        // than eight fields makes CopyTo throw, and a non-number at index 6 makes
                        // int.Parse throw; either one rolls back the whole save.
                        if (stageData.UnitEvents[w].eventOptionType == BossShowOptionType.Original)
                        {
                            string[] contents = { "0", "0", "SkillName", "0", "0", "0", "0", "0" };
                            string[] c1 = stageData.UnitEvents[w].EventContent.Split(new char[] { ',' });
                            c1.CopyTo(contents, 0);
                            int stage = int.Parse(contents[6]);
                            stage = stageData.Id * 10000 + stage % 10000;
                            contents[6] = stage.ToString();
                            stageData.UnitEvents[w].EventContent = contents[0] + ',' + contents[1] + ',' + contents[2] + ',' + contents[3] + ',' + contents[4] + ',' + contents[5] + ',' + contents[6] + ',' + contents[7];
                        }
                        else if (stageData.UnitEvents[w].eventOptionType == BossShowOptionType.Simple)
                        {
                            // The simple form lays the content over six default fields and rebases
                            // index 4 instead. For example, stage 5 turns "1,2,Fire,0,30009" into
                            // "1,2,Fire,0,50009,0".
                            string[] contents = { "0", "0", "SkillName", "0", "0", "0" };
                            string[] c1 = stageData.UnitEvents[w].EventContent.Split(new char[] { ',' });
                            c1.CopyTo(contents, 0);
                            int stage = int.Parse(contents[4]);
                            stage = stageData.Id * 10000 + stage % 10000;
                            contents[4] = stage.ToString();
                            stageData.UnitEvents[w].EventContent = contents[0] + ',' + contents[1] + ',' + contents[2] + ',' + contents[3] + ',' + contents[4] + ',' + contents[5];
                        }
                        break;
                    // Summon events keep their content unchanged; only the event id and UnitID
                    // above are rebased.
                    case UnitEventType.SummonMonster:
                        break;
                    case UnitEventType.DeathSummon:
                        // The content is "id;path": the part before the first ';' is rebased and
                        // the second part is kept. With stage 5, "30004;1,2" becomes "50004;1,2".
                        // Text after a second ';' is dropped, and content without a ';' is left as
                        // it is.
                        string[] dcontents = stageData.UnitEvents[w].EventContent.Split(new char[] { ';' });
                        //在'；'前面的那个必须是怪物的id,后面的那个是路线数组
                        if (dcontents.Length >= 2)
                        {
                            int stage = int.Parse(dcontents[0]);
                            stage = stageData.Id * 10000 + stage % 10000;
                            dcontents[0] = stage.ToString();
                            stageData.UnitEvents[w].EventContent =string.Empty;
                            stageData.UnitEvents[w].EventContent = dcontents[0] + ";" + dcontents[1];
                        }
                            
                        break;
                }


                dataService.CreateTable<UnitEventData>();
                dataService.Save(stageData.UnitEvents[w], stageData.UnitEvents[w].Id);

                stageData.UnitEventIDs.Add(stageData.UnitEvents[w].Id);
            }

            // Unlike SaveTempToReal, trap ids get a null check here, and queued trap deletions are
            // carried out.
            if (stageData.trapIdList == null)
                stageData.trapIdList = new List<int>();
            else
                stageData.trapIdList.Clear();

            for (int w = 0; w < delete_stageTrapList.Count; w++)
            {
                delete_stageTrapList[w].DeleteData(dataService);
            }

            for (int w = 0; w < stageTrapList.Count; w++)
            {
                stageTrapList[w].SaveData(dataService);
                stageData.trapIdList.Add(stageTrapList[w].data.Id);
            }

            stageData.sceneBuffIdList.Clear();
            for (i = 0; i < delete_stageSceneBuffList.Count; i++)
            {
                delete_stageSceneBuffList[i].DeleteData(dataService);
            }
            for (int w = 0; w < stageSceneBuffList.Count; w++)
            {
                stageSceneBuffList[w].SaveData(dataService);
                stageData.sceneBuffIdList.Add(stageSceneBuffList[w].data.Id);
            }
            stageData.navigationPathIdList.Clear();
            for (i = 0; i < delete_naviList.Count; i++)
            {
                delete_naviList[i].DeleteData(dataService);
            }
            for (int w = 0; w < naviList.Count; w++)
            {
                naviList[w].SaveData(dataService);
                stageData.navigationPathIdList.Add(naviList[w].data.id);
            }
            stageData.TornadoIdList.Clear();
            for (i = 0; i < delete_tornadoList.Count; i++)
            {
                delete_tornadoList[i].DeleteData(dataService);
            }
            for (int w = 0; w < tornadoList.Count; w++)
            {
                tornadoList[w].SaveData(dataService);
                stageData.TornadoIdList.Add(tornadoList[w].data.Id);
            }
            stageData.PowderKegIdList.Clear();
            for (i = 0; i < delete_powderKegList.Count; i++)
            {
                delete_powderKegList[i].DeleteData(dataService);
            }
            for (int w = 0; w < powderKegList.Count; w++)
            {
                powderKegList[w].SaveData(dataService);
                stageData.PowderKegIdList.Add(powderKegList[w].data.Id);
            }
            dataService.CreateTable<StageData>();
            dataService.Save(stageData, stageData.Id);
            dataService.Commit();
            CatDebugger.Log("关卡数据保存成功！");
        }
        catch (Exception ex)
        {
            dataService.Connection.Rollback();
            CatDebugger.LogError(string.Format("保存关卡数据失败！错误信息:{0}", ex.Message));
        }

        dataService.Vacuum();
        dataService.Close();

        // The queues are cleared even when the transaction rolled back, so after a failed save
        // these removals are no longer pending.
        delete_doorList.Clear();
        delete_triggerList.Clear();
        delete_unitList.Clear();
        delete_stageTrapList.Clear();
        delete_stageSceneBuffList.Clear();
        delete_naviList.Clear();
        delete_tornadoList.Clear();
        delete_powderKegList.Clear();

        // Cleared after every attempt, whether the commit succeeded or not.
        needSaveStageData = false;
        needSaveDoor = false;
        needSaveTrigger = false;
        needSaveUnit = false;
    }


    /// <summary>
    /// 加载关卡数据
    /// </summary>
    public void LoadStageData(int _stageId)
    {
        // Reads the StageData with the given id, then uses each of its id lists to find the stored
        // records and append them to the matching *DataList. A missing record is logged and
        // skipped, so one bad id does not stop the rest of the load.
        DataService dataService = new DataService(databaseName);

        StageData sData = dataService.Find<StageData>(_stageId);
        // When the stage is missing, stageData keeps its old value, but the service is still
        // closed and the flags cleared below.
        if (sData == null)
        {
            CatDebugger.LogError("关卡数据不存在");
        }
        else
        {
            int i = 0;

            // stageData is replaced before the child records are read, so even a partial load
            // leaves it pointing at the found record.
            stageData = sData;

            for (i = 0; i < sData.doorIds.Count; i++)
            {
                DoorData door = dataService.Find<DoorData>(sData.doorIds[i]);
                if (door != null)
                {
                    // Each loaded record gets a new guid, so guids are not stable between editor
                    // sessions.
                    door.guid = System.Guid.NewGuid().ToString();
                    doorDataList.Add(door);
                }
                else
                {
                    CatDebugger.LogError(string.Format("关卡数据有错误，无法加载门数据,Id:{0}！ ", sData.doorIds[i]));
                }

            }

            // Here only the door, and below the trigger, delete queues are cleared; the queues of
            // the other types keep what they held.
            delete_doorList.Clear();

            for (i = 0; i < sData.triggerIds.Count; i++)
            {
                TriggerData trigger = dataService.Find<TriggerData>(sData.triggerIds[i]);
                if (trigger != null)
                {
                    trigger.guid = System.Guid.NewGuid().ToString();
                    triggerDataList.Add(trigger);

                    // Enter and complete event ids are resolved into event objects appended to the
                    // trigger's event lists. The id lists are then cleared, so after loading the
                    // trigger carries its events only as objects.
                    for (int j = 0; j < trigger.EnterEventIDs.Count; j++)
                    {
                        TriggerEventData triggerEvent = dataService.Find<TriggerEventData>(trigger.EnterEventIDs[j]);
                        if (triggerEvent != null)
                            trigger.EnterEvents.Add(triggerEvent);
                        else
                        {
                            CatDebugger.LogError(string.Format("关卡数据有错误，无法加载地图触发器事件,Id:{0}！ ", trigger.EnterEventIDs[j]));
                        }
                    }
                    trigger.EnterEventIDs.Clear();
                    for (int j = 0; j < trigger.CompleteEventIDs.Count; j++)
                    {
                        TriggerEventData triggerEvent = dataService.Find<TriggerEventData>(trigger.CompleteEventIDs[j]);
                        if (triggerEvent != null)
                            trigger.CompleteEvents.Add(triggerEvent);
                        else
                        {
                            CatDebugger.LogError(string.Format("关卡数据有错误，无法加载地图触发器事件,Id:{0}！ ", trigger.CompleteEventIDs[j]));
                        }
                    }
                    trigger.CompleteEventIDs.Clear();
                }
                else
                {
                    CatDebugger.LogError(string.Format("关卡数据有错误，无法加载地图触发器数据,Id:{0}！ ", sData.triggerIds[i]));
                }
            }

            delete_triggerList.Clear();

            for (i = 0; i < sData.unitDataIds.Count; i++)
            {
                UnitData unit = dataService.Find<UnitData>(sData.unitDataIds[i]);
                if (unit != null)
                {
                    unit.guid = System.Guid.NewGuid().ToString();
                    unitDataList.Add(unit);
                }
                else
                {
                    CatDebugger.LogError(string.Format("关卡数据有错误，无法加载刷怪数据,Id:{0}！ ", sData.unitDataIds[i]));
                }
            }
            // Unit events are appended to sData.UnitEvents, which SaveStageData later walks to
            // rebase and save them.
            for (i = 0; i < sData.UnitEventIDs.Count; i++)
            {
                UnitEventData unitEvent = dataService.Find<UnitEventData>(sData.UnitEventIDs[i]);

                if (unitEvent != null)
                {
                    sData.UnitEvents.Add(unitEvent);
                }
                else
                {
                    CatDebugger.LogError(string.Format("关卡数据有错误，无法加载Boss事件数据,Id:{0}！ ", sData.UnitEventIDs[i]));
                }
            }

            //是否载入导航系统路径数组
            string[] s;
            List<Vector3> aPointList = new List<Vector3>();
            // Each "x|z" entry becomes (x, 0, z). float.Parse throws on a malformed entry, and
            // nothing in this method catches that.
            for (i = 0; i < sData.wayPoints.Count; i++)
            {
                s = sData.wayPoints[i].Split(new char[] { '|' });
                aPointList.Add(new Vector3(float.Parse(s[0]), 0.0f, float.Parse(s[1])));
            }
            WayPoints = aPointList.ToArray();

            

            for (i = 0; i < sData.trapIdList.Count; i++)
            {
                StageTrapData trapData = dataService.Find<StageTrapData>(sData.trapIdList[i]);
                if (trapData != null)
                {
                    trapData.guid = System.Guid.NewGuid().ToString();
                    trapDataList.Add(trapData);
                }
                else
                {
                    CatDebugger.LogError(string.Format("陷阱数据有错误，无法加载刷怪数据,Id:{0}！ ", sData.trapIdList[i]));
                }
            }
            for (i = 0; i < sData.sceneBuffIdList.Count; i++)
            {
                StageSceneBuffData sceneBuffData = dataService.Find<StageSceneBuffData>(sData.sceneBuffIdList[i]);
                if (sceneBuffData != null)
                {
                    sceneBuffData.guid = System.Guid.NewGuid().ToString();
                    SceneBuffDataList.Add(sceneBuffData);
                }
                else
                {
                    CatDebugger.LogError(string.Format("神符数据有错误，无法加载神符数据数据,Id:{0}！ ", sData.sceneBuffIdList[i]));
                }
            }
            for (i = 0; i < sData.navigationPathIdList.Count; i++)
            {
                NavigationPathData navigationPathData = dataService.Find<NavigationPathData>(sData.navigationPathIdList[i]);
                if (navigationPathData != null)
                {
                    // Navigation paths are the only loaded records that keep their stored guid.
                    navigationPathDataList.Add(navigationPathData);
                }
                else
                {
                    CatDebugger.LogError(string.Format("自动导航路径数据有错误，无法加载自动导航路径数据,Id:{0}！ ", sData.navigationPathIdList[i]));
                }
            }
           for (i = 0; i < sData.TornadoIdList.Count; i++)
            {
                TornadoData tornadoData = dataService.Find<TornadoData>(sData.TornadoIdList[i]);
                if (tornadoData != null)
                {
                    tornadoData.guid = System.Guid.NewGuid().ToString();
                    tornadoDataList.Add(tornadoData);
                }
                else
                {
                    CatDebugger.LogError(string.Format("龙卷风陷阱路径数据有错误，无法加载数据,Id:{0}！ ", sData.TornadoIdList[i]));
                }
            }
            for (i = 0; i < sData.PowderKegIdList.Count; i++)
            {
                PowderKegData data = dataService.Find<PowderKegData>(sData.PowderKegIdList[i]);
                if (data != null)
                {
                    data.guid = System.Guid.NewGuid().ToString();
                    powderKegDataList.Add(data);
                }
                else
                {
                    CatDebugger.LogError(string.Format("火药桶径数据有错误，无法加载数据,Id:{0}！ ", sData.PowderKegIdList[i]));
                }
            }
        }

        // Closing and clearing the flags run whether or not the stage was found.
        dataService.Close();
        needSaveStageData = false;
        needSaveDoor = false;
        needSaveTrigger = false;
        needSaveUnit = false;
    }


    /// <summary>
    /// Editor-only drawing: for each Special unit it draws a red line from PositionAfterBorn to
    /// Position, which shows where the unit moves after it appears.
    /// </summary>
    void OnDrawGizmos()
    {
        if (unitList != null)
        {
            Gizmos.color = Color.red;
            for (int i = 0; i < unitList.Count; i++)
            {
                if (unitList[i].data.ShowType == MonsterShowType.Special)
                {
                    Gizmos.DrawLine(unitList[i].data.PositionAfterBorn, unitList[i].data.Position);
                }
            }
        }
    }
    /// <summary>
    /// Returns the largest data.Id in the list, or 0 for an empty list or one with only negative
    /// ids. OnCreateNewStageObject calls it only on non-empty lists and adds 1 to the result.
    /// </summary>
    private int GetCurrentTriggerMaxIdIndex(List<MapTriggerDesigner> _triggerList)
    {
        int _stageId = 0;
        foreach (MapTriggerDesigner item in _triggerList)
        {
            if (_stageId <= item.data.Id)
            {
                _stageId = item.data.Id;
            }
        }
        return _stageId;
    }
    /// <summary>
    /// Uses the same maximum scan over doors. For ids 30001, 30004 and 30002 it returns 30004,
    /// which is then raised to 30005 for the new door.
    /// </summary>
    private int GetCurrentDoorMaxIdIndex(List<DoorDesigner> _doorList)
    {
        int _stageId = 0;
        foreach (DoorDesigner item in _doorList)
        {
            if (_stageId <= item.data.Id)
            {
                _stageId = item.data.Id;
            }
        }
        return _stageId;
    }
    /// <summary>
    /// Uses the same maximum scan over units. CopyCurrentStageObject also uses it, so copied units
    /// continue the same id sequence as placed ones.
    /// </summary>
    private int GetCurrentUnitMaxIdIndex(List<UnitDesigner> _unitList)
    {
        int _stageId = 0;
        foreach (UnitDesigner item in _unitList)
        {
            if (_stageId <= item.data.Id)
            {
                _stageId = item.data.Id;
            }
        }
        return _stageId;
    }

    /// <summary>
    /// Uses the same maximum scan over traps. The result feeds both the trap id and the trap's
    /// object name.
    /// </summary>
    private int GetCurrentStageTrapMaxIdIndex(List<StageTrapDesigner> _stageTrapList)
    {
        int _stageId = 0;
        foreach (StageTrapDesigner item in _stageTrapList)
        {
            if (_stageId <= item.data.Id)
            {
                _stageId = item.data.Id;
            }
        }
        return _stageId;
    }
    /// <summary>
    /// Uses the same maximum scan over scene buffs, whose id also forms their object name.
    /// </summary>
    private int GetCurrentStageSceneBuffMaxIdIndex(List<StageSceneBuffDesigner> _stageSceneBuffList)
    {
        int _stageId = 0;
        foreach (StageSceneBuffDesigner item in _stageSceneBuffList)
        {
            if (_stageId <= item.data.Id)
            {
                _stageId = item.data.Id;
            }
        }
        return _stageId;
    }
    /// <summary>
    /// Uses the same maximum scan, reading the lower-case id member that navigation path records
    /// use.
    /// </summary>
    private int GetCurrentNaviMaxIdIndex(List<NavigationPathDesigner> _naviList)
    {
        int _stageId = 0;
        foreach (NavigationPathDesigner item in _naviList)
        {
            if (_stageId <= item.data.id)
            {
                _stageId = item.data.id;
            }
        }
        return _stageId;
    }

    /// <summary>
    /// Uses the same maximum scan over tornadoes.
    /// </summary>
    private int GetCurrentTornadoMaxIdIndex(List<TornadoDesigner> _tornadoList)
    {
        int _stageId = 0;
        foreach (TornadoDesigner item in _tornadoList)
        {
            if (_stageId <= item.data.Id)
            {
                _stageId = item.data.Id;
            }
        }
        return _stageId;
    }
    /// <summary>
    /// Uses the same maximum scan over powder kegs.
    /// </summary>
    private int GetCurrentPowderKegMaxIdIndex(List<PowderKegDesigner> _powderKegList)
    {
        int _stageId = 0;
        foreach (PowderKegDesigner item in _powderKegList)
        {
            if (_stageId <= item.data.Id)
            {
                _stageId = item.data.Id;
            }
        }
        return _stageId;
    }

    public enum EditModel
    {
        None,
        Trap,
    }

    /// <summary>
    /// Duplicates a placed unit; only the Unit type is handled and other types are ignored. The
    /// copy gets a new id in this stage's sequence and a new guid, but takes actor, group, trigger
    /// link, types, scale and placement from copyTarget's UnitDesigner. copyTarget must carry a
    /// UnitDesigner, or the GetComponent reads throw.
    /// </summary>
    public void CopyCurrentStageObject(CatStageObjectType _type, GameObject _ob, GameObject copyTarget)
    {
        string guid = System.Guid.NewGuid().ToString();
        string prefabPath = _ob.name;
        switch (_type)
        {
            case CatStageObjectType.Unit:
                _ob.transform.SetParent(transform);

                UnitDesigner unitDesigner = UGUITool.AddMissingComponent<UnitDesigner>(_ob);

                if (unitList.Count == 0)
                {
                    // data.Id comes from this designer's stageData, while data.StageId is copied
                    // from the source unit below. A unit copied from another stage therefore keeps
                    // that stage's StageId.
                    unitDesigner.data.Id =   stageData.Id * 10000 + 1;
                }
                else
                {
                    unitDesigner.data.Id = GetCurrentUnitMaxIdIndex(unitList) + 1;
                }
                _ob.name = "_unit_#A#" + copyTarget.GetComponent<UnitDesigner>().ActorId.ToString() + "_#G#" + copyTarget.GetComponent<UnitDesigner>().GroupId.ToString() + "_" + unitDesigner.data.Id.ToString() + "_" + guid;
                unitDesigner.data.Name = _ob.name;
                unitDesigner.data.Prefab = prefabPath;
                unitDesigner.data.Position = copyTarget.GetComponent<UnitDesigner>().data.Position;
                unitDesigner.data.PositionAfterBorn = copyTarget.GetComponent<UnitDesigner>().data.PositionAfterBorn;
                unitDesigner.data.EulerAngles = copyTarget.GetComponent<UnitDesigner>().data.EulerAngles;
                unitDesigner.data.Scale = copyTarget.GetComponent<UnitDesigner>().data.Scale;
                unitDesigner.data.StageId = copyTarget.GetComponent<UnitDesigner>().data.StageId;
                unitDesigner.data.ScaleMultiple = copyTarget.GetComponent<UnitDesigner>().data.ScaleMultiple;
                unitDesigner.data.ShowType = copyTarget.GetComponent<UnitDesigner>().data.ShowType;
                unitDesigner.data.guid = guid;
                unitDesigner.data.Actortype = copyTarget.GetComponent<UnitDesigner>().data.Actortype;
                unitDesigner.data.FighterType = copyTarget.GetComponent<UnitDesigner>().data.FighterType;
                unitDesigner.data.materialType = copyTarget.GetComponent<UnitDesigner>().MaterialType;
                unitDesigner.data.ScaleMultiple = copyTarget.GetComponent<UnitDesigner>().data.ScaleMultiple;

                unitDesigner.data.ActorId = copyTarget.GetComponent<UnitDesigner>().ActorId;
                unitDesigner.data.GroupId = copyTarget.GetComponent<UnitDesigner>().GroupId;
                unitDesigner.data.MapTriggerId = copyTarget.GetComponent<UnitDesigner>().mapTriggerID;
                unitDesigner.Actortype = copyTarget.GetComponent<UnitDesigner>().Actortype;
                unitDesigner.FighterType = copyTarget.GetComponent<UnitDesigner>().FighterType;
                unitDesigner.MaterialType = copyTarget.GetComponent<UnitDesigner>().MaterialType;
                unitDesigner.ScaleMultiple = copyTarget.GetComponent<UnitDesigner>().ScaleMultiple;
                unitDesigner.stageDesigner = copyTarget.GetComponent<UnitDesigner>().stageDesigner;
                unitDesigner.ActorId = copyTarget.GetComponent<UnitDesigner>().ActorId;
                unitDesigner.GroupId = copyTarget.GetComponent<UnitDesigner>().GroupId;
                unitDesigner.mapTriggerID = copyTarget.GetComponent<UnitDesigner>().mapTriggerID;

                // This replaces the earlier SetParent(transform), so the copy sits beside its
                // source. localRotation is assigned after eulerAngles, so the source's local
                // rotation is the value that remains.
                _ob.transform.SetParent(copyTarget.transform.parent);
                _ob.transform.position = copyTarget.transform.localPosition;
                _ob.transform.localScale = copyTarget.transform.localScale;
                _ob.transform.eulerAngles = copyTarget.transform.eulerAngles;
                _ob.transform.localRotation = copyTarget.transform.localRotation;
                 
                // The copy joins unitList even though it is parented under the source's parent, so
                // it is saved with this stage.
                unitList.Add(unitDesigner);
                
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Reads the actor table text file from the project's ExternalResources folder, parses it with
    /// D2TableMgr, and appends each row's Id value to actorIdList. File.ReadAllText throws when the
    /// file is missing, which stops SaveStageData before anything is written.
    /// </summary>
    private void ActorIdRead()
    {
        Dictionary<string, Dictionary<string, string>> tableRecords = new Dictionary<string, Dictionary<string, string>>();
        string statePath = Application.dataPath + "/ExternalResources/refdata/actor.txt";
        string text = File.ReadAllText(statePath);

        tableRecords = D2TableMgr.LoadTableByText("actor", text, 2, 3);
        // An empty table is only logged. actorIdList may then stay empty, and the unit check in
        // SaveStageData flags no unit.
        if (tableRecords.Count <= 0)
        {
            Debug.LogError(string.Format("加载不到actor表的数据"));
        }

        //遍历所有
        foreach (string key in tableRecords.Keys)
        {
            //属性
            string id = null;
            // A row without an Id key leaves id null, and that null is still added. It never
            // matches a unit, because the check compares with Equals on the unit's text.
            tableRecords[key].TryGetValue("Id", out id);

            actorIdList.Add(id);
        }
        tableRecords.Clear();
        
    }
}

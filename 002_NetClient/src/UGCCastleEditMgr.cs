/*
 * Runs the castle edit session for a UGC map. EnterUGCCastleEdit stores the map, camp and business
 * object and creates the terrain and building managers. StartEdit then builds the close-up camera,
 * loads the terrain grid and opens the owner or opponent window, and ExitUGCCastleEdit undoes
 * those scene changes. Between those calls editState moves between None, Tile and TearDown. Tiling
 * and teardown go through the shared UGCMapModel first, and the scene object changes only when the
 * model accepts. gridBuildingDict maps grid indexes to placed buildings, and the nested
 * UGCBuildingResourceMgr pools building objects by id instead of destroying them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UGCCastleEditMgr : Singleton<UGCCastleEditMgr>
{
    public delegate void CastleEditHandler();

    /// <summary>
    /// 进入UGC编辑模式
    /// </summary>
    public event CastleEditHandler EditStartEvent;

    /// <summary>
    /// 建造捕获陷阱或者建筑的事件
    /// </summary>
    public event CastleEditHandler TileTrapEvent;

    /// <summary>
    /// 拆除了陷阱或者建筑的事件
    /// </summary>
    public event CastleEditHandler TearDownTrapEvent;

    /// <summary>
    /// Created once in EnterUGCCastleEdit and kept across sessions; its current terrain is whatever
    /// the last GetTerrain call loaded.
    /// </summary>
    private UGCEditTerrainMgr terrainMgr;

    /// <summary>
    /// Public so callers can reach the pool and its battle manager.
    /// </summary>
    public UGCBuildingResourceMgr buildingMgr;

    /// <summary>
    /// Decides the card mode, which window opens, and whether grid and tile calls act as the owner.
    /// </summary>
    private UGCCampAttr ugcCampAttr;
    /// <summary>
    /// 编辑模式
    /// </summary>
    private UGCEditState editState;

    private BoUGCItem boUGCItem;

    private UGCBiz ugcBiz;

    private int mapId = 0;
    private int mapLevel = 0;
    private int enemyIcon = 0;
    private string enemyName;

    /// <summary>
    /// Wall collider that StartEdit turns off, kept here so ExitUGCCastleEdit can turn it back on.
    /// </summary>
    MeshCollider collider = null;

    public UGCCampAttr UgcCampAttr
    {
        get { return ugcCampAttr; }
    }

    public UGCEditState EditState
    {
        get
        {
            return editState;
        }
    }

    /// <summary>
    /// Grid index to the building placed there; replacement and teardown read the entry for an
    /// index and then set it to null rather than removing the key.
    /// </summary>
    Dictionary<int, UGCBuilding> gridBuildingDict = new Dictionary<int, UGCBuilding>();

    public UGCBiz UgcBiz
    {
        get { return ugcBiz; }
    }

    public int MapId
    {
        get { return mapId; }
    }

    public int MapLevel
    {
        get { return mapLevel; }
    }

    public int EnemyIcon
    {
        get { return enemyIcon; }
    }

    public string EnemyName
    {
        get { return enemyName; }
    }

    /// <summary>
    /// Must run before StartEdit. The managers are created only on first use, so pools and the
    /// active terrain survive repeated sessions. Opponent icon and name are read only for the enemy
    /// camp; for the owner they keep their earlier values.
    /// </summary>
    public void EnterUGCCastleEdit(int _mapId, int _mapLevel, UGCCampAttr _campAttr, UGCBiz _ugcBiz)
    {
        if (buildingMgr == null)
        {
            buildingMgr = new UGCBuildingResourceMgr();
        }

        if (terrainMgr == null)
        {
            terrainMgr = new UGCEditTerrainMgr();
        }

        this.mapId = _mapId;
        this.mapLevel = _mapLevel;
        this.ugcCampAttr = _campAttr;
        this.ugcBiz = _ugcBiz;
        if (_campAttr == UGCCampAttr.enemy)
        {
            enemyIcon = ugcBiz.GetCurUGCSceneOppInfo().mIconId;
            enemyName = ugcBiz.GetCurUGCSceneOppInfo().mName;
        }
    }

    /// <summary>
    /// Reverses StartEdit: re-enables the wall collider, clears the grid, hides barrack and HQ
    /// controls, switches off the terrain's BoxCollider and destroys the close-up camera object.
    /// </summary>
    public void ExitUGCCastleEdit()
    {
        if (null != collider)
        {
            collider.enabled = true;
        }

        CastleTerrain terrain = GetCurTerrain();
        if (terrain != null)
        {
            terrain.DestroyGrid();
        }
        buildingMgr.CloseBarrackHQOptionCtrl();

        BoxCollider box = terrainMgr.GetCurTerrain().GetComponent<BoxCollider>();
        if(box)
        {
            box.enabled = false;
        }

        if (SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance != null && SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.gameObject)
        {
            UnityEngineExtends.Destroy(SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.gameObject);
        }

    }

    /// <summary>
    /// Call after EnterUGCCastleEdit, since it reads ugcCampAttr, ugcBiz, mapId and mapLevel set
    /// there.
    /// </summary>
    public void StartEdit()
    {
        GameObject go = GameObject.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_Map("UGC_CloseUp_Camera"));
        // Renamed so the instance no longer carries the "(Clone)" suffix Unity adds to
        // instantiated objects.
        go.name = "UGC_CloseUp_Camera";
        switch (ugcCampAttr)
        {
            case UGCCampAttr.owner:
                ugcBiz.SetCurMode(UGCCardSettingMode.UGCCardSettingDef);
                break;
            case UGCCampAttr.enemy:
                ugcBiz.SetCurMode(UGCCardSettingMode.UGCCardSettingAtk);
                break;
        }
        // GetTerrain also makes this terrain the current one, which every later GetCurTerrain call
        // relies on; the grid is shown in owner form only for the owner camp.
        CastleTerrain terrain = GetTerrain(mapId, mapLevel);
        terrain.ShowGrid(ugcCampAttr == UGCCampAttr.owner);
        SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.ResetState();
        CameraManager.UGCBuildingCamera.enabled = false;
        // Adds the mob layer to the close-up camera; EnterTearDownMode removes it and
        // ExitTearDownMode adds it back.
        CameraManager.UGCCloseUpCamera.cullingMask |= Layer.MobLayerMask;

        switch(ugcCampAttr)
        {
            case UGCCampAttr.owner:
                Singleton<UIWindowController>.Instance.OpenWindow("UGCPlayerEditWin", ugcBiz);
                break;
            case UGCCampAttr.enemy:
                Singleton<UIWindowController>.Instance.OpenWindow("UGCViewOpponentWin", ugcBiz);
                break;
        }
        // Each session starts with neither tiling nor teardown active.
        editState = UGCEditState.None;

        RefUGCSceneData scene = RefUGCSceneData.GetRefData(mapId, mapLevel);

        // The wall's MeshCollider is disabled while editing; if the wall or its collider is not
        // found, collider keeps its previous value.
        var wallObj = GameObject.Find(scene.WallPath);
        
        if (null != wallObj)
        {
            collider = wallObj.GetComponent<MeshCollider>();
            if(null != collider)
            {
                collider.enabled = false;
            }
        }
    }

    /// <summary>
    /// Delegates to the pool, which reuses or creates a building by type and trap id.
    /// </summary>
    public UGCBuilding GetUGCEditBuilding(int _index, UGC_BUILDING_TYPE _type, int _trapId)
    {
        return buildingMgr.GetUGCEditBuilding(_type, _trapId);
    }

    /// <summary>
    /// Overwrites any entry already held for the index.
    /// </summary>
    public void RecordBuildingIndex(int _index, UGCBuilding _building)
    {
        gridBuildingDict[_index] = _building;
    }

    public void RecycleEditBuilding(UGCBuilding _building)
    {
        buildingMgr.RecyleBuilding(_building);
    }

    /// <summary>
    /// 进入陷阱铺设模式
    /// </summary>
    public bool EnterTrapTileMode(int _id)
    {
        // Refused only while tearing down; calling it again from Tile just switches the
        // highlighted trap.
        if (editState == UGCEditState.TearDown)
        {
            CatDebugger.Log("正在拆除模式，无法进入铺放模式！");
            return false;
        }
        editState = UGCEditState.Tile;
        UGCItemTrap trap = ugcBiz.GetBoUGCItem().GetTrapById(_id);
        RefUGCTrap trapData = trap.GetRefData();
        // The grid highlights the cells that accept this trap's tile type, and turret colliders
        // are switched off while tiling.
        terrainMgr.GetCurTerrain().ShowPlaceabeGrid(trapData.tileType,_id);
        buildingMgr.CloseTurrentBoxCollider();
        return true;
    }

    /// <summary>
    /// 退出陷阱铺设模式
    /// </summary>
    public void ExitTrapTileMode()
    {
        // Returns to None and reverses EnterTrapTileMode. The grid is passed TYPE_NONE with id 0,
        // camera input is re-enabled, the selected trap is cleared with -1 and turret colliders
        // are reopened.
        editState = UGCEditState.None;
        terrainMgr.GetCurTerrain().ShowPlaceabeGrid(UGC_BUILDING_TYPE.TYPE_NONE,0);
        SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.IsAcceptInput = true;
        ugcBiz.SetCurSelectedTrap(-1);
        buildingMgr.OpenTurrentBoxCollider();
    }
    

    /// <summary>
    /// 铺设一个特定id的陷阱到指定position
    /// </summary>
    /// <param name="_trapId"></param>
    /// <param name="_position"></param>
    public bool TileTrap(int _index, int _trapId, Vector3 _position)
    {
        // Tiles a pooled trap building at a grid cell; ids of zero or below are rejected before
        // the model is touched.
        if (_trapId <= 0)
        {
            CatDebugger.Log("错误的陷阱ID！");
            return false;
        }

        bool CanReplace = false;

        UGCMapModel mapMSG = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();

        // If the cell can't take the id directly, the only other path is replacing the trap
        // already there. CanReplace records that choice for the cost check and the removal below.
        if(!mapMSG.CanTileId(_index,_trapId, ugcCampAttr == UGCCampAttr.owner))
        {
            CanReplace = CanReplaceTrap(_index, _trapId);
            if(!CanReplace)
            {
                CatDebugger.Log("这个位置无法放置！");
                return false;
            }
        }

        // Cost is checked before anything is removed, so a failed check leaves the cell and its
        // building as they were.
        if(!CheckTrapCost(mapMSG, _index, _trapId, CanReplace))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("TrapLimitTips"), 200, 1);
            return false;
        }

        // Replacement relies on gridBuildingDict holding the building recorded when this cell was
        // tiled. That building goes back to the pool, its Id is dismantled in the model, and the
        // entry is nulled.
        if(CanReplace && mapMSG.UnTile(_index))
        {
            buildingMgr.RecyleBuilding(gridBuildingDict[_index]);
            mapMSG.Dismantle(gridBuildingDict[_index].Id);
            gridBuildingDict[_index] = null;
        }

        //如果实例化并放置成功
        if (mapMSG.Tile(_index, _trapId, ugcCampAttr == UGCCampAttr.owner))
        {
            // Only after the model accepts the tile is a pooled building fetched, recorded under
            // the index, parented to the terrain and initialized at the given position.
            UGCItemTrap trap = ugcBiz.GetBoUGCItem().GetTrapById(_trapId);
            RefUGCTrap trapData = trap.GetRefData();
            UGCBuilding building = GetUGCEditBuilding(_index, trapData.tileType, _trapId);
            RecordBuildingIndex(_index, building);
            building.transform.SetParent(terrainMgr.GetCurTerrain().transform);
            building.Initialize(trapData.tileType, _trapId, _position,_index);
            terrainMgr.GetCurTerrain().SetUGCGridSignActive(_index, UGCGridSign.SignState.Replace);
            FMODBankManager.GetInstances().PlayOneShot("event:/ui/button/B_trap", Vector3.zero);
            // When no more of this trap can be set, tile mode ends on its own before listeners are
            // told.
            if(trap.mCanSetNum.Value <= 0)
            {
                ExitTrapTileMode();
            }
            if (null != TileTrapEvent)
            {
                TileTrapEvent();
            }
            return true;
        }
        else
        {
            CatDebugger.Log("已经没有多余的陷阱！");
            return false;
        }
    }

    /// <summary>
    /// Runs the same checks in the same order as the other overload, but places a building the
    /// caller already holds instead of fetching one from the pool. It keeps ugcBattleManager in
    /// step by removing the replaced trap and adding the new one, and it does not leave tile mode
    /// when the count runs out.
    /// </summary>
    public bool TileTrap(int _index, int _trapId, UGCBuilding _building, Vector3 _position)
    {
        if (_trapId <= 0)
        {
            CatDebugger.Log("错误的陷阱ID！");
            return false;
        }

        bool CanReplace = false;

        UGCMapModel mapMSG = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();

        if (!mapMSG.CanTileId(_index, _trapId, ugcCampAttr == UGCCampAttr.owner))
        {
            CanReplace = CanReplaceTrap(_index, _trapId);
            if (!CanReplace)
            {
                CatDebugger.Log("这个位置无法放置！");
                return false;
            }
        }

        if (!CheckTrapCost(mapMSG, _index, _trapId, CanReplace))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("TrapLimitTips"),200,1);
            return false;
        }

        if (CanReplace && mapMSG.UnTile(_index))
        {
            buildingMgr.RecyleBuilding(gridBuildingDict[_index]);
            mapMSG.Dismantle(gridBuildingDict[_index].Id);
            // The replaced building is still read here after being recycled and dismantled, so its
            // dictionary entry must stay set until the battle manager has been told.
            buildingMgr.ugcBattleManager.RemoveTrap(_index, gridBuildingDict[_index].ugcBuilding);
            gridBuildingDict[_index] = null;
        }

        //如果实例化并放置成功
        if (mapMSG.Tile(_index, _trapId, ugcCampAttr == UGCCampAttr.owner))
        {
            UGCItemTrap trap = ugcBiz.GetBoUGCItem().GetTrapById(_trapId);
            RefUGCTrap trapData = trap.GetRefData();
            _building.transform.SetParent(terrainMgr.GetCurTerrain().transform);
            _building.Initialize(trapData.tileType, _trapId, _position, _index);
            terrainMgr.GetCurTerrain().SetUGCGridSignActive(_index, UGCGridSign.SignState.Replace);
            RecordBuildingIndex(_index, _building);
            // The battle manager gets the new trap only after the building is initialized and
            // recorded.
            buildingMgr.ugcBattleManager.AddNewTrap(_index, _building.ugcBuilding);
            FMODBankManager.GetInstances().PlayOneShot("event:/ui/button/B_trap", Vector3.zero);
            if (null != TileTrapEvent)
            {
                TileTrapEvent();
            }
            return true;
        }
        else
        {
            CatDebugger.Log("已经没有多余的陷阱！");
            return false;
        }
    }

    /// <summary>
    /// Cost check made before anything is removed; a trap being replaced is left out of the total
    /// for the check, as CanReplace does on the edit handle, and put back at once.
    /// </summary>
    private bool CheckTrapCost(UGCMapModel mapMSG, int _index, int _trapId, bool _replace)
    {
        // Example: replacing trap 7 on cell 12 with trap 9. UnTile(12) on the edit handle returns
        // 7, CheckTrapTotalCost(9) runs without trap 7 counted, and Tile(12, 7, true) puts it
        // back. An oldId of -1 means nothing was taken out, so nothing is restored.
        UGCBaseEditMap mapEdit = mapMSG.GetUGCMapEditHandle();
        int oldId = _replace ? mapEdit.UnTile(_index) : -1;
        bool ok = mapMSG.CheckTrapTotalCost(_trapId);
        if (oldId != -1) mapEdit.Tile(_index, oldId, true);
        return ok;
    }

    /// <summary>
    /// Asks the model's edit handle, not the map model itself, whether the trap at this cell may be
    /// swapped for _trapId.
    /// </summary>
    public bool CanReplaceTrap(int _index, int _trapId)
    {
        UGCMapModel mapMSG = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
        UGCBaseEditMap mapEdit = mapMSG.GetUGCMapEditHandle();
        return mapEdit.CanReplace(_index, _trapId);
    }

    /// <summary>
    /// 进入拆除模式
    /// </summary>
    public void EnterTearDownMode()
    {
        // Tile mode must be exited first and a second entry is ignored, so the camera and collider
        // changes below run once per teardown session.
        if (editState == UGCEditState.Tile)
        {
            CatDebugger.Log("you must exit from tile mode first！");
            return;
        }
        if (editState == UGCEditState.TearDown)
        {
            CatDebugger.Log("you are already in tear down mode");
            return;
        }

        // Grays the background, turns on the building camera and hides the mob layer from the
        // close-up camera; ExitTearDownMode undoes each of these.
        SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.EnterBgGrayMode();
        CameraManager.UGCBuildingCamera.enabled = true;
        CameraManager.UGCCloseUpCamera.cullingMask &= ~Layer.MobLayerMask;
        buildingMgr.CloseTurrentBoxCollider();
        buildingMgr.CloseBarrackHQOptionCtrl();
        editState = UGCEditState.TearDown;
    }

    /// <summary>
    /// 退出拆除模式
    /// </summary>
    public void ExitTearDownMode()
    {
        // Only valid in TearDown; otherwise nothing changes.
        if (editState != UGCEditState.TearDown)
        {
            CatDebugger.Log("you are not  in tear down mode");
            return;
        }
        SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.ExitBgGrayMode();
        CameraManager.UGCBuildingCamera.enabled = false;
        CameraManager.UGCCloseUpCamera.cullingMask |= Layer.MobLayerMask;
        buildingMgr.OpenTurrentBoxCollider();
        editState = UGCEditState.None;
    }

    /// <summary>
    /// Removes the building at a cell only in teardown mode, and only when the model's UnTile
    /// reports something was there. The pool, the model, the battle manager and gridBuildingDict
    /// are then updated in the same order as a replacement.
    /// </summary>
    public void TearDownTrap(int _index)
    {
        if (editState != UGCEditState.TearDown)
        {
            CatDebugger.Log("you are not  in tear down mode");
            return;
        }
        UGCMapModel mapMSG = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
        if (mapMSG.UnTile(_index))
        {
            buildingMgr.RecyleBuilding(gridBuildingDict[_index]);
            mapMSG.Dismantle(gridBuildingDict[_index].Id);
            buildingMgr.ugcBattleManager.RemoveTrap(_index, gridBuildingDict[_index].ugcBuilding);
            gridBuildingDict[_index] = null;
            FMODBankManager.GetInstances().PlayOneShot("event:/ui/button/B_shovel", Vector3.zero);
            if (null != TearDownTrapEvent)
            {
                TearDownTrapEvent();
            }
        }
        else
        {
            CatDebugger.Log("There is nothing to untile!");
        }
    }

    /// <summary>
    /// Reloads the terrain from scene data on every call and makes it current; it expects the
    /// ground object named by the scene data to exist in the scene.
    /// </summary>
    public CastleTerrain GetTerrain(int _mapId,int _mapLevel)
    {
        return terrainMgr.GetTerrain(_mapId,_mapLevel);
    }

    /// <summary>
    /// Returns the terrain from the last GetTerrain call, or null if GetTerrain has not run yet.
    /// </summary>
    public CastleTerrain GetCurTerrain()
    {
        return terrainMgr.GetCurTerrain();
    }

    /// <summary>
    /// 地形管理器
    /// 管理地图
    /// </summary>
    private class UGCEditTerrainMgr
    {
        /// <summary>
        /// Set by GetTerrain and returned by GetCurTerrain.
        /// </summary>
        private CastleTerrain activedTerrain;

        public UGCEditTerrainMgr()
        {
        }

        public CastleTerrain GetTerrain(int _mapId,int _mapLevel)
        {
            RefUGCSceneData scene = RefUGCSceneData.GetRefData(_mapId, _mapLevel);
            GameObject gameObj = GameObject.Find(scene.GoundPath);
            CastleTerrain terrain =gameObj.AddMissingComponent<CastleTerrain>();
            // Init runs on every call, even for a terrain that was loaded before.
            terrain.Init(_mapId, _mapLevel);
            activedTerrain = terrain;
            return terrain;
        }

        public CastleTerrain GetCurTerrain()
        {
            return activedTerrain;
        }
    }

    //角色建筑实例池
    public class UGCBuildingResourceMgr
    {

        /// <summary>
        /// Parent for pooled, inactive buildings, created on first access through Container.
        /// </summary>
        private GameObject container;
        private GameObject Container
        {
            get
            {
                if (container == null)
                {
                    container = new GameObject();
                }
                return container;
            }
        }

        /// <summary>
        /// Creates the underlying building bodies. It must be assigned before any building is
        /// instantiated, since InstantiateTrapBuilding calls it directly.
        /// </summary>
        public NewUGCBattleManager ugcBattleManager;

        //直接使用NewUGCBuilding显示模型 NewUGCBuilding.ActorCache指代GameObject
        public Dictionary<int, List<UGCBuilding>> trapBuildingPool = new Dictionary<int, List<UGCBuilding>>();
        /// <summary>
        /// Pools are keyed by trap or barrack id, and each used list holds the buildings currently
        /// handed out for its category. Barracks and HQs share one pool and one used list.
        /// </summary>
        public List<UGCBuilding> usedTrapList = new List<UGCBuilding>();
        public Dictionary<int, List<UGCBuilding>> turrentBuildingPool = new Dictionary<int, List<UGCBuilding>>();
        public List<UGCBuilding> usedTurrentList = new List<UGCBuilding>();
        public Dictionary<int, List<UGCBuilding>> barrackBuildingPool = new Dictionary<int, List<UGCBuilding>>();
        public List<UGCBuilding> usedBarrackList = new List<UGCBuilding>();

        public UGCBuildingResourceMgr()
        {
        }

        /// <summary>
        /// In attack mode, trap and turret data are read from the current opponent's items;
        /// otherwise they come from the player's own items. Barracks and HQs take their data from
        /// RefBarrack instead. Each case resolves the actor's ModelId for instantiation.
        /// </summary>
        public UGCBuilding GetUGCEditBuilding(UGC_BUILDING_TYPE _type, int _Id)
        {
            int modelId = 0;
            Dictionary<int, List<UGCBuilding>> pool = null;
            List<UGCBuilding> usedList = null;
            UGCMapModel model = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
            BoUGCItem boUGCItem;

            if (Singleton<UGCCastleEditMgr>.Instance.UgcBiz.GetCurMode() == UGCCardSettingMode.UGCCardSettingAtk)
            {
                boUGCItem = model.GetBoUGCItem(BoUGCItemType.CurOpponent);
            }
            else
            {
                boUGCItem = model.GetBoUGCItem(BoUGCItemType.ME);
            }

            switch (_type)
            {
                case UGC_BUILDING_TYPE.TYPE_TRAP:
                    pool = trapBuildingPool;
                    usedList = usedTrapList;
                    UGCItemTrap trap = boUGCItem.GetTrapById(_Id);
                    RefUGCTrap trapData = trap.GetRefData();
                    modelId = RefActor.GetRefData(trapData.actorID).ModelId;
                    break;
                case UGC_BUILDING_TYPE.TYPE_TURRENT:
                    pool = turrentBuildingPool;
                    usedList = usedTurrentList;
                    UGCItemTrap turrent = boUGCItem.GetTrapById(_Id);
                    RefUGCTrap turrentData = turrent.GetRefData();
                    modelId = RefActor.GetRefData(turrentData.actorID).ModelId;
                    break;
                case UGC_BUILDING_TYPE.TYPE_BARRACK:
                case UGC_BUILDING_TYPE.TYPE_DEFEND_HQ:
                    pool = barrackBuildingPool;
                    usedList = usedBarrackList;
                    RefBarrack barrack = RefBarrack.GetRefData(_Id);
                    modelId = RefActor.GetRefData(barrack.actorId).ModelId;
                    break;
                default:
                    CatDebugger.Log("目前没有这种类型的建筑");
                    break;
            }
            UGCBuilding building = null;
            List<UGCBuilding> newList = null;
            // The first request for an id creates an empty list and builds a new object. Later
            // requests drop destroyed entries, then reuse the first pooled building, or build a
            // new one when the list is empty.
            if (!pool.TryGetValue(_Id,out newList))
            {
                
                pool[_Id] = new List<UGCBuilding>();
                building = InstantiateTrapBuilding(modelId, _type);
            }
            else
            {
                newList.RemoveAll(new Predicate<UGCBuilding>(Predicate));
                if (newList.Count > 0)
                {
                    building = pool[_Id][0];
                    pool[_Id].RemoveAt(0);
                }
                else
                {
                    building = InstantiateTrapBuilding(modelId, _type);
                }

            }
            // Every handed-out building, new or reused, is tracked in its category's used list and
            // activated.
            usedList.Add(building);
            building.gameObject.SetActive(true);

            return building;
        }

        /// <summary>
        /// Walks each used list from the end, which keeps the loops valid if Recycle removes
        /// entries from those lists.
        /// </summary>
        public void RecyleAllBuilding()
        {
            for (int i = usedTrapList.Count - 1; i >= 0; i--)
            {
                usedTrapList[i].Recycle();
            }

            for (int i = usedTurrentList.Count - 1; i >= 0; i--)
            {
                usedTurrentList[i].Recycle();
            }

            for (int i = usedBarrackList.Count - 1; i >= 0; i--)
            {
                usedBarrackList[i].Recycle();
            }
        }

        /// <summary>
        /// Moves a building from its used list back to the pool under its Id, reparents it under
        /// the container and deactivates it.
        /// </summary>
        public void RecyleBuilding(UGCBuilding _ugcBuilding)
        {
            Dictionary<int, List<UGCBuilding>> pool = null;
            List<UGCBuilding> usedList = null;
            switch (_ugcBuilding.Type)
            {
                case UGC_BUILDING_TYPE.TYPE_TRAP:
                    pool = trapBuildingPool;
                    usedList = usedTrapList;
                    break;
                case UGC_BUILDING_TYPE.TYPE_TURRENT:
                    pool = turrentBuildingPool;
                    usedList = usedTurrentList;
                    break;
                case UGC_BUILDING_TYPE.TYPE_BARRACK:
                case UGC_BUILDING_TYPE.TYPE_DEFEND_HQ:
                    pool = barrackBuildingPool;
                    usedList = usedBarrackList;
                    break;
            }
            int modelId = _ugcBuilding.Id;
            usedList.Remove(_ugcBuilding);
            List<UGCBuilding> newList = null;
            if (pool.TryGetValue(modelId, out newList))
            {
                newList.Add(_ugcBuilding);
            }
            else
            {
                pool[modelId] = new List<UGCBuilding>();
            }
            _ugcBuilding.transform.SetParent(Container.transform);
            _ugcBuilding.gameObject.SetActive(false);
        }

        /// <summary>
        /// Only entries that are UGCEditTurret are affected; OpenTurrentBoxCollider does the
        /// reverse.
        /// </summary>
        public void CloseTurrentBoxCollider()
        {
            UGCEditTurret turrent = null;
            for (int i = 0; i < usedTurrentList.Count; ++i)
            {
                turrent = usedTurrentList[i] as UGCEditTurret;
                if (turrent != null)
                {
                    turrent.CloseBoxCollider();
                }
            }
        }

        public void OpenTurrentBoxCollider()
        {
            UGCEditTurret turrent = null;
            for (int i = 0; i < usedTurrentList.Count; ++i)
            {
                turrent = usedTurrentList[i] as UGCEditTurret;
                if (turrent != null)
                {
                    turrent.OpenBoxCollider();
                }
            }
        }

        /// <summary>
        /// The barrack list holds both barracks and HQs, so each entry is tried as either type.
        /// </summary>
        public void CloseBarrackHQOptionCtrl()
        {
            UGCEditBarrack barrack = null;
            UGCEditHQ hq = null;
            for (int i = 0; i < usedBarrackList.Count; ++i)
            {
                barrack = usedBarrackList[i] as UGCEditBarrack;
                if (barrack != null)
                {
                    barrack.HideOptionCtrl();
                }
                else
                {
                    hq = usedBarrackList[i] as UGCEditHQ;
                    if (hq != null)
                    {
                        hq.HideOptionCtrl();
                    }
                }
            }
        }

        /// <summary>
        /// Pairs a NewUGCBuilding body with an edit component on its ActorCache, chosen by type,
        /// and links the two both ways. The result is parked inactive under the container until
        /// GetUGCEditBuilding activates it.
        /// </summary>
        private UGCBuilding InstantiateTrapBuilding(int _modelId, UGC_BUILDING_TYPE _type)
        {
            UGCBuilding building = null;

            NewUGCBuilding body = ugcBattleManager.InstantiateTrapBuilding(_type, _modelId);

            switch (_type)
            {
                case UGC_BUILDING_TYPE.TYPE_TRAP:
                    building = body.ActorCache.AddMissingComponent<UGCEditTrap>();
                    break;
                case UGC_BUILDING_TYPE.TYPE_TURRENT:
                    building = body.ActorCache.AddMissingComponent<UGCEditTurret>();
                    break;
                case UGC_BUILDING_TYPE.TYPE_BARRACK:
                    building = body.ActorCache.AddMissingComponent<UGCEditBarrack>();
                    break;
                case UGC_BUILDING_TYPE.TYPE_DEFEND_HQ:
                    building = body.ActorCache.AddMissingComponent<UGCEditHQ>();
                    break;
                default:
                    building = body.ActorCache.AddMissingComponent<UGCBuilding>();
                    break;
            }
            building.transform.SetParent(Container.transform);
            body.editBuilding = building;
            building.ugcBuilding = body;
            building.gameObject.SetActive(false);
            return building;
        }

        /// <summary>
        /// Matches entries to purge from a pool; Unity's overloaded == makes a destroyed object
        /// compare equal to null.
        /// </summary>
        private bool Predicate(UGCBuilding _building)
        {
            if (_building == null || _building.gameObject == null)
            {
                return true;
            }
            return false;
        }
    }
}

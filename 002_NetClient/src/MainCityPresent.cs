/*
 * Builds, tracks and tears down the main-city building objects, and drives the camera close-up on
 * one of them. Building objects come from two paths: a prefab loaded for each building business
 * object, or ready GameObjects handed over keyed by list index. Both paths attach a controller,
 * initialise it and store it in buildingDict under the building id. Init hooks the biz creation
 * events, the camera's stop-rotation event and three messages, and UnInit removes the same set.
 * Upgrade and unlock messages replace a building by destroying its object and creating it again.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class MainCityPresent
{
    /// <summary>
    /// Maps a building id, the int value of BuildingType, to its live controller; both creation
    /// paths overwrite the entry for that id, so there is at most one controller per type.
    /// </summary>
    Dictionary<int, BuildingController> buildingDict = new Dictionary<int, BuildingController>();

    /// <summary>
    /// Set by LookAtBuilding and set back to BuildingType.None by both stop methods.
    /// </summary>
    BuildingType m_ViewingBuildingType;
    public BuildingType viewingBuildingType { get { return m_ViewingBuildingType; } }

    MainCityBiz biz;

    public MainCityPresent(MainCityBiz _biz)
    {
        biz = _biz;
    }

    public void Init()
    {
        // The handlers only see events raised after this subscription; buildings announced earlier
        // get no object from this class.
        biz.CreatBuildingEvent += CreatBuilding;
        biz.CreatBuildingByCombineMeshEvent += CreatBuildingByCombineMesh;
        // The camera manager may not exist yet; if so, resorting on camera stop is not hooked, and
        // UnInit applies the same check before unhooking.
        if (HomeCameraMgr.IsValid())
        {
            HomeCameraMgr.Instance.StopFromRotateEvent += ResortBuildingClickProcessor;
        }
        // Each message handler reads its arguments from a params object array; the handlers below
        // state the payload they expect.
        MsgSender.RegisterMsg(SendType.BuildingUpgradeComplete,OnUpgradeCompleted);
        MsgSender.RegisterMsg(SendType.BuildingWaitForUnLock,  OnBuildingWaitForActive);
        MsgSender.RegisterMsg(SendType.BuildingUnLock, OnBuildingUnLock);
    }

    public void UnInit()
    {
        // Mirrors Init one for one, so the same handlers are removed from biz, the camera manager
        // and MsgSender.
        biz.CreatBuildingEvent -= CreatBuilding;
        biz.CreatBuildingByCombineMeshEvent -= CreatBuildingByCombineMesh;

        if (HomeCameraMgr.IsValid())
        {
            HomeCameraMgr.Instance.StopFromRotateEvent -= ResortBuildingClickProcessor;
        }

        MsgSender.UnregisterMsg(SendType.BuildingUpgradeComplete,OnUpgradeCompleted);
        MsgSender.UnregisterMsg(SendType.BuildingWaitForUnLock, OnBuildingWaitForActive);
        MsgSender.UnregisterMsg(SendType.BuildingUnLock, OnBuildingUnLock);
    }

    public BuildingController GetBuilding(BuildingType _type)
    {
        int index = (int)_type;
        BuildingController building = null;
        // TryGetValue leaves building null for a type with no controller, so this returns null
        // instead of throwing, unlike the view methods below, which index buildingDict directly.
        buildingDict.TryGetValue(index, out building);
        return building;
    }

    public void LookAtBuilding(BuildingType _type, System.Action _callBack = null)
    {
        // Blocks camera input for the close-up; both stop methods set it back to true.
        HomeCameraMgr.Instance.IsAcceptOperation = false;
        // The building must already have a controller, because the dictionary indexer throws
        // KeyNotFoundException for a missing key.
        BuildingController building = buildingDict[(int)_type];
        // The callback goes to the controller's View, which decides when it runs.
        building.View(_callBack);
        Singleton<UIWindowController>.Instance.CloseWindow("MainWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("ResourceWin",true);
        // The observe flag and ambience are only touched when the current stage is a MainStage;
        // for any other stage the cast gives null and this part is skipped.
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (mainStage != null)
        {
            mainStage.IsOberveBuilding = true;
            mainStage.PauseAmbienceSound();
        }

        if (CameraManager.MainCityCamera != null)
        {
            CameraManager.MainCityCamera.enabled = true;
        }
        UIRootTwoD.Instance.HideMainCityBubble();
        UIRootTwoD.Instance.HideBuildingName();
        // Recorded after all the view setup calls above have run.
        m_ViewingBuildingType = _type;

    }

    /// <summary>
    /// Undoes LookAtBuilding and also resets the weather shadow strength; the two windows closed on
    /// entry are not reopened here.
    /// </summary>
    public void StopLookAtBuilding(BuildingType _type, System.Action _callBack)
    {
        HomeCameraMgr.Instance.IsAcceptOperation = true;
        BuildingController building = buildingDict[(int)_type];
        building.StopView(_callBack);
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (mainStage != null)
        {
            mainStage.IsOberveBuilding = false;
            mainStage.PlayAmbienceSound();
        }
        UIRootTwoD.Instance.ShowMainCityBubble();
        UIRootTwoD.Instance.ShowBuildingName();
        CityWeatherManager.Instance.ResetShadowStrength();
        m_ViewingBuildingType = BuildingType.None;
    }

    /// <summary>
    /// Leaves the close-up without the controller's StopView: the camera manager resets the camera
    /// at once and no callback is taken.
    /// </summary>
    public void StopLookAtBuildingImmediately(BuildingType _type)
    {
        HomeCameraMgr.Instance.IsAcceptOperation = true;
        BuildingController building = buildingDict[(int)_type];
        HomeCameraMgr.Instance.CameraObserveBuildingResetImmediately();
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (mainStage != null)
        {
            mainStage.IsOberveBuilding = false;
            mainStage.PlayAmbienceSound();
        }
        UIRootTwoD.Instance.ShowMainCityBubble();
        UIRootTwoD.Instance.ShowBuildingName();
        CityWeatherManager.Instance.ResetShadowStrength();
        m_ViewingBuildingType = BuildingType.None;
    }

    void CreatBuilding(BuildingBase _buildingBiz)
    {

        // Buildings are only created while the current stage is a MainStage; in any other stage
        // the request is dropped and no dictionary entry is made.
        MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (stage == null)
        {
            return;
        }
        // A building whose info ID is 7 is skipped, so it never gets an object or a dictionary
        // entry.
        if (_buildingBiz.buildingInfo.ID == 7)
        {
            return;
        }
        int buildingId = _buildingBiz.buildingData.buildingId;
        int level = _buildingBiz.buildingData.level.Value;
        // The rank key is built from building id and level; the rank row gives the prefab name
        // used both to load the asset and to name the object.
        int key = CatMathUtil.GetBuildingRankKey(buildingId, level);
        RefNormalBuildingRank rank = RefNormalBuildingRank.GetRefData(key);
        GameObject buildingAsset = null;
        GameObject go = null;

        buildingAsset = Singleton<LocalAssetMgr>.Instance.Load_Map(rank.PrefabName);
        // If the prefab for this rank fails to load and level is above 0, the prefab of the rank
        // row at key minus one is tried; at level 0 there is no second attempt.
        if (buildingAsset == null && level > 0)
        {
            buildingAsset = Singleton<LocalAssetMgr>.Instance.Load_Map(RefNormalBuildingRank.GetRefData(key-1).PrefabName);
        }

        // With no asset at all, the failure is logged and an empty GameObject is created instead,
        // so the building still gets a controller and a dictionary entry.
        if (buildingAsset == null)
        {
            CatDebugger.Log(string.Format("{0} {1}级资源无法获得，请联系<color=yellow>{2}</color>检查配置表和资源!",(BuildingType)buildingId,level,"李明"));
            go = new GameObject();
        }
        else
        {
            // Each call instantiates a new copy of the prefab.
            go = Object.Instantiate(buildingAsset);
        }

        BuildingController controller = null;
        BuildingType btype = (BuildingType)buildingId;
        // The types listed here get their own controller subclass; every other type gets the plain
        // BuildingController.
        switch (btype)
        {
            case BuildingType.HeroHall:
                controller = go.AddMissingComponent<HeroHallController>();
                break;

            case BuildingType.ActivityHall:
                controller = go.AddMissingComponent<ActivityController>();
                break;

            case BuildingType.Mail:
                controller = go.AddMissingComponent<MailBoxController>();
                break;

            case BuildingType.MysteryStore:
                controller = go.AddMissingComponent<MysteryStoreController>();
                break;

            case BuildingType.FloatIsland:
                controller = go.AddMissingComponent<FloatIslandController>();
                break;

            case BuildingType.Tavern:
                controller = go.AddMissingComponent<TavernController>();
                break;

            default:
                controller = go.AddMissingComponent<BuildingController>();
                break;
        }

        if (controller != null)
        {
            controller.Init(_buildingBiz);
            // This overwrites any earlier controller for the id without destroying its object,
            // which is why the message handlers call DestroyBuilding before CreatBuilding.
            buildingDict[buildingId] = controller;
            // Every building object ends up under the airship's transform.
            controller.transform.SetParentEx(AirShipController.Instance.transform, Vector3.zero, Quaternion.identity, Vector3.one);
            // Only the root object's layer is set here.
            controller.gameObject.layer = Layer.MainCityLayer;
            controller.gameObject.name = rank.PrefabName;
        }
    }



    /// <summary>
    /// Runs when the camera stops rotating. The keys are sorted by the distance from each
    /// controller's ViewPoint to the main-city camera, nearest first. Each click processor is then
    /// moved to sibling index 0 in that order, so the nearest ends at the highest index. Example:
    /// distances A 5, B 10, C 20 give the order A, B, C, and after the loop the siblings read C, B,
    /// A.
    /// </summary>
    public void ResortBuildingClickProcessor()
    {
        List<int> keys = new List<int>(buildingDict.Keys);
        keys.Sort((int a, int b) =>
        {
            BuildingController item1 = buildingDict[a];
            BuildingController item2 = buildingDict[b];
            float dis_1 =   Vector3.Distance(item1.ViewPoint.position, CameraManager.MainCityCamera.transform.position);
            float dis_2 =  Vector3.Distance(item2.ViewPoint.position, CameraManager.MainCityCamera.transform.position);

            if (dis_1 < dis_2)
                return - 1;
            return 1;
        });

        BuildingController buildingControl = null;
        for (int i = 0; i < keys.Count; i++)
        {
            buildingControl = buildingDict[keys[i]];
            buildingControl.SetClickProcessorSibling(0);
        }
    }

    /// <summary>
    /// Takes GameObjects that already exist, with no Instantiate, keyed by index into
    /// biz.GetBuildingBaseList() rather than by building id; the id read from that list entry
    /// becomes the dictionary key.
    /// </summary>
    void CreatBuildingByCombineMesh(Dictionary<int, GameObject> _goDic)
    {
        MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (stage == null)
        {
            return;
        }

        List<BuildingBase> buildingList = biz.GetBuildingBaseList();

        foreach (KeyValuePair<int,GameObject> item in _goDic)
        {
            // Each key must be a valid index into buildingList, since the list indexer throws
            // ArgumentOutOfRangeException otherwise.
            BuildingBase building = buildingList[item.Key];
            BuildingType btype = (BuildingType)(building.buildingData.buildingId);
            int level = building.buildingData.level.Value;
            int key = CatMathUtil.GetBuildingRankKey(btype, level);
            RefNormalBuildingRank rank = RefNormalBuildingRank.GetRefData(key);
            RefBuildingInfo bInfo = RefBuildingInfo.GetRefData((int)btype);      

            BuildingController controller = null;
            GameObject go = item.Value;
            // Only HeroHall and ActivityHall get a subclass on this path; the other types that
            // CreatBuilding gives their own controller get the plain BuildingController here.
            switch (btype)
            {
                case BuildingType.HeroHall:
                    controller = go.AddMissingComponent<HeroHallController>();
                    break;

                case BuildingType.ActivityHall:
                    controller = go.AddMissingComponent<ActivityController>();
                    break;

                default:
                    controller = go.AddMissingComponent<BuildingController>();
                    break;
            }

            if (controller != null)
            {
                controller.Init(building);
                // Uses the same key as CreatBuilding, so GetBuilding and the view methods find
                // objects from either path.
                buildingDict[(int)btype] = controller;
                controller.transform.SetParentEx(AirShipController.Instance.transform, Vector3.zero, Quaternion.identity, Vector3.one);
                controller.gameObject.layer = Layer.MainCityLayer;
                controller.gameObject.name = rank.PrefabName;
            }
        }
    }

    /// <summary>
    /// Does nothing when the id has no controller. Unity destroys the object at the end of the
    /// frame, but the entry is removed at once, so a CreatBuilding right after can store the new
    /// controller.
    /// </summary>
    void DestroyBuilding(BuildingData _data)
    {
        BuildingController building = null;
        buildingDict.TryGetValue(_data.buildingId, out building);
        if (building != null)
        {
            Object.Destroy(building.gameObject);
            buildingDict.Remove(_data.buildingId);
        }
    }


    void OnUpgradeCompleted(params object[] _objs)
    {
        // Expects _objs[0] to be a boxed int building type; any other payload fails the cast.
        int buildingType = (int)_objs[0];
        IMainCityData mcData = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>();
        BuildingData bData = mcData.GetBuildingData((BuildingType)buildingType);
        // Nothing happens when the persistent model has no data for this type; otherwise the
        // object is rebuilt so CreatBuilding loads the prefab for the current level.
        if (bData != null)
        {
            DestroyBuilding(bData);
            CreatBuilding(biz.GetBuildingBiz((BuildingType)buildingType));
            BuildingController go = GetBuilding((BuildingType)buildingType);
            // Checked because CreatBuilding can return without storing a controller, for example
            // outside a MainStage.
            if (go != null)
            {
                go.PlayUnLockSuccessEffect();
            }
        }
    }


    void OnBuildingUnLock(params object[] _objs)
    {
        // Same payload as OnUpgradeCompleted.
        int buildingType = (int)_objs[0];
        IMainCityData mcData = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>();
        BuildingData bData = mcData.GetBuildingData((BuildingType)buildingType);
        // The unlock-wait effect is stopped on the old controller before its object is destroyed;
        // the success effect then plays on the recreated one.
        GetBuilding((BuildingType)buildingType).StopUnLockEffect();
        DestroyBuilding(bData);
        CreatBuilding(biz.GetBuildingBiz((BuildingType)buildingType));
        GetBuilding((BuildingType)buildingType).PlayUnLockSuccessEffect();
    }

    void OnBuildingWaitForActive(params object[] _objs)
    {
        BuildingController go = null;
        // Expects _objs[0] to be a List<int> of building ids; ids without a controller are
        // skipped.
        List<int> types = (List<int>)_objs[0];
        for (int i = 0; i < types.Count; i++)
        {
            if (buildingDict.TryGetValue(types[i],out go))
            {
                go.ShowUnLock();
            }
        }
    }   
}

/*
 * Scene-side controller for one building. Init binds a BuildingBase, resolves the anchor
 * transforms, takes a pooled name label and click catcher, and hooks upgrade and bubble events.
 * Init must run before anything else, because every data property reads through the bound
 * building. Overhead bubbles live in a per-type dictionary, and only the one with the lowest enum
 * value is visible. Clicks are gated by a static input switch, guide state and a per-building
 * one-second cooldown. View and StopView move the camera, swap materials and toggle input.
 * OnDestroy returns pooled objects and unregisters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

public class BuildingController : MonoBehaviour
{
    public Transform ViewPoint;
    public Transform MountPoint;
    public Transform BottomPoint;

    private BuildingNameCtrl nameCtrl;
    private BuildingClickProcessor clickProcessor;

    private BuildingBase building;
    private Dictionary<BuildingBubble, BuildingSuspendedTipCtrl> bubbleDict;
    private Renderer[] rendererSet;
    private UnStableBuilding unStableBuilding;
    private StationBuilding stationBuilding;

    /// <summary>
    /// Shared by every building controller. The setter ignores attempts to turn input back on while
    /// a guide is running, so only the guided building stays clickable.
    /// </summary>
    private static bool isAllBuildingAcceptInput = true;
    public static bool IsAllBuildingAcceptInput
    {
        get
        {
            return isAllBuildingAcceptInput;
        }

        set
        {
            if (value && Singleton<GameGuideManager>.Instance.InGuiding)
            {
                return;
            }
            isAllBuildingAcceptInput = value;
        }
    }

    private List<IDisposable> bubbleSubscribe;
    private List<Vector3> posList;
    private List<Vector3> rotList;

    /// <summary>
    /// 建筑物类型信息记录 
    /// </summary>
    public BuildingType buildingType
    {
        get
        {
            return (BuildingType)building.buildingData.buildingId;
        }
    }
	/// <summary>
    /// 建筑物信息记录 
    /// </summary>
    protected BuildingData buildingData
    {
        get
        {
            return building.buildingData;
        }
    }
	/// <summary>
    /// 建筑引导档案 
    /// </summary>
    protected RefBuildingInfo buildingInfo
    {
        get
        {
            return building.buildingInfo;
        }
    }

    /// <summary>
    /// The guided building is always interactable. Any other building needs input enabled and the
    /// cooldown passed: a click accepted at time 10.0 sets allowClickTime to 11.0, so a click at
    /// 10.5 is ignored and one at 11.2 is accepted.
    /// </summary>
    protected bool IsInteractable
    {
        get
        {
            return 
                (Singleton<GameGuideManager>.Instance.CurrentBuilding == buildingType) //是引导建筑
                || (IsAllBuildingAcceptInput && Time.time > allowClickTime);    //没有引导 所有建筑开放交互
        }
    }

    private float allowClickTimeValue;
    public float allowClickTime
    {
        get
        {
            return allowClickTimeValue;
        }

        set
        {
            allowClickTimeValue = value;
        }
    }

    /// <summary>
    /// Init can run again on the same controller. The station-state handler is detached from the
    /// old data first, and the bubble dictionary is reused.
    /// </summary>
    public virtual void Init(BuildingBase _building)
    {
        if (building != null)
        {
            buildingData.BuildingStationStateChangeEvent -= OnCanGetStationAward;
        }
        building = _building;
        bubbleDict = bubbleDict ?? (bubbleDict = new Dictionary<BuildingBubble, BuildingSuspendedTipCtrl>());

        // 引导初始化        
        ViewPoint = ViewPoint ?? transform.Find("ViewPoint") ?? transform;
        // Each anchor keeps an inspector assignment, else a child with that name, else falls back
        // to the building's own transform.
        MountPoint = MountPoint ?? transform.Find("MountPoint") ?? transform;
        BottomPoint = BottomPoint ?? transform.Find("BottomPoint") ?? transform;

        //处理建筑建造动作 在建筑初始化时检查是否正在建造中
        if (buildingData.upGradeRemainTime.Value > 0)
        {
            // A building already under construction when it is bound starts its upgrade visuals
            // right away, not only when the upgrade message arrives.
            StartUpgradeBehavior();
        }
        //建筑名字

        if (RefFunctionOpen.IsFunctionOpen(39))
        {
            // The label is taken from the pool only once and reused on later Init calls. It exists
            // only when that function-open check passes, so nameCtrl may stay null.
            nameCtrl = nameCtrl ?? BuildingNameCtrlMgr.RequireBuildingNameCtrl();
            string nameBuild = GameMessage.GetLang(buildingInfo.Name);
            nameCtrl.Init(nameBuild, BottomPoint, Vector3.zero, buildingInfo.NameBubbleAlphaFadeRate);
            nameCtrl.gameObject.name = buildingInfo.Name;
        }
        //触控
        clickProcessor = clickProcessor ?? BuildingClickProcessorMgr.RequireBuildingClickProcessor();
        // The pooled click catcher sits at the bottom anchor and forwards clicks to ExcuteClick.
        clickProcessor.gameObject.name = buildingInfo.Name + "_ClickProcessor";
        clickProcessor.Init(BottomPoint);
        clickProcessor.SetClickCallBack(ExcuteClick);

        // Paired with the unregistration in OnDestroy.
        MsgSender.RegisterMsg(SendType.BuildingStartUpgrade, OnUpgradeStart);
        // Virtual, so subclasses add their own bubble handling after the base setup.
        RegBubbleProcessor();
    }

    /// <summary>
    /// Blocks input on all buildings and uses the alternate materials while the camera flies in.
    /// Camera paths are built once from config. Each list's length is the shortest of its three
    /// axis arrays: with 3 X, 3 Y and 2 Z entries, only two positions are built.
    /// </summary>
    public virtual void View(System.Action _callBack)
    {
        SwitchMaterial(false);
        IsAllBuildingAcceptInput = false;

        if (posList == null)
        {
            posList = new List<Vector3>();
            int posCount = Mathf.Min(buildingInfo.ViewPosX.Count, buildingInfo.ViewPosY.Count);
            posCount = Mathf.Min(posCount, buildingInfo.ViewPosZ.Count);
            for (int i = 0; i < posCount; i++)
            {
                posList.Add(new Vector3(buildingInfo.ViewPosX[i], buildingInfo.ViewPosY[i], buildingInfo.ViewPosZ[i]));
            }
        }

        if (rotList == null)
        {
            rotList = new List<Vector3>();
            int rotCount = Mathf.Min(buildingInfo.ViewRotX.Count, buildingInfo.ViewRotY.Count);
            rotCount = Mathf.Min(rotCount, buildingInfo.ViewRotZ.Count);

            for (int i = 0; i < rotCount; i++)
            {
                rotList.Add(new Vector3(buildingInfo.ViewRotX[i], buildingInfo.ViewRotY[i], buildingInfo.ViewRotZ[i]));
            }
        }

        SingletonMonoBehaviour<HomeCameraMgr>.Instance.CameraObserveBuilding(posList, rotList, _callBack);
    }

    public virtual void StopView(Action _callBack)
    {
        SwitchMaterial(true);
        // Input is re-enabled only after the camera reset finishes, and after the caller's
        // callback.
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.CameraObserveBuildingReset(()=> {
            if (_callBack != null)
            {
                _callBack();
            }
            IsAllBuildingAcceptInput = true;
        });
    }

    public void SetClickProcessorSibling(int _index)
    {
        clickProcessor.transform.SetSiblingIndex(_index);
    }
        

    /// <summary>
    /// Checks run in order: interactable, then configured as open. The one-second cooldown is set
    /// only once a click gets past both, and an unopened building only shows a coming-soon tip.
    /// Level 0 opens the unlock window; any higher level opens the function list.
    /// </summary>
    public void ExcuteClick()
    {
        if (!IsInteractable)
        {
            return;
        }

        if (!buildingInfo.IsOpen)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("CoomingSoon"),200,1);
            return;
        }
        allowClickTime = Time.time + 1f;

        //打开建筑详情页面或者解锁页面
        if (buildingData.level.Value < 1)
        {
            Singleton<UIWindowController>.Instance.OpenWindow("BuildingUnlockWin", new BuildingUnlockBiz(buildingData));
            FMODBankManager.GetInstances().PlayOneShot("event:/ui/vfx/E_Build_Tap",transform.position );
        }
        else
        {
            building.OpenFunctionList();
        }
    }

    public void ShowUnLock()
    {
        CreatBubble(BuildingBubble.UnLock);
        // The effect is stopped before it is played, so repeated calls restart it rather than
        // stacking it.
        Singleton<SFXPlay>.Instance.Stop(MountPoint.gameObject, "E_BuildingUnlocked");
        Singleton<SFXPlay>.Instance.Play(MountPoint.gameObject, "E_BuildingUnlocked", 1f);
    }

    public void StopUnLockEffect()
    {

        DestroyBubble(BuildingBubble.UnLock);
        Singleton<SFXPlay>.Instance.Stop(MountPoint.gameObject, "E_BuildingUnlocked");

    }

    public void PlayUnLockSuccessEffect()
    {
        Singleton<SFXPlay>.Instance.Play(BottomPoint.gameObject, "E_Buildingupgrades_1", buildingInfo.EffectScale);
    }
    #region Mono Methods
    /// <summary>
    /// The label and click catcher are separate pooled objects, so they follow this building's
    /// active state by hand.
    /// </summary>
    protected virtual void OnEnable()
    {
        if (nameCtrl != null)
        {
            nameCtrl.gameObject.SetActive(true);
        }
        if (clickProcessor != null)
        {
            clickProcessor.gameObject.SetActive(true);
        }
    }

    protected virtual void OnDisable()
    {
        if (nameCtrl != null)
        {
            nameCtrl.gameObject.SetActive(false);
        }
        if (clickProcessor != null)
        {
            clickProcessor.gameObject.SetActive(false);
        }
    }

    protected virtual void OnDestroy()
    {
        if (nameCtrl != null)
        {
            // Pooled objects are handed back to their managers rather than destroyed.
            BuildingNameCtrlMgr.Reycle(nameCtrl);
        }

        if (clickProcessor)
        {
            BuildingClickProcessorMgr.Reycle(clickProcessor);
        }

        MsgSender.UnregisterMsg(SendType.BuildingStartUpgrade, OnUpgradeStart);
        UnRegBubbleProcessor();
    }
    #endregion

    private void OnUpgradeStart(params object[] _objs)
    {
        // The message carries a building id as an int in its first argument, and only the matching
        // building reacts.
        if ((int)_objs[0] == buildingData.buildingId)
        {
            StartUpgradeBehavior();
        }
    }

    /// <summary>
    /// Hides every renderer object except the root object and those carrying an UpgradeController,
    /// then starts the upgrade on each controller. For example, a child model renderer is hidden
    /// while a scaffold object with an UpgradeController stays visible.
    /// </summary>
    private void StartUpgradeBehavior()
    {
        // The renderer set is cached, including inactive children, and shared with SwitchMaterial.
        rendererSet = rendererSet ?? (rendererSet = GetComponentsInChildren<Renderer>(true));

        UpgradeController[] ucs = GetComponentsInChildren<UpgradeController>(true);

        for (var i = 0; i < rendererSet.Length; i++)
        {
            bool isForbiden = false;
            for(var j=0;j<ucs.Length;j++)
            {
                isForbiden = rendererSet[i].gameObject == ucs[j].gameObject;
                if (isForbiden){
                    break;
                }
            }
            if (!isForbiden)
                rendererSet[i].gameObject.SetActive(rendererSet[i].gameObject == gameObject);
        }

        for(var i = 0; i < ucs.Length; i++)
            ucs[i].StartUpgrade(buildingData);
    }

    #region  Bubble
    protected virtual void RegBubbleProcessor()
    {
        // Disposes subscriptions left from an earlier registration, so re-running Init does not
        // double them.
        bubbleSubscribe = bubbleSubscribe ?? (bubbleSubscribe = new List<IDisposable>());
        UGUITool.DisposeSubscribeList(bubbleSubscribe);
        bubbleSubscribe.Clear();
        // Brings the station-reward bubble in line with the current state before listening for
        // changes.
        if (buildingData.stationState == BuildingStationState.Award)
        {
            CreatBubble(BuildingBubble.StationReward);
        }
        else
        {
            DestroyBubble(BuildingBubble.StationReward);
        }

        buildingData.BuildingStationStateChangeEvent += OnCanGetStationAward;
        unStableBuilding = building as UnStableBuilding;
        if (unStableBuilding != null)
        {
            // UniRx reactive properties push their current value on subscribe, so the combined
            // bubble is set immediately. Both sources feed the same handler.
            bubbleSubscribe.Add(unStableBuilding.upgradable.Subscribe(x =>
            {
                OnStationableOrUpgradableChange(x);
            }));
        }
        stationBuilding = building as StationBuilding;
        if (stationBuilding != null)
        {
            bubbleSubscribe.Add(stationBuilding.stationable.Subscribe(x =>
            {
                OnStationableOrUpgradableChange(x);
            }));
        }
    }

    protected virtual void UnRegBubbleProcessor()
    {
        // Keys are copied first because DestroyBubble removes entries from the dictionary during
        // the loop.
        List<BuildingBubble> dict = new List<BuildingBubble>(bubbleDict.Keys);
        for (int i = 0; i < dict.Count; i++)
        {
            DestroyBubble(dict[i]);
        }
        UGUITool.DisposeSubscribeList(bubbleSubscribe);
        buildingData.BuildingStationStateChangeEvent -= OnCanGetStationAward;
    }

    /// <summary>
    /// Reuses an existing bubble of this type or takes a new one. It is activated, but
    /// RefreshBubbleState may hide it again when a lower-valued bubble exists.
    /// </summary>
    protected void CreatBubble(BuildingBubble _type)
    {
        BuildingSuspendedTipCtrl _tip = null;
        if (!bubbleDict.TryGetValue(_type, out _tip))
        {
            _tip = BuildingSuspendedTipMgr.RequireBuildingSuspendedTip(this, buildingData.buildingId, _type);
            bubbleDict[_type] = _tip;
        }
        _tip.gameObject.SetActive(true);

        RefreshBubbleState();
    }

    protected void DestroyBubble(BuildingBubble _type)
    {
        BuildingSuspendedTipCtrl _tip = null;
        // A null entry is still removed, but no refresh runs for it.
        if (bubbleDict.TryGetValue(_type, out _tip))
        {
            bubbleDict.Remove(_type);
            if (_tip != null)
            {
                Destroy(_tip.gameObject);
                // Refreshing lets the next lowest-valued bubble become visible.
                RefreshBubbleState();
            }
        }
    }

    /// <summary>
    /// 只检索一级气泡 显示
    /// 一级优先级最高
    /// </summary>
    private void RefreshBubbleState()
    {
        BuildingSuspendedTipCtrl _tip = null;
        // Selection starts at Flag, so only keys below it can win. If none is lower and no Flag
        // bubble exists, every bubble stays hidden. For example, with keys valued 2 and 5 below
        // Flag, only 2 is shown.
        BuildingBubble levelBubble = BuildingBubble.Flag;

        foreach (var item in bubbleDict.Keys)
        {
            if (item < levelBubble)
                levelBubble = item;
            bubbleDict[item].gameObject.SetActive(false);
        }

        if (bubbleDict.TryGetValue(levelBubble, out _tip))
        {
            _tip.gameObject.SetActive(true);
        }
    }

    private void OnCanGetStationAward()
    {
        // Invoked through the data's station-state event and mirrors the same check done at
        // registration.
        if (building.buildingData.stationState == BuildingStationState.Award)
        {
            CreatBubble(BuildingBubble.StationReward);
        }
        else
        {
            DestroyBubble(BuildingBubble.StationReward);
        }
    }

    private void OnStationableOrUpgradableChange(bool _able)
    {
        // The passed value is ignored. Both sources are re-read, so the bubble stays while either
        // is true.
        bool isStation = stationBuilding != null ? stationBuilding.stationable.Value : false;
        bool isUpgrade = unStableBuilding != null ? unStableBuilding.upgradable.Value : false;
        if (isStation || isUpgrade)
        {
            CreatBubble(BuildingBubble.StationableOrUpgrade);
        }
        else
        {
            DestroyBubble(BuildingBubble.StationableOrUpgrade);
        }

    }

    /// <summary>
    /// Does nothing during an upgrade, so upgrade visuals are not overwritten. False selects
    /// Material2, true restores Material1, and only renderers carrying a MaterialController are
    /// changed.
    /// </summary>
    void SwitchMaterial(bool _normal)
    {
        if (buildingData.isUpgrading.Value)
        {
            return;
        }

        rendererSet = rendererSet ?? (rendererSet = GetComponentsInChildren<Renderer>(true));
        MaterialController materialController = null;
        for (int i = 0; i < rendererSet.Length; i++)
        {
            materialController = rendererSet[i].GetComponent<MaterialController>();
            if (materialController != null)
            {
                rendererSet[i].material = !_normal? materialController.Material2 : materialController.Material1;
            }
        }
    }

    #endregion

}

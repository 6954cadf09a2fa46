/*
 * Manages a barrack building in castle edit mode and the hero stationed in it. Initialize restores
 * the building from saved grid data. If that data names a hero, it spawns the hero without the
 * show animation, then takes a pooled option panel and keeps it hidden. The two toggle methods
 * show or hide that panel at the mount point and give its buttons their actions. Those actions
 * station a hero picked in the candidate window, swap the hero, or unstation it through the map
 * interface. Recycle returns the panel to the pool, destroys the hero model and then notifies the
 * edit manager.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;

/// <summary>
/// 编辑模式兵营建筑物
/// </summary>
public class UGCEditBarrack : UGCBuilding
{
    /// <summary>
    /// 是否驻扎过武将
    /// </summary>
    private Actor garrisonActor;
    /// <summary>
    /// garrisonActorId and isGarrisoned are set together with garrisonActor in CreateGarrisonActor
    /// and cleared together in RecycleGarrisonActor, or in Initialize when the saved data holds no
    /// hero.
    /// </summary>
    private int garrisonActorId;
    private bool isGarrisoned;
    /// <summary>
    /// 武将安置点对象
    /// </summary>
    private Transform mountPoint;
    /// <summary>
    /// 操作面板控制器
    /// </summary>
    private UGCBuildingOptionCtrl optionCtrl;
    
    /// <summary>
    /// 在其他区域点击的回调
    /// </summary>
    private bool isExcuteOtherAreaClickCallBack = true;

    /// <summary>
    /// 初始化接口
    /// 仅在创建时调用
    /// </summary>
    /// <param name="_serilizeData" type="UGCGridSerilizeData">
    ///     <para>
    ///         数据信息
    ///     </para>
    /// </param>
    public override void Initialize(UGCGridSerilizeData _serilizeData)
    {
        // The base initialization runs first, so base state such as gridIndex, which the panel
        // callbacks pass to the map interface, can be set up before this building's own state.
        base.Initialize(_serilizeData);

        // A positive saved hero id means a hero was stationed here; it is rebuilt with
        // playAnimation false so that loading a layout does not replay the show trigger.
        if (_serilizeData.mStationHeroId > 0)
        {
            CreateGarrisonActor(_serilizeData.mStationHeroId, false);
        }
        else
        {
            isGarrisoned = false;
            garrisonActor = null;
            garrisonActorId = 0;
        }

        //设置位置、方向、缩放
        transform.localPosition = _serilizeData.mLocalPosition;
        // Every barrack gets the same fixed yaw of -180 degrees and unit scale; only the position
        // comes from the serialized data.
        transform.localEulerAngles = new Vector3(0f, -180f, 0f);
        transform.localScale = Vector3.one;

        //做一些事情
        AfterInit();
    }

    /// <summary>
    /// 回收建筑物
    /// </summary>
    public override void Recycle()
    {
        // Order of teardown: base state, then the pooled panel, then the hero model, and the edit
        // manager is told last, after this building has released everything it owns.
        base.Recycle();

        //回收操作面板
        if (optionCtrl != null)
        {
            UGCBuildingOptionCtrlMgr.ReycleOptionCtrl(optionCtrl);
            optionCtrl = null;
        }

        //回收驻扎武将
        RecycleGarrisonActor();

        //发射事件
        Singleton<UGCCastleEditMgr>.Instance.RecycleEditBuilding(this);
    }

    /// <summary>
    /// 隐藏操作面板
    /// </summary>
    public void HideOptionCtrl()
    {
        if (optionCtrl != null)
        {
            UGCBuildingOptionCtrlMgr.ReycleOptionCtrl(optionCtrl);
            optionCtrl = null;
        }
    }

    /// <summary>
    /// 点击
    /// </summary>
    /// <param name="eventData">
    ///     <para>
    ///         参数
    ///     </para>
    /// </param>
    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
    }

    /// <summary>
    /// 初始化
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // mountPoint is where both toggle methods anchor the option panel.
        mountPoint = transform.Find("MountPoint");
    }

    /// <summary>
    /// 初始化时要做的一些事情
    /// 优先从缓存池拿数据,再做剩余的
    /// </summary>
    private void AfterInit()
    {
        // The panel is requested here but deactivated at once; a toggle later reactivates the same
        // instance rather than requesting another while the reference is still held.
        isExcuteOtherAreaClickCallBack = true;

        //绑定界面按钮回调
        optionCtrl = UGCBuildingOptionCtrlMgr.RequireOptionCtrl();

        //设置响应关闭界面
        optionCtrl.gameObject.SetActive(false);
    }

    /// <summary>
    /// 拿取驻扎面板切换
    /// </summary>
    private void ToggleGarrisonOption()
    {
        //开关检测
        if (optionCtrl != null && optionCtrl.gameObject.activeInHierarchy)
        {
            // A visible panel is closed by handing it back to the pool and nulling the reference,
            // so the next toggle requests a new one.
            HideOptionCtrl();
            return;
        }

        //设置位置和偏移(使用全局配置)
        if (optionCtrl == null)
        {
            optionCtrl = UGCBuildingOptionCtrlMgr.RequireOptionCtrl();
        }
        else if (!optionCtrl.gameObject.activeInHierarchy)
        {
            optionCtrl.gameObject.SetActive(true);
        }

        // The vertical offset comes from the general config key here, while the change variant
        // below uses a fixed 100.
        optionCtrl.InitController(mountPoint, new Vector3(0f, RefGeneral.GetFloatValue("UGCEditOptionCtrlOffsetY", 0f), 0f));

        //设置按钮回调行为
        optionCtrl.SetOperationCallBack(delegate ()
        {
            //停止操作面板的回调隐藏
            isExcuteOtherAreaClickCallBack = false;

            //取驻扎武将
            IUGCMapInterface ugcMapBiz = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>();
            // When the candidate window reports a hero id, the panel closes and that hero spawns
            // with the show animation; no previous model is removed on this path.
            NewUGCCandidateBiz candidateBiz = new NewUGCCandidateBiz(ugcMapBiz, gridIndex, delegate (int x)
            {
                //隐藏面板
                HideOptionCtrl();

                //创建待机武将
                CreateGarrisonActor(x, true);
            });

            //打开界面
            Singleton<UIWindowController>.Instance.OpenWindow("NewUGCCandidateWin", candidateBiz);
        }, null, null, "UGCEditGarrion", string.Empty, string.Empty);
    }

    /// <summary>
    /// 切换驻扎武将(他会判断当前是否有驻扎武将,这里把两种操作合到一个按键中)
    /// </summary>
    private void ToggleChangeGarrisonOption()
    {
        //开关检测
        if (optionCtrl != null && optionCtrl.gameObject.activeInHierarchy)
        {
            HideOptionCtrl();
            return;
        }

        //设置位置和偏移
        if (optionCtrl == null)
        {
            optionCtrl = UGCBuildingOptionCtrlMgr.RequireOptionCtrl();
        }
        else if (!optionCtrl.gameObject.activeInHierarchy)
        {
            optionCtrl.gameObject.SetActive(true);
        }

        // Unlike the garrison toggle, this offset is fixed at 100 units above the mount point.
        optionCtrl.InitController(mountPoint, new Vector3(0f, 100f, 0f));

        //设置按钮回调行为
        optionCtrl.SetOperationCallBack(delegate ()
        {
            //停止操作面板的回调隐藏
            isExcuteOtherAreaClickCallBack = false;

            //取消驻扎
            IUGCMapInterface ugcMapBiz = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>();
            // The map interface drops the stationed hero for this grid cell first, and then the
            // local model is destroyed so that display and data agree.
            ugcMapBiz.UnStationHero(gridIndex);
            RecycleGarrisonActor();
            HideOptionCtrl();
        },
        delegate ()
        {
            //停止操作面板的回调隐藏
            isExcuteOtherAreaClickCallBack = false;

            //改变驻扎武将
            IUGCMapInterface ugcMapBiz = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>();
            NewUGCCandidateBiz candidateBiz = new NewUGCCandidateBiz(ugcMapBiz, gridIndex, delegate (int x)
            {
                //隐藏面板
                HideOptionCtrl();

                //创建待机武将
                RecycleGarrisonActor();
                // The old model is destroyed before the new one is created, because
                // CreateGarrisonActor only overwrites garrisonActor and would otherwise leave the
                // previous hero in the scene.
                CreateGarrisonActor(x, true);
            });

            //打开界面
            Singleton<UIWindowController>.Instance.OpenWindow("NewUGCCandidateWin", candidateBiz);
        }, null, "UGCEditUnGarrion", "UGCEditChangeGarrion", string.Empty);
    }

    /// <summary>
    /// 在其他区域点击的行为
    /// </summary>
    private void ClickOtherAreaCallBack()
    {
        // Both panel button actions clear this flag, so a click outside the panel after a button
        // press does not close the panel here.
        if (isExcuteOtherAreaClickCallBack)
        {
            //隐藏操作面板
            HideOptionCtrl();
            isExcuteOtherAreaClickCallBack = true;
        }
    }

    /// <summary>
    /// 创建驻扎待机武将
    /// </summary>
    /// <param name="_actorId">武将id</param>
    private void CreateGarrisonActor(int _actorId, bool _playAnimation)
    {
        //取武将Id
        RefActor actorRef = RefActor.GetRefData(_actorId);

        //取模型
        GameObject prefab = Singleton<LocalAssetMgr>.Instance.Load_Actor(actorRef.ModelId, false);
        // The actor's model id selects the prefab, and the new instance's Actor component is set
        // up for display with in-game materials.
        GameObject boardObj = UnityEngine.Object.Instantiate(prefab);
        Actor newActor = boardObj.GetComponent<Actor>();
        newActor.Exhibition(true, actorRef, ActorMatType.InGame);
        newActor.Animator.runtimeAnimatorController = Singleton<LocalAssetMgr>.Instance.ChangeAnimation(_actorId, newActor.Animator, "NoneShow", "Victory_1");

        //位置
        newActor.transform.SetParent(transform);
        // TransformPoint converts the configured forward offset from the barrack's local space, so
        // the hero sits in front of the building whatever its rotation and scale.
        newActor.transform.position = transform.TransformPoint(new Vector3(0f, 0f, RefGeneral.GetFloatValue("UGCRefreshCenterOffset", 0f)));
        newActor.transform.localRotation = Quaternion.identity;
        // The hero's scale is a uniform factor read from the general config, applied relative to
        // the barrack's own scale because the hero is parented to it.
        newActor.transform.localScale = Vector3.one * RefGeneral.GetFloatValue("UGCEditGarrisonHeroScale", 0f);

        if (_playAnimation)
        {
            newActor.Animator.SetTrigger("Show");
        }

        garrisonActor = newActor;
        isGarrisoned = true;
        garrisonActorId = _actorId;
    }

    /// <summary>
    /// 删除驻扎武将
    /// </summary>
    private void RecycleGarrisonActor()
    {
        if (garrisonActor != null)
        {
            // This only does anything when a hero model exists; with no hero, the id and flag keep
            // their current values.
            UnityEngine.Object.Destroy(garrisonActor.gameObject);
            garrisonActor = null;
            isGarrisoned = false;
            garrisonActorId = 0;
        }
    }
}

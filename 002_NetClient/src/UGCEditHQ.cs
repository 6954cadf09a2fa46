/*
 * Runs the headquarters building in edit mode, together with the hero that can be stationed on it.
 * Initialize puts the model on its grid cell. If the serialized data has a stationed hero id, it
 * spawns that hero without the show animation, and AfterInit then takes a hidden option control
 * from the pool. Both toggle methods show that control above the mount point and give it
 * callbacks. These callbacks open the candidate window or unstation the hero, and the window's
 * selection callback replaces the spawned hero. Recycle returns the option control to its manager,
 * destroys the hero and hands the building back to the edit manager.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 编辑模式下的大本营
/// </summary>
public class UGCEditHQ : UGCBuilding
{
    Actor garrisonActor;
    int garrisonActorId;
    bool isGarrisoned = false;

    Transform mountPoint;

    UGCBuildingOptionCtrl optionCtrl;
    bool isExcuteOtherAreaClickCallBack = true;


    #region UGCBuilding
    public override void Initialize(UGCGridSerilizeData _serilizeData)
    {
        base.Initialize(_serilizeData);

        // An id above zero means a hero is stationed. A restored hero is spawned without the Show
        // trigger.
        if (_serilizeData.mStationHeroId > 0)
        {
            CreateGarrisonActor(_serilizeData.mStationHeroId,false);
        }
        else
        {
            isGarrisoned = false;
            garrisonActor = null;
            garrisonActorId = 0;
        }

        transform.localPosition = _serilizeData.mLocalPosition;//方格中心对齐
        transform.localEulerAngles = new Vector3(0, -180, 0);//因为外观问题，该外观需要旋转180来对齐格子
        transform.localScale = Vector3.one;

        AfterInit();
    }

    public override void Recycle()
    {
        base.Recycle();

        // The control is handed back to its manager rather than destroyed. The field is cleared so
        // a later toggle requests a fresh one.
        if (optionCtrl != null)
        {
            UGCBuildingOptionCtrlMgr.ReycleOptionCtrl(optionCtrl);
            optionCtrl = null;
        }

        RecycleGarrisonActor();
        Singleton<UGCCastleEditMgr>.Instance.RecycleEditBuilding(this);
    }

    public void HideOptionCtrl()
    {
        if (optionCtrl != null)
        {
            UGCBuildingOptionCtrlMgr.ReycleOptionCtrl(optionCtrl);
            optionCtrl = null;
        }
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
    }
    #endregion

    protected override void Awake()
    {
        base.Awake();
        // mountPoint anchors the option control. It is looked up only here, so Awake must run
        // before either toggle.
        mountPoint = transform.Find("MountPoint");
    }

    void AfterInit()
    {
        isExcuteOtherAreaClickCallBack = true;
        // Each call requests a control and hides it at once; a toggle shows it later.
        optionCtrl = UGCBuildingOptionCtrlMgr.RequireOptionCtrl();
        optionCtrl.gameObject.SetActive(false);
    }

    void ToggleGarrisonOption()
    {
        // If the control is already visible, a call hides and returns it, so the method opens and
        // closes the control in turn.
        if (optionCtrl != null && optionCtrl.gameObject.activeInHierarchy)
        {
            HideOptionCtrl();
            return;
        }

        if (optionCtrl == null)
        {
            optionCtrl = UGCBuildingOptionCtrlMgr.RequireOptionCtrl();
        }
        else if (!optionCtrl.gameObject.activeInHierarchy)
        {
            optionCtrl.gameObject.SetActive(true);
        }

        // The vertical offset is read from the general config key and defaults to 0.
        optionCtrl.InitController(mountPoint, new Vector3(0, RefGeneral.GetFloatValue("UGCEditOptionCtrlOffsetY",0), 0));
        // Only the first callback, the station action, is set here; the change variant below fills
        // two.
        optionCtrl.SetOperationCallBack(() =>//驻扎动作回调
        {
            isExcuteOtherAreaClickCallBack = false;
            IUGCMapInterface mapInterface = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>();
            // The candidate window reports the chosen hero id through this callback. The callback
            // hides the control and spawns that hero with its show animation.
            NewUGCCandidateBiz candidateBiz = new NewUGCCandidateBiz(mapInterface, gridIndex, (_actorId) =>
            {
                HideOptionCtrl();
                CreateGarrisonActor(_actorId, true);
            });
            Singleton<UIWindowController>.Instance.OpenWindow("NewUGCCandidateWin", candidateBiz);

        },

        null,null,"UGCEditGarrion",string.Empty,string.Empty
        );

    }

    //切换驻扎/更换驻扎动作总开关
    void ToggleChangeGarrisonOption()
    {
        if (optionCtrl != null && optionCtrl.gameObject.activeInHierarchy)
        {
            HideOptionCtrl();
            return;
        }

        if (optionCtrl == null)
        {
            optionCtrl = UGCBuildingOptionCtrlMgr.RequireOptionCtrl();
        }
        else if (!optionCtrl.gameObject.activeInHierarchy)
        {
            optionCtrl.gameObject.SetActive(true);
        }

        // Unlike ToggleGarrisonOption, this uses a fixed offset of 100 instead of the config
        // value.
        optionCtrl.InitController(mountPoint, new Vector3(0, 100, 0));
        optionCtrl.SetOperationCallBack(() =>//驻扎动作回调
        {
            isExcuteOtherAreaClickCallBack = false;
            IUGCMapInterface mapInterface = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>();
            // The map data is unstationed first, and then the local hero object is destroyed.
            mapInterface.UnStationHero(gridIndex);
            RecycleGarrisonActor();
            HideOptionCtrl();
        }

        ,
        () =>//更换驻扎回调
        {
            isExcuteOtherAreaClickCallBack = false;
            IUGCMapInterface mapInterface = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>();
            NewUGCCandidateBiz candidateBiz = new NewUGCCandidateBiz(mapInterface, gridIndex, (_actorId) =>
            {
                HideOptionCtrl();
                // The old hero is destroyed first, because CreateGarrisonActor replaces
                // garrisonActor without destroying what it held.
                RecycleGarrisonActor();
                CreateGarrisonActor(_actorId,true);
            });

            Singleton<UIWindowController>.Instance.OpenWindow("NewUGCCandidateWin", candidateBiz);

        },
        null, "UGCEditUnGarrion", "UGCEditChangeGarrion",string.Empty
        );
    }

    //生成出战武将
    void CreateGarrisonActor(int _actorId,bool _playAnimation)
    {
        RefActor refData = RefActor.GetRefData(_actorId);
        GameObject prefab = Singleton<LocalAssetMgr>.Instance.Load_Actor(refData.ModelId);
        GameObject go = Object.Instantiate(prefab);
        Actor actor = go.GetComponent<Actor>();
        actor.Exhibition(true, refData, ActorMatType.InGame);
        actor.Animator.runtimeAnimatorController = Singleton<LocalAssetMgr>.Instance.ChangeAnimation(_actorId, actor.Animator, "NoneShow", "Victory_1");
        actor.transform.SetParent(transform);
        // The hero sits on the building's local z axis at the configured offset. The point is
        // converted to world space because position is a world-space value.
        actor.transform.position = transform.TransformPoint(new Vector3(0, 0, RefGeneral.GetFloatValue("UGCRefreshCenterOffset", 0)));

        actor.transform.localRotation = Quaternion.identity;
        actor.transform.localScale = Vector3.one * RefGeneral.GetFloatValue("UGCEditGarrisonHeroScale", 0);

        if (_playAnimation)
        {
            actor.Animator.SetTrigger("Show");
        }
        
        garrisonActor = actor;
        isGarrisoned = true;
        garrisonActorId = _actorId;
    }

    //回收出战武将
    void RecycleGarrisonActor()
    {
        // When no hero is spawned this does nothing, so Recycle and the change callback can call
        // it without checking.
        if (garrisonActor!=null)
        {
            GameObject.Destroy(garrisonActor.gameObject);
            garrisonActor = null;
            isGarrisoned = false;
            garrisonActorId = 0;
        }
    }

}

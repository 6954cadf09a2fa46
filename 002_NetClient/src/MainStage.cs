/*
 * Drives the main-city scene: it builds the city logic and presentation, the world map, the quest
 * processors and the red-point logic, and tears them down in the reverse direction on destroy.
 * Start wires the city, the world map and the scene lights. DoOnSceneLoadEnd then adds the guide,
 * quest and sound pieces. On the first creation it also plays the airship camera show. When the
 * show ends, mainCityShowCallBack opens the main windows and queues activity popups that a
 * coroutine opens one at a time. Update stays idle until IsMainCityShowEnd is set, so the guide
 * manager only ticks once the city is on screen.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using FMOD;
using FMODUnity;
using UnityEngine.UI;

public class MainStage : Stage
{
    /// <summary>
    /// 环境音状态机
    /// </summary>
    private static FMOD.Studio.EventInstance AmbientSoundEvent = null;
    /// <summary>
    /// Per-instance ambience event, fetched and started at the airship position in DoOnSceneLoadEnd
    /// and stopped and released in OnDestroy; the static snapshot above it is instead created once
    /// and shared by every later MainStage.
    /// </summary>
    private FMOD.Studio.EventInstance ambSoundEvent;

    /// <summary>
    /// 主城模型是否渲染完毕
    /// </summary>
    [NonSerialized]
    public bool IsMainCityShowEnd = false;
        
    /// <summary>
    /// Set to true at the end of every scene load; nothing in this class sets it back to false.
    /// </summary>
    public static bool IsFirstInMainCity;

    public bool IsActivityWinOpened = false;
    /// <summary>
    /// Created with the field, so InitAreaState in DoOnSceneLoadEnd always has an instance to work
    /// on.
    /// </summary>
    private MainStageAreaConverter areaConverter = new MainStageAreaConverter();

    public MainCityBiz MainCityBiz { get; private set; }

    public MainCityPresent MainCityPresent { get; private set; }

    public bool IsOberveBuilding { get; set; }

    public WorldMapBiz WorldMapBiz { get; private set; }
    public StageStarRewardBiz StageStarRewardBiz { get; private set; }

    public WorldMapPerformanceMgr WorldMapPerformanceMgr { get; set; }

    private EliteSwitch eliteSwitchController;

    /// <summary>
    /// 这个是什么功能！ --》MainStage AreaConvert for logic
    /// </summary>
    public MainStageAreaConverter AreaConverter { get { return areaConverter; } }

    /// <summary>
    /// 这个是什么功能！ --》MainStage EliteSwitchControlle for logic
    /// </summary>
    public EliteSwitch EliteSwitchControlle { get { return eliteSwitchController; } }

    /// <summary>
    /// 这个是什么功能！ --》MainStage GuideQuesMsgProcessor for logic
    /// </summary>
    private QuestGuideProcessor questGuideProcessor;
    public QuestGuideProcessor QGuideProcessor
    {
        get { return questGuideProcessor; }
    }

    private QuestMsgProcessor questMsgProcessor;
    public QuestMsgProcessor QMsgProcessor
    {
        get { return questMsgProcessor; }
    }

    private Light __masterLight;
    public Light MasterLight
    {
        get { return __masterLight; }
    }

    private Light __uiLight;
    public Light UILight
    {
        get { return __uiLight; }
    }

    private Light __flareRedLight;
    public Light FlareRedLight
    {
        get { return __flareRedLight; }
    }

    private HeroRedPointBiz __redHeroPointBiz = null;
    public HeroRedPointBiz HeroRedPoint
    {
        get { return __redHeroPointBiz; }
    }

    private TowerRedPointBiz __towerRedPointBiz = null;
    public TowerRedPointBiz TowerRedPoint
    {
        get { return __towerRedPointBiz; }
    }

    /// <summary>
    /// Static, so it survives scene reloads: only the first MainStage in the process runs the guide
    /// entry and the airship camera show, and later ones mark the city as shown at once.
    /// </summary>
    public static bool isFirstCreat = true;

    /// <summary>
    /// Stops the shared snapshot instance with a fade-out; it does nothing until DoOnSceneLoadEnd
    /// has created that instance.
    /// </summary>
    public void PlayAmbienceSound()
    {
        if (AmbientSoundEvent != null)
        {
            AmbientSoundEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }
    }

    /// <summary>
    /// Starts the shared snapshot instance again, with the same null guard as above.
    /// </summary>
    public void PauseAmbienceSound()
    {
        if (AmbientSoundEvent != null)
        {
            AmbientSoundEvent.start();
        }
    }

    /// <summary>
    /// Static sign-in request read by OrderlyOpenActivityWin; the queued sign-in action clears it,
    /// so the window is queued once per request.
    /// </summary>
    private static bool openDaiySignFlag = false;
    public static bool OpenDaiySignFlag { get { return openDaiySignFlag; } set { openDaiySignFlag = value; } }

    /// <summary>
    /// The order matters here: MainCityPresent is built from MainCityBiz and initialised before the
    /// buildings are created, and the click processors are re-sorted only after the buildings
    /// exist. StageStarRewardBiz is constructed here, not at scene-load end. Of the three lights,
    /// the master light is forced on and the UI light forced off, while the flare light is only
    /// looked up. A light whose object is missing leaves its property null.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        //------------------------------------------------------大家经常用的方法
        WinMsg.RegisterMsg(WinMsgType.IsOpenDailySign, OpenDailySignWin);
        MsgSender.RegisterMsg(SendType.GuideOver, OpenDailySignWinAfterGui);

        //主城关闭偏移
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShutUpPiexPerfect();

        var HeroLuckDrawProcessorObj = GameObject.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("LuckDrawHeroProcessor", false, true));
        Singleton<LuckDrawBehaviorMgr>.Instance.Init();

        //----------------初始化主城

        IMainCityData mainCityData = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>();
        MainCityBiz = new MainCityBiz(mainCityData);
        MainCityPresent = new MainCityPresent(MainCityBiz);
        MainCityPresent.Init();

        MainCityBiz.CreateAllBuilding();
        // The buildings' upgrade and station countdowns (and the free draws'), once a second.
        Singleton<BuildingTimer>.Instance.Init();

        MainCityBiz.AddTeamLevelSubscirbe();//解锁
        MainCityPresent.ResortBuildingClickProcessor();

        //---------------
        //获取地图组件
        GameObject worldCamera = GameObject.Find("new_world_camera");
        WorldMapPerformanceMgr = new WorldMapPerformanceMgr();
        WorldMapPerformanceMgr.WorldCameraController = worldCamera.transform.GetComponent<WorldCameraController>();

        GameObject worldMap = GameObject.Find("new_world_static");
        WorldMap worldMapController = worldMap.AddMissingComponent<WorldMap>();

        WorldMapBiz = new WorldMapBiz();
        WorldMapBiz.Init(worldMapController);
        //这个要先初始化，因为副本进来的时候要用
        StageStarRewardBiz = new StageStarRewardBiz();

        GameObject goTemp;
        goTemp = GameObject.Find("Master_Light/Directional light");
        if (null != goTemp)
        {
            __masterLight = goTemp.GetComponent<Light>();
            __masterLight.enabled = true;
        }

        goTemp = GameObject.Find("_GUI_Default_DirectionalLight");
        if (null != goTemp)
        {
            __uiLight = goTemp.GetComponent<Light>();
            __uiLight.enabled = false;
        }

        goTemp = GameObject.Find("City_Static/City_Lights/Flare_Red");
        if (null != goTemp)
        {
            __flareRedLight = goTemp.GetComponent<Light>();
        }

        Singleton<UIActorManager>.Instance.Initialize();
    }
    
    /// <summary>
    /// Drops every cached advert texture and nulls the map, so the next ToCo_LoadImg call starts
    /// from an empty cache.
    /// </summary>
    public void ClearDictexture()
    {
        //清除卡图贴片
        if (Dictexture != null)
        {
            Dictexture.Clear();
            Dictexture = null;
        }
    }

    /// <summary>
    /// Texture cache keyed by the stripped image address, created lazily by ToCo_LoadImg and filled
    /// by Co_LoadImg.
    /// </summary>
    Dictionary<string, Texture> Dictexture;

    //卡图解决方案
    public string ToCo_LoadImg(string _shortUrl, GameObject _go)
    {
        if (Dictexture == null)
            Dictexture = new Dictionary<string, Texture>();
        string str;
        try
        {
            //短url分析
            string[] shortUrl = _shortUrl.Split(';');
            if (shortUrl.Length > 1)
            {
                if (shortUrl[0].StartsWith("[img]") && shortUrl[0].Length >= 5)
                {
                    shortUrl[0] = shortUrl[0].Substring(5);
                }
                if (shortUrl[0].EndsWith("[/img]") && shortUrl[0].Length >= 6)
                {
                    shortUrl[0] = shortUrl[0].Substring(0, shortUrl[0].Length - 6);
                }
                if (Dictexture.ContainsKey(shortUrl[0]))
                {
                    RawImage raw = _go.GetComponent<RawImage>();
                    if (raw != null)
                    {
                        Texture Teture;
                        Dictexture.TryGetValue(shortUrl[0], out Teture);
                        if (Teture != null)
                        {
                            _go.SetActive(true);
                            raw.texture = Teture;
                        }
                    }
                }
                else
                {
                    CoDelegator.Coroutine(Co_LoadImg(shortUrl[0], _go));
                }
            }
            str = shortUrl.Length < 2 ? string.Empty : shortUrl[1];
        }
        catch (System.Exception)
        {
            str = string.Empty;
        }
        return str;
    }

    /// <summary>
    /// 异步加载主城广告图
    /// </summary>
    /// <param name="_shortUrl"></param>
    /// <param name="_go"></param>
    /// <returns></returns>
    public IEnumerator Co_LoadImg(string _shortUrl, GameObject _go)
    {
        // Waits for the download. On success it caches the texture under the same key ToCo_LoadImg
        // checked, and activates the target only if it carries a RawImage. The ContainsKey check
        // stops a second download of the same address from throwing on Add.
        WWW www = new WWW(_shortUrl);
        yield return www;

        if (www.error != null)
        {
            Debug.LogError("WWW download had an error:" + www.error);
        }
        else
        {
            if (www.texture != null)
            {
                if (!Dictexture.ContainsKey(_shortUrl))
                {
                    Dictexture.Add(_shortUrl, www.texture);
                }

                RawImage raw = _go.GetComponent<RawImage>();
                if (raw != null)
                {
                    _go.SetActive(true);
                    raw.texture = www.texture;
                }
            }
        }
    }

    /// <summary>
    /// 主城销毁
    /// </summary>
    protected override void OnDestroy()
    {
        // The UI root may already be gone during shutdown, so pixel-perfect mode is restored only
        // when it is still valid.
        if (SingletonMonoBehaviour<UIRootTwoD>.IsValid())
        {
            SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenPiexPerfect();
        }

        MainCityPresent.UnInit();
        MainCityBiz.RemoveTeamLevelSubscribe();
        //英雄召唤的回收
        Singleton<LuckDrawBehaviorMgr>.Instance.UnInit();
        BuildingSuspendedTipMgr.DestroyAllBubble();
        //生命周期由MonoBehaviour来控制 仅仅卸载的时候 FMOD.Studio.EventInstance 才被回收

        ambSoundEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        // The per-instance event is released only here, when the stage unloads; the shared static
        // snapshot is left alive.
        ambSoundEvent.release();

        __redHeroPointBiz.Destroy();

        if (questMsgProcessor != null)
        {
            questMsgProcessor.UnRegEvent();
        }
        
        WorldMapBiz.OnDestroy();
        ClearDictexture();
        //------------------------------------------------------大家经常用的方法
        WinMsg.UnregisterMsg(WinMsgType.IsOpenDailySign, OpenDailySignWin);
        MsgSender.UnregisterMsg(SendType.GuideOver, OpenDailySignWinAfterGui);

        // Message handlers registered in Start are removed before the base teardown runs last.
        base.OnDestroy();
    }

    /// <summary>
    /// 为场景添加额外真对主循环的内容
    /// </summary>
    protected override void DoOnSceneLoadEnd()
    {
        // Creates the red-point logic before the secretary reminder, because the reminder is
        // installed with the hero red-point instance. The quest message processor registers its
        // events here, and OnDestroy unregisters them.
        gameObject.AddComponent<SkipGuide>();

        __redHeroPointBiz = new HeroRedPointBiz();
        __towerRedPointBiz = new TowerRedPointBiz();

        SecretaryRemindModel msg = Singleton<PersistentMgr>.Instance.GetInterface<SecretaryRemindModel>();
        msg.InstallizeSecretaryRemind(__redHeroPointBiz);

        BossInvadeModel boss = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();

        questGuideProcessor = new QuestGuideProcessor();
        questMsgProcessor = new QuestMsgProcessor();
        questMsgProcessor.RegEvent();

        if (areaConverter != null)
        {
            areaConverter.InitAreaState();
        }
        //默认打开飞艇音效
        ambSoundEvent = FMODBankManager.GetInstances().GetBankEventInstance("event:/ambience/mainLevel");

        if (ambSoundEvent != null)
        {
            // The ambience is placed at the airship's current position before it starts, which
            // needs AirShipController.Instance to exist by now.
            ambSoundEvent.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(AirShipController.Instance.transform.position));
            ambSoundEvent.start();
        }

        if (AmbientSoundEvent == null)
        {
            AmbientSoundEvent = FMODUnity.RuntimeManager.CreateInstance("snapshot:/ambience_off");
        }

        if (isFirstCreat)
        {
            // First entry only: the guide's first-city step runs and the bubbles and names are
            // hidden. The camera show is then played, and it later shows them again through
            // mainCityShowCallBack.
            IsActivityWinOpened = false;
            Singleton<GameGuideManager>.Instance.FirstToCity();
            isFirstCreat = false;
            SingletonMonoBehaviour<UIRootTwoD>.Instance.HideMainCityBubble();
            SingletonMonoBehaviour<UIRootTwoD>.Instance.HideBuildingName();
            //-----------------------新手引导的镜头移动 镜头展示
            DoAirShipCameraMove();
            //修改按住7，8，收缩按钮不显示问题
            Singleton<CatNotificationMgr>.Instance.Init();
            Singleton<CatNotificationMgr>.Instance.OpenAllNotification();
        }
        else
        {
            IsMainCityShowEnd = true;
        }
        IsFirstInMainCity = true;

        // Resets the dungeon selection type each time the city finishes loading.
        Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.LevelChallenge;//回主城的时候改回来选择副本本类型
    }

    protected override void DoPreLoad(OnProgress onProgress)
    {
        // Pre-creates the main window and one instance of each of the five resource effects before
        // the scene is shown.
        Singleton<UIWindowController>.Instance.PreCreateWins("MainWin");

        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl("E_UI_Gold_1", 1);
        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl("E_UI_Crystal_1", 1);
        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl("E_UI_Diamonds_1", 1);
        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl("E_UI_Energy_1", 1);
        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl("E_UI_Jingli_1", 1);
    }

    /// <summary>
    /// Closes every window and hides the city overlays, then asks the Lua side to show the daily
    /// sign-in UI. It is reached through the IsOpenDailySign window message or through the queued
    /// sign-in action.
    /// </summary>
    private void OpenDailySignWin(params object[] objs)
    {
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        SingletonMonoBehaviour<UIRootTwoD>.Instance.HideMainCityBubble();
        SingletonMonoBehaviour<UIRootTwoD>.Instance.HideBuildingName();
        LuaFramework.AppFacade.Instance.SendMessageCommand("UIMessage", "MainDailySign", null);
    }

    //--------------------解决每日签到的漏洞--------------
    public bool updateOpenDaiySignFlag = false;
    /// <summary>
    /// Only raises updateOpenDaiySignFlag when the guide finishes; it opens no window itself.
    /// </summary>
    private void OpenDailySignWinAfterGui(params object[] objs)
    {
        updateOpenDaiySignFlag = true;
    }

    /// <summary>
    /// 每帧调用
    /// </summary>
    protected override void Update()
    {
        // The guide manager is not updated until the city show has ended or a repeat entry has
        // marked it ended.
        if (!IsMainCityShowEnd)
        {
            return;//立即返回
        }
        Singleton<GameGuideManager>.Instance.Update(true, false);
    }
    
    /// <summary>
    /// 活动窗口列表
    /// </summary>
    Dictionary<string, Action> ActivityWinList = new Dictionary<string, Action>();

    /// <summary>
    /// Tells whether a window name is queued in the activity list by OrderlyOpenActivityWin.
    /// </summary>
    public bool IsActivityWinListHasWin(string _win)
    {
        return ActivityWinList.ContainsKey(_win);
    }

    /// <summary>
    /// Name of the activity window opened most recently, so CleanActivityWinList can find it and
    /// clear its close callbacks.
    /// </summary>
    string lastWinName = string.Empty;
    /// <summary>
    /// Stops the queue coroutine by its string name, which is how StartCoroutine started it, and
    /// empties the list. OrderlyOpenActivityWin adds with Dictionary.Add, which throws on a name
    /// already present, so the list must be empty before it runs again.
    /// </summary>
    public void CleanActivityWinList()
    {
        var win = Singleton<UIWindowController>.Instance.GetWindow<UIBaseWindow>(lastWinName);
        //unregister delegate
        if (win != null) win.OnAfterCloseActionList.Clear();

        StopCoroutine("Co_OrderlyOpenActivityWin");
        ActivityWinList.Clear();
    }

    /// <summary>
    /// 有序打开活动窗口
    /// </summary>
    private void OrderlyOpenActivityWin()
    {
        //关闭和功能开启冲突时候弹窗
        if (Singleton<GameGuideManager>.Instance.NextFuncGuideStep != GuideType.None)
        {
            // While a function-unlock guide is pending, nothing is queued and no coroutine starts.
            return;
        }

        #region 公告
        if (Singleton<CharacterMgr>.Instance.isShowNotice.Value)
        {
            ActivityWinList.Add("ActivityNoticeWin", () =>
            {
                LuaFramework.UtilGame.ShowNotice();
            });
        }
        #endregion

        #region 签到
        if (OpenDaiySignFlag)
        {
            // Sign-in is queued only while the current area is the airship. Its action clears the
            // static flag before opening the window.
            if (MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.AirShip)
            {
                ActivityWinList.Add("MainDailySignWin", () =>
                {
                    OpenDaiySignFlag = false;
                    this.OpenDailySignWin();
                });
            }
        }
        #endregion

        #region 开服活动
        // The opening-server gift window needs the airship area plus both the switch and the day
        // flag; its action clears the day flag once it is requested.
        if (MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.AirShip &&Singleton<CharacterMgr>.Instance.OpenServiceSwitch.Value && Singleton<CharacterMgr>.Instance.OpenServiceDayFlag.Value)
        {
            ActivityWinList.Add("ActivityGiftWeekWin", () =>
            {
                Singleton<PersistentMgr>.Instance.GetInterface<ActivityModel>().RequestOpenServiceActivity(null);
                Singleton<CharacterMgr>.Instance.OpenServiceDayFlag.Value = false;
            });
        }
        #endregion

        #region 资源返利
        var redemptionMode = Singleton<PersistentMgr>.Instance.GetInterface<RedemptionMode>();
        if (redemptionMode.IsCanResourceBack)
        {
            ActivityWinList.Add("RedemptionWin", () =>
            {
                Singleton<UIWindowController>.Instance.CloseAllWindow();
                // The resource-return offer is shown as the QuestWin in its Redemption view, after
                // every other window is closed.
                Singleton<UIWindowController>.Instance.OpenWindow("QuestWin", new QuestBiz(QuestBiz.ViewType.Redemption), null);
            });
        }
#endregion

        StartCoroutine("Co_OrderlyOpenActivityWin");

    }

    /// <summary>
    /// 有序打开活动窗口
    /// </summary>
    IEnumerator Co_OrderlyOpenActivityWin()
    {
        // For each queued name, it waits for any pending function guide and tells the guide system
        // that the window is opening. It then runs the open action and waits until that window's
        // GameObject exists. After firing the "ExecuteTri" notice, it yields one frame before the
        // next window.
        foreach (var win in ActivityWinList.Keys)
        {
            //没有已商定的其他功能开启
            while (Singleton<GameGuideManager>.Instance.NextFuncGuideStep != GuideType.None)
            {
                yield return null;
            }
            MsgSender.ClientMsgCallBackHandler(GuideConditionType.WinOpen, win);
            ActivityWinList[win]();
            lastWinName = win;
            while (Singleton<UIWindowController>.Instance.GetWindowGameObject(lastWinName) == null)
            {
                yield return null;
            }
            BasicTriggerManager.Instance.HandleNotices("ExecuteTri");
            yield return null;
        }
    }

    /// <summary>
    /// 开始主城显示的镜头移动
    /// </summary>
    private void DoAirShipCameraMove()
    {
        var chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        var worldModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();

        // When the previous stage was role creation, the camera show gets no callback. In that
        // case IsMainCityShowEnd, the main windows and the activity queue are not handled by this
        // path.
        bool IsCreatRoleStage = CreateRoleStage.LastStageIsCreatRoleStage;

        // 角色创建完毕的场景加载，只播放主镜头动画特效动画展示。等效为副本镜头动画播放成功
        System.Action action = null;
        if (!IsCreatRoleStage)
        {
            action = mainCityShowCallBack;
        }
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.MainCityShow(action);
    }
    /// <summary>
    /// Marks the city as shown, which lets Update start the guide. It opens the main and resource
    /// windows and restores the overlays, then queues the activity popups. The enter-game log is
    /// sent once per process, guarded by a static flag that is cleared after sending. Its fields
    /// are joined with the ";_;_;" separator.
    /// </summary>
    public void mainCityShowCallBack()
    {
        IsMainCityShowEnd = true;

        Singleton<UIWindowController>.Instance.OpenWindow("MainWin", null, null);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin", null, null);
        
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowMainCityBubble();
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowBuildingName();

        //小飞艇秀完后能查看活动
        OrderlyOpenActivityWin();

        //登入日志  客户端做登入日志
        if (ThirdPlatformConfig.isFristEnterMainCity)
        {
            Singleton<ThirdPlatformManager>.Instance.getSDKConfig("20;_;_;1");
            ThirdPlatformConfig.isFristEnterMainCity = false;
            Singleton<ThirdPlatformManager>.Instance.processEnterGame(string.Format("{0};_;_;{1};_;_;{2};_;_;{3};_;_;{4};_;_;{5}", ThirdPlatformConfig.AccountID, ThirdPlatformConfig.PlayerID, ThirdPlatformConfig.PlayerName, ThirdPlatformConfig.PlayerLevel, ThirdPlatformConfig.ServerID, ThirdPlatformConfig.ServerName));
        }
    }

    /// <summary>
    /// 飞艇展示
    /// </summary>
    /// <returns></returns>
    IEnumerator Co_DoNoviceShow()
    {
        // Plays the boat's show animation on the floating-island building, then switches it back
        // to idle after a fixed three seconds.
        var buildings = MainCityPresent.GetBuilding(BuildingType.FloatIsland);
        Animator anim = buildings.transform.Find("UGCBoat").gameObject.transform.GetComponent<Animator>();
        anim.Play("Show_2");
        yield return new WaitForSeconds(3);
        anim.Play("UGcBoat_Idle");
    }

    /// <summary>
    /// 飞艇新手镜头动画展示
    /// </summary>
    /// <returns></returns>
    IEnumerator Co_DoNoviceShowCameraAni()
    {
        // Waits one frame, then hides the overlays, turns off the home camera and blocks building
        // input while the guide camera clip plays. The wait is the clip length that PlayCameraAni
        // returns. It then restores the home camera and performs the same window and log steps as
        // mainCityShowCallBack, except for the activity queue.
        yield return null;
        SingletonMonoBehaviour<UIRootTwoD>.Instance.HideMainCityBubble();
        SingletonMonoBehaviour<UIRootTwoD>.Instance.HideBuildingName();
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.gameObject.SetActive(false);
        BuildingController.IsAllBuildingAcceptInput = false;

        //播放镜头动画
        yield return new WaitForSeconds(PlayCameraAni("GuideCamera_city2"));

        //恢复主镜头最终状态
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.gameObject.SetActive(true);
        IsMainCityShowEnd = true;

        Singleton<UIWindowController>.Instance.OpenWindow("MainWin", null, null);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin", null, null);

        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowMainCityBubble();
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowBuildingName();
        // 进入游戏日志

        if (ThirdPlatformConfig.isFristEnterMainCity)
        {
            Singleton<ThirdPlatformManager>.Instance.getSDKConfig("20;_;_;1");
            ThirdPlatformConfig.isFristEnterMainCity = false;
            Singleton<ThirdPlatformManager>.Instance.processEnterGame(string.Format("{0};_;_;{1};_;_;{2};_;_;{3};_;_;{4};_;_;{5}", ThirdPlatformConfig.AccountID, ThirdPlatformConfig.PlayerID, ThirdPlatformConfig.PlayerName, ThirdPlatformConfig.PlayerLevel, ThirdPlatformConfig.ServerID, ThirdPlatformConfig.ServerName));
        }
    }

    /// <summary>
    /// 播放镜头动画
    /// </summary>
    /// <param name="_animName"></param>
    /// <returns></returns>
    private float PlayCameraAni(string _animName)
    {
        // The temporary camera object is created once and reused. The clip is loaded from
        // Resources/Animations/<name> and added to the Animation only on first use of that name.
        // It returns the clip length in seconds for the caller's wait: a 4.5 s clip means a 4.5 s
        // wait, and a missing clip returns 0, so the caller continues at once.
        if (tempCamera == null)
        {
            tempCamera = new GameObject();
            tempCamera.AddMissingComponent<Camera>();
        }
        var animation = tempCamera.AddMissingComponent<Animation>();
        var clip = Resources.Load(string.Format("Animations/{0}", _animName)) as AnimationClip;
        if (null == clip)
        {
            CatDebugger.LogWarning(string.Format("no found animation clip name is -> {0}", _animName));
            return 0;
        }
        if (null == animation.GetClip(_animName))
        {
            animation.AddClip(clip, _animName);
        }
        animation.Play(_animName);
        return clip.length;
    }

    /// <summary>
    /// Holder for the guide camera clip, created lazily by PlayCameraAni.
    /// </summary>
    private GameObject tempCamera = null;
}

/*
 * Runs one dungeon level from scene load to result. The static LoadDungeon resolves the level's
 * StageData and optional RefChallenge into static fields and asks StageMgr to load its scene;
 * DoLogicLoad, DoDungeonLoad and DoOnSceneLoadEnd then set up the camera, navigation, ground and
 * fall data, map triggers, doors, traps and preloaded assets. Each map trigger gets a
 * DungeonProgress in progressMgrDic, and a registered mob's death runs OnActorDead and
 * ActorDeadDealWithDungeonStage, which tests the level's completeType. A met goal runs the
 * last-hit coroutine, which sets IsCompleted; the IsCompleted subscription made in BattleBegin
 * then starts DungenPass, which ends in SendDungeonEnd and the server reply handled by
 * OnResp_CustomPassResult.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;

/// <summary>
/// 地城关
/// </summary>
public class DungeonStage : Stage
{
    #region 静态数据

    //static data
    public static StageData stageData;
    /// <summary>
    /// Receives the previous stageData each time LoadDungeon runs, before the new row is looked up,
    /// so it changes even when the new lookup fails.
    /// </summary>
    public static StageData lastStageData;
    /// <summary>
    /// Only replaced when the new StageData has a nonzero Id_Server. Otherwise the value from an
    /// earlier load stays, and every later null check on challenge sees that older row.
    /// </summary>
    public static RefChallenge challenge;

    /// <summary>
    /// Instance view of the static field, so every DungeonStage instance reads the same row that
    /// the last LoadDungeon call selected.
    /// </summary>
    public StageData StageData
    {
        get { return stageData; }
    }

    public RefChallenge Challenge
    {
        get { return challenge; }
    }

    /// <summary>
    /// Chooses the StageData row, copies its dungeon type into DungeonMgr, picks the challenge row
    /// and starts the scene load through StageMgr. It returns without loading anything when no
    /// StageData row is found, but by then DebugScene.LevelId and lastStageData have already been
    /// updated.
    /// </summary>
    public static void LoadDungeon(int _dungeonStageId, Action<byte> _synLoadingProgress = null, Action<Action> _onLoadingWinPreClose = null)
    {
        // In the white-box debug scene, id 103 first tries a derived row id and falls back to 103
        // itself. This branch does not copy the dungeon type into DungeonMgr.
        if (DebugScene.WhiteBoxScene && _dungeonStageId == 103)
        {
            // Example: 103 * 10 + 1 gives 1031, which is tried first as both the level id string
            // and the StageData key.
            var dungeonId = _dungeonStageId * 10 + 1;
            DebugScene.LevelId = dungeonId.ToString();
            lastStageData = stageData;
            stageData = StageData.GetRefData(dungeonId);

            // Fallback when the derived id has no row: the plain id is used for both LevelId and
            // the lookup.
            if (stageData == null)
            {
                DebugScene.LevelId = _dungeonStageId.ToString();
                stageData = StageData.GetRefData(_dungeonStageId);
            }
        }
        else
        {
            DebugScene.LevelId = _dungeonStageId.ToString();
            lastStageData = stageData;

            stageData = StageData.GetRefData(_dungeonStageId);
            if (stageData != null)
            {
                // Later checks in PreLoadBreakableEnemyNpc, DoOnSceneLoadEnd, UnInitBattleSetting
                // and the Novice test in BossShow read DungeonMgr.EDungeonType, so it must be set
                // before the scene loads.
                Singleton<DungeonMgr>.Instance.EDungeonType = stageData.dungeonType;
            }
        }

        // With no row there is nothing to load, and the stage stays where it was.
        if (stageData == null) return;

        // A zero Id_Server means no challenge row; challenge is then left as it was, not cleared.
        if (stageData.Id_Server != 0)
        {
            challenge = RefChallenge.GetRefdata(stageData.Id_Server);
        }

        // Scene loading is asynchronous; the two callbacks passed in are handed through for
        // loading progress and for the moment before the loading window closes.
        Singleton<StageMgr>.Instance.LoadStage(GameStage.Dungeon, stageData.sceneName, _synLoadingProgress, false, _onLoadingWinPreClose);
    }
    #endregion

    #region 引用结构
    /// <summary>
    /// Set in DoLogicLoad from a parent component and nulled in OnDestroy. Spawning, drops,
    /// kill-all and result sending all go through it, so it must be set before they run.
    /// </summary>
    public BaseBattleManager BattleMgr { get; set; }

    public PlayBubbleMgr PlayBubbleMgr
    {
        get { return playBubbleMgr; }
    }

    /// <summary>
    /// Created in OnInit. AddHeroBattleAttributeToBattleDataInspector and CalculBattleCheatData
    /// fill it, and SendDungeonEnd sends its CheatDataList with the result.
    /// </summary>
    public BattleDataInspector battleDataInspector { get; private set; }

    /// <summary>
    /// Keyed by map trigger id. PreLoadMapTrigger builds it, and it is cleared in DoDungeonLoad,
    /// OnDungeonProgressPass and OnDestroy.
    /// </summary>
    public Dictionary<int, DungeonProgress> ProgressMgrDic
    {
        get { return progressMgrDic; }
    }

    /// <summary>
    /// Every MsgSender handler registered here has a matching UnregisterMsg in OnDestroy. A handler
    /// added here without its removal there keeps a delegate to a destroyed stage.
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();
        Singleton<ActorGoFactory>.Instance.Initialize();

        MsgSender.RegisterMsg(SendType.DungeonPass, OnDungeonPass);
        MsgSender.RegisterMsg(SendType.BattleEnd, OnBattleEnd);
        MsgSender.RegisterMsg(SendType.ReStartBattle, OnReStartBattle);
        MsgSender.RegisterMsg(SendType.Victory, OnVictory);
        MsgSender.RegisterMsg(SendType.QuitStage, OnQuitStage);
        MsgSender.RegisterMsg(SendType.DungeonFail, OnDungeonFail);
        MsgSender.RegisterMsg(SendType.EnterNextStage, OnEnterNextStage);
        MsgSender.RegisterMsg(SendType.DungeonCameraRoamEnd, OnDungeonCameraRoamEnd);

        // The boss-invade handler exists only in Online play. OnDestroy repeats the same
        // gameplay-type test before it unregisters.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
        {
            MsgSender.RegisterMsg(SendType.BossInvadeBossDead, OnBossInvadeBossDead);
        }

        // May be null when the scene has no TimeShiftManager. DoDungeonLoad and the ChangeTime
        // trigger event test it before use.
        m_TimeShiftManager = FindObjectOfType<TimeShiftManager>();
        battleDataInspector = new BattleDataInspector();

        // Keeps an existing PlayBubbleMgr when OnInit runs on a stage that already has one.
        if (playBubbleMgr == null)
        {
            playBubbleMgr = gameObject.AddComponentEx<PlayBubbleMgr>();
        }

        Singleton<GameGuideManager>.Instance.SetNextFuncGuideStep(GuideType.None);
        // Falls back to 0 when the RefGeneral key is absent. OnDestroy resets it to 0.
        cameraRotateSpeed = RefGeneral.GetFloatValue("CameraRotateSpeed", 0f);
    }

    /// <summary>
    /// Tears down in a fixed order: stop coroutines, unregister messages, dispose subscriptions,
    /// release singletons and battle settings, then drop references and clear collections so
    /// nothing points at the destroyed scene.
    /// </summary>
    protected override void OnDestroy()
    {
        // Runs first so DungenPass, BossShow, the last-hit coroutine and the like cannot resume
        // against the fields cleared below.
        StopAllCoroutines();
        base.OnDestroy();

        MsgSender.UnregisterMsg(SendType.DungeonPass, OnDungeonPass);
        MsgSender.UnregisterMsg(SendType.BattleEnd, OnBattleEnd);
        MsgSender.UnregisterMsg(SendType.ReStartBattle, OnReStartBattle);
        MsgSender.UnregisterMsg(SendType.Victory, OnVictory);
        MsgSender.UnregisterMsg(SendType.QuitStage, OnQuitStage);
        MsgSender.UnregisterMsg(SendType.DungeonFail, OnDungeonFail);
        MsgSender.UnregisterMsg(SendType.EnterNextStage, OnEnterNextStage);
        MsgSender.UnregisterMsg(SendType.DungeonCameraRoamEnd, OnDungeonCameraRoamEnd);

        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
        {
            MsgSender.UnregisterMsg(SendType.BossInvadeBossDead, OnBossInvadeBossDead);
        }

        // Ends every UniRx subscription collected in subscribe (IsCompleted, FightNum, actor Hp),
        // so their lambdas no longer reach this object.
        DisposeSubscribe();

        Singleton<BulletObjectManager>.Instance.Destroy();

        UnInitBattleSetting();

        // InputCtr is the PlayerInputListener component that LoadJoyStick added to the joystick;
        // only that component is destroyed here, and the joystick object itself goes just below.
        Destroy(InputCtr);

        // GameTimer is reached only while the GameBase singleton is still valid, as it may already
        // be gone during scene teardown.
        if (SingletonMonoBehaviour<GameBase>.IsValid())
        {
            GameTimer.Instance.UpdateCallBack.Del(AfterBossShowCallBack);
        }

        if (JoyStick != null)
        {
            Destroy(JoyStick.gameObject);
            JoyStick = null;
        }

        m_TimeShiftManager = null;

        playBubbleMgr = null;

        DoorDic.Clear();
        DoorIDList.Clear();

        playAmbient = null;

        MonsterDeadNumber.Clear();
        breakableList.Clear();
        CurBoss = null;
        protect_npc = null;
        Intercept_target = null;
        EscapeMode_Boss = null;

        DefendMode_targetList.Clear();

        KnockBackSpeedCurve = null;
        KnockFlySpeedCurve = null;
        KnockDownSpeedCurve = null;
        HitEffectCurve = null;
        DeadCurve = null;

        monsterInstDic.Clear();
        unitIdGroupDic.Clear();
        progressMgrDic.Clear();
        deadBornMonster.Clear();

        EventData = null;

        actorInfoList.Clear();

        Actorsecond = null;
        Actorthird = null;
        actor = null;
        NowPlay.Clear();

        _arrow = null;
        PlotController = null;

        BattleMgr = null;

        cameraRotateSpeed = 0;

        // PlayerMgr and DungeonMgr are cleared last, after everything above that still asks them
        // for heroes or the current stage.
        Singleton<PlayerMgr>.Instance.Clear();
        Singleton<DungeonMgr>.Instance.Clear();

        // Removes whatever dungeon callbacks remain on GameTimer, including those added by the
        // camera, movie-mode and TPS code.
        GameTimer.Instance.ClearDungeonStageCallback();
    }

    /// <summary>
    /// Returns the stage's own dictionary, not a copy, so callers that change it change the doors
    /// OpenDoor, CloseDoor and MoveCamera look up.
    /// </summary>
    public Dictionary<int, Door> GetDoorDic()
    {
        return DoorDic;
    }

    /// <summary>
    /// Also the live list; its order is the order in which PreLoadSceneDoor registered the doors.
    /// </summary>
    public List<int> GetDoorIDList()
    {
        return DoorIDList;
    }

    /// <summary>
    /// Counts stage time while the battle is neither completed nor failed and BattleWinMgr says
    /// timing has started. With an OverTime limit it shows a countdown and can end the level in
    /// failure.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        // Once IsCompleted or IsFailure is true, stageTime stops growing, which freezes the value
        // StageTime and StageShowTime report.
        if (!IsCompleted.Value && !IsFailure.Value && Singleton<BattleWinMgr>.Instance.StartTiming)
        {
            stageTime += Time.deltaTime;
            if (stageData != null && stageData.OverTime > 0f)
            {
                // Example: OverTime 120 and stageTime 110.5 give 9.5, which is under 11, so the
                // countdown message is sent on that frame.
                stageShowTime = stageData.OverTime - stageTime;
                // isStartCountDown makes sure the countdown message goes out once per stage
                // instance.
                if (!isStartCountDown && stageShowTime < 11f)
                {
                    isStartCountDown = true;
                    MsgSender.SendMsg(SendType.StartPveBattleWinCountDown);
                }
                // Clamped so the display never shows a negative time.
                if (stageShowTime < 0f)
                {
                    stageShowTime = 0f;
                    // Only LevelChallenge and Tower levels fail on timeout. OnDungeonFail sets
                    // IsFailure, so this block is skipped from the next frame on; other types just
                    // stay at 0.
                    if (stageData.dungeonType == EDungeonType.LevelChallenge || stageData.dungeonType == EDungeonType.Tower)
                    {
                        OnDungeonFail();
                    }
                }
            }
            else
            {
                // Without a time limit the shown time is simply the elapsed time.
                stageShowTime = stageTime;
            }
        }
    }

    protected void DisposeSubscribe()
    {
        // Each subscription is disposed from the end of the list back to the start, and the list
        // is then emptied so a second call disposes nothing twice.
        for (int i = subscribe.Count - 1; i >= 0; i--)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
    }
    #endregion

    #region 摄影机
    /// <summary>
    /// Filled in DoDungeonLoad from the scene's ground material data and exposed as MaterialGraph.
    /// PreLoadEffect tests it for null before reading materials.
    /// </summary>
    protected PF.MaterialGraph _material_graph;
    /// <summary>
    /// Filled in DoDungeonLoad from the scene's free-fall data and exposed as FreeFallInfo.
    /// </summary>
    protected FreeFallInfo __free_fall_info;
    /// <summary>
    /// Read from RefGeneral in OnInit.
    /// </summary>
    public float cameraRotateSpeed;
    /// <summary> 摄影机移动中标识 </summary>
    private bool IsMoveCamera;
    /// <summary> 摄影机移动持续时间计时 </summary>
    private float countTime;
    /// <summary> 摄影机镜头旋转移动自经持续时间 </summary>
    private float MoveCameraCountTime;

    /// <summary>
    /// Has no assignment in this class; the camera code here works through
    /// OrbitFollowCameraCtrl.Instance.
    /// </summary>
    protected OrbitFollowCameraCtrl FollowCameraCtrl { get; set; }
    //摄像机属性控制器

    public PlayerInputListener InputCtr { get; set; }//输入控制器

    /// <summary> 剧情对话 摄影机镜头旋转移动 动作帧 时间 </summary>
    private float moveDampingDuration = 0.1f;

    /// <summary>
    /// Empty hook called once in DoLogicLoad after effects are preloaded; subclasses override it to
    /// change the camera's target values.
    /// </summary>
    protected virtual void AdjustCameraDest()
    {
    }

    /// <summary>
    /// Empty and not virtual; DoLogicLoad calls it right after AdjustCameraDest.
    /// </summary>
    protected void InitCameraSpeed()
    {
    }

    #endregion

    #region 关卡流程
    /// <summary>
    /// Sets up the level in steps, with a yield of one frame between groups: player manager, base
    /// load, camera, battle manager, traps, tornados, powder kegs, joystick, combo area, effects,
    /// curves, unit groups, navigation paths and plot controller.
    /// </summary>
    protected override IEnumerator DoLogicLoad(OnProgress onProgress)
    {
        // PlayerMgr is initialised before base.DoLogicLoad so that anything the base load creates
        // finds it ready.
        Singleton<PlayerMgr>.Instance.Init();

        // The base load runs to the end before the dungeon-specific setup below starts.
        yield return StartCoroutine(base.DoLogicLoad(onProgress));

        // The orbit camera is created only when none exists. The next lines read Instance right
        // after Instantiate, so the prefab's component must set Instance during instantiation.
        if (OrbitFollowCameraCtrl.Instance == null)
        {
            UnityEngine.Object.Instantiate(Resources.Load("Camera/OrbitCameraCtrl"));
            OrbitFollowCameraCtrl.Instance.transform.position = stageData.playerPosition;
            OrbitFollowCameraCtrl.Instance.backupTargetPos = stageData.playerPosition;
        }
        // Per-level camera values keyed by stageData.Id. Without a row, the prefab's own distance
        // and rotations stay.
        RefSceneCamera refInfo = RefSceneCamera.GetRefData(stageData.Id);
        if (refInfo != null)
        {
            OrbitFollowCameraCtrl.Instance.destDistance = refInfo.Distance;
            OrbitFollowCameraCtrl.Instance.destCameraRotUp = refInfo.RotUp;
            OrbitFollowCameraCtrl.Instance.destCameraRotSide = refInfo.RotSide;
            // Removes the "(Clone)" suffix Unity adds to instantiated objects; this only happens
            // when a camera row exists.
            OrbitFollowCameraCtrl.Instance.name = OrbitFollowCameraCtrl.Instance.name.Replace("(Clone)", string.Empty);
        }

        // Must come before PreLoadTornado and PreLoadPowderKeg, which add to BattleMgr's lists.
        BattleMgr = GetComponentInParent<BaseBattleManager>();

        Singleton<BulletObjectManager>.Instance.Initialize();

        // Traps, tornados and powder kegs are built from the lists in stageData; each method walks
        // its own id list.
        PreLoadDungeonTrap();

        PreLoadTornado();
        PreLoadPowderKeg();

        // Joystick and input listener must exist before BattleBegin, which sets
        // InputCtr.MainPlayer and enables the joystick.
        LoadJoyStick();

        // Instantiated at the prefab's own position and never kept in a field.
        Instantiate(Singleton<LocalAssetMgr>.Instance.Load_Map("TeamComboArea"));
        yield return null;

        gameObject.AddComponent<DungeonDefine>();

        PreLoadEffect();
        Singleton<AutoFightMgr>.Instance.Closedfire();
        yield return null;

        AdjustCameraDest();
        InitCameraSpeed();

        // Emptied before any mob spawns, since spawning adds an entry per mob instance id that has
        // unit events.
        UnitHPEventDic.Clear();
        yield return null;

        // Knockback, knock-fly, knock-down, hit and death curves are loaded into public fields;
        // OnDestroy nulls most of them.
        KnockBackSpeedCurve = Resources.Load("Curves/KnockBackSpeedCurve_1", typeof(exTimebasedCurveInfo)) as exTimebasedCurveInfo;
        KnockFlySpeedCurve = Resources.Load("Curves/KnockFlySpeedCurve_202", typeof(exTimebasedCurveInfo)) as exTimebasedCurveInfo;
        KnockFlySpeedCurve_2 = Resources.Load("Curves/KnockFlySpeedCurve_new", typeof(exTimebasedCurveInfo)) as exTimebasedCurveInfo;
        KnockDownSpeedCurve = Resources.Load("Curves/KnockFlySpeedCurve_202", typeof(exTimebasedCurveInfo)) as exTimebasedCurveInfo;
        HitEffectCurve = Resources.Load("Curves/HitEffectCurve", typeof(exTimebasedCurveInfo)) as exTimebasedCurveInfo;
        DeadCurve = Resources.Load<exTimebasedCurveInfo>("Curves/DeadCurve");

        // Groups the level's unit ids by UnitData.GroupId. Example: units 501 and 502 with GroupId
        // 3 give {3: [501, 502]}. The SummonMonster HP event spawns a whole group from this map.
        unitIdGroupDic.Clear();
        for (int i = 0; i < stageData.unitDataIds.Count; i++)
        {
            UnitData info = UnitData.GetRefData(stageData.unitDataIds[i]);
            if (info != null)
            {
                // The first unit of a group creates its list; unit ids with no UnitData row are
                // skipped.
                if (!unitIdGroupDic.ContainsKey(info.GroupId))
                {
                    unitIdGroupDic.Add(info.GroupId, new List<int>());
                }
                unitIdGroupDic[info.GroupId].Add(stageData.unitDataIds[i]);
            }
        }
        // Only rebuilt when the level lists path points; otherwise MonsterNavigationPath keeps
        // whatever it already holds.
        if (stageData.navigationPathIdList.Count > 0)
        {
            ParseNavigationPath(stageData.navigationPathIdList);
        }
        // Added only if missing, then bound to this stage. DungenPass and the plot camera methods
        // poll PlotController.isEnd.
        PlotController = gameObject.AddMissingComponent<DungeonStagePlotController>();
        PlotController.Init(this);
    }

    /// <summary>
    /// Runs once the scene has loaded: weapon effects on heroes, door states, battle environment,
    /// challenge music and ambient sound.
    /// </summary>
    protected override void DoOnSceneLoadEnd()
    {
        base.DoOnSceneLoadEnd();

        // LevelChallenge levels skip the weapon effects; elsewhere every player actor of the
        // fighter type tested gets its weapon effect shown.
        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.LevelChallenge && BattleMgr != null)
        {
            List<ActorInfo> tList = BattleMgr.GetAllActorList();
            for (int i = 0; i < tList.Count; i++)
            {
                if (tList[i].ActorType == EActorType.Player && tList[i].FighterType == EFighterType.Attacker)
                {
                    tList[i].Actor.ShowWeaponEffect(tList[i].Actor.ActorData.Refdata, -1);
                }
            }
        }

        // Walks DoorIDList so doors are handled in registration order. Each door is put into the
        // opened or closed state its DoorData row gives.
        for (int i = 0; i < DoorIDList.Count; i++)
        {
            if (DoorDic.ContainsKey(DoorIDList[i]))
            {
                var door = DoorDic[DoorIDList[i]];
                DoorData data = DoorData.GetRefData(DoorIDList[i]);

                if (data.State == DoorState.Opened)
                {
                    door.OpenDoorComplete();
                }
                else
                {
                    door.CloseDoorComplete();
                }
            }
        }

        // Global flag read by code outside this class; from here on actors count as being in
        // battle.
        GeneralDefine.actorEnvironment = ActorEnvironment.BATTLE;

        // Only LevelChallenge levels with a challenge row get the fight music and FightNum
        // subscription.
        if (challenge != null && stageData.dungeonType == EDungeonType.LevelChallenge)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.ChallePath = challenge.Fightmusicevent;
            Singleton<GeneralDefine>.Instance.IsFirstFight = false;

            // A UniRx ReactiveProperty pushes its current value on subscribe, so ChangeFightMusic
            // runs at once with the current FightNum and again on each change.
            subscribe.Add(FightNum.Subscribe(x =>
            {
                SingletonMonoBehaviour<SoundManager>.Instance.ChangeFightMusic(x);
            }));
        }
        // Found by object name; if the scene has no such object, or it lacks PlayAmbient, no
        // ambient sound starts.
        GameObject ambientObj = GameObject.Find("PlayAmb_actor");
        if (ambientObj != null)
        {
            playAmbient = ambientObj.GetComponent<PlayAmbient>();
            if (playAmbient != null)
            {
                playAmbient.StartAmbient();
            }
        }
    }

    /// <summary>
    /// Both windows are created ahead of time, so they already exist when BattleBegin opens
    /// BattleWin and OnResp_CustomPassResult opens BattleSettlementWin.
    /// </summary>
    protected override void DoPreLoad(OnProgress onProgress)
    {
        base.DoPreLoad(onProgress);

        Singleton<UIWindowController>.Instance.PreCreateWins("BattleWin");
        Singleton<UIWindowController>.Instance.PreCreateWins("BattleSettlementWin");
    }

    /// <summary>
    /// Reuses a CatJoyStick child of the UI camera if one is there, otherwise creates and parents
    /// one. It then adds the input listener and leaves the joystick disabled until BattleBegin.
    /// </summary>
    protected void LoadJoyStick()
    {
        Transform joyStickTran = CameraManager.UGUICamera.transform.Find("CatJoyStick");

        if (joyStickTran == null)
        {
            GameObject joyStick = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("CatJoyStick"), CameraManager.UGUICamera.transform.position, Quaternion.identity);

            joyStick.name = "CatJoyStick";
            // SetParent keeps the world transform, which can change the local scale, so the scale
            // is set back to one right after.
            joyStick.transform.SetParent(CameraManager.UGUICamera.transform);
            joyStick.transform.localScale = Vector3.one;

            joyStickTran = joyStick.transform;
        }

        // AddMissingComponent keeps an existing listener on a reused joystick instead of adding a
        // second one.
        JoyStick = joyStickTran.GetComponent<CNJoystick>();
        InputCtr = JoyStick.AddMissingComponent<PlayerInputListener>();
        // Input stays off during loading; BattleBegin calls Enable.
        JoyStick.Disable();
    }

    /// <summary>
    /// Preloads run and walk effects only for ground materials the level's MaterialGraph contains,
    /// then every effect in the dungeon preload table, then a fixed set of rage and team skill UI
    /// effects.
    /// </summary>
    protected virtual void PreLoadEffect()
    {
        RefFootEffect[] footEffects = RefFootEffect.GetAllFootEffect();
        string effectName;
        for (int i = 0; i < footEffects.Length; i++)
        {
            // With no MaterialGraph, no foot effects are preloaded at all.
            if (MaterialGraph != null && MaterialGraph.HasMaterial((GroundMaterial)footEffects[i].GroundMaterial))
            {
                effectName = footEffects[i].RunEffect;
                if (!string.IsNullOrEmpty(effectName))
                {
                    Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl(effectName);
                }
                effectName = footEffects[i].WalkEffect;
                if (!string.IsNullOrEmpty(effectName))
                {
                    Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl(effectName);
                }
            }
        }

        // Every row of this table is preloaded, whatever the level.
        List<RefDungeonPreLoadEffect> preLoadEffects = RefDungeonPreLoadEffect.GetRefDataList();
        for (int i = 0; i < preLoadEffects.Count; i++)
        {
            Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl(preLoadEffects[i].Name);
        }

        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl("E_UI_RageSkill_Step_1");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl("E_UI_RageSkill_Step_duration_1");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl("E_UI_RageSkill_Step_2");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl("E_UI_RageSkill_Step_duration_2");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl("E_UI_RageSkill_Step_3");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl("E_UI_RageSkill_Step_duration_3");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl("E_UI_TeamSkill_Activate_1");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl("E_UI_TeamSkill_Activate_2");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl("E_UI_TeamSkill_Blast");
    }
    #endregion

    #region 地城流程

    public int DungeonId { get; protected set; }
    /// <summary>
    /// Set by OpenDungeonProgress or GetFirstProgressMgr.
    /// </summary>
    public DungeonProgress CurProgressMgr { get; protected set; }
    /// <summary>
    /// Advances along stageData.triggerIds as OpenDungeonProgress is called; see curnum.
    /// </summary>
    public DungeonProgress NextProgressMgr { get; protected set; }
    public EffectCtrl Arrow
    {
        get { return _arrow; }
    }

    /// <summary>
    /// Loads per-level scene data: time shift state, navigation, ground material and free-fall
    /// polygons, environment box, map triggers, breakables and doors, then reports progress 72.
    /// With no stageData it only ends.
    /// </summary>
    protected IEnumerator DoDungeonLoad(OnProgress onProgress)
    {
        if (stageData != null)
        {
            //重置场景时间
            if (m_TimeShiftManager)
                m_TimeShiftManager.TimeShift_Playing(stageData.DefaultSpaceTimeType, false);

            // Each DungeonProgress is cleared before the dictionary is emptied. PreLoadMapTrigger
            // adds with Dictionary.Add, which throws on a trigger id already present, so reloading
            // without this clear would fail.
            foreach (var p in progressMgrDic.Values)
            {
                p.Clear();
            }
            progressMgrDic.Clear();
            deadBornMonster.Clear();

            // The subscription list is emptied here so subscriptions made after this point start
            // from an empty list.
            subscribe.Clear();

            // Data files are named after the scene unless guideDataName is set. Example: sceneName
            // "A" and guideDataName "B" load "B", "B_material" and "B_freefall".
            string fileName = stageData.sceneName;
            if (!string.IsNullOrEmpty(stageData.guideDataName))
            {
                fileName = stageData.guideDataName;
            }

            //navi data
            PathFinderData path_finder_data = Singleton<LocalAssetMgr>.Instance.Load_DungeonNavData(fileName);
            // Missing navigation data only logs a warning; the path finder keeps whatever it held.
            if (path_finder_data != null)
            {
                PF.PathFinder.Instance.Load_ScriptableObject(path_finder_data);
                path_finder_data = null;
            }
            else
            {
                CatDebugger.LogWarning(fileName + "寻路数据不存在！");
            }

            //material
            _material_graph = transform.AddMissingComponent<PF.MaterialGraph>();
            // AddMissingComponent on the line above keeps one MaterialGraph across reloads; this
            // loads the "_material" file into it.
            MaterialData material_data = Singleton<LocalAssetMgr>.Instance.Load_DungeonGroundMeterialData(fileName + "_material");
            if (material_data != null)
            {
                _material_graph.LoadSTO(material_data);
                material_data = null;
            }
            else
            {
                CatDebugger.LogWarning(fileName + "_material - 地表材质数据不存在！");
            }

            //free fall
            __free_fall_info = transform.AddMissingComponent<FreeFallInfo>();
            // Same pattern for the "_freefall" polygons that FreeFallInfo reads.
            FreeFallData freefall_info_data = Singleton<LocalAssetMgr>.Instance.Load_DungeonFreeFallData(fileName + "_freefall");
            if (freefall_info_data != null)
            {
                __free_fall_info.LoadSTOForGame(freefall_info_data);
                freefall_info_data = null;
            }
            else
            {
                CatDebugger.LogWarning(fileName + "_freefall - 悬崖多边形判定数据不存在！");
            }

            // The environment box is placed at the origin with unit scale and no rotation, named
            // after its asset.
            if (!string.IsNullOrEmpty(stageData.EnvironmentAreaName))//环境盒子
            {
                GameObject environmentArea = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_EnvironmentArea(stageData.EnvironmentAreaName));
                environmentArea.name = stageData.EnvironmentAreaName;
                environmentArea.transform.localPosition = Vector3.zero;
                environmentArea.transform.localScale = Vector3.one;
                environmentArea.transform.localEulerAngles = Vector3.zero;
                if (environmentArea == null)
                {
                    CatDebugger.LogWarning("环境盒子预制体不存在！");
                }
            }
            // Runs after the environment box is in the scene.
            Singleton<EnvironmentMgr>.Instance.Init();

            // Triggers come first because this fills progressMgrDic, which mob spawning and door
            // events rely on.
            PreLoadMapTrigger();

            PreLoadBreakableEnemyNpc();

            PreLoadSceneDoor();

            // Tells the caller's progress callback that this stage of loading has reached 72.
            onProgress(72);
        }

        yield break;
    }

    /// <summary>
    /// Each tornado id with a TornadoData row gets a new empty GameObject with a Tornado component,
    /// initialised from the id and added to BattleMgr.tornadoList. Ids with no row are skipped.
    /// </summary>
    private void PreLoadTornado()
    {
        for (int i = 0; i < stageData.TornadoIdList.Count; i++)
        {
            TornadoData tData = TornadoData.GetRefData(stageData.TornadoIdList[i]);
            if (tData != null)
            {
                GameObject tornadoGo = new GameObject();
                Tornado tornado = tornadoGo.AddMissingComponent<Tornado>();
                tornado.Init(stageData.TornadoIdList[i]);
                BattleMgr.tornadoList.Add(tornado);
            }
        }
    }

    /// <summary>
    /// Each powder keg id with a row loads a "Breakable_114" object, attaches PowderKeg and adds it
    /// to BattleMgr.powderKegList.
    /// </summary>
    private void PreLoadPowderKeg()
    {
        for (int i = 0; i < stageData.PowderKegIdList.Count; i++)
        {
            PowderKegData tData = PowderKegData.GetRefData(stageData.PowderKegIdList[i]);
            if (tData != null)
            {
                GameObject powderKegGo = Singleton<LocalAssetMgr>.Instance.Load_Breakable("Breakable_114");
                if (powderKegGo == null)
                {
                    // If the asset fails to load, the method returns, so the kegs after it in the
                    // list are not created either.
                    return;
                }
                PowderKeg powderKeg = powderKegGo.AddMissingComponent<PowderKeg>();
                powderKeg.Init(stageData.PowderKegIdList[i]);
                BattleMgr.powderKegList.Add(powderKeg);
            }
        }
    }

    /// <summary>
    /// Each trap id creates one trap through TrapFactory at the position, direction, fighter type
    /// and scale of its StageTrapData row.
    /// </summary>
    private void PreLoadDungeonTrap()
    {
        for (int i = 0; i < stageData.trapIdList.Count; i++)
        {
            StageTrapData tData = StageTrapData.GetRefData(stageData.trapIdList[i]);
            Singleton<TrapFactory>.Instance.CreateDungeonTrap(tData.trapId, tData.Position, tData.Direction, tData.FighterType, tData.scale);
        }
    }
    #endregion

    #region Actor 地城队伍 SetUp

    /// <summary>
    /// Public read-only view of the joystick field.
    /// </summary>
    public CNJoystick _JoyStick
    {
        get { return JoyStick; }
    }

    /// <summary>
    /// 计算有关碎片化天赋的数量变化
    /// </summary>
    /// <param name="actorInfos"></param>
    protected void CalculteBreak(List<ActorInfo> actorInfos)
    {
        // For each actor with a nonzero Refdata.Id, that hero's talent buff list is applied to
        // every actor in the list, so a team of n heroes receives the sum of all their buffs.
        for (var i = 0; i < actorInfos.Count; i++)
        {
            if (actorInfos[i].Refdata.Id != 0)
            {
                //英雄talentid 查weaponid  ,talentId
                var HeroTalentBuffValueList = HeroBreakBiz.GetHeroTalentBuffValueList(actorInfos[i].Refdata.Id);
                for (int j = 0; j < HeroTalentBuffValueList.Count; j++)
                {
                    for (int k = 0; k < actorInfos.Count; k++)
                    {
                        // Reads the property, adds the buff value and writes it back. Example:
                        // MaxHp 1000 with a +100 entry becomes 1100.
                        int value = actorInfos[k].Properties.Get(HeroTalentBuffValueList[j].propertyType).Value;
                        value += HeroTalentBuffValueList[j].value;
                        //SetReal主角属性
                        actorInfos[k].Properties.Set(HeroTalentBuffValueList[j].propertyType, value, 0, 0);

                        // When MaxHp grows, Hp is set to the same new value, so the actor has full
                        // health afterwards.
                        if (HeroTalentBuffValueList[j].propertyType == ActorPropertyType.MaxHp)//如果hp也增加
                        {
                            actorInfos[k].Properties.Set(ActorPropertyType.Hp, value, 0, 0);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gathers the ActorData of the main, second and third heroes that exist and records 31
    /// property values for each into battleDataInspector. BattleBegin calls it, so the values are
    /// those at battle start.
    /// </summary>
    public void AddHeroBattleAttributeToBattleDataInspector()
    {
        List<ActorInfo> tList = new List<ActorInfo>();

        // Missing heroes are skipped, so the list holds one to three entries, or none.
        if (Singleton<PlayerMgr>.Instance.GetMainHero() != null)
        {
            tList.Add(Singleton<PlayerMgr>.Instance.GetMainHero().ActorData);
        }

        if (Singleton<PlayerMgr>.Instance.GetSecondHero() != null)
        {
            tList.Add(Singleton<PlayerMgr>.Instance.GetSecondHero().ActorData);
        }

        if (Singleton<PlayerMgr>.Instance.GetThirdHero() != null)
        {
            tList.Add(Singleton<PlayerMgr>.Instance.GetThirdHero().ActorData);
        }

        for (int i = 0; i < tList.Count; i++)
        {
            var actor = tList[i];

            // Every entry is keyed by the hero's Refdata.Id and tagged with the same fighter type.
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.hpMax, actor.Refdata.Id, actor.Properties.MaxHp.Value, EFighterType.Attacker);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.sArmMax, actor.Refdata.Id, actor.Properties.MaxSuperArmor.Value, EFighterType.Attacker);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.phyAtk, actor.Refdata.Id, actor.Properties.PhysAtk, EFighterType.Attacker);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.magAtk, actor.Refdata.Id, actor.Properties.MagicAtk, EFighterType.Attacker);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.phyDef, actor.Refdata.Id, actor.Properties.PhysDef, EFighterType.Attacker);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.magDef, actor.Refdata.Id, actor.Properties.MagicDef, EFighterType.Attacker);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.crit, actor.Refdata.Id, actor.Properties.Crit.Value, EFighterType.Attacker);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.critDmg, actor.Refdata.Id, actor.Properties.CritDamage.Value, EFighterType.Attacker);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.phyDefIgnore, actor.Refdata.Id, actor.Properties.PhyDefIgnore, EFighterType.Attacker);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.magDefIgnore, actor.Refdata.Id, actor.Properties.MagicDefIgnore, EFighterType.Attacker);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.atkSpdBonus, actor.Refdata.Id, actor.Properties.AtkSpeedBounus, EFighterType.Attacker);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.coolDown, actor.Refdata.Id, actor.Properties.CoolDown, EFighterType.Attacker);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.nAtkDmgBonus, actor.Refdata.Id, actor.Properties.NormalAtkDmgBounus, EFighterType.Attacker);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.skDmgBonus, actor.Refdata.Id, actor.Properties.SkillDmgBounus, EFighterType.Attacker);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.phyDmgBonus, actor.Refdata.Id, actor.Properties.PhysDmgBounus, EFighterType.Attacker);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.magDmgBonus, actor.Refdata.Id, actor.Properties.MagicDmgBounus, EFighterType.Attacker);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.sArmDmgBonus, actor.Refdata.Id, actor.Properties.SuperArmorDmgBounus, EFighterType.Attacker);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.teamSkEngBonus, actor.Refdata.Id, actor.Properties.TeamSkillEnergeBounus, EFighterType.Attacker);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.nAtkLeech, actor.Refdata.Id, actor.Properties.NormalAtkLeech, EFighterType.Attacker);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.skLeech, actor.Refdata.Id, actor.Properties.SkillLeech, EFighterType.Attacker);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.cureBonus, actor.Refdata.Id, actor.Properties.CureBounus, EFighterType.Attacker);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.cureFix, actor.Refdata.Id, actor.Properties.CureFix, EFighterType.Attacker);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.critRes, actor.Refdata.Id, actor.Properties.CritResist.Value, EFighterType.Attacker);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.critDmgRes, actor.Refdata.Id, actor.Properties.CritDmgResist, EFighterType.Attacker);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.dmgRfl, actor.Refdata.Id, actor.Properties.DmgRefelect, EFighterType.Attacker);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.nAtkDmgRdu, actor.Refdata.Id, actor.Properties.NormalAtkDmgReduction, EFighterType.Attacker);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.skDmgRdu, actor.Refdata.Id, actor.Properties.SkillDmgReduction, EFighterType.Attacker);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.phyDmgRdu, actor.Refdata.Id, actor.Properties.PhysDmgReduction, EFighterType.Attacker);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.magDmgRdu, actor.Refdata.Id, actor.Properties.MagicDmgReduction, EFighterType.Attacker);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.sArmDmgRdu, actor.Refdata.Id, actor.Properties.SuperArmorDmgReduction, EFighterType.Attacker);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.angerBonus, actor.Refdata.Id, actor.Properties.AngerBounus, EFighterType.Attacker);
        }
    }

    #endregion

    #region 地城预加载

    /// <summary>
    /// Creates one map trigger object and one DungeonProgress per trigger id, in list order. Each
    /// progress receives the ids of all triggers before it, then the level's scene buff effects are
    /// preloaded.
    /// </summary>
    private void PreLoadMapTrigger()
    {
        List<int> parentTrigger = new List<int>();
        for (int i = 0; i < stageData.triggerIds.Count; i++)
        {
            int dungeonProgressId = stageData.triggerIds[i];

            TriggerData refData = DoLoadMapTrigger(stageData, i);
            // Example: triggerIds [10, 20, 30] give 10 no parents, 20 the parents [10] and 30 the
            // parents [10, 20]. ToArray copies the list so later additions do not change earlier
            // progresses.
            DungeonProgress proMagr = new DungeonProgress(dungeonProgressId, this, refData, parentTrigger.ToArray());
            progressMgrDic.Add(dungeonProgressId, proMagr);

            // Added after the progress is built, so a trigger never lists itself as a parent.
            parentTrigger.Add(dungeonProgressId);
        }

        // Scene buff effects are preloaded for every buff id of every scene buff group the level
        // lists; group ids without a row are skipped.
        for (int i = 0; i < stageData.sceneBuffIdList.Count; i++)
        {
            StageSceneBuffData tRef = StageSceneBuffData.GetRefData(stageData.sceneBuffIdList[i]);
            if (tRef != null)
            {
                for (int j = 0; j < tRef.SceneBuffId.Count; j++)
                {
                    PreloadSceneBuff(tRef.SceneBuffId[j]);
                }
            }
        }
    }

    /// <summary>
    /// Follows a scene buff's buff, shield and dot ids down to their effect ids and preloads each
    /// effect. Rows whose Id is 0 are skipped at every step.
    /// </summary>
    private void PreloadSceneBuff(int sceneBuffId)
    {
        RefSceneBuff tRef = RefSceneBuff.GetRefData(sceneBuffId);
        if (tRef.Id == 0) return;

        for (int i = 0; i < tRef.buffId.Count; i++)
        {
            RefBuffInfo refBuffInfo = RefBuffInfo.GetRefData(tRef.buffId[i]);
            // A buff whose effect id is 0 or less adds nothing.
            if (refBuffInfo.Id == 0) continue;

            if (refBuffInfo.BuffEffectId > 0)
            {
                PreloadBuffEffect(refBuffInfo.BuffEffectId);
            }
        }

        for (int i = 0; i < tRef.shieldId.Count; i++)
        {
            RefShield refShield = RefShield.GetRefData(tRef.shieldId[i]);
            if (refShield.id == 0) continue;

            if (refShield.effectId > 0)
            {
                PreloadBuffEffect(refShield.effectId);
            }
        }

        // Dots need two lookups: the dot row gives a type, and the type row gives the effect id.
        for (int i = 0; i < tRef.dotId.Count; i++)
        {
            RefDotInfo refDotInfo = RefDotInfo.GetRefData(tRef.dotId[i]);
            if (refDotInfo.Id == 0) continue;

            RefDotType refDotType = RefDotType.GetRefdata(refDotInfo.Type);
            if (refDotType.Type == 0) continue;

            if (refDotType.DotEffectId > 0)
            {
                PreloadBuffEffect(refDotType.DotEffectId);
            }
        }
    }

    /// <summary>
    /// Preloads up to four effect names of one buff effect row: start, head, main and end. Empty
    /// names are skipped.
    /// </summary>
    private void PreloadBuffEffect(int buffEffectId)
    {
        RefBuffEffect refBuffEffect = RefBuffEffect.GetRefData(buffEffectId);
        if (refBuffEffect.Id == 0) return;

        if (!string.IsNullOrEmpty(refBuffEffect.StartEffect))
        {
            Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl(refBuffEffect.StartEffect);
        }
        if (!string.IsNullOrEmpty(refBuffEffect.HeadEffect))
        {
            Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl(refBuffEffect.HeadEffect);
        }
        if (!string.IsNullOrEmpty(refBuffEffect.EffectName))
        {
            Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl(refBuffEffect.EffectName);
        }
        if (!string.IsNullOrEmpty(refBuffEffect.EndEffect))
        {
            Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl(refBuffEffect.EndEffect);
        }
    }

    /// <summary> 破碎物件 怪 个别npc </summary>
    private void PreLoadBreakableEnemyNpc()
    {
        // Novice, UGCMode, AsyncBattle and NewHero dungeons skip this preload entirely, including
        // the breakables at the end.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Novice ||
            Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode ||
            Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.AsyncBattle ||
            Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.NewHero)
        {
            return;
        }

        // Tracks model ids whose Ice material was already cached, so that material is cached once
        // per model.
        List<int> usedModel = new List<int>();

        RefActor _refActorInfo;
        //预加载角色模型相关的数据，包括骨架、动画、动作模组、模型预制体、战斗动画状态机、战斗场景相关材质和预制体
        RefPreloadActorData tRef = RefPreloadActorData.GetRefData(stageData.Id);
        // With no preload row for this level, actor preloading is skipped, but the effects and
        // breakables below still run.
        if (tRef != null)
        {
            // A row with no actors only logs a warning.
            if (tRef.actorIds == null || tRef.actorIds.Count == 0)
            {
                CatDebugger.LogWarning("关卡"
                                        + stageData.Id
                                        + "找不到角色的预加载信息数据");
            }
            else
            {
                for (int i = 0; i < tRef.actorIds.Count; i++)
                {
                    // actorIds and needCounts run in parallel; index i in one belongs to index i
                    // in the other.
                    _refActorInfo = RefActor.GetRefData(tRef.actorIds[i]);
                    //预加载模型对应的音效
                    if (Unity.IsHeroModel(_refActorInfo.Id))
                    {
                        // Hero models load their sound bank with the currently selected language
                        // and the configured language; other models load a plain bank named after
                        // the model id.
                        string MyVoice = VoiceConfig.GetVoice(LanguageSelectedWin.currentLanguageType);
                        string StartVoice = VoiceConfig.GetVoice(Config.GetConfig().LanguageType);
                        FMODBankManager.GetInstances().LoadHeroBank(_refActorInfo.ModelId + ".bank", MyVoice, StartVoice);
                    }
                    else
                    {
                        FMODBankManager.GetInstances().LoadBank(_refActorInfo.ModelId + ".bank", true);
                    }
                    //加载模型骨架和动作
                    string animatorControllerPath = "Actor_" + _refActorInfo.ModelId.ToString() + "_Animator_Controller";
                    // UGCBuild actors and model ids 860 to 865 load their animator controller
                    // through the UGC loader; all others use the battle loader. Both use the name
                    // "Actor_<ModelId>_Animator_Controller".
                    if (_refActorInfo.ActorType == EActorType.UGCBuild || (_refActorInfo.ModelId >= 860 && _refActorInfo.ModelId <= 865))
                    {
                        Singleton<LocalAssetMgr>.Instance.Load_UGCAnimatorController(animatorControllerPath);
                    }
                    else
                    {
                        Singleton<LocalAssetMgr>.Instance.Load_BattleAnimatorController(animatorControllerPath);
                    }

                    //boss初始动作类型为座驾类型时，需要预加载其骑乘角色相关的信息
                    RefRideActor tRef_rideActor = RefRideActor.GetRefData(_refActorInfo.Id);
                    // Actors that have a ride row also load the rider's listed start clips, by the
                    // rider's animator id.
                    if (tRef_rideActor != null)
                    {
                        RefActor tRef_rider = RefActor.GetRefData(tRef_rideActor.riderId);
                        if (tRef_rideActor.riderInitReplaceClipNames != null && tRef_rideActor.riderInitOriginClipNames.Count > 0)
                        {
                            for (int j = 0; j < tRef_rideActor.riderInitOriginClipNames.Count; j++)
                            {
                                Singleton<LocalAssetMgr>.Instance.Load_AnimationClip(tRef_rider.animatorId, tRef_rideActor.riderInitOriginClipNames[j]);
                            }
                        }
                    }


                    RefActor tRef_rightWeaponActor = null;
                    //如果是组合型角色，则需要初始化武器部分
                    if (_refActorInfo.CombinedPartId > 0)
                    {
                        // A combined actor also loads the animator controller of its part actor,
                        // found through CombinedPartId.
                        tRef_rightWeaponActor = RefActor.GetRefData(_refActorInfo.CombinedPartId);
                        //预加载模型骨架和动作
                        animatorControllerPath = "Actor_" + tRef_rightWeaponActor.ModelId.ToString() + "_Animator_Controller";
                        Singleton<LocalAssetMgr>.Instance.Load_BattleAnimatorController(animatorControllerPath);
                    }

                    // Runs needCounts[i] times, so a count of 3 puts three cache entries of the
                    // actor, and of its combined part, into ActorGoFactory.
                    for (int j = 0; j < tRef.needCounts[i]; j++)
                    {
                        PreLoadActorAllSkillEffect(_refActorInfo.Id);
                        PreLoadAllSkillHitEvent(_refActorInfo);
                        Singleton<ActorGoFactory>.Instance.DirectCreateCache(_refActorInfo.Id);
                        //如果是组合型角色，则预加载武器相关资源，跳过武器的模型预制体
                        if (tRef_rightWeaponActor != null)
                        {
                            PreLoadActorAllSkillEffect(tRef_rightWeaponActor.Id);
                            PreLoadAllSkillHitEvent(tRef_rightWeaponActor);
                            Singleton<ActorGoFactory>.Instance.DirectCreateCache(tRef_rightWeaponActor.Id);
                        }

                        // Model ids outside 860 to 899 get their "Game" and "Dead" materials
                        // cached on every pass. Example: model 305 with a count of 2 caches Game
                        // and Dead twice each and Ice once.
                        if (_refActorInfo.ModelId < 860 || _refActorInfo.ModelId > 899)
                        {
                            Singleton<MaterialFactory>.Instance.DirectCreateCache(string.Format("Race_{0}_Game", _refActorInfo.ModelId));
                            Singleton<MaterialFactory>.Instance.DirectCreateCache(string.Format("Race_{0}_Dead", _refActorInfo.ModelId));
                            // The Ice material depends on usedModel, so a model that appears under
                            // several actor ids still gets it once.
                            if (!usedModel.Contains(_refActorInfo.ModelId))
                            {
                                Singleton<MaterialFactory>.Instance.DirectCreateCache(string.Format("Race_{0}_Ice", _refActorInfo.ModelId));
                                usedModel.Add(_refActorInfo.ModelId);
                            }
                        }

                        // Model ids 101 to 199 also cache a weapon texture material.
                        if (_refActorInfo.ModelId > 100 && _refActorInfo.ModelId < 200)//主角武器贴图
                        {
                            Singleton<MaterialFactory>.Instance.DirectCreateCache(string.Format("Race_{0}_wep_Game_2", _refActorInfo.ModelId));
                        }
                    }
                }
            }
        }

        // Each of these three effects is preloaded with a count of 5.
        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl(ActorInfo.BUFF_BATI_BREAK, 5);
        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl(ActorInfo.BUFF_BATI_RECOVERY, 5);
        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl(ActorInfo.MOB_BATI_BREAK, 5);

        UnitData _refGenerate;
        // Every unit of the level whose actor is a Breakable gets its "Breakable_<ModelId>" prefab
        // preloaded along with the scene buffs it can drop.
        for (int i = 0; i < stageData.unitDataIds.Count; i++)
        {
            _refGenerate = UnitData.GetRefData(stageData.unitDataIds[i]);

            // Units whose actor row is missing are skipped.
            _refActorInfo = RefActor.GetRefData(_refGenerate.ActorId);
            if (_refActorInfo == null) continue;

            if (_refActorInfo.ActorType == EActorType.Breakable)
            {
                Singleton<LocalAssetMgr>.Instance.PreLoadBreakable("Breakable_" + _refActorInfo.ModelId.ToString());

                for (int j = 0; j < _refGenerate.DropIDs.Count; j++)
                {
                    PreloadSceneBuff(_refGenerate.DropIDs[j]);
                }
            }
        }

        // The list is only local; clearing it here frees it before the method returns.
        usedModel.Clear();
        usedModel = null;
    }

    /// <summary>
    /// Preloads the effects listed for a model id, plus weapon effects when a live actor is given.
    /// Without an ActorInfo, the id passed in is used as the model id as it stands.
    /// </summary>
    protected void PreLoadActorAllSkillEffect(int _mobID, ActorInfo _actorInfo = null)
    {
        int modelId = _actorInfo != null ? _actorInfo.Refdata.ModelId : _mobID;
        RefActorEffects.PreLoadActorEffect(modelId);

        // Weapon effects need the actor object, so they are only preloaded when one exists.
        if (_actorInfo != null && _actorInfo.Actor != null)
        {
            _actorInfo.Actor.PreLoadWeaponEffect(_actorInfo.Refdata);
        }
    }

    /// <summary>
    /// Builds every door the level lists, places it from its DoorData row and registers its Door
    /// component once per id, then preloads the door's effect names.
    /// </summary>
    protected void PreLoadSceneDoor()
    {
        for (int i = 0; i < stageData.doorIds.Count; i++)
        {
            int tDoorId = stageData.doorIds[i];
            DoorData tData = DoorData.GetRefData(tDoorId);

            // The prefab name comes from the DoorData row; a null result only logs an error and
            // moves on to the next door.
            GameObject tDoor = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_SceneDoor(tData.Prefab));
            if (null == tDoor)
            {
                CatDebugger.LogError(string.Format("no this air wall prefab is -> {0}", tData.Prefab));
                continue;
            }

            tDoor.transform.localPosition = tData.Position;
            tDoor.transform.localScale = tData.Scale;
            tDoor.transform.localEulerAngles = tData.EulerAngles;

            Door tDoorInfo = tDoor.transform.GetComponent<Door>();
            // A second door with an id already registered, or a prefab without Door, is placed in
            // the scene but not registered, so OpenDoor and CloseDoor cannot reach it.
            if (tDoorInfo != null && !DoorDic.ContainsKey(tDoorId))
            {
                DoorDic.Add(tDoorId, tDoorInfo);
                DoorIDList.Add(tDoorId);
                tDoorInfo.SetIsDeleteCollider(tData.DeleteColliderAfterOpen);
                tDoorInfo.SatScale(tDoor.transform.localScale);
                tDoorInfo.SetIsAirDoor(tData.IsAirDoor);
                tDoorInfo.SetRect(tDoor.transform);

                // Each of the five door effect names is preloaded only when set on the Door
                // component.
                if (!string.IsNullOrEmpty(tDoorInfo.OpenDoorEffectName))
                {
                    Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl(tDoorInfo.OpenDoorEffectName);
                }
                if (!string.IsNullOrEmpty(tDoorInfo.CloseDoorEffectName))
                {
                    Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl(tDoorInfo.CloseDoorEffectName);
                }
                if (!string.IsNullOrEmpty(tDoorInfo.OpenedDoorEffectName))
                {
                    Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl(tDoorInfo.OpenedDoorEffectName);
                }
                if (!string.IsNullOrEmpty(tDoorInfo.ClosedDoorEffectName))
                {
                    Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl(tDoorInfo.ClosedDoorEffectName);
                }
                if (!string.IsNullOrEmpty(tDoorInfo.AirDoorEffectName))
                {
                    Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl(tDoorInfo.AirDoorEffectName);
                }
            }
        }
    }

    #endregion

    #region 铁笼
    /// <summary>
    /// Only RescueMode calls this, from InitModeController. The spawn methods load the same
    /// "Ironcage" asset themselves when prefab_cage is still null.
    /// </summary>
    private void PreLoadCage()//拖车 铁笼 铁索
    {
        prefab_cage = Singleton<LocalAssetMgr>.Instance.Load_SceneDoor("Ironcage");
    }
    #endregion

    #region 门 破碎物 触发器
    /// <summary>
    /// Unknown door ids are ignored by both OpenDoor and CloseDoor.
    /// </summary>
    private void OpenDoor(int _doorId)
    {
        if (DoorDic.ContainsKey(_doorId))
        {
            DoorDic[_doorId].OpenDoor();
        }
    }

    private void CloseDoor(int _doorId)
    {
        if (DoorDic.ContainsKey(_doorId))
        {
            DoorDic[_doorId].CloseDoor();
        }
    }

    /// <summary>
    /// Spawns one breakable for a unit id, copying the unit's position, rotation, scale factor and
    /// drop settings onto its BreakableAttackedDeal, and records it in breakableList for Bonfire.
    /// </summary>
    public void LoadBreakable(int _generateId)
    {
        UnitData unitData = UnitData.GetRefData(_generateId);
        RefActor refActor = RefActor.GetRefData(unitData.ActorId);
        // Units without an actor row, or whose actor is not a Breakable, spawn nothing.
        if (refActor == null) return;

        if (refActor.ActorType == EActorType.Breakable)
        {
            GameObject breakable = Singleton<LocalAssetMgr>.Instance.Load_Breakable("Breakable_" + refActor.ModelId.ToString());
            if (breakable != null)
            {
                breakable.transform.position = unitData.Position;
                breakable.transform.rotation = Quaternion.Euler(unitData.EulerAngles);
                Vector3 scale = breakable.transform.localScale;
                // The prefab's own scale is multiplied on each axis. Example: (2, 2, 2) with
                // ScaleMultiple 1.5 becomes (3, 3, 3).
                breakable.transform.localScale = new Vector3(scale.x * unitData.ScaleMultiple, scale.y * unitData.ScaleMultiple, scale.z * unitData.ScaleMultiple);

                // A breakable without BreakableAttackedDeal is placed but not configured or
                // tracked.
                BreakableAttackedDeal deal = breakable.GetComponent<BreakableAttackedDeal>();
                if (deal != null)
                {
                    // ToArray hands the breakable its own copy of the drop ids.
                    deal.DropId = unitData.DropIDs.ToArray();
                    deal.UnitID = unitData.Id;
                    deal.IsExtraDrop = unitData.IsExtraDrop;
                    deal.IsRefreshMob = unitData.IsRefreshMob;
                    deal.BreakableRefreshMobId = unitData.BreakableRefreshMobId;
                    // Gives the breakable a MovingObject, added only if missing, and stores it on
                    // the deal.
                    PF.MovingObject movingObject = breakable.AddMissingComponent<PF.MovingObject>();
                    deal.mo = movingObject;
                    breakableList.Add(deal);
                }
            }
        }
    }

    /// <summary>
    /// Instantiates one map trigger's prefab at its table transform and links its MapTrigger
    /// component back to this stage. It returns the trigger's row, or null when the prefab does not
    /// load.
    /// </summary>
    private TriggerData DoLoadMapTrigger(StageData _dungeonInfo, int _index)
    {
        int triggerId = _dungeonInfo.triggerIds[_index];
        TriggerData triggerData = TriggerData.GetRefData(triggerId);
        GameObject prefab = Singleton<LocalAssetMgr>.Instance.Load_DungeonStatic(triggerData.Prefab);
        if (prefab != null)
        {
            GameObject triggerGo = Instantiate(prefab);
            // Example: trigger id 42 is named "mapTrigger_42".
            triggerGo.name = "mapTrigger_" + triggerId.ToString();
            triggerGo.transform.position = triggerData.Position;
            triggerGo.transform.eulerAngles = triggerData.EulerAngles;
            triggerGo.transform.localScale = triggerData.Scale;
            // Conveyor triggers have their MeshRenderer turned on, so they stay visible in play.
            if (triggerData.TriggerType == MapTriggerType.Conveyor)
            {
                triggerGo.GetComponent<MeshRenderer>().enabled = true;
            }

            MapTrigger mapTrigger = triggerGo.AddMissingComponent<MapTrigger>();
            mapTrigger.triggerType = triggerData.TriggerType;
            mapTrigger.targetPosition = triggerData.TargetPosition;
            mapTrigger.dungeonProgressId = triggerData.Id;
            mapTrigger.triggerData = triggerData;
            mapTrigger.currentStage = this;
            return triggerData;
        }
        // A missing prefab yields null here, so PreLoadMapTrigger still creates the progress, but
        // with no trigger data.
        return null;
    }
    #endregion

    #region 地城进程
    /// <summary>
    /// Makes the given progress current when it exists, and moves NextProgressMgr one step along
    /// triggerIds on each call, whatever id is passed.
    /// </summary>
    public void OpenDungeonProgress(int _dungeonProgressId)
    {
        if (progressMgrDic.ContainsKey(_dungeonProgressId))
        {
            CurProgressMgr = progressMgrDic[_dungeonProgressId];
        }

        if (stageData.triggerIds.Count > 1)
        {
            DungeonProgress nextProgress;
            // Example with triggerIds [10, 20, 30] and curnum starting at 1: the first call sets
            // Next to 20 and curnum to 2, and later calls keep Next at 30.
            ProgressMgrDic.TryGetValue(stageData.triggerIds[curnum], out nextProgress);
            NextProgressMgr = nextProgress;
            // curnum stops at the last index, so the next progress never runs past the end of the
            // list.
            if (curnum < stageData.triggerIds.Count - 1)
            {
                curnum++;
            }
        }
        else
        {
            // A level with a single trigger uses the current progress as the next one.
            NextProgressMgr = CurProgressMgr;
        }
    }

    /// <summary>
    /// Fills in Current and Next only when they are still null. It needs at least one trigger id,
    /// and progressMgrDic must still hold the first trigger, since the indexer throws on a missing
    /// key.
    /// </summary>
    public void GetFirstProgressMgr()
    {
        if (CurProgressMgr == null)
        {
            CurProgressMgr = progressMgrDic[stageData.triggerIds[0]];
        }
        if (NextProgressMgr == null)
        {
            NextProgressMgr = CurProgressMgr;
        }
    }

    /// <summary>
    /// Compares by reference with the last trigger's progress. This needs that entry to still be in
    /// progressMgrDic, which stops being true once OnDungeonProgressPass clears it.
    /// </summary>
    public bool IsLastProgressMgr(DungeonProgress _Next)
    {
        return _Next == progressMgrDic[stageData.triggerIds[stageData.triggerIds.Count - 1]];
    }

    /// <summary>
    /// The id passed in is not used; every call checks all triggers. Once the dictionary is cleared
    /// here, IsAllDungeonProgressPass returns false for any level that has trigger ids.
    /// </summary>
    public void OnDungeonProgressPass(int _dungeonProgressId)
    {
        if (IsAllDungeonProgressPass())
        {
            KillAllMonster();
            progressMgrDic.Clear();
        }
    }

    /// <summary>
    /// Forces DeadBySelf on every Defencer mob, elite, boss and defend tower, except PirateGoblin
    /// and ChestMob actors. It only acts while DungeonMgr reports a current dungeon stage.
    /// </summary>
    public void KillAllMonster()
    {
        DungeonStage stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
        if (null != stage)
        {
            // actorInfoList is a shared scratch list that many methods refill, so its contents
            // only hold until the next GetAllActorList call.
            BattleMgr.GetAllActorList(actorInfoList);
            // Walks from the end of the list back to the start.
            for (int i = actorInfoList.Count - 1; i >= 0; i--)
            {
                ActorInfo info = actorInfoList[i];
                if (info.Actor is PirateGoblin || info.Actor is ChestMob)
                {
                    continue;
                }

                if (info.FighterType == EFighterType.Defencer)
                {
                    if (info.ActorType == EActorType.Mob || info.ActorType == EActorType.Elite || info.ActorType == EActorType.Boss || info.ActorType == EActorType.DefendTower)
                    {
                        info.DeadBySelf();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Plays the level's camera roam animation. Without one, DungeonCameraRoamEnd is sent at once,
    /// and OnDungeonCameraRoamEnd receives it as if the roam had finished.
    /// </summary>
    protected void DoDungeonCameraRoam()
    {
        if (!string.IsNullOrEmpty(stageData.roamAnimation))
        {
            Singleton<CameraRoamMgr>.Instance.PlayCameraAnim(stageData.roamAnimation);
        }
        else
        {
            MsgSender.SendMsg(SendType.DungeonCameraRoamEnd);
            CatDebugger.LogWarning("dungeon [" + stageData.sceneName + "] has no roam animation!");
        }
    }

    /// <summary>
    /// Starts the fight: records hero stats, points input at the main hero, shows all heroes,
    /// starts the battle managers, opens BattleWin, enables the joystick, sends the stage messages
    /// and subscribes to IsCompleted.
    /// </summary>
    protected virtual void BattleBegin()
    {
        AddHeroBattleAttributeToBattleDataInspector();

        Actor mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
        // The main hero from PlayerMgr must exist here; it is also used below for the light center
        // and the HeroComeOnTheStage message.
        InputCtr.MainPlayer = mainHero;

        // Team members that BattleMgr does not know are skipped.
        foreach (TeamMateInfo teamMate in Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList)
        {
            ActorInfo info = BattleMgr.GetActor(teamMate.InstID);
            if (info != null)
            {
                info.Actor.gameObject.SetActive(true);
            }
        }

        // These three managers are released again in UnInitBattleSetting.
        Singleton<MobaSkillManager>.Instance.Init();
        Singleton<BattleWinMgr>.Instance.Init();
        Singleton<HeadUpNoticeMgr>.Instance.Init();

        if (SingletonMonoBehaviour<MechLightManager>.IsValid())
        {
            SingletonMonoBehaviour<MechLightManager>.Instance.centerPoint = mainHero.transform;
        }

        Singleton<UIWindowController>.Instance.OpenWindowSync("BattleWin", null);
        MsgSender.SendMsg(SendType.HeroComeOnTheStage, mainHero.ActorData);
        // Input is turned on only after the battle window is open.
        JoyStick.Enable();
        MsgSender.SendMsg(SendType.EnterStage, challenge);
        MsgSender.SendMsg(SendType.StageIntroduce, challenge);

        // The ReactiveProperty pushes its current false value on subscribe, so OnStageCompleted
        // runs once doing nothing; the true value later starts DungenPass.
        subscribe.Add(IsCompleted.Subscribe(x =>
        {
            OnStageCompleted(x);
        }));
    }

    /// <summary>
    /// Adds the controller for the level's complete type. RescueMode only loads the cage, and the
    /// other types add nothing. protect_npc, Intercept_target and DefendMode_targetList are passed
    /// as they are at the time of the call, so they must be filled first.
    /// </summary>
    public void InitModeController()
    {
        switch (stageData.completeType)
        {
            case CompleteType.ProtectMode:
                ProtectModeController protectCtrl = gameObject.AddMissingComponent<ProtectModeController>();
                protectCtrl.Initialize(protect_npc, stageData);
                break;
            case CompleteType.EscapeMode:
                EscapeModeController escapeCtrl = gameObject.AddMissingComponent<EscapeModeController>();
                escapeCtrl.Init(stageData);
                break;
            case CompleteType.RescueMode:
                PreLoadCage();
                break;
            case CompleteType.InterceptMode:
                InterceptModeController interceptCtrl = gameObject.AddMissingComponent<InterceptModeController>();
                interceptCtrl.Init(Intercept_target, stageData);
                break;
            case CompleteType.DefenceMode:
                DefendModeController defendCtrl = gameObject.AddMissingComponent<DefendModeController>();
                defendCtrl.Init(DefendMode_targetList, stageData);
                break;
            case CompleteType.SurvivalMode:
                SurvivalModeController survivalCtrl = gameObject.AddMissingComponent<SurvivalModeController>();
                survivalCtrl.Init(stageData);
                break;
            case CompleteType.KillSpecifiedMonster:
                // Kept in killsm_ctrl because ActorDeadDealWithDungeonStage asks it about each
                // death in KillSpecifiedMonster mode, so this must run before such a level's first
                // kill.
                killsm_ctrl = gameObject.AddMissingComponent<KillSpecifiedMonsterModeController>();
                killsm_ctrl.Init(stageData);
                break;
        }
    }

    protected virtual void OnDungeonPass(params object[] _objs)
    {
        // Setting IsCompleted reaches BattleBegin's subscription, which starts DungenPass.
        IsCompleted.Value = true;
        Singleton<UIWindowController>.Instance.CloseAllWindow();
    }

    /// <summary>
    /// Marks failure, which stops the timer in Update, then sends the loss result once and shows
    /// the failure window.
    /// </summary>
    protected virtual void OnDungeonFail(params object[] _objs)
    {
        IsFailure.Value = true;
        // SendDungeonEnd does nothing if a result was already sent.
        SendDungeonEnd(false);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        Singleton<UIWindowController>.Instance.OpenWindow("BattleFailureWin");
    }

    /// <summary>
    /// Leaves the dungeon: -1 goes back to the main stage, any other value enters that stage id.
    /// Auto fight is closed only outside Online play.
    /// </summary>
    public void QuitStage(int _nextStage = -1, Action<Action> _onLoadingWinPreClose = null)
    {
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
        {
            Singleton<AutoFightMgr>.Instance.Closedfire();
        }
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        SingletonMonoBehaviour<SoundManager>.Instance.StopMusic();

        // The loading callback is passed only on the way to the main stage.
        if (_nextStage == -1)
        {
            SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage(true, _onLoadingWinPreClose);
        }
        else
        {
            SingletonMonoBehaviour<CatGame>.Instance.EnterStage(_nextStage, null, null);
        }
    }

    protected virtual void OnDungeonCameraRoamEnd(params object[] _objs)
    {
    }

    /// <summary>
    /// The first message argument is expected to be the boss Actor; anything else, or a destroyed
    /// object, is ignored through Unity's null test.
    /// </summary>
    private void OnBossInvadeBossDead(params object[] objs)
    {
        if (objs != null && objs.Length > 0)
        {
            Actor boss = objs[0] as Actor;
            if (boss)
            {
                DoBossDrop(boss);
            }
        }
    }

    /// <summary>
    /// NewHero dungeons leave without sending a result; all others send a loss, unless a result was
    /// already sent.
    /// </summary>
    private void OnBattleEnd(params object[] _objs)
    {
        if (stageData.dungeonType != EDungeonType.NewHero)
        {
            SendDungeonEnd(false);
        }
        QuitStage();
    }

    protected virtual void OnQuitStage(params object[] _objs)
    {
        QuitStage();
    }

    /// <summary>
    /// Restarts by asking StageInfoMgr to enter the current challenge again with the LevelChallenge
    /// team's hero list, but only when the entry check passes.
    /// </summary>
    private void OnReStartBattle(params object[] _objs)
    {
        if (!Singleton<StageInfoMgr>.Instance.IsCanEnterStage(-1, 1))
        {
            return;
        }
        // The team is always the LevelChallenge team, whatever the current dungeon type.
        BattleTeamBiz teamBiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker));
        Singleton<StageInfoMgr>.Instance.SenPassFight(Singleton<StageInfoMgr>.Instance.chanllengeData.Value.id, teamBiz.HeroList);
    }

    /// <summary>
    /// Goes on to the challenge's posChallenge. With posChallenge 0 a tip is shown and the player
    /// stays.
    /// </summary>
    private void OnEnterNextStage(params object[] _objs)
    {
        if (challenge.posChallenge == 0)
        {
            GameMessage.TipsMessage(RefLanguage.GetLanguage("NoNextStage").Content, 200f, 1f);
            return;
        }
        // DebugScene carries the next level id across the return to the main stage.
        DebugScene.isEnterNextStage = true;
        DebugScene.LevelId = RefChallenge.GetRefdata(challenge.posChallenge).id.ToString();
        QuitStage();
    }

    /// <summary>
    /// Stops battle input and shuts down the battle managers. OnDestroy calls it.
    /// </summary>
    protected virtual void UnInitBattleSetting()
    {
        InShowTime.Value = false;
        // AsyncBattle levels leave the joystick as it is.
        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.AsyncBattle && JoyStick != null)
        {
            JoyStick.Disable();
        }
        Singleton<PlayerMgr>.Instance.Clear();
        Singleton<MobaSkillManager>.Instance.UnInit();
        Singleton<BattleWinMgr>.Instance.UnInit();
        Singleton<HeadUpNoticeMgr>.Instance.UnInit();
    }
    #endregion

    #region 刷怪
    /// <summary>
    /// Spawns one unit after a random delay. Unless isTiming is set, the progress's
    /// isRefreshMonster flag stays true while the wait lasts.
    /// </summary>
    private IEnumerator Co_DelayRefreshMonster(int _unitID, int _dungeonProgressId, bool isTiming, float _delayTime = -1f)
    {
        DungeonProgress dungeonProgress = null;
        // An unknown progress id leaves dungeonProgress null. SummonMonster passes -2 with
        // isTiming true and an explicit delay, so that path never reads it.
        if (progressMgrDic.ContainsKey(_dungeonProgressId))
        {
            dungeonProgress = progressMgrDic[_dungeonProgressId];
            if (!isTiming)
            {
                dungeonProgress.isRefreshMonster = true;
            }
        }

        // -1 is the signal to use the trigger's own DelayTime. Example: a DelayTime of 3 waits a
        // uniform random time from 0 to 3 seconds, and a DelayTime of 0 spawns at once.
        if (_delayTime == -1f)
        {
            if (dungeonProgress.triggerData.DelayTime != 0f)
            {
                // Random.Range on floats can return any value from 0 up to the delay.
                yield return new WaitForSeconds(UnityEngine.Random.Range(0f, dungeonProgress.triggerData.DelayTime));
            }
        }
        else
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0f, _delayTime));
        }

        // Goes through the public RefreshMonster, so nothing spawns once the stage is completed or
        // failed.
        RefreshMonster(_unitID);
        if (!isTiming)
        {
            dungeonProgress.isRefreshMonster = false;
        }
    }

    /// <summary>
    /// Uses the trigger's delay, so the progress id must be in progressMgrDic.
    /// </summary>
    public void DelayRefreshMonster(int _unitID, int _dungeonProgressId, bool isTiming = false)
    {
        StartCoroutine(Co_DelayRefreshMonster(_unitID, _dungeonProgressId, isTiming));
    }

    /// <summary>
    /// Spawns a unit later unless the given progress has passed.
    /// </summary>
    public void InorderRefreshMonster(int _unitID, float _time, DungeonProgress _dp)
    {
        StartCoroutine(Co_InorderRefreshMonster(_unitID, _time, _dp));
    }

    private IEnumerator Co_InorderRefreshMonster(int _unitID, float _time, DungeonProgress _dp)
    {
        // Waits _time seconds first, then counts _time down frame by frame while checking Passed.
        // Example: _time 2 spawns after about 4 seconds, unless the progress passes during the
        // second 2.
        yield return new WaitForSeconds(_time);

        while (_time > 0f)
        {
            _time -= Time.deltaTime;
            if (_dp.Passed)
            {
                yield break;
            }
            yield return null;
        }

        RefreshMonster(_unitID);
    }

    /// <summary>
    /// Spawns a unit at a given place instead of its table position. Returns null when the stage is
    /// complete, the unit row is missing or registration is refused.
    /// </summary>
    public ActorInfo RefreshMonsterInPos(int _unitID, Vector3 _pos, Vector3 _rot, bool _isNeedShow = true)
    {
        // Only completion is tested here; RefreshMonster also refuses after failure.
        if (IsCompleted.Value)
        {
            return null;
        }

        UnitData unitData = UnitData.GetRefData(_unitID);
        if (unitData == null)
        {
            return null;
        }

        // Created active; _isNeedShow decides whether the actor shows at creation.
        ActorInfo mob = CreateMob(unitData, true, _isNeedShow);
        mob.UnitID = _unitID;
        if (mob == null)
        {
            return null;
        }
        mob.UserData = unitData;

        Actor target = null;
        // For a FloodDragon with a rider, the rider's actor is moved and rotated.
        if (mob.Actor is FloodDragon && (mob.Actor as FloodDragon).RidingActorInfo != null)
        {
            target = (mob.Actor as FloodDragon).RidingActorInfo.Actor;
        }
        else
        {
            target = mob.Actor;
        }
        target.Position = _pos;

        // Vector3.zero means no rotation was given: the unit's table angles are added with Rotate;
        // any other value is assigned directly.
        if (_rot == Vector3.zero)
        {
            target.transform.Rotate(new Vector3(unitData.EulerAngles.x, unitData.EulerAngles.y, unitData.EulerAngles.z));
        }
        else
        {
            target.transform.eulerAngles = _rot;
        }

        // Registration can refuse the mob, in which case the new actor is destroyed.
        if (RefreshMonster(mob, EFighterType.Defencer, false, false))
        {
            return mob;
        }
        mob.Destroy();
        return null;
    }

    /// <summary>
    /// Spawns one unit at its table position. Returns null once the stage is completed or failed,
    /// when the unit row is missing, or when registration refuses the mob.
    /// </summary>
    public ActorInfo RefreshMonster(int _monsterGenerateId, EFighterType _fighterType = EFighterType.Defencer, bool _active = true, bool _isAlwaysShowLifeBar = false, bool _isShowName = false)
    {
        if (IsCompleted.Value || IsFailure.Value)
        {
            return null;
        }

        UnitData unitData = UnitData.GetRefData(_monsterGenerateId);
        if (unitData == null)
        {
            return null;
        }

        // Units marked for a special show take the show path, which registers the mob itself and
        // plays a clip before AI starts.
        if (unitData.IsNeedSpecialShow)
        {
            return CreateMobWithSpecialShow(unitData, "SpecialShow");
        }

        // GenerateMonster places and rotates the actor; hit events are preloaded before the mob is
        // registered.
        ActorInfo mob = GenerateMonster(unitData, _active);
        PreLoadAllSkillHitEvent(mob.Refdata);
        mob.UnitID = _monsterGenerateId;

        // The private overload registers the mob with its progress, BattleMgr and the
        // mode-specific extras.
        if (RefreshMonster(mob, _fighterType, _isAlwaysShowLifeBar, _isShowName))
        {
            return mob;
        }
        mob.Destroy();
        return null;
    }

    /// <summary>
    /// Creates a unit, registers it the same way RefreshMonster does, then starts a coroutine that
    /// plays the show clip with AI off. Returns the actor at once.
    /// </summary>
    public ActorInfo CreateMobWithSpecialShow(UnitData _unitData, string _animClipName = "SpecialShow")
    {
        // Created with a new instance id, active and not shown; Co_CreateMobWithSpecialShow shows
        // the model.
        ActorInfo actorInfo = ActorInfo.CreateActor(GenerateActorInstId(), _unitData.ActorId, true, false, 1f, null, ActorMatType.InGame);
        actorInfo.UserData = _unitData;
        actorInfo.UnitID = _unitData.Id;
        actorInfo.ActorType = _unitData.Actortype;

        // Uses the indexer, so the unit's MapTriggerId must be in progressMgrDic; the private
        // RefreshMonster tests for the key first.
        if (_unitData.FighterType == EFighterType.Defencer && _unitData.MapTriggerId != 0)
        {
            progressMgrDic[_unitData.MapTriggerId].AddMobId(actorInfo.InstId, _unitData.Id);
        }

        // Death runs OnActorDead, and the end of the death process runs OnDeadAnimateEnd.
        actorInfo.ActionCallBack_OnDead.Add(() => { OnActorDead(actorInfo); }, false);
        actorInfo.Actor.OnDeadProcessEnd += () => { OnDeadAnimateEnd(actorInfo); };

        // The fighter type is passed both as an int and as itself.
        BattleMgr.AddActor(actorInfo, (int)_unitData.FighterType, _unitData.FighterType);

        // Bosses that show a UI life bar announce themselves at once when BattleWin is open;
        // otherwise the message is stored in BossAppearEvent, where a later boss replaces it.
        if (actorInfo.ActorType == EActorType.Boss)
        {
            if (_unitData.IsShowBossUiLifeBar)
            {
                if (Singleton<UIWindowController>.Instance.IsWindowOpened("BattleWin"))
                {
                    MsgSender.SendMsg(SendType.BossAppear, actorInfo);
                }
                else
                {
                    BossAppearEvent = () => { MsgSender.SendMsg(SendType.BossAppear, actorInfo); };
                }
            }

            // In EscapeMode the boss is protected and recorded as the escape target.
            if (stageData.completeType == CompleteType.EscapeMode)
            {
                actorInfo.Actor.IsProtecting = true;
                EscapeMode_Boss = actorInfo;
            }
        }

        // In DefenceMode, each Defencer unit gets a guide arrow bar.
        if (stageData.completeType == CompleteType.DefenceMode && _unitData.FighterType == EFighterType.Defencer)
        {
            actorInfo.Actor.GuideArrow = GuideArrowMgr.RequireActorPropertyBar(actorInfo.Actor);
        }

        // Caged units get an Ironcage at the actor's position with the unit's angles; the prefab
        // is loaded once and then reused.
        if (_unitData.IsCage)
        {
            if (prefab_cage == null)
            {
                prefab_cage = Singleton<LocalAssetMgr>.Instance.Load_SceneDoor("Ironcage");
            }
            GameObject cageGo = Instantiate(prefab_cage);
            cageGo.transform.position = actorInfo.Position;
            cageGo.transform.eulerAngles = _unitData.EulerAngles;
            Cage cage = cageGo.GetComponent<Cage>();
            cage.Init(actorInfo);
        }

        // Collects this unit's events. A DeathSummon event with a nonzero ActorId matches every
        // unit of that actor; all other events match one unit id.
        if (stageData.UnitEventIDs.Count != 0)
        {
            List<UnitEventData> eventList = new List<UnitEventData>();
            for (int i = 0; i < stageData.UnitEventIDs.Count; i++)
            {
                UnitEventData eventData = UnitEventData.GetRefData(stageData.UnitEventIDs[i]);
                if (eventData.EventType == UnitEventType.DeathSummon && eventData.ActorId != 0)
                {
                    if (eventData.ActorId == _unitData.ActorId)
                    {
                        eventList.Add(eventData);
                    }
                }
                else if (eventData.UnitID == _unitData.Id)
                {
                    eventList.Add(eventData);
                }
            }

            if (eventList.Count > 0)
            {
                // One entry per instance id; OnUnitHPChange removes events from this list as they
                // fire.
                UnitHPEventDic.Add(actorInfo.InstId, eventList);
                // The Hp subscription is pushed the current value at once, then each change; it is
                // disposed with the rest in DisposeSubscribe.
                subscribe.Add(actorInfo.Properties.Hp.Subscribe(x => { OnUnitHPChange(actorInfo, actorInfo.InstId); }));
            }
        }

        // Units marked IsTip send the boss-appear prompt.
        if (_unitData.IsTip)
        {
            MsgSender.SendMsg(SendType.MapTriggerPrompt, "Win_BossAppear");
        }

        // StartCoroutine runs the coroutine up to its first yield at once, so battle properties
        // and position are set before this returns.
        StartCoroutine(Co_CreateMobWithSpecialShow(actorInfo, _unitData.Position, _unitData.EulerAngles, _animClipName));
        return actorInfo;
    }

    /// <summary>
    /// Holds the unit still and protected while the show clip plays, then frees it.
    /// </summary>
    private IEnumerator Co_CreateMobWithSpecialShow(ActorInfo _actorInfo, Vector3 _pos, Vector3 _rot, string _animClipName)
    {
        // Battle properties start with the same -1 arguments as the other spawn paths, with no
        // life bar forced and no name.
        _actorInfo.InitBattleProperties(-1, -1, -1, -1, false, string.Empty);
        _actorInfo.Actor.RefreshGroundHeight();
        _actorInfo.Actor.EnableAIControl(false);
        _actorInfo.Actor.IsProtecting = true;

        // For a FloodDragon with a rider, the rider is placed instead of the dragon.
        if (_actorInfo.Actor is FloodDragon && (_actorInfo.Actor as FloodDragon).RidingActorInfo != null)
        {
            FloodDragon dragon = _actorInfo.Actor as FloodDragon;
            dragon.RidingActorInfo.Actor.Position = _pos;
            dragon.RidingActorInfo.Actor.transform.eulerAngles = _rot;
        }
        else
        {
            _actorInfo.Actor.Position = _pos;
            _actorInfo.Actor.transform.eulerAngles = _rot;
        }

        _actorInfo.Actor.Animator.Play(_animClipName);
        // Actor row 202 also plays a fixed one-shot sound event.
        if (_actorInfo.Refdata.Id == 202)
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/202/202_show_novice", default(Vector3));
        }
        _actorInfo.Actor.ShowModel(true, false);
        _actorInfo.FighterType = EFighterType.Defencer;

        // Animator.Play takes effect on the next animator update, so one frame passes before the
        // clip length is read; without it the previous state's length would be used.
        yield return null;
        yield return new WaitForSeconds(_actorInfo.Actor.Animator.GetCurrentAnimatorStateInfo(0).length);

        // Protection ends once the clip has run for its length.
        _actorInfo.Actor.IsProtecting = false;
        // AI stays off while movie mode is active; ExitMovieMode brings it back through
        // RestoreAllAI.
        if (!isEnterMovieMode)
        {
            _actorInfo.Actor.EnableAIControl(true);
        }
    }

    /// <summary>
    /// Registers a created mob with its progress, death callbacks, BattleMgr, battle properties and
    /// the mode extras. Returns false when the instance id is already in deadBornMonster, and
    /// callers then destroy the mob.
    /// </summary>
    private bool RefreshMonster(ActorInfo _mob, EFighterType _fighterType = EFighterType.Defencer, bool _isAlwaysShowLifeBar = false, bool _isShowName = false)
    {
        if (deadBornMonster.ContainsKey(_mob.InstId))
        {
            CatDebugger.LogError("RefreshMonster: repeat mob name = " + _mob.Name + ", mob id = " + _mob.Refdata.Id + ", instance id = " + _mob.InstId);
            return false;
        }

        UnitData unitData = _mob.UserData as UnitData;
        // Only Defencer units with a MapTriggerId that progressMgrDic holds are counted toward
        // that progress.
        if (unitData.FighterType == EFighterType.Defencer && unitData.MapTriggerId != 0 && progressMgrDic.ContainsKey(unitData.MapTriggerId))
        {
            progressMgrDic[unitData.MapTriggerId].AddMobId(_mob.InstId, unitData.Id);
        }

        _mob.ActionCallBack_OnDead.Add(() => { OnActorDead(_mob); }, false);
        _mob.Actor.OnDeadProcessEnd += () => { OnDeadAnimateEnd(_mob); };

        // Unlike the parameter name suggests, the fighter type given to BattleMgr comes from the
        // unit row.
        BattleMgr.AddActor(_mob, (int)unitData.FighterType, unitData.FighterType);

        // With _isShowName the localized actor name is passed in; otherwise an empty string.
        if (_isShowName)
        {
            _mob.InitBattleProperties(-1, -1, -1, -1, _isAlwaysShowLifeBar, GameMessage.GetLang(_mob.Refdata.Name));
        }
        else
        {
            _mob.InitBattleProperties(-1, -1, -1, -1, _isAlwaysShowLifeBar, string.Empty);
        }

        // Defend towers get AI at once, whatever the unit's show settings.
        if (_mob.Refdata.ActorType == EActorType.DefendTower)
        {
            _mob.Actor.EnableAIControl(true);
        }

        // Mobs created inactive are switched on here, once they are registered.
        if (!_mob.Actor.gameObject.activeSelf)
        {
            _mob.Actor.gameObject.SetActive(true);
        }

        // Same boss, escape, defence, cage, event and tip handling as CreateMobWithSpecialShow.
        if (_mob.ActorType == EActorType.Boss)
        {
            if (unitData.IsShowBossUiLifeBar)
            {
                if (Singleton<UIWindowController>.Instance.IsWindowOpened("BattleWin"))
                {
                    MsgSender.SendMsg(SendType.BossAppear, _mob);
                }
                else
                {
                    BossAppearEvent = () => { MsgSender.SendMsg(SendType.BossAppear, _mob); };
                }
            }

            if (stageData.completeType == CompleteType.EscapeMode)
            {
                _mob.Actor.IsProtecting = true;
                EscapeMode_Boss = _mob;
            }
        }

        if (stageData.completeType == CompleteType.DefenceMode && unitData.FighterType == EFighterType.Defencer)
        {
            _mob.Actor.GuideArrow = GuideArrowMgr.RequireActorPropertyBar(_mob.Actor);
        }

        if (unitData.IsCage)
        {
            if (prefab_cage == null)
            {
                prefab_cage = Singleton<LocalAssetMgr>.Instance.Load_SceneDoor("Ironcage");
            }
            GameObject cageGo = Instantiate(prefab_cage);
            cageGo.transform.position = _mob.Position;
            cageGo.transform.eulerAngles = unitData.EulerAngles;
            Cage cage = cageGo.GetComponent<Cage>();
            cage.Init(_mob);
        }

        if (stageData.UnitEventIDs.Count != 0)
        {
            List<UnitEventData> eventList = new List<UnitEventData>();
            for (int i = 0; i < stageData.UnitEventIDs.Count; i++)
            {
                UnitEventData eventData = UnitEventData.GetRefData(stageData.UnitEventIDs[i]);
                if (eventData.EventType == UnitEventType.DeathSummon && eventData.ActorId != 0)
                {
                    if (eventData.ActorId == unitData.ActorId)
                    {
                        eventList.Add(eventData);
                    }
                }
                else if (eventData.UnitID == unitData.Id)
                {
                    eventList.Add(eventData);
                }
            }

            if (eventList.Count > 0)
            {
                UnitHPEventDic.Add(_mob.InstId, eventList);
                subscribe.Add(_mob.Properties.Hp.Subscribe(x => { OnUnitHPChange(_mob, _mob.InstId); }));
            }
        }

        if (unitData.IsTip)
        {
            MsgSender.SendMsg(SendType.MapTriggerPrompt, "Win_BossAppear");
        }

        return true;
    }

    /// <summary>
    /// Fires each pending HP event whose threshold the actor's health ratio has reached, and
    /// removes it, so every event fires at most once per actor.
    /// </summary>
    private void OnUnitHPChange(ActorInfo _actorInfo, long _index)
    {
        if (!UnitHPEventDic.ContainsKey(_index))
        {
            return;
        }

        // Example: Hp 450 of MaxHp 1000 gives 0.45, so an event at 0.5 fires and one at 0.3 waits.
        float hpRate = (float)_actorInfo.Properties.Hp.Value / (float)_actorInfo.Properties.MaxHp.Value;
        List<UnitEventData> eventList = UnitHPEventDic[_index];
        // Runs from the end of the list, so removing the current event does not skip the next one.
        for (int i = eventList.Count - 1; i >= 0; i--)
        {
            UnitEventData eventData = eventList[i];
            // Events of a type not listed in the switch stay in the list and are checked again on
            // every later change.
            if (hpRate <= eventData.HP)
            {
                switch (eventData.EventType)
                {
                    case UnitEventType.GuideTeammate:
                        GuideTeammateEvent();
                        eventList.Remove(eventData);
                        break;
                    case UnitEventType.ChangeTimeShift:
                        {
                            int timeShiftType = 0;
                            // A content that is not a number still removes the event without
                            // changing time.
                            if (int.TryParse(eventData.EventContent, out timeShiftType))
                            {
                                m_TimeShiftManager.TimeShift_Playing(timeShiftType, true);
                            }
                            eventList.Remove(eventData);
                            break;
                        }
                    case UnitEventType.SummonMonster:
                        {
                            int groupId = 0;
                            // The content names a unit group from unitIdGroupDic, and every unit
                            // in it spawns after its own random delay up to the event's DelayTime.
                            if (int.TryParse(eventData.EventContent, out groupId) && unitIdGroupDic.ContainsKey(groupId))
                            {
                                List<int> unitIds = unitIdGroupDic[groupId];
                                for (int j = 0; j < unitIds.Count; j++)
                                {
                                    // -2 is not a trigger id, and isTiming true keeps the
                                    // coroutine from touching a progress.
                                    StartCoroutine(Co_DelayRefreshMonster(unitIds[j], -2, true, eventData.DelayTime));
                                }
                            }
                            eventList.Remove(eventData);
                            break;
                        }
                    case UnitEventType.BossShow:
                        // Started by name so AfterBossShowCallBack can stop it with
                        // StopCoroutine("BossShow").
                        StartCoroutine("BossShow", eventData.EventContent);
                        eventList.Remove(eventData);
                        break;
                    case UnitEventType.DeathSummon:
                        {
                            // Content is "unitId;count". Example: "3005;4" spawns unit 3005 four
                            // times at the dying actor's position, one per frame.
                            string[] contents = eventData.EventContent.Split(';');
                            if (contents.Length >= 2)
                            {
                                int unitId = 0;
                                int count = 0;
                                if (int.TryParse(contents[0], out unitId) && int.TryParse(contents[1], out count))
                                {
                                    StartCoroutine(DeathSummone(unitId, count, _actorInfo.Position));
                                }
                            }
                            eventList.Remove(eventData);
                            break;
                        }
                    case UnitEventType.SceneBuff:
                        // int.Parse throws on content that is not a plain number.
                        RefreshSceneBuff(int.Parse(eventData.EventContent));
                        eventList.Remove(eventData);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Spawns the units one per frame and sends each into a short random slide away from the spawn
    /// point.
    /// </summary>
    private IEnumerator DeathSummone(int _unitId, int _count, Vector3 _pos)
    {
        for (int i = 0; i < _count; i++)
        {
            // Vector3.zero makes RefreshMonsterInPos use the unit's table angles.
            ActorInfo summoned = RefreshMonsterInPos(_unitId, _pos, Vector3.zero);
            StartCoroutine(RandomMoveMonster(summoned));
            yield return null;
        }
    }

    /// <summary>
    /// Slides an actor from its spot to a random nearby point over 0.5 seconds, but only when that
    /// point lies inside the navigation polygons.
    /// </summary>
    private IEnumerator RandomMoveMonster(ActorInfo _actorInfo)
    {
        float angle = UnityEngine.Random.Range(0f, Mathf.PI * 2f);
        // The x and z distances are drawn separately between 2 and 4, so the point lies 2 to 4
        // units out along each axis of a random direction.
        Vector3 offset = new Vector3(UnityEngine.Random.Range(2f, 4f) * Mathf.Sin(angle), 0f, UnityEngine.Random.Range(2f, 4f) * Mathf.Cos(angle));
        Vector3 startPos = new Vector3(_actorInfo.Position.x, _actorInfo.Position.y, _actorInfo.Position.z);
        Vector3 endPos = new Vector3(_actorInfo.Position.x + offset.x, _actorInfo.Position.y + offset.y, _actorInfo.Position.z + offset.z);

        // -1 means the point is outside every walkable polygon, and the actor stays where it is.
        if (PF.MovingObject.GetPointInPolygonIndex(endPos) == -1)
        {
            yield break;
        }

        float time = 0.5f;
        while (time > 0f)
        {
            time -= Time.deltaTime;
            // time / 0.5 falls from 1 to 0, so Lerp(end, start, t) moves from start to end.
            // Example: start x 10 and offset 3 give x 11.5 halfway; height is left unchanged.
            _actorInfo.Position = Unity.SetX(_actorInfo.Position, Mathf.Lerp(endPos.x, startPos.x, time / 0.5f));
            _actorInfo.Position = Unity.SetZ(_actorInfo.Position, Mathf.Lerp(endPos.z, startPos.z, time / 0.5f));
            yield return null;
        }
    }

    /// <summary>
    /// Creates a unit's actor and puts it at its table position and angles. Returns null for a null
    /// row or a failed creation.
    /// </summary>
    private ActorInfo GenerateMonster(UnitData _refGenerate, bool _active = true)
    {
        if (_refGenerate == null)
        {
            return null;
        }

        Vector3 pos = new Vector3(_refGenerate.Position.x, _refGenerate.Position.y, _refGenerate.Position.z);
        Vector3 rot = new Vector3(_refGenerate.EulerAngles.x, _refGenerate.EulerAngles.y, _refGenerate.EulerAngles.z);

        // Whether the actor shows at creation follows the unit's IsNeedShow.
        ActorInfo mob = CreateMob(_refGenerate, _active, _refGenerate.IsNeedShow);
        if (mob == null)
        {
            return null;
        }
        mob.UserData = _refGenerate;
        mob.ActorType = _refGenerate.Actortype;

        Actor target = null;
        // For a FloodDragon with a rider, the rider is placed.
        if (mob.Actor is FloodDragon && (mob.Actor as FloodDragon).RidingActorInfo != null)
        {
            target = (mob.Actor as FloodDragon).RidingActorInfo.Actor;
        }
        else
        {
            target = mob.Actor;
        }
        target.Position = pos;
        // Rotate adds the angles to the actor's current rotation rather than assigning them.
        target.transform.Rotate(rot);
        return mob;
    }

    private ActorInfo GenerateMonster(int _monsterGenerateId, bool _active = true)
    {
        return GenerateMonster(UnitData.GetRefData(_monsterGenerateId), _active);
    }

    /// <summary>
    /// Creates the actor with a fresh instance id, using the combined constructor when the actor
    /// has a part, and stamps the unit id and actor type on it.
    /// </summary>
    protected ActorInfo CreateMob(UnitData _refGenerate, bool _active = true, bool _isNeedShow = true)
    {
        if (_refGenerate == null)
        {
            return null;
        }

        long instId = GenerateActorInstId();
        ActorInfo mob;
        RefActor refActor = RefActor.GetRefData(_refGenerate.ActorId);
        // Combined actors are created without showing at creation; the others follow _isNeedShow.
        if (refActor.CombinedPartId != 0)
        {
            mob = ActorInfo.CreateCombinedActor(instId, _refGenerate.ActorId, _active, false, _refGenerate.ScaleMultiple);
        }
        else
        {
            // Defend towers never show at creation, whatever _isNeedShow says.
            mob = ActorInfo.CreateActor(instId, _refGenerate.ActorId, _active, _isNeedShow && _refGenerate.Actortype != EActorType.DefendTower, _refGenerate.ScaleMultiple, null, ActorMatType.InGame);
            // Actors created without a show get AI at once, since no show will turn it on later.
            if (!_isNeedShow)
            {
                mob.Actor.EnableAIControl(true);
            }
        }
        mob.UnitID = _refGenerate.Id;
        mob.ActorType = _refGenerate.Actortype;
        return mob;
    }

    /// <summary>
    /// Removes an actor from BattleMgr by id and destroys it; unknown ids do nothing.
    /// </summary>
    protected void DeleteMob(int _mobId)
    {
        ActorInfo mob = BattleMgr.DelActor(_mobId);
        if (mob != null)
        {
            mob.Destroy();
        }
    }

    /// <summary>
    /// Empty; every spawned mob's OnDeadProcessEnd calls it.
    /// </summary>
    protected void OnDeadAnimateEnd(ActorInfo _info)
    {
    }

    /// <summary>
    /// Sets IsProtecting on every actor BattleMgr knows, so nobody takes damage during the victory
    /// show.
    /// </summary>
    private void SetAllActorInvincible()
    {
        BattleMgr.GetAllActorList(actorInfoList);
        for (int i = 0; i < actorInfoList.Count; i++)
        {
            actorInfoList[i].Actor.IsProtecting = true;
        }
    }
    #endregion

    #region 完成关卡步骤
    /// <summary>
    /// Started by name; only a true value starts the pass sequence.
    /// </summary>
    protected void OnStageCompleted(bool _isCompleted)
    {
        if (_isCompleted)
        {
            StartCoroutine("DungenPass");
        }
    }

    /// <summary>
    /// Plays the victory sequence and sends the win result. When the challenge has an end plot and
    /// no star recorded yet, the plot plays first and BattleWin closes before the wait; otherwise
    /// the UI camera is shut, then reopened after the Victory message.
    /// </summary>
    private IEnumerator DungenPass()
    {
        RefChallengeStory story = null;
        if (challenge != null)
        {
            story = RefChallengeStory.GetRefData(challenge.id);
        }
        ChapterModel chapter = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();

        // Star data of 0 means no star bit recorded for this challenge, which in
        // OnResp_CustomPassResult only happens before a first successful clear.
        if (story != null && story.endPlotId != 0 && chapter.GetChallengeStarData(challenge.id) == 0)
        {
            // isSkipEndPlot is reset when the end plot starts.
            PlotController.StartPlot(story.endPlotId, false, true);
            isSkipEndPlot = false;

            while (!PlotController.isEnd)
            {
                yield return null;
            }

            // false keeps the UI camera on while the plot path finishes.
            VicotyMode(false);
            KillAllMonster();
            Singleton<UIWindowController>.Instance.CloseWindow("BattleWin", true);
            // The two waits come from RefGeneral; a missing key gives 0 seconds.
            yield return new WaitForSeconds(RefGeneral.GetFloatValue("CompletedtoVictory", 0f));

            // Reaches OnVictory, which stands the heroes and moves the camera for the victory
            // pose.
            MsgSender.SendMsg(SendType.Victory);
            yield return new WaitForSeconds(RefGeneral.GetFloatValue("VictorytoOpenUI", 0f));

            SendDungeonEnd(true);
        }
        else
        {
            // true shuts the UI camera until the result is sent.
            VicotyMode(true);
            KillAllMonster();
            yield return new WaitForSeconds(RefGeneral.GetFloatValue("CompletedtoVictory", 0f));

            MsgSender.SendMsg(SendType.Victory);
            yield return new WaitForSeconds(RefGeneral.GetFloatValue("VictorytoOpenUI", 0f));

            CameraManager.OpenUICamera();
            Singleton<UIWindowController>.Instance.CloseWindow("BattleWin", true);
            SendDungeonEnd(true);
        }

        // Disposing IsCompleted completes its UniRx observers, so this coroutine cannot be started
        // again by a later change.
        IsCompleted.Dispose();
    }
    #endregion

    #region 最后一击
    /// <summary>
    /// Starts the last-hit sequence for the actor that died.
    /// </summary>
    public void DoLastHitTimeSlow(ActorInfo _actorInfo)
    {
        StartCoroutine(ChangeCompletedToTrueAndDoTimeSlow(_actorInfo));
    }

    //最后一击Slow特写
    protected virtual IEnumerator ChangeCompletedToTrueAndDoTimeSlow(ActorInfo _actorInfo)
    {
        // Runs once per stage: isLastHit is set before any other check, so later calls end at once
        // even if this run stops early.
        if (isLastHit)
        {
            yield break;
        }
        isLastHit = true;

        // A stage already marked complete gets no last-hit show.
        if (IsCompleted.Value)
        {
            yield break;
        }

        // Waits while a team skill is casting.
        while (TeamSkillManager.Instance.IsTeamSkillCasting)
        {
            yield return null;
        }

        if (isUsingTpsCamera)
            UseTpsCamera(false);
        Singleton<UIWindowController>.Instance.CloseWindow("BattleWin", true);
        Singleton<PlayerMgr>.Instance.GetMainHero().PushAct(ActionCmd.Stand());
        Singleton<PlayerMgr>.Instance.GetMainHero().RefreshAct();
        // Input is off from here; BattleBegin enabled it.
        JoyStick.Disable();

        // Drops from the dead actor whatever its type. The Online multiplier in DoBossDrop only
        // applies to bosses.
        DoBossDrop(_actorInfo.Actor);

        // Actors with a death camera animation get a staged death: heroes hidden, boss moved to
        // stageData.BossDeathPos, then the wait lasts as long as PlayBossDeathCamera says.
        if (!string.IsNullOrEmpty(_actorInfo.Refdata.BossDeathCameraAnimation))
        {
            _actorInfo.StopRecoverSuperArmor();

            // Each hero is hidden only if it exists, and shown again after the camera clip.
            Player tActor = Singleton<PlayerMgr>.Instance.GetMainHero();
            if (tActor) tActor.gameObject.SetActive(false);
            tActor = Singleton<PlayerMgr>.Instance.GetSecondHero();
            if (tActor) tActor.gameObject.SetActive(false);
            tActor = Singleton<PlayerMgr>.Instance.GetThirdHero();
            if (tActor) tActor.gameObject.SetActive(false);

            Singleton<UIWindowController>.Instance.OpenWindowSync("BossDeathShowWin", null);

            _actorInfo.Actor.Position = stageData.BossDeathPos;
            yield return new WaitForSeconds(Singleton<CameraRoamMgr>.Instance.PlayBossDeathCamera(_actorInfo.Refdata.BossDeathCameraAnimation, _actorInfo.Actor.transform));

            tActor = Singleton<PlayerMgr>.Instance.GetMainHero();
            if (tActor) tActor.gameObject.SetActive(true);
            tActor = Singleton<PlayerMgr>.Instance.GetSecondHero();
            if (tActor) tActor.gameObject.SetActive(true);
            tActor = Singleton<PlayerMgr>.Instance.GetThirdHero();
            if (tActor) tActor.gameObject.SetActive(true);

            Singleton<UIWindowController>.Instance.CloseWindow("BossDeathShowWin", true);
            Singleton<CameraRoamMgr>.Instance.StopBossDeathCamera();
            yield return new WaitForSeconds(0.5f);
        }
        else
        {
            // Without a death animation, the camera follows the dead actor in slow motion with
            // radial blur and zooms in, then returns to the previous target.
            CameraManager.ShutUICamera();

            // Holds the camera's previous target so it can be restored after the zoom.
            Transform mainPlayerPos = null;
            if (_actorInfo.Actor.gameObject.transform != null)
            {
                mainPlayerPos = OrbitFollowCameraCtrl.Instance.traceTarget;
                OrbitFollowCameraCtrl.Instance.traceTarget = _actorInfo.Actor.gameObject.transform;
            }

            SingletonMonoBehaviour<PostEffect>.Instance.DO_TimeSlow(RefGeneral.GetFloatValue("MonsterDeadTimeSlowDuration", 0f), RefGeneral.GetFloatValue("MonsterDeadTimeSlowAmount", 0f));
            SingletonMonoBehaviour<PostEffect>.Instance.DO_RadialBlur(RefGeneral.GetFloatValue("MonsterDeadTimeSlowDuration", 0f), RefGeneral.GetFloatValue("LastHitCamEffectAmount", 0f));

            // Marks that the last-hit show of this branch has started.
            isLastHitEnd = true;
            FMODBankManager.GetInstances().PlayBank("event:/ui/vfx/E_lasthit", false);

            yield return new WaitForSeconds(RefGeneral.GetFloatValue("MonsterDeadTimeSlowDuration", 0f));

            float Timer = 0.0f;
            //cache the orbit cam
            float tDestDistance = OrbitFollowCameraCtrl.Instance.destDistance;
            // Example: distance 12, zoom 5 and limit 8 give Clamp(7, 8, 12), which is 8, so the
            // zoom never ends closer than the limit.
            float targetDestDistance = Mathf.Clamp(tDestDistance - RefGeneral.GetFloatValue("LastHitBossZoom", 0f), RefGeneral.GetFloatValue("LastHitBossZoomLimit", 0f), tDestDistance);

            // The loop lasts MonsterDeadTimeSlowDuration seconds; the zoom takes the first
            // LastHitBossZoomTime of them. Example: zoom time 0.5 and a timer of 0.25 put the
            // distance halfway, at 10 for 12 to 8.
            while (Timer <= RefGeneral.GetFloatValue("MonsterDeadTimeSlowDuration", 0f))
            {
                Timer += Time.deltaTime;
                // Once the actor falls from the ground, the camera stops tracing it.
                if (_actorInfo.Actor.IsFreeFallFromGround)
                {
                    OrbitFollowCameraCtrl.Instance.traceTarget = null;
                }
                if (Timer <= RefGeneral.GetFloatValue("LastHitBossZoomTime", 0f))
                {
                    OrbitFollowCameraCtrl.Instance.destDistance = Mathf.Lerp(tDestDistance, targetDestDistance, Timer / RefGeneral.GetFloatValue("LastHitBossZoomTime", 0f));
                }
                yield return null;
            }

            // The previous target comes back, with a move time from RefGeneral.
            if (mainPlayerPos != null)
            {
                OrbitFollowCameraCtrl.Instance.traceTarget = mainPlayerPos;
                OrbitFollowCameraCtrl.Instance.ChangeMoveTime(RefGeneral.GetFloatValue("LastHitToActorTime", 0f));
            }
            CameraManager.OpenUICamera();
        }

        // Life bars are hidden before completion is set.
        LifeBarMgr.ToggleDisplay(false);
        // Fires the IsCompleted subscription, which starts DungenPass.
        IsCompleted.Value = true;
    }
    #endregion

    #region 地城进程
    /// <summary>
    /// Sends HP ratios to the UI: the defend-tower ratio for non-summoned towers of the fighter
    /// type tested, and the boss ratio for bosses. Example: 300 of 1200 sends 0.25.
    /// </summary>
    public virtual void OnActorHurt(ActorInfo _info, int _damage)
    {
        if (_info.ActorType == EActorType.DefendTower && _info.FighterType == EFighterType.Attacker && !_info.Actor.IsSummonActor)
        {
            MsgSender.SendMsg(SendType.DefendTargetHpChange, (float)_info.Properties.Hp.Value / (float)_info.Properties.MaxHp.Value);
        }

        if (_info.ActorType == EActorType.Boss)
        {
            MsgSender.SendMsg(SendType.BossHpChange, (float)_info.Properties.Hp.Value / (float)_info.Properties.MaxHp.Value);
        }
    }

    /// <summary>
    /// Virtual so subclasses can add to death handling; here it only runs the shared logic.
    /// </summary>
    protected virtual bool OnActorDead(ActorInfo _info)
    {
        ActorDeadDealWithDungeonStage(_info);
        return true;
    }

    /// <summary>
    /// Handles one death: updates its progress, drops, team energy, rage balls and the level's
    /// completion test. Actors without UnitData are ignored.
    /// </summary>
    public void ActorDeadDealWithDungeonStage(ActorInfo _info)
    {
        UnitData unitData = (UnitData)_info.UserData;
        if (unitData == null)
        {
            return;
        }

        // A death counts toward its own trigger's progress. Only bosses with no such progress send
        // BossDead from here.
        if (progressMgrDic.ContainsKey(unitData.MapTriggerId))
        {
            progressMgrDic[unitData.MapTriggerId].OnActorDead(_info);
        }
        else if (_info.ActorType == EActorType.Boss)
        {
            MsgSender.SendMsg(SendType.BossDead, _info);
        }

        // Mobs, elites and defend towers send MobDeath; only mobs and elites drop gold, items and
        // a scene buff.
        if (_info.ActorType == EActorType.Mob || _info.ActorType == EActorType.Elite || _info.ActorType == EActorType.DefendTower)
        {
            MsgSender.SendMsg(SendType.MobDeath, _info.Refdata.Id);

            if (_info.ActorType == EActorType.Mob || _info.ActorType == EActorType.Elite)
            {
                DoMobDrop(_info.Actor);

                if (unitData.DropIDs.Count > 0)
                {
                    // The random index is drawn with Unity's integer Range, which excludes its
                    // upper bound Count, so every drop id can be chosen. With one drop id the
                    // index is 0.
                    int random = UnityEngine.Random.Range(0, unitData.DropIDs.Count);
                    RefSceneBuff.CreateSceneBuff(unitData.DropIDs[random], _info.Position, 1, false);
                }
            }
        }

        // Team energy is granted only for Defencer deaths, when team skills are allowed, a second
        // hero exists and the level lists units.
        if (unitData.FighterType == EFighterType.Defencer && Singleton<DungeonMgr>.Instance.TeamSkillAllowable && Singleton<PlayerMgr>.Instance.GetSecondHero() != null && stageData.unitDataIds.Count != 0)
        {
            // The amount is the team energy upper limit scaled by the challenge's comboN over
            // monN; the main hero receives it and an energy ball shows it.
            int energeNum = (int)(TeamSkillManager.Instance.TeamEnergyUpperLimit * (challenge.comboN / challenge.monN));
            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.AddTeamEngery(Singleton<PlayerMgr>.Instance.GetMainHero().ActorData, energeNum);

            DungeonEnergyBallGroup _groupInfo = DungeonEnergyPool.RequireTeamEnergyBall();
            _groupInfo.energyPoints = new int[] { energeNum };
            _groupInfo.Begin(1, _info.Position);
        }

        // Rage ball chances come from the RefChallenge of the newest unlocked normal challenge,
        // not from the current level's challenge.
        ChapterModel chapter = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        int chapterId = chapter.GetNewChapterId(ChapterLevelType.Normal);
        int nId = chapter.CheckChallengeUnlockForType(ChapterLevelType.Normal, chapterId);
        RefChallenge refDate = RefChallenge.GetRefdata(nId);
        float random2;
        DungeonEnergyBallGroup _groupInfo1;

        // Mobs, bosses and elites each roll against their own rate and use their own point list.
        switch (_info.ActorType)
        {
            case EActorType.Mob:
                random2 = UnityEngine.Random.Range(0f, 1f);
                // Example: a rageRate of 0.3 drops a rage ball group on about 30% of mob deaths.
                if (random2 < refDate.rageRate)
                {
                    _groupInfo1 = DungeonEnergyPool.RequireRageBall();

                    _groupInfo1.energyPoints = refDate.rageNum.ToArray();
                    // The ball count is rageNum[0] / 100 in integers, clamped to 2 to 10. Example:
                    // 450 gives 4, 150 gives 1 and so 2, 2000 gives 20 and so 10.
                    _groupInfo1.Begin(Mathf.Clamp(refDate.rageNum[0] / 100, 2, 10), _info.Position);
                }
                break;
            case EActorType.Boss:
                random2 = UnityEngine.Random.Range(0f, 1f);
                if (random2 < refDate.bossRageRate)
                {
                    _groupInfo1 = DungeonEnergyPool.RequireRageBall();
                    _groupInfo1.energyPoints = refDate.bossRageNum.ToArray();
                    // Bosses and elites also size their ball count from rageNum[0], while their
                    // points come from their own lists.
                    _groupInfo1.Begin(Mathf.Clamp(refDate.rageNum[0] / 100, 2, 10), _info.Position);
                }
                break;
            case EActorType.Elite:
                random2 = UnityEngine.Random.Range(0f, 1f);
                if (random2 < refDate.eliteRageRate)
                {
                    _groupInfo1 = DungeonEnergyPool.RequireRageBall();
                    _groupInfo1.energyPoints = refDate.eliteRageNum.ToArray();
                    _groupInfo1.Begin(Mathf.Clamp(refDate.rageNum[0] / 100, 2, 10), _info.Position);
                }
                break;
        }

        // Tests the level's goal after each death. A met goal starts the last-hit coroutine, which
        // runs once because of isLastHit.
        switch (stageData.completeType)
        {
            case CompleteType.None:
                break;
            // KillBoss, DefenceMode and RescueMode finish when every trigger's progress has
            // passed, and the remaining monsters are killed.
            case CompleteType.KillBoss:
                if (IsAllDungeonProgressPass())
                {
                    StartCoroutine(ChangeCompletedToTrueAndDoTimeSlow(_info));
                    KillAllMonster();
                }
                break;
            // MonsterDeadNumber[0] counts every death that reaches here with UnitData. Example:
            // arguments "20" finish the level on the 20th death.
            case CompleteType.KillMonster:
                if (MonsterDeadNumber.Count == 0) MonsterDeadNumber.Add(0);
                MonsterDeadNumber[0]++;

                // int.Parse throws when arguments is not a plain number.
                if (int.Parse(stageData.arguments) <= MonsterDeadNumber[0])
                {
                    StartCoroutine(ChangeCompletedToTrueAndDoTimeSlow(_info));
                }
                break;
            // The controller from InitModeController decides whether the kill target is met.
            case CompleteType.KillSpecifiedMonster:
                if (killsm_ctrl.DealWithMobDeath(_info.Refdata.Id))
                {
                    StartCoroutine(ChangeCompletedToTrueAndDoTimeSlow(_info));

                    // 当杀怪目标数量已经满足要求时，击杀当前剩余的所有怪
                    KillAllMonster();
                }
                break;
            // Counts deaths whose unit id is in TargetIDs; an id listed twice adds 2. Once the
            // count reaches the list length, the level finishes.
            case CompleteType.SiegeMode:
                if (MonsterDeadNumber.Count == 0) MonsterDeadNumber.Add(0);
                for (int i = 0; i < stageData.TargetIDs.Count; i++)
                {
                    if (unitData.Id == stageData.TargetIDs[i]) MonsterDeadNumber[0]++;
                }
                if (MonsterDeadNumber[0] >= stageData.TargetIDs.Count)
                {
                    KillAllMonster();
                    StartCoroutine(ChangeCompletedToTrueAndDoTimeSlow(_info));
                }
                break;
            case CompleteType.DefenceMode:
                if (IsAllDungeonProgressPass())
                {
                    StartCoroutine(ChangeCompletedToTrueAndDoTimeSlow(_info));
                    KillAllMonster();
                }
                break;
            case CompleteType.RescueMode:
                if (IsAllDungeonProgressPass())
                {
                    StartCoroutine(ChangeCompletedToTrueAndDoTimeSlow(_info));
                    KillAllMonster();
                }
                break;
        }
    }

    /// <summary>
    /// 获取对应的地城进程是否已经被触发
    /// </summary>
    private bool IsDungeonProgressPass(int _dungeonProgressID)
    {
        // Unknown ids count as not passed, so after progressMgrDic is cleared every test returns
        // false.
        if (progressMgrDic.ContainsKey(_dungeonProgressID))
        {
            DungeonProgress dungeonProgressMgr = progressMgrDic[_dungeonProgressID];
            return dungeonProgressMgr.Passed;
        }
        return false;
    }

    /// <summary>
    /// True when every pre-trigger has passed; an empty list gives true. The id must be in
    /// progressMgrDic and have trigger data.
    /// </summary>
    public bool IsDungeonProgressCanOpen(int _dungeonProgressID)
    {
        TriggerData pData = progressMgrDic[_dungeonProgressID].triggerData;
        for (int i = 0; i < pData.PreTriggerIDs.Count; i++)
        {
            if (!IsDungeonProgressPass(pData.PreTriggerIDs[i]))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 判定关卡内所有触发器 是否已经被触发
    /// </summary>
    protected virtual bool IsAllDungeonProgressPass()
    {
        // A level with no trigger ids returns true, so its goal test passes on the first death
        // that reaches it.
        for (int i = 0; i < stageData.triggerIds.Count; i++)
        {
            int dungeonProgressId = stageData.triggerIds[i];
            if (!IsDungeonProgressPass(dungeonProgressId))
            {
                return false;
            }
        }
        return true;
    }

    #endregion

    #region 通知服务端 地城通关

    /// <summary>
    /// 标识关卡是否结束，发送数据并退出地城使用
    /// </summary>
    public bool IsDungeonEnd
    {
        // True once SendDungeonEnd has run, win or lose.
        get { return isSendDungeonEnd; }
    }

    /// <summary>
    /// Sends the level result once: it builds the list of met star conditions, asks DungeonMgr for
    /// the star value, adds the battle statistics and sends them. A loss first freezes every actor.
    /// </summary>
    public virtual void SendDungeonEnd(bool isWin)
    {
        // Later calls, such as a timeout after a loss, return here without sending again.
        if (isSendDungeonEnd)
        {
            return;
        }
        isSendDungeonEnd = true;

        // Star flag n picks DungeonMgr.starList[n - 1]. Example: flags 1 and 3 set give
        // [starList[0], starList[2]].
        List<int> starList = new List<int>();
        if (starRatingIsFinish1)
        {
            int starConditionType = Singleton<DungeonMgr>.Instance.starList[0];
            starList.Add(starConditionType);
        }

        if (starRatingIsFinish2)
        {
            int starConditionType = Singleton<DungeonMgr>.Instance.starList[1];
            starList.Add(starConditionType);
        }

        if (starRatingIsFinish3)
        {
            int starConditionType = Singleton<DungeonMgr>.Instance.starList[2];
            starList.Add(starConditionType);
        }

        int star = Singleton<DungeonMgr>.Instance.GetDungeonStar(starList);

        if (isWin)//玩家获胜
        {
            // The damage and hit totals go into battleDataInspector before its CheatDataList is
            // sent.
            CalculBattleCheatData();

            Stage_ProtoSender.Send_CustomPassResult(true, OnResp_CustomPassResult, isWin, star, BattleMgr.GetAllPlayerBattleData(), battleDataInspector.CheatDataList);
        }
        else//玩家失败
        {
            // A loss puts the stage into show time and stops every actor's path finding and
            // action.
            InShowTime.Value = true;
            BattleMgr.GetAllActorList(actorInfoList);
            for (int i = 0; i < actorInfoList.Count; i++)
            {
                ActorInfo _info = actorInfoList[i];
                if (_info.Actor.PathFindingAI != null && _info.Actor.UsePathFinding)
                {
                    _info.Actor.PathFindingAI.Stop();
                }

                _info.Actor.Stand();
            }

            CalculBattleCheatData();

            Stage_ProtoSender.Send_CustomPassResult(true, OnResp_CustomPassResult, isWin, star, BattleMgr.GetAllPlayerBattleData(), battleDataInspector.CheatDataList);
        }
    }

    /// <summary>
    /// Handles the pass result reply: on success it merges stars, unlocks the next challenge on a
    /// first clear, counts a daily run and opens the settlement window; on either failure code it
    /// shows the failure window.
    /// </summary>
    protected void OnResp_CustomPassResult(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case NetClient.InCodes.CustomPassResult2Ok:
                NetClient.CustomPassResult2Ok _recvData = new NetClient.CustomPassResult2Ok();
                _protoRecv.UnPack(_recvData);
                // The stars won join the stage's, and a first clear opens the next stage, at once
                // (the next login's snapshot says the same).
                ChapterModel chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
                List<bool> wonStars = chapterModel.GetChallengeStarFinish(challenge.id);
                int starBits = _recvData._star;
                // Star i of the stored flags becomes bit i of the mask.
                for (int i = 0; i < wonStars.Count; i++)
                {
                    // Example: stored flags [true, false, true] give bits 1 and 4, and a server
                    // value of 2 makes the merged mask 7.
                    starBits |= wonStars[i] ? 1 << i : 0;
                }
                // A challenge with no star before this reply counts as a first clear.
                if (!wonStars.Contains(true))
                {
                    chapterModel.SetPassChallengeId(challenge.posChallenge != 0 ? challenge.posChallenge : challenge.id);
                }
                // The merged mask is stored, and DungenPass reads a nonzero value as already
                // cleared.
                chapterModel.SetChallengeStarData(challenge.id, starBits);
                // The won fight takes one of the stage's runs today, as a sweep's runs are taken.
                chapterModel.SetDailyChallengeTimes(challenge.id, chapterModel.GetDailyChallengeTimes(challenge.id) + 1);
                // The settlement window receives the unpacked reply.
                BattleSettlementWinbiz biz = new BattleSettlementWinbiz(_recvData);
                Singleton<UIWindowController>.Instance.OpenWindow("BattleSettlementWin", biz);
                break;

            // Both failure codes log and open the failure window.
            case NetClient.InCodes.OpNg:
                CatDebugger.LogError("服务端返回通关失败");
                Singleton<UIWindowController>.Instance.OpenWindow("BattleFailureWin");
                break;

            case NetClient.InCodes.OpNg2:
                CatDebugger.LogError("服务端返回通关失败OpNg2");
                Singleton<UIWindowController>.Instance.OpenWindow("BattleFailureWin");
                break;

            case NetClient.InCodes.OpOk:
                break;
        }
    }

    /// <summary>
    /// Sets completion directly, skipping the last-hit show, which still starts DungenPass through
    /// the subscription.
    /// </summary>
    public void FastDungeonPass()
    {
        IsCompleted.Value = true;
    }

    public CompleteType GetCompleteType()
    {
        return stageData.completeType;
    }

    /// <summary>
    /// Records the total damage dealt, damage taken, attack count, times hit and crit count of
    /// every player battle data entry into battleDataInspector, under each entry's own fighter
    /// type.
    /// </summary>
    public void CalculBattleCheatData()
    {
        List<PlayerBattleData> playerBattleDataList = BattleMgr.GetAllPlayerBattleData();
        // Values come from the list fetched above, while the loop bound asks BattleMgr again on
        // each pass.
        for (int i = 0; i < BattleMgr.GetAllPlayerBattleData().Count; i++)
        {
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.ATTACK_DAMAGE_TOTAL, playerBattleDataList[i].ActorId, playerBattleDataList[i].Damage, playerBattleDataList[i].FighterType);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.ATTACKED_DAMAGE_TOTAL, playerBattleDataList[i].ActorId, playerBattleDataList[i].UndertakeDamage, playerBattleDataList[i].FighterType);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.ATTACK_TIMES, playerBattleDataList[i].ActorId, playerBattleDataList[i].AttackTime, playerBattleDataList[i].FighterType);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.ATTACKED_TIMES, playerBattleDataList[i].ActorId, playerBattleDataList[i].AttackedTime, playerBattleDataList[i].FighterType);
            battleDataInspector.AddCheatData(BattleDataInspector.E_CheatDataType.CRIT_TOTAL, playerBattleDataList[i].ActorId, playerBattleDataList[i].CritTime, playerBattleDataList[i].FighterType);
        }
    }
    #endregion

    #region 摄影机

    /// <summary>
    /// GameTimer callback added by MoveCamera: counts countTime down by frame time, then returns
    /// the camera to the main hero and removes itself.
    /// </summary>
    private void AfterMoveCameraCallBack(float _deltaTimie)
    {
        if (IsMoveCamera)
        {
            countTime -= Time.deltaTime;
            if (countTime < 0f)
            {
                // moveDampingDuration, set from the event content, is used once for the move back
                // and then reset to 0.1.
                OrbitFollowCameraCtrl.Instance.SetTraceTarget(Singleton<PlayerMgr>.Instance.GetMainHero().transform, false);
                OrbitFollowCameraCtrl.Instance.ChangeMoveTime(moveDampingDuration);
                moveDampingDuration = 0.1f;

                IsMoveCamera = false;
                countTime = 0;
                GameTimer.Instance.UpdateCallBack.Del(AfterMoveCameraCallBack);
            }
        }
    }

    /// <summary>
    /// GameTimer callback added by BossShow. It counts only while IsMoveCamera is set, so without a
    /// show duration it stays registered and does nothing.
    /// </summary>
    private void AfterBossShowCallBack(float _deltaTimie)
    {
        if (IsMoveCamera)
        {
            bossshowtime -= Time.deltaTime;
            if (bossshowtime < 0f)
            {
                // AI and the camera target return first, then the boss show state ends.
                RestoreAllAI();
                OrbitFollowCameraCtrl.Instance.SetTraceTarget(Singleton<PlayerMgr>.Instance.GetMainHero().transform, false);
                moveDampingDuration = 0.1f;

                IsMoveCamera = false;
                bossshowtime = 0;
                ExitBossShow();
                OrbitFollowCameraCtrl.Instance.ChangeMoveTime(moveDampingDuration);
                // The position mode stops the forced distance coroutine and restores the camera
                // values saved in BossShow; the camera animation mode restores time scale and
                // closes the boss window.
                if (!showCamerOpen)
                {
                    StopCoroutine("ShowdestDistance");
                    OrbitFollowCameraCtrl.Instance.destDistance = showoriginaldestDistance;
                    OrbitFollowCameraCtrl.Instance.destCameraRotUp = showa;
                    OrbitFollowCameraCtrl.Instance.offset = bossshowoffset;
                }
                else
                {
                    Time.timeScale = 1;
                    Singleton<UIWindowController>.Instance.CloseWindow("BossShowWin", true);
                    Singleton<CameraRoamMgr>.Instance.CameraCtrl();
                }
                // Removes itself, and stops the BossShow coroutine by name if it is still waiting.
                GameTimer.Instance.UpdateCallBack.Del(AfterBossShowCallBack);
                StopCoroutine("BossShow");
            }
        }
    }

    /// <summary>
    /// True while a PlayCameraAnimation clip is running.
    /// </summary>
    public bool IsPlayAnimation
    {
        get { return isPlayAnimation; }
    }

    /// <summary>
    /// GameTimer callback added by PlayCameraAnimation: it counts the shared countTime down and
    /// leaves movie mode when it runs out.
    /// </summary>
    private void AfterPlayAnimation(float _deltaTimie)
    {
        if (isPlayAnimation)
        {
            countTime -= Time.deltaTime;

            if (countTime < 0)
            {
                isPlayAnimation = false;
                countTime = 0;
                GameTimer.Instance.UpdateCallBack.Del(AfterPlayAnimation);
                ExitMovieMode();
            }
        }
    }
    #endregion

    #region 模式专用控件

    /// <summary> boss登场前crystal出现时间 </summary>
    IEnumerator ShowSpecialMonster(string _EventContent)
    {
        // Only waits half a second.
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary> boss登场 </summary>
    protected virtual IEnumerator BossShow(string _EventContent)
    {
        // Runs a boss entrance from a comma-separated event string. Example
        // "0,4,ShowAct,2,40,10,5001": no camera clip, 4 seconds of show, the boss plays ShowAct,
        // BossShowWin opens after 2 seconds, camera tilt 40, distance 10, boss unit 5001.
        while (TeamSkillManager.Instance.IsTeamSkillCasting)
        {
            yield return null;
        }
        // Remembers whether TPS camera mode was on, so it can be turned back on after the show.
        bool isTpsCameraClosed = false;
        if (isUsingTpsCamera)
        {
            UseTpsCamera(false);
            isTpsCameraClosed = true;
        }
        string[] tEventArr = _EventContent.Split(',');
        BattleMgr.GetAllActorList(actorInfoList);
        int tCmpBossId = 0;
        // With six parts the boss id is read from part 4, which is then also read as the camera
        // tilt; otherwise part 6 holds the id.
        if (tEventArr.Length == 6)
        {
            tCmpBossId = int.Parse(tEventArr[4]);
        }
        else
            tCmpBossId = int.Parse(tEventArr[6]);
        // Novice levels match the id against instance ids; other levels match it against the unit
        // row id.
        bool _isNoviceMode = Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Novice;
        // No break, so if several actors match, the last one in the list becomes CurBoss.
        for (int i = 0; i < actorInfoList.Count; i++)
        {
            if (!_isNoviceMode)
            {
                if (actorInfoList[i].UserData != null)
                {
                    UnitData tUnitData = actorInfoList[i].UserData as UnitData;
                    if ((null != tUnitData) && (tUnitData.Id == tCmpBossId))
                    {
                        CurBoss = actorInfoList[i];
                    }
                }
            }
            else
            {
                if (actorInfoList[i].InstId == tCmpBossId)
                {
                    CurBoss = actorInfoList[i];
                }
            }
        }
        // Nothing more happens when no living boss matched.
        if (CurBoss != null && !CurBoss.IsDead())
        {
            // Bosses wait 1 second and other matches 2 seconds before the show, except in Novice
            // levels.
            float _waitTime = CurBoss.ActorType == EActorType.Boss ? 1f : 2f;
            if (stageData.dungeonType != EDungeonType.Novice) yield return new WaitForSeconds(_waitTime);

            // Stops all actors except the boss and hides the battle window.
            EnterBossShow();
            // An empty duration part leaves IsMoveCamera unset, so AfterBossShowCallBack will not
            // end the show.
            if (tEventArr[1] != string.Empty)
            {
                bossshowtime = float.Parse(tEventArr[1]);
                IsMoveCamera = true;
            }

            GameTimer.Instance.UpdateCallBack.Add(AfterBossShowCallBack);

            // An empty first part keeps showCamerOpen from the previous show.
            if (tEventArr[0] != string.Empty)
            {
                showCamerOpen = int.Parse(tEventArr[0]) == 1;
            }
            if (tEventArr[2] != string.Empty)
            {
                CurBoss.PushAct(ActionCmd.Play(tEventArr[2]));
            }

            //是否开启boss 摄影机动画
            if (showCamerOpen)
            {
                // Camera mode plays the clip named in part 3.
                if (tEventArr[3] != string.Empty)
                {
                    Singleton<CameraRoamMgr>.Instance.PlayBossShow(tEventArr[3]);
                }
            }
            else
            {
                // Position mode slows time, points the camera at the boss and saves the camera's
                // values for AfterBossShowCallBack to restore.
                SingletonMonoBehaviour<PostEffect>.Instance.DO_TimeSlow(RefGeneral.GetFloatValue("MonsterDeadTimeSlowDuration", 0f), RefGeneral.GetFloatValue("MonsterDeadTimeSlowAmount", 0f));

                if (CurBoss != null && CurBoss.Actor != null)
                {
                    OrbitFollowCameraCtrl.Instance.SetTraceTarget(CurBoss.Actor.transform, true);
                }
                //记录原来的摄影机状态
                showoriginaldestDistance = OrbitFollowCameraCtrl.Instance.destDistance;
                showa = OrbitFollowCameraCtrl.Instance.destCameraRotUp;
                bossshowoffset = OrbitFollowCameraCtrl.Instance.offset;
                OrbitFollowCameraCtrl.Instance.Apply();

                if (tEventArr.Length > 4 && tEventArr[4] != string.Empty)
                {
                    bossshowa = float.Parse(tEventArr[4]);
                    // A tilt part also raises the camera offset by 0.25 in height.
                    OrbitFollowCameraCtrl.Instance.offset += new Vector3(0, 0.25f, 0);
                }
                // A distance part starts ShowdestDistance by name, which holds the distance and
                // tilt until AfterBossShowCallBack stops it.
                if (tEventArr.Length > 5 && tEventArr[5] != string.Empty)
                {
                    bossshowdis = float.Parse(tEventArr[5]);
                    OrbitFollowCameraCtrl.Instance.ChangeMoveTime(1);
                    StartCoroutine("ShowdestDistance");
                }
                // In position mode part 3 is a number of seconds to wait before BossShowWin opens.
                if (tEventArr.Length > 3 && tEventArr[3] != string.Empty)
                {
                    float _showTime = float.Parse(tEventArr[3]);
                    // wait for animation play end
                    yield return new WaitForSeconds(_showTime);

                    Singleton<UIWindowController>.Instance.OpenWindow("BossShowWin");
                }
            }

            // TPS mode comes back only if this show turned it off and it is still off.
            if (isTpsCameraClosed && !isUsingTpsCamera)
            {
                UseTpsCamera(true);
            }
        }
    }

    /// <summary>
    /// Each frame it forces the camera's distance and tilt to the boss show values; it never ends
    /// by itself and is stopped by name.
    /// </summary>
    IEnumerator ShowdestDistance()
    {
        while (true)
        {
            OrbitFollowCameraCtrl.Instance.destDistance = bossshowdis;
            OrbitFollowCameraCtrl.Instance.destCameraRotUp = bossshowa;
            OrbitFollowCameraCtrl.Instance.ChangeMoveTime(0.1f);
            yield return null;
        }
    }

    #endregion

    #region 游戏视角
    /// <summary>
    /// Gathers the living heroes in main, second, third order with AI off, checks camera occlusion,
    /// poses them with Show and makes every actor invincible.
    /// </summary>
    protected virtual void OnVictory(params object[] _objs)
    {
        NowPlay.Clear();
        Actorsecond = Singleton<PlayerMgr>.Instance.GetSecondHero();
        Actorthird = Singleton<PlayerMgr>.Instance.GetThirdHero();
        actor = Singleton<PlayerMgr>.Instance.GetMainHero();
        // Dead or missing heroes are left out of NowPlay, so the first living hero leads the pose.
        if (actor != null && actor.ActorData != null && !actor.ActorData.IsDead())
        {
            actor.EnableAIControl(false);
            NowPlay.Add(actor);
        }
        if (Actorsecond != null && Actorsecond.ActorData != null && !Actorsecond.ActorData.IsDead())
        {
            Actorsecond.EnableAIControl(false);
            NowPlay.Add(Actorsecond);
        }
        if (Actorthird != null && Actorthird.ActorData != null && !Actorthird.ActorData.IsDead())
        {
            Actorthird.EnableAIControl(false);
            NowPlay.Add(Actorthird);
        }

        OrbitFollowCameraCtrl.Instance.VictoryCheckOcclusion();

        Show();
        SetAllActorInvincible();
    }

    /// <summary>
    /// Moves the camera with RefGeneral timings and poses the heroes: the first one plays Victory
    /// in place, the others walk to spots around it first.
    /// </summary>
    private void Show()
    {
        //摄像机切换镜头 位置和摄像机视角调整
        OrbitFollowCameraCtrl.Instance.ChangeMoveTime(RefGeneral.GetFloatValue("VictoyToActorPosTime", 0f));
        // AsyncBattle levels and a dead main hero leave the camera target unchanged.
        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.AsyncBattle &&
            actor != null && actor.ActorData != null && !actor.ActorData.IsDead())
        {
            OrbitFollowCameraCtrl.Instance.SetTraceTarget(actor.transform, false);
        }
        OrbitFollowCameraCtrl.Instance.rotDampingDuration = RefGeneral.GetFloatValue("VictoyToActorRotTime", 0f);
        OrbitFollowCameraCtrl.Instance.zoomDampingDuration = RefGeneral.GetFloatValue("VictoyToActorZoomTime", 0f);
        OrbitFollowCameraCtrl.Instance.destDistance = RefGeneral.GetFloatValue("VictoyDestDistance", 0f);
        OrbitFollowCameraCtrl.Instance.destCameraRotUp = RefGeneral.GetFloatValue("VictoyDestCameraRotUp", 0f);

        // The eulerAngles assignment on the next line replaces this value, giving a yaw of the
        // camera's side rotation minus 180. Example: a side rotation of 200 gives 20.
        Quaternion cameraRot = new Quaternion(0, 1, 0, 0);
        cameraRot.eulerAngles = new Vector3(0, OrbitFollowCameraCtrl.Instance.destCameraRotSide - 180, 0);

        // Every posed hero drops queued commands, summons and armor recovery before its pose.
        for (int j = 0; j < NowPlay.Count; j++)
        {
            NowPlay[j].ActionController.ClearCommand();
            NowPlay[j].PushAct(ActionCmd.Stand());
            NowPlay[j].ActorData.SummonMgr.ClearAllSummon();
            NowPlay[j].ActorData.StopRecoverSuperArmor();
            if (j == 0)
            {
                NowPlay[j].PushAct(ActionCmd.Victory());
            }
            else
            {
                // Index j picks the spot: 1 back left and 2 back right of the first hero, 2 units
                // out.
                Vector3 Standpos = GetStandPos(NowPlay[0].Position, cameraRot, j, 2f);
                // The spot is moved to the nearest reachable position for the hero's radius.
                Vector3 tempPos = PF.MovingObject.GetNearestPosition(NowPlay[j].Position, Standpos, NowPlay[j].ActorRadius, false);
                NowPlay[j].UsePathFinding = true;
                // The stop radius is the hero's radius plus skin width, and waitForFinish makes
                // Victory wait for the walk to end.
                var tAct = ActionCmd.TrackingPositionStand(tempPos, NowPlay[j].ActorRadius + NowPlay[j].SkinWidth);
                tAct.waitForFinish = true;
                NowPlay[j].PushAct(tAct);
                NowPlay[j].PushAct(ActionCmd.Victory());
            }
        }
    }

    /// <summary>
    /// Returns a standing spot around a point. Index 1 is back left, 2 back right, 0 the point
    /// itself, and any other index straight back twice as far, all turned by the rotation and
    /// scaled by the radius.
    /// </summary>
    public Vector3 GetStandPos(Vector3 _startPos, Quaternion _rotaion, int _standId, float _standRadius)
    {
        Vector3 standOffset = Vector3.zero;
        switch (_standId)
        {
            case 0:
                standOffset = Vector3.zero;
                break;
            case 1:
                standOffset = Vector3.left + Vector3.back;
                break;
            case 2:
                standOffset = Vector3.right + Vector3.back;
                break;
            default:
                standOffset = Vector3.back + Vector3.back;
                break;
        }
        // Example: start (0, 0, 0), no rotation, index 1 and radius 2 give (-2, 0, -2).
        return _startPos + _rotaion * standOffset * _standRadius;
    }

    /// <summary>
    /// Freezes play for a cutscene: joystick component, UI raycasts and UI camera off, show time
    /// set, auto fight closed, and every living actor stopped with AI off. ExitMovieMode undoes it.
    /// </summary>
    public void EnterMovieMode(bool _isShowTime = true)
    {
        // Coroutines check this flag before turning AI back on.
        isEnterMovieMode = true;

        // Only the component is disabled here, which is separate from the Disable call used during
        // loading.
        JoyStick.enabled = false;
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShutUpRaycaster();
        CameraManager.ShutUICamera();
        InShowTime.Value = _isShowTime;

        BattleMgr.GetAllActorList(actorInfoList);
        Singleton<AutoFightMgr>.Instance.Closedfire();
        for (int i = 0; i < actorInfoList.Count; i++)
        {
            ActorInfo _info = actorInfoList[i];
            // Dead actors are left as they are.
            if (_info.IsDead())
            {
                continue;
            }
            if (_info.Actor.PathFindingAI != null && _info.Actor.UsePathFinding)
            {
                _info.Actor.PathFindingAI.Stop();
            }
            _info.Actor.StopAllCo();
            _info.Actor.Stand();
            _info.Actor.EnableAIControl(false);
        }
    }

    /// <summary>
    /// Calls Clear on every actor except the protected NPC, and can shut the UI camera.
    /// </summary>
    public void VicotyMode(bool _isShutUICamera = true)
    {
        BattleMgr.GetAllActorList(actorInfoList);
        for (int i = 0; i < actorInfoList.Count; i++)
        {
            ActorInfo _info = actorInfoList[i];

            if (protect_npc != null && _info == protect_npc) continue;

            _info.Clear();
        }
        if (_isShutUICamera)
        {
            CameraManager.ShutUICamera();
        }
    }

    /// <summary>
    /// Enters the boss show: show time on, every actor's path finding and AI stopped, everyone but
    /// CurBoss made to stand, and the battle window moved off screen. CurBoss must be set first.
    /// </summary>
    public void EnterBossShow()
    {
        InShowTime.Value = true;
        IsInBossShow = true;
        BattleMgr.GetAllActorList(actorInfoList);
        for (int i = 0; i < actorInfoList.Count; i++)
        {
            ActorInfo _info = actorInfoList[i];

            if (_info.Actor.PathFindingAI != null && _info.Actor.UsePathFinding)
            {
                _info.Actor.PathFindingAI.Stop();
            }

            _info.Actor.EnableAIControl(false);

            // The boss keeps its current action so it can play its show clip.
            if (_info.InstId == CurBoss.InstId) continue;

            _info.Actor.Stand();
        }
        HideBattleWin();
    }

    /// <summary>
    /// Empty hook run by the GuideTeammate HP event.
    /// </summary>
    protected virtual void GuideTeammateEvent()
    { }

    /// <summary>
    /// Leaves the boss show, restores the battle window and closes BossShowWin; challenge 1001 also
    /// sends SpecialSkillGuide.
    /// </summary>
    public void ExitBossShow()
    {
        IsInBossShow = false;
        InShowTime.Value = false;
        ShowBattleWin();
        Singleton<UIWindowController>.Instance.CloseWindow("BossShowWin", true);
        if (challenge != null && challenge.id == 1001)
        {
            MsgSender.SendMsg(SendType.SpecialSkillGuide);
        }
    }

    /// <summary>
    /// Turns AI back on for every actor except the main hero, whose AI follows the auto fight
    /// setting. With no main hero, no actor is changed.
    /// </summary>
    public void RestoreAllAI()
    {
        BattleMgr.GetAllActorList(actorInfoList);
        for (int i = 0; i < actorInfoList.Count; i++)
        {
            ActorInfo _info = actorInfoList[i];
            if (Singleton<PlayerMgr>.Instance.GetMainHero() != null
                && _info != Singleton<PlayerMgr>.Instance.GetMainHero().ActorData)
            {
                _info.Actor.EnableAIControl(true);
            }
        }
        if (Singleton<PlayerMgr>.Instance.GetMainHero() != null)
        {
            Singleton<PlayerMgr>.Instance.GetMainHero().EnableAIControl(Singleton<AutoFightMgr>.Instance.IsAutoFire);
        }
    }

    /// <summary>
    /// Reverses EnterMovieMode and restores AI through RestoreAllAI.
    /// </summary>
    public void ExitMovieMode()
    {
        isEnterMovieMode = false;

        JoyStick.enabled = true;
        InShowTime.Value = false;
        SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenRaycaster();
        CameraManager.OpenUICamera();

        RestoreAllAI();
    }

    /// <summary>
    /// Moves the camera to a door for a while, in movie mode. Content is "doorId;time" or
    /// "doorId;hold;move;damp"; the door id must be in DoorDic.
    /// </summary>
    IEnumerator MoveCamera(string _EventContent)
    {
        while (TeamSkillManager.Instance.IsTeamSkillCasting)
        {
            yield return null;
        }
        // Movie mode starts at once; the camera move begins half a second later.
        EnterMovieMode();
        yield return new WaitForSeconds(0.5f);

        GameTimer.Instance.UpdateCallBack.Add(AfterMoveCameraCallBack);
        string[] tarr = _EventContent.Split(';');
        // The long form needs four parts. Example "7;2;1;0.5": countTime 3 brings the camera back
        // with 0.5 damping, and MoveCameraEnd leaves movie mode after 3.5 + 1 = 4.5 seconds.
        if (tarr.Length > 2)
        {
            countTime = float.Parse(tarr[1]) + float.Parse(tarr[2]);

            MoveCameraCountTime = float.Parse(tarr[1]) + float.Parse(tarr[2]) + float.Parse(tarr[3]);
            moveDampingDuration = float.Parse(tarr[3]);
            StartCoroutine(MoveCameraEnd());

            OrbitFollowCameraCtrl.Instance.ChangeMoveTime(float.Parse(tarr[2]));
            OrbitFollowCameraCtrl.Instance.SetTraceTarget(DoorDic[int.Parse(tarr[0])].transform, false);
            IsMoveCamera = true;
        }
        else
        {
            // The short form only sets the countdown and the target; MoveCameraEnd is not started.
            countTime = float.Parse(tarr[1]);
            OrbitFollowCameraCtrl.Instance.SetTraceTarget(DoorDic[int.Parse(tarr[0])].transform, false);
            IsMoveCamera = true;
        }
    }

    /// <summary>
    /// Waits the full move time plus 1 second, resets the camera move time to 0.1 and leaves movie
    /// mode.
    /// </summary>
    IEnumerator MoveCameraEnd()
    {
        yield return new WaitForSeconds(MoveCameraCountTime + 1);
        OrbitFollowCameraCtrl.Instance.ChangeMoveTime(0.1f);
        ExitMovieMode();
    }
    #endregion

    #region 破障
    /// <summary>
    /// Opens the door one second after the event; int.Parse throws on a non-numeric id.
    /// </summary>
    IEnumerator OpenDoorAfterWait(string _doorID)
    {
        yield return new WaitForSeconds(1);
        OpenDoor(int.Parse(_doorID));
    }
    #endregion

    #region 视线内通过击败怪物

    /// <summary>
    /// Kills all monsters after the given delay.
    /// </summary>
    IEnumerator KillMonster(float _waitTime)
    {
        yield return new WaitForSeconds(_waitTime);
        KillAllMonster();
    }
    #endregion

    #region 电影模式

    /// <summary>
    /// GameTimer callback added by the MovieMode event: it counts down by frame time and leaves
    /// movie mode when time runs out.
    /// </summary>
    void MovieMode(float _deltaTimie)
    {
        movieMode_countTime -= Time.deltaTime;
        if (movieMode_countTime < 0)
        {
            ExitMovieMode();
            GameTimer.Instance.UpdateCallBack.Del(MovieMode);
            movieMode_countTime = 0;
        }
    }
    #endregion

    #region 地城篝火

    /// <summary>
    /// Activates the first tracked breakable with the given unit id; breakables enter breakableList
    /// through LoadBreakable.
    /// </summary>
    private void Bonfire(int _unitID)
    {
        for (int i = 0; i < breakableList.Count; i++)
        {
            if (breakableList[i].UnitID == _unitID)
            {
                breakableList[i].SetBoxbActive(true);
                break;
            }
        }
    }
    #endregion

    #region 预载技能效果
    /// <summary>
    /// Loads hit event data for an actor's normal attacks, moba skills and rage skill 1, plus its
    /// offsetting and team skills when their ids are nonzero.
    /// </summary>
    public void PreLoadAllSkillHitEvent(RefActor _ref_data)
    {
        for (int i = 0; i < _ref_data.normalAttack.Count; i++)
        {
            Singleton<LocalAssetMgr>.Instance.Load_HitEventInfo(_ref_data.normalAttack[i]);
        }
        for (int i = 0; i < _ref_data.mobaSkillIds.Count; i++)
        {
            Singleton<LocalAssetMgr>.Instance.Load_HitEventInfo(_ref_data.mobaSkillIds[i]);
        }
        for (int i = 0; i < _ref_data.RageSkill_1_Ids.Count; i++)
        {
            Singleton<LocalAssetMgr>.Instance.Load_HitEventInfo(_ref_data.RageSkill_1_Ids[i]);
        }

        if (_ref_data.OffsettingSkillId != 0)
            Singleton<LocalAssetMgr>.Instance.Load_HitEventInfo(_ref_data.OffsettingSkillId);

        if (_ref_data.TeamSkillId != 0)
            Singleton<LocalAssetMgr>.Instance.Load_HitEventInfo(_ref_data.TeamSkillId);
    }
    #endregion

    #region 场景时间变化

    /// <summary>
    /// GameTimer callback added by the ShowTimeMode event: it ends show time when its countdown
    /// runs out.
    /// </summary>
    private void ChangeShowTimeToFalse(float _deltaTimie)
    {
        showTimeMode_countTime -= Time.deltaTime;

        if (showTimeMode_countTime < 0)
        {
            showTimeMode_countTime = 0;
            InShowTime.Value = false;
            GameTimer.Instance.UpdateCallBack.Del(ChangeShowTimeToFalse);
        }
    }

    /// <summary>
    /// Runs one trigger event right away, since StartCoroutine executes up to the first yield, then
    /// ends one frame later. Number fields are parsed with Parse and throw on bad content.
    /// </summary>
    IEnumerator WaitTimeAndDoEvent(TriggerEventData _EventData)
    {
        switch (_EventData.EventType)
        {
            case TriggerEventType.ChangeTime:
                // ChangeTime is skipped when the scene has no TimeShiftManager.
                if (m_TimeShiftManager != null) m_TimeShiftManager.TimeShift_Playing(int.Parse(_EventData.EventContent), true);
                break;
            case TriggerEventType.CloseDoor:
                CloseDoor(int.Parse(_EventData.EventContent));
                break;
            case TriggerEventType.MoveCamera:
                StartCoroutine(MoveCamera(_EventData.EventContent));
                break;
            case TriggerEventType.OpenDoor:
                StartCoroutine(OpenDoorAfterWait(_EventData.EventContent));
                break;
            case TriggerEventType.BossShow:
                // Started by name so AfterBossShowCallBack can stop it.
                StartCoroutine("BossShow", _EventData.EventContent);
                break;
            case TriggerEventType.PlayAnimation:
                PlayCameraAnimation(_EventData.EventContent);
                break;
            case TriggerEventType.KillMonster:
                StartCoroutine(KillMonster(float.Parse(_EventData.EventContent)));
                break;
            case TriggerEventType.AddHP:
                TeamAddHP(_EventData.EventContent);
                break;
            case TriggerEventType.Bonfire:
                Bonfire(int.Parse(_EventData.EventContent));
                break;
            case TriggerEventType.MovieMode:
                // Movie mode lasts the number of seconds in the content; MovieMode counts it down.
                EnterMovieMode();
                movieMode_countTime = float.Parse(_EventData.EventContent);
                GameTimer.Instance.UpdateCallBack.Add(MovieMode);
                break;
            case TriggerEventType.MapTriggerPrompt:
                MsgSender.SendMsg(SendType.MapTriggerPrompt, _EventData.EventContent);
                break;
            case TriggerEventType.ShowTimeMode:
                // Show time lasts the seconds in the content. Without auto fight every actor is
                // stopped and stood as well.
                InShowTime.Value = true;
                showTimeMode_countTime = float.Parse(_EventData.EventContent);

                if (!Singleton<AutoFightMgr>.Instance.IsAutoFire)
                {
                    BattleMgr.GetAllActorList(actorInfoList);
                    for (int i = 0; i < actorInfoList.Count; i++)
                    {
                        ActorInfo _info = actorInfoList[i];
                        if (_info.Actor.PathFindingAI != null && _info.Actor.UsePathFinding)
                        {
                            _info.Actor.PathFindingAI.Stop();
                        }
                        _info.Actor.StopAllCo();
                        _info.Actor.Stand();
                    }
                }

                GameTimer.Instance.UpdateCallBack.Add(ChangeShowTimeToFalse);
                break;
            case TriggerEventType.SetBGM:
                SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic(_EventData.EventContent, true);
                break;
            case TriggerEventType.ShowSpecialMonster:
                StartCoroutine("ShowSpecialMonster", _EventData.EventContent);
                break;
            case TriggerEventType.ChangePlayerPosition:
                // Content is "x;y;z". Example "10;0;5" puts the main hero at (10, 0, 5), the
                // second at (12, 0, 5) and the third at (8, 0, 5).
                string[] pos_ = _EventData.EventContent.Split(';');
                Player player1 = Singleton<PlayerMgr>.Instance.GetMainHero();
                Player player2 = Singleton<PlayerMgr>.Instance.GetSecondHero();
                Player player3 = Singleton<PlayerMgr>.Instance.GetThirdHero();
                if (player1)
                {
                    // The camera is snapped to the main hero after the move.
                    player1.Position = new Vector3(float.Parse(pos_[0]), float.Parse(pos_[1]), float.Parse(pos_[2]));
                    OrbitFollowCameraCtrl.Instance.Apply();
                }
                if (player2)
                {
                    player2.Position = new Vector3(float.Parse(pos_[0]) + 2, float.Parse(pos_[1]), float.Parse(pos_[2]));
                }
                if (player3)
                {
                    player3.Position = new Vector3(float.Parse(pos_[0]) - 2, float.Parse(pos_[1]), float.Parse(pos_[2]));
                }
                break;
            case TriggerEventType.UseTpsCamera:
                if (!isUsingTpsCamera)
                    UseTpsCamera(true);
                break;
            case TriggerEventType.SceneBuff:
                // Only scene buff groups listed for the level can be spawned.
                if (stageData.sceneBuffIdList.Contains(int.Parse(_EventData.EventContent)))
                {
                    RefreshSceneBuff(int.Parse(_EventData.EventContent));
                }
                break;
            case TriggerEventType.MosterMoveTo:
                // Both monster coroutines are started by name with the content string.
                StartCoroutine("MosterMoveTo", _EventData.EventContent);
                break;
            case TriggerEventType.MosterPlayAni:
                StartCoroutine("MosterPlayAni", _EventData.EventContent);
                break;
            case TriggerEventType.MosterShowBubble:
                MosterShowBubble(_EventData.EventContent);
                break;
            case TriggerEventType.PlayPlot:
                // Plays the plot with the same two false flags every time.
                PlotController.StartPlot(int.Parse(_EventData.EventContent), false, false);
                break;
            case TriggerEventType.MosterKillBySelf:
                MosterKillBySelf(_EventData.EventContent);
                break;
        }
        yield return null;
    }

    /// <summary>
    /// 播放剧情动画
    /// </summary>
    /// <param name="_content">动画名;时间</param>
    /// <param name="isShowTime">是否进入展示时间</param>
    public void PlayCameraAnimation(string _content, bool isShowTime = false)
    {
        // Content is "clip;seconds". Example "Cam_A;3.5" plays Cam_A in movie mode and
        // AfterPlayAnimation leaves it after 3.5 seconds. countTime is shared with MoveCamera.
        string[] cameraInfo = _content.Split(';');
        countTime = float.Parse(cameraInfo[1]);
        Singleton<CameraRoamMgr>.Instance.PlayCameraAnim(cameraInfo[0]);
        EnterMovieMode(isShowTime);
        GameTimer.Instance.UpdateCallBack.Add(AfterPlayAnimation);
        isPlayAnimation = true;
    }

    //战斗界面隐藏和显示
    public void HideBattleWin()
    {
        // Moves BattleWin to a far position instead of closing it, saving where it was. The flag
        // stops a second call from overwriting the saved position.
        GameObject battleWin = Singleton<UIWindowController>.Instance.GetWindowGameObject("BattleWin");
        if (battleWin != null && battleWin.activeInHierarchy && !isMoveBattleWin)
        {
            isMoveBattleWin = true;
            oldBattleWinPos = battleWin.transform.position;
            battleWin.transform.position = Constant.SPECIAL_POSITION_FOR_HIDE;
        }
    }

    /// <summary>
    /// Moves BattleWin back only if HideBattleWin moved it and the window is still active;
    /// otherwise the flag stays set.
    /// </summary>
    public void ShowBattleWin()
    {
        if (!isMoveBattleWin)
        {
            return;
        }
        GameObject battleWin = Singleton<UIWindowController>.Instance.GetWindowGameObject("BattleWin");
        if (battleWin != null && battleWin.activeInHierarchy)
        {
            battleWin.transform.position = oldBattleWinPos;
            isMoveBattleWin = false;
        }
    }

    //剧情对话
    public void PlayPlotCameraAnimation(string _CameraClipName)
    {
        // Starts a plot camera clip with input, auto fight and the guide arrow off, then waits for
        // the plot to end through a coroutine started by name so SkipPlayPlotCameraAnimation can
        // stop it.
        Singleton<CameraRoamMgr>.Instance.PlayCameraAnim(_CameraClipName);
        HideBattleWin();
        JoyStick.enabled = false;
        InShowTime.Value = true;
        Singleton<AutoFightMgr>.Instance.Closedfire();
        if (_arrow != null)
        {
            _arrow.gameObject.SetActive(false);
        }
        //剧情镜头播完后恢复正常的镜头状态
        StartCoroutine("Co_PlayPlotCameraAnimationEnd");
    }

    /// <summary>
    /// Same setup as PlayPlotCameraAnimation but only shows the clip's first frames and starts no
    /// end coroutine; PlayCameraAnimGoOn continues the clip and starts it.
    /// </summary>
    public void PlayCameraAnimFirstFrames(string _CameraClipName)
    {
        Singleton<CameraRoamMgr>.Instance.PlayCameraAnimFirstFrames(_CameraClipName);
        HideBattleWin();
        JoyStick.enabled = false;
        InShowTime.Value = true;
        Singleton<AutoFightMgr>.Instance.Closedfire();
        if (_arrow != null)
        {
            _arrow.gameObject.SetActive(false);
        }
    }

    public void PlayCameraAnimGoOn(string _CameraClipName)
    {
        Singleton<CameraRoamMgr>.Instance.PlayCameraAnimGoOn(_CameraClipName);
        //剧情镜头播完后恢复正常的镜头状态
        StartCoroutine("Co_PlayPlotCameraAnimationEnd");
    }

    /// <summary>
    /// Polls PlotController.isEnd every frame, then restores input, show time, the battle window,
    /// AI and the arrow.
    /// </summary>
    IEnumerator Co_PlayPlotCameraAnimationEnd()
    {
        while (!PlotController.isEnd)
        {
            yield return null;
        }

        JoyStick.enabled = true;
        InShowTime.Value = false;
        ShowBattleWin();
        RestoreAllAI();
        if (_arrow != null)
        {
            _arrow.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Stops the waiting coroutine and does the same restore at once.
    /// </summary>
    public void SkipPlayPlotCameraAnimation()
    {
        StopCoroutine("Co_PlayPlotCameraAnimationEnd");

        JoyStick.enabled = true;
        InShowTime.Value = false;
        ShowBattleWin();
        RestoreAllAI();
        if (_arrow != null)
        {
            _arrow.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Switches every actor on or off, using a fresh list rather than the shared actorInfoList.
    /// Switching off hides life bars; switching on marks actors as shown with their attacks
    /// complete.
    /// </summary>
    public void SetAllActorActive(bool _value)
    {
        List<ActorInfo> actorInfos = new List<ActorInfo>();
        BattleMgr.GetAllActorList(actorInfos);
        for (int i = 0; i < actorInfos.Count; i++)
        {
            actorInfos[i].Actor.gameObject.SetActive(_value);
            if (!_value)
            {
                actorInfos[i].Actor.HideLifeBar();
            }
            else
            {
                actorInfos[i].IsNeedShow = true;
                actorInfos[i].Actor.IsAttackComplete = true;
                actorInfos[i].Actor.IsCommonAttackComplete = true;
            }
        }
    }

    /// <summary>
    /// Content is "unitId;text". The first actor whose unit row id matches shows the bubble; an
    /// unparsable id becomes 0.
    /// </summary>
    private void MosterShowBubble(string _content)
    {
        string[] tArr = _content.Split(';');
        if (tArr.Length < 2) return;

        int unitId = 0;
        int.TryParse(tArr[0], out unitId);
        List<ActorInfo> tList_Actor = BattleMgr.GetAllActorList();
        ActorInfo mosterInfo = null;
        for (int i = 0; i < tList_Actor.Count; i++)
        {
            UnitData tData = tList_Actor[i].UserData as UnitData;
            if (tData != null && tData.Id == unitId)
            {
                mosterInfo = tList_Actor[i];
                break;
            }
        }

        if (mosterInfo != null)
        {
            mosterInfo.Actor.InitBubble(tArr[1], PlayBubbleType.None);
        }
    }

    /// <summary>
    /// Content is a unit id; the first matching actor kills itself.
    /// </summary>
    private void MosterKillBySelf(string _content)
    {
        if (string.IsNullOrEmpty(_content))
            return;

        int unitId = 0;
        int.TryParse(_content, out unitId);
        List<ActorInfo> tList_Actor = BattleMgr.GetAllActorList();
        ActorInfo mosterInfo = null;
        UnitData tData = null;
        for (int i = 0; i < tList_Actor.Count; i++)
        {
            tData = tList_Actor[i].UserData as UnitData;
            if (tData != null && tData.Id == unitId)
            {
                mosterInfo = tList_Actor[i];
                break;
            }
        }

        if (mosterInfo != null)
        {
            mosterInfo.Actor.KillSelf();
        }
    }

    /// <summary>
    /// Content is "unitId;x;y;z" with an optional fifth part of seconds, default 1. The first
    /// matching actor walks to the point with AI off, then gets AI back unless movie mode is on.
    /// </summary>
    IEnumerator MosterMoveTo(string _content)
    {
        string[] tArr = _content.Split(';');
        if (tArr.Length < 4) yield break;

        int unitId = 0;
        int.TryParse(tArr[0], out unitId);

        float posX = 0f, posY = 0f, posZ = 0f, time = 1f;
        float.TryParse(tArr[1], out posX);
        float.TryParse(tArr[2], out posY);
        float.TryParse(tArr[3], out posZ);
        // TryParse sets the value to 0 on failure, so an unreadable fifth part gives a wait of 0,
        // not 1.
        if (tArr.Length > 4)
        {
            float.TryParse(tArr[4], out time);
        }

        List<ActorInfo> tList_Actor = BattleMgr.GetAllActorList();
        ActorInfo mosterInfo = null;
        for (int i = 0; i < tList_Actor.Count; i++)
        {
            UnitData tData = tList_Actor[i].UserData as UnitData;
            if (tData != null && tData.Id == unitId)
            {
                mosterInfo = tList_Actor[i];
                break;
            }
        }

        if (mosterInfo != null)
        {
            mosterInfo.Actor.EnableAIControl(false);
            mosterInfo.Actor.UsePathFinding = true;
            // A stop radius of 0.1, and waitForFinish keeps the walk command until it arrives.
            var tAct = ActionCmd.TrackingPositionStand(new Vector3(posX, posY, posZ), 0.1f);
            tAct.waitForFinish = true;
            mosterInfo.Actor.PushAct(tAct);
            yield return new WaitForSeconds(time);
            if (!isEnterMovieMode)
            {
                mosterInfo.Actor.EnableAIControl(true);
            }
        }
    }

    /// <summary>
    /// Content is "unitId;clip". The first matching actor plays the clip with AI off for the clip's
    /// length.
    /// </summary>
    IEnumerator MosterPlayAni(string _content)
    {
        string[] tArr = _content.Split(';');
        if (tArr.Length < 2) yield break;

        int unitId = 0;
        int.TryParse(tArr[0], out unitId);
        string aniName = tArr[1];

        List<ActorInfo> tList_Actor = BattleMgr.GetAllActorList();
        ActorInfo mosterInfo = null;
        for (int i = 0; i < tList_Actor.Count; i++)
        {
            UnitData tData = tList_Actor[i].UserData as UnitData;
            if (tData != null && tData.Id == unitId)
            {
                mosterInfo = tList_Actor[i];
                break;
            }
        }

        if (mosterInfo != null)
        {
            mosterInfo.Actor.EnableAIControl(false);
            mosterInfo.Actor.Animator.Play(aniName);
            // One frame passes so the animator reports the new clip's length.
            yield return null;
            yield return new WaitForSeconds(mosterInfo.Actor.Animator.GetCurrentAnimatorStateInfo(0).length);
            if (!isEnterMovieMode)
            {
                mosterInfo.Actor.EnableAIControl(true);
            }
        }
    }

    /// <summary>
    /// Heals each hero that exists by its full MaxHp and plays the named effect on it; the trigger
    /// event passes its content as the effect name.
    /// </summary>
    private void TeamAddHP(string _effectName = null)
    {
        Player player = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (player)
        {
            player.ActorData.HealBySelf(player.ActorData.Properties.MaxHp.Value);
            if (_effectName != null)
            {
                Singleton<SFXPlay>.Instance.Play(player.gameObject, _effectName, Vector3.zero, 1);
            }
        }
        player = Singleton<PlayerMgr>.Instance.GetSecondHero();
        if (player)
        {
            player.ActorData.HealBySelf(player.ActorData.Properties.MaxHp.Value);
            if (_effectName != null)
            {
                Singleton<SFXPlay>.Instance.Play(player.gameObject, _effectName, Vector3.zero, 1);
            }
        }
        player = Singleton<PlayerMgr>.Instance.GetThirdHero();
        if (player)
        {
            player.ActorData.HealBySelf(player.ActorData.Properties.MaxHp.Value);
            if (_effectName != null)
            {
                Singleton<SFXPlay>.Instance.Play(player.gameObject, _effectName, Vector3.zero, 1);
            }
        }
    }
    #endregion

    #region 执行地图触发器写下的事件
    /// <summary>
    /// 执行触发器事件
    /// </summary>
    public void ExecuteTriggerEvent(int EventID)
    {
        // The last run event is kept in EventData, which OnDestroy clears.
        EventData = TriggerEventData.GetRefData(EventID);
        StartCoroutine(WaitTimeAndDoEvent(EventData));
    }

    #endregion

    #region 星级评价地城代码
    /// <summary>
    /// Builds the three star rating controllers, indexes 1 to 3, from the challenge's star types
    /// and conditions; without a challenge none are built.
    /// </summary>
    protected void InitAllStarRatingController()
    {
        if (challenge == null)
        {
            return;
        }
        InitStarRatingController(challenge.Star_1_Type, challenge.Star_1_Condition, 1);
        InitStarRatingController(challenge.Star_2_Type, challenge.Star_2_Condition, 2);
        InitStarRatingController(challenge.Star_3_Type, challenge.Star_3_Condition, 3);
    }

    /// <summary>
    /// Inits the star rating controller.
    /// </summary>
    /// <param name="_type">Type.</param>
    /// <param name="_condition">Condition.</param>
    /// <param name="_index">Index. 1, 2, or 3 </param>
    protected void InitStarRatingController(StageStarRatingType _type, string _condition, int _index)
    {
        // Each call makes a child GameObject of the stage and adds the controller its type
        // selects. An unlisted type leaves an empty child, and a parse error is logged with the
        // object kept.
        GameObject ctrlInstance = new GameObject();
        ctrlInstance.transform.SetParent(gameObject.transform);

        // Condition strings are a single int for most types and "a;b" pairs for the others; types
        // whose pair has fewer than two parts add nothing.
        try
        {
            switch (_type)
            {
                case StageStarRatingType.KillAll:
                    ctrlInstance.AddMissingComponent<StarRatingController_KillAll>().Init(this, _index);
                    break;
                case StageStarRatingType.DefendTargetHP:
                    ctrlInstance.AddMissingComponent<StarRatingController_DefendTargetHP>().Init(this, _index, int.Parse(_condition));
                    break;
                case StageStarRatingType.KillBoss:
                    ctrlInstance.AddMissingComponent<StarRatingController_KillBoss>().Init(this, _index, int.Parse(_condition));
                    break;
                case StageStarRatingType.LimitTime:
                    ctrlInstance.AddMissingComponent<StarRatingController_LimitTime>().Init(this, _index, int.Parse(_condition));
                    break;
                case StageStarRatingType.PlayerHP:
                    ctrlInstance.AddMissingComponent<StarRatingController_PlayerHP>().Init(this, _index, int.Parse(_condition));
                    break;
                case StageStarRatingType.PlayerSurvive:
                    ctrlInstance.AddMissingComponent<StarRatingController_PlayerSurvive>().Init(this, _index, int.Parse(_condition));
                    break;
                case StageStarRatingType.SiegeMode:
                    ctrlInstance.AddMissingComponent<StarRatingController_SiegeMode>().Init(this, _index);
                    break;
                case StageStarRatingType.UseComboKillBoss:
                    ctrlInstance.AddMissingComponent<StarRatingController_UseComboKillBoss>().Init(this, _index);
                    break;
                case StageStarRatingType.CollectItem:
                    string[] condition_0 = _condition.Split(';');
                    if (condition_0.Length >= 2)
                    {
                        ctrlInstance.AddMissingComponent<StarRatingController_CollectItem>().Init(this, _index, int.Parse(condition_0[0]), int.Parse(condition_0[1]));
                    }
                    break;
                case StageStarRatingType.BreakBox:
                    ctrlInstance.AddMissingComponent<StarRatingController_BreakBox>().Init(this, _index, int.Parse(_condition));
                    break;
                case StageStarRatingType.UseSkillKillBoss:
                    string[] condition_1 = _condition.Split(';');
                    if (condition_1.Length >= 2)
                    {
                        ctrlInstance.AddMissingComponent<StarRatingController_UseSkillKillBoss>().Init(this, _index, int.Parse(condition_1[0]), int.Parse(condition_1[1]));
                    }
                    break;
                case StageStarRatingType.UseHeroKillBoss:
                    ctrlInstance.AddMissingComponent<StarRatingController_UseHeroKillBoss>().Init(this, _index, int.Parse(_condition));
                    break;
                case StageStarRatingType.UseHeroPassDungeon:
                    ctrlInstance.AddMissingComponent<StarRatingController_UseHeroPassDungeon>().Init(this, _index, int.Parse(_condition));
                    break;
                case StageStarRatingType.RescueTargetCount:
                    string[] condition_2 = _condition.Split(';');
                    if (condition_2.Length >= 2)
                    {
                        ctrlInstance.AddMissingComponent<StarRatingController_RescueTargetCount>().Init(this, _index, int.Parse(condition_2[0]), int.Parse(condition_2[1]));
                    }
                    break;
                case StageStarRatingType.ProtectTargetHP:
                    string[] condition_3 = _condition.Split(';');
                    // Only the second part of the pair is used.
                    ctrlInstance.AddMissingComponent<StarRatingController_ProtectTargetHP>().Init(this, _index, int.Parse(condition_3[1]));
                    break;
                case StageStarRatingType.KillBossInInterceptMode:
                    ctrlInstance.AddMissingComponent<StarRatingController_KillBossInInterceptMode>().Init(this, _index);
                    break;
                case StageStarRatingType.HeroHurtByTrap:
                    ctrlInstance.AddMissingComponent<StarRatingController_HeroHurtByTrap>().Init(this, _index, int.Parse(_condition));
                    break;
                case StageStarRatingType.CompleteStage:
                    ctrlInstance.AddMissingComponent<StarRatingController_CompleteStage>().Init(this, _index);
                    break;
                case StageStarRatingType.SaveNPC:
                    ctrlInstance.AddMissingComponent<StarRatingController_SaveNPC>().Init(this, _index, int.Parse(_condition));
                    break;
                case StageStarRatingType.GetSceneBuff:
                    ctrlInstance.AddMissingComponent<StarRatingController_GetSceneBuff>().Init(this, _index, int.Parse(_condition));
                    break;
                case StageStarRatingType.TowerSurvive:
                    ctrlInstance.AddMissingComponent<StarRatingController_TowerSurvive>().Init(this, _index);
                    break;
                case StageStarRatingType.BossKnockDown:
                    ctrlInstance.AddMissingComponent<StarRatingController_BossKnockDown>().Init(this, _index, int.Parse(_condition));
                    break;
                case StageStarRatingType.KnockDownDamage:
                    ctrlInstance.AddMissingComponent<StarRatingController_KnockDownDamage>().Init(this, _index, int.Parse(_condition));
                    break;
                case StageStarRatingType.PobatiDamage:
                    ctrlInstance.AddMissingComponent<StarRatingController_PobatiDamage>().Init(this, _index, int.Parse(_condition));
                    break;
                case StageStarRatingType.PobatiTime:
                    ctrlInstance.AddMissingComponent<StarRatingController_PobatiTime>().Init(this, _index, int.Parse(_condition));
                    break;
                case StageStarRatingType.PlayerKnockDown:
                    ctrlInstance.AddMissingComponent<StarRatingController_PlayerKnockDown>().Init(this, _index, int.Parse(_condition));
                    break;
                case StageStarRatingType.RageKill:
                    ctrlInstance.AddMissingComponent<StarRatingController_RageKill>().Init(this, _index, int.Parse(_condition));
                    break;
                case StageStarRatingType.RageSkillTime:
                    ctrlInstance.AddMissingComponent<StarRatingController_RageSkill>().Init(this, _index, int.Parse(_condition));
                    break;
                case StageStarRatingType.ZhanliLimit:
                    ctrlInstance.AddMissingComponent<StarRatingController_ZhanliLimit>().Init(this, _index, int.Parse(_condition));
                    break;
                case StageStarRatingType.SingleZhanli:
                    ctrlInstance.AddMissingComponent<StarRatingController_SingleZhanli>().Init(this, _index, int.Parse(_condition));
                    break;
                case StageStarRatingType.Lianji:
                    ctrlInstance.AddMissingComponent<StarRatingController_Lianji>().Init(this, _index, int.Parse(_condition));
                    break;
                case StageStarRatingType.FastKill:
                    string[] condition_4 = _condition.Split(';');
                    if (condition_4.Length >= 2)
                    {
                        // FastKill passes the pair reversed. Example "5.5;3" calls Init with 3,
                        // then 5.5.
                        ctrlInstance.AddMissingComponent<StarRatingController_FastKill>().Init(this, _index, int.Parse(condition_4[1]), float.Parse(condition_4[0]));
                    }
                    break;
                case StageStarRatingType.BossDebuff:
                    ctrlInstance.AddMissingComponent<StarRatingController_BossDebuff>().Init(this, _index, int.Parse(_condition));
                    break;
                case StageStarRatingType.KnockDownNumber:
                    ctrlInstance.AddMissingComponent<StarRatingController_KnockDownNumber>().Init(this, _index, int.Parse(_condition));
                    break;
                case StageStarRatingType.LianjiEvaluate:
                    ctrlInstance.AddMissingComponent<StarRatingController_LianjiEvaluate>().Init(this, _index, int.Parse(_condition));
                    break;
                case StageStarRatingType.HeroGender:
                    string[] condition_5 = _condition.Split(';');
                    if (condition_5.Length >= 2)
                    {
                        // HeroGender and HeroProfession also pass the second part first.
                        ctrlInstance.AddMissingComponent<StarRatingController_HeroGender>().Init(this, _index, int.Parse(condition_5[1]), int.Parse(condition_5[0]));
                    }
                    break;
                case StageStarRatingType.HeroProfession:
                    string[] condition_6 = _condition.Split(';');
                    ctrlInstance.AddMissingComponent<StarRatingController_HeroProfession>().Init(this, _index, int.Parse(condition_6[1]), int.Parse(condition_6[0]));
                    break;
            }
        }
        catch (Exception)
        {
            // Any parse error inside the switch lands here; challenge must be set for the log
            // line.
            CatDebugger.LogError($"星级评价代码报错  关卡id:{challenge.id}    条件类型:{_type.ToString()}   ,看到该报错记得告知关卡设计师 !!!");
        }
    }

    /// <summary>
    /// Forwards a hero death to the star rating controllers as a HeroDeath message.
    /// </summary>
    public void CheckActorDeathForStarRating()
    {
        MsgSender.SendMsg(SendType.HeroDeath);
    }

    #endregion

    #region 掉落
    /// <summary>
    /// Splits the reward list into gold and item totals spread over the level's units. Each mob's
    /// gold share is rounded up; each mob's item share is a chance used by DoMobDrop. Totals add to
    /// the current values, so ReSetRewardsInfo must run first for a fresh count.
    /// </summary>
    protected void DealWhitRewardsInfo(List<NetClient.OtherItem2> _rewards)
    {
        if (challenge == null)
        {
            return;
        }

        // Boss rewards are appended from StageInfoMgr.
        Boss_Reward.AddRange(Singleton<StageInfoMgr>.Instance.Boss_Reward);
        Glod_total = challenge.Gold;
        for (int i = 0; i < _rewards.Count; i++)
        {
            RefUniformItem item = RefUniformItem.GetRefdata(_rewards[i]._item_id);
            // Gold items add their quantity to the gold total; other items add one list entry per
            // unit of quantity.
            if (item.ItemType == ItemType.Gold)
            {
                Glod_total += (int)_rewards[i]._quantity;
            }
            else
            {
                Item_total += (int)_rewards[i]._quantity;
                for (int j = 0; j < _rewards[i]._quantity; j++)
                {
                    Mob_Item_Reward.Add(_rewards[i]._item_id);
                }
            }
        }
        // Example: 500 challenge gold plus 130 reward gold over 40 units gives ceil(15.75) = 16.
        EachMobCanGetGlod = (int)Math.Ceiling(Glod_total / (float)stageData.unitDataIds.Count);
        // Example: 10 items over 40 units give 0.25, about a one in four chance per mob.
        EachMobCanGetItem = Item_total / (float)stageData.unitDataIds.Count;
    }

    /// <summary>
    /// Rolls a gold drop and an item drop for a dead mob, taking both from the pools set by
    /// DealWhitRewardsInfo.
    /// </summary>
    private void DoMobDrop(Actor _actor)
    {
        if (Glod_total == 0)
        {
        }
        else
        {
            // The gold roll passes with the RefGeneral drop chance.
            float random = UnityEngine.Random.Range(0f, 1f);
            if (random <= RefGeneral.GetFloatValue("MonsterDropGlodProbability", 0f))
            {
                // Integer Range excludes its upper bound. Example: chance 0.25 and share 16 give 1
                // / 0.25 = 4 and Range(5, 64), so 5 to 63 gold.
                int glodnum = UnityEngine.Random.Range(5, EachMobCanGetGlod * (int)(1 / RefGeneral.GetFloatValue("MonsterDropGlodProbability", 0f)));
                // When the amount would not leave gold in the pool, the remaining total is dropped
                // instead.
                if (Glod_total - glodnum > 0)
                {
                    Glod_total -= glodnum;
                    ItemDropManager.DropItem(new Vector3(_actor.Position.x, _actor.Position.y + _actor.GetHeight() / 2f, _actor.Position.z), 2, glodnum, 2, 0.5f);
                    MsgSender.SendMsg(SendType.DungeonItemDrop, 2, glodnum);
                }
                else
                {
                    glodnum = Glod_total;
                    ItemDropManager.DropItem(new Vector3(_actor.Position.x, _actor.Position.y + _actor.GetHeight() / 2f, _actor.Position.z), 2, glodnum, 2, 0.5f);
                    MsgSender.SendMsg(SendType.DungeonItemDrop, 2, glodnum);
                }
            }
        }
        if (Mob_Item_Reward.Count == 0)
        {
        }
        else
        {
            float random1 = UnityEngine.Random.Range(0f, 1f);
            // The item chance is the per-mob share from DealWhitRewardsInfo.
            if (random1 <= EachMobCanGetItem)
            {
                int rewardIndex = UnityEngine.Random.Range(0, Mob_Item_Reward.Count);
                ItemDropManager.DropItem(new Vector3(_actor.Position.x, _actor.Position.y + _actor.GetHeight() / 2f, _actor.Position.z), Mob_Item_Reward[rewardIndex], 1, 2, 0.5f);
                MsgSender.SendMsg(SendType.DungeonItemDrop, Mob_Item_Reward[rewardIndex], 1);
                // The dropped id leaves the pool; Remove takes the first equal entry.
                Mob_Item_Reward.Remove(Mob_Item_Reward[rewardIndex]);
            }
        }
    }

    /// <summary>
    /// 地城额外掉落物品
    /// </summary>
    /// <param name="_pos">Position.</param>
    public void DoExtraDrop(Vector3 _pos)
    {
        // Only the first call per stage asks the server; the position is kept for the reply.
        if (isExtraDrop) return;
        ExtraDropPos = _pos;
        isExtraDrop = true;

        Stage_ProtoSender.Send_CustomPassExtraDrop(challenge.id, OnResp_CustomPassExtraDrop);
    }

    /// <summary>
    /// On success the reply's items drop at the saved position; OpNg does nothing.
    /// </summary>
    private void OnResp_CustomPassExtraDrop(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case NetClient.InCodes.CustomPassExtraDropOk:
                NetClient.CustomPassExtraDropOk ed = new NetClient.CustomPassExtraDropOk();
                _protoRecv.UnPack(ed);
                ExtraDropCallBack(ed._drop);
                break;

            case NetClient.InCodes.OpNg:
                break;
        }
    }

    /// <summary>
    /// 额外掉落处理
    /// </summary>
    /// <param name="_list">List.</param>
    private void ExtraDropCallBack(List<NetClient.OtherItem2> _list)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            ItemDropManager.DropItem(ExtraDropPos, _list[i]._item_id, (int)_list[i]._quantity, 2, 0.5f);
        }
    }

    /// <summary>
    /// Drops 10 of item 2, the id DoMobDrop uses for gold, and 3 of item 3 around the actor,
    /// scattered by its radius, then plays a death effect. Online bosses drop three times as many:
    /// 30 and 9.
    /// </summary>
    private void DoBossDrop(Actor _actor)
    {
        int dropMultiplier = Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online && _actor.ActorType == EActorType.Boss ? 3 : 1;
        for (int i = 10 * dropMultiplier; i > 0; i--)
        {
            ItemDropManager.DropItem(new Vector3(_actor.Position.x, _actor.Position.y + _actor.GetHeight() / 2f, _actor.Position.z), 2, 1, 2, _actor.GetRadius());
        }
        for (int i = 3 * dropMultiplier; i > 0; i--)
        {
            ItemDropManager.DropItem(new Vector3(_actor.Position.x, _actor.Position.y + _actor.GetHeight() / 2f, _actor.Position.z), 3, 1, 2, _actor.GetRadius());
        }

        // The effect scale is the actor scale squared. Example: 1.5 gives 2.25.
        Singleton<SFXPlay>.Instance.Play(_actor.MountPoint.gameObject, "E_Death_Boom_1", _actor.ActorData.Refdata.ActorScale * _actor.ActorData.Refdata.ActorScale, true);
    }

    /// <summary>
    /// Same gold roll as DoMobDrop, dropping at a given point with no message and no item roll.
    /// </summary>
    public void DoBreakableDrop(Vector3 _pos)
    {
        if (Glod_total == 0)
        {
        }
        else
        {
            float random = UnityEngine.Random.Range(0f, 1f);
            if (random <= RefGeneral.GetFloatValue("MonsterDropGlodProbability", 0f))
            {
                int glodnum = UnityEngine.Random.Range(5, EachMobCanGetGlod * (int)(1 / RefGeneral.GetFloatValue("MonsterDropGlodProbability", 0f)));
                if (Glod_total - glodnum > 0)
                {
                    Glod_total -= glodnum;
                    ItemDropManager.DropItem(_pos, 2, glodnum, 2, 0.5f);
                }
                else
                {
                    glodnum = Glod_total;
                    ItemDropManager.DropItem(_pos, 2, glodnum, 2, 0.5f);
                }
            }
        }
    }

    /// <summary>
    /// Empties all reward pools and totals, so DealWhitRewardsInfo starts from zero.
    /// </summary>
    protected void ReSetRewardsInfo()
    {
        Mob_Item_Reward.Clear();
        Boss_Reward.Clear();
        Glod_total = 0;
        EachMobCanGetGlod = 0;
        Item_total = 0;
        EachMobCanGetItem = 0f;
    }
    #endregion

    #region Monster

    /// <summary> 开启第三人称摄像机模式 </summary>
    public void UseTpsCamera(bool _open, float _tpsRot = 0f, float _tpsDis = 0f, float _tpsSceneCenterX = 0, float _tpsSceneCenterZ = 0, float _tpsSceneR = 20, float _tpsFactorY = 0.3f, float _tpsFactorZ = 0.4f)
    {
        // Switches TPS camera mode; asking for the mode already in use does nothing. Opening saves
        // three camera values and applies RefGeneral or given values; closing restores those
        // three.
        if (isUsingTpsCamera == _open)
            return;

        if (_open)
        {
            //记录旧摄像机参数
            __old_rotate = OrbitFollowCameraCtrl.Instance.destCameraRotUp;
            __old_distance = OrbitFollowCameraCtrl.Instance.destDistance;
            __old_rotate_damp = OrbitFollowCameraCtrl.Instance.rotDampingDuration;
            //设置新摄像机参数
            OrbitFollowCameraCtrl.Instance.destCameraRotUp = RefGeneral.GetFloatValue("TpsRotateUpDownAngle", 0f);
            OrbitFollowCameraCtrl.Instance.destDistance = RefGeneral.GetFloatValue("TpsDistance", 0f);
            OrbitFollowCameraCtrl.Instance.rotDampingDuration = RefGeneral.GetFloatValue("TpsRotateDamp", 0f);
            OrbitFollowCameraCtrl.Instance.moveDampingDuration = RefGeneral.GetFloatValue("TpsMoveDamp", 0f);
            //使用摄像机参数自定义设定
            if (_tpsDis > 0.001f)
            {
                OrbitFollowCameraCtrl.Instance.destDistance = _tpsDis;
            }
            if (_tpsRot > 0.001f)
            {
                OrbitFollowCameraCtrl.Instance.destCameraRotUp = _tpsRot;
            }

            OrbitFollowCameraCtrl.Instance.useTpsCamera = true;
            OrbitFollowCameraCtrl.Instance.transform.position = OrbitFollowCameraCtrl.Instance.GetLookAtPoint();
            // The follow point is put destDistance behind the look-at point, matching the base z
            // set below.
            OrbitFollowCameraCtrl.Instance.smoothFollow.transform.localPosition = -Vector3.forward * OrbitFollowCameraCtrl.Instance.destDistance;
            OrbitFollowCameraCtrl.Instance.baseLocalPosY = 0;
            OrbitFollowCameraCtrl.Instance.baseLocalPosZ = -OrbitFollowCameraCtrl.Instance.destDistance;
            OrbitFollowCameraCtrl.Instance.tpsSceneCenter = new Vector3(_tpsSceneCenterX, 0, _tpsSceneCenterZ);
            OrbitFollowCameraCtrl.Instance.tpsSceneR = _tpsSceneR;
            OrbitFollowCameraCtrl.Instance.tpsFactorY = _tpsFactorY;
            OrbitFollowCameraCtrl.Instance.tpsFactorZ = _tpsFactorZ;
            // UpdateTpsCamera runs every frame while TPS mode is on.
            GameTimer.Instance.UpdateCallBack.Add(UpdateTpsCamera);
        }
        else
        {
            //恢复摄像机参数
            if (OrbitFollowCameraCtrl.Instance != null)
            {
                OrbitFollowCameraCtrl.Instance.useTpsCamera = false;
                OrbitFollowCameraCtrl.Instance.destCameraRotUp = __old_rotate;
                OrbitFollowCameraCtrl.Instance.destDistance = __old_distance;
                OrbitFollowCameraCtrl.Instance.rotDampingDuration = __old_rotate_damp;
            }
            // The callback is removed even when the camera no longer exists.
            GameTimer.Instance.UpdateCallBack.Del(UpdateTpsCamera);
        }
        isUsingTpsCamera = _open;
    }

    /// <summary>
    /// Each frame while in TPS mode, it turns the camera to face from the main hero toward the
    /// follow target, or restores tilt and distance when there is no target.
    /// </summary>
    private void UpdateTpsCamera(float _delta)
    {
        Actor mainH = InputCtr.MainPlayer;
        Transform bossTran = InputCtr.GetTpsCameraFollowTarget();
        if (mainH == null)
        {
            return;
        }
        if (bossTran != null)
        {
            //通过boss位置重置摄像机水平面位置
            Vector3 tuBoss = (bossTran.position - mainH.Position).normalized;
            // Turns the hero-to-target direction into a side angle. Example: target at +z gives 0,
            // at +x gives 90, at -x gives -90, and at -z gives -180.
            float z = Mathf.Atan(tuBoss.x / tuBoss.z) * Mathf.Rad2Deg;
            if (tuBoss.z >= 0)
            {
                z = 90 - z;
            }
            else
            {
                z = 270 - z;
            }
            OrbitFollowCameraCtrl.Instance.destCameraRotSide = -z + 90;
        }
        else
        {
            //恢复摄像机
            OrbitFollowCameraCtrl.Instance.destCameraRotUp = RefGeneral.GetFloatValue("TpsRotateUpDownAngle", 0f);
            // Without a target the saved distance comes back every frame.
            OrbitFollowCameraCtrl.Instance.destDistance = __old_distance;
            return;
        }
    }

    private void RefreshSceneBuff(int _id)
    {
        // Spawns one random scene buff of the group at the group's position; an unknown group id
        // does nothing.
        StageSceneBuffData tInfo = StageSceneBuffData.GetRefData(_id);
        if (tInfo != null)
        {
            // The random index is drawn with Unity's integer Range, which excludes the upper
            // bound, so the result lies between 0 and Count − 1. A list with exactly one entry
            // yields index 0.
            int random = UnityEngine.Random.Range(0, tInfo.SceneBuffId.Count);
            RefSceneBuff.CreateSceneBuff(tInfo.SceneBuffId[random], tInfo.Position, 1, false);
        }
    }

    /// <summary>
    /// Turns the level's path point ids into one point list per group, in ascending group id order,
    /// with each group's points in their list order. Example: groups 2, 1, 2 give [points of 1],
    /// [points of 2].
    /// </summary>
    private void ParseNavigationPath(List<int> _navigationPathList)
    {
        // The old paths are dropped first.
        MonsterNavigationPath.Clear();
        List<NavigationPathData> pathDataList = new List<NavigationPathData>();
        List<int> groupIds = new List<int>();
        for (int i = 0; i < _navigationPathList.Count; i++)
        {
            NavigationPathData pathData = NavigationPathData.GetRefData(_navigationPathList[i]);
            if (pathData != null)
            {
                pathDataList.Add(pathData);
            }
            if (pathData != null && !groupIds.Contains(pathData.groupId))
            {
                groupIds.Add(pathData.groupId);
            }
        }

        // Sorted so MonsterNavigationPath's index follows group id order, not first appearance.
        groupIds.Sort((a, b) => a.CompareTo(b));

        for (int i = 0; i < groupIds.Count; i++)
        {
            List<Vector3> path = new List<Vector3>();
            for (int j = 0; j < pathDataList.Count; j++)
            {
                if (pathDataList[j].groupId == groupIds[i])
                {
                    path.Add(pathDataList[j].position);
                }
            }
            MonsterNavigationPath.Add(path);
        }
    }
    #endregion

    #region Data
    /// <summary>
    /// Set in OnInit, reusing an existing component, and cleared in OnDestroy.
    /// </summary>
    private PlayBubbleMgr playBubbleMgr;
    /// <summary>
    /// Added in DoLogicLoad. DungenPass and the plot camera methods poll its isEnd.
    /// </summary>
    public DungeonStagePlotController PlotController;
    /// <summary>
    /// Found or created in LoadJoyStick; enabled in BattleBegin and disabled during loading, last
    /// hit and movie mode.
    /// </summary>
    protected CNJoystick JoyStick;
    private TriggerEventData EventData;
    /// <summary>
    /// Set by PlayCameraAnimation and cleared by AfterPlayAnimation.
    /// </summary>
    private bool isPlayAnimation;

    /// <summary>
    /// Keeps door ids in registration order for DoOnSceneLoadEnd.
    /// </summary>
    protected List<int> DoorIDList = new List<int>();
    /// <summary>
    /// Door id to its Door component; only doors registered by PreLoadSceneDoor are in it.
    /// </summary>
    protected Dictionary<int, Door> DoorDic = new Dictionary<int, Door>();

    protected Dictionary<int, ActorInfo> monsterInstDic = new Dictionary<int, ActorInfo>();
    /// <summary>
    /// Unit group id to unit ids, built in DoLogicLoad for SummonMonster events.
    /// </summary>
    protected Dictionary<int, List<int>> unitIdGroupDic = new Dictionary<int, List<int>>();

    /// <summary>
    /// Map trigger id to its DungeonProgress; see ProgressMgrDic.
    /// </summary>
    private Dictionary<int, DungeonProgress> progressMgrDic = new Dictionary<int, DungeonProgress>();
    /// <summary>
    /// RefreshMonster refuses instance ids that are keys here.
    /// </summary>
    private Dictionary<long, List<int>> deadBornMonster = new Dictionary<long, List<int>>();

    /// <summary>
    /// Instance id to the HP events still pending for that actor.
    /// </summary>
    private Dictionary<long, List<UnitEventData>> UnitHPEventDic = new Dictionary<long, List<UnitEventData>>();
    /// <summary>
    /// Starts at 1 so the first OpenDungeonProgress makes the second trigger the next one.
    /// </summary>
    private int curnum = 1;

    [System.NonSerialized]
    public bool IsCanPlayHeroSkillCameraEffect = true;

    public PF.MaterialGraph MaterialGraph
    {
        get { return _material_graph; }
    }

    public FreeFallInfo FreeFallInfo
    {
        get { return __free_fall_info; }
    }

    /// <summary>
    /// Seconds of play counted by Update.
    /// </summary>
    private float stageTime;
    /// <summary>
    /// Remaining seconds with a time limit, otherwise elapsed seconds.
    /// </summary>
    private float stageShowTime;

    /// <summary>
    /// 关卡时间戳
    /// </summary>
    public float StageTime
    { get { return stageTime; } }

    public float StageShowTime
    { get { return stageShowTime; } }

    /// <summary>
    /// Holds one counter at index 0, added on first use, for KillMonster and SiegeMode.
    /// </summary>
    private List<int> MonsterDeadNumber = new List<int>();
    /// <summary>
    /// Breakables spawned by LoadBreakable; Bonfire searches it.
    /// </summary>
    [System.NonSerialized] public List<BreakableAttackedDeal> breakableList = new List<BreakableAttackedDeal>();

    [System.NonSerialized]
    public PlayAmbient playAmbient;

    /// <summary>
    /// LevelChallenge fight music follows this value.
    /// </summary>
    [System.NonSerialized]
    public ReactiveProperty<int> FightNum = new ReactiveProperty<int>(0);

    /// <summary>
    /// Set by OnDungeonPass, FastDungeonPass and the last-hit coroutine; BattleBegin's subscription
    /// starts DungenPass, and DungenPass disposes it at the end.
    /// </summary>
    public ReactiveProperty<bool> IsCompleted = new ReactiveProperty<bool>(false);
    /// <summary>
    /// Set by OnDungeonFail; stops the timer and blocks RefreshMonster.
    /// </summary>
    public ReactiveProperty<bool> IsFailure = new ReactiveProperty<bool>(false);
    /// <summary>
    /// Subscriptions disposed together by DisposeSubscribe.
    /// </summary>
    protected List<IDisposable> subscribe = new List<IDisposable>();

    /// <summary>
    /// Built by ParseNavigationPath, one list per group.
    /// </summary>
    public List<List<Vector3>> MonsterNavigationPath = new List<List<Vector3>>();
    #endregion

    #region BossShow
    /// <summary>
    /// True between EnterBossShow and ExitBossShow.
    /// </summary>
    [System.NonSerialized]
    public bool IsInBossShow;
    /// <summary> 轮询 boss容器 获取boss的具体信息 </summary>
    [System.NonSerialized]
    public ActorInfo CurBoss;

    private float bossshowtime;//boss出场摄影机持续时间
    private bool showCamerOpen;//选择pos点还是摄影机飞行
    /// <summary>
    /// 12 and 30 are only starting values; BossShow saves the live camera values before they are
    /// restored.
    /// </summary>
    private float showoriginaldestDistance = 12;//原本摄像机Distance
    private float showa = 30;//原本摄影机a
    private Vector3 bossshowoffset = Vector3.zero;//原本摄影机offset
    private float bossshowa;//后一个a
    private float bossshowdis;//保存要调整的Distance
    #endregion

    #region 护送官员用
    /// <summary> 保护目标(保护/护送用) </summary>
    [System.NonSerialized] public ActorInfo protect_npc;
    /// <summary>
    /// Passed to InterceptModeController in InitModeController.
    /// </summary>
    [System.NonSerialized] public ActorInfo Intercept_target;
    /// <summary>  逃亡目标 </summary>
    [System.NonSerialized] public ActorInfo EscapeMode_Boss;
    /// <summary> 防御目标一队列(防御关卡使用) </summary>
    [System.NonSerialized] public List<ActorInfo> DefendMode_targetList = new List<ActorInfo>();
    #endregion

    #region 控制曲线
    /// <summary>
    /// Loaded in DoLogicLoad; OnDestroy nulls all of these except KnockFlySpeedCurve_2.
    /// </summary>
    [System.NonSerialized] public exTimebasedCurveInfo KnockBackSpeedCurve;
    [System.NonSerialized] public exTimebasedCurveInfo KnockFlySpeedCurve;
    [System.NonSerialized] public exTimebasedCurveInfo KnockFlySpeedCurve_2;
    [System.NonSerialized] public exTimebasedCurveInfo KnockDownSpeedCurve;
    [System.NonSerialized] public exTimebasedCurveInfo HitEffectCurve;
    [System.NonSerialized] public exTimebasedCurveInfo DeadCurve;
    #endregion

    /// <summary>
    /// Found in OnInit; may be null.
    /// </summary>
    protected TimeShiftManager m_TimeShiftManager;
    /// <summary>
    /// Set the first time the countdown message is sent.
    /// </summary>
    private bool isStartCountDown;

    #region 箭头指引
    protected EffectCtrl _arrow;
    #endregion

    #region 铁笼
    /// <summary>
    /// Ironcage prefab, loaded once and reused for every cage.
    /// </summary>
    private GameObject prefab_cage;
    #endregion

    private float GuidelastTime;

    /// <summary>
    /// Set in InitModeController; must exist before a kill in KillSpecifiedMonster mode.
    /// </summary>
    [System.NonSerialized]
    public KillSpecifiedMonsterModeController killsm_ctrl;

    #region 出场特写（跟播游戏剧情演出动画）
    /// <summary>
    /// Holds the boss-appear message when BattleWin was not open at spawn; a later boss replaces
    /// it.
    /// </summary>
    protected System.Action BossAppearEvent;
    #endregion

    #region 新手引导专用
    protected GameObject m_StoryCage;
    protected Actor m_StoryMonster;
    #endregion

    /// <summary>
    /// Reset when DungenPass starts the end plot.
    /// </summary>
    public bool isSkipEndPlot;

    #region 最后一击
    /// <summary>
    /// Guards the last-hit coroutine so it runs once.
    /// </summary>
    private bool isLastHit;
    /// <summary>
    /// Set when the non-camera last-hit branch starts its slow motion.
    /// </summary>
    [System.NonSerialized]
    public bool isLastHitEnd;
    #endregion

    /// <summary>
    /// Guards SendDungeonEnd so a result is sent once.
    /// </summary>
    protected bool isSendDungeonEnd;

    #region 胜利展示
    private Actor Actorsecond;
    private Actor Actorthird;
    private Actor actor;
    /// <summary>
    /// Coroutines leave AI off while this is true.
    /// </summary>
    public bool isEnterMovieMode;
    /// <summary>
    /// Living heroes posed in OnVictory, the first one being the anchor.
    /// </summary>
    private List<Actor> NowPlay = new List<Actor>();
    /// <summary>
    /// Shared scratch list that GetAllActorList refills; its contents hold only until the next
    /// fill.
    /// </summary>
    private List<ActorInfo> actorInfoList = new List<ActorInfo>();
    #endregion

    #region 摄影机动画2-电影、BossShow、剧情
    private float showTimeMode_countTime;//场景中显示时间累加
    private float movieMode_countTime;//场景中电影镜头累加
    #endregion

    #region 战斗界面隐藏和显示
    /// <summary>
    /// Where BattleWin sat before HideBattleWin moved it.
    /// </summary>
    private Vector3 oldBattleWinPos;
    private bool isMoveBattleWin;
    #endregion

    #region 通关星级评价
    /// <summary>
    /// SendDungeonEnd reads these; flag n adds DungeonMgr.starList[n - 1] to the star list.
    /// </summary>
    [System.NonSerialized]
    public bool starRatingIsFinish1;
    [System.NonSerialized]
    public bool starRatingIsFinish2;
    [System.NonSerialized]
    public bool starRatingIsFinish3;
    #endregion

    #region 掉落数据
    /// <summary>
    /// Gold left to drop in this level.
    /// </summary>
    protected int Glod_total;
    /// <summary>
    /// Gold share per unit, rounded up.
    /// </summary>
    protected int EachMobCanGetGlod;
    protected int Item_total;
    /// <summary>
    /// Item drop chance per mob.
    /// </summary>
    protected float EachMobCanGetItem;
    /// <summary>
    /// Item ids left to drop, one entry per unit of quantity.
    /// </summary>
    protected List<int> Mob_Item_Reward = new List<int>();
    protected List<NetClient.OtherItem2> Boss_Reward = new List<NetClient.OtherItem2>();
    //地城额外掉落物品数据
    private bool isExtraDrop;
    /// <summary>
    /// Where the extra drop reply places its items.
    /// </summary>
    private Vector3 ExtraDropPos;
    #endregion

    #region 第三人称摄像机
    /// <summary>
    /// The three camera values saved when TPS opens and restored when it closes.
    /// </summary>
    private float __old_rotate;
    private float __old_distance;
    private float __old_rotate_damp;
    /// <summary>
    /// True while TPS camera mode is on; UseTpsCamera compares against it.
    /// </summary>
    [System.NonSerialized] public bool isUsingTpsCamera;
    #endregion
}

/*
 * Drives the UGC castle stage in one of two modes, View, which starts castle editing, or Rob,
 * chosen through the static Mode before the stage loads. DoLogicLoad loads the dungeon and
 * preloads assets for every card actor. It then has NewUGCBattleManager parse the map and build
 * the buildings, and creates a hidden airship at the attack HQ. Outside View mode it also spawns
 * the hero team and calls BattleBegin. DoOnSceneLoadEnd then either opens editing or runs
 * ContinueFight, which plays a camera show picked by the map's stronghold count and reveals the
 * airship. When that camera roam ends, the main hero is shown at the attack HQ, and
 * WaitForPlayerStandBy walks it to its start point before opening the battle windows and starting
 * the fight.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NewUGCDungeonStage : DungeonStage
{
    public enum StageMode
    {
        View, // 查看
        Rob, // 抢
    }

    /// <summary>
    /// Static, so every instance shares one value; DoLogicLoad, DoOnSceneLoadEnd and ContinueFight
    /// all read it, so it must be set before loading starts.
    /// </summary>
    public static StageMode Mode { get; set; }

    /// <summary>
    /// Assigned in DoLogicLoad only after base.DoLogicLoad has run. Every later method that touches
    /// the airship, the attack HQ or hero revive reads it, so they all rely on that load having
    /// finished.
    /// </summary>
    NewUGCBattleManager __ugc_battle_manager;

    /// <summary>
    /// Loads the level's additive parts (models, animators, effects) one by one after the stage
    /// starts; it lives on the stage object.
    /// </summary>
    AsyncLoadLevelAdditiveProcessor levelAdditiveProcessor
    {
        get { return UGUITool.AddMissingComponent<AsyncLoadLevelAdditiveProcessor>(gameObject); }
    }

    /// <summary>
    /// Static guide phase that is copied into UGCMapModel.CurrentGuideStep only in unit tests,
    /// which lets a test choose the guide step that DoPreLoadActorBattleAnimator and DoLoadPlayer
    /// see.
    /// </summary>
    static public int CurrentGuidePhase = 0;

    protected override void OnInit()
    {
        base.OnInit();

        if (CatGame.IsUnitTest())
        {
            UGCMapModel uGCMapInterface = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
            uGCMapInterface.CurrentGuideStep = CurrentGuidePhase;
        }

        Singleton<ActorGoFactory>.Instance.Initialize();

    }

    protected override IEnumerator DoLogicLoad(OnProgress onProgress)
    {
        // The dungeon is loaded and all card actors are preloaded before base.DoLogicLoad;
        // BattleMgr is cast only after that call returns.
        yield return StartCoroutine(DoDungeonLoad(onProgress));

        DoPreLoadActorBattleAnimator();

        yield return StartCoroutine(base.DoLogicLoad(onProgress));

        __ugc_battle_manager = BattleMgr as NewUGCBattleManager;
        NewUGCBattleManager battleManager = BattleMgr as NewUGCBattleManager;
        // Outside unit tests the castle edit manager's building manager is given this battle
        // manager, so editing and the battle refer to the same instance.
        if (!CatGame.IsUnitTest())
		{
      Singleton<UGCCastleEditMgr>.Instance.buildingMgr.ugcBattleManager = battleManager;
    }


        // Initialize runs before both map coroutines, and attackHq is read only after they finish.
        battleManager.Initialize();

        //初始化HQ 怪物，建筑
        yield return StartCoroutine(battleManager.DoParseMapInfo(onProgress));

        //各种部件生成：house, flag, cannon...
        yield return StartCoroutine(battleManager.DoLoadBuilding(onProgress));

        battleManager.CreateBuffMonster();

        // The airship is spawned at the attack HQ and left inactive; ContinueFight activates it
        // and plays its Show_1 animation.
        __ugc_battle_manager.airShip = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_Actor(9001));
        __ugc_battle_manager.airShip.transform.position = __ugc_battle_manager.attackHq.Position;
        __ugc_battle_manager.airShip.SetActive(false);

        Singleton<UGCGlobalSkillMgr>.Instance.Initialize();
        // In View mode no hero team is spawned and BattleBegin is skipped here. ContinueFight does
        // both, using the synchronous DoLoadPlayer, when a View stage switches to fighting.
        if (Mode != StageMode.View)
        {
            yield return StartCoroutine(DoLoadPlayer(onProgress));

            BattleBegin();
        }

        // Until the hero arrives the camera follows the attack HQ; WaitForPlayerStandBy retargets
        // it to the hero.
        OrbitFollowCameraCtrl.Instance.SetTraceTarget(__ugc_battle_manager.attackHq.ActorCache.transform, false);

        // The joystick stays disabled through loading, the camera show and the hero's walk, and is
        // enabled again at the end of WaitForPlayerStandBy.
        _JoyStick.Disable();

        // Progress is reported as 99 here, just before the load-finished message is sent.
        onProgress(99);

        MsgSender.SendMsg(SendType.DungeonLoadFinished);
    }

    // 调整镜头，切换到英雄
    protected override void OnDungeonCameraRoamEnd(params object[] _objs)
    {
        base.OnDungeonCameraRoamEnd(_objs);

        Player mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
        // DoLoadPlayer left the hero hidden; here the main hero is moved onto the attack HQ, made
        // visible and given the Show action before it walks off.
        mainHero.Position = __ugc_battle_manager.attackHq.Position;
        mainHero.ShowModel(true);
        mainHero.PushAct(ActionCmd.Show());

        MsgSender.SendMsg(SendType.HeroComeOnTheStage, mainHero.ActorData);

        // 进入英雄等到自己的小基地来
        StartCoroutine(WaitForPlayerStandBy());
    }

    protected override void DoOnSceneLoadEnd()
    {
        // View opens castle editing; Rob goes straight to ContinueFight.
        switch (Mode)
        {
            case StageMode.View:
                ProcessUGCEditLoad();
                break;
            case StageMode.Rob:
                ContinueFight();
                break;
        }
    }

    private void ProcessUGCEditLoad()
    {
        Singleton<UGCCastleEditMgr>.Instance.StartEdit();
    }

    // 别人的城堡中的流程
    public void ContinueFight()
    {
        // When reached from View mode, editing is closed and the team is spawned with the
        // synchronous DoLoadPlayer, because DoLogicLoad skipped both in that mode; Rob stages
        // already did this while loading.
        if (Mode == StageMode.View)
        {
            Singleton<UGCCastleEditMgr>.Instance.ExitUGCCastleEdit();

            DoLoadPlayer();

            BattleBegin();
        }

        string _source = "CameraShow_1";
        int strongholdCount = 1;

        // The stronghold count comes from the float island rank of the map level. In unit tests
        // that is the client robot's map; otherwise it is the current opponent's map info.
        if (CatGame.IsUnitTest())
        {
            UGCBuildingMapInfo mapInfo = Singleton<UGCMapInfoManager>.Instance.ClientRobot;
            RefFloatIslandRank _rank = RefFloatIslandRank.GetRefData(mapInfo.mapLevel);
            strongholdCount = _rank.StrongholdCount;
        }
        else
        {
            IUGCMapInterface uGCMapInterface = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>();
            UGCSceneOpponentInfo info = uGCMapInterface.GetCurUGCSceneOpponentInfo();
            RefFloatIslandRank _rank = RefFloatIslandRank.GetRefData(info.mMapLevel);
            strongholdCount = _rank.StrongholdCount;
        }

        // One stronghold plays CameraShow_3, two play CameraShow_2 and three play CameraShow_1,
        // each with its own music event. Any other count logs an error, plays no music and falls
        // back to the initial CameraShow_1.
        if (strongholdCount == 1)
        {
            _source = "CameraShow_3";
            FMODBankManager.GetInstances().PlayBank("event:/music/Explore_02_ugc_1t@@tower", true);
        }
        else if (strongholdCount == 2)
        {
            _source = "CameraShow_2";
            FMODBankManager.GetInstances().PlayBank("event:/music/Explore_02_ugc_2t@@time", true);
        }
        else if (strongholdCount == 3)
        {
            _source = "CameraShow_1";
            FMODBankManager.GetInstances().PlayBank("event:/music/Explore_02_ugc_3t@@tower", true);
        }
        else
        {
            CatDebugger.Log("判断UGC等级取摄像机动画出错!");
        }
        Singleton<CameraRoamMgr>.Instance.PlayCameraAnim(_source);
        // 展示飞艇
        __ugc_battle_manager.airShip.SetActive(true);
        if (__ugc_battle_manager.airShip != null)
        {
            Animator animator = __ugc_battle_manager.airShip.GetComponent<Animator>();
            if (animator != null)
            {
                animator.Play("Show_1");
            }
        }
    }

    private UIBaseWindow m_UGCBattleWin;
    private UIBaseWindow m_BattleWin;
    private UIBaseWindow m_MiniMapWin;

    /// <summary>
    /// Coroutine started when the camera roam ends: it walks the main hero to its start point, then
    /// opens the battle UI and starts the fight.
    /// </summary>
    IEnumerator WaitForPlayerStandBy()
    {
        Player player = Singleton<PlayerMgr>.Instance.GetMainHero();

        // 350 * 1f / 50 evaluates to 7.0 in floating point.
        player.NormalizeSpeed = 350 * 1f / 50;

        OrbitFollowCameraCtrl.Instance.SetTraceTarget(player.transform, false);

        // 大码下飞艇
        Vector3 startPosition = __ugc_battle_manager.attackHq.Position + new Vector3(0, 0, 10.0f);

        // this is for bug 5288, when login from vip,camera location become not correct,should init here.
        OrbitFollowCameraCtrl.Instance.SetTraceTarget(player.transform, false);

        // Each frame the hero is sent a tracking command, with path finding on, while its squared
        // distance to the start point exceeds 0.25, that is while it is more than 0.5 units away.
        // The loop has no timeout, so it ends only when the hero comes within that radius.
        while (true)
        {
            float dis_square = Vector3.SqrMagnitude(Singleton<PlayerMgr>.Instance.GetMainHero().Position - startPosition);

            if (dis_square > 0.25f)
            {
                if (!player.UsePathFinding)
                {
                    player.UsePathFinding = true;
                }

                player.PushAct(ActionCmd.TrackingPosition(startPosition));

                yield return null;
            }
            else
            {
                break;
            }
        }

        // Path finding is switched off again once the hero has arrived.
        player.PushAct(ActionCmd.Stand());
        player.UsePathFinding = false;

        // The three windows opened here are kept for SetWindowHideOrShow and
        // SetBattleWinHideOrShow. UGCBattleWin receives a UGCBattleBiz built from the battle
        // manager, its monster card manager and the UGC map model.
        m_BattleWin = Singleton<UIWindowController>.Instance.OpenWindowSync("BattleWin", null);
        UGCMapModel ugcMapInterface = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
        UGCBattleBiz biz = new UGCBattleBiz(__ugc_battle_manager, __ugc_battle_manager.MonsterCardManager, ugcMapInterface);

        m_UGCBattleWin = Singleton<UIWindowController>.Instance.OpenWindowSync("UGCBattleWin", biz);

        UGCBattleMiniMapBiz miniMapBiz = new UGCBattleMiniMapBiz();

        m_MiniMapWin = Singleton<UIWindowController>.Instance.OpenWindowSync("UGCBattleMiniMapWin", miniMapBiz);

        // The countdown window opens only once the guide is finished; during the guide the fight
        // begins without it.
        if (ugcMapInterface.IsGuideFinished)
        {
            Singleton<UIWindowController>.Instance.OpenWindow("CountDownWin", null);
        }
        __ugc_battle_manager.BeganFight();


        _JoyStick.Enable();
    }


    /// <summary>
    /// Passing true hides the three battle windows by scaling them to zero, and false restores
    /// scale one; the windows stay open either way. The fields are assigned only at the end of
    /// WaitForPlayerStandBy, so callers rely on that having run.
    /// </summary>
    public void SetWindowHideOrShow(bool hideOrShow)
    {
        if (hideOrShow)
        {
            m_BattleWin.transform.localScale = Vector3.zero; 
            m_UGCBattleWin.transform.localScale = Vector3.zero;
            m_MiniMapWin.transform.localScale = Vector3.zero;
        }
        else
        {
            m_BattleWin.transform.localScale = Vector3.one;
            m_UGCBattleWin.transform.localScale = Vector3.one;
            m_MiniMapWin.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Same scale-based hide and show as SetWindowHideOrShow, applied to BattleWin alone.
    /// </summary>
    public void SetBattleWinHideOrShow(bool hideOrShow)
    {
        if (hideOrShow)
        {
            m_BattleWin.transform.localScale = Vector3.zero;
        }
        else
        {
            m_BattleWin.transform.localScale = Vector3.one;
        }
    }

    protected override void BattleBegin()
    {
        Player player = Singleton<PlayerMgr>.Instance.GetMainHero();
        // The main hero becomes the input target and the battle subsystems are initialised.
        // EnterStage is broadcast before the additive level parts start loading.
        InputCtr.MainPlayer = player;

        Singleton<MobaSkillManager>.Instance.Init();
        Singleton<HitCountMgr>.Instance.Init();
        Singleton<BattleWinMgr>.Instance.Init();
        Singleton<HeadUpNoticeMgr>.Instance.Init();

        // The mech light manager is re-centred on the hero only when it exists.
        if (SingletonMonoBehaviour<MechLightManager>.IsValid())
        {
            SingletonMonoBehaviour<MechLightManager>.Instance.centerPoint = player.transform;
        }
        MsgSender.SendMsg(SendType.EnterStage, DungeonStage.challenge); 
        levelAdditiveProcessor.StartLoad(3);
    }

    protected override void DoPreLoad(OnProgress onProgress)
    {
        base.DoPreLoad(onProgress);
        // Times the window pre-creation in real time, which time scale does not affect, and logs
        // the elapsed seconds.
        float startTime = Time.realtimeSinceStartup;

		// CountDownWin, UGCBattleWin and UGCBattleMiniMapWin pre-created here are the windows that
		// WaitForPlayerStandBy opens.
		Singleton<UIWindowController>.Instance.PreCreateWins("CountDownWin");
		Singleton<UIWindowController>.Instance.PreCreateWins("UGCBattleWin");
		Singleton<UIWindowController>.Instance.PreCreateWins("UGCBattleMiniMapWin");
		Singleton<UIWindowController>.Instance.PreCreateWins("AsyncArenaBattleWinWin");
		Singleton<UIWindowController>.Instance.PreCreateWins("AsyncArenaBattleFailureWin");

        startTime = Time.realtimeSinceStartup - startTime;
        CatDebugger.Log(string.Format("NewUGCDungeonStage.DoPreLoad() : 耗时 {0} 秒", startTime));
    }
	

    /// <summary>
    /// Spawns the attacker team from the UGC attacker team list; index 0 becomes the leader and the
    /// rest become team mates. Its only yields are yield break, so it finishes within the
    /// StartCoroutine call in DoLogicLoad. A missing player info, an empty list, unknown leader ref
    /// data or a failed leader creation ends it with nothing spawned.
    /// </summary>
    protected IEnumerator DoLoadPlayer(OnProgress _on_process)
    {
        PlayerInfo _info = Singleton<PlayerMgr>.Instance.PlayerInfo;
        if (_info == null)
        {
            yield break;
        }

        BattleTeamBiz _team_biz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.UGCMode, EDungeonTeamType.Attacker));
        List<int> _hero_list = _team_biz.HeroList;
        if (_hero_list.Count == 0)
        {
            yield break;
        }

        int _leader_hero_id = _hero_list[0];
        RefActor _leader_info = RefActor.GetRefData(_leader_hero_id);
        if (_leader_info == null)
            yield break;

        // The leader's instance id is kept so that SetLeaderHero can name it after it joins the
        // team.
        int _leader_hero_instid = GenerateActorInstId();
        ActorInfo _player = ActorInfo.CreateActor(_leader_hero_instid, _leader_hero_id, true);
        if (_player == null)
            yield break;

        BattleMgr.AddActor(_player, (int)EBattleCampId.PlayerTeam, EFighterType.Attacker);
        BattleMgr.CreatPlayerBattleData(_player.InstId, _player.Refdata.Id);
        _player.InitBattleProperties(-1, -1, -1, -1, false);

         UGCMapModel _ugcMapModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();

        // While the guide is unfinished, every hero gets 9999 in all five damage-reduction
        // properties; at any step other than 0, physical and magic attack are also set to 60.
        // After the guide, the properties stay as InitBattleProperties left them.
        if (!_ugcMapModel.IsGuideFinished)
        {
            // 战斗开始前的第一阶段
            if (_ugcMapModel.CurrentGuideStep == 0)
            {
                _player.Properties.Set(ActorPropertyType.NormalAtkDmgReduction, 9999f);
                _player.Properties.Set(ActorPropertyType.PhysDmgReduction, 9999f);
                _player.Properties.Set(ActorPropertyType.MagicDmgReduction, 9999f);
                _player.Properties.Set(ActorPropertyType.SkillDmgReduction, 9999f);
                _player.Properties.Set(ActorPropertyType.SuperArmorDmgReduction, 9999f);
            }
            else
            {
                _player.Properties.Set(ActorPropertyType.NormalAtkDmgReduction, 9999f);
                _player.Properties.Set(ActorPropertyType.PhysDmgReduction, 9999f);
                _player.Properties.Set(ActorPropertyType.MagicDmgReduction, 9999f);
                _player.Properties.Set(ActorPropertyType.SkillDmgReduction, 9999f);
                _player.Properties.Set(ActorPropertyType.SuperArmorDmgReduction, 9999f);

                _player.Properties.Set(ActorPropertyType.PhysAtk, 60.0f);
                _player.Properties.Set(ActorPropertyType.MagicAtk, 60.0f);
            }
        }

        // 设置地图出生点以及方向
        _player.Actor.Position = new Vector3(-1000, -1000, -1000);
        // The leader's own AI control is switched off and a ControledActorAI is added if missing
        // and initialised; the model stays hidden until OnDungeonCameraRoamEnd shows the main
        // hero.
        _player.Actor.transform.rotation = Quaternion.Euler(DungeonStage.stageData.playerRotation);
        _player.Actor.EnableAIControl(false);
        // 添加控制AI
        UGUITool.AddMissingComponent<ControledActorAI>(_player.Actor).InitAICtrl();
        _info.AddTeamHero(new TeamMateInfo(_player));
        _info.SetLeaderHero(_leader_hero_instid);
        _player.Actor.ShowModel(false);

        // Each hero, the leader included, is registered for revive handling and has its effects
        // and skill hit events preloaded.
        __ugc_battle_manager.InitializeHeroRevive(_player);

        RefActorEffects.PreLoadActorEffect(_leader_info.Id, 1);
        PreLoadAllSkillHitEvent(_player.Refdata);

        // Index 1 is also stored as SecondHero and index 2 as ThirdHero, both placed at (-1000,
        // -1000, -1000); later indices are only added to the team and get no position here.
        for (int _i = 1; _i < _hero_list.Count; ++_i)
        {
            _player = ActorInfo.CreateActor(GenerateActorInstId(), _hero_list[_i], true);
            BattleMgr.AddActor(_player, (int)EBattleCampId.PlayerTeam, EFighterType.Attacker);
            BattleMgr.CreatPlayerBattleData(_player.InstId, _player.Refdata.Id);
            _player.InitBattleProperties(-1, -1, -1, -1, false);

            if (!_ugcMapModel.IsGuideFinished)
            {
                // 战斗开始前的第一阶段
                if (_ugcMapModel.CurrentGuideStep == 0)
                {
                    _player.Properties.Set(ActorPropertyType.NormalAtkDmgReduction, 9999f);
                    _player.Properties.Set(ActorPropertyType.PhysDmgReduction, 9999f);
                    _player.Properties.Set(ActorPropertyType.MagicDmgReduction, 9999f);
                    _player.Properties.Set(ActorPropertyType.SkillDmgReduction, 9999f);
                    _player.Properties.Set(ActorPropertyType.SuperArmorDmgReduction, 9999f);
                }
                else
                {
                    _player.Properties.Set(ActorPropertyType.NormalAtkDmgReduction, 9999f);
                    _player.Properties.Set(ActorPropertyType.PhysDmgReduction, 9999f);
                    _player.Properties.Set(ActorPropertyType.MagicDmgReduction, 9999f);
                    _player.Properties.Set(ActorPropertyType.SkillDmgReduction, 9999f);
                    _player.Properties.Set(ActorPropertyType.SuperArmorDmgReduction, 9999f);

                    _player.Properties.Set(ActorPropertyType.PhysAtk, 60.0f);
                    _player.Properties.Set(ActorPropertyType.MagicAtk, 60.0f);
                }
            }

            _player.Actor.Direction = new Vector3(0, 0, 0);
            _player.Actor.ShowModel(false);
            _player.Actor.transform.rotation = Quaternion.Euler(DungeonStage.stageData.playerRotation);
            // 添加控制AI
            UGUITool.AddMissingComponent<ControledActorAI>(_player.Actor).InitAICtrl();
            _info.AddTeamHero(new TeamMateInfo(_player));

            if (_i == 1)
            {
                _info.SecondHero = new TeamMateInfo(_player);
                _player.Actor.transform.position = new Vector3(-1000, -1000, -1000);
            }
            if (_i == 2)
            {
                _info.ThirdHero = new TeamMateInfo(_player);
                _player.Actor.transform.position = new Vector3(-1000, -1000, -1000);
            }

            __ugc_battle_manager.InitializeHeroRevive(_player);

            RefActorEffects.PreLoadActorEffect(_hero_list[_i], 1);
            PreLoadAllSkillHitEvent(_player.Refdata);
        }

        // In unit tests the three heroes are announced with HeroReborn once the team exists.
        if (CatGame.IsUnitTest())
        {
            MsgSender.SendMsg(SendType.HeroReborn, Singleton<PlayerMgr>.Instance.GetMainHero(),
                Singleton<PlayerMgr>.Instance.GetSecondHero(), Singleton<PlayerMgr>.Instance.GetThirdHero());
        }
    }

    /// <summary>
    /// Spawns the team the same way as the coroutine overload but runs synchronously from
    /// ContinueFight. It applies no guide-step property overrides and sends no HeroReborn message.
    /// </summary>
    protected void DoLoadPlayer()
    {
        PlayerInfo _info = Singleton<PlayerMgr>.Instance.PlayerInfo;
        if (_info == null)
        {
            return;
        }

        BattleTeamBiz _team_biz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.UGCMode, EDungeonTeamType.Attacker));
        List<int> _hero_list = _team_biz.HeroList;
        if (_hero_list.Count == 0)
        {
            return;
        }

        int _leader_hero_id = _hero_list[0];
        RefActor _leader_info = RefActor.GetRefData(_leader_hero_id);
        if (_leader_info == null)
            return;

        int _leader_hero_instid = GenerateActorInstId();
        ActorInfo _player = ActorInfo.CreateActor(_leader_hero_instid, _leader_hero_id, true);
        if (_player == null)
            return;

        BattleMgr.AddActor(_player, (int)EBattleCampId.PlayerTeam, EFighterType.Attacker);
        BattleMgr.CreatPlayerBattleData(_player.InstId, _player.Refdata.Id);
        _player.InitBattleProperties(-1, -1, -1, -1, false);

        // 设置地图出生点以及方向
        _player.Actor.Position = new Vector3(-1000, -1000, -1000);
        _player.Actor.transform.rotation = Quaternion.Euler(DungeonStage.stageData.playerRotation);
         _player.Actor.EnableAIControl(false);
         // 添加控制AI
        UGUITool.AddMissingComponent<ControledActorAI>(_player.Actor).InitAICtrl();
        _info.AddTeamHero(new TeamMateInfo(_player));
        _info.SetLeaderHero(_leader_hero_instid);
        _player.Actor.ShowModel(false);

        __ugc_battle_manager.InitializeHeroRevive(_player);

        RefActorEffects.PreLoadActorEffect(_leader_info.Id, 1);
        PreLoadAllSkillHitEvent(_player.Refdata);

        for (int _i = 1; _i < _hero_list.Count; ++_i)
        {
            _player = ActorInfo.CreateActor(GenerateActorInstId(), _hero_list[_i], true);
            BattleMgr.AddActor(_player, (int)EBattleCampId.PlayerTeam, EFighterType.Attacker);
            BattleMgr.CreatPlayerBattleData(_player.InstId, _player.Refdata.Id);
            _player.InitBattleProperties(-1, -1, -1, -1, false);

            _player.Actor.Direction = new Vector3(0, 0, 0);
            _player.Actor.ShowModel(false);
            _player.Actor.transform.rotation = Quaternion.Euler(DungeonStage.stageData.playerRotation);
            // 添加控制AI
            UGUITool.AddMissingComponent<ControledActorAI>(_player.Actor).InitAICtrl();
            _info.AddTeamHero(new TeamMateInfo(_player));

            if (_i == 1)
            {
                _info.SecondHero = new TeamMateInfo(_player);
                _player.Actor.transform.position = new Vector3(-1000, -1000, -1000);
            }
            if (_i == 2)
            {
                _info.ThirdHero = new TeamMateInfo(_player);
                _player.Actor.transform.position = new Vector3(-1000, -1000, -1000);
            }

            __ugc_battle_manager.InitializeHeroRevive(_player);

            RefActorEffects.PreLoadActorEffect(_hero_list[_i], 1);
            PreLoadAllSkillHitEvent(_player.Refdata);
        }
    }

    public override void SendDungeonEnd(bool isWin)
    {
    }


    /// <summary>
    /// Preloads animator controllers, effects, cached actor objects and materials for every card
    /// that can appear, counting monsters to size the life bar and head-up number pools. During the
    /// guide, steps 1 and 2 preload a fixed card set, while step 0 or any other step adds none.
    /// Defence cards are then loaded as Defencer and attack cards in use as Attacker, with id 0
    /// skipped.
    /// </summary>
    protected void DoPreLoadActorBattleAnimator()
    {
        float startTime = Time.realtimeSinceStartup;
        int maxActorCount = 0;

        UGCMapModel _ugcMapModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
        if (!_ugcMapModel.IsGuideFinished)
        {
            switch (_ugcMapModel.CurrentGuideStep)
            {
                case 0:
                    break;
                case 1:
                    LoadSingleActor(11401, EFighterType.Attacker, ref maxActorCount);
                    LoadSingleActor(10301, EFighterType.Defencer, ref maxActorCount);
                    LoadSingleActor(12601, EFighterType.Attacker, ref maxActorCount);
                    break;
                case 2:
                    LoadSingleActor(11401, EFighterType.Attacker, ref maxActorCount);
                    LoadSingleActor(11401, EFighterType.Attacker, ref maxActorCount);
                    LoadSingleActor(11401, EFighterType.Attacker, ref maxActorCount);
                    LoadSingleActor(11401, EFighterType.Attacker, ref maxActorCount);
                    LoadSingleActor(11401, EFighterType.Attacker, ref maxActorCount);
                    LoadSingleActor(11401, EFighterType.Attacker, ref maxActorCount);

                    LoadSingleActor(12501, EFighterType.Attacker, ref maxActorCount);
                    LoadSingleActor(12501, EFighterType.Attacker, ref maxActorCount);
                    LoadSingleActor(12501, EFighterType.Attacker, ref maxActorCount);

                    LoadSingleActor(12601, EFighterType.Defencer, ref maxActorCount);
                    LoadSingleActor(12601, EFighterType.Defencer, ref maxActorCount);
                    LoadSingleActor(12601, EFighterType.Defencer, ref maxActorCount);
                    LoadSingleActor(12601, EFighterType.Defencer, ref maxActorCount);
                    LoadSingleActor(12601, EFighterType.Defencer, ref maxActorCount);
                    LoadSingleActor(12601, EFighterType.Defencer, ref maxActorCount);
			     
                    LoadSingleActor(12301, EFighterType.Attacker, ref maxActorCount);
                    LoadSingleActor(12301, EFighterType.Attacker, ref maxActorCount);
                    break;
            }
        }

        List<int> actors = _ugcMapModel.GetCurOpponentDefCardRefDataIdList();

        // In unit tests the client robot is initialised and its monsterCard list replaces the
        // opponent defence cards; its defMonsterCard list feeds the attacker pass below.
        if (CatGame.IsUnitTest())
        {
            Singleton<UGCMapInfoManager>.Instance.InitializeClientRobot();
            actors.Clear();
            actors.AddRange(Singleton<UGCMapInfoManager>.Instance.ClientRobot.monsterCard);
        }

        // 预加载防守队伍
        int i = 0;
        for (; i < actors.Count; ++i)
        {
            if (actors[i] == 0)
            {
                continue;
            }

            LoadSingleActor(actors[i], EFighterType.Defencer, ref maxActorCount);
        }

        // The same list object is cleared and refilled for the attacker pass.
        actors.Clear();
        if (CatGame.IsUnitTest())
        {
            actors.AddRange(Singleton<UGCMapInfoManager>.Instance.ClientRobot.defMonsterCard);
        }
        else
        {
            actors.AddRange(_ugcMapModel.GetAtkInUsedCardRefDataIdList());
        }
        // 预加载进攻队伍
        for (i = 0; i < actors.Count;++i)
        {
            if (actors[i] == 0)
            {
                continue;
            }

            LoadSingleActor(actors[i], EFighterType.Attacker, ref maxActorCount);
        }

        // Integer division: a maxActorCount of 7 gives 3 life bars each for attack and defence,
        // while the head-up number pool gets all 7.
        int poolCount = maxActorCount / 2;

        // 更新lifebar
        LifeBarMgr.InitLifeBarPool(LifeBarStyle.UGCAttack, poolCount);
        LifeBarMgr.InitLifeBarPool(LifeBarStyle.UGCDefence, poolCount);
		// 初始化数值类节点的对象池
		HeadUpNumMgr.InitPool(maxActorCount);

        //预加载BufferEffect特效
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_Hongkuang", 1);
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("Effect_Guide_1", 1);
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_Heikuang", 1);
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_Rune_Life_1_1", 1);
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_Rune_Life_1_2", 1);
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_Rune_Life_1_3", 1);

        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_Crystalexplosion_1", 1);
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_854_1", 3);
        
        // 胜利切换特效
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_ChangeLeader_1", 1);

        // 全局规则buff特效
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_UGC_Spring_01", 1);
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_UGC_Restore_01", 1);

        startTime = Time.realtimeSinceStartup - startTime;

        CatDebugger.Log(string.Format("NewUGCDungeonStage.DoPreLoadActorBattleAnimator() : 耗时 {0} 秒", startTime));
    }

    /// <summary>
    /// Preloads one card's assets and adds its monster count to count. A card with summonCardId
    /// above 0 first recurses into the summoned card with the same fight type, so count includes
    /// summons: a card with monNum 3 that summons a card with monNum 2 adds 5. When the actor ref
    /// data is unknown it returns early without counting.
    /// </summary>
    void LoadSingleActor(int cardId, EFighterType fightType, ref int count)
    {
        RefMosterCard _card = RefMosterCard.GetRefData(cardId);

        RefActor _info = RefActor.GetRefData(_card.actorId);
        if (_info == null) return;

        // The controller name is built from the model id; model 210 gives
        // "Actor_210_Animator_Controller".
        string strAnimController = "Actor_" + _info.ModelId + "_Animator_Controller";
        Singleton<LocalAssetMgr>.Instance.Load_BattleAnimatorController(strAnimController);

        // Actor effects are preloaded for twice the monster count, and skill hit events once per
        // actor.
        RefActorEffects.PreLoadActorEffect(_info.Id, _card.monNum * 2);
        PreLoadAllSkillHitEvent(_info);
        //单独一个触发阴影需要预加载
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect(_info.ugcshadow, 1);

        // 强制预加载
        if (_info.ModelId == 210)
        {
            Singleton<LocalAssetMgr>.Instance.PreLoadEffect("Race_209@E_Death_1", _card.monNum);
        }

        if (_card.summonCardId > 0)
        {
            LoadSingleActor(_card.summonCardId, fightType, ref count);
        }
        

        // Actor objects are cached monNum times. Attackers then cache one Game and one Dead
        // material in the colour table's AtkColor and defenders in DefColor, keyed as
        // Race_{model}_{Game or Dead}_{colour}.
        Singleton<ActorGoFactory>.Instance.DirectCreateCache(_info.Id, _card.monNum);

        RefUgcColor _color = RefUgcColor.GetRefData(_info.ModelId);
        if (fightType == EFighterType.Attacker)
        {
            Singleton<MaterialFactory>.Instance.DirectCreateCache(string.Format("Race_{0}_Game_{1}", _info.ModelId, _color.AtkColor), 1);
            Singleton<MaterialFactory>.Instance.DirectCreateCache(string.Format("Race_{0}_Dead_{1}", _info.ModelId, _color.AtkColor), 1);
        }
        else if (fightType == EFighterType.Defencer)
        {
            Singleton<MaterialFactory>.Instance.DirectCreateCache(string.Format("Race_{0}_Game_{1}", _info.ModelId, _color.DefColor), 1);
            Singleton<MaterialFactory>.Instance.DirectCreateCache(string.Format("Race_{0}_Dead_{1}", _info.ModelId, _color.DefColor), 1);
        }

        count += _card.monNum;
    }

    /// <summary>
    /// The global skill manager initialised in DoLogicLoad is torn down together with the stage.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        Singleton<UGCGlobalSkillMgr>.Instance.Destroy();
    }
}

/*
 * Runs a tower-mode dungeon stage. Loading builds the attacking team from the tower battle-team
 * configuration: the leader, up to two placed teammates, further teammates, and queued
 * substitutes, all created hidden. When the scene finishes loading, BattleBegin shows the heroes
 * and starts the battle systems. OnActorDead routes each death to progress tracking, team energy
 * and scene-buff drops, then checks the win rule for the stage's completeType. A win is reported
 * to towerModel with a star count from the last-hit coroutine or OnDungeonPass, and
 * isSendTowerPass keeps it to one report per stage. A loss freezes every actor and reports to
 * towerModel, which opens the failure window on success.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
public class TowerDungeonStage : DungeonStage
{

    //temp
    int[] _temp_ref_data_idx = {	 67340038, //第一层
	 67350009, //第二层
	 67350010,
	 67350011,
	 67350039,
	 67350041,
	 67350044,
	 67400006, //第三层
	 67400039,
	 67400007,
	 67400011,
	 67400009,
	 67400013,
	 67400010,
	 67400044,
	 67400040,
	 67400041,
	 67400042,
	 67400043,
	 };
    /// <summary>
    /// Attack positions matched by index to _temp_ref_data_idx; several neighbouring entries repeat
    /// the same point, so different unit ids can share one position.
    /// </summary>
    UnityEngine.Vector3[] _temp_ref_data_pos = {	 new UnityEngine.Vector3(8.31f,1.44f,0f), //第一层
	 new UnityEngine.Vector3(8.31f,1.44f,0f), //第二层
	 new UnityEngine.Vector3(4.71f,1.44f,-6.4f),
	 new UnityEngine.Vector3(4.31f,1.44f,6f),
	 new UnityEngine.Vector3(-2.6f,1.44f,7.4f),
	 new UnityEngine.Vector3(-7.5f,1.44f,0.3f),
	 new UnityEngine.Vector3(-1.9f,1.44f,-7.5f),
	 new UnityEngine.Vector3(0f,1.44f,17.4f), //第三层
	 new UnityEngine.Vector3(0f,1.44f,17.4f),
	 new UnityEngine.Vector3(16.1f,1.4f,7.7f),
	 new UnityEngine.Vector3(16.1f,1.4f,7.7f),
	 new UnityEngine.Vector3(15.3f,1.4f,-8.4f),
	 new UnityEngine.Vector3(15.3f,1.4f,-8.4f),
	 new UnityEngine.Vector3(0f,1.44f,-17f),
	 new UnityEngine.Vector3(0f, 1.44f, -17f),
	 new UnityEngine.Vector3(-15.8f,1.44f,9.2f),
	 new UnityEngine.Vector3(-15.8f,1.44f,9.2f),
	 new UnityEngine.Vector3(-15.8f,1.44f,-9f),
	 new UnityEngine.Vector3(-15.8f,1.44f,-9f),
	 };
    [NonSerialized]
    public List<int> ActiveButtonList = new List<int>() { 1, 2, 3, 4, 5, 6 };

    /// <summary>
    /// Bench heroes built in DoLoadPlayer, hidden far off-map, and dequeued in configuration order
    /// by GetSubstitutionHero.
    /// </summary>
    public Queue<ActorInfo> substitutionHeroList = new Queue<ActorInfo>();

    ITowerModel towerModel;
    //表现用的
    RefTower refTower;
    /// <summary>
    /// Reused buffer filled by BattleMgr.GetAllActorList in OnDungeonFail and cleared on destroy.
    /// </summary>
    List<ActorInfo> actorInfoList = new List<ActorInfo>();
    /// <summary>
    /// Set by whichever win path reports first, so TowerFightWin is sent at most once even if both
    /// the last-hit coroutine and OnDungeonPass run.
    /// </summary>
    bool isSendTowerPass = false;

    protected override void OnInit()
    {
        base.OnInit();
        towerModel = Singleton<PersistentMgr>.Instance.GetInterface<ITowerModel>();
        // refTower is only valid after towerModel is fetched, so these two lines must stay in this
        // order.
        refTower = RefTower.GetRefdata(towerModel.GetCurrentFightTowerId());
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Clears the shared player state, including the team filled by DoLoadPlayer, so the next
        // stage starts with an empty team.
        Singleton<PlayerMgr>.Instance.Clear();

        actorInfoList.Clear();
    }

    protected override IEnumerator DoLogicLoad(Stage.OnProgress onProgress)
    {
        // Dungeon data loads first, then the base stage logic; DoLoadPlayer runs only after both,
        // because it reads stageData positions, rotations and target ids.
        yield return StartCoroutine(DoDungeonLoad(onProgress));
        yield return StartCoroutine(base.DoLogicLoad(onProgress));

        DoLoadPlayer();

        onProgress(88);
		//初始化镜头相关的逻辑
		DoDungeonCameraRoam();
        //默认镜头变化
        UseTpsCamera(false, 0.0f, 0.0f, 0f, 0.0f, 20f, 0.3f, 0.4f);
        // Heroes are still hidden at this point; they are shown later by BattleBegin once the
        // scene load ends.
        MsgSender.SendMsg(SendType.DungeonLoadFinished);
    }
 
    protected override void DoOnSceneLoadEnd()
    {
        base.DoOnSceneLoadEnd();
        // Auto-fire is initialised before BattleBegin so it is ready when input and the joystick
        // are enabled.
        Singleton<AutoFightMgr>.Instance.InitOpenFire();
        BattleBegin();
    }

    //新方法作为补充
    public bool GetAttackPosition(int _unitId , out UnityEngine.Vector3 _pos)
    {
        // Linear search for the first slot holding _unitId; e.g. 67350010 sits at index 2 and
        // yields (4.71, 1.44, -6.4).
        int i = -1;
        for (int j = 0; j < _temp_ref_data_idx.Length; j++)
        {
            if (_temp_ref_data_idx[j] == _unitId)
            {
                i = j;
                break;
            }
        }
        // Unknown ids return false with a zero vector, so callers must check the result before
        // using _pos.
        if (i == -1)
        {
            _pos = UnityEngine.Vector3.zero;
            return false;
        }
        _pos = _temp_ref_data_pos[i];
        return true;
    }


    void BattleBegin()
    {
        AddHeroBattleAttributeToBattleDataInspector();
        Actor main_hero = Singleton<PlayerMgr>.Instance.GetMainHero();
        InputCtr.MainPlayer = main_hero;
        // In UGC mode the team heroes are not activated here and stay hidden.
        if (DungeonStage.stageData.dungeonType != EDungeonType.UGCMode)
        {
            foreach (TeamMateInfo info in Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList)
            {
                ActorInfo act = BattleMgr.GetActor(info.InstID);
                if (act != null)
                {
                    // Only actors still registered in BattleMgr are shown; ids it no longer knows
                    // are skipped.
                    act.Actor.gameObject.SetActive(true);
                }
            }
        }

        Singleton<MobaSkillManager>.Instance.Init();
        Singleton<BattleWinMgr>.Instance.Init();
        Singleton<HeadUpNoticeMgr>.Instance.Init();
        if (SingletonMonoBehaviour<MechLightManager>.IsValid())
        {
            // The light manager's centre follows the leader's transform, so it keeps tracking the
            // leader as it moves.
            SingletonMonoBehaviour<MechLightManager>.Instance.centerPoint = main_hero.transform;
        }
        Singleton<UIWindowController>.Instance.OpenWindowSync("BattleWin", null);

        MsgSender.SendMsg(SendType.HeroComeOnTheStage, main_hero.ActorData);

        InitAllStarRatingController();
        InitModeController();
        MsgSender.SendMsg(SendType.EnterStage);
        JoyStick.Enable();

    }

    public void GetSubstitutionHero(ActorInfo _info)
    {
        // No swap happens when the bench is empty or the outgoing actor is in a deformation state;
        // in both cases the call does nothing.
        if (substitutionHeroList.Count > 0 && !_info.Actor.CheckIsDeformationState())
        {
            ActorInfo switch_info = substitutionHeroList.Dequeue();
            // The incoming hero appears at the stage spawn point, not where the outgoing hero
            // stood.
            switch_info.Actor.Position = DungeonStage.stageData.playerPosition;
            switch_info.Actor.gameObject.SetActive(true);
            switch_info.Actor.EnableAIControl(true);
            // The team entry is swapped first; the captain, second or third slot is then
            // reassigned by comparing the outgoing actor with the current main and second heroes,
            // so any other actor falls through to the third slot.
            Singleton<PlayerMgr>.Instance.PlayerInfo.DelTeamHero(_info.InstId);
            Singleton<PlayerMgr>.Instance.PlayerInfo.AddTeamHero(new TeamMateInfo(switch_info));
            if (_info.Actor == Singleton<PlayerMgr>.Instance.GetMainHero())
            {
                Singleton<PlayerMgr>.Instance.SetCaptainActor(switch_info.Actor);
            }
            else if (_info.Actor == Singleton<PlayerMgr>.Instance.GetSecondHero())
            {
                Singleton<PlayerMgr>.Instance.SetSecondActor(switch_info.Actor);
            }
            else
            {
                Singleton<PlayerMgr>.Instance.SetThirdActor(switch_info.Actor);
            }
            // Both the outgoing and incoming actors are sent, so listeners get the old and the new
            // hero.
            MsgSender.SendMsg(SendType.HeroDeformation, _info.Actor, switch_info.Actor);
        }
    }
    //加载主角色
    public void DoLoadPlayer()
    {

        Vector3 positon = DungeonStage.stageData.playerPosition;

        PlayerInfo info = Singleton<PlayerMgr>.Instance.PlayerInfo;
        if (info == null)
        {
            return;
        }

        // The tower attacker team id is reused below to read the substitute list from the same
        // BattleTeamBiz.
        int dungeonTeamIdsType = DungeonTeamIds.Get(EDungeonType.Tower, EDungeonTeamType.Attacker);

        BattleTeamBiz battleTeamBiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(dungeonTeamIdsType);
        List<int> list = battleTeamBiz.HeroList;
        if (list.Count == 0)
        {
            return;
        }

        // The first configured hero becomes the leader; an empty list or an unknown ref id leaves
        // the team unloaded.
        int mainActorId = list[0];
        RefActor mainActor = RefActor.GetRefData(mainActorId);
        if (mainActor == null)
        {
            return;
        }

        int instID0 = GenerateActorInstId();
        ActorInfo actorInfo = ActorInfo.CreateActor(instID0, mainActorId, false, true);

        PreLoadActorAllSkillEffect(actorInfo.Refdata.ModelId);
        PreLoadAllSkillHitEvent(actorInfo.Refdata);

        if (actorInfo == null)
        {
            return;
        }

        List<ActorInfo> resultActorInfos = new List<ActorInfo>();
        // Each hero is set up in the same order: register with BattleMgr, create its battle data,
        // then init properties, because properties depend on the registered instance.
        BattleMgr.AddActor(actorInfo, 1, EFighterType.Attacker);
        BattleMgr.CreatPlayerBattleData(actorInfo.InstId, actorInfo.Refdata.Id);
        actorInfo.InitBattleProperties();

        actorInfo.Actor.Position = new Vector3(positon.x, positon.y, positon.z);
        actorInfo.Actor.transform.rotation = Quaternion.Euler(DungeonStage.stageData.playerRotation);
        // Teammate slots are points in the leader's local space, 2 units behind and 2 to each
        // side; e.g. a leader at the origin with zero rotation gives (2,0,-2) and (-2,0,-2). They
        // must be computed after the leader's position and rotation are set.
        Vector3 _pos1 = actorInfo.Actor.transform.TransformPoint(2, 0, -2);
        Vector3 _pos2 = actorInfo.Actor.transform.TransformPoint(-2, 0, -2);
        actorInfo.Actor.gameObject.SetActive(false);
        // The leader starts with AI control off, unlike the teammates below, which start with it
        // on.
        actorInfo.Actor.EnableAIControl(false);
        UGUITool.AddMissingComponent<ControledActorAI>(actorInfo.Actor).InitAICtrl();
        info.AddTeamHero(new TeamMateInfo(actorInfo));
        info.SetLeaderHero(instID0);
        battleTeamBiz.AddAttribute(actorInfo);

        resultActorInfos.Add(actorInfo);
        // The leader's sfx bus fader is set to 1.3, and each teammate's bus below is set to 1.
        FMOD.Studio.Bus bus = FMODUnity.RuntimeManager.GetBus(string.Format("bus:/master/sfx/actor_hero/{0}", actorInfo.Refdata.Id));
        if (bus != null)
        {
            bus.setFaderLevel(1.3f);
        }
        for (int i = 1; i < list.Count; ++i)
        {
            actorInfo = ActorInfo.CreateActor(GenerateActorInstId(), list[i]);

            PreLoadActorAllSkillEffect(actorInfo.Refdata.ModelId);
            PreLoadAllSkillHitEvent(actorInfo.Refdata);

            BattleMgr.AddActor(actorInfo, 1, EFighterType.Attacker);
            BattleMgr.CreatPlayerBattleData(actorInfo.InstId, actorInfo.Refdata.Id);
            actorInfo.InitBattleProperties();

            actorInfo.Actor.Direction = new Vector3(0f, 0f, 0f);
            actorInfo.Actor.gameObject.SetActive(false);
            actorInfo.Actor.transform.rotation = Quaternion.Euler(DungeonStage.stageData.playerRotation);


            actorInfo.Actor.EnableAIControl(true);
            UGUITool.AddMissingComponent<ControledActorAI>(actorInfo.Actor).InitAICtrl();

            info.AddTeamHero(new TeamMateInfo(actorInfo));

            // Only the second and third list entries get a slot role and a position near the
            // leader; any later entry keeps the position it was created with.
            if (i == 1)
            {
                info.SecondHero = new TeamMateInfo(actorInfo);
                actorInfo.Actor.transform.position = _pos1;
            }
            if (i == 2)
            {
                info.ThirdHero = new TeamMateInfo(actorInfo);
                actorInfo.Actor.transform.position = _pos2;
            }

            battleTeamBiz.AddAttribute(actorInfo);
            resultActorInfos.Add(actorInfo);

            bus = FMODUnity.RuntimeManager.GetBus(string.Format("bus:/master/sfx/actor_hero/{0}", actorInfo.Refdata.Id));
            if (bus != null)
            {
                bus.setFaderLevel(1f);
            }
        }

        // The queue is emptied before refilling, so reloading does not stack substitutes from an
        // earlier load.
        substitutionHeroList.Clear();
        List<int> substitutionList = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(dungeonTeamIdsType).SubstitutionList;
        for (int i = 0; i < substitutionList.Count; ++i)
        {
            // A zero id is an empty bench slot and is skipped, so queue order follows only the
            // non-zero entries.
            if (substitutionList[i] == 0) continue;
            actorInfo = ActorInfo.CreateActor(GenerateActorInstId(), substitutionList[i]);

            PreLoadActorAllSkillEffect(actorInfo.Refdata.ModelId);
            PreLoadAllSkillHitEvent(actorInfo.Refdata);

            BattleMgr.AddActor(actorInfo, 1, EFighterType.Attacker);
            BattleMgr.CreatPlayerBattleData(actorInfo.InstId, actorInfo.Refdata.Id);
            actorInfo.InitBattleProperties();

            actorInfo.Actor.Direction = new Vector3(0f, 0f, 0f);
            actorInfo.Actor.gameObject.SetActive(false);
            actorInfo.Actor.transform.rotation = Quaternion.Euler(DungeonStage.stageData.playerRotation);

            actorInfo.Actor.EnableAIControl(false);
            UGUITool.AddMissingComponent<ControledActorAI>(actorInfo.Actor).InitAICtrl();

            // Substitutes are parked far away, hidden and with AI off, until GetSubstitutionHero
            // moves them to the spawn point.
            actorInfo.Actor.transform.position = new Vector3(10000, 10000, 10000);
            substitutionHeroList.Enqueue(actorInfo);

            battleTeamBiz.AddAttribute(actorInfo);

            resultActorInfos.Add(actorInfo);
            
        }

        // Every hero created above (leader, teammates and substitutes) is passed to CalculteBreak
        // once, then the temporary list is released.
        CalculteBreak(resultActorInfos);
        resultActorInfos.Clear();
        resultActorInfos = null;

        // Protect and intercept targets need a non-zero ProtectTargetUnitID; defence mode spawns
        // one defender for each entry in TargetIDs.
        if (DungeonStage.stageData.completeType == CompleteType.ProtectMode && DungeonStage.stageData.ProtectTargetUnitID != 0)
        {
            protect_npc = RefreshMonster(DungeonStage.stageData.ProtectTargetUnitID, EFighterType.Defencer, true);
        }
        if (DungeonStage.stageData.completeType == CompleteType.InterceptMode && DungeonStage.stageData.ProtectTargetUnitID != 0)
        {
            Intercept_target = RefreshMonster(DungeonStage.stageData.ProtectTargetUnitID, EFighterType.Defencer, true, false); ;
        }
        if (DungeonStage.stageData.completeType == CompleteType.DefenceMode && DungeonStage.stageData.TargetIDs.Count > 0)
        {
            for (int i = 0; i < DungeonStage.stageData.TargetIDs.Count; i++)
            {
                DefendMode_targetList.Add(RefreshMonster(DungeonStage.stageData.TargetIDs[i], EFighterType.Defencer, true, false));
            }
        }
    }

    void InitAllStarRatingController()
    {
        // Without tower config no star controllers are created, so the star flags read at win time
        // keep their default values.
        if (refTower == null)
            return;

        InitStarRatingController(refTower.Star_1_Type, refTower.Star_1_Condition, 1);
        InitStarRatingController(refTower.Star_2_Type, refTower.Star_2_Condition, 2);
        InitStarRatingController(refTower.Star_3_Type, refTower.Star_3_Condition, 3);
    }

    //启动死亡流程
    protected override bool OnActorDead(ActorInfo _info)
    {
        UnitData data = ((UnitData)_info.UserData);
        // Deaths are passed on only to the progress manager registered for the unit's map trigger,
        // if one exists.
        if (ProgressMgrDic.ContainsKey(data.MapTriggerId))
        {
            ProgressMgrDic[data.MapTriggerId].OnActorDead(_info);
        }

        if (data.FighterType == EFighterType.Defencer&&Singleton<DungeonMgr>.Instance.TeamSkillAllowable)
        {
            // Energy is granted only when a second hero exists and the stage has unit data ids.
            if (Singleton<PlayerMgr>.Instance.GetSecondHero() != null&&DungeonStage.stageData.unitDataIds.Count != 0)
            {
                // The energy gain is the team energy upper limit scaled by comboN/monN, and the
                // int cast drops the fraction; e.g. a limit of 100 and a ratio of 0.255 gives 25.
                // It is added both to BattleMgr for the leader and to TeamSkillManager.
                int addEnergy = (int)(TeamSkillManager.Instance.TeamEnergyUpperLimit * (refTower.comboN / refTower.monN));
                Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.AddTeamEngery(Singleton<PlayerMgr>.Instance.GetMainHero().ActorData, addEnergy);
                TeamSkillManager.Instance.TeamEnergy += addEnergy;
            }
        }

        //波数怪物死亡事件
        if (_info.ActorType == EActorType.Mob || _info.ActorType == EActorType.Elite)
        {
            MsgSender.SendMsg(SendType.MobDeath, _info.Refdata.Id);
            //怪物死亡掉落飞龙点
            if (data.DropIDs.Count > 0)
            {
                // Random.Range with int bounds excludes the upper bound, so the index covers 0 to
                // Count-1; e.g. three drop ids give index 0, 1 or 2.
                int index = UnityEngine.Random.Range(0, data.DropIDs.Count);
                RefSceneBuff.CreateSceneBuff(data.DropIDs[index], _info.Position);
            }
        }
        switch (DungeonStage.stageData.completeType)
        {
            case CompleteType.KillBoss:
            case CompleteType.DefenceMode:
                // KillBoss and DefenceMode win only when every dungeon progress has passed;
                // KillSpecifiedMonster leaves the decision to killsm_ctrl, and other completion
                // types do nothing here.
                if (IsAllDungeonProgressPass())
                {
                    IsCompleted.Value = true;
                    
                    StartCoroutine(ChangeCompletedToTrueAndDoTimeSlow(_info));
                    
                    KillAllMonster();
                }
                break;
            case CompleteType.KillSpecifiedMonster:
                if (killsm_ctrl.DealWithMobDeath(_info.Refdata.Id))
                {
                    IsCompleted.Value = true;

                    StartCoroutine(ChangeCompletedToTrueAndDoTimeSlow(_info));
                    KillAllMonster();
                }
                break;
            default:
                break;
        }
        // Always returns true, whatever the completion state.
        return true;
    }

	protected override IEnumerator ChangeCompletedToTrueAndDoTimeSlow(ActorInfo _actorInfo)
	{
        // The last-hit sequence waits until any team skill cast has finished, checking once per
        // frame.
        while (TeamSkillManager.Instance.IsTeamSkillCasting)
        {
            yield return null;
        }
        if (isUsingTpsCamera)
        {
            UseTpsCamera(false, 0.0f, 0.0f, 0f, 0.0f, 20f, 0.3f, 0.4f);
        }
        CameraManager.ShutUICamera();
        JoyStick.Disable();
        Singleton<PlayerMgr>.Instance.GetMainHero().PushAct(ActionCmd.Stand());
        Singleton<PlayerMgr>.Instance.GetMainHero().RefreshAct();
        Singleton<UIWindowController>.Instance.CloseWindow("BattleWin", true);
        // The previous camera target is saved so it can be restored after the dying actor has been
        // followed.
        Transform lastTarget = null;
        if (_actorInfo.Actor.gameObject.transform != null)
        {
            lastTarget = OrbitFollowCameraCtrl.Instance.traceTarget;
            OrbitFollowCameraCtrl.Instance.traceTarget = _actorInfo.Actor.gameObject.transform;
        }
        SingletonMonoBehaviour<PostEffect>.Instance.DO_TimeSlow(RefGeneral.GetFloatValue("MonsterDeadTimeSlowDuration"), RefGeneral.GetFloatValue("MonsterDeadTimeSlowAmount"));
        SingletonMonoBehaviour<PostEffect>.Instance.DO_RadialBlur(RefGeneral.GetFloatValue("MonsterDeadTimeSlowDuration"), RefGeneral.GetFloatValue("LastHitCamEffectAmount"));
        this.isLastHitEnd = true;
        FMODBankManager.GetInstances().PlayBank("event:/ui/vfx/E_lasthit", false, -1f);
        // Control resumes after the slow-motion duration, then a second phase of the same duration
        // runs the zoom.
        yield return new WaitForSeconds(RefGeneral.GetFloatValue("MonsterDeadTimeSlowDuration"));
            float timer = 0;
        float startZoom = OrbitFollowCameraCtrl.Instance.destDistance;
        // The zoom target is the start distance minus LastHitBossZoom, but never below
        // LastHitBossZoomLimit; e.g. start 10, zoom 4, limit 8 gives Clamp(6, 8, 10) = 8.
        float endZoom = Mathf.Clamp(startZoom - RefGeneral.GetFloatValue("LastHitBossZoom"), RefGeneral.GetFloatValue("LastHitBossZoomLimit"), startZoom);
        while (timer <= RefGeneral.GetFloatValue("MonsterDeadTimeSlowDuration"))
        {
            timer += Time.deltaTime;
            // Once the target free-falls, the camera stops tracing it, so it does not follow the
            // body down.
            if (_actorInfo.Actor.IsFreeFallFromGround)
            {
                OrbitFollowCameraCtrl.Instance.traceTarget = null;
            }
            // The distance is lerped only during the first LastHitBossZoomTime seconds of the
            // loop, then holds at the value reached.
            if (timer <= RefGeneral.GetFloatValue("LastHitBossZoomTime"))
            {
                OrbitFollowCameraCtrl.Instance.destDistance = Mathf.Lerp(startZoom, endZoom, timer / RefGeneral.GetFloatValue("LastHitBossZoomTime"));
            }
            yield return null;
        }
        if (lastTarget != null)
        {
            OrbitFollowCameraCtrl.Instance.traceTarget = lastTarget;
            OrbitFollowCameraCtrl.Instance.ChangeMoveTime(RefGeneral.GetFloatValue("LastHitToActorTime"));
        }
        CameraManager.OpenUICamera();
        LifeBarMgr.ToggleDisplay(false);
        // Each finished star condition adds one, so the reported count is 0 to 3.
        int starCount = 0;
            if (starRatingIsFinish1)
                starCount++;
            if (starRatingIsFinish2)
                starCount++;
            if (starRatingIsFinish3)
                starCount++;
            if (!isSendTowerPass)
            {
                isSendTowerPass = true;
            CalculBattleCheatData();
            towerModel.TowerFightWin((byte)starCount, null, BattleMgr.GetAllPlayerBattleData(), battleDataInspector.CheatDataList);
            }
            // Victory is sent every time this coroutine ends, even when the win was already
            // reported.
            MsgSender.SendMsg(SendType.Victory);
	}

    //按层打副本，通关下一个层提示获胜
    protected override void OnDungeonPass(params object[] _objs)
	{
        // Unlike the last-hit path, this skips the camera sequence and the Victory message and
        // only reports the win.
        IsCompleted.Value = true;

        int starCount = 0;
        if (starRatingIsFinish1)
            starCount++;
        if (starRatingIsFinish2)
            starCount++;
        if (starRatingIsFinish3)
            starCount++;
        if (!isSendTowerPass)
        {
            isSendTowerPass = true;
            CalculBattleCheatData();
            towerModel.TowerFightWin((byte)starCount, null, BattleMgr.GetAllPlayerBattleData(),battleDataInspector.CheatDataList);
        }
    }

    protected override void OnDungeonFail(params object[] _objs)
    {
        IsFailure.Value = true;
        InShowTime.Value = true;
        
        // Every actor has its path-finding stopped, if it uses it, and is made to stand, so
        // nothing keeps moving behind the failure screen.
        BattleMgr.GetAllActorList(actorInfoList);
        for (int i = 0; i < actorInfoList.Count; i++)
        {
            ActorInfo info = actorInfoList[i];
            if (info.Actor.PathFindingAI != null && info.Actor.UsePathFinding)
            {
                info.Actor.PathFindingAI.Stop();
            }
            info.Actor.Stand();
        }
        // The loss is reported on every call, since no flag guards it the way isSendTowerPass
        // guards wins.
        towerModel.TowerFightLose(TowerFightLoseCallBack, BattleMgr.GetAllPlayerBattleData());
    }

    void TowerFightLoseCallBack(bool _isOk)
    {
        // The failure window opens only when the server call succeeds; otherwise the screen stays
        // as it is.
        if (_isOk)
        {
            Singleton<UIWindowController>.Instance.CloseAllWindow();
            Singleton<UIWindowController>.Instance.OpenWindow("BattleFailureWin", null);
        }
    }

    void OnGUI()
    {
		// The debug buttons are drawn only while MJDebug is open.
		if (!MJDebug.isOpen)
		{
			return;
		}

		int param_0 = 110;
        if (GUI.Button(new Rect(200.0f, param_0, 100, 30), "FastPass"))
        {
            // FastPass calls OnDungeonPass directly with no arguments, so the win is reported with
            // whatever stars are finished so far.
            this.OnDungeonPass(new object[0]);
        }
        if (GUI.Button(new Rect(300.0f, param_0, 100, 30), "KillAll"))
        {
            this.KillAllMonster();
        }
    }
}

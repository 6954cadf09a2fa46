/*
 * Runs a trial dungeon on top of DungeonStage. OnInit looks up the current trial's reference data.
 * DoLogicLoad loads the dungeon, spawns the hero team and starts the battle, and OnActorDead
 * counts kills, spawns drops and team energy, and decides when a clear happens. The trial type in
 * refTrial selects the rules. For physOnly and magicOnly, running out of time is a win reported
 * with kill counts. For burning, poison, plague and bleeding, clearing all progress wins with a
 * star count and running out of time is a loss. IsCompleted is the shared flag that lets the win
 * path run only once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 试炼场景，继承副本类
/// </summary>
public class TrialDungeonStage : DungeonStage
{
    /// <summary>
    /// Both are set in OnInit and read by battle start, death handling, the countdown and win
    /// reporting, so OnInit must run before any of those.
    /// </summary>
    private ITrialModel trialModel;
    private RefTrial refTrial;

    /// <summary>
    /// Per-type kill counters only grow during a stage; on a physOnly or magicOnly win they are
    /// sent to the trial model.
    /// </summary>
    private int killNum_mob;

    private int killNum_elite;

    private int killNum_boss;

    /// <summary>
    /// Recomputed in DungeonStageWin from the three star-rating flags, so it ranges from 0 to 3.
    /// </summary>
    private int starNum;

    [NonSerialized]
    public List<int> ActiveButtonList = new List<int>() { 1, 2, 3, 4, 5, 6 };


    protected override void OnInit()
    {
        base.OnInit();
        trialModel = Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>();
        // The current trial id from the persistent trial model selects the RefTrial row that
        // drives all type-specific behaviour below.
        refTrial = RefTrial.GetRefdata(trialModel.GetCurTrialId());
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Clearing PlayerMgr drops the heroes that DoLoadPlayer registered, together with the
        // stage.
        Singleton<PlayerMgr>.Instance.Clear();
    }


    protected override IEnumerator DoLogicLoad(Stage.OnProgress onProgress)
    {
        // The order matters: dungeon assets load first, then the base logic load, then the heroes.
        // BattleBegin runs last because it needs the main hero that DoLoadPlayer creates.
        yield return StartCoroutine(DoDungeonLoad(onProgress));
        yield return StartCoroutine(base.DoLogicLoad(onProgress));

        DoLoadPlayer();
        onProgress(88);

        DoDungeonCameraRoam();

        MsgSender.SendMsg(SendType.DungeonLoadFinished);

        Singleton<AutoFightMgr>.Instance.InitOpenFire();

        BattleBegin();
    }

    private void BattleBegin()
    {
        if (this.isUsingTpsCamera)
            UseTpsCamera(false, 0, 0, 0, 0, 20, 0.3f, 0.4f);
       
        AddHeroBattleAttributeToBattleDataInspector();

        // This is the leader set by DoLoadPlayer's SetLeaderHero; it becomes the input target, the
        // light center and the payload of the hero message.
        Actor tmpMainHero = Singleton<PlayerMgr>.Instance.GetMainHero();

        InputCtr.MainPlayer = tmpMainHero;

        // Heroes were spawned hidden. Outside UGC mode they are made visible here; in UGC mode
        // this step leaves them hidden.
        if (DungeonStage.stageData.dungeonType != EDungeonType.UGCMode)
        {
            //玩家角色出场
            foreach (var item in Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList)
            {
                ActorInfo info = BattleMgr.GetActor(item.InstID);
                if (info != null)
                {
                    info.Actor.gameObject.SetActive(true);
                }
            }
        }
        
        Singleton<MobaSkillManager>.Instance.Init();

        Singleton<BattleWinMgr>.Instance.Init();
        Singleton<HeadUpNoticeMgr>.Instance.Init();

        if (SingletonMonoBehaviour<MechLightManager>.IsValid())
            SingletonMonoBehaviour<MechLightManager>.Instance.centerPoint = tmpMainHero.transform;

        Singleton<UIWindowController>.Instance.OpenWindowSync("BattleWin");

        MsgSender.SendMsg(SendType.HeroComeOnTheStage, tmpMainHero.ActorData);

        InitAllStarRatingController();

        // The countdown starts only when OverTime is positive; with zero, only deaths can end the
        // trial from this class.
        if (DungeonStage.stageData.OverTime > 0)
        {
            StartCountdown();
        }

        MsgSender.SendMsg(SendType.EnterStage);


        //调用战斗目标提示器
        switch (refTrial.type)
        {
            case ETrialType.physOnly:       //物理试炼
                MsgSender.SendMsg(SendType.TrailsTargetInfo, string.Format(GameMessage.GetLang("TrialTips_AoeKills"), 0));  //打开
                if (MonsterNavigationPath.Count > 0)
                {
                    Singleton<SFXPlay>.Instance.PlayInPos(MonsterNavigationPath[MonsterNavigationPath.Count - 1][0], "E_Getway_1",1.5f);
                }
                else
                {
                    CatDebugger.LogError("MonsterNavigationPath 为 null");
                }
                break;
            case ETrialType.magicOnly:      //魔法试炼
                MsgSender.SendMsg(SendType.TrailsTargetInfo, string.Format(GameMessage.GetLang("TrialTips_DpsKills"), 0));    //打开
                if (MonsterNavigationPath.Count > 0)
                {
                    Singleton<SFXPlay>.Instance.PlayInPos(MonsterNavigationPath[MonsterNavigationPath.Count - 1][0], "E_Getway_1",1.5f);
                }
                else
                {
                    CatDebugger.LogError("MonsterNavigationPath 为 null");
                }
                break;
            case ETrialType.bleeding:       //钢铁之躯
                MsgSender.SendMsg(SendType.TrailsTargetInfo, GameMessage.GetLang("TrialTips_Steel"));
                break;
            case ETrialType.burning:        //持续灼伤
                MsgSender.SendMsg(SendType.TrailsTargetInfo, GameMessage.GetLang("TrialTips_physOnly"));
                break;
            case ETrialType.plague:         //剧毒
                MsgSender.SendMsg(SendType.TrailsTargetInfo, GameMessage.GetLang("TrialTips_Dot"));
                break;
            case ETrialType.poison:         //奥尔之眼
                MsgSender.SendMsg(SendType.TrailsTargetInfo, GameMessage.GetLang("TrialTips_magicOnly"));
                break;
            default:
                break;
        }


        // The joystick is enabled only after all battle setup is done.
        JoyStick.Enable();
    }

    /// <summary>
    /// Spawns the attacking trial team from BattleTeamMgr. The first hero id becomes the
    /// player-controlled leader and later ids become AI teammates. It returns early, spawning
    /// nothing, when player info, the hero list or the leader's ref data is missing.
    /// </summary>
    public void DoLoadPlayer()
    {
        Vector3 vPlayerPos = DungeonStage.stageData.playerPosition;

        PlayerInfo playerInfo = Singleton<PlayerMgr>.Instance.PlayerInfo;
        if (playerInfo == null)
        {
            return;
        }

        int teamId = DungeonTeamIds.Get(EDungeonType.Trial, EDungeonTeamType.Attacker);
        // List order decides roles: index 0 is the main hero, index 1 the SecondHero, index 2 the
        // ThirdHero.
        List<int> headList = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(teamId).HeroList;
        if (headList.Count == 0)
        {
            return;
        }

        //加载英雄
        int mainHeroId = headList[0];
        RefActor refActor = RefActor.GetRefData(mainHeroId);
        if (refActor == null)
        {
            return;
        }

        int tmpMainInstId = GenerateActorInstId();
        ActorInfo info = ActorInfo.CreateActor(tmpMainInstId, mainHeroId, false, true, 1, null);
        PreLoadActorAllSkillEffect(info.Refdata.ModelId);
        PreLoadAllSkillHitEvent(info.Refdata);

        if (info == null)
        {
            return;
        }

        List<ActorInfo> actors = new List<ActorInfo>();
        BattleMgr.AddActor(info, 1, EFighterType.Attacker);
        BattleMgr.CreatPlayerBattleData(info.InstId, info.Refdata.Id);
        info.InitBattleProperties();

        info.Actor.Position = new Vector3(vPlayerPos.x, vPlayerPos.y, vPlayerPos.z);
        info.Actor.transform.rotation = Quaternion.Euler(DungeonStage.stageData.playerRotation);

        // The points are taken in the hero's local frame after the position and rotation are set.
        // For a hero at the origin facing +Z, v1 is (2,0,-2) and v2 is (-2,0,-2), behind it to the
        // right and left.
        Vector3 v1 = info.Actor.transform.TransformPoint(2, 0, -2);
        Vector3 v2 = info.Actor.transform.TransformPoint(-2, 0, -2);

        info.Actor.gameObject.SetActive(false);     //隐藏英雄，等动画完成后显示
        // The leader's AI is off because it is driven through InputCtr.MainPlayer; teammates get
        // AI enabled further down.
        info.Actor.EnableAIControl(false);
        info.Actor.AddMissingComponent<ControledActorAI>().InitAICtrl();
        playerInfo.AddTeamHero(new TeamMateInfo(info));
        playerInfo.SetLeaderHero(tmpMainInstId);
        actors.Add(info);
        // Each hero has an FMOD bus named after its ref id. The leader's fader is raised to 1.3,
        // while teammates' faders are set to 1.
        FMOD.Studio.Bus tmpBus = FMODUnity.RuntimeManager.GetBus(string.Format("bus:/master/sfx/actor_hero/{0}", info.Refdata.Id));
        if (tmpBus != null)
            tmpBus.setFaderLevel(1.3f);

        //加载队友
        for (int index = 1; index < headList.Count; index++)
        {
            info = ActorInfo.CreateActor(GenerateActorInstId(), headList[index], false, false, 1, null);
            PreLoadActorAllSkillEffect(info.Refdata.ModelId);
            PreLoadAllSkillHitEvent(info.Refdata);
            BattleMgr.AddActor(info, 1, EFighterType.Attacker);
            BattleMgr.CreatPlayerBattleData(info.InstId, info.Refdata.Id);
            info.InitBattleProperties();

            info.Actor.Direction = new Vector3(0f, 0f, 0f);
            info.Actor.gameObject.SetActive(false);
            info.Actor.transform.rotation = Quaternion.Euler(DungeonStage.stageData.playerRotation);
            info.Actor.EnableAIControl(true);
            info.Actor.AddMissingComponent<ControledActorAI>().InitAICtrl();
            playerInfo.AddTeamHero(new TeamMateInfo(info));
            if (index == 1)
            {
                playerInfo.SecondHero = new TeamMateInfo(info);
                info.Actor.transform.position = v1;
            }
            else if (index == 2)
            {
                playerInfo.ThirdHero = new TeamMateInfo(info);
                info.Actor.transform.position = v2;
            }

            tmpBus = FMODUnity.RuntimeManager.GetBus(string.Format("bus:/master/sfx/actor_hero/{0}", info.Refdata.Id));
            if (tmpBus != null)
                tmpBus.setFaderLevel(1f);

            actors.Add(info);
        }

        // CalculteBreak receives every hero spawned above, and the temporary list is then dropped.
        CalculteBreak(actors);
        actors.Clear();
        actors = null;
    }

    /// <summary>
    /// Registers the trial's three star conditions with indices 1 to 3; DungeonStageWin later
    /// counts the base class's starRatingIsFinish1..3 flags.
    /// </summary>
    private void InitAllStarRatingController()
    {
        if (refTrial == null)
            return;

        InitStarRatingController(refTrial.Star_1_Type, refTrial.Star_1_Condition, 1);
        InitStarRatingController(refTrial.Star_2_Type, refTrial.Star_2_Condition, 2);
        InitStarRatingController(refTrial.Star_3_Type, refTrial.Star_3_Condition, 3);
    }


    protected override bool OnActorDead(ActorInfo _info)
    {
        // Once the stage is completed, deaths are ignored but still reported as handled.
        if (IsCompleted.Value)
        {
            return true;
        }

        UnitData unitData = (UnitData)_info.UserData;

        // Progress managers keyed by map trigger id are notified before the position filter below,
        // so filtered actors still count for progress.
        if (this.ProgressMgrDic.ContainsKey(unitData.MapTriggerId))
            this.ProgressMgrDic[unitData.MapTriggerId].OnActorDead(_info);

        //过滤掉给主角用到的怪物
        if (Vector3.Distance(new Vector3(10000, 0, 10000), _info.Position) < 10)
            return true;

        if (_info.ActorType == EActorType.Mob || _info.ActorType == EActorType.Elite)
        {
            MsgSender.SendMsg(SendType.MobDeath, _info.Refdata.Id);

            //在怪物死亡的地方 随机创建相应的掉落物
            if (unitData.DropIDs.Count > 0)
            {
                // The integer Random.Range excludes its maximum, so one drop id is picked
                // uniformly; with 3 ids the index is 0, 1 or 2.
                int _id = UnityEngine.Random.Range(0, unitData.DropIDs.Count);

                RefSceneBuff.CreateSceneBuff(unitData.DropIDs[_id], _info.Position);
            }
        }

        //如果是敌人增加合体技能量
        if (unitData.FighterType == EFighterType.Defencer)
        {
            if (Singleton<DungeonMgr>.Instance.TeamSkillAllowable == true && Singleton<PlayerMgr>.Instance.GetSecondHero() != null && DungeonStage.stageData.unitDataIds.Count != 0)
            {
                // Each enemy death adds TeamEnergyUpperLimit * (comboN / monN), truncated to int,
                // both to the battle manager for the main hero and to TeamSkillManager.TeamEnergy.
                // This only happens when team skills are allowed, a second hero exists and the
                // stage has unit data.
                int allEnergy = (int)(TeamSkillManager.Instance.TeamEnergyUpperLimit * (refTrial.comboN / refTrial.monN));
                Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.AddTeamEngery(Singleton<PlayerMgr>.Instance.GetMainHero().ActorData, allEnergy);
                TeamSkillManager.Instance.TeamEnergy += allEnergy;
            }
        }

        if (_info.ActorType == EActorType.Mob)
        {
            killNum_mob++;
        }
        else if (_info.ActorType == EActorType.Elite)
        {
            killNum_elite++;
        }
        else if (_info.ActorType == EActorType.Boss)
        {
            killNum_boss++;
        }

        //采用的试炼类型 试炼的类型控制
        switch (refTrial.type)
        {
            case ETrialType.physOnly:
                DoMonsterDrop(_info);   //怪物死亡掉落金币
                MsgSender.SendMsg(SendType.TrailsTargetInfo, string.Format(GameMessage.GetLang("TrialTips_AoeKills"), killNum_mob + killNum_elite + killNum_boss));  //改变试炼AOE英雄击杀目标
                break;
            case ETrialType.magicOnly:
                MsgSender.SendMsg(SendType.TrailsTargetInfo, string.Format(GameMessage.GetLang("TrialTips_DpsKills"), killNum_mob + killNum_elite + killNum_boss));  //改变试炼DPS英雄吸血量目标
                break;
            case ETrialType.burning:
            case ETrialType.poison:
            case ETrialType.plague:
            case ETrialType.bleeding:
                //如果判断所有怪物都杀光了
                if (this.IsAllDungeonProgressPass())
                {
                    StartCoroutine(LastHit(_info));
                }
                break;
            default:
                break;
        }

        return true;
    }

    //最后一击
    private IEnumerator LastHit(ActorInfo _actorInfo)
    {
        if (IsCompleted.Value)
        {
            yield break;
        }

        // Waits for any team skill to finish before taking over the camera and input.
        while (TeamSkillManager.Instance.IsTeamSkillCasting)
        {
            yield return null;
        }

        CameraManager.ShutUICamera();
        JoyStick.Disable();
        Singleton<PlayerMgr>.Instance.GetMainHero().PushAct(ActionCmd.Stand());
        Singleton<PlayerMgr>.Instance.GetMainHero().RefreshAct();
        Singleton<UIWindowController>.Instance.CloseWindow("BattleWin");

        Transform tmpTarget = null;
        // The current camera target is saved so it can be restored after the slow-motion sequence.
        if (_actorInfo.Actor.gameObject.transform != null)
        {
            //再次切换摄像机
            tmpTarget = OrbitFollowCameraCtrl.Instance.traceTarget;
            OrbitFollowCameraCtrl.Instance.traceTarget = _actorInfo.Actor.gameObject.transform;
        }

        //整个镜头扭曲
        SingletonMonoBehaviour<PostEffect>.Instance.DO_TimeSlow(RefGeneral.GetFloatValue("MonsterDeadTimeSlowDuration"), RefGeneral.GetFloatValue("MonsterDeadTimeSlowAmount"));
        SingletonMonoBehaviour<PostEffect>.Instance.DO_RadialBlur(RefGeneral.GetFloatValue("MonsterDeadTimeSlowDuration"), RefGeneral.GetFloatValue("LastHitCamEffectAmount"));
        isLastHitEnd = true;

        float timecount = 0;
        //取目前摄像机的距离
        float oldDist = OrbitFollowCameraCtrl.Instance.destDistance;
        // The camera zooms in by LastHitBossZoom but no closer than LastHitBossZoomLimit and never
        // farther than now. For oldDist 10, zoom 4 and limit 7, Clamp(6, 7, 10) gives 7.
        float destDist = Mathf.Clamp(oldDist - RefGeneral.GetFloatValue("LastHitBossZoom"), RefGeneral.GetFloatValue("LastHitBossZoomLimit"), oldDist);

        FMODBankManager.GetInstances().PlayBank("event:/ui/vfx/E_lasthit", false, -1);

        // The loop lasts the slow-motion duration measured in Time.deltaTime. The distance lerps
        // during the first LastHitBossZoomTime seconds and then holds, and the camera stops
        // following once the dead actor is free-falling from the ground.
        while (timecount <= RefGeneral.GetFloatValue("MonsterDeadTimeSlowDuration"))
        {
            timecount += Time.deltaTime;

            if (_actorInfo.Actor.IsFreeFallFromGround)
            {
                OrbitFollowCameraCtrl.Instance.traceTarget = null;
            }

            if (timecount <= RefGeneral.GetFloatValue("LastHitBossZoomTime"))
            {
                //逐渐放大摄像机
                OrbitFollowCameraCtrl.Instance.destDistance = Mathf.Lerp(oldDist, destDist, timecount / RefGeneral.GetFloatValue("LastHitBossZoomTime"));
            }
            yield return null;
        }

        // The camera returns only if a target was saved above; the move uses LastHitToActorTime.
        if (tmpTarget != null)
        {
            //摄像机回来
            OrbitFollowCameraCtrl.Instance.traceTarget = tmpTarget;
            OrbitFollowCameraCtrl.Instance.ChangeMoveTime(RefGeneral.GetFloatValue("LastHitToActorTime"));
        }


        CameraManager.OpenUICamera();
        // DungeonStageWin checks IsCompleted again, so a win reached another way meanwhile is not
        // reported twice.
        DungeonStageWin();
    }

    //开启倒计时
    public void StartCountdown()
    {
        // Started by name so that StopCountdown can stop it by the same string.
        StartCoroutine("Co_Countdown");
    }

    //结束倒计时
    public void StopCountdown()
    {
        StopCoroutine("Co_Countdown");
    }

    private IEnumerator Co_Countdown()
    {
        // After OverTime seconds, the countdown waits further while a team skill is still casting.
        yield return new WaitForSeconds(DungeonStage.stageData.OverTime);

        while (TeamSkillManager.Instance.IsTeamSkillCasting) yield return null;

        // On timeout, physOnly and magicOnly count as a win, while the survival types send a loss
        // to the trial model.
        switch (refTrial.type)
        {
            case ETrialType.physOnly:
            case ETrialType.magicOnly:
                DungeonStageWin();
                break;
            case ETrialType.poison:
            case ETrialType.burning:
            case ETrialType.bleeding:
            case ETrialType.plague:
                trialModel.SendTrialFightLoseInfo(SendTrialFightLoseInfoCallBack, BattleMgr.GetAllPlayerBattleData());
                break;
            default:
                break;
        }
    }

    private void SendTrialFightLoseInfoCallBack(bool _isOk)
    {
        // The failure window opens only when the loss report succeeds; on false nothing changes
        // and BattleWin stays open.
        if (_isOk)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("BattleWin");
            Singleton<UIWindowController>.Instance.OpenWindow("BattleFailureWin");
        }
    }

    private void DungeonStageWin()
    {
        if (IsCompleted.Value)
        {
            return;
        }

        // The flag is set first, so later calls from LastHit, the countdown or the debug button
        // return early.
        IsCompleted.Value = true;

        // starNum counts the true flags; flags true, false, true give 2.
        starNum = 0;
        if (starRatingIsFinish1)
        {
            starNum++;
        }
        if (starRatingIsFinish2)
        {
            starNum++;
        }
        if (starRatingIsFinish3)
        {
            starNum++;
        }

        JoyStick.Disable();
        Singleton<PlayerMgr>.Instance.GetMainHero().PushAct(ActionCmd.Stand());
        Singleton<PlayerMgr>.Instance.GetMainHero().RefreshAct();
        Singleton<UIWindowController>.Instance.CloseWindow("BattleWin");

        LifeBarMgr.ToggleDisplay(false);

        // Kill-count types report mob, elite and boss kills. Survival types put starNum in the
        // first argument, zeros in the next two and pass true.
        switch (refTrial.type)
        {
            case ETrialType.physOnly:
            case ETrialType.magicOnly:
                trialModel.SendTrialFightWinInfo(killNum_mob, killNum_elite, killNum_boss, null, false, BattleMgr.GetAllPlayerBattleData());
                break;
            case ETrialType.poison:
            case ETrialType.burning:
            case ETrialType.bleeding:
            case ETrialType.plague:
                trialModel.SendTrialFightWinInfo(starNum, 0, 0, null, true, BattleMgr.GetAllPlayerBattleData());
                break;
            default:
                break;
        }

        if (null != BattleMgr)
        {
            List<ActorInfo> infos = new List<ActorInfo>();
            BattleMgr.GetAllActorList(infos);

            // Every actor the battle manager lists loses AI control and is told to stand.
            for (int i = infos.Count - 1; i >= 0; --i)
            {
                ActorInfo info = infos[i];
                info.Actor.EnableAIControl(false);
                info.Actor.PushAct(ActionCmd.Stand());
            }

            infos.Clear();
            infos = null;
        }

        Singleton<AutoFightMgr>.Instance.Closedfire();

        MsgSender.SendMsg(SendType.Victory);
    }


    //怪物死亡掉落金币
    private void DoMonsterDrop(ActorInfo _actorInfo)
    {
        int dropTimes = 0;
        int dropSum = 0;

        switch (_actorInfo.ActorType)
        {
            case EActorType.Mob:
                dropTimes = UnityEngine.Random.Range(RefGeneral.GetIntValue("MobDropGoldMin"), RefGeneral.GetIntValue("MobDropGoldMax"));
                dropSum = refTrial.killRewardList[0];
                break;
            case EActorType.Elite:
                dropTimes = UnityEngine.Random.Range(RefGeneral.GetIntValue("EliteDropGoldMin"), RefGeneral.GetIntValue("EliteDropGoldMax"));
                dropSum = refTrial.killRewardList[1];
                break;
            case EActorType.Boss:
                dropTimes = UnityEngine.Random.Range(RefGeneral.GetIntValue("BossDropGoldMin"), RefGeneral.GetIntValue("BossDropGoldMax"));
                dropSum = refTrial.killRewardList[2];
                break;
        }

        // The average piece size is taken first: a total of 100 split into 4 pieces gives 25, and
        // each piece is then drawn from 22.5 to 27.5 and truncated to 22..27.
        int avgValue = (int)(dropSum / (float)dropTimes);
        int tmpPos = 0;

        for (int i = 0; i < dropTimes; i++)
        {
            tmpPos = (int)UnityEngine.Random.Range(avgValue * 0.9f, avgValue * 1.1f);

            // When the remaining total is smaller than the drawn piece, the remainder is dropped
            // instead and the loop ends.
            if (dropSum >= tmpPos)
            {
                // Gold appears at half the actor's height above its position.
                ItemDropManager.DropItem(new Vector3(_actorInfo.Position.x, _actorInfo.Position.y + _actorInfo.Actor.GetHeight() / 2.0f, _actorInfo.Position.z), 2, tmpPos);
                dropSum -= tmpPos;
            }
            else
            {
                ItemDropManager.DropItem(new Vector3(_actorInfo.Position.x, _actorInfo.Position.y + _actorInfo.Actor.GetHeight() / 2.0f, _actorInfo.Position.z), 2, dropSum);
                dropSum = 0;
            }

            if (dropSum == 0)
            {
                break;
            }
        }
    }

    //制作的测试按钮
    private void OnGUI()
    {
        // Debug buttons appear only while MJDebug.isOpen: FastPass goes straight to the win path
        // and KillAll kills every monster.
        if (!MJDebug.isOpen)
            return;

        int initY = 110;

        if (GUI.Button(new Rect(200, initY, 100, 30), "FastPass"))
        {
            DungeonStageWin();
        }

        if (GUI.Button(new Rect(300, initY, 100, 30), "KillAll"))
        {
            KillAllMonster();
        }
    }
}

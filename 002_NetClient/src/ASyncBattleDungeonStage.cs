/*
 * Runs an automated asynchronous PVP arena fight. It loads the stage, camera, curves and
 * navigation data, then spawns the attacker team from the player's battle team and the defender
 * team from the challenger info, parks substitutes off-map, and gives the stronger side a stat
 * bonus based on the power gap. After the scene loads, BattleStart reveals the heroes, enables
 * their AI and starts a per-frame callback that keeps the camera centred on the living fighters.
 * Each death of a player-type actor lowers a per-side counter; when a side reaches zero, the
 * actors are frozen, CompleteType is set, and the subscription made in DoLoadPlayer reports the
 * result through AttackerComple. The SKITPVPStage message skips the fight and always reports an
 * attacker win.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 异步战斗地下城舞台
/// </summary>
public class AsyncBattleDungeonStage : DungeonStage
{
    #region 属性

    /// <summary> 所有人 </summary>
    private List<ActorInfo> allactor = new List<ActorInfo>();

    /// <summary> 攻击方队伍 </summary>
    public List<AsyPlayInfo> AttackerTeam = new List<AsyPlayInfo>();

    /// <summary> 防守方队伍 </summary>
    public List<AsyPlayInfo> DefencerTeam = new List<AsyPlayInfo>();

    /// <summary> 攻击方替补英雄列表 </summary>
    public Queue<ActorInfo> AttacksubstitutionHeroList = new Queue<ActorInfo>();

    /// <summary> 防守方替补英雄列表 </summary>
    public Queue<ActorInfo> DefencersubstitutionHeroList = new Queue<ActorInfo>();

    /// <summary> 战斗类型 </summary>
    public UniRx.ReactiveProperty<PVPCompleteType> CompleteType = new UniRx.ReactiveProperty<PVPCompleteType>(PVPCompleteType.None);

    private PvpFightInfo challengerTeaminfo; //挑战者队伍信息
    /// <summary>
    /// These three interfaces are fetched in OnInit, so any load or battle step that reads them
    /// must run after OnInit.
    /// </summary>
    private IAsyncBattleHeroData iAsyncBattleHeroData;
    private IAsyncArenaData iAsyncArenaData;
    private AsyncArenaModel mode;

    #endregion 属性

    #region 战斗逻辑
    /// <summary> 攻击方队伍剩余人数 </summary>

    private int AttackerTeamNum;

    /// <summary> 当前战斗队伍 </summary>
    private BattleTeamBiz battleTeamBiz;

    /// <summary> 防守方队伍剩余人数 </summary>
    private int DefencerTeamNum;

    protected override void OnInit()
    {
        base.OnInit();
        // JumpOver is bound to this message here and unbound in OnDestroy; the two calls must stay
        // paired so a destroyed stage never receives the skip message.
        MsgSender.RegisterMsg(SendType.SKITPVPStage, JumpOver);
        iAsyncBattleHeroData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncBattleHeroData>();
        iAsyncArenaData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
        mode = Singleton<PersistentMgr>.Instance.GetInterface<AsyncArenaModel>();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The camera callback is removed on every exit path (death of the last fighter, skip,
        // timeout, destroy), because it otherwise runs each frame against actors that may already
        // be gone.
        GameTimer.Instance.UpdateCallBack.Del(CameraUpdateCallBack);
        MsgSender.UnregisterMsg(SendType.SKITPVPStage, JumpOver);
        // The player manager is initialised in DoLogicLoad and cleared here, so its team lists do
        // not carry over into the next stage.
        Singleton<PlayerMgr>.Instance.Clear();
        allactor.Clear();
    }

    public void LoadStage()
    {
        StartCoroutine(DoLogicLoad());
    }

    protected override IEnumerator DoLogicLoad(OnProgress onProgress = null)
    {
        // The stage data loaded here supplies the scene name for navigation data, plus
        // playerRotation and playerPosition, which substitutes use later; it must be set before
        // DoLoadPlayer runs.
        DungeonStage.stageData = StageData.GetRefData(22);
        Singleton<PlayerMgr>.Instance.Init();

        // The orbit camera is created only if no instance exists yet; the lines below write to
        // OrbitFollowCameraCtrl.Instance without a null check.
        if (OrbitFollowCameraCtrl.Instance == null)
        {
            Object.Instantiate(Resources.Load("Camera/OrbitCameraCtrl"));
        }

        RefSceneCamera cameradata = RefSceneCamera.GetRefData(999);
        if (cameradata != null)
        {
            OrbitFollowCameraCtrl.Instance.destDistance = cameradata.Distance;
            OrbitFollowCameraCtrl.Instance.destCameraRotUp = cameradata.RotUp;
            OrbitFollowCameraCtrl.Instance.destCameraRotSide = cameradata.RotSide;
        }
        Singleton<BulletObjectManager>.Instance.Initialize();
        BattleMgr = GetComponentInParent<BaseBattleManager>();
        gameObject.AddComponent<DungeonDefine>();

        AdjustCameraDest();
        InitCameraSpeed();
        Object.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_Map("TeamComboArea"));
        // KnockDownSpeedCurve is loaded from the same asset as KnockFlySpeedCurve.
        KnockBackSpeedCurve = Resources.Load("Curves/KnockBackSpeedCurve_1", typeof(exTimebasedCurveInfo)) as exTimebasedCurveInfo;
        KnockFlySpeedCurve = Resources.Load("Curves/KnockFlySpeedCurve_202", typeof(exTimebasedCurveInfo)) as exTimebasedCurveInfo;
        KnockFlySpeedCurve_2 = Resources.Load("Curves/KnockFlySpeedCurve_new", typeof(exTimebasedCurveInfo)) as exTimebasedCurveInfo;
        KnockDownSpeedCurve = Resources.Load("Curves/KnockFlySpeedCurve_202", typeof(exTimebasedCurveInfo)) as exTimebasedCurveInfo;
        HitEffectCurve = Resources.Load("Curves/HitEffectCurve", typeof(exTimebasedCurveInfo)) as exTimebasedCurveInfo;

        DeadCurve = Resources.Load<exTimebasedCurveInfo>("Curves/DeadCurve");

        PathFinderData data = Singleton<LocalAssetMgr>.Instance.Load_DungeonNavData(DungeonStage.stageData.sceneName);
        // Missing navigation data only logs a warning; loading continues without path-finding
        // data.
        if (data != null)
        {
            PF.PathFinder.Instance.Load_ScriptableObject(data);
            data = null;
        }
        else
        {
            CatDebugger.LogWarning("寻路数据不存在！");
        }
        PreLoadEffect();
        
        // Actors are spawned only after the effect preloads and the camera are ready;
        // DungeonLoadFinished is sent only once they all exist.
        yield return CoDelegator.Coroutine(DoLoadPlayer());

        MsgSender.SendMsg(SendType.DungeonLoadFinished);

    }

    protected override void DoOnSceneLoadEnd()
    {
        // BattleStart runs as a coroutine after the base class finishes its scene-load handling.
        base.DoOnSceneLoadEnd();
        StartCoroutine(BattleStart());
    }

    /// <summary>
    /// 战斗内统计角色受伤信息，初始化时需要用0做数值
    /// </summary>
    /// <param name="_info"></param>
    /// <param name="_damage"></param>
    public override void OnActorHurt(ActorInfo _info, int _damage) { }

    /// <summary>
    /// 开始战斗
    /// </summary>
    public IEnumerator BattleStart()
    {
        if (isUsingTpsCamera)
        {
            UseTpsCamera(false, 0f, 0f, 0f, 0f, 20f, 0.3f, 0.4f);
        }
        DoDungeonCameraRoam();

        // A configured wait of zero or less skips the pause before the heroes are shown.
        float enableAIWaitTime = RefGeneral.GetFloatValue("ShowHeroWaitForSecond", 0.5f);
        if (enableAIWaitTime > 0f)
        {
            yield return new WaitForSeconds(enableAIWaitTime);
        }

        AddHeroBattleAttributeToBattleDataInspector();

        Actor _actor = Singleton<PlayerMgr>.Instance.GetMainHero();

        // Only heroes registered in PlayerInfo.AllHeroList are activated here; substitutes were
        // added as inactive and stay hidden until they are swapped in.
        foreach (TeamMateInfo info in Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList)
        {
            ActorInfo _actorinfo = BattleMgr.GetActor(info.InstID);
            if (_actorinfo != null)
            {
                _actorinfo.Actor.gameObject.SetActive(true);
            }
        }

        Singleton<MobaSkillManager>.Instance.Init();
        Singleton<BattleWinMgr>.Instance.Init();
        Singleton<HeadUpNoticeMgr>.Instance.Init();

        if (MechLightManager.IsValid())
        {
            MechLightManager.Instance.centerPoint = _actor.transform;
        }

        // 显示异步战斗胜利是否
        iAsyncBattleHeroData.OpenAsyncBattleWin();

        MsgSender.SendMsg(SendType.HeroComeOnTheStage, _actor.ActorData);

        MsgSender.SendMsg(SendType.EnterStage);

        // The fixed three-second pause runs before the AI is switched on, so fighters stand idle
        // while the entry messages play.
        yield return new WaitForSeconds(3.0f);

        //  开启策划配置的最大战斗时间
        StartCoroutine("StartSkill");
        Singleton<AutoFightMgr>.Instance.PVPLimitTime = true;
        OrbitFollowCameraCtrl.Instance.ChangeMoveTime(0.1f);
        OrbitFollowCameraCtrl.Instance.start = false;
        GameTimer.Instance.UpdateCallBack.Add(CameraUpdateCallBack);

        // allactor is a shared buffer that GetAllActorList refills; this and the later uses all
        // refresh it before reading.
        BattleMgr.GetAllActorList(allactor);
        for (int i = 0; i < allactor.Count; i++)
        {
            // Substitute heroes keep their AI disabled; it is enabled only when
            // GetAttackSubstitutionHero or GetDefencerSubstitutionHero brings them in.
            if (!allactor[i].IsSubstitutionHero)
            {
                allactor[i].Actor.EnableAIControl(true);
            }
        }
    }

    /// <summary>
    /// 开始技能释放
    /// </summary>
    IEnumerator StartSkill()
    {
        // With no PVPLimitTime configured, the wait is zero, so the flag is cleared on the next
        // frame.
        yield return new WaitForSeconds(RefGeneral.GetFloatValue("PVPLimitTime", 0f));
        Singleton<AutoFightMgr>.Instance.PVPLimitTime = false;
    }

    /// <summary>
    /// 加载角色
    /// </summary>
    public IEnumerator DoLoadPlayer()
    {
        // AttackerTeamNum ends up counting substitutes plus starters. AddAttackActor adds one per
        // non-zero substitute id, and the starters are added after the loop; for example, 3
        // starters and 2 substitutes give 5, and OnActorDead counts this down to zero.
        AttackerTeamNum = 0;
        Singleton<PlayerMgr>.Instance.AsyncEnemyTeam.Clear();

        //加载主角，复数角色
        battleTeamBiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.AsyncBattle, EDungeonTeamType.Attacker));
        for (int b = 0; b < battleTeamBiz.HeroList.Count; b++)
        {
            AddActorToStage(battleTeamBiz.HeroList[b], EFighterType.Attacker, b);
        }
        //增加替补英雄
        AttacksubstitutionHeroList.Clear();
        List<int> _AttacksubstitutionHeroList = battleTeamBiz.SubstitutionList;
        for (int b = 0; b < _AttacksubstitutionHeroList.Count; b++)
        {
            // A substitute id of 0 marks an empty slot and is skipped.
            if (_AttacksubstitutionHeroList[b] == 0) continue;
            AddAttackActor(_AttacksubstitutionHeroList[b]);
        }
        AttackerTeamNum += battleTeamBiz.HeroList.Count; ;


        DefencerTeamNum = 0;

        challengerTeaminfo = iAsyncBattleHeroData.GetChallengerTeaminfo();

        // Defender starters occupy HeroList indices 0 to PvpopponentNum-1, and a 0 entry means an
        // empty slot. The counter is raised only for slots that are filled.
        for (int b = 0; b < Singleton<GeneralDefine>.Instance.PvpopponentNum; b++)
        {
            //添加所有怪物
            if (challengerTeaminfo.HeroList[b] != 0)
            {
                AddActorToStage(challengerTeaminfo.HeroList[b], EFighterType.Defencer, b);
                DefencerTeamNum++;
            }
        }

        //增加替补英雄
        DefencersubstitutionHeroList.Clear();
        for (int b = 0; b < Singleton<GeneralDefine>.Instance.PvpopponentNum; b++)
        {
            // Defender substitutes are read from HeroList at b+3. With PvpopponentNum of 3, that
            // means indices 3, 4 and 5, so HeroList must be at least 3+PvpopponentNum long.
            int _id = b + 3;
            if (challengerTeaminfo.HeroList[_id] == 0) continue;
            AddDefencerActor(challengerTeaminfo.HeroList[_id]);
        }

        // PowerSuppress must run after every actor, substitutes included, has been added to
        // AttackerTeam or DefencerTeam, because it applies its bonus to every entry of the
        // stronger side.
        PowerSuppress();
        // ReactiveProperty emits its current value None on subscribe, and AttackerComple ignores
        // it. The subscription is stored in subscribe, so Dispose removes it.
        subscribe.Add(CompleteType.Subscribe(AttackerComple));
        yield break;
    }

    /// <summary>
    /// 增加攻击方角色
    /// </summary>
    private void AddAttackActor(int index)
    {
        // The actor is created with the third argument false, unlike the starters, and is
        // registered under side 1.
        ActorInfo player = ActorInfo.CreateActor(GenerateActorInstId(), index, false);
        PreLoadActorAllSkillEffect(player.Refdata.ModelId);
        PreLoadAllSkillHitEvent(player.Refdata);

        BattleMgr.AddActor(player, 1, EFighterType.Attacker);

        BattleMgr.CreatPlayerBattleData(player.InstId, player.Refdata.Id);
        //初始化战斗属性
        player.InitBattleProperties();
        // Substitutes are parked inactive at a far-off position with AI off, so they neither
        // fight, nor count as alive for the camera centroid, nor appear on screen until dequeued.
        player.Actor.Direction = new Vector3(0, 0, 0);

        player.Actor.gameObject.SetActive(false);

        player.Actor.gameObject.transform.rotation = Quaternion.Euler(DungeonStage.stageData.playerRotation);
        player.Actor.EnableAIControl(false);
        UGUITool.AddMissingComponent<ControledActorAI>(player.Actor).InitAICtrl();

        player.Actor.gameObject.transform.position = new Vector3(10000, 10000, 10000);

        player.IsSubstitutionHero = true; //替补英雄状态
        AttacksubstitutionHeroList.Enqueue(player);
        // Only attacker substitutes are passed to battleTeamBiz.AddAttribute.
        battleTeamBiz.AddAttribute(player);

        player.Actor.AI.IsNonecaptain = true; //非队长
        AsyPlayInfo _AttackInfo = new AsyPlayInfo(player);
        AttackerTeam.Add(_AttackInfo);

        // The death callback is also attached to the actor's deformation form, so deaths in either
        // form reach OnActorDead, which ignores deaths while in the deformation state.
        player.ActionCallBack_OnDead.Add(() => OnActorDead(player));


        if (player.Actor.DeformationActor != null)
        {
            Actor _DeformationActor = player.Actor.DeformationActor;

            _DeformationActor.ActorData.ActionCallBack_OnDead.Add(() => OnActorDead(_DeformationActor.ActorData));
        }

        AttackerTeamNum++;
    }

    /// <summary>
    /// 增加防守方角色
    /// </summary>
    /// <returns></returns>
    private void AddDefencerActor(int index)
    {
        ActorInfo player = ActorInfo.CreateActor(GenerateActorInstId(), index, false);
        PreLoadActorAllSkillEffect(player.Refdata.ModelId);
        PreLoadAllSkillHitEvent(player.Refdata);

        // Defender substitutes mirror AddAttackActor but are registered under side 2, added to
        // DefencersubstitutionHeroList and DefencerTeam, and counted in DefencerTeamNum.
        BattleMgr.AddActor(player, 2, EFighterType.Defencer);

        BattleMgr.CreatPlayerBattleData(player.InstId, player.Refdata.Id);
        //初始化战斗属性
        player.InitBattleProperties();
        player.Actor.Direction = new Vector3(0, 0, 0);

        player.Actor.gameObject.SetActive(false);

        player.Actor.gameObject.transform.rotation = Quaternion.Euler(DungeonStage.stageData.playerRotation);
        player.Actor.EnableAIControl(false);
        UGUITool.AddMissingComponent<ControledActorAI>(player.Actor).InitAICtrl();

        player.Actor.gameObject.transform.position = new Vector3(10000, 10000, 10000);

        player.IsSubstitutionHero = true; //替补英雄状态

        DefencersubstitutionHeroList.Enqueue(player);

        player.Actor.AI.IsNonecaptain = true; //非队长

        AsyPlayInfo _AttackInfo = new AsyPlayInfo(player);
        DefencerTeam.Add(_AttackInfo);



        DefencerTeamNum++;
        player.ActionCallBack_OnDead.Add(() => OnActorDead(player));

        if (player.Actor.DeformationActor != null)
        {
            Actor _DeformationActor = player.Actor.DeformationActor;

            _DeformationActor.ActorData.ActionCallBack_OnDead.Add(() => OnActorDead(_DeformationActor.ActorData));
        }

    }

    /// <summary>
    /// 战力压制
    /// </summary>
    private void PowerSuppress()
    {
        // The side with the higher power gets the bonus, and a tie goes to the attacker. The gap
        // is snapped to the lower bound of the RefPowerRepress bracket it falls in.
        int myteampower = mode.GetCurTeamPower();
        int targetteampower = mode.curOpponentInfo.combatPower;
        EFighterType onTopType = myteampower < targetteampower ? EFighterType.Defencer : EFighterType.Attacker;
        int difference = Mathf.Abs(myteampower - targetteampower);

        int index = 0;
        bool isBreak = true;
        IEnumerator<RefPowerRepress> enumerator = RefPowerRepress.GetEnumerator();
        while (enumerator.MoveNext())
        {
            // Brackets run from the previous entry's powerDiffer (0 for the first) up to, but not
            // including, the current one. With thresholds 1000, 3000 and 6000 and a gap of 2500,
            // the second bracket matches and the gap becomes 1000, which is then used as the key
            // for GetRefData.
            if (difference >= index && difference < enumerator.Current.powerDiffer)
            {
                difference = index;
                isBreak = false;
                break;
            }
            index = enumerator.Current.powerDiffer;
        }

        // When no bracket matched, the gap is replaced by the powerDiffer that enumerator.Current
        // reports after the loop; after a match, the gap is already below that value, so this
        // block leaves it unchanged.
        if (difference >= enumerator.Current.powerDiffer)
        {
            if (isBreak)
            {
                difference = enumerator.Current.powerDiffer;
            }
        }

        List<AsyPlayInfo> Targetteam = onTopType == EFighterType.Attacker ? AttackerTeam : DefencerTeam;
        RefPowerRepress _refdata = RefPowerRepress.GetRefData(difference);
        for (int i = 0; i < _refdata.pveValueType.Count; i++)
        {
            for (int j = 0; j < Targetteam.Count; j++)
            {
                // Each configured property is added to every member of the stronger team,
                // substitutes included, after multiplying the table value by 10000; a value of 2
                // adds 20000.
                Targetteam[j].actorinfo.Properties.Add(_refdata.pveValueType[i], _refdata.pveValue[i] * 10000);
            }
        }
    }

    /// <summary>
    /// 获取防守方替补英雄
    /// </summary>
    /// <param name="_info"></param>
    public void GetDefencerSubstitutionHero(ActorInfo _info)
    {
        // Substitutes come out in the order they were queued; with an empty queue, nothing happens
        // and the fallen hero is not replaced.
        if (DefencersubstitutionHeroList.Count > 0)
        {
            ActorInfo player = DefencersubstitutionHeroList.Dequeue();

            // The incoming defender is placed at the enemy captain position, whichever slot the
            // fallen hero held.
            player.Actor.Position = RefGeneral.GetVector3("PvpEnemyCaptainPos");


            player.IsSubstitutionHero = false;


            player.Actor.gameObject.SetActive(true);
            player.Actor.EnableAIControl(true);
            // _info is the fallen actor; listeners receive it together with the replacement.
            MsgSender.SendMsg(SendType.HeroActorChange, _info.Actor, player.Actor);
        }
    }

    /// <summary>
    /// 获取攻击方替补英雄
    /// </summary>
    /// <param name="_info"></param>
    public void GetAttackSubstitutionHero(ActorInfo _info)
    {
        if (AttacksubstitutionHeroList.Count > 0)
        {
            ActorInfo player = AttacksubstitutionHeroList.Dequeue();

            // The attacker replacement appears at the stage's player position, and PlayerInfo then
            // swaps the fallen hero's entry for the new one.
            player.Actor.Position = DungeonStage.stageData.playerPosition;


            player.IsSubstitutionHero = false;
            player.Actor.gameObject.SetActive(true);
            player.Actor.EnableAIControl(true);
            Singleton<PlayerMgr>.Instance.PlayerInfo.DelTeamHero(_info.InstId);
            Singleton<PlayerMgr>.Instance.PlayerInfo.AddTeamHero(new TeamMateInfo(player));

            //替换队长
            if (_info.Actor == Singleton<PlayerMgr>.Instance.GetMainHero())
            {
                BattleMgr.SpecialSetCaptainActor(player.Actor);
            }
            else if (_info.Actor == Singleton<PlayerMgr>.Instance.GetSecondHero())
            {
                Singleton<PlayerMgr>.Instance.SetSecondActor(player.Actor);
            }
            else
            {
                Singleton<PlayerMgr>.Instance.SetThirdActor(player.Actor);
            }
            MsgSender.SendMsg(SendType.HeroDeformation, _info.Actor, player.Actor);
        }
    }

    /// <summary>
    /// 增加英雄
    /// </summary>
    /// <param name="_actorId"></param>
    /// <param name="_fightType"></param>
    /// <param name="_duty"></param>
    public void AddActorToStage(int _actorId, EFighterType _fightType, int _duty)
    {
        if (true)
        {
            // Starters are created, given battle properties and an AI controller, and left with AI
            // off until BattleStart; the _fightType value doubles as the side number passed to
            // AddActor.
            PlayerInfo mPlayerInfo = Singleton<PlayerMgr>.Instance.PlayerInfo;

            int instID = GenerateActorInstId();

            ActorInfo player = ActorInfo.CreateActor(instID, _actorId, true, true);
            PreLoadActorAllSkillEffect(player.Refdata.ModelId);
            PreLoadAllSkillHitEvent(player.Refdata);

            BattleMgr.AddActor(player, (int)_fightType, _fightType);

            player.InitBattleProperties();

            UGUITool.AddMissingComponent<ControledActorAI>(player.Actor).InitAICtrl();
            player.Actor.EnableAIControl(false);

            player.Actor.gameObject.transform.position = Vector3.zero;

            // Attackers are registered in PlayerInfo, which BattleStart later uses to activate
            // them. Defenders go to AsyncEnemyTeam and are turned 180 degrees to face them.
            if (_fightType == EFighterType.Attacker)
            {
                mPlayerInfo.AddTeamHero(new TeamMateInfo(player));
                player.Actor.gameObject.transform.localEulerAngles = Vector3.zero;
                AsyPlayInfo _AttackInfo = new AsyPlayInfo(player);
                AttackerTeam.Add(_AttackInfo);
            }
            else
            {
                Singleton<PlayerMgr>.Instance.AsyncEnemyTeam.Add((Player)player.Actor);
                player.Actor.gameObject.transform.localEulerAngles = new Vector3(0, -180, 0);
                AsyPlayInfo _DefenseInfo = new AsyPlayInfo(player);
                DefencerTeam.Add(_DefenseInfo);
            }

            // _duty 0, 1 and 2 choose the captain, second and third positions from RefGeneral; any
            // other value leaves the actor at the origin. Only attackers update PlayerInfo's
            // leader, second and third heroes.
            if (_duty == 0)
            {
                if (_fightType == EFighterType.Attacker)
                {
                    mPlayerInfo.SetLeaderHero(instID);
                }
                player.Actor.Position = _fightType == EFighterType.Attacker ? RefGeneral.GetVector3("PvpSelfCaptainPos") : RefGeneral.GetVector3("PvpEnemyCaptainPos");
            }
            else if (_duty == 1)
            {
                if (_fightType == EFighterType.Attacker)
                {
                    mPlayerInfo.SecondHero = new TeamMateInfo(player);
                }

                player.Actor.Position = _fightType == EFighterType.Attacker ? RefGeneral.GetVector3("PvpSelfSecondPos") : RefGeneral.GetVector3("PvpEnemySecondPos");
            }
            else if (_duty == 2)
            {
                if (_fightType == EFighterType.Attacker)
                {
                    mPlayerInfo.ThirdHero = new TeamMateInfo(player);
                }

                player.Actor.Position = _fightType == EFighterType.Attacker ? RefGeneral.GetVector3("PvpSelfThirdPos") : RefGeneral.GetVector3("PvpEnemyThirdPos");
            }

            player.Actor.gameObject.SetActive(true);

            player.Actor.AI.IsNonecaptain = true; //非队长
            // A Show action is queued for each starter so it plays its entry action when first
            // updated.
            player.Actor.AddPresetActionCmd(ActionCmd.Show());

            player.ActionCallBack_OnDead.Add(() => OnActorDead(player));


            if (player.Actor.DeformationActor != null)
            {
                Actor _DeformationActor = player.Actor.DeformationActor;

                _DeformationActor.ActorData.ActionCallBack_OnDead.Add(() => OnActorDead(_DeformationActor.ActorData));
            }
        }
        else
        {
            CatDebugger.LogWarning("所添加的英雄数量已经超过限定数量，无法再添加！");
        }
    }

    /// <summary>
    /// 角色死亡回调
    /// </summary>
    protected override bool OnActorDead(ActorInfo _info)
    {
        // Deaths while in the deformation state are not counted. The method always returns false.
        if (_info.Actor.CheckIsDeformationState()) //变生物
        {
            return false;
        }

        // Only Player-type actors are counted, so summons and similar actors never end the fight.
        // The side's counter is decremented before the zero check; when the last of a side's
        // starters and substitutes dies, it becomes 0.
        if (_info.ActorType == EActorType.Player)
        {
            int _deadnum = _info.FighterType == EFighterType.Attacker ? --AttackerTeamNum : --DefencerTeamNum;
            if (_deadnum == 0)
            {
                // NormalFinish freezes every actor before the result coroutine starts. The
                // slow-motion finish plays only when the defender side is the one wiped out.
                NormalFinish();
                StartCoroutine(SettleAccounts(_info));
                if (_info.FighterType == EFighterType.Defencer)
                {             
                    OrbitFollowCameraCtrl.Instance.ChangeMoveTime(0.1f);              
                    StartCoroutine(ChangeCompletedToTrueAndDoTimeSlow(_info));
                }
                GameTimer.Instance.UpdateCallBack.Del(CameraUpdateCallBack);

            }
        }
        return false;
    }

    IEnumerator SettleAccounts(ActorInfo _info)
    {
        // The result is set only after a two-second delay; setting CompleteType.Value triggers
        // AttackerComple through the subscription, and Dispose afterwards removes that
        // subscription.
        yield return new WaitForSeconds(2.0f);
        if (_info.FighterType == EFighterType.Attacker)
        {
            CompleteType.Value = PVPCompleteType.DefencerWin;
        }
        else
        {
            // On an attacker win, the configured delays split the finish into a wait, then the
            // Victory message, then a second wait before the result is published.
            yield return new WaitForSeconds(RefGeneral.GetFloatValue("CompletedtoVictory", 0f));
            MsgSender.SendMsg(SendType.Victory);
            yield return new WaitForSeconds(RefGeneral.GetFloatValue("VictorytoOpenUI", 0f));
            CompleteType.Value = PVPCompleteType.AttackerWin;
        }
        Dispose();
    }

    protected override IEnumerator ChangeCompletedToTrueAndDoTimeSlow(ActorInfo _actorInfo)
    {
        // The camera briefly follows the dead actor while time slow and radial blur play for
        // MonsterDeadTimeSlowDuration; the previous target is saved in traceTa.
        Singleton<UIWindowController>.Instance.CloseWindow("AsyncBattleWin", true);
        Transform traceTa = null;

        if (_actorInfo.Actor.gameObject.transform != null)
        {
            traceTa = OrbitFollowCameraCtrl.Instance.traceTarget;
            OrbitFollowCameraCtrl.Instance.traceTarget = _actorInfo.Actor.gameObject.transform;
            OrbitFollowCameraCtrl.Instance.start = true;
        }
        OrbitFollowCameraCtrl.Instance.ChangeMoveTime(0.1f);
        SingletonMonoBehaviour<PostEffect>.Instance.DO_TimeSlow(RefGeneral.GetFloatValue("MonsterDeadTimeSlowDuration", 0f), RefGeneral.GetFloatValue("MonsterDeadTimeSlowAmount", 0f));
        SingletonMonoBehaviour<PostEffect>.Instance.DO_RadialBlur(RefGeneral.GetFloatValue("MonsterDeadTimeSlowDuration", 0f), RefGeneral.GetFloatValue("LastHitCamEffectAmount", 0f));

        //放大镜头到MonsterDeadZoomDest值，记录当前镜头距离
        float time = 0f;
        float cameraoldDistance = OrbitFollowCameraCtrl.Instance.destDistance;
        // The zoom target is the current distance minus LastHitBossZoom, clamped between
        // LastHitBossZoomLimit and the current distance. With a distance of 12, a zoom of 4 and a
        // limit of 6, the result is 8; with a zoom of 8, it stays at 6.
        float destDistance = Mathf.Clamp(cameraoldDistance - RefGeneral.GetFloatValue("LastHitBossZoom", 0f), RefGeneral.GetFloatValue("LastHitBossZoomLimit", 0f), cameraoldDistance);
        FMODBankManager.GetInstances().PlayBank("event:/ui/vfx/E_lasthit", false, -1f);

        // The distance is lerped over LastHitBossZoomTime while the loop lasts for
        // MonsterDeadTimeSlowDuration. If the zoom time is longer than the duration, the zoom
        // stops partway.
        while (time <= RefGeneral.GetFloatValue("MonsterDeadTimeSlowDuration", 0f))
        {
            //使用TimeSlow时, Time.deltatime是变的, 所以只有在配置了MonsterDeadTimeSlowDuration情况下, 才做放大镜头动画
            time += Time.deltaTime;
            if (time <= RefGeneral.GetFloatValue("LastHitBossZoomTime", 0f))
            {
                OrbitFollowCameraCtrl.Instance.destDistance = Mathf.Lerp(cameraoldDistance, destDistance, time / RefGeneral.GetFloatValue("LastHitBossZoomTime", 0f));
            }
            yield return null;
        }
        //严谨一些的话，把已经替换队长指向角色tracktaret赋值回来，若没有，找一个活着的角色
        if (traceTa != null)
        {
            OrbitFollowCameraCtrl.Instance.traceTarget = traceTa;
        }
        else
        {
            // If there was no previous target, the camera switches to the first attacker that is
            // alive and not in the deformation state; if none exists, it stays on the dead actor.
            for (int i = 0; i < allactor.Count; i++)
            {
                if (allactor[i].FighterType == EFighterType.Attacker && !allactor[i].IsDead() && !allactor[i].Actor.CheckIsDeformationState())
                {
                    OrbitFollowCameraCtrl.Instance.traceTarget = allactor[i].Actor.gameObject.transform;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 战斗失败或者胜利后取消所有监听
    /// </summary>
    protected override void UnInitBattleSetting()
    {
        base.UnInitBattleSetting();
    }

    /// <summary>
    /// 技能展示直接跳过
    /// </summary>
    /// <param name="_objs"></param>
    private void JumpOver(params object[] _objs)
    {
        // A skip hides every actor, forces CompleteType to AttackerWin (which sends the result
        // through AttackerComple), and then drops the subscriptions.
        GameTimer.Instance.UpdateCallBack.Del(CameraUpdateCallBack);
        SkillShow();
        WinOrFailure();
        Dispose();
    }

    public void Timeout()
    {
        // Unlike JumpOver, this path hides the actors without setting CompleteType, so
        // AttackerComple is not triggered from here.
        SkillShow();
        Dispose();
        GameTimer.Instance.UpdateCallBack.Del(CameraUpdateCallBack);
    }

    /// <summary>
    /// 技能展示
    /// </summary>
    private void SkillShow()
    {
        // SkillShow clears damage-over-time effects, stops AI and coroutines, disposes every
        // actor, and deactivates them all, removing the whole fight from view.
        BattleMgr.GetAllActorList(allactor);

        for (int i = 0; i < allactor.Count; i++)
        {
            allactor[i].DotMgr.Clear(); //清除伤害RWA
            allactor[i].Actor.EnableAIControl(false);
            allactor[i].Actor.HideLifeBar();
            allactor[i].Actor.StopAllCo();
            allactor[i].Actor.PVPDispose();
            allactor[i].Actor.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 战斗结算
    /// </summary>
    private void NormalFinish()
    {
        //停止所有脚本
        BattleMgr.GetAllActorList(allactor);

        // Unlike SkillShow, actors stay visible and are put into a standing pose, and summoned
        // actors skip PVPDispose.
        for (int i = 0; i < allactor.Count; i++)
        {
            allactor[i].DotMgr.Clear(); //清除伤害RWA
            allactor[i].Actor.EnableAIControl(false);
            allactor[i].Actor.ClearPresetActionCmdList();
            allactor[i].Actor.Stand();
            allactor[i].Actor.HideLifeBar();

            if (!allactor[i].Actor.IsSummonActor)
            {
                allactor[i].Actor.PVPDispose();
            }
        }
    }

    /// <summary>
    /// 无论战斗胜败，的确定
    /// </summary>
    public void WinOrFailure()
    {
        // Always reports AttackerWin; it is the only result JumpOver can produce.
        CompleteType.Value = PVPCompleteType.AttackerWin;
    }

    private void AttackerComple(PVPCompleteType _pvptype)
    {
        // The None value that ReactiveProperty emits on subscription is ignored, so the result is
        // sent only once CompleteType changes to a real outcome.
        if (_pvptype == PVPCompleteType.None)
        {
            return;
        }
        IAsyncBattleResultData expacker = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncBattleResultData>();

        // Battle data is exported for each attacker team member listed by IAyncArenaTeam, matched
        // by InstId, and sent with the result and the cheat-check data calculated just before.
        List<AsyPlayInfo> team = Singleton<PersistentMgr>.Instance.GetInterface<IAyncArenaTeam>().GetPvpActorInfo(EFighterType.Attacker);

        List<PlayerBattleData> playerBattleData = new List<PlayerBattleData>();

        for (int index = 0; index < team.Count; index++)
        {
            PlayerBattleData _PlayerBattle = expacker.GetExport(team[index].InstId);
            playerBattleData.Add(_PlayerBattle);
        }

        CalculBattleCheatData();

        expacker.Send_GetResult(_pvptype, playerBattleData, battleDataInspector.CheatDataList);
        MsgSender.SendMsg(SendType.PVPOVER);
    }

    #endregion 战斗逻辑

    /// <summary>
    /// 释放任务
    /// </summary>
    void Dispose()
    {
        // Subscriptions are disposed from last to first and the list is then cleared, so a second
        // call finds an empty list.
        for (int i = subscribe.Count - 1; i >= 0; i--)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
    }

    private void CameraUpdateCallBack(float _deltaTimie)
    {
        // The camera stops following as soon as any result is set.
        if (CompleteType.Value != PVPCompleteType.None)
        {
            return;
        }

        if (OrbitFollowCameraCtrl.Instance != null)
        {
            Vector3 pos = Vector3.zero;
            int aliveCount = 0;
            // The camera rig moves to the average x/z position of the living, non-substitute
            // actors while keeping its own height; for example, actors at x=0 and x=4 put it at
            // x=2. The sound manager is moved to the same point.
            BattleMgr.GetAllActorList(allactor);
            for (int i = 0; i < allactor.Count; i++)
            {
                if (!allactor[i].IsDead() && !allactor[i].IsSubstitutionHero)
                {
                    pos += allactor[i].Actor.gameObject.transform.position;
                    aliveCount += 1;
                }
            }
            pos /= aliveCount;

            Vector3 vec = new Vector3(pos.x, OrbitFollowCameraCtrl.Instance.gameObject.transform.position.y, pos.z);
            OrbitFollowCameraCtrl.Instance.gameObject.transform.position = vec;
            SingletonMonoBehaviour<SoundManager>.Instance.gameObject.transform.position = vec;
        }
    }
}

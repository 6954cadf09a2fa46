/*
 * Builds a test dungeon stage. OnInit readies the actor factory, then starts DoLogicLoad, which
 * loads stage data, camera, battle manager, joystick, map, pathfinding and knock curves. It then
 * adds the actors with ids 120 and 260, announces load completion, awaits BattleStart and only
 * then attaches the plot controller. Update also ticks SFXMotionFrameMgr each frame, and OnDestroy
 * clears the player and SFX managers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Stage;

public class HaleTestStage : DungeonStage
{
	protected override void OnInit()
	{
        base.OnInit();

        // ActorGo工厂
        Singleton<ActorGoFactory>.Instance.Initialize();

        // The actor factory is initialized before the loading coroutine starts.
        LoadStage();
	}
    protected override void OnDestroy()
    {
        base.OnDestroy();

        Singleton<PlayerMgr>.Instance.Clear();
        Singleton<SFXMotionFrameMgr>.Instance.Clear();


    }
    public void LoadStage()
    {
        // The override of DoLogicLoad never reads onProgress, so passing null is harmless here.
        StartCoroutine(DoLogicLoad(null));
    }

    protected override void Update()
    {
        base.Update();
        Singleton<SFXMotionFrameMgr>.Instance.Update();

    }

    protected override IEnumerator DoLogicLoad(OnProgress onProgress)
    {
        BulletObjectManager.Instance.Initialize();

        DungeonStage.stageData = StageData.GetRefData(2);
        // The dungeon type is forced to LevelChallenge after the stage row is fetched.
        // AddActorToStage later looks up the attacker team under that same type.
        DungeonStage.stageData.dungeonType = EDungeonType.LevelChallenge;

        PlayerMgr.Instance.Init();

        #region 基本单例初始化
        // The lines below use OrbitFollowCameraCtrl.Instance with no null check. The prefab is
        // instantiated only when no instance exists yet.
        if (OrbitFollowCameraCtrl.Instance == null)
        {
            Instantiate(Resources.Load ("Camera/OrbitCameraCtrl"));
        }
		RefSceneCamera SceneCameraData = RefSceneCamera.GetRefData(7);
        // If camera row 7 is missing, the controller keeps its current destination distance and
        // rotations.
        if (SceneCameraData != null)
        {
            OrbitFollowCameraCtrl.Instance.destDistance = SceneCameraData.Distance;
            OrbitFollowCameraCtrl.Instance.destCameraRotUp = SceneCameraData.RotUp;
            OrbitFollowCameraCtrl.Instance.destCameraRotSide = SceneCameraData.RotSide;
        }
        #endregion

        #region 根据不同战斗类型初始化战斗管理器
        // The battle manager is taken from this object or a parent. Every later AddActor and
        // GetActor call goes through it.
        BattleMgr = GetComponentInParent<BaseBattleManager>();
        #endregion

        #region 创建摇杆预制
        LoadJoyStick();
        #endregion

        // Yielding spreads the loading over frames. DungeonDefine and the map are created one
        // frame later, and the camera adjustment one frame after that.
        yield return null;

        gameObject.AddComponent<DungeonDefine>();
        GameObject.Instantiate(LocalAssetMgr.Instance.Load_Map("TeamComboArea"));

        yield return null;

        #region 计算摄像机初始位置
        AdjustCameraDest();
        #endregion  

        #region 加载寻路数据
        PathFinderData pData = Resources.Load<PathFinderData>("Test/Hale");
        // A missing pathfinding asset only logs a warning, and loading goes on without it.
        if (pData != null)
        {
            PF.PathFinder.Instance.Load_ScriptableObject(pData);
            pData = null;
        }
        else
        {
            CatDebugger.LogWarning("寻路数据不存在！");
        }
        #endregion

        #region 技能关联的Curve资源
        KnockBackSpeedCurve = Resources.Load("Curves/KnockBackSpeedCurve_1", typeof(exTimebasedCurveInfo)) as exTimebasedCurveInfo;
        KnockFlySpeedCurve = Resources.Load("Curves/KnockFlySpeedCurve_202", typeof(exTimebasedCurveInfo)) as exTimebasedCurveInfo;
        KnockFlySpeedCurve_2 = Resources.Load("Curves/KnockFlySpeedCurve_new", typeof(exTimebasedCurveInfo)) as exTimebasedCurveInfo;
        KnockDownSpeedCurve = Resources.Load("Curves/KnockFlySpeedCurve_202", typeof(exTimebasedCurveInfo)) as exTimebasedCurveInfo;
        HitEffectCurve = Resources.Load("Curves/HitEffectCurve", typeof(exTimebasedCurveInfo)) as exTimebasedCurveInfo;
        DeadCurve = Resources.Load<exTimebasedCurveInfo>("Curves/DeadCurve");
        #endregion

		// Actors must exist before the load-finished message and BattleStart, so DoLoadPlayer is
		// awaited first.
		yield return CoDelegator.Coroutine( DoLoadPlayer());

        MsgSender.SendMsg(SendType.DungeonLoadFinished);

        yield return StartCoroutine(BattleStart());

        // PlotController is only assigned once BattleStart has fully finished, so it stays unset
        // throughout loading.
        PlotController = UGUITool.AddMissingComponent<DungeonStagePlotController>(this.gameObject);
        PlotController.Init(this);
    }



    #region 战斗开始
    public IEnumerator BattleStart()
    {
        float waitTime = RefGeneral.GetFloatValue("ShowHeroWaitForSecond",.5f);
        // The hero reveal delay comes from general config and defaults to 0.5 seconds. A zero or
        // negative value skips the wait.
        if (waitTime > 0)
            yield return new WaitForSeconds(waitTime);

        #region 
        Actor mainPlayer = PlayerMgr.Instance.GetMainHero();
        InputCtr.MainPlayer = mainPlayer;

        foreach (TeamMateInfo heroInfo in PlayerMgr.Instance.PlayerInfo.AllHeroList)
        {

            // Any hero with no ActorInfo registered in the battle manager is skipped rather than
            // activated.
            ActorInfo actorInfo = BattleMgr.GetActor((int)heroInfo.InstID);
            if (actorInfo != null)
            {
                actorInfo.Actor.gameObject.SetActive(true);
            }
        }

        Singleton<MobaSkillManager>.Instance.Init();
        Singleton<HitCountMgr>.Instance.Init();
        Singleton<HeadUpNoticeMgr>.Instance.Init();
        Singleton<BattleWinMgr>.Instance.Init();
        // The light manager is optional and only gets its centre point when a valid instance
        // exists.
        if (SingletonMonoBehaviour<MechLightManager>.IsValid())
            SingletonMonoBehaviour<MechLightManager>.Instance.centerPoint = mainPlayer.transform;

        Singleton<UIWindowController>.Instance.CloseUncompressWinsow();

        // The other scenes' windows and the loading window are closed before the battle window
        // opens.
        Singleton<UIWindowController>.Instance.DestroyOtherSeceneWin(WindowEnvironment.Dungeon);
        Singleton<UIWindowController>.Instance.CloseWindow("LoadingWin");

        Singleton<UIWindowController>.Instance.OpenWindowSync("BattleWin");


        #endregion

        #region 英雄出场相关事件派发
        MsgSender.SendMsg(SendType.HeroComeOnTheStage, mainPlayer.ActorData);
        #endregion

        #region 打开摇杆
        // The joystick was created by LoadJoyStick during loading, but it only becomes usable
        // here, once the battle has started.
        _JoyStick.Enable();
        #endregion

        MsgSender.SendMsg(SendType.EnterStage, stageData);

        // 关闭预览界面
        FirstScreen.CloseFirestScreen();
    }
    #endregion

    #region 英雄出场

    public IEnumerator DoLoadPlayer()
    {
        #region 初始化逻辑单例
        List<int> playersList = new List<int>();

        IEnumerator<RefActor> iter = RefActor.GetEnumerator();
        while (iter.MoveNext())
        {
            playersList.Add(iter.Current.Id);
        }

        #endregion

        #region 初始化持久化数据
        PersistentMgr.Instance.Init();
        #endregion

        #region 角色数据计算
        HeroModule.BizHero.Initialize();
        #endregion

        yield return null;

        #region 添加本局战斗英雄到Stage

        // The attacker is added before the defender. Only player-type actors go through the
        // team-capacity check.
        AddActorToStage(120, EFighterType.Attacker);
        AddActorToStage(260, EFighterType.Defencer);

        #endregion
    }



    /// <summary>
    /// Player-type actors first get computed properties and must be accepted by the attacker team;
    /// if AddHero refuses, no actor is created and a warning is logged. Non-player actors are
    /// always created. A nonzero CombinedPartId builds a combined actor; otherwise a normal actor
    /// is built, with a capsule for every type except DefendTower.
    /// </summary>
    public void AddActorToStage(int _actorId, EFighterType _fightType)
    {
        bool isAdd = true;
        

        RefActor currentActor = RefActor.GetRefData(_actorId);

        if (currentActor.ActorType == EActorType.Player)
        {
            HeroModule.BizHero.CalculateProperties(_actorId);
            BattleTeamBiz attackGroupBiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(Singleton<DungeonMgr>.Instance.EDungeonType,EDungeonTeamType.Attacker));
            isAdd = attackGroupBiz.AddHero(_actorId);
        }

        if (isAdd)
        {
            PlayerInfo playerInfo = PlayerMgr.Instance.PlayerInfo;
            int instId = GenerateActorInstId();

            ActorInfo actorInfo = null;
            if (currentActor.CombinedPartId != 0)
            {
                  actorInfo = ActorInfo.CreateCombinedActor(instId, _actorId, true, false, 1);
            }
            else
            {
                bool useCapsule = currentActor.ActorType != EActorType.DefendTower;
                actorInfo = ActorInfo.CreateActor(instId, _actorId, true, useCapsule, 1, null, ActorMatType.InGame);
            }
			// The fighter type is passed both as an int and as the enum.
			BattleMgr.AddActor(actorInfo, (int)_fightType,_fightType);

            actorInfo.InitBattleProperties(-1, -1, -1, -1, false, string.Empty);

            if (currentActor.ActorType == EActorType.DefendTower)
            {
                //塔AI永久开启
                actorInfo.Actor.EnableAIControl(true);
            }
            // Every added actor starts at the world origin with identity rotation, whatever its
            // type.
            actorInfo.Actor.Position =  Vector3.zero;
            actorInfo.Actor.transform.rotation = Quaternion.identity;
            actorInfo.Actor.gameObject.SetActive(true);

            UGUITool.AddMissingComponent<ControledActorAI>(actorInfo.Actor).InitAICtrl();
            actorInfo.Actor.GetComponent<SFXEventHelper>().DrawSweapPoint = true;

            // A player attacker's role follows the attacker team's HeroList count. A count of 1
            // makes it the leader, while 2 or 3 store it as second or third hero under AI follow
            // control. A larger count gives no role. Every other actor is marked IsNonecaptain.
            if (currentActor.ActorType == EActorType.Player && _fightType == EFighterType.Attacker)
            {
                playerInfo.AddTeamHero(new TeamMateInfo(actorInfo));
                System.Collections.Generic.List<int> heroInfoList = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker)).HeroList;

                if (heroInfoList.Count == 1)
                {
                    playerInfo.SetLeaderHero(instId);
                }
                else if (heroInfoList.Count == 2)
                {
                    playerInfo.SecondHero = new TeamMateInfo(actorInfo);
					//当前英雄为跟随模式
					actorInfo.Actor.EnableAIControl(true);
                }
                else if (heroInfoList.Count == 3)
                {
                    playerInfo.ThirdHero = new TeamMateInfo(actorInfo);
					//当前英雄为跟随模式
					actorInfo.Actor.EnableAIControl(true);
                }
            }
            else
            {
                actorInfo.Actor.AI.IsNonecaptain = true;
            }
        }
        else
        {
            CatDebugger.LogWarning("所添加的英雄数量已经超过限定数量，无法再添加！");
        }
    }
    #endregion

    #region 测试运行对象
    public void RefreshMonsterSpecialShow()
    {
        // Spawns unit 1594 as a monster for testing.
        RefreshMonster(1594, EFighterType.Defencer);
    }

    ActorInfo RefreshMonster(int _unitId, EFighterType _fighterType = EFighterType.Defencer, bool _active = true)
    {
        // Nothing spawns once the stage is completed or when the unit row is missing; both cases
        // return null.
        if (IsCompleted.Value)
        {
            return null;
        }

        UnitData refGenerator = UnitData.GetRefData(_unitId);

        if (refGenerator == null)
        {
            return null;
        }

        ActorInfo mob = GenerateMonster(refGenerator, _active);

         if (RefreshMonster(mob, _fighterType))
            return mob;

        mob.Destroy();

        return null;
    }

    ActorInfo GenerateMonster(UnitData _refGenerate, bool _active = true)
    {
        if (_refGenerate == null)
        {
            return null;
        }

        // The spawn position and rotation are copied from the unit data.
        Vector3 position = new Vector3(_refGenerate.Position.x, _refGenerate.Position.y, _refGenerate.Position.z);
        Vector3 eulerAngles = new Vector3(_refGenerate.EulerAngles.x, _refGenerate.EulerAngles.y, _refGenerate.EulerAngles.z);

        ActorInfo mob = CreateMob(_refGenerate, _active);

        if (mob == null)
        {
            return null;
        }

        // UserData keeps the UnitData so that RefreshMonster(ActorInfo) can read the fighter type
        // back from it.
        mob.UserData = _refGenerate;

        mob.ActorType = _refGenerate.Actortype;

        Transform trans = mob.Actor.transform;
        trans.position = position;
        // Transform.Rotate adds these Euler angles in local space to the mob's current rotation
        // rather than setting it outright.
        trans.Rotate(eulerAngles);

        return mob;
    }

    bool RefreshMonster(ActorInfo _mob, EFighterType _fighterType = EFighterType.Defencer)
    {
        UnitData unitdata = _mob.UserData as UnitData;

        // Registration uses the fighter type stored on the UnitData.
        BattleMgr.AddActor(_mob, (int)unitdata.FighterType,unitdata.FighterType);

        _mob.InitBattleProperties(-1, -1, -1, -1, false, string.Empty);

        // The mob is only activated when it is currently inactive.
        if (!_mob.Actor.gameObject.activeSelf)
            _mob.Actor.gameObject.SetActive(true);

        return true;
    }
    #endregion
}

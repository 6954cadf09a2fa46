/*
 * Runs the guild square scene. It loads navigation and environment data, opens the scene window,
 * places the configured buildings, spawns up to ten online guild members as wandering characters
 * with name tags, and creates the controllable hero. On each frame where the hero has moved, it
 * finds the first building whose response range holds the hero and sends an enter or leave message
 * when that changes. Clicking a building starts a walk to its stand point through
 * StartTracingStand, and Update stops the hero on arrival. GuildStageBuilding holds one building's
 * position, range and name tag, all read from config.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PF;
using UnityEngine.UI;

public class GuildStage : DungeonStage
{
    /// <summary>
    /// 广场的NPC和玩家实例化ID映射字典
    /// </summary>
    Dictionary<int, GuildStagePlayer> m_InstanceIdToGuildPlayer = new Dictionary<int, GuildStagePlayer>();

	/// <summary>
	/// 广场上的NPC引导玩家列表
	/// </summary>
	List<GuildStagePlayer> m_GuildPlayerList = new List<GuildStagePlayer>();

    /// <summary>
    /// 建筑物ID映射建筑物类
    /// </summary>
    Dictionary<int, GuildStageBuilding> m_IdToGuildBuilding = new Dictionary<int, GuildStageBuilding>();

    /// <summary>
    /// 建筑列表
    /// </summary>
    List<GuildStageBuilding> m_GuildBuildingList = new List<GuildStageBuilding>();

    /// <summary>
    /// Holds the buildings whose config marks them as path nodes. RequestTestPosition picks
    /// wandering targets from their stand points, so this list must not be empty while any
    /// wandering character exists.
    /// </summary>
    List<GuildStageBuilding> m_PathGuildBuildingList = new List<GuildStageBuilding>();

    /// <summary>
    /// 此刻靠近的角色编号
    /// </summary>
    int m_CurrentCloseToBuidlingId;

    /// <summary>
    /// 上一次的玩家位置
    /// </summary>
    Vector3 m_RecordPlayerPosition;

    /// <summary>
    /// Filled in DoLoadStage and used there to list the guild members.
    /// </summary>
    private IGuildData _guildData;

    /// <summary>
    /// 建筑物列表
    /// </summary>
    private int[] m_buildingId = new int[] { 1000, 1001, 1002, 1003, 1004, 1005, 1006, 1007, 1008 };
	/// <summary>
	/// 打开界面
	/// </summary>
	private GuildSceneWin guildSceneWin;

    /// <summary>
    /// 名字池
    /// </summary>
    private exObjectPool<GameObject> m_NameGoPool;

    /// <summary>
    /// 需要跟踪至站位点
    /// </summary>
    private bool m_StartTracingStand = false;

    /// <summary>
    /// 追踪站位坐标
    /// </summary>
    private Vector3 m_TracingStandPosition;

    /// <summary>
    /// 追踪编号
    /// </summary>
    private int m_TracingBuildId;

    /// <summary>
    /// 用于发送消息的参数
    /// </summary>
    private object[] m_CacheParam = new object[1];

    /// <summary>
    /// Filled in DoLoadStage. Its StageType is read later in the fight info callback.
    /// </summary>
    private GuildCompetitionModel competitionModel;

    /// <summary>
    /// This field is static, so every instance of the stage shares it. OnInit creates and starts it
    /// only while the field is null, and OnDestroy stops it with a fade-out.
    /// </summary>
    private static FMOD.Studio.EventInstance AmbientSoundEvent;

    protected override void OnInit()
    {
        base.OnInit();
        // Pool for the floating name tags. Its get and release callbacks do nothing, and
        // RequestNameGo adds new tags to it on demand.
        m_NameGoPool = new exObjectPool<GameObject>(OnNameGoGet, OnNameGoRelease);
        m_InstanceIdToGuildPlayer.Clear();
        m_GuildPlayerList.Clear();
        m_IdToGuildBuilding.Clear();
        m_GuildBuildingList.Clear();
        m_PathGuildBuildingList.Clear();
        SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic(RefMusic.GetStringValue("music_cloud", string.Empty));
        SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic(RefMusic.GetStringValue("music_ship", string.Empty));

        if (AmbientSoundEvent == null)
        {
            AmbientSoundEvent = FMODUnity.RuntimeManager.CreateInstance("snapshot:/ambience_off");
            AmbientSoundEvent.start();
        }
    }

    /// <summary>
    /// Does nothing until a main hero exists. Wandering characters update on every frame, but
    /// building proximity and stand tracing are checked only on frames where the hero's position
    /// differs from the last recorded one.
    /// </summary>
    protected override void Update()
    {
        Player mainHero = PlayerMgr.Instance.GetMainHero();
        if (mainHero == null)
        {
            return;
        }

        //NPC引导玩家具体逻辑在这里
        for (var i = m_GuildPlayerList.Count - 1; i >= 0; --i)
        {
            m_GuildPlayerList[i].Update();
        }

        int nowCloseToBuildingId = -1;
        //监测玩家是否靠近建筑
        if (m_RecordPlayerPosition != PlayerMgr.Instance.GetMainHero().Position)
        {
            m_RecordPlayerPosition = PlayerMgr.Instance.GetMainHero().Position;
            // The first building in list order that holds the hero wins. Squared distance is
            // compared with the squared range: with a range of 3 the threshold is 9, so a hero 2.5
            // away (6.25) counts as close.
            for (int i = 0; i < m_GuildBuildingList.Count; i++)
            {
                float distSqure = Vector3.SqrMagnitude(m_GuildBuildingList[i].BuildPosition - m_RecordPlayerPosition);
                if (distSqure < m_GuildBuildingList[i].SqrtResponRange)
                {
                    nowCloseToBuildingId = m_GuildBuildingList[i].BuildingId;
                    break;
                }
            }
            if (nowCloseToBuildingId != -1)
            {
                // Messages go out only when the nearby building changes, not on every frame spent
                // inside its range. The open message also fires when this building is the one
                // being traced to.
                if (m_CurrentCloseToBuidlingId != nowCloseToBuildingId)
                {
                    m_CurrentCloseToBuidlingId = nowCloseToBuildingId;
                    
                    m_CacheParam[0] = m_CurrentCloseToBuidlingId;
                    MsgSender.SendMsg(SendType.GuildSceneCloseToBuilding, m_CacheParam);
                    if (m_StartTracingStand && m_TracingBuildId == m_CurrentCloseToBuidlingId)
                    {
                        MsgSender.SendMsg(SendType.GuildSceneCloseToBuildingOpen, m_CacheParam);
                    }
                }
            }
            else if (m_CurrentCloseToBuidlingId != -1)
            {
                m_CurrentCloseToBuidlingId = -1;
                MsgSender.SendMsg(SendType.GuildSceneLeaveBuilding, null);
            }

            if (m_StartTracingStand)
            {
                // The arrival threshold of 0.05 is a squared distance, about 0.22 units. On
                // arrival the hero is made to stand, and tracing is also dropped once the hero's
                // path finding is turned off.
                float distSquare = Vector3.SqrMagnitude(m_TracingStandPosition - mainHero.Position);
                if (distSquare < 0.05f)
                {
                    mainHero.PushAct(ActionCmd.Stand());
                    m_StartTracingStand = false;
                }

                if (!mainHero.UsePathFinding)
                {
                    m_StartTracingStand = false;
                }
            }
        }
    }

    /// <summary>
    /// Runs after every Update, so wandering characters are snapped to the ground after their
    /// movement this frame.
    /// </summary>
    void LateUpdate()
    {
        //LateUpdate寻路脚底贴地
        for (var i = m_GuildPlayerList.Count - 1; i >= 0; --i)
        {
            m_GuildPlayerList[i].LateUpdate();
        }
    }

    protected override void DoPreLoad(OnProgress onProgress)
    {
        // Pre-creates the scene window during preload. DoLoadStage later opens it synchronously.
        base.DoPreLoad(onProgress);

        UIWindowController.Instance.PreCreateWins("GuildSceneWin");
    }

    /// <summary>
    /// Waits one frame, then builds the stage before the hero. DoLoadStage fills the path node list
    /// that the wandering characters need for their positions. The hero must exist before the
    /// camera roam, the load-finished message and the input hand-over.
    /// </summary>
    protected override IEnumerator DoLogicLoad(OnProgress onProgress)
    {
        yield return null;

        DoLoadStage();

        //创建角色入场特效
        GameObject.Instantiate(LocalAssetMgr.Instance.Load_Map("TeamComboArea"));

        PlayerMgr.Instance.Init();

        // A camera controller is loaded from resources only if none exists. The clone suffix is
        // stripped from its name only when a scene camera config exists.
        if (OrbitFollowCameraCtrl.Instance == null)
        {
            GameObject.Instantiate(Resources.Load("Camera/OrbitCameraCtrl"));
        }

        RefSceneCamera refCamera = RefSceneCamera.GetRefData(DungeonStage.stageData.Id);
        if (refCamera != null)
        {
            OrbitFollowCameraCtrl.Instance.destDistance = refCamera.Distance;
            OrbitFollowCameraCtrl.Instance.destCameraRotUp = refCamera.RotUp;
            OrbitFollowCameraCtrl.Instance.destCameraRotSide = refCamera.RotSide;
            OrbitFollowCameraCtrl.Instance.name = OrbitFollowCameraCtrl.Instance.name.Replace("(Clone)", string.Empty);
        }

        //加载摇杆
        LoadJoyStick();
        //加载玩家
        DoLoadPlayer();
        //相机运镜
        DoDungeonCameraRoam();

        MsgSender.SendMsg(SendType.DungeonLoadFinished);

        //接管输入逻辑控制权
        Player player = PlayerMgr.Instance.GetMainHero();
        this.InputCtr.MainPlayer = player;

        JoyStick.Enable();

        MsgSender.SendMsg(SendType.EnterStage, DungeonStage.challenge);
    }

    /// <summary>
    /// Navigation data comes from guideDataName when it is set, otherwise from the scene name. A
    /// missing asset only logs a warning and loading goes on.
    /// </summary>
    void DoLoadStage()
    {
        //寻路数据
        string navDataResName = DungeonStage.stageData.sceneName;
        if (!string.IsNullOrEmpty(DungeonStage.stageData.guideDataName))
        {
            navDataResName = DungeonStage.stageData.guideDataName;
        }
        PathFinderData navData = LocalAssetMgr.Instance.Load_DungeonNavData(navDataResName);
        if (navData != null)
        {
            PathFinder.Instance.Load_ScriptableObject(navData);
            navData = null;
        }
        else
        {
            CatDebugger.LogWarning(navDataResName + "寻路数据不存在！");
        }

        if (!string.IsNullOrEmpty(DungeonStage.stageData.EnvironmentAreaName))
        {
            //环境盒子
            GameObject environment = Instantiate(LocalAssetMgr.Instance.Load_EnvironmentArea(DungeonStage.stageData.EnvironmentAreaName));
            // The environment box is named after its config entry and placed at the origin, with
            // unit scale and no rotation.
            environment.name = DungeonStage.stageData.EnvironmentAreaName;
            environment.transform.localPosition = Vector3.zero;
            environment.transform.localScale = Vector3.one;
            environment.transform.localEulerAngles = Vector3.zero;
            if (environment == null)
            {
                CatDebugger.LogWarning("环境盒子预制体不存在！");
            }
        }

        GuildSceneWinBiz guildSceneWinBiz = new GuildSceneWinBiz();
		// Opened synchronously because each building created below is given this window's biz.
		guildSceneWin = (GuildSceneWin)UIWindowController.Instance.OpenWindowSync("GuildSceneWin", guildSceneWinBiz);

        competitionModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildCompetitionModel>(); 
        // The flag is cleared right after the query is sent, so one request leads to one automatic
        // jump. The answer arrives in RequestQueryGuildFightInfoCallback.
        if (competitionModel.IsAuToNavigation)
        { 
            //请求玩家公会战信息，如果未身在战斗阶段，跳转到对应战斗界面，若身在战场，等回复关闭界面后跳转 
            competitionModel.QueryGuildFightInfo(RequestQueryGuildFightInfoCallback);
            competitionModel.IsAuToNavigation = false;
        }

        // Every configured building goes into the list and the id map. Dictionary.Add throws on a
        // repeated key, so the id array must hold unique ids.
        for (int i = 0; i < m_buildingId.Length; i++)
        {
            GuildStageBuilding building = new GuildStageBuilding(m_buildingId[i], guildSceneWin.m_Biz);
            if (building.IsPathNode != 0)
            {
                m_PathGuildBuildingList.Add(building);
            }
            m_GuildBuildingList.Add(building);
            m_IdToGuildBuilding.Add(m_buildingId[i], building);
        }

        _guildData = PersistentMgr.Instance.GetInterface<IGuildData>();
        List<int> guildMemberIds = _guildData.GetAllGuildMember();
        GuildMember guildMember;
        // Counts the wandering characters actually created, not the members checked. Skipped
        // members don't use up the limit, and the loop stops once ten characters exist.
        int iterator = 0;
        for (int i = 0; i < guildMemberIds.Count; i++)
        {
            if (iterator > 9)//现在广场会员个数只显示10个
            {
                break;
            }

            guildMember = _guildData.GetGuildMemberData(guildMemberIds[i]);

            //过滤掉自己
            if (guildMember.PlayerId == CharacterMgr.Instance.PlayerId.Value)
            {
                continue;
            }

            //过滤掉不在线玩家
            if (guildMember.LastOnLineTime != 0)
            {
                continue;
            }

            // Members without a positive hero id get no character and no name tag.
            if (guildMember.HeroId > 0)
            {
                GuildStagePlayer guildStagePlayer = new GuildStagePlayer(this, guildMember.HeroId);
                m_InstanceIdToGuildPlayer.Add(guildStagePlayer.instanceId, guildStagePlayer);
                m_GuildPlayerList.Add(guildStagePlayer);

                // Each name tag follows the character's head mount point one unit higher. It sits
                // under the 3D UI root and shows the member's level and name.
                GameObject go = RequestNameGo();
                FollowGameObject playerLevelAndName = UGUITool.AddMissingComponent<FollowGameObject>(go);
                playerLevelAndName.followObj = guildStagePlayer.HeadMountPoint;
                playerLevelAndName.offset = new Vector3(0, 1.0f, 0);
                Transform root = UI3DWidgetManager.GetRoot(go).transform;
                go.transform.SetParent(root);
                go.transform.localScale = Vector3.one;
                Text txtLevel = UGUITool.GetChildControl<Text>(go, "Txt_Level");
                Text txtName = UGUITool.GetChildControl<Text>(go, "Txt_Name");
                txtLevel.text = guildMember.Level.ToString();
                txtName.text = guildMember.PlayerName;
                go.SetActive(true);
                iterator++;
            }
        }
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowBuildingName();

        EnvironmentMgr.Instance.Init();
    }

    /// <summary>
    /// 加载玩家
    /// </summary>
    protected void DoLoadPlayer()
    {
        //创建主角
        BattleTeamBiz battleTeamBiz = BattleTeamMgr.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker));
        // Uses the first hero of the attacker team for the level challenge dungeon. An empty team
        // or a non-positive id falls back to a fixed actor id.
        int heroActorId = battleTeamBiz.HeroList.Count <= 0 ? 0 : battleTeamBiz.HeroList[0];
        if (heroActorId <= 0)
        {
            heroActorId = 111; //default Test Hero
        }

        PlayerInfo playerInfo = PlayerMgr.Instance.PlayerInfo;

        RefActor refRole = RefActor.GetRefData(heroActorId);
        int instId = GenerateActorInstId();
        // The hero is created at the stage's configured spawn point with AI control off, player
        // and mob layers, group 1 and the attacker role.
        ActorInfo actorInfo = ActorInfo.CreateActor(instId, heroActorId, true);
        PreLoadAllSkillHitEvent(actorInfo.Refdata);
        actorInfo.InitBattleProperties(-1, -1, -1, -1, false, string.Empty);
        actorInfo.Position = DungeonStage.stageData.playerPosition;
        actorInfo.Actor.EnableAIControl(false);
        actorInfo.Actor.InitActorLayer(Layer.PlayerLayer, Layer.MobLayer);
        actorInfo.GroupID = 1;
        actorInfo.FighterType = EFighterType.Attacker;

        MsgSender.SendMsg(SendType.ActorCreate, new object[] { actorInfo });

        OrbitFollowCameraCtrl.Instance.SetTraceTarget(actorInfo.Actor.transform);
        OrbitFollowCameraCtrl.Instance.Apply();

        //到这里，英雄才正式进入了team实体
        playerInfo.AddTeamHero(new TeamMateInfo(actorInfo));
        playerInfo.SetLeaderHero(instId); //设为队长（可以操作的主角）
    }

    /// <summary>
    /// Does nothing when the query failed. Apply and rank stages open the war list window, and
    /// fight and result stages open the battle prepare window, each with a biz built from null. Any
    /// other stage type opens nothing.
    /// </summary>
    private void RequestQueryGuildFightInfoCallback(bool _ok)
    {
        if (_ok)
        {
            GuildCompetitionApplicantBiz _biz;
            GuildCompetitionBattlePrepareBiz _bizBattlePrepare;

            switch (competitionModel.StageType)
            {
                case (GuildStageType.ApplyInfo):
                case (GuildStageType.RankList):
                    //活动阶段为报名阶段，打开报名界面
                    _biz = new GuildCompetitionApplicantBiz(null);
                    UIWindowController.Instance.OpenWindow("GuildWarListWin", _biz);
                    break;
                case (GuildStageType.FightInfo):
                case (GuildStageType.FightResult):
                     //活动阶段为战斗阶段，打开战斗部署界面
                    _bizBattlePrepare = new GuildCompetitionBattlePrepareBiz(null);
                    UIWindowController.Instance.OpenWindow("GuildWarPrepareWin", _bizBattlePrepare);
                    break;
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Destroys each building's name tag, then empties the path node list and clears the player
        // manager.
        for (int i = 0; i < m_GuildBuildingList.Count; i++)
        {
            m_GuildBuildingList[i].Destroy();
        }
        m_PathGuildBuildingList.Clear();
        PlayerMgr.Instance.Clear();

        guildSceneWin = null;

        if (AmbientSoundEvent != null)
        {
            AmbientSoundEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }
    }

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so each path node's stand point
    /// has an equal chance. The list must not be empty.
    /// </summary>
    public UnityEngine.Vector3 RequestTestPosition()
    {
        return m_PathGuildBuildingList[UnityEngine.Random.Range(0, m_PathGuildBuildingList.Count)].StandPosition;
    }

    /// <summary>
    /// If the hero is already inside the requested building's range, the open message is sent and
    /// the hero stands at once. Otherwise the target is stored, and Update finishes the approach
    /// and stops the hero there.
    /// </summary>
    public void StartTracingStand(int buildingId, Vector3 position)
    {
        if (m_CurrentCloseToBuidlingId != -1)
        {
            if (buildingId == m_CurrentCloseToBuidlingId)
            {
                m_CacheParam[0] = m_CurrentCloseToBuidlingId;
                MsgSender.SendMsg(SendType.GuildSceneCloseToBuildingOpen, m_CacheParam);
                PlayerMgr.Instance.GetMainHero().PushAct(ActionCmd.Stand());
                m_StartTracingStand = false;
                return;
            }
        }
        m_StartTracingStand = true;
        m_TracingStandPosition = position;
        m_TracingBuildId = buildingId;
    }

    /// <summary>
    /// 切换主角色
    /// </summary>
    /// <param name="actorId"></param>
    public void SwitchMainPlayer(int actorId)
    {
        // Replaces the hero in place. The old actor is reported dead, removed from the team and
        // destroyed. A new actor for actorId is then created at the same position with the same
        // setup as DoLoadPlayer, except for skill hit preloading. Input, camera and team head icon
        // are then pointed at the new actor, and the icon change window is closed.
        Player player = PlayerMgr.Instance.GetMainHero();
        Vector3 position = player.Position;
        PlayerInfo playerInfo = PlayerMgr.Instance.PlayerInfo;

        MsgSender.SendMsg(SendType.ActorDead, new object[] { player.ActorData });
        playerInfo.DelTeamHero(player.InstId);
        player.DestroyObject();
        RefActor refRole = RefActor.GetRefData(actorId);
        int instId = GenerateActorInstId();
        ActorInfo actorInfo = ActorInfo.CreateActor(instId, actorId, true);
        actorInfo.InitBattleProperties(-1, -1, -1, -1, false, string.Empty);
        actorInfo.Position = position;
        actorInfo.Actor.EnableAIControl(false);
        actorInfo.Actor.InitActorLayer(Layer.PlayerLayer, Layer.MobLayer);
        actorInfo.GroupID = 1;
        actorInfo.FighterType = EFighterType.Attacker;

        MsgSender.SendMsg(SendType.ActorCreate, new object[] { actorInfo });

        playerInfo.AddTeamHero(new TeamMateInfo(actorInfo));
        playerInfo.SetLeaderHero(instId);
        InputCtr.MainPlayer = actorInfo.Actor;
        OrbitFollowCameraCtrl.Instance.SetTraceTarget(actorInfo.Actor.transform);
        Singleton<CharacterMgr>.Instance.ChangeTeamHeadIcon(actorId);

        Singleton<UIWindowController>.Instance.CloseWindow("TeamIconChangeWin", true);
    }

    /// <summary>
    /// A new tag is instantiated only when the pool has no idle one, and it is handed to the pool
    /// first. So every returned tag comes out through the pool's Get.
    /// </summary>
    public GameObject RequestNameGo()
    {
        if (m_NameGoPool.countInactive == 0)
        {
            GameObject go = Instantiate(LocalAssetMgr.Instance.Load_UIPrefab("PlayerName", false, true));
            m_NameGoPool.DirectCreate(go);
        }
        return m_NameGoPool.Get();
    }

    /// <summary>
    /// Gives a tag back to the pool. The release callback is empty, so the tag object itself is
    /// left as it is here.
    /// </summary>
    public void ReleaseNameGo(GameObject go)
    {
        m_NameGoPool.Release(go);
    }

    void OnNameGoGet(GameObject go)
    {

    }

    void OnNameGoRelease(GameObject go)
    {

    }

    /// <summary>
    /// In the editor, draws a yellow circle around each building's position with its response range
    /// as the radius.
    /// </summary>
    void OnDrawGizmos()
    {
        for (int i = 0; i < m_GuildBuildingList.Count; i++)
        {
            exStaticDebugger.DrawCircle(Quaternion.identity, m_GuildBuildingList[i].BuildPosition, m_GuildBuildingList[i].RespondRange, Color.yellow);
        }
    }
}

/// <summary>
/// One square building built from its RefGuildBuilding config: the scene object, a name tag whose
/// click starts a walk, and the position and range values that GuildStage reads.
/// </summary>
public class GuildStageBuilding
{
    private Vector3 m_StandPosition;
    private Vector3 m_BuildingPosition;
    private float m_RespondRange;
    /// <summary>
    /// Holds the response range times itself, so GuildStage can compare it directly with squared
    /// distances.
    /// </summary>
    private float m_SqrtResponRange;
    public float RespondRangeSqrt;
    private int m_BuildingId;
    private int isPathNode;
    private GameObject m_Performer;
    private GuildBuildingNameCtrl guildBuildingNameCtrl;
    private GuildSceneWinBiz guildSceneWinBiz;

    public GuildStageBuilding(int buildingId, GuildSceneWinBiz biz)
    {
        m_BuildingId = buildingId;
        guildSceneWinBiz = biz;
        RefGuildBuilding refGuildBuilding = RefGuildBuilding.GetRefData(m_BuildingId);
        if (!string.IsNullOrEmpty(refGuildBuilding.prefabName))
        {
            m_Performer = GameObject.Instantiate(LocalAssetMgr.Instance.Load_Guild(refGuildBuilding.prefabName));
            m_Performer.transform.position = refGuildBuilding.buildingPos;
            m_Performer.SetActive(true);
            // The config's child name must exist in the prefab, because the result of Find is used
            // directly.
            GameObject go = m_Performer.transform.Find(refGuildBuilding.ChildGoName).gameObject;
            SFXPlay.Instance.Play(go, refGuildBuilding.Effect);
        }
        else
        {
            // Without a prefab name, a plain cube of size 2 is created and left at the origin.
            // BuildPosition still comes from the config.
            m_Performer = GameObject.CreatePrimitive(PrimitiveType.Cube);
            m_Performer.transform.localScale = Vector3.one * 2;
        }
        m_StandPosition = refGuildBuilding.standPos;
        m_RespondRange = refGuildBuilding.buildRespondRange;
        m_BuildingPosition = refGuildBuilding.buildingPos;
        m_SqrtResponRange = m_RespondRange * m_RespondRange;
        isPathNode = refGuildBuilding.isPathNode;
        GameObject nameGo = GameObject.Instantiate(LocalAssetMgr.Instance.Load_UIPrefab("GuildBuildingNameCtrl", false, true));
        nameGo.transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.buildingNameContainer.transform);
        nameGo.transform.localScale = Vector3.one;
        nameGo.SetActive(true);
        guildBuildingNameCtrl = UGUITool.AddMissingComponent<GuildBuildingNameCtrl>(nameGo);
        // The name tag follows a child named MountPoint if the object has one, otherwise the
        // object's root.
        Transform prevGoPoint = m_Performer.transform.Find("MountPoint");
        if (prevGoPoint == null)
        {
            prevGoPoint = m_Performer.transform;
        }
        guildBuildingNameCtrl.Init(GameMessage.GetLang(refGuildBuilding.buildName), prevGoPoint.transform, OnClickBuildingEvent);
    }

    public Vector3 StandPosition
    {
        get
        {
            return m_StandPosition;
        }
    }

    public Vector3 BuildPosition
    {
        get
        {
            return m_BuildingPosition;
        }
    }

    public float RespondRange
    {
        get
        {
            return m_RespondRange;
        }
    }

    public float SqrtResponRange
    {
        get
        {
            return m_SqrtResponRange;
        }
    }

    public int BuildingId
    {
        get
        {
            return m_BuildingId;
        }
    }

    public int IsPathNode
    {
        get { return isPathNode; }
    }

    /// <summary>
    /// Makes the hero run with path finding toward the stand point. It also tells the scene biz
    /// which building and point are being traced, and opens that building's function window.
    /// </summary>
    void OnClickBuildingEvent()
    {
        RefGuildBuilding refGuildBuilding = RefGuildBuilding.GetRefData(m_BuildingId);
        Player player = PlayerMgr.Instance.GetMainHero();
        player.UsePathFinding = true;
        player.MoveSpeed = player.RunSpeed;
        player.NormalizeSpeed = player.RunSpeed;
        player.TrackingTargetPosition(refGuildBuilding.standPos);
        guildSceneWinBiz.TracingPosition(m_BuildingId, refGuildBuilding.standPos);
        guildSceneWinBiz.OpenFunctionWin(refGuildBuilding.id);
    }

    /// <summary>
    /// Destroys only the name tag object. The reference is cleared, so a second call does nothing.
    /// </summary>
    public void Destroy()
    {
        if (guildBuildingNameCtrl != null)
        {
            GameObject.Destroy(guildBuildingNameCtrl.gameObject);
            guildBuildingNameCtrl = null;
        }
    }
}

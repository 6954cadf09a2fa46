/*
 * Loads a dungeon stage for movement testing. LoadMovingTest looks up the stage by id, stores it
 * and its challenge record in static fields, and starts the stage manager's scene load.
 * DoLogicLoad then loads navigation, ground material and free-fall data under one scene key. It
 * sets up the environment, the camera and the joystick, reporting progress at 85 and 88. The
 * player hero is created inactive with AI control off. BattleBegin then activates the team heroes,
 * initializes the battle managers and UI, and enables the joystick.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PF;

public class MovingTestStage : DungeonStage
{
    protected override void OnInit()
    {
        // Initialized here and destroyed in OnDestroy, so the factory lives exactly as long as
        // this stage.
        Singleton<ActorGoFactory>.Instance.Initialize();
        // DoLogicLoad uses this reference first, to switch to the stage's default space-time type.
        m_TimeShiftManager = Object.FindObjectOfType<TimeShiftManager>();
    }

    protected override void OnDestroy()
    {
        Singleton<ActorGoFactory>.Instance.Destroy();
        m_TimeShiftManager = null;
    }

    protected override void DoOnSceneLoadEnd()
    {


    }
    protected override IEnumerator DoLogicLoad(OnProgress onProgress)
    {
        // With no stage data the coroutine ends at once, loading nothing, reporting no progress
        // and never sending DungeonLoadFinished.
        if (null != stageData)
        {
            this.m_TimeShiftManager.TimeShift_Playing(stageData.DefaultSpaceTimeType, false);

            //加载寻路数据
            string s_scenename = stageData.sceneName;
            // guideDataName replaces the scene name as the key for all three data assets; for
            // example sceneName "A" with guideDataName "B" loads "B", "B_material" and
            // "B_freefall".
            if (!string.IsNullOrEmpty(stageData.guideDataName))
            {
                s_scenename = stageData.guideDataName;
            }

            PathFinderData navdata = Singleton<LocalAssetMgr>.Instance.Load_DungeonNavData(s_scenename);
            // Missing navigation data only logs a warning and loading continues.
            if (null != navdata) // 如果不存在，则跳过
            {
                PathFinder.Instance.Load_ScriptableObject(navdata);
                navdata = null;
            }
            else
            { CatDebugger.LogWarning(s_scenename + "寻路数据不存在！"); }

            _material_graph = UGUITool.AddMissingComponent<MaterialGraph>(this.transform);
            MaterialData meterial = Singleton<LocalAssetMgr>.Instance.Load_DungeonGroundMeterialData(s_scenename + "_material");
            if (null != meterial)
            {
                _material_graph.LoadSTO(meterial);//gizmos时查找graph要用
                meterial = null;
            }
            else
            { CatDebugger.LogWarning(s_scenename + "_material - 地表材质数据不存在！"); }


            __free_fall_info = UGUITool.AddMissingComponent<FreeFallInfo>(this.transform);
            FreeFallData freefalldata = Singleton<LocalAssetMgr>.Instance.Load_DungeonFreeFallData(s_scenename + "_freefall");
            if (null != freefalldata)
            {
                __free_fall_info.LoadSTOForGame(freefalldata);
                freefalldata = null;
            }
            else
            { CatDebugger.LogWarning(s_scenename + "_freefall - 悬崖多边形判定数据不存在！"); }

            // The team combo area prefab is instantiated on every load, whatever the stage data
            // says.
            GameObject.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_Map("TeamComboArea"));
            if (!string.IsNullOrEmpty(stageData.EnvironmentAreaName))
            {
                // The environment area is optional and only created when a name is set. It is
                // placed at the origin with unit scale and no rotation, and named after the area
                // instead of keeping the "(Clone)" suffix.
                GameObject box = Object.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_EnvironmentArea(stageData.EnvironmentAreaName));
                box.name = stageData.EnvironmentAreaName;
                box.transform.localPosition = Vector3.zero;
                box.transform.localScale = Vector3.one;
                box.transform.localEulerAngles = Vector3.zero;
                if (null == box)
                {
                    CatDebugger.LogWarning("环境盒子预制体不存在！");
                }
            }
            // Runs after the environment area prefab is instantiated.
            Singleton<EnvironmentMgr>.Instance.Init();
            onProgress(85);
            // Yields one frame between the scene data and the player/camera setup.
            yield return null;

            //初始化玩家和阵型管理器
            Singleton<PlayerMgr>.Instance.Init();

            // The camera controller prefab is instantiated from Resources only when no instance
            // exists yet; the camera data below is written through Instance.
            if (OrbitFollowCameraCtrl.Instance == null)
            {
                GameObject.Instantiate(Resources.Load("Camera/OrbitCameraCtrl"));
            }

            //加载场景摄像机数据
            RefSceneCamera rsc = RefSceneCamera.GetRefData(stageData.Id);
            // Without a camera entry for this stage id, the camera keeps the prefab's distance and
            // rotations and its "(Clone)" name.
            if (rsc != null)
            {
                OrbitFollowCameraCtrl.Instance.destDistance = rsc.Distance;
                OrbitFollowCameraCtrl.Instance.destCameraRotUp = rsc.RotUp;
                OrbitFollowCameraCtrl.Instance.destCameraRotSide = rsc.RotSide;
                // The test scripts look this object up with GameObject.Find("OrbitCameraCtrl"),
                // which only matches once "(Clone)" is removed.
                OrbitFollowCameraCtrl.Instance.name = OrbitFollowCameraCtrl.Instance.name.Replace("(Clone)", string.Empty);
            }

            // BattleMgr is taken from a parent object and is used by DoLoadPlayer and BattleBegin.
            BattleMgr = GetComponentInParent<BaseBattleManager>();
            Singleton<BulletObjectManager>.Instance.Initialize();
            LoadJoyStick();

            ///摄像机视角
            AdjustCameraDest();
            //摄像机位置初始化
            InitCameraSpeed();

            //加载玩家 - Player
            yield return StartCoroutine(DoLoadPlayer());
            onProgress(88);

            DoDungeonCameraRoam();

            // Sent only after the player is loaded, the battle has begun and the camera roam has
            // started.
            MsgSender.SendMsg(SendType.DungeonLoadFinished);
            yield return null;
        }
    }

    private IEnumerator DoLoadPlayer()
    {
        //加载玩家
        List<int> roles = new List<int>();
        IEnumerator<RefActor> item = RefActor.GetEnumerator();
        while (item.MoveNext())
        {
            roles.Add(item.Current.Id);
        }

        // These managers are initialized and a frame passes before the hero is created.
        Singleton<PersistentMgr>.Instance.Init();
        HeroModule.BizHero.Initialize();
        yield return null;

        int id = 0;
        // When DefaultPlayerId is not a number or is not positive, id falls back to 111; for
        // example "abc" fails to parse, leaves id 0, and becomes 111.
        int.TryParse(DebugScene.DefaultPlayerId, out id);
        if (id <= 0)
        {
            id = 111;
        }

        // Only one hero is loaded, as attacker, and the battle begins immediately after.
        this.DoLoadPlayer(id, EFighterType.Attacker);
        this.BattleBegin();
    }

    /// <summary>
    /// Returns silently when there is no PlayerInfo or no actor reference data for the id.
    /// </summary>
    private void DoLoadPlayer(int _actorId, EFighterType _fightType)
    {
        Vector3 pos = stageData.playerPosition;

        PlayerInfo player = Singleton<PlayerMgr>.Instance.PlayerInfo;
        if (player == null)
            return;

        // 1、加一个主英雄
        int rid = _actorId;
        RefActor rh = RefActor.GetRefData(rid);
        if (rh == null)
        {
            return;
        }
        // This instance id is also the one passed to SetLeaderHero at the end.
        int p_actorInstId = GenerateActorInstId();
        ActorInfo ai = ActorInfo.CreateActor(p_actorInstId, rid, false, true, 1f, null, ActorMatType.InGame);


        this.PreLoadAllSkillHitEvent(ai.Refdata);


        if (ai == null)
            return;

        BattleMgr.AddActor(ai, 1, EFighterType.Attacker);

        BattleMgr.CreatPlayerBattleData(ai.InstId, ai.Refdata.Id);

        ai.InitBattleProperties(100, 100, -1, -1, false, string.Empty);
        ai.Actor.Position = new Vector3(pos.x, pos.y, pos.z);
        ai.Actor.gameObject.transform.rotation = Quaternion.Euler(stageData.playerRotation);
        // The hero stays hidden with AI control off until BattleBegin activates every team hero.
        ai.Actor.gameObject.SetActive(false);
        ai.Actor.EnableAIControl(false);

        UGUITool.AddMissingComponent<ControledActorAI>(ai.Actor).InitAICtrl();

        player.AddTeamHero(new TeamMateInfo(ai));

        player.SetLeaderHero(p_actorInstId);
    }

    protected override void BattleBegin()
    {
        // The main hero from PlayerMgr is handed to input before the team heroes are activated.
        Actor mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
        InputCtr.MainPlayer = mainHero;

        //英雄出场
        foreach (TeamMateInfo tmi in Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList)
        {
            ActorInfo ai = BattleMgr.GetActor(tmi.InstID);
            // Team heroes that BattleMgr does not know are skipped.
            if (ai != null)
            {
                ai.Actor.gameObject.SetActive(true);
            }
        }
        Singleton<MobaSkillManager>.Instance.Init();

        Singleton<BattleWinMgr>.Instance.Init();
        Singleton<HeadUpNoticeMgr>.Instance.Init();

        // The mech light centre follows the main hero only when that manager exists.
        if (SingletonMonoBehaviour<MechLightManager>.IsValid())
            SingletonMonoBehaviour<MechLightManager>.Instance.centerPoint = mainHero.transform;

        Singleton<UIWindowController>.Instance.OpenWindowSync("BattleWin", null);

        MsgSender.SendMsg(SendType.HeroComeOnTheStage, mainHero.ActorData);
        JoyStick.Enable();

        // Sends the challenge record that LoadMovingTest stored.
        MsgSender.SendMsg(SendType.EnterStage, challenge);
    }
    /// <summary>
    /// Static entry point. An unknown id logs an error and loads nothing. Because a static method
    /// has no MonoBehaviour to start coroutines on, the scene load is run through CoDelegator.
    /// </summary>
    public static void LoadMovingTest(int _id)
    {
        stageData = StageData.GetRefData(_id);
        if (stageData == null)
        {
            CatDebugger.LogError("不存在的场景:" + _id.ToString());
        }
        else{
            challenge = RefChallenge.GetRefdata(stageData.Id_Server);
            CoDelegator.Coroutine(Singleton<StageMgr>.Instance.LoadMovingStage(stageData.sceneName));

        }

          
    }

}

/*
 * Runs the tutorial dungeon stage. DoLogicLoad preloads the stage's sounds, windows, story
 * animations, actors, materials and effects while reporting progress, then calls BattleBegin.
 * BattleBegin fills the fixed spawn, arrow and camera tables, then either starts the Lua
 * "NoviceGuide" sequence from the beginning or, once a saved flag is set, rebuilds the end state
 * and jumps straight to hero selection. The public methods below are the single steps of that
 * sequence: spawning actors, showing story, highlighting buttons, playing camera and airship
 * animations. Their completion paths (button clicks, deaths, timers, story end) call LuaDoNext so
 * the next step can run. Several guides pause the game with Time.timeScale 0 until the highlighted
 * button is clicked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NetClient;
using UnityEngine.UI;
using LuaInterface;
using FMODUnity;

/// <summary>
/// Stage subclass that adds tutorial preloading to the base load and overrides OnActorDead so mob
/// and boss deaths can push the guide forward.
/// </summary>
public class NoviceStage : DungeonStage
{
    /// <summary>
    /// Loaded and instantiated only once, by ShowStory; the null check there keeps later stories
    /// from creating a second copy.
    /// </summary>
    private GameObject StoryPrefab;
    private GameObject StoryGo;

    /// <summary>
    /// Root of the 2D UI. Guide buttons are looked up under it by hierarchy path, so those paths
    /// must match the BattleWin layout.
    /// </summary>
    private GameObject UIRoot2D;

    /// <summary>
    /// Stays 0 until SetSelectHeroId or FastPassNoviceStage sets it. SetAllActorActive and
    /// SetAllActorAi treat actors with this ref id differently from all others.
    /// </summary>
    private int selectHeroId = 0;

    /// <summary>
    /// Set false on the skip-to-selection path and true on the fresh run, both in BattleBegin.
    /// </summary>
    public bool isFirstNoviceStage = true;
    /// <summary>
    /// CreatMob sets all three of these flags when a boss spawns. The head-icon guide sets the
    /// second or third one, and StopHeroHeadIconGuild clears those two again.
    /// </summary>
    public bool isFirstHeroCanSwitchCaptain = false;
    public bool isSecondHeroCanSwitchCaptain = false;
    public bool isThirdHeroCanSwitchCaptain = false; 
    
    /// <summary>
    /// Set by OpenBattleWinAndJoy or StoryOver. While it is still null, ShowStory and
    /// Co_MoveCameraToActorWithTime have no window to move out of view.
    /// </summary>
    private UIBaseWindow m_BattleWin;

    /// <summary>
    /// Created in BattleBegin at a fixed world point. Co_CreateTeamMob1 makes the orbit camera
    /// trace it.
    /// </summary>
    private GameObject Go_CameraLookPoint;//摄像机跳动的时候看的点

    /// <summary>
    /// Race_1101 to Race_1103 are exhibition rigs built by CombinationSelectHeroAnim and kept
    /// inactive until PlaySelectHeroAnimation. Race_1104 and Race_1105 are scene objects found by
    /// name; the PlaySceneBreak methods enable their Animators.
    /// </summary>
    private GameObject Race_1101; //曹阿瞒
    private GameObject Race_1102; //孟德
    private GameObject Race_1103; //吕布
    private GameObject Race_1104; //门1104
    private GameObject Race_1105; //门1105
    /// <summary>
    /// These three are created during load at a far-off position (-10000, 100000, -10000).
    /// CreatMainActor and CreatOtherActor move and reuse them instead of spawning new actors.
    /// </summary>
    private Actor Race_111; //孟德Actor
    private Actor Race_120; //吕布Actor
    private Actor Race_125; //曹阿瞒Actor

    /// <summary>
    /// Taken from NoviceStageCameraMgr.CameraGo in BattleBegin. Toggled by OpenSelectionCamera and
    /// CloseSelectionCamera.
    /// </summary>
    private GameObject SelectionCamera;//选英雄界面需要的Camera
    /// <summary>
    /// Loaded when the joystick guide starts and destroyed in OnActorDead when the boss dies.
    /// </summary>
    private GameObject NoviceArrow;//箭头
    /// <summary>
    /// Co_CreateTeamMob1 sets this false; nothing here sets it back to true.
    /// </summary>
    public bool isCanBulletObjectHit = true;//是否允许子弹击中目标

    /// <summary>
    /// Looked up once in BattleBegin on the scene object named "SelectionStage"; SetSelectHeroId
    /// and GetNoviceStageCameraMgr depend on it.
    /// </summary>
    private NoviceStageCameraMgr noviceStageCameraMgr=null;

    /// <summary>
    /// A separate instance of the TeamSkillEffectCamera prefab whose BlackDrop sprite is tinted to
    /// alpha 0.8. StartBlackDrop and StopBlackDrop show and hide it.
    /// </summary>
    private GameObject BlackDrop;

    /// <summary>
    /// Three pooled arrow effects. They are spawned far away and made inactive during load, then
    /// moved and reactivated by Co_ShowGuidanceArrow.
    /// </summary>
    private GameObject[] GuidanceArrowArray = new GameObject[3]; //引导箭头数组


    /// <summary>
    /// Keys 1 to 7 are filled in BattleBegin. Each list holds three entries, one per pooled arrow,
    /// because Co_ShowGuidanceArrow reads index i for every arrow in GuidanceArrowArray.
    /// </summary>
    private Dictionary<int, List<Vector3>> GuidanceArrowPosDict = new Dictionary<int, List<Vector3>>();//引导箭头位置字典
    private Dictionary<int, List<Vector3>> GuidanceArrowRotDict = new Dictionary<int, List<Vector3>>();//引导箭头角度字典

    /// <summary>
    /// Keyed by clip name. PlayNoviceCameraAnim reads it with the indexer, so the name must be one
    /// of the ten keys added during preload; any other name throws KeyNotFoundException.
    /// </summary>
    private Dictionary<string, AnimationClip> GuideCameraDict = new Dictionary<string, AnimationClip>();//关卡摄像机动画

    /// <summary>
    /// Maps model id to emotion to clip. Built once in preload and handed to every StoryWinBiz so
    /// story windows can play faces without loading them again.
    /// </summary>
    private Dictionary<int, Dictionary<Emotion, AnimationClip>> AnimationClipDict = new Dictionary<int, Dictionary<Emotion, AnimationClip>>();//故事模式动画
    /// <summary>
    /// Starts as {1}. ActiveSkillButton replaces its contents with a copy of each list it sends.
    /// </summary>
    public List<int> ActiveButtonList = new List<int>() { 1 };//当前需要亮起来的技能按钮 

    /// <summary>
    /// Shared scratch list that BattleMgr.GetAllActorList refills. Every method here refills it
    /// before reading, so its contents only hold until the next refill.
    /// </summary>
    private List<ActorInfo> allActor = new List<ActorInfo>();

    /// <summary>
    /// 是否快速通过新手关卡
    /// </summary>
    public bool isFastPassNoviceStage = false;
    /// <summary>
    /// 当Story结束进行下一步判定
    /// </summary>
    private bool isDoNextInStory = false;

    /// <summary>
    /// Where BattleWin sat before it was moved to Constant.SPECIAL_POSITION_FOR_HIDE. ShowStory and
    /// the camera-move coroutine both write it.
    /// </summary>
    private Vector3 m_PrevBattleWinPosition;
    private bool isOpenBattleWin = false;

    /// <summary>
    /// Set by CreatMob for a Boss actor. StartTeamSkillGuild and the team-skill handlers
    /// dereference it, so a boss must have been created first.
    /// </summary>
    private ActorInfo bossActorInfo = null;

    /// <summary>
    /// 本次是否触发了Boss小于10%生命的事件
    /// </summary>
    private bool isTriggerBossHpEvent = false;

    /// <summary>
    /// Holds the stop routine that AutoStopGuild runs either before replacing it or when its 8 s
    /// timer expires.
    /// </summary>
    private Action StopGuildAction = null;

    /// <summary>
    /// 是否跳过右边摇杆的引导
    /// </summary>
    private bool isSkipJoyGuild = false;

    /// <summary>
    /// 当小怪死亡后进行下一步判定
    /// </summary>
    private bool isDoNextInMobDeath = false;

    /// <summary>
    /// 是否执行了怒气技
    /// </summary>
    private bool isCastTeamSkill = false;

    /// <summary>
    /// The actor whose scripted skill OnSkillComplete waits for. ActorCasterSkill overwrites it on
    /// each call.
    /// </summary>
    private Actor actorInCasterSkill = null;

    //笼子
    private Cage cage = null;

    //救出来的英雄
    private Actor Heroine = null;

    /// <summary>
    /// Set only in SaveHeroine, to the hero whose ref id is 111. CreatMainActor declares its own
    /// local of the same name and does not touch this field.
    /// </summary>
    private Actor mainActor = null;

    //是否已经执行了保存意中人动作之后的行为；
    private bool isDoSaveHeroineEnd = false;

    /// <summary>
    /// Instantiated inactive from actor asset 9001 during preload; every PlayAirShip method assumes
    /// it exists.
    /// </summary>
    private GameObject Go_AirShip = null;

    /// <summary>
    /// Created in OpenCreateNameWindow for the ship engine sound and stopped and released in
    /// EndNoviceGuild.
    /// </summary>
    private FMOD.Studio.EventInstance fmod_event;


    /// <summary>
    /// Registers the StoryOver handler here; EndNoviceGuild removes it again through MessageUnit.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        HeroModule.BizHero.Initialize();
        MessageInit();
    }

    /**
     * 加载
     * */
    protected override IEnumerator DoLogicLoad(OnProgress onProgress)
    {
        // The steps run in sequence: dungeon loading, then base loading, then this stage's
        // preloads (progress 73 to 96), then 98 and the load-finished message. BattleBegin comes
        // last because it needs the scene objects and cached actors created above.
        gameObject.AddComponent<SkipGuide>();
        yield return StartCoroutine(DoDungeonLoad(onProgress));
        yield return StartCoroutine(base.DoLogicLoad(onProgress));
        //---加载本关卡使用的资源
        yield return StartCoroutine(PreLoadActorBattleAnimatorInNoviceStage(onProgress));

        onProgress(98);
        MsgSender.SendMsg(SendType.DungeonLoadFinished);

        BattleBegin();
    }   

    /**
     * 副本逻辑开始
     * */
    private void BattleBegin()
    {
        // Other stage methods use BattleMgr for adding actors and listing groups, so this lookup
        // must happen before any of them.
        BattleMgr = this.GetComponentInParent<BaseBattleManager>();

        // UGC dungeons skip this. Otherwise every hero in the player's list that BattleMgr already
        // knows is made active.
        if (DungeonStage.stageData.dungeonType != EDungeonType.UGCMode)//装备上玩家自己的战斗佣兵
        {
            foreach (TeamMateInfo _info in Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList)
            {
                ActorInfo _actor = BattleMgr.GetActor(_info.InstID);

                if(_actor != null ){
                    _actor.Actor.gameObject.SetActive(true);
                }             
            }
        }
        
        // Skill, battle window and head-up notice managers are initialised before EnterStage is
        // sent.
        Singleton<MobaSkillManager>.Instance.Init();
        Singleton<BattleWinMgr>.Instance.Init();
        Singleton<HeadUpNoticeMgr>.Instance.Init();

        MsgSender.SendMsg(SendType.EnterStage);

        //hero select

        noviceStageCameraMgr =  GameObject.Find("SelectionStage").GetComponent<NoviceStageCameraMgr>();
        // Needed before OpenSelectionCamera, which the skip path below calls directly.
        SelectionCamera = noviceStageCameraMgr.CameraGo;

        UIRoot2D = SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject;

        // The camera point for the mob ambush shot; Co_CreateTeamMob1 hands its transform to the
        // orbit camera.
        Go_CameraLookPoint = new GameObject();
        Go_CameraLookPoint.transform.position = new Vector3(-14.7f,6.1f,-50.9f);

        // The spawn arrays are filled here, before SkipToSelectHero or the Co_CreateTeamMob
        // routines index them. Team 1 has 3 fixed slots.
        MobTeam1_PosArray[0] = new Vector3(-15f, 4.16f, -41f);
        MobTeam1_PosArray[1] = new Vector3(-16.8f, 4.16f, -40f);
        MobTeam1_PosArray[2] = new Vector3(-13.3f, 4.16f, -40f);

        // Team 2 has seven pairs. Each mob spawns at its Show position and walks to the MoveTo
        // position with the same index; x never changes between the two. For example, index 0 goes
        // from z -25.42 to z -39.23 and rises from y 1.71 to 4.16.
        MobTeam2_ShowPosArray[0] = new Vector3(-12.32f, 1.71f, -25.42f);
        MobTeam2_MoveToPosArray[0] = new Vector3(-12.32f, 4.16f, -39.23f);

        MobTeam2_ShowPosArray[1] = new Vector3(-16.92f, 1.71f, -25.44f);
        MobTeam2_MoveToPosArray[1] = new Vector3(-16.92f, 4.16f, -38.87f);

        MobTeam2_ShowPosArray[2] = new Vector3(-10.30f, 1.23f, -23.83f);
        MobTeam2_MoveToPosArray[2] = new Vector3(-10.30f, 4.16f, -37.87f);

        MobTeam2_ShowPosArray[3] = new Vector3(-14.75f, 1.23f, -23.70f);
        MobTeam2_MoveToPosArray[3] = new Vector3(-14.75f, 4.16f, -37.74f);

        MobTeam2_ShowPosArray[4] = new Vector3(-18.76f, 1.23f, -23.70f);
        MobTeam2_MoveToPosArray[4] = new Vector3(-18.76f, 4.16f, -37.74f);

        MobTeam2_ShowPosArray[5] = new Vector3(-12.32f, 1.23f, -22.11f);
        MobTeam2_MoveToPosArray[5] = new Vector3(-12.32f, 4.16f, -36.15f);

        MobTeam2_ShowPosArray[6] = new Vector3(-16.80f, 1.23f, -22.08f);
        MobTeam2_MoveToPosArray[6] = new Vector3(-16.80f, 4.16f, -36.12f);


        // Positions for guidance arrow step 1. Each step holds three arrow positions, usually
        // spaced along one axis, such as z 48.42, 46.81 and 45.21 here.
        GuidanceArrowPosDict[1] = new List<Vector3>{new Vector3(-8.31f,-1.38f,48.42f),
                                                    new Vector3(-8.31f,-1.38f,46.81f),
                                                    new Vector3(-8.31f,-1.38f,45.21f)};
        GuidanceArrowPosDict[2] = new List<Vector3>{new Vector3(-0.167f,-2.15f,36.99f),
                                                    new Vector3(1.57f,-2.15f,36.99f),
                                                    new Vector3(3.4f,-2.15f,36.99f)};
        GuidanceArrowPosDict[3] = new List<Vector3>{new Vector3(17.51f,-3.72f,20.89f),
                                                    new Vector3(19.43f,-4.08f,20.93f),
                                                    new Vector3(21.25f,-4.35f,21.01f)};
        GuidanceArrowPosDict[4] = new List<Vector3>{new Vector3(28.85f,-3.69f,15.70f),
                                                    new Vector3(28.85f,-3.36f,14.38f),
                                                    new Vector3(28.85f,-3.22f,12.94f)};
        GuidanceArrowPosDict[5] = new List<Vector3>{new Vector3(20.19f,-1.94f,-0.14f),
                                                    new Vector3(18.18f,-1.74f,-0.42f),
                                                    new Vector3(16.40f,-1.37f,-0.47f)};
        GuidanceArrowPosDict[6] = new List<Vector3>{new Vector3(-15.44f,-0.20f,1.09f),
                                                    new Vector3(-15.44f,0.20f,-0.55f),
                                                    new Vector3(-15.44f,0.66f,-2.27f)};
        GuidanceArrowPosDict[7] = new List<Vector3>{new Vector3(-14.82f,2.85f,-27.73f),
                                                    new Vector3(-14.82f,3.39f,-29.77f),
                                                    new Vector3(-14.82f,3.95f,-31.85f)};

        // Euler angles in degrees, paired by key and index with GuidanceArrowPosDict; step 2's 270
        // on y turns the arrows a quarter turn from step 1's.
        GuidanceArrowRotDict[1] = new List<Vector3>{new Vector3(0.00f,0.00f,0.00f),
                                                    new Vector3(0.00f,0.00f,0.00f),
                                                    new Vector3(0.00f,0.00f,0.00f)};
        GuidanceArrowRotDict[2] = new List<Vector3>{new Vector3(0.00f,270f,0.00f),
                                                    new Vector3(0.00f,270f,0.00f),
                                                    new Vector3(0.00f,270f,0.00f)};
        GuidanceArrowRotDict[3] = new List<Vector3>{new Vector3(0f,270f,0f),
                                                    new Vector3(357f,270f,-3.2f),
                                                    new Vector3(357f,270f,-3.2f)};
        GuidanceArrowRotDict[4] = new List<Vector3>{new Vector3(0f,0f,0f),
                                                    new Vector3(0f,0f,0f),
                                                    new Vector3(0f,0f,0f)};
        GuidanceArrowRotDict[5] = new List<Vector3>{new Vector3(15f,90f,0f),
                                                    new Vector3(15f,90f,0f),
                                                    new Vector3(15f,90f,0f)};
        GuidanceArrowRotDict[6] = new List<Vector3>{new Vector3(15f,0f,0f),
                                                    new Vector3(15f,0f,0f),
                                                    new Vector3(15f,0f,0f)};
        GuidanceArrowRotDict[7] = new List<Vector3>{new Vector3(15f,0f,0f),
                                                    new Vector3(15f,0f,0f),
                                                    new Vector3(15f,0f,0f)};


        // Any value above zero means the tutorial was entered before, so the stage rebuilds the
        // end state and jumps to hero selection. Otherwise the flag is written as 1 before the
        // guided run starts, so a later launch takes the skip path even if this run is not
        // finished.
        if (LocalSave.GetInt("NeedDoNoviceStage") > 0)
        {
            // Both branches initialise the Lua guide, but only the fresh run asks it for its first
            // step.
            LuaFramework.Util.CallMethod("NoviceGuide", "Init");
            SkipToSelectHero();
            isFirstNoviceStage = false;
        }
        else
        {
            LuaFramework.Util.CallMethod("NoviceGuide", "Init");
            LuaFramework.Util.CallMethod("NoviceGuide", "Next");

            LocalSave.SetInt("NeedDoNoviceStage",1);
            isFirstNoviceStage = true;
        }
    }

    /// <summary>
    /// Returning on an unchanged id keeps the selection camera from being re-aimed at the hero it
    /// already shows.
    /// </summary>
    public void SetSelectHeroId(int _id)
    {
        if(selectHeroId == _id)
        {
            return;
        }

        selectHeroId = _id;
        noviceStageCameraMgr.LookHero(selectHeroId);
    }

    public int GetSelectHeroId()
    {
        return selectHeroId;
    }

    /// <summary>
    /// Sealed, empty override, so the base effect preloading does not run for this stage; the
    /// effects it needs are preloaded one by one in PreLoadActorBattleAnimatorInNoviceStage.
    /// </summary>
    protected sealed override void PreLoadEffect()
    {

    }

    private IEnumerator PreLoadActorBattleAnimatorInNoviceStage(OnProgress onProgress)
    {
        // FMOD banks load before any Novice_ vocal one-shots or hit events are played.
        RuntimeManager.LoadBank("novice_vocal");//加载声音
        RuntimeManager.LoadBank("hit.bank");

        // The airship is created once here and then only moved, shown and hidden by the
        // PlayAirShip methods.
        Go_AirShip = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_Actor(9001));
        Go_AirShip.SetActive(false);

        // Pre-creates the guide, naming, boss and story windows, which later steps open by name.
        Singleton<UIWindowController>.Instance.PreCreateWins("NoviceCreateRoleWin");
        Singleton<UIWindowController>.Instance.PreCreateWins("NewbieGuideWin");
        Singleton<UIWindowController>.Instance.PreCreateWins("NewbieGuideNameWin");
        Singleton<UIWindowController>.Instance.PreCreateWins("BossShowWin");
        Singleton<UIWindowController>.Instance.PreCreateWins("StoryModeWin");

        //故事模式角色表情
        List<int> storyIdList = new List<int>()
        {
            1001,1002,1003,1004,1005,1006,
            1101,1102,1103,1104,1105,
            1201,1202,1203,1204,1205,
            1301,1302,1303,1304,1305,1306
        };

        // Each story row gives an actor, a face and a clip name. The clip is cached under the
        // actor's model id and face; if two rows share both, only the first row's clip is loaded.
        for (int i = 0; i < storyIdList.Count; i++)
        {
            RefStoryMode _data = RefStoryMode.GetRefData(storyIdList[i]);
            int actorModoID = RefActor.GetRefData(_data.ActorID).ModelId;
            if (!AnimationClipDict.ContainsKey(actorModoID))
            {
                Dictionary<Emotion, AnimationClip> _animDict = new Dictionary<Emotion, AnimationClip>();
                AnimationClipDict.Add(actorModoID, _animDict);
            }
            if (!AnimationClipDict[actorModoID].ContainsKey(_data.Face))
            {
                AnimationClip _anim = Singleton<LocalAssetMgr>.Instance.Load_AnimationClip(actorModoID, _data.AnimationClipName);
                AnimationClipDict[actorModoID].Add(_data.Face, _anim);

            }

            // Yields one frame after every third row. With 22 ids, i runs 0, 3, ..., 21, so
            // progress steps from 73 to 80.
            if (i % 3 == 0)
            {
                yield return null;
                onProgress(73 + i / 3);
            }
        }

        //引导摄像机
        GuideCameraDict["GuideCamera_1"] = Resources.Load("Animations/GuideCamera_1") as AnimationClip;
        GuideCameraDict["GuideCamera_2"] = Resources.Load("Animations/GuideCamera_2") as AnimationClip;
        GuideCameraDict["GuideCamera_3"] = Resources.Load("Animations/GuideCamera_3") as AnimationClip;
        GuideCameraDict["GuideCamera_ambush"] = Resources.Load("Animations/GuideCamera_ambush") as AnimationClip;
        GuideCameraDict["GuideCamera_Rescue_race_111"] = Resources.Load("Animations/GuideCamera_Rescue_race_111") as AnimationClip;
        GuideCameraDict["GuideCamera_Rescue_race_120"] = Resources.Load("Animations/GuideCamera_Rescue_race_120") as AnimationClip;
        GuideCameraDict["GuideCamera_Rescue_race_125"] = Resources.Load("Animations/GuideCamera_Rescue_race_125") as AnimationClip;
        GuideCameraDict["GuideCamera_End_1"] = Resources.Load("Animations/GuideCamera_End_1") as AnimationClip;
        GuideCameraDict["GuideCamera_End_2"] = Resources.Load("Animations/GuideCamera_End_2") as AnimationClip;
        GuideCameraDict["GuideCamera_jump"] = Resources.Load("Animations/GuideCamera_jump") as AnimationClip;

        // Guide camera clips come from Resources; a missing file leaves a null entry, which
        // PlayNoviceCameraAnim warns about.
        yield return null;
        onProgress(85);

        // Parallel lists matched by index. For example, actor 2711 gets 10 cached instances and
        // 950 gets 8, so both lists must stay the same length.
        List<int> actorIdList = new List<int> { 111, 120, 125, 91, 2711, 949, 950 };
        List<int> actorNumList = new List<int> { 1, 1, 1, 1, 10, 1, 8 };

        List<int> actorGuiMatList = new List<int> { 111, 120, 125, 90, 91 };
        List<int> actorIceMatList = new List<int> { 293, 271 };
        List<int> actorGuiWepMatList = new List<int> { 111, 120, 125 };
        List<int> actorDeadMatList = new List<int> { 271, 293, 260 };

        Singleton<LocalAssetMgr>.Instance.Load_Actor(1);
        // Each dead material is cached once, named from the actor id, e.g. "Race_271_Dead".
        for (int i = 0; i < actorDeadMatList.Count; i++)
        {
            Singleton<MaterialFactory>.Instance.DirectCreateCache(string.Format("Race_{0}_Dead", actorDeadMatList[i]), 1);
        }

        for (int i = 0; i < actorIceMatList.Count; i++)
        {
            Material ironBirdMat = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial(string.Format("Race_{0}_Ice", actorIceMatList[i]));
        }

        // GUI materials are named by the row's ModelId, not by the actor id, and rows whose Id is
        // 0 are skipped. The weapon GUI materials below use the actor id directly.
        for (int i = 0; i < actorGuiMatList.Count; i++)
        {
            RefActor info = RefActor.GetRefData(actorGuiMatList[i]);
            if (info.Id == 0)
            {
                continue;
            }
            Material ironBirdMat = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial(string.Format("Race_{0}_GUI", info.ModelId));
        }
        // Yields once per weapon material, reporting progress 87, 88 and 89.
        for (int i = 0; i < actorGuiWepMatList.Count; i++)
        {
            Material tmpMat = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial(string.Format("Race_{0}_wep_GUI_2", actorGuiWepMatList[i]));
            yield return null;
            onProgress(87 + i);
        }

        // One pass per cached actor, reporting progress 90 to 96 for the seven ids.
        for (int i = 0; i < actorIdList.Count; i++)
        {
            //缓存
            Singleton<ActorGoFactory>.Instance.DirectCreateCache(actorIdList[i], actorNumList[i]);

            RefActor info = RefActor.GetRefData(actorIdList[i]);
            // A missing row skips material, icon and animator preloads; the instance cache call
            // just above has already run.
            if(info == null)
                continue;

            Singleton<MaterialFactory>.Instance.DirectCreateCache(string.Format("Race_{0}_Game", info.ModelId),1);

            // Only ids strictly between 100 and 200 get their head icon sprite preloaded: 111, 120
            // and 125 qualify, while 91, 949, 950 and 2711 do not.
            if (actorIdList[i] > 100 && actorIdList[i] < 200)
            {
                RefIcon _refIcon = RefIcon.GetRefData(info.HeadIcon);
                Singleton<LocalAssetMgr>.Instance.Load_UISprite(_refIcon.AtlasName, info.HeadIcon);
            }

            //加载攻击动画
            if (info.ActorType != EActorType.Breakable && info.ActorType != EActorType.UGCBuild)
            {
                // Breakable and UGCBuild actors skip this block. Other actors load the controller
                // named "Actor_{ModelId}_Animator_Controller", their effects and their skill hit
                // events.
                string controllerName = "Actor_" + info.ModelId.ToString() + "_Animator_Controller";
                Singleton<LocalAssetMgr>.Instance.Load_BattleAnimatorController(controllerName);
                RefActorEffects.PreLoadActorEffect(info.Id, 1);

                PreLoadAllSkillHitEvent(info);

                // A combined actor also has its part preloaded the same way, using the part's own
                // row.
                if (info.CombinedPartId > 0)
                {
                    RefActor combinedPartInfo = RefActor.GetRefData(info.CombinedPartId);
                    controllerName = "Actor_" + combinedPartInfo.ModelId.ToString() + "_Animator_Controller";
                    Singleton<LocalAssetMgr>.Instance.Load_BattleAnimatorController(controllerName);
                    RefActorEffects.PreLoadActorEffect(combinedPartInfo.Id,1);

                    PreLoadAllSkillHitEvent(combinedPartInfo);
                }
            }

            yield return null;
            onProgress(90 + i);
        }

        ///加载本关卡使用的特效
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_Noviceguide_Paodan_1");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_Noviceguide_Paodan_2");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_UI_NewbieGuide_1");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("Race_111@E_Show_2");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("Race_120@E_Show_2");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("Race_125@E_Show_2");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("Effect_Guide_1");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("Race_800@E_Show_1");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("Race_800@E_Show_1_Delayed");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_Footstep_01_L");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_Footstep_01_R");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_Footstep_120_L");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_Footstep_120_R");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_Range_Rectangle_1_1");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_Race_9001_Smoke_01");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_ChangeLeader_1");//点击训灁兽切换领路人
        // The two footstep effects are preloaded with a count of 2; E_Guidancearrow_01 gets 3 so
        // there is one for each pooled arrow below.
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("Footstep_Grass_01", 2);
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("Footstep_Dust_01", 2);
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_UI_RageSkill_Step_1");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_UI_RageSkill_Step_duration_1");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_UI_RageSkill_Step_2");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_UI_RageSkill_Step_duration_2");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_UI_RageSkill_Step_3");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_UI_RageSkill_Step_duration_3");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_Baikuang_01");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_Baikuang_03");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_Guidancearrow_01", 3);

        // Each arrow is spawned far away and switched off, so Co_ShowGuidanceArrow only has to
        // move and activate it.
        for (int i = 0; i < GuidanceArrowArray.Length; i++)
        {
            GuidanceArrowArray[i] = Singleton<SFXPlay>.Instance.PlayInPos(new Vector3(-10000, 100000, -10000),"E_Guidancearrow_01");
            GuidanceArrowArray[i].SetActive(false);
        }

        // Pools sized for four own-hero bars, six mob bars and thirty floating numbers.
        LifeBarMgr.InitLifeBarPool(LifeBarStyle.OwnHero, 4); //缓存LifeBar
        LifeBarMgr.InitLifeBarPool(LifeBarStyle.Mob, 6); //缓存LifeBar
        HeadUpNumMgr.InitPool(30); //缓存HeadUpNum

        //metro大招相机遮挡
        Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("TeamSkillEffectCamera");

        //初始化HUDRoot 引导界面相关
        GameObject _go2 = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("HUDRoot"));
        // Renamed because Unity names instantiated copies with a "(Clone)" suffix; lookups by the
        // plain name "HUDRoot" need the exact name.
        _go2.name = "HUDRoot";

        // Exhibition controllers are loaded ahead of CombinationSelectHeroAnim, which loads
        // controllers from the same manager.
        Singleton<LocalAssetMgr>.Instance.Load_ExhibitionAnimatorController("Exhibition_1_Animator_Controller");
        Singleton<LocalAssetMgr>.Instance.Load_ExhibitionAnimatorController("Exhibition_2_Animator_Controller");
        Singleton<LocalAssetMgr>.Instance.Load_ExhibitionAnimatorController("Exhibition_111_Animator_Controller");
        Singleton<LocalAssetMgr>.Instance.Load_ExhibitionAnimatorController("Exhibition_120_Animator_Controller");
        Singleton<LocalAssetMgr>.Instance.Load_ExhibitionAnimatorController("Exhibition_125_Animator_Controller");

        //选择模型动画
        Race_1101 = CombinationSelectHeroAnim("Exhibition_1101_Animator_Controller", new int[] { 125, 2, 271, 271, 271, 272 }, new string[] { "Show_2", "Show_31", "Show_31", "Show_32", "Show_33", "Show_31" });//曹操
        Race_1102 = CombinationSelectHeroAnim("Exhibition_1102_Animator_Controller", new int[] { 111, 2, 271, 271, 271, 272 }, new string[] { "Show_2", "Show_21", "Show_21", "Show_22", "Show_23", "Show_21" });//孟德
        Race_1103 = CombinationSelectHeroAnim("Exhibition_1103_Animator_Controller", new int[] { 120, 2, 271, 271, 271, 272 }, new string[] { "Show_2", "Show_11", "Show_11", "Show_12", "Show_13", "Show_11" });//吕布

        // GameObject.Find returns null when no active object has this name; PlaySceneBreak1104 and
        // PlaySceneBreak1105 use these results directly.
        Race_1104 = GameObject.Find("Race_1104");
        Race_1105 = GameObject.Find("Race_1105");

        // The rigs stay hidden until PlaySelectHeroAnimation activates the one for the chosen
        // hero.
        Race_1101.SetActive(false);
        Race_1102.SetActive(false);
        Race_1103.SetActive(false);

        // Created far from the play area; CreatMainActor and CreatOtherActor move them into place
        // later.
        Race_111 = CreatActor(111, new Vector3(-10000, 100000, -10000), Vector3.zero);
        Race_120 = CreatActor(120, new Vector3(-10000, 100000, -10000), Vector3.zero);
        Race_125 = CreatActor(125, new Vector3(-10000, 100000, -10000), Vector3.zero);
        // Shows a crit number, a damage number and the HelpTips_2 bubble on Race_111 while it is
        // still off-screen.
        HeadUpNumMgr.ShowCritDamageNum(Race_111, 1);
        HeadUpNumMgr.ShowDamageNum(Race_111,1);
        HeadUpDialogueMgr.RequireActorHeadUpDialogue(Race_111, GameMessage.GetLang("HelpTips_2"));//默认头上冒泡

        // BlackDrop is a second instance of the prefab loaded above. Its sprite is tinted white at
        // 80% opacity and stays inactive until StartBlackDrop.
        BlackDrop = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("TeamSkillEffectCamera"));
        if (BlackDrop != null)
        {
            BlackDrop.SetActive(false);
            SpriteRenderer sr = BlackDrop.transform.Find("BlackDrop").GetComponent<SpriteRenderer>();
            if (sr != null)
                sr.color = new Color(1f, 1f, 1f, 0.8f);
        }
    }

    /// <summary>
    /// 预加载动画文件
    /// </summary>
    private GameObject CombinationSelectHeroAnim(string _baseAnimator, int[] _actorIds, string[] _animations)
    {
        // Builds a parent object at the origin with a disabled Animator running the given
        // exhibition controller. Each listed model is instantiated under it with
        // NovicStage_Animator, and its "NoneShow" clip is replaced by the matching entry of
        // _animations.
        GameObject newGameObject = new GameObject();
        newGameObject.transform.position = Vector3.zero;
        
        Animator newAnimator = newGameObject.AddComponent<Animator>();
        newAnimator.enabled = false;
        newAnimator.runtimeAnimatorController = Singleton<LocalAssetMgr>.Instance.Load_ExhibitionAnimatorController(_baseAnimator);
        newAnimator.cullingMode = AnimatorCullingMode.AlwaysAnimate;

        for (int i = 0; i < _actorIds.Length; i++)
        {
            GameObject model = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_Actor(_actorIds[i]));
            // Actor is only added when missing so the model can switch to its InGame material by
            // actor id.
            Actor mod = model.AddMissingComponent<Actor>();
            mod.SwitchMatByType(ActorMatType.InGame, _actorIds[i]);

            Animator ani = model.AddMissingComponent<Animator>();
            ani.runtimeAnimatorController = Singleton<LocalAssetMgr>.Instance.Load_CommonAnimatorController("NovicStage_Animator");

            // AlwaysAnimate keeps the child animating even when it is off-screen or culled.
            ani.cullingMode = AnimatorCullingMode.AlwaysAnimate;
            model.transform.SetParent(newGameObject.transform);
            ChangeAnimationClip(_actorIds[i], ani, new string[]{"NoneShow"},new string[]{_animations[i]});
        }
        newAnimator.enabled = false;
        return newGameObject;
    }

    /// <summary>
    /// Wraps the animator's current controller in an AnimatorOverrideController and swaps each clip
    /// named in _replaced_clip_names for the clip loaded from _new_clip_names at the same index,
    /// using the given model id.
    /// </summary>
    private void ChangeAnimationClip(int _model_id, Animator _animator, string[] _replaced_clip_names, string[] _new_clip_names)
    {
        AnimatorOverrideController new_a_c = new AnimatorOverrideController();
        new_a_c.runtimeAnimatorController = _animator.runtimeAnimatorController;

        for (int _i = 0; _i < _replaced_clip_names.Length; _i++)
        {

            string replaced_clip_name = _replaced_clip_names[_i];
            string new_clip_name = _new_clip_names[_i];
            AnimationClip new_clip = Singleton<LocalAssetMgr>.Instance.Load_AnimationClip(_model_id, new_clip_name);

            new_a_c[replaced_clip_name] = new_clip;
        }

        // Assigning the override controller replaces the previous one on this Animator; other
        // Animators sharing the base controller are not affected.
        _animator.runtimeAnimatorController = new_a_c;
    }


    

    #region 消息

    /// <summary>
    /// Pairs with MessageUnit, which EndNoviceGuild calls.
    /// </summary>
    private void MessageInit()
    {
        WinMsg.RegisterMsg(WinMsgType.StoryOver, StoryOver);
    }

    private void MessageUnit()
    {
        WinMsg.UnregisterMsg(WinMsgType.StoryOver, StoryOver);
    }
    #endregion

    /// <summary>
    /// Debug keys: F5 moves the airship and plays its leave animation, F12 fast-passes, F1 kills
    /// mobs, and F2 to F4 preview a hero's selection show. The else-if chain handles at most one
    /// key per frame.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (Input.GetKeyDown(KeyCode.F5))
        {
            Go_AirShip.transform.position = new Vector3(-14.6f, 4.59f, -63.22f);
            Go_AirShip.transform.eulerAngles = Vector3.zero;
            PlayAirShipLeaveAnim();
        }
        else if (Input.GetKeyDown(KeyCode.F12))
        {
            FastPassNoviceStage();
        }
        else if (Input.GetKeyDown(KeyCode.F1))
        {
            KillAllMob();
        }
        else if (Input.GetKeyDown(KeyCode.F2))
        {
            StartCoroutine(Co_testPlaySelectHeroAnimation(111));
        }
        else if (Input.GetKeyDown(KeyCode.F3))
        {
            StartCoroutine(Co_testPlaySelectHeroAnimation(120));
        }
        else if (Input.GetKeyDown(KeyCode.F4))
        {
            StartCoroutine(Co_testPlaySelectHeroAnimation(125));
        }
    }


    /// <summary>
    /// Picks hero 111 and opens the naming window directly. From now on LuaDoNext no longer calls
    /// the script.
    /// </summary>
    public void FastPassNoviceStage()
    {
        isFastPassNoviceStage = true;
        selectHeroId = 111;
        Singleton<UIWindowController>.Instance.OpenWindow("NewbieGuideNameWin");
    }

    // 登录完毕流程：login->creatrolestage->enterworld

    private void OnResp_CreatePlayerRole(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        // Only a PlayerRoleBriefInfo reply ends the guide. NameAlreadyExists shows a tip and
        // leaves the naming window usable; OpNg is logged; any other code is ignored.
        InCodes _retcode = _protoRecv.InCode;
        if (_retcode == InCodes.PlayerRoleBriefInfo)
        {
            PlayerRoleBriefInfo _info = new PlayerRoleBriefInfo();
            _protoRecv.UnPack(_info);
            EndNoviceGuild();
        }
        else if (_retcode == InCodes.NameAlreadyExists)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PlayerNameExist"), 200f, 1f);
        }
        else if (_retcode == InCodes.OpNg)
        {
            Debug.LogError("创建角色错误");
        }
    }

    #region test function
    /// <summary>
    /// Test preview of the selection show at a fixed point: 111 uses Race_1102, 120 Race_1103 and
    /// 125 Race_1101. The rig is hidden again after 10 seconds.
    /// </summary>
    private IEnumerator Co_testPlaySelectHeroAnimation(int _heroID)
    {
        GameObject go = null;
        Vector3 pos = new Vector3(-14.97f, 4.22f, -44.96f);
        if (_heroID == 111)
        {
            go = Race_1102;
            Singleton<SFXPlay>.Instance.PlayInPos(pos, "Race_111@E_Show_2");
        }
        else if (_heroID == 120)
        {
            go = Race_1103;
            Singleton<SFXPlay>.Instance.PlayInPos(pos, "Race_120@E_Show_2");
        }
        else if (_heroID == 125)
        {
            go = Race_1101;
            Singleton<SFXPlay>.Instance.PlayInPos(pos, "Race_125@E_Show_2");
        }
        
        if(go != null){
            go.SetActive(true);
            go.transform.position = new Vector3(-14.97f, 4.22f, -44.96f);
            go.transform.eulerAngles = Vector3.zero;
            Animator animator = go.GetComponent<Animator>();
            animator.Play("Show");
            yield return new WaitForSeconds(10.0f);
            go.SetActive(false);

        }
    }

    /// <summary>
    /// Test path: team 1 spawns at once and team 2 follows in Co_testCreateTeamMob2.
    /// </summary>
    private void testFunction1()
    {
        CreateTeamMob1();
        StartCoroutine(Co_testCreateTeamMob2());
    }

    /// <summary>
    /// Spawns team 2 after 3 s and kills all mobs 5 s later, both in scaled time.
    /// </summary>
    private IEnumerator Co_testCreateTeamMob2()
    {
        yield return new WaitForSeconds(3);
        CreateTeamMob2();
        yield return new WaitForSeconds(5.0f);
        KillAllMob();
    }


    /// <summary>
    /// Started by name so it could be stopped by name with StopCoroutine.
    /// </summary>
    public void TestCreateTeamMob2()
    {
        StartCoroutine("TestCo_CreateTeamMob2");
    }

    /// <summary>
    /// Unlike Co_CreateTeamMob2, this spawns the seven mobs one at a time, 0.5 s apart, and sends
    /// each to its destination right after its wait.
    /// </summary>
    private IEnumerator TestCo_CreateTeamMob2()
    {
        for (int i = 0; i < 7; i++)
        {
            long instId = CreatMob(2711, MobTeam2_ShowPosArray[i], new Vector3(0f, 180f, 0f),false);
            Actor actor = FindActorByInstId(instId);
            yield return new WaitForSeconds(0.5f);

            // The stop distance is the actor's radius plus its skin width, so the mob halts at the
            // edge of the target point instead of on it.
            ActionCmd moveCmd = ActionCmd.TrackingPositionStand(MobTeam2_MoveToPosArray[i],actor.ActorRadius + actor.SkinWidth);
            moveCmd.waitForFinish = true;
            actor.PushAct(moveCmd);
            actor.EnableAIControl(false);
        }

    }
    #endregion

    #region 回合前剧情

    /// <summary>
    /// 回合前剧情说明，带动画
    /// </summary>
    /// <param name="_content">剧本数据</param>
    /// <param name="_isDoNext">回合前剧情说明是否有下一步Lua逻辑</param>
    public void ShowStory(string _content, bool _isDoNext)
    {
        // The skill info popup is closed so it does not stay over the story window.
        Singleton<UIWindowController>.Instance.CloseWindow("BattleSkillInfoWin");

        isDoNextInStory = _isDoNext;

        // _content is a comma-separated list of story ids such as "1001,1002". int.Parse throws on
        // any empty or non-numeric piece, so a trailing comma like "1001," fails here.
        string[] contentStr = _content.Split(',');
        List<int> contentList = new List<int>();
        for (int i = 0; i < contentStr.Length; i++)
        {
            contentList.Add(int.Parse(contentStr[i]));
        }

        if (StoryPrefab == null)
        {
            StoryPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("HeroStroy");//加载UI
            StoryGo = Instantiate(StoryPrefab);
            StoryGo.name = "HeroStroy";
        }

        // The story window receives the id list and the preloaded face clips.
        StoryWinBiz storyWinBiz = new StoryWinBiz(contentList, false, AnimationClipDict);
        Singleton<UIWindowController>.Instance.OpenWindow("StoryModeWin", storyWinBiz);

        // An open BattleWin is moved to a hidden position rather than closed, and its old position
        // is saved for StoryOver to restore.
        if (Singleton<UIWindowController>.Instance.IsWindowOpened("BattleWin"))
        {
            isOpenBattleWin = true;
            if(m_BattleWin!=null){
                m_PrevBattleWinPosition = m_BattleWin.transform.position;
                m_BattleWin.transform.position = Constant.SPECIAL_POSITION_FOR_HIDE;
            }
        }
        else
        {
            isOpenBattleWin = false;
        }
        // Input is disabled and all heroes are set to idle for the length of the story.
        JoyStick.Disable();
        StandAllActor();
    }

    /// <summary>
    /// Handler for WinMsgType.StoryOver. The battle window and joystick only come back if BattleWin
    /// was open when the story began; if m_BattleWin was never stored, BattleWin is opened
    /// synchronously and its position recorded.
    /// </summary>
    void StoryOver(params object[] objs)
    {
        if (isOpenBattleWin)
        {
            if(m_BattleWin!=null){
                m_BattleWin.transform.position = m_PrevBattleWinPosition;
            }else{
                m_BattleWin = Singleton<UIWindowController>.Instance.OpenWindowSync("BattleWin");
                m_PrevBattleWinPosition = m_BattleWin.transform.position;
            }

            JoyStick.Enable();
        }

        // Uses the flag captured by ShowStory, so a story started with _isDoNext false ends
        // without advancing the script.
        if (isDoNextInStory)
        {
            LuaDoNext();
        }
    }

    #endregion
    public Actor CreatActor(int _heroID, Vector3 _pos, Vector3 _rot)
    {
        // Adds the new actor to group 1 as an Attacker, creates its player battle data, and
        // initialises properties with the -1 arguments, as CreatMob does for non-preset mobs.
        ActorInfo _info = ActorInfo.CreateActor(GenerateActorInstId(), _heroID , false, false, 1f, null, ActorMatType.InGame);
        BattleMgr.AddActor(_info, 1, EFighterType.Attacker);
        BattleMgr.CreatPlayerBattleData(_info.InstId, _info.Refdata.Id);
        _info.InitBattleProperties(-1, -1, -1, -1, false,string.Empty);
        _info.Position = _pos;
        _info.Actor.transform.eulerAngles = _rot;

        _info.Actor.gameObject.SetActive(true);
        return _info.Actor;
    }

    #region 回合中剧情

    /// <summary>
    /// 乱入
    /// </summary>
    /// <param name="_EventContent"></param>
    /// <param name="_isDoNext"></param>
    /// <param name="_waitTime"></param>
    /// <returns></returns>
    private IEnumerator Co_ActorShow(string _EventContent, bool _isDoNext, float _waitTime)
    {
        // Waits for the base BossShow sequence to finish before the optional delayed LuaDoNext.
        yield return StartCoroutine(BossShow(_EventContent));
        if (_isDoNext)
        {
            StartCoroutine(Co_LuaDoNextWaitForTime(_waitTime));
        }
    }

    public void UseShow(Actor _actor , string _skillname)
    {
        _actor.Roll();
    }

    /// <summary>
    /// 剧情脚本接口，继续下一步
    /// </summary>
    public void LuaDoNext()
    {
        // Every completion path in this stage funnels through here, so fast pass stops the script
        // from advancing at all.
        if(isFastPassNoviceStage){
            return;
        }
        LuaFramework.Util.CallMethod("NoviceGuide", "Next");
    }

    public void DoActorShow(string _content, bool _isDoNext, float _waitTime)
    {
        StartCoroutine(Co_ActorShow(_content, _isDoNext, _waitTime));
    }

    /// <summary>
    /// Always uses the preloaded Race_111, whatever _heroID is. It places the actor, routes its
    /// hurt events to OnActorHurt, makes it team leader, and points the camera, input and
    /// MechLightManager at PlayerMgr's main hero.
    /// </summary>
    public long CreatMainActor(int _heroID, Vector3 _pos, Vector3 _rot)
    {
        // This local shadows the mainActor field; the field is left untouched.
        Actor mainActor = Race_111;
        mainActor.Position = _pos;
        mainActor.transform.eulerAngles = _rot;
        PlayerInfo _playerInfo = Singleton<PlayerMgr>.Instance.PlayerInfo;
        // The hurt callback lets OnActorHurt refill this hero whenever its HP ratio drops below
        // 0.1.
        mainActor.ActorData.ActionCallBack_OnHurt.Add((_damage) => OnActorHurt(mainActor.ActorData, _damage));
        mainActor.EnableAIControl(false);
        _playerInfo.AddTeamHero(new TeamMateInfo(mainActor.ActorData));
        _playerInfo.SetLeaderHero(mainActor.InstId);
        //人物初始化
        Actor actorForController = Singleton<PlayerMgr>.Instance.GetMainHero();
        OrbitFollowCameraCtrl.Instance.traceTarget = mainActor.transform;
        InputCtr.MainPlayer = actorForController;

        if (SingletonMonoBehaviour<MechLightManager>.IsValid())
            SingletonMonoBehaviour<MechLightManager>.Instance.centerPoint = actorForController.transform;

        return mainActor.InstId;
    }
   
    /// <summary>
    /// Only 120 and 125 map to a preloaded actor; any other id leaves actor null and the next line
    /// throws NullReferenceException. The hero is added to the team dazed with no preset actions.
    /// </summary>
    public long CreatOtherActor(int _heroID, Vector3 _pos, Vector3 _rot)
    {
        Actor actor = null;
        if (_heroID == 120)
        {
            actor = Race_120;
        }
        else if (_heroID == 125)
        {
            actor = Race_125;
        }
        
        actor.Position = _pos;
        actor.transform.eulerAngles = _rot;
        PlayerInfo _playerInfo = Singleton<PlayerMgr>.Instance.PlayerInfo;
        actor.ActorData.ActionCallBack_OnHurt.Add((_damage) => OnActorHurt(actor.ActorData, _damage));
        _playerInfo.AddTeamHero(new TeamMateInfo(actor.ActorData));
        actor.AI.IsDaze = true;
        actor.ClearPresetActionCmdList();
        actor.EnableAIControl(false);

        // Calls fill the free slots in order: the first call sets SecondHero and the second sets
        // ThirdHero. A third call, with both slots filled, adds the hero to the team without
        // giving it a slot.
        if (_playerInfo.SecondHero == null)
        {
            _playerInfo.SecondHero = new TeamMateInfo(actor.ActorData);
        }
        else if (_playerInfo.ThirdHero == null)
        {
            _playerInfo.ThirdHero = new TeamMateInfo(actor.ActorData);
        }

        return actor.InstId;
    }

    /// <summary>
    /// Sends HeroReborn with the three current heroes; any of them may be null.
    /// </summary>
    public void ActiveHeroHeadIconButton()
    {
        MsgSender.SendMsg(SendType.HeroReborn, Singleton<PlayerMgr>.Instance.GetMainHero(), Singleton<PlayerMgr>.Instance.GetSecondHero(), Singleton<PlayerMgr>.Instance.GetThirdHero());
    }
    
    
    public long CreatMob(int _actorId, Vector3 _pos, Vector3 _rot, bool _acitveAI)
    {
        // Ids 929 and 930 are aliases that create 950 and 2711 with preset properties (1, 1, -1,
        // -1) instead of all -1. The mob is dazed unless _acitveAI is true, joins group 2 as a
        // Defencer, and routes its death to OnActorDead.
        long _instID = GenerateActorInstId();
        bool isUsePresetProperties = false;
        if (_actorId == 929)//使用预设的属性
        {
            _actorId = 950;//审配
            isUsePresetProperties = true;
        }
        if (_actorId == 930)//使用预设的属性
        {
            _actorId = 2711;//机械兵
            isUsePresetProperties = true;
        }

        ActorInfo _info;
        RefActor _refData = RefActor.GetRefData(_actorId);
        // A row with a nonzero CombinedPartId is created through CreateCombinedActor, which is
        // needed for multi-part units.
        if (_refData.CombinedPartId != 0)//组合单位
        {
            _info = ActorInfo.CreateCombinedActor(_instID, _actorId, true, false);
        }
        else
        {
            _info = ActorInfo.CreateActor(_instID, _actorId, true, true);
        }

        //mob出现不怒吼
        _info.Actor.AI.IsDaze = !_acitveAI;

        _info.Actor.transform.position = _pos;
        _info.Actor.transform.eulerAngles = _rot;

        _info.FighterType = EFighterType.Defencer;
        // The closure captures _info, so OnActorDead gets this exact actor when it dies.
        _info.ActionCallBack_OnDead.Add(() => OnActorDead(_info));

        BattleMgr.AddActor(_info, 2, EFighterType.Defencer);

        if (isUsePresetProperties)
        {
            _info.InitBattleProperties(1,1,-1,-1,false,string.Empty);
        }
        else
        {
            _info.InitBattleProperties(-1,-1,-1,-1,false,string.Empty);
        }

        // A Boss spawn is announced, stored for the team skill guide, and gets a hurt callback for
        // the low-HP step. It also allows captain switching for all three heroes and wakes up the
        // main hero.
        if (_info.ActorType == EActorType.Boss)
        {
            MsgSender.SendMsg(SendType.BossAppear, _info);

            bossActorInfo = _info;
            _info.ActionCallBack_OnHurt.Add((_damage) => OnActorHurt(_info, _damage));

            isFirstHeroCanSwitchCaptain = true;
            isThirdHeroCanSwitchCaptain = true;
            isSecondHeroCanSwitchCaptain = true;
            if (Singleton<PlayerMgr>.Instance.GetMainHero() != null)
            {
                Singleton<PlayerMgr>.Instance.GetMainHero().AI.IsDaze = false;
            }

        }

        return _instID;
    }

    public void CreateMob260(UnityEngine.Vector3 _pos, UnityEngine.Vector3 _rot)
    {
    }


    /// <summary>
    /// 创建一个XX秒的无敌敌人
    /// </summary>
    /// <param name="_actorId"></param>
    /// <param name="_pos"></param>
    /// <param name="_rot"></param>
    /// <param name="_protectTime">持续一段时间无敌</param>
    public void CreateMobWithSpecialShow(int _actorId, UnityEngine.Vector3 _pos, UnityEngine.Vector3 _rot,float _protectTime,string _animClipName = "SpecialShow")
    {
        // Starts the spawn as a coroutine so the random delay and protection timer do not block
        // the caller.
        StartCoroutine(Co_CreateMobWithSpecialShow(_actorId,  _pos,  _rot, _protectTime, _animClipName));
    }

    /// <summary>
    /// The mob gets a random 0 to 0.3 s delay, plays _animClipName, and stays invulnerable with AI
    /// off for _protectTime scaled seconds, after which AI takes over.
    /// </summary>
    private IEnumerator Co_CreateMobWithSpecialShow(int _actorId, Vector3 _pos, Vector3 _rot, float _protectTime, string _animClipName)
    {
        // The float overload of Random.Range is used, so the delay can be any value from 0 to 0.3.
        yield return new WaitForSeconds(UnityEngine.Random.Range(0,0.3f));

        long _instID = GenerateActorInstId();

        ActorInfo _info;
        
        _info = ActorInfo.CreateActor(_instID, _actorId, true, false);

        _info.InitBattleProperties(-1,-1,-1,-1,false,string.Empty);
        _info.Actor.RefreshGroundHeight();
        _info.Actor.EnableAIControl(false);
        _info.Actor.IsProtecting = true;

        _info.Actor.transform.position = _pos;
        _info.Actor.transform.eulerAngles = _rot;
        _info.Actor.Animator.Play(_animClipName);

        _info.Actor.ShowModel(true,false);

        _info.FighterType = EFighterType.Defencer;
        _info.ActionCallBack_OnDead.Add(() => OnActorDead(_info));

        // The mob is registered in group 2 before the protection wait, so it already counts as an
        // enemy while invulnerable.
        BattleMgr.AddActor(_info, 2, EFighterType.Defencer);

        yield return new WaitForSeconds(_protectTime);

        _info.Actor.IsProtecting = false;
        _info.Actor.EnableAIControl(true);
    }

    private IEnumerator Co_CreateMob260WhitShow(UnityEngine.Vector3 _pos, UnityEngine.Vector3 _rot)
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0, 0.7f));

    }

    private void OnActorHurt(ActorInfo _info, int _damage)
    {
        // The HP ratio decides the case. A player at 90/1000 (0.09) is refilled to MaxHp, so
        // heroes cannot die in the tutorial. A boss at 140/1000 (0.14) triggers one LuaDoNext,
        // guarded by isTriggerBossHpEvent; the threshold in the code is 0.15.
        float rate = (float)_info.Properties.Hp.Value / (float)_info.Properties.MaxHp.Value;
        if (_info.ActorType == EActorType.Player)
        {
            if (rate < 0.1f)
            {
                _info.Properties.Hp.Value = _info.Properties.MaxHp.Value;
            }
        }
        else if (_info.ActorType == EActorType.Boss)
        {
            if (rate < 0.15f && !isTriggerBossHpEvent)
            {
                isTriggerBossHpEvent = true;

                LuaDoNext();
            }
        }
    }

    public void AddTeamSkillEnergyToFull()
    {
        // Adds one full upper limit to the current energy rather than setting it; for example 300
        // with a limit of 1000 assigns 1300 to TeamEnergy.
        NewTeamSkillMgr.Instance.TeamEnergy += NewTeamSkillMgr.Instance.TeamEnergyUpperLimit;
    }

    /// <summary>
    /// Sends the button set to the battle window and keeps a copy in ActiveButtonList, so later
    /// changes to _list do not affect the stored set.
    /// </summary>
    public void ActiveSkillButton(List<int> _list)
    {
        MsgSender.SendMsg(SendType.SetBattleWinSkillButtonActive, _list);
        ActiveButtonList.Clear();
        ActiveButtonList.AddRange(_list);
    }

    public void StartGuild(int _guildId)
    {
    }

    public void StopGuild(int _guildId)
    {
    }

    /// <summary>
    /// Before a new stop action is stored, the previous one runs, so two guides are never left open
    /// together. The 8 s timer is restarted by name; because WaitForSeconds counts scaled time, it
    /// does not advance while a guide holds timeScale at 0.
    /// </summary>
    private void AutoStopGuild(Action _action)
    {
        if (StopGuildAction != null)
        {
            StopGuildAction();
        }
        StopGuildAction = _action;
        StopCoroutine("Co_AutoStopGuild");
        StartCoroutine("Co_AutoStopGuild");
    }

    private IEnumerator Co_AutoStopGuild()
    {
        yield return new WaitForSeconds(8.0f);
        if (StopGuildAction != null)
        {
            StopGuildAction();
        }
        StopGuildAction = null;
    }

    /// <summary>
    /// 开启技能引导
    /// </summary>
    public void StartSpecialSkillGuild()
    {
        // Ungreys the icon, resets the hero's offsetting skill so it is ready, shows the black
        // drop and guide text, and highlights the button. UnscaledTimeEffect lets the highlight
        // animate while timeScale is 0, and the game stays paused until the button is clicked.
        RuntimeManager.PlayOneShot("event:/novice_vocal/Novice_6");
        // GetChildControl resolves the button by its path under UIRoot2D; the matching Stop method
        // looks it up again by the same path.
        Button specialSkillButton = UGUITool.GetChildControl<Button>(UIRoot2D, "NormalPanel/BattleWin/Go_HeroSkill/Btn_SpecialSkill");

        ImageEffect _img = UGUITool.GetChildControl<ImageEffect>(specialSkillButton.gameObject, "Img_Icon");
        if (_img != null)
        {
            _img.EndGray();
        }

        Player mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
        RefActor refData = mainHero.ActorData.Refdata;

        ActorSkillInfo skillInfo = mainHero.ActorData.SkillMgr.GetSkillInfo(refData.OffsettingSkillId);
        if (skillInfo != null)
        {
            skillInfo.Reset();
        }

        StartBlackDrop();

        specialSkillButton.onClick.AddListener(SpecialSkillButton_OnClick);

        NoviceGuideBiz _biz = new NoviceGuideBiz(GameMessage.GetLang("$NoviceReflect"));
        Singleton<UIWindowController>.Instance.OpenWindow("NewbieGuideWin", _biz);
        UGUITool.AddMissingComponent<UnscaledTimeEffect>(Singleton<SFXPlay>.Instance.PlayUIEffect(specialSkillButton.gameObject, "E_UI_NewbieGuide_1", 1, true));

        // The pause is set last, after all UI is shown; StopSpecialSkillGuild restores timeScale
        // to 1.
        Time.timeScale = 0;

    }

    private IEnumerator Co_StartSpecialSkillGuild()
    {
        yield return new WaitForSeconds(1.5f);
        
    }

    /// <summary>
    /// The listener added in the Start method routes the click here, and the Stop method removes it
    /// again.
    /// </summary>
    private void SpecialSkillButton_OnClick()
    {
        StopSpecialSkillGuild();
    }

    /// <summary>
    /// 关闭技能引导
    /// </summary>
    private void StopSpecialSkillGuild()
    {
        // Time resumes before the UI is torn down, so any waits queued behind this guide start
        // counting.
        Time.timeScale = 1;

        Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin");
        Button specialSkillButton = UGUITool.GetChildControl<Button>(UIRoot2D, "NormalPanel/BattleWin/Go_HeroSkill/Btn_SpecialSkill");
        Singleton<SFXPlay>.Instance.Stop(specialSkillButton.gameObject);
        // Removing only this listener leaves the button's other handlers in place.
        specialSkillButton.onClick.RemoveListener(SpecialSkillButton_OnClick);

        StopBlackDrop();
    }

    /// <summary>
    /// 开启普通技能1引导
    /// </summary>
    public void StartMoba1Guild()
    {
        // Same pause-and-highlight pattern as the special skill guide, but without the black drop
        // or a cooldown reset.
        RuntimeManager.PlayOneShot("event:/novice_vocal/Novice_3");
        Button moba1Button = UGUITool.GetChildControl<Button>(UIRoot2D, "NormalPanel/BattleWin/Go_HeroSkill/Btn_Skill_01");

        moba1Button.onClick.AddListener(Moba1Button_OnClick);
        NoviceGuideBiz _biz = new NoviceGuideBiz(GameMessage.GetLang("$NoviceMOBA"));
        Singleton<UIWindowController>.Instance.OpenWindow("NewbieGuideWin", _biz);
        UGUITool.AddMissingComponent<UnscaledTimeEffect>(Singleton<SFXPlay>.Instance.PlayUIEffect(moba1Button.gameObject, "E_UI_NewbieGuide_1", 1, true));

        Time.timeScale = 0;
    }

    private void Moba1Button_OnClick()
    {
        StopMoba1Guild();
    }

    /// <summary>
    /// 关闭普通技能1引导
    /// </summary>
    private void StopMoba1Guild()
    {
        // Restores normal time; the guide's highlight effect is stopped next.
        Time.timeScale = 1;

        Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin");
        Button moba1Button = UGUITool.GetChildControl<Button>(UIRoot2D, "NormalPanel/BattleWin/Go_HeroSkill/Btn_Skill_01");
        Singleton<SFXPlay>.Instance.Stop(moba1Button.gameObject);
        moba1Button.onClick.RemoveListener(Moba1Button_OnClick);
    }

    /// <summary>
    /// 开启普通技能2引导
    /// </summary>
    public void StartMoba2Guild()
    {
        // Same pattern as the first skill guide, plus the black drop, which StopMoba2Guild removes
        // again.
        RuntimeManager.PlayOneShot("event:/novice_vocal/Novice_4");
        Button moba2Button = UGUITool.GetChildControl<Button>(UIRoot2D, "NormalPanel/BattleWin/Go_HeroSkill/Btn_Skill_02");

        StartBlackDrop();

        moba2Button.onClick.AddListener(Moba2Button_OnClick);
        NoviceGuideBiz _biz = new NoviceGuideBiz(GameMessage.GetLang("$NoviceMOBA"));
        Singleton<UIWindowController>.Instance.OpenWindow("NewbieGuideWin", _biz);
        UGUITool.AddMissingComponent<UnscaledTimeEffect>(Singleton<SFXPlay>.Instance.PlayUIEffect(moba2Button.gameObject, "E_UI_NewbieGuide_1", 1, true));

        Time.timeScale = 0;

    }

    private IEnumerator Co_StartMoba2Guild()
    {
        yield return new WaitForSeconds(0);
        
    }

    private void Moba2Button_OnClick()
    {
        StopMoba2Guild();
    }

    /// <summary>
    /// 关闭普通技能2引导
    /// </summary>
    private void StopMoba2Guild()
    {
        // The black drop is removed right after time resumes, before the window closes.
        Time.timeScale = 1;

        StopBlackDrop();

        Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin");
        Button MOba2Button = UGUITool.GetChildControl<Button>(UIRoot2D, "NormalPanel/BattleWin/Go_HeroSkill/Btn_Skill_02");
        Singleton<SFXPlay>.Instance.Stop(MOba2Button.gameObject);
        MOba2Button.onClick.RemoveListener(Moba2Button_OnClick);
    }
    
    /// <summary>
    /// 开启普通攻击引导
    /// </summary>
    public void StartCommonAttackGuild()
    {
        // Unlike the other button guides, this one does not pause time, and one click is not
        // enough to end it; see CommonAttackButton_OnClick.
        RuntimeManager.PlayOneShot("event:/novice_vocal/Novice_2");
        Button commonAttackButton = UGUITool.GetChildControl<Button>(UIRoot2D, "NormalPanel/BattleWin/Go_HeroSkill/Btn_CommonAttack");

        UGUITool.AddMissingComponent<UnscaledTimeEffect>(Singleton<SFXPlay>.Instance.PlayUIEffect(commonAttackButton.gameObject, "E_UI_NewbieGuide_1", 1, true));

        commonAttackButton.onClick.AddListener(CommonAttackButton_OnClick);

        NoviceGuideBiz _biz = new NoviceGuideBiz(GameMessage.GetLang("$NoviceAttack"));
        Singleton<UIWindowController>.Instance.OpenWindow("NewbieGuideWin", _biz);
    }

    /// <summary>
    /// 关闭普通攻击引导
    /// </summary>
    private void StopCommonAttackGuild()
    {
        // Closes the attack guide window, stops the highlight and unhooks the click handler.
        Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin");
Button commonAttackButton = UGUITool.GetChildControl<Button>(UIRoot2D, "NormalPanel/BattleWin/Go_HeroSkill/Btn_CommonAttack");
        Singleton<SFXPlay>.Instance.Stop(commonAttackButton.gameObject);
        commonAttackButton.onClick.RemoveListener(CommonAttackButton_OnClick);
    }

    /// <summary>
    /// 触发技能按钮时停止普通攻击引导
    /// </summary>
    private void CommonAttackButton_OnClick()
    {
        // Ends the guide only once the first actor in the list of group 1's opponents is below
        // half HP. For example, 400/1000 (0.4) stops it, while 600/1000 keeps it running on
        // further clicks.
        if (BattleMgr.GetOtherGroupActorList(1, false).Count > 0)
        {
            if ((float)BattleMgr.GetOtherGroupActorList(1, false)[0].Properties.Hp.Value / (float)BattleMgr.GetOtherGroupActorList(1, false)[0].Properties.MaxHp.Value < 0.5f)
            {
                StopCommonAttackGuild();
            }
        }
    }
    /// <summary>
    /// 开启摇杆引导
    /// </summary>
    public void StartJoyGuild()
    {
        // Shows the ground arrow, the move text and a highlight on the joystick base. Time is not
        // paused; JoyUpdate closes the guide on the first touch.
        RuntimeManager.PlayOneShot("event:/novice_vocal/Novice_1");

        NoviceArrow = Singleton<LocalAssetMgr>.Instance.Load_Effect("Effect_Guide_1");


        NoviceArrow.AddMissingComponent<ArrowControler>();
        NoviceArrow.SetActive(true);

        NoviceGuideBiz _biz = new NoviceGuideBiz(GameMessage.GetLang("$NoviceMove"));
        Singleton<UIWindowController>.Instance.OpenWindow("NewbieGuideWin", _biz);

        GameObject guiJoyStick = UIRoot2D.transform.Find("UICamera/CatJoyStick/Base").gameObject;
        UGUITool.AddMissingComponent<UnscaledTimeEffect>(Singleton<SFXPlay>.Instance.PlayUIEffect(guiJoyStick, "E_UI_NewbieGuide_1", 1, true));
    }

    /// <summary>
    /// Matches GameTimer's per-frame callback signature and removes itself from UpdateCallBack
    /// after the first touch, so the check stops running.
    /// </summary>
    public void JoyUpdate(float _delat)
    {
        if (JoyStick.IsTouch())
        {
            StopJoyGuild();
            GameTimer.Instance.UpdateCallBack.Del(JoyUpdate);
        }
    }

    /// <summary>
    /// 关闭摇杆引导
    /// </summary>
    public void StopJoyGuild()
    {
        // The flag makes this one-shot: a second call, whether from JoyUpdate or elsewhere, does
        // nothing.
        if (isSkipJoyGuild)
        {
            return;
        }

        Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin");

        GameObject guiJoyStick = UIRoot2D.transform.Find("UICamera/CatJoyStick/Base").gameObject;
        Singleton<SFXPlay>.Instance.Stop(guiJoyStick);
        isSkipJoyGuild = true;
    }

    /// <summary>
    /// 开启切换领路人引导
    /// </summary>
    public void StartHeroHeadIconGuild(bool _isSecondHero)
    {
        // Runs as a coroutine because the guide has timed waits.
        StartCoroutine(Co_StartHeroHeadIconGuild(_isSecondHero));
    }

    /// <summary>
    /// The second-hero version waits 1 s; the third-hero version first clears all skill buttons and
    /// waits 1.5 s. Only the chosen icon is highlighted and unlocked before time pauses.
    /// </summary>
    private IEnumerator Co_StartHeroHeadIconGuild(bool _isSecondHero)
    {
        if (_isSecondHero)
        {
            yield return new WaitForSeconds(1.0f);
        }
        else
        {
            ActiveSkillButton(new List<int>());
            yield return new WaitForSeconds(1.5f);
        }
        NoviceGuideBiz _biz = new NoviceGuideBiz(GameMessage.GetLang("$NoviceSwitch"));
        Singleton<UIWindowController>.Instance.OpenWindow("NewbieGuideWin", _biz);

        Button heroHeadIcon = null;
        if (_isSecondHero)
        {
            isSecondHeroCanSwitchCaptain = true;
            RuntimeManager.PlayOneShot("event:/novice_vocal/Novice_5");
            heroHeadIcon = UGUITool.GetChildControl<Button>(UIRoot2D, "NormalPanel/BattleWin/Go_HeroInfo/Go_Hero_02/Img_IconMask/Img_Icon");
        }
        else
        {
            isThirdHeroCanSwitchCaptain = true;
            heroHeadIcon = UGUITool.GetChildControl<Button>(UIRoot2D, "NormalPanel/BattleWin/Go_HeroInfo/Go_Hero_03/Img_IconMask/Img_Icon");
        }
        UGUITool.AddMissingComponent<UnscaledTimeEffect>(Singleton<SFXPlay>.Instance.PlayUIEffect(heroHeadIcon.gameObject, "E_UI_NewbieGuide_1", 1, true));

        heroHeadIcon.onClick.AddListener(HeroHeadIcon_OnClick);

        // Because WaitForSeconds counts scaled time, the waits below only finish after
        // HeroHeadIcon_OnClick restores timeScale. The follow-up guide therefore starts 0.5 s
        // (second hero) or 1.5 s (third hero) after the click.
        Time.timeScale = 0;

        if (_isSecondHero)
        {
            yield return new WaitForSeconds(0.5f);
            List<int> skillList = new List<int>();
            skillList.Add(1);
            skillList.Add(2);
            skillList.Add(3);
            skillList.Add(5);
            // The second-hero path unlocks buttons 1, 2, 3 and 5 and chains into the second skill
            // guide; the third-hero path unlocks 1 to 5 and chains into the special skill guide.
            ActiveSkillButton(skillList);
            StartMoba2Guild();
        }
        else
        {
            yield return new WaitForSeconds(1.5f);
            List<int> skillList = new List<int>();
            skillList.Add(1);
            skillList.Add(2);
            skillList.Add(3);
            skillList.Add(4);
            skillList.Add(5);
            ActiveSkillButton(skillList);
            StartSpecialSkillGuild();
        }
    }

    /// <summary>
    /// 关闭切换领路人引导
    /// </summary>
    private void StopHeroHeadIconGuild()
    {
        // Clears both icon guides no matter which one was shown. It then idles the main hero,
        // resets its offsetting and moba skill cooldowns, refreshes the cooldown display for the
        // team leader, and wakes the other two heroes.
        Time.timeScale = 1;
        isSecondHeroCanSwitchCaptain = false;
        isThirdHeroCanSwitchCaptain = false;

        Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin");

        Button secondHeroHeadIcon = UGUITool.GetChildControl<Button>(UIRoot2D, "NormalPanel/BattleWin/Go_HeroInfo/Go_Hero_02/Img_IconMask/Img_Icon");
        Button thirdHeroHeadIcon = UGUITool.GetChildControl<Button>(UIRoot2D, "NormalPanel/BattleWin/Go_HeroInfo/Go_Hero_03/Img_IconMask/Img_Icon");
        Singleton<SFXPlay>.Instance.Stop(secondHeroHeadIcon.gameObject);
        Singleton<SFXPlay>.Instance.Stop(thirdHeroHeadIcon.gameObject);

        secondHeroHeadIcon.onClick.RemoveListener(HeroHeadIcon_OnClick);
        thirdHeroHeadIcon.onClick.RemoveListener(HeroHeadIcon_OnClick);

        Player mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();




        mainHero.Stand();

        RefActor refData = mainHero.ActorData.Refdata;
        ActorSkillInfo skillInfo = mainHero.ActorData.SkillMgr.GetSkillInfo(refData.OffsettingSkillId);
        if (skillInfo != null)
        {
            skillInfo.Reset();
        }

        for (int i = 0; i < refData.mobaSkillIds.Count; i++)
        {
            ActorMobaSkillInfo mobaSkill = mainHero.ActorData.SkillMgr.GetMobaSkillInfo(refData.mobaSkillIds[i]);
            if (mobaSkill != null)
            {
                mobaSkill.ReSet();
            }
        }

        // The cooldown display is only refreshed when a BattleWin instance is found.
        BattleWin battleWin = Singleton<UIWindowController>.Instance.GetWindow<BattleWin>("BattleWin");
        if (battleWin != null)
            battleWin.RefreshSkillCD(Singleton<PlayerMgr>.Instance.PlayerInfo.LeaderHero.ActorData);


        // ActorForceSkillEnable is sent with false after the skill resets.
        MsgSender.SendMsg(SendType.ActorForceSkillEnable, false);

        if (Singleton<PlayerMgr>.Instance.GetSecondHero() != null)
        {
            Singleton<PlayerMgr>.Instance.GetSecondHero().AI.IsDaze = false;
            Singleton<PlayerMgr>.Instance.GetSecondHero().Stand();
        }

        if (Singleton<PlayerMgr>.Instance.GetThirdHero() != null)
        {
            Singleton<PlayerMgr>.Instance.GetThirdHero().AI.IsDaze = false;
            Singleton<PlayerMgr>.Instance.GetThirdHero().Stand();
        }
    }

    private void HeroHeadIcon_OnClick()
    {
        StopHeroHeadIconGuild();
    }

    /// <summary>
    /// 开启激怒技能引导
    /// </summary>
    public void StartRageSkillGuild()
    {
        // Runs as a coroutine so it can wait before the guide appears.
        StartCoroutine(Co_StartRageSkillGuild());
    }

    private IEnumerator Co_StartRageSkillGuild()
    {
        // After 1.8 s scaled, only buttons 1 and 5 are unlocked, and every present hero gets Rage
        // set directly to 1100 so the rage skill can be used.
        yield return new WaitForSeconds(1.8f);
        List<int> skillList = new List<int>();
        skillList.Add(1);
        skillList.Add(5);
        ActiveSkillButton(skillList);
        RuntimeManager.PlayOneShot("event:/novice_vocal/Novice_7");
        Singleton<PlayerMgr>.Instance.GetMainHero().ActorData.Rage.Value = 1100;

        if (Singleton<PlayerMgr>.Instance.GetSecondHero() != null)
        {
            Singleton<PlayerMgr>.Instance.GetSecondHero().ActorData.Rage.Value = 1100;
        }

        if (Singleton<PlayerMgr>.Instance.GetThirdHero() != null)
        {
            Singleton<PlayerMgr>.Instance.GetThirdHero().ActorData.Rage.Value = 1100;
        }
        
        NoviceGuideBiz _biz = new NoviceGuideBiz(GameMessage.GetLang("$NoviceFury"));
        Singleton<UIWindowController>.Instance.OpenWindow("NewbieGuideWin", _biz);

        Button RageSkill = UGUITool.GetChildControl<Button>(UIRoot2D, "NormalPanel/BattleWin/Go_HeroSkill/Btn_RageSkill");
        UGUITool.AddMissingComponent<UnscaledTimeEffect>(Singleton<SFXPlay>.Instance.PlayUIEffect(RageSkill.gameObject, "E_UI_NewbieGuide_1", 1, true));

        RageSkill.onClick.AddListener(RageSkillButton_OnClick);

        StartBlackDrop();

        // The game pauses until the rage button is clicked; StopRageSkillGuild restores time and
        // removes the black drop.
        Time.timeScale = 0;
    }

    private void StopRageSkillGuild()
    {
        Time.timeScale = 1;

        Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin");
        Button RageSkill = UGUITool.GetChildControl<Button>(UIRoot2D, "NormalPanel/BattleWin/Go_HeroSkill/Btn_RageSkill");
        Singleton<SFXPlay>.Instance.Stop(RageSkill.gameObject);
        RageSkill.onClick.RemoveListener(RageSkillButton_OnClick);

        StopBlackDrop();
    }

    private void RageSkillButton_OnClick()
    {
        StopRageSkillGuild();
    }

    protected override bool OnActorDead(ActorInfo _info)
    {
        // For a mob, the script advances when GetOtherGroupActorList(1,false) still holds exactly
        // one actor and isDoNextInMobDeath is on. A boss death instead closes the battle UI,
        // disables input, plays a time slow and radial blur from RefGeneral values, and advances
        // the script 2 s later. The method always returns true.
        if (_info.ActorType == EActorType.Mob)
        {
            if (BattleMgr.GetOtherGroupActorList(1,false).Count - 1 == 0 && isDoNextInMobDeath)
            {
                LuaDoNext();
                
            }
        }
        else if (_info.ActorType == EActorType.Boss)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("BattleWin");
            UnityEngineExtends.Destroy(NoviceArrow);
            JoyStick.Disable();

            // Both effects use the same MonsterDeadTimeSlowDuration value; only the amounts
            // differ.
            SingletonMonoBehaviour<PostEffect>.Instance.DO_TimeSlow(RefGeneral.GetFloatValue("MonsterDeadTimeSlowDuration"), RefGeneral.GetFloatValue("MonsterDeadTimeSlowAmount"));
            SingletonMonoBehaviour<PostEffect>.Instance.DO_RadialBlur(RefGeneral.GetFloatValue("MonsterDeadTimeSlowDuration"), RefGeneral.GetFloatValue("LastHitCamEffectAmount"));


            StartCoroutine(Co_LuaDoNextWaitForTime(2f));
        }

        return true;
    }

    /// <summary>
    /// 测试用，杀死所有的敌方小怪
    /// </summary>
    public void KillAllMob()
    {
        // Only Mob-type actors die; a Boss is left alive.
        BattleMgr.GetAllActorList(allActor);
        foreach (ActorInfo _info in allActor)
        {
            if (_info.ActorType == EActorType.Mob)
            {
                _info.DeadBySelf();
            }
        }
    }

    /// <summary>
    /// 设置当小怪死亡后是否自动执行下一步剧情
    /// </summary>
    /// <param name="_value"></param>
    public void SetDoNextInMobDeath(bool _value)
    {
        // Must be set before the last mob in a wave dies, or OnActorDead will not call LuaDoNext
        // for it.
        isDoNextInMobDeath = _value;
    }

    /// <summary>
    /// 带时间的Lua接口
    /// </summary>
    /// <param name="_time"></param>
    /// <returns></returns>
    private IEnumerator Co_LuaDoNextWaitForTime(float _time)
    {
        // WaitForSeconds counts scaled time, so a pause or time slow lengthens this delay.
        yield return new WaitForSeconds(_time);
        LuaDoNext();
    }

    public void DoVictory(Vector3 _pos)
    {
        // Every living hero loses AI control and is placed at a fixed slot by ref id: 120 to the
        // right at x -12.48, 125 to the left at x -17, any other at x -15.09. Each then has its
        // queued commands cleared and is given a stand command.
        Actor mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
        Actor secondHero = Singleton<PlayerMgr>.Instance.GetSecondHero();
        Actor thirdHero = Singleton<PlayerMgr>.Instance.GetThirdHero();

        List<Actor> list = new List<Actor>();
        if (mainHero != null && !mainHero.ActorData.IsDead())
        {
            mainHero.EnableAIControl(false);
            list.Add(mainHero);
        }

        if (secondHero != null && !secondHero.ActorData.IsDead())
        {
            secondHero.EnableAIControl(false);
            list.Add(secondHero);
        }

        if (thirdHero != null && !thirdHero.ActorData.IsDead())
        {
            thirdHero.EnableAIControl(false);
            list.Add(thirdHero);
        }

        for (int i = 0; i < list.Count; i++)
        {
            Vector3 _posOff = new Vector3(-15.09f, 4.16f, -54.17f);
            if (list[i].ActorData.Refdata.Id == 120)
            {
                _posOff = new Vector3(-12.48f, 4.16f, -54.16f);
            }
            else if(list[i].ActorData.Refdata.Id == 125)
            {
                _posOff = new Vector3(-17f, 4.16f, -54.18f);
            }
            list[i].Position = _posOff;
            list[i].transform.eulerAngles = new Vector3(0, 0, 1);
            list[i].ActionController.ClearCommand();
            list[i].PushAct(ActionCmd.Stand());

            list[i].RecoverColour();
        }
    }

    #endregion

    #region 大招前触发剧情添加功能

    /// <summary>
    /// 开启大招引导
    /// </summary>
    public void StartTeamSkillGuild()
    {
        // The boss becomes invulnerable until the team skill button is pressed. RemoveAllListeners
        // drops every listener added to the button through AddListener, so only
        // TeamSkillButton_OnClick responds during the guide. Time is not paused here.
        bossActorInfo.Actor.IsProtecting = true;
        NoviceGuideBiz _biz = new NoviceGuideBiz(GameMessage.GetLang("$NoviceUltimate"));
        Singleton<UIWindowController>.Instance.OpenWindow("NewbieGuideWin", _biz);

        Button TeamSkillButton = UGUITool.GetChildControl<Button>(UIRoot2D, "NormalPanel/BattleWin/Go_TeamSkill/Btn_TeamSkill");
        UGUITool.AddMissingComponent<UnscaledTimeEffect>(Singleton<SFXPlay>.Instance.PlayUIEffect(TeamSkillButton.gameObject, "E_UI_NewbieGuide_1", 1, true));

        TeamSkillButton.onClick.RemoveAllListeners();
        TeamSkillButton.onClick.AddListener(TeamSkillButton_OnClick);
    }

    private IEnumerator Co_AutoDoCastTeamSkill()
    {
        // Tries to cast up to ten times, 0.5 s apart (about 5 s of scaled time), and stops at the
        // first success.
        for (int _r = 0; _r < 10; _r++)
        {
            if (Singleton<BattleWinMgr>.Instance.DoCastTeamSkill())
            {
                yield break;
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// 关闭大招引导
    /// </summary>
    private void StopTeamSkillGuild()
    {
        // Removes the boss's invulnerability and the guide UI. If the player has not cast yet, the
        // cast is retried by Co_AutoDoCastTeamSkill.
        bossActorInfo.Actor.IsProtecting = false;

        Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin");
        Button TeamSkillButton = UGUITool.GetChildControl<Button>(UIRoot2D, "NormalPanel/BattleWin/Go_TeamSkill/Btn_TeamSkill");
        Singleton<SFXPlay>.Instance.Stop(TeamSkillButton.gameObject);
        TeamSkillButton.onClick.RemoveListener(TeamSkillButton_OnClick);

        if (!isCastTeamSkill)
        {
            StartCoroutine("Co_AutoDoCastTeamSkill");
        }
    }

    /// <summary>
    /// 按下大招按钮关闭大招引导
    /// </summary>
    private void TeamSkillButton_OnClick()
    {
        // The flag and unprotect happen before the cast attempt. If DoCastTeamSkill returns false,
        // the guide stays open and a later click tries again.
        isCastTeamSkill = true;
        bossActorInfo.Actor.IsProtecting = false;

        if (Singleton<BattleWinMgr>.Instance.DoCastTeamSkill())
        {
            StopTeamSkillGuild();
        }
    }

    #endregion

    /// <summary>
    /// 由角色释放普通技能（剧情使用）
    /// </summary>
    /// <param name="_instId"></param>
    /// <param name="_skillId"></param>
    public void ActorCasterSkill(long _instId, int _skillId)
    {
        // The attack is aimed along the vector from the actor to the camera position. The actor's
        // next SkillCompleteEvent advances the script through OnSkillComplete; an unknown id does
        // nothing.
        actorInCasterSkill = FindActorByInstId(_instId);
        if (actorInCasterSkill != null)
        {
            actorInCasterSkill.PushAct(ActionCmd.Attack(OrbitFollowCameraCtrl.Instance.gameObject.transform.position - actorInCasterSkill.Position, _skillId));
            actorInCasterSkill.SFXEventHelperCache.SkillCompleteEvent += OnSkillComplete;
        }
    }

    private void OnSkillComplete()
    {
        // Unsubscribing first keeps a later skill by the same actor from advancing the script
        // again.
        actorInCasterSkill.SFXEventHelperCache.SkillCompleteEvent -= OnSkillComplete;

        LuaDoNext();
    }

    /// <summary>
    /// 移动摄像机到一定状态下的某角色并在一段时间后切换回来的
    /// </summary>
    /// <param name="_instId"></param>
    /// <param name="time"></param>
    public void MoveCameraToActorWithTime(long _instId, float time)
    {
        // Runs as a coroutine so the camera can be switched back after the given time.
        StartCoroutine(Co_MoveCameraToActorWithTime(_instId, time));
    }

    private IEnumerator Co_MoveCameraToActorWithTime(long _instId, float time)
    {
        // Hides BattleWin, disables input and idles the heroes. The camera follows the actor for
        // time scaled seconds and then returns to the previous target; if the actor is not found,
        // the camera stays put but the wait still happens.
        if (m_BattleWin != null)
        {
            m_PrevBattleWinPosition = m_BattleWin.transform.position;
            m_BattleWin.transform.position = Constant.SPECIAL_POSITION_FOR_HIDE;
        }
        JoyStick.Disable();
        StandAllActor();

        Actor actor = FindActorByInstId(_instId);
        Transform oldTarget = OrbitFollowCameraCtrl.Instance.traceTarget;

        if(actor != null){
            OrbitFollowCameraCtrl.Instance.SetTraceTarget(actor.transform, false);
        }
        
        yield return new WaitForSeconds(time);
        OrbitFollowCameraCtrl.Instance.SetTraceTarget(oldTarget, false);
        if (m_BattleWin != null)
        {
            m_BattleWin.transform.position = m_PrevBattleWinPosition;
        }
        JoyStick.Enable();
    }

    /// <summary>
    /// Each hero that exists has its command queue cleared and is forced into Idle_0, so no
    /// scripted move keeps running during a story or camera shot.
    /// </summary>
    private void StandAllActor()
    {
        if (Singleton<PlayerMgr>.Instance.GetMainHero() != null)
        {
            Singleton<PlayerMgr>.Instance.GetMainHero().ActionController.ClearCommand();
            Singleton<PlayerMgr>.Instance.GetMainHero().Play("Idle_0", BaseActionObj.IdleState);
        }
        if (Singleton<PlayerMgr>.Instance.GetSecondHero() != null)
        {
            Singleton<PlayerMgr>.Instance.GetSecondHero().ActionController.ClearCommand();
            Singleton<PlayerMgr>.Instance.GetSecondHero().Play("Idle_0", BaseActionObj.IdleState);
        }
        if (Singleton<PlayerMgr>.Instance.GetThirdHero() != null)
        {
            Singleton<PlayerMgr>.Instance.GetThirdHero().ActionController.ClearCommand();
            Singleton<PlayerMgr>.Instance.GetThirdHero().Play("Idle_0", BaseActionObj.IdleState);
        }
    }

    /// <summary>
    /// Linear search by instance id that refills the shared allActor list; returns null when no
    /// actor matches.
    /// </summary>
    private Actor FindActorByInstId(long _instId)
    {
        Actor actor = null;

        BattleMgr.GetAllActorList(allActor);

        for (int i = 0; i < allActor.Count; i++)
        {
            if (allActor[i].InstId == _instId)
            {
                actor = allActor[i].Actor;
                break;
            }
        }
        return actor;
    }

    public void CreateCage(Vector3 _pos, Vector3 _rot)
    {
        // Creates the Ironcage door asset at the given pose. The stored Cage reference replaces
        // any earlier one without destroying it.
        GameObject _cage = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_SceneDoor("Ironcage"));
        _cage.transform.position = _pos;
        _cage.transform.eulerAngles = _rot;
        cage = _cage.GetComponent<Cage>();
    }


    /// <summary>
    /// Returns 0 when no cage exists. Otherwise the heroine is created at the cage's pose with AI
    /// off, and the cage is initialised with her data.
    /// </summary>
    public long CreateHeroine(int _actorId)
    {
        if (cage == null)
        {
            return 0;
        }
        Heroine = CreatActor(_actorId, cage.gameObject.transform.position, cage.gameObject.transform.eulerAngles);
        Heroine.EnableAIControl(false);
        cage.Init(Heroine.ActorData);

        return Heroine.InstId;
    }

    public void SaveHeroine()
    {
        // All three heroes must exist, since each is used without a null check. They lose AI and
        // captain status and switch to pathfinding; the camera follows the one whose ref id is 111
        // (the last match wins).
        Singleton<UIWindowController>.Instance.CloseWindow("BattleWin");
        JoyStick.Disable();

        mainActor = null;
        Singleton<PlayerMgr>.Instance.GetMainHero().EnableAIControl(false);
        Singleton<PlayerMgr>.Instance.GetThirdHero().EnableAIControl(false);
        Singleton<PlayerMgr>.Instance.GetSecondHero().EnableAIControl(false);

        Singleton<PlayerMgr>.Instance.GetMainHero().UsePathFinding = true;
        Singleton<PlayerMgr>.Instance.GetSecondHero().UsePathFinding = true;
        Singleton<PlayerMgr>.Instance.GetThirdHero().UsePathFinding = true;

        Singleton<PlayerMgr>.Instance.GetMainHero().AI.IsNonecaptain = true;
        Singleton<PlayerMgr>.Instance.GetSecondHero().AI.IsNonecaptain = true;
        Singleton<PlayerMgr>.Instance.GetThirdHero().AI.IsNonecaptain = true;

        if (Singleton<PlayerMgr>.Instance.GetMainHero().ActorData.Refdata.Id == 111)
        {
            mainActor = Singleton<PlayerMgr>.Instance.GetMainHero();
        }
        if (Singleton<PlayerMgr>.Instance.GetSecondHero().ActorData.Refdata.Id == 111)
        {
            mainActor = Singleton<PlayerMgr>.Instance.GetSecondHero();
        }
        if (Singleton<PlayerMgr>.Instance.GetThirdHero().ActorData.Refdata.Id == 111)
        {
            mainActor = Singleton<PlayerMgr>.Instance.GetThirdHero();
        }
        OrbitFollowCameraCtrl.Instance.offset = new Vector3(0, 2, 0);
        OrbitFollowCameraCtrl.Instance.SetTraceTarget(mainActor.transform,true);
        mainActor.ActionController.ClearCommand();
        // The hero walks to (-22.2, 4.16, -55.71) and then casts toward (-25.8, 4.16, -58.59), the
        // same point SkipToSelectHero uses for the cage.
        ActionCmd _cmd = ActionCmd.TrackingPositionStand(new Vector3(-22.2f, 4.16f, -55.71f),0);
        _cmd.waitForFinish = true;
        mainActor.PushAct(_cmd);

        mainActor.TargetActor = null;

        mainActor.PushAct(ActionCmd.Attack(new Vector3(-25.8f, 4.16f, -58.59f),11111));//11111为假技能 作为按钮按下时间
        // Two triggers can end the rescue: the skill finishing, or the 5 s timer below.
        // OnSaveHeroineEnd lets whichever comes first do the work.
        mainActor.SFXEventHelperCache.SkillCompleteEvent += OnSaveHeroineEnd;

        StartCoroutine("Co_OnSaveHeroineEnd");

    }

    private IEnumerator Co_OnSaveHeroineEnd()
    {
        yield return new WaitForSeconds(5f);//施法时间过长
        OnSaveHeroineEnd();
    }

    private void OnSaveHeroineEnd()
    {
        // Never reset, so the rescue end runs once per stage instance even though both the skill
        // event and the timer call this method.
        if (isDoSaveHeroineEnd)//某些情况下SkillCompleteEvent会有两次触发
        {
            return;
        }

        isDoSaveHeroineEnd = true;


        if (cage != null)
        {
            cage.DoSave();
        }

        // The script advances 2 s after the cage opens, and the hero's skill event is unhooked.
        StartCoroutine(Co_LuaDoNextWaitForTime(2f));
        mainActor.SFXEventHelperCache.SkillCompleteEvent -= OnSaveHeroineEnd;
    }

    /// <summary>
    /// Public entry for a delayed LuaDoNext that uses scaled seconds.
    /// </summary>
    public void DoNextWaitForTime(float _time)
    {
        StartCoroutine(Co_LuaDoNextWaitForTime(_time));
    }

    public void PlayAirShipShowAnim(Vector3 _pos, Vector3 _rot)
    {
        // Shows the airship at the given pose and plays its Show_1 state when it has an Animator.
        Go_AirShip.SetActive(true);
        Go_AirShip.transform.position = _pos;
        Go_AirShip.transform.eulerAngles = _rot;
        Animator newAnimator = Go_AirShip.GetComponent<Animator>();
        if (newAnimator != null)
        {
            newAnimator.Play("Show_1");
        }
    }

    /// <summary>
    /// Plays Victory and hides the ship 10 s later. The hide routine is started by name so
    /// PlayAirShipIdle2 can cancel it.
    /// </summary>
    public void PlayAirShipLeaveAnim()
    {
        Animator newAnimator = Go_AirShip.GetComponent<Animator>();
        Go_AirShip.SetActive(true);
        if (newAnimator != null)
        {
            newAnimator.Play("Victory");
            StartCoroutine("Co_HideAirShip");
        }
    }

    /// <summary>
    /// Shows the airship at the given pose and plays its Skill_1 state.
    /// </summary>
    public void PlayAirShipMoveAnim(Vector3 _pos, Vector3 _rot)
    {
        Go_AirShip.SetActive(true);
        Go_AirShip.transform.position = _pos;
        Go_AirShip.transform.eulerAngles = _rot;
        Animator newAnimator = Go_AirShip.GetComponent<Animator>();
        if (newAnimator != null)
        {
            newAnimator.Play("Skill_1");
        }
    }

    /// <summary>
    /// Attaches the smoke effect 16.7 units behind the ship's origin along local z, plays Idle_2,
    /// and cancels any pending hide so the ship stays visible.
    /// </summary>
    public void PlayAirShipIdle2(Vector3 _pos, Vector3 _rot)
    {
        Animator newAnimator = Go_AirShip.GetComponent<Animator>();
        Go_AirShip.transform.position = _pos;
        Go_AirShip.transform.eulerAngles = _rot;

        Go_AirShip.SetActive(true);
        GameObject effectGo = Singleton<SFXPlay>.Instance.Play(Go_AirShip, "E_Race_9001_Smoke_01");
        effectGo.transform.localPosition = new Vector3(0, 0, -16.7f);

        if (newAnimator != null)
        {
            newAnimator.Play("Idle_2");
            StopCoroutine("Co_HideAirShip");
        }
    }

    /// <summary>
    /// Disables the orbit camera and creates a new fixed Camera at a hard-coded pose. The object is
    /// not stored anywhere.
    /// </summary>
    public void ShowTheLastCamera()
    {
        OrbitFollowCameraCtrl.Instance.gameObject.SetActive(false);
        GameObject lastCameraGo = new GameObject();
        lastCameraGo.AddMissingComponent<Camera>();
        lastCameraGo.transform.position = new Vector3(-100.8f, 4.83f, -75.1f);
        lastCameraGo.transform.eulerAngles = new Vector3(3.836f, 319.43f, 6.08f);
    }

    private IEnumerator Co_HideAirShip()
    {
        // The null check keeps the delayed hide from touching a destroyed airship.
        yield return new WaitForSeconds(10);
        if (Go_AirShip != null)
        {
            Go_AirShip.SetActive(false);
        }
    }

    /// <summary>
    /// 结束新手引导
    /// </summary>
    public void EndNoviceGuild()
    {
        // Called once a role is created. It removes the cage, hides and disables the joystick,
        // enters the world, clears the dungeon type, unregisters StoryOver, and fades out and
        // releases the engine sound.
        if (cage != null)
        {
            UnityEngineExtends.Destroy(cage.gameObject);
            cage = null;
        }

        JoyStick.IsHiddenIfNotTweaking = true;
        JoyStick.Disable();
        LogicSession.Instance.EnterWorld();    //隐藏ugui，转入城镇菜单后，前景灰色关闭
        Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.None;

        MessageUnit();

        if (fmod_event != null)
        {
            // ALLOWFADEOUT lets the engine loop fade before release() frees the instance.
            fmod_event.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            fmod_event.release();
        }
    }

    /// <summary>
    /// Ids missing from the base class's DoorDic are ignored; OpenDoor and CloseDoor behave the
    /// same way.
    /// </summary>
    public void OpenDoor(int _doorId)
    {
        if (DoorDic.ContainsKey(_doorId))
        {
            DoorDic[_doorId].OpenDoor();
        }
    }

    public void CloseDoor(int _doorId)
    {
        if (DoorDic.ContainsKey(_doorId))
        {
            DoorDic[_doorId].CloseDoor();
        }
    }

    /// <summary>
    /// The sizes 3 and 7 match the loop bounds in the team spawn routines and SkipToSelectHero.
    /// Field initialisers run before BattleBegin writes the positions.
    /// </summary>
    private Vector3[] MobTeam1_PosArray = new Vector3[3];

    private Vector3[] MobTeam2_ShowPosArray = new Vector3[7];

    private Vector3[] MobTeam2_MoveToPosArray = new Vector3[7];

    public void CreateTeamMob1()
    {
        // Started by name so the routine can be addressed with StopCoroutine by the same string.
        StartCoroutine("Co_CreateTeamMob1");
    }

    private IEnumerator Co_CreateTeamMob1()
    {
        // Bullets stop hitting and the camera frames the ambush point. The first mob spawns, and
        // its rotation is set again one frame later. After 0.5 s the other two spawn. All three
        // stay invulnerable and dazed.
        isCanBulletObjectHit = false;
        OrbitFollowCameraCtrl.Instance.SetTraceTarget(Go_CameraLookPoint.transform, true);
        OrbitFollowCameraCtrl.Instance.destCameraRotSide = 0;

        long instId = CreatMob(2711, MobTeam1_PosArray[0], new Vector3(0f, 180f, 0f), false);
        FindActorByInstId(instId).IsProtecting = true;
        yield return null;
        FindActorByInstId(instId).transform.eulerAngles = new Vector3(0f, 180f, 0f);
        yield return new WaitForSeconds(0.5f);

        for (int i = 1; i < 3; i++)
        {
            instId = CreatMob(2711, MobTeam1_PosArray[i], new Vector3(0f, 180f, 0f),false);
            FindActorByInstId(instId).IsProtecting = true;
        }

    }

    public void CreateTeamMob2()
    {
        StartCoroutine("Co_CreateTeamMob2");
    }

    private IEnumerator Co_CreateTeamMob2()
    {
        // All seven mobs spawn at their show positions first. After 0.5 s each walks, with
        // pathfinding and AI off, to the MoveTo position at the same index. Three seconds later
        // the jump camera clip and the hero select sequence start.
        List<long> instIdList = new List<long>();
        for (int i = 0; i < 7; i++)
        {
            long instId = CreatMob(2711, MobTeam2_ShowPosArray[i], new Vector3(0f, 180f, 0f), false);
            instIdList.Add(instId);
        }

        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < instIdList.Count; i++)
        {
            Actor actor = FindActorByInstId(instIdList[i]);
            ActionCmd moveCmd = ActionCmd.TrackingPositionStand(MobTeam2_MoveToPosArray[i], actor.ActorRadius + actor.SkinWidth);
            moveCmd.waitForFinish = true;
            actor.PushAct(moveCmd);
            actor.EnableAIControl(false);
            actor.UsePathFinding = true;//寻路

        }
        yield return new WaitForSeconds(3f);
        PlayNoviceCameraAnim("GuideCamera_jump");
        StartCoroutine("PlayHeroSelectAni");
    }



    public void OpenCreateNameWindow()
    {
        // Freezes every actor except the selected hero, parks the airship at its idle pose,
        // switches to the final fixed camera, and swaps the battle windows for the naming window.
        SetAllActorAi(false);
        CameraManager.OpenUICamera();
        PlayAirShipIdle2(new Vector3(-114f, 5.7f, -48.1f), Vector3.zero);

        ShowTheLastCamera();

        Singleton<UIWindowController>.Instance.CloseWindow("BattleWin");
        Singleton<UIWindowController>.Instance.CloseWindow("BattleSkillInfoWin");
        Singleton<UIWindowController>.Instance.OpenWindow("NewbieGuideNameWin");

        
        // 开启船引擎采样器
        fmod_event = RuntimeManager.CreateInstance("event:/ambience/shipEngine");
        if (fmod_event != null)
        {
            fmod_event.setParameterValue("panmix", 1);
            fmod_event.start();
        }

    }

    /// <summary>
    /// 播放选择英雄的动画
    /// </summary>
    /// <param name="_heroId"></param>
    public void PlaySelectHeroAnimation(int _heroId, Vector3 _pos, Vector3 _rot)
    {
        // Maps 111 to Race_1102, 120 to Race_1103 and 125 to Race_1101, and plays that hero's show
        // effect at _pos. Any other id returns without showing anything.
        GameObject exhibitionModel = null;

        if (_heroId == 111)
        {
            exhibitionModel = Race_1102;
            Singleton<SFXPlay>.Instance.PlayInPos(_pos, "Race_111@E_Show_2");
        }
        else if(_heroId == 120)
        {
            exhibitionModel = Race_1103;
            Singleton<SFXPlay>.Instance.PlayInPos(_pos, "Race_120@E_Show_2");
        }
        else if (_heroId == 125)
        {
            exhibitionModel = Race_1101;
            Singleton<SFXPlay>.Instance.PlayInPos(_pos, "Race_125@E_Show_2");
        }
        if(exhibitionModel == null){
            return;
        }

        exhibitionModel.SetActive(true);
        exhibitionModel.transform.position = _pos;
        exhibitionModel.transform.eulerAngles = _rot;

        Animator animator = exhibitionModel.GetComponent<Animator>();
        animator.Play("Show");
    }

    public void HideSelectHeroAnimation()
    {
        // Heroine must have been created before this call, because it is deactivated without a
        // null check.
        IsCanPlayHeroSkillCameraEffect = false;
        Heroine.gameObject.SetActive(false);
        Race_1101.SetActive(false);
        Race_1102.SetActive(false);
        Race_1103.SetActive(false);
    }

    /// <summary>
    /// 隐藏掉非选择角色
    /// </summary>
    /// <param name="_value"></param>
    public void SetAllActorActive(bool _value)
    {
        // With false every actor is hidden. With true every actor is shown except those whose ref
        // id equals selectHeroId or is 91. For example, with selectHeroId 120, actors 120 and 91
        // stay hidden while 111, 125 and the mobs appear.
        BattleMgr.GetAllActorList(allActor);
        for (int i = 0; i < allActor.Count; i++)
        {
            if (!_value)
            {
                allActor[i].Actor.gameObject.SetActive(false);
            }
            else
            {
                if (allActor[i].Refdata.Id == selectHeroId || allActor[i].Refdata.Id == 91)
                {
                    allActor[i].Actor.gameObject.SetActive(false);
                }
                else
                {
                    allActor[i].Actor.gameObject.SetActive(true);
                }
            }

        }
    }

    public void SetAllActorAi(bool _value)
    {
        // Enabling also closes the UI camera and opens BattleWin synchronously. Every actor except
        // the selected hero gets AI toggled and daze set to the opposite; while selectHeroId is 0,
        // no actor is excluded.
        if (_value)
        {
            CameraManager.ShutUICamera();
            Singleton<UIWindowController>.Instance.OpenWindowSync("BattleWin");
        }
        BattleMgr.GetAllActorList(allActor);
        for (int i = 0; i < allActor.Count; i++)
        {
            if (allActor[i].Refdata.Id != selectHeroId)
            {
                if (_value)
                {
                    // When AI is switched back on, IsAttackComplete is set first.
                    allActor[i].Actor.IsAttackComplete = true;
                }
                allActor[i].Actor.EnableAIControl(_value);
                allActor[i].Actor.AI.IsDaze = !_value;
            }
        }
    }

    public void DoActorMoveTo(long _instId, Vector3 _pos)
    {
        StartCoroutine(Co_DoActorMoveTo(_instId, _pos));
    }

    private IEnumerator Co_DoActorMoveTo(long _instId, Vector3 _pos)
    {
        // After 0.5 s scaled, the id must belong to an existing actor, since the result is used
        // without a null check.
        yield return new WaitForSeconds(0.5f);
        Actor actor = FindActorByInstId(_instId);
        actor.EnableAIControl(false);
        actor.UsePathFinding = true;//寻路
        actor.PushAct(ActionCmd.TrackingPositionStand(_pos, 0));
    }

    public void OpenBattleWinAndJoy()
    {
        // Stores the window so ShowStory and the camera-move routine can hide and restore it.
        m_BattleWin = Singleton<UIWindowController>.Instance.OpenWindowSync("BattleWin");
        JoyStick.IsHiddenIfNotTweaking = false;
        JoyStick.Enable();
    }

    /// <summary>
    /// The smoothFollow pose saved before a guide camera clip, restored by PlayNoviceCameraAnimEnd.
    /// </summary>
    private Vector3 smoothFollowPos;
    private Vector3 smoothFollowRot;

    public void PlayNoviceCameraAnim(string _animName)
    {
        // If a clip is still playing, its end routine is cancelled and the camera restored first.
        // Otherwise the pose saved below would be taken from the animated camera.
        if (isPlayNoviceCameraAnimIng)
        {
            StopCoroutine("Co_PlayNoviceCameraAnimEnd");
            PlayNoviceCameraAnimEnd();
        }
        
        // The orbit controller is disabled and smoothFollow moved to the origin with zero rotation
        // while the clip plays.
        OrbitFollowCameraCtrl.Instance.enabled = false;
        smoothFollowPos = new Vector3(OrbitFollowCameraCtrl.Instance.smoothFollow.transform.position.x, OrbitFollowCameraCtrl.Instance.smoothFollow.transform.position.y, OrbitFollowCameraCtrl.Instance.smoothFollow.transform.position.z);
        smoothFollowRot = new Vector3(OrbitFollowCameraCtrl.Instance.smoothFollow.transform.eulerAngles.x, OrbitFollowCameraCtrl.Instance.smoothFollow.transform.eulerAngles.y, OrbitFollowCameraCtrl.Instance.smoothFollow.transform.eulerAngles.z);
        OrbitFollowCameraCtrl.Instance.smoothFollow.transform.position = Vector3.zero;
        OrbitFollowCameraCtrl.Instance.smoothFollow.transform.eulerAngles = Vector3.zero;

        Animation animation = OrbitFollowCameraCtrl.Instance.cam.gameObject.GetComponent<Animation>();
        AnimationClip anim = GuideCameraDict[_animName];

        if (null == anim)
        {
            CatDebugger.LogWarning(string.Format("no found animation clip name is -> {0}", _animName));
            return;
        }
        // Each clip is added to the camera's Animation component only once, under its key name.
        if (null == animation.GetClip(_animName))
        {
            animation.AddClip(anim, _animName);
        }

        // The end routine, started by name so it can be cancelled above, restores the camera after
        // anim.length seconds of scaled time.
        animation.Play(_animName);

        //择机复原摄像机
        StartCoroutine("Co_PlayNoviceCameraAnimEnd", anim.length);
    }

    /// <summary>
    /// Set at the first step of Co_PlayNoviceCameraAnimEnd, which runs right away inside
    /// StartCoroutine, so it is already true when PlayNoviceCameraAnim returns.
    /// </summary>
    private bool isPlayNoviceCameraAnimIng = false;

    private IEnumerator Co_PlayNoviceCameraAnimEnd(float _time)
    {
        isPlayNoviceCameraAnimIng = true;
        yield return new WaitForSeconds(_time);
        PlayNoviceCameraAnimEnd();
    }

    private void PlayNoviceCameraAnimEnd()
    {
        // Stops the clip, puts smoothFollow back at its saved pose, zeroes the camera's local
        // offset and rotation, and re-enables the orbit controller.
        Animation animation = OrbitFollowCameraCtrl.Instance.cam.gameObject.GetComponent<Animation>();
        animation.Stop();
        OrbitFollowCameraCtrl.Instance.smoothFollow.transform.position = new Vector3(smoothFollowPos.x, smoothFollowPos.y, smoothFollowPos.z);
        OrbitFollowCameraCtrl.Instance.smoothFollow.transform.eulerAngles = new Vector3(smoothFollowRot.x, smoothFollowRot.y, smoothFollowRot.z);
        OrbitFollowCameraCtrl.Instance.cam.transform.localPosition = Vector3.zero;
        OrbitFollowCameraCtrl.Instance.cam.transform.localEulerAngles = Vector3.zero;

        OrbitFollowCameraCtrl.Instance.enabled = true;
        isPlayNoviceCameraAnimIng = false;
    }

    public void PlaySceneBreak1104()
    {
        // Plays the shell effect at the world origin and enables Race_1104's Animator.
        Singleton<SFXPlay>.Instance.PlayInPos(Vector3.zero, "E_Noviceguide_Paodan_2");
        Animator racePortAni = Race_1104.GetComponent<Animator>();
        racePortAni.enabled = true;
    }

    public void PlaySceneBreak1105()
    {
        // Besides playing the shell effect and enabling the Animator, this turns on the child
        // "Collider" object and its BoxCollider.
        Singleton<SFXPlay>.Instance.PlayInPos(Vector3.zero, "E_Noviceguide_Paodan_1");
        Animator racePortAni = Race_1105.GetComponent<Animator>();
        racePortAni.enabled = true;
        BoxCollider _collider = Race_1105.transform.Find("Collider").gameObject.GetComponent<BoxCollider>();
        _collider.gameObject.SetActive(true);
        _collider.enabled = true;
    }

    public void DoActorHurt(long _instId, Vector3 _rot)
    {
        // Plays the hurt reaction on the actor with this instance id, if one exists.
        Actor actor = FindActorByInstId(_instId);
        if (actor != null)
        {
            actor.Hurt();
        }
    }

    public void DO_TimeSlow(float _duration, float _amount)
    {
        StartCoroutine(Co_TimeSlow(_duration, _amount));
    }

    private IEnumerator Co_TimeSlow(float _duration, float _amount)
    {
        yield return new WaitForSeconds(0.3f);

        // The wait is _duration * _amount in scaled time, which is _duration seconds of real time.
        // For example, duration 2 and amount 0.5 give 1 scaled second, 2 real seconds at half
        // speed.
        Time.timeScale = _amount;
        yield return new WaitForSeconds(_duration * _amount);
        Time.timeScale = 1;
    }

    public void DoRadialBlur( float _duration,float _amount)
    {
        // The blur is delayed by 0.3 s like the time slow and camera shake.
        StartCoroutine(Co_RadialBlur(_duration,_amount));
    }

    private IEnumerator Co_RadialBlur(float _duration , float _amount)
    {
        yield return new WaitForSeconds(0.3f);

        SingletonMonoBehaviour<PostEffect>.Instance.DO_RadialBlur(_duration,_amount);
    } 

    public void PlayCameraShake(string _name)
    {
        StartCoroutine(Co_PlayCameraShake(_name));
    }

    private IEnumerator Co_PlayCameraShake(string _name)
    {
        // After the 0.3 s delay, the stone ambience is played at the main hero's position only
        // when a main hero exists.
        yield return new WaitForSeconds(0.3f);
        SingletonMonoBehaviour<PostEffect>.Instance.DO_CameraShake(_name);

        if (Singleton<PlayerMgr>.Instance.GetMainHero() != null)
        {
            FMODBankManager.GetInstances().PlayOneShot("event:/ambience/amb_stoney", Singleton<PlayerMgr>.Instance.GetMainHero().Position);
        }
    }

    /// <summary>
    /// 选英雄动画部分
    /// </summary>
    public void OpenSelectionCamera()
    {
        // Switches from the orbit camera to the selection camera, plays the selection vocal and
        // opens the role creation window; CloseSelectionCamera swaps the cameras back.
        OrbitFollowCameraCtrl.Instance.gameObject.SetActive(false);
        SelectionCamera.SetActive(true);
        RuntimeManager.PlayOneShot("event:/novice_vocal/Novice_8");
        Singleton<UIWindowController>.Instance.OpenWindow("NoviceCreateRoleWin");
    }
    public void CloseSelectionCamera()
    {
        OrbitFollowCameraCtrl.Instance.gameObject.SetActive(true);
        SelectionCamera.SetActive(false);
    }

    private IEnumerator PlayHeroSelectAni()
    {
        // All three heroes must exist. They play HeroSelect at half speed for 0.633 scaled seconds
        // (about 1.27 s real), a flash plays on the camera, and normal speed resumes for 0.2 s.
        // The selection camera then opens with a second flash, and the heroes return to Idle_0.
        Singleton<PlayerMgr>.Instance.GetMainHero().Animator.Play("HeroSelect");
        Singleton<PlayerMgr>.Instance.GetSecondHero().Animator.Play("HeroSelect");
        Singleton<PlayerMgr>.Instance.GetThirdHero().Animator.Play("HeroSelect");

        Time.timeScale = 0.5f;
        yield return new WaitForSeconds(0.633f);

        Singleton<SFXPlay>.Instance.Play(OrbitFollowCameraCtrl.Instance.cam.gameObject, "E_Baikuang_01");

        Time.timeScale = 1.0f;
        yield return new WaitForSeconds(0.2f);
        Singleton<SFXPlay>.Instance.Stop(OrbitFollowCameraCtrl.Instance.cam.gameObject);

        OpenSelectionCamera();

        Singleton<SFXPlay>.Instance.Play(SelectionCamera, "E_Baikuang_03");
        Singleton<PlayerMgr>.Instance.GetMainHero().Animator.Play("Idle_0");
        Singleton<PlayerMgr>.Instance.GetSecondHero().Animator.Play("Idle_0");
        Singleton<PlayerMgr>.Instance.GetThirdHero().Animator.Play("Idle_0");
    }

    public void ShowGuidanceArrow(int _index)
    {
        // Keys 1 to 7 exist; any other index shows nothing.
        StartCoroutine(Co_ShowGuidanceArrow(_index));
    }

    private IEnumerator Co_ShowGuidanceArrow(int _index)
    {
        // The three arrows appear one after another, 0.5 s of scaled time apart. Arrows already
        // showing from an earlier call are moved rather than hidden.
        if (GuidanceArrowPosDict.ContainsKey(_index) && GuidanceArrowRotDict.ContainsKey(_index))
        {
            for (int i = 0; i < GuidanceArrowArray.Length; i++)
            {
                GuidanceArrowArray[i].transform.position = GuidanceArrowPosDict[_index][i];
                GuidanceArrowArray[i].transform.eulerAngles = GuidanceArrowRotDict[_index][i];
                GuidanceArrowArray[i].SetActive(true);

                yield return new WaitForSeconds(0.5F);
            }
        }
    }

    public void HideGuidanceArrow()
    {
        // Deactivates all three pooled arrows; they stay at their last positions for the next
        // ShowGuidanceArrow.
        for (int i = 0; i < GuidanceArrowArray.Length; i++)
        {
            GuidanceArrowArray[i].SetActive(false);
        }
    }

    public NoviceStageCameraMgr GetNoviceStageCameraMgr()
    {
        return noviceStageCameraMgr;
    }

    public void StartBlackDrop()
    {
        // The overlay copies the main camera's field of view and renders one depth above the orbit
        // camera. Group 2 actors and the main hero are moved to TeamSkillEffectLayer.
        CameraManager.MainCamera.transform.SetParentEx(BlackDrop.transform);
        BlackDrop.camera.fieldOfView = CameraManager.MainCamera.fieldOfView;
        BlackDrop.camera.depth = OrbitFollowCameraCtrl.Instance.cam.depth + 1;
        BlackDrop.gameObject.SetActive(true);

        List<ActorInfo> enemyActor = BattleMgr.GetGroupActorList(2);
        for (int i = 0; i < enemyActor.Count; i++)
        {
            SetActorLayer(enemyActor[i].Actor, Layer.TeamSkillEffectLayer);
        }
        SetActorLayer(Singleton<PlayerMgr>.Instance.GetMainHero(), Layer.TeamSkillEffectLayer);//设置主角的图层
    }

    public void StopBlackDrop()
    {
        // Every affected actor is set to LightingLayer, not to the layer it had before
        // StartBlackDrop.
        BlackDrop.transform.parent = null;
        BlackDrop.gameObject.SetActive(false);

        List<ActorInfo> enemyActor = BattleMgr.GetGroupActorList(2);
        for (int i = 0; i < enemyActor.Count; i++)
        {
            SetActorLayer(enemyActor[i].Actor, Layer.LightingLayer);
        }
        SetActorLayer(Singleton<PlayerMgr>.Instance.GetMainHero(), Layer.LightingLayer);
    }

    private void SetActorLayer(Actor _actor, int _layer)
    {
        // A null actor is ignored and null renderers are skipped. For a CombinedActor, the
        // assembled part's renderers also get the layer while that part is alive.
        if (_actor == null)
        {
            return;
        }
        for (int i = 0; i < _actor.ActorRenders.Length; i++)
        {
            if (_actor.ActorRenders[i] == null)
            {
                continue;
            }

            _actor.ActorRenders[i].gameObject.layer = _layer;

            if (_actor is CombinedActor)
            {
                Actor assActor = (_actor as CombinedActor).AssembleActor;
                if (assActor != null && !assActor.IsDead)
                {
                    for (int j = 0; j < assActor.ActorRenders.Length; j++)
                    {
                        if (assActor.ActorRenders[j] == null)
                        {
                            continue;
                        }

                        assActor.ActorRenders[j].gameObject.layer = _layer;
                    }
                }
            }
        }
    }

    private void SkipToSelectHero()
    {
        // Rebuilds the end state of the guided run without the script. It spawns 3 protected team
        // 1 mobs at their slots and 7 team 2 mobs directly at their destinations, opens the cage
        // with heroine 91, adds heroes 111, 120 and 125 in that order so the second and third
        // slots fill as 120 then 125, places them for victory and opens hero selection.
        long _instID = 0;

        for (int i = 0; i < 3; i++)//3个训灁兽
        {
            _instID = CreatMob(2711, MobTeam1_PosArray[i], new Vector3(0f, 180f, 0f), false);
            FindActorByInstId(_instID).IsProtecting = true;
        }
        for (int i = 0; i < 7; i++)//7个训灁兽
        {
            CreatMob(2711, MobTeam2_MoveToPosArray[i], new Vector3(0f, 180f, 0f), false);
        }

        CreateCage(new Vector3(-25.8f, 4.16f, -58.59f), new Vector3(0,40,0));
        CreateHeroine(91);
        if (cage != null)
        {
            cage.DoSave();
        }
        CreatMainActor(111, Vector3.zero, Vector3.zero);
        CreatOtherActor(120, Vector3.zero, Vector3.zero);
        CreatOtherActor(125, Vector3.zero, Vector3.zero);
        DoVictory(Vector3.zero);
        OpenSelectionCamera();
    }


    void OnGUI()
    {
        // The debug button only appears while MJDebug.isOpen; it is a 100 by 30 rectangle at y 110
        // that fast-passes the stage.
        if (!MJDebug.isOpen) 
            return;

        int _top = 110;
        if (GUI.Button(new Rect(0, _top, 100, 30), "FastPass"))
        {
            FastPassNoviceStage();
        }
    }
}

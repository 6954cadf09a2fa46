/*
 * Runs a single-player dungeon stage on top of DungeonStage: it loads and creates the hero team,
 * plays optional intro and pre-plot sequences, starts the battle, raises a low-HP warning, and
 * scripts a newbie-guide flow. DoLogicLoad fills playerList through DoLoadPlayer, and after the
 * scene loads Co_DoOnSceneLoadEnd waits for any intro window and pre-plot before DoCreatePlayer
 * and BattleBegin run on that list. In guide mode the guide steps hand control to one another
 * through coroutines, Invoke and GameTimer update callbacks: GuideTeammateEvent, GuideBossSkill,
 * OpenGuideStory, MoveToPos, CheckTeammateArrive, StopShow and Co_TeamSkillNoCasting. OnDestroy
 * removes the registered message handler, the HP subscription and the timer callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UniRx;

public class SinglePlayerDungeonStage : DungeonStage
{
    #region Const 常量行
    #endregion

    #region Field 字段行
    /// <summary>
    /// Set in DoCreatePlayer to follow the leader's Hp; disposed in OnDestroy so OnHeroHpChanged
    /// stops firing after the stage is gone.
    /// </summary>
    IDisposable playerHpSubscribe;
    /// <summary>
    /// Set by IsBattleBeganHaveStory: true only when a story is configured for the challenge and
    /// the challenge has no stars yet.
    /// </summary>
    bool isBattleBeganHaveStory = false;
    /// <summary>
    /// Holds the BattleWin instance opened in BattleBegin; cleared in OnDestroy.
    /// </summary>
    private UIBaseWindow battleWin;

    // 血低于20%时的警告声音
    FMOD.Studio.EventInstance life_less_20_per_warnning_sound;
    /// <summary>
    /// Red-frame effect that SetLifeWarnning creates once and stops when the warning turns off;
    /// null means no warning effect is showing.
    /// </summary>
    private EffectCtrl __life_less_20_per_warnning_effect;

    /// <summary>
    /// NonSerialized keeps Unity from overwriting this initializer with serialized inspector data,
    /// so each instance starts with the six entries listed.
    /// </summary>
    [NonSerialized]
    public List<int> ActiveButtonList = new List<int> { 1, 2, 3, 4, 5, 6 };

    //剧情开始前需要预加载的Actor Animator Controller
    List<int> PreStoryActorID = new List<int>();
    /// <summary>
    /// Three slots, matching the three positions and rotations that GuidePreLoadEffect stores for
    /// each index.
    /// </summary>
    private EffectCtrl[] GuidanceArrowArray = new EffectCtrl[3];
    /// <summary>
    /// Keyed by guide index; GuidePreLoadEffect fills only key 1, so any other index would fail the
    /// lookup.
    /// </summary>
    private Dictionary<int, List<Vector3>> GuidanceArrowPosDict = new Dictionary<int, List<Vector3>>();
    private Dictionary<int, List<Vector3>> GuidanceArrowRotDict = new Dictionary<int, List<Vector3>>();
    private EffectCtrl GuideMarker = null;
    /// <summary>
    /// Read once in OnInit; it switches on the whole guide flow: extra guide heroes, debut
    /// animation and sound, camera show and joystick tutorial.
    /// </summary>
    private bool isGuideCustoms = false;
    /// <summary>
    /// Joystick base object found in forced StartJoyGuild; JoyUpdate keeps it active until the
    /// tutorial closes.
    /// </summary>
    private GameObject joy = null;
    /// <summary>
    /// Created lazily by StartBlackDrop and reused on later calls.
    /// </summary>
    private GameObject BlackDrop = null;
    /// <summary>
    /// Actor ids that DoLoadPlayer appends after the team heroes in guide mode; its Count sets how
    /// many playerList entries, from index 1, GuideBossSkill and Co_TeamSkillNoCasting treat as
    /// guide heroes.
    /// </summary>
    private List<int> guideHerolist = new List<int> { 110, 113 };
    /// <summary>
    /// Filled in order by DoLoadPlayer: team heroes first (index 0 is the leader), then guide
    /// heroes. DoCreatePlayer and the guide coroutines read it by index.
    /// </summary>
    private List<ActorInfo> playerList = new List<ActorInfo>();
    private bool isSkipJoyGuild = false;
    /// <summary>
    /// Arrival flags for the two guided teammates; reset in Co_MoveToPos and set by
    /// CheckTeammateArrive.
    /// </summary>
    private bool isTeammate1Arrive = false;
    private bool isTeammate2Arrive = false;
    public bool isSkipPrePlot = false;
    private string cmdStr = string.Empty;
    private Queue<int> mobIdList = new Queue<int>();
    /// <summary>
    /// Reused buffer that GuideTeammateEvent passes to BattleMgr.GetAllActorList, so no new list is
    /// made for each call.
    /// </summary>
    private List<ActorInfo> actorInfoList = new List<ActorInfo>();
    #endregion

    #region Property 属性行
    #endregion

    #region Public 公共行
    
    /// <summary>
    /// Finds the open BattleWin and switches one skill category on or off; it does nothing if that
    /// window has no GameObject.
    /// </summary>
    public void SetMobaSkill(bool _isenable,SkillCategory _type)
    {
        GameObject _go = Singleton<UIWindowController>.Instance.GetWindowGameObject("BattleWin");
        if(_go!=null)
        {
            HeroSkillControl skillHero = _go.transform.Find("Go_HeroSkill").GetComponent<HeroSkillControl>();
            if (skillHero!=null)
            {
                skillHero.SetSkillEnable(_type, _isenable);
            }
        }
    }

    /// <summary>
    /// Darkens the scene for a team skill: a second camera with a backdrop sprite is parented to
    /// the main camera, given the same field of view and a depth one above the orbit camera, and
    /// every battle actor is moved to TeamSkillEffectLayer.
    /// </summary>
    public void StartBlackDrop()
    {
        if(BlackDrop==null)
        {
            // Instantiated only on the first call; the backdrop sprite is tinted white at 0.8
            // alpha once, here, and later calls reuse it.
            BlackDrop = GameObject.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("TeamSkillEffectCamera"));
            if (BlackDrop != null)
            {
                BlackDrop.SetActive(false);
                var _spriteRenderer = BlackDrop.transform.Find("BlackDrop").GetComponent<SpriteRenderer>();
                if(_spriteRenderer!=null)
                {
                    _spriteRenderer.color = new Color(1,1,1,0.8f);
                }
            }
        }
        // Re-parented on every call because StopBlackDrop detaches it from the camera.
        UGUITool.SetParentEx(CameraManager.MainCamera.transform, BlackDrop.transform);
        BlackDrop.camera.fieldOfView = CameraManager.MainCamera.fieldOfView;
        BlackDrop.camera.depth = OrbitFollowCameraCtrl.Instance.cam.depth + 1;
        BlackDrop.gameObject.SetActive(true);

        List<ActorInfo> _allPlayer = BattleMgr.GetAllActorList();
        for (int i = 0; i < _allPlayer.Count;i++)
        {
            SetActorLayer(_allPlayer[i].Actor, Layer.TeamSkillEffectLayer);
        }
    }

    /// <summary>
    /// Undoes StartBlackDrop: detaches and hides the backdrop, then puts every battle actor on
    /// LightingLayer, whatever layer it had before.
    /// </summary>
    public void StopBlackDrop()
    {
        if (BlackDrop != null)
        {
            BlackDrop.transform.SetParent(null);
            BlackDrop.gameObject.SetActive(false);
        }

        List<ActorInfo> _allPlayer = BattleMgr.GetAllActorList();
        for (int i = 0; i < _allPlayer.Count; i++)
        {
            SetActorLayer(_allPlayer[i].Actor, Layer.LightingLayer);
        }
    }

    /// <summary>
    /// Sets the layer of each non-null renderer of an actor; for a CombinedActor, the renderers of
    /// its living assembled part are also moved.
    /// </summary>
    void SetActorLayer(Actor _actor, int _layer)
    {
        if(_actor==null)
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
            // This runs inside the loop over the outer actor's renderers, so the assembled part is
            // re-layered once for each non-null outer renderer; if the outer actor has none, the
            // assembled part keeps its layer.
            if (_actor is CombinedActor)
            {
                Actor _aAssembleActor = (_actor as CombinedActor).AssembleActor;
                if (_aAssembleActor != null && !_aAssembleActor.IsDead)
                {
                    for (int j = 0; j < _aAssembleActor.ActorRenders.Length; j++)
                    {
                        if (_aAssembleActor.ActorRenders[j] == null)
                        {
                            continue;
                        }
                        _aAssembleActor.ActorRenders[j].gameObject.layer = _layer;
                    }

                }
            }
        }
    }

     //新手引导教程
    public void StartJoyGuild(string _content,float _time,bool _isforce = false)
    {
        //急速引导窗口
        NoviceGuideBiz NGBiz = new NoviceGuideBiz(GameMessage.GetLang(_content));
        // Non-forced mode plays the hint effect on the joystick and closes after _time seconds;
        // forced mode pauses the game until the player touches the joystick.
        Singleton<UIWindowController>.Instance.OpenWindowSync("NewbieGuideWin",NGBiz);
        if(!_isforce)
        {
            Singleton<SFXPlay>.Instance.PlayUIEffect(JoyStick.gameObject, "E_UI_NewbieGuide_1", 1, true);
            // Started by name with the string overload, so it counts scaled seconds; StartGuide
            // passes 20.
            StartCoroutine("StopJoyGuild", _time);
        }
        else
        {
            isSkipJoyGuild = false;
            // The forced path shows the joystick base itself and plays the effect on it rather
            // than on JoyStick.
            joy = SingletonMonoBehaviour<UIRootTwoD>.Instance.transform.Find("UICamera/CatJoyStick/Base").gameObject;
            joy.SetActive(true);
            var effect = Singleton<SFXPlay>.Instance.PlayUIEffect(joy, "E_UI_NewbieGuide_1", 1, true);
            // With timeScale set to 0 below, this effect needs UnscaledTimeEffect to keep
            // animating; ClosedJoyGuild is registered as its guide callback.
            var unscaledTime = UGUITool.AddMissingComponent<UnscaledTimeEffect>(effect);
            unscaledTime.GuideCallBack(ClosedJoyGuild);
            // JoyUpdate is driven by GameTimer, not by scaled-time coroutines, so it still polls
            // for a touch while the game is paused.
            GameTimer.Instance.UpdateCallBack.Add(JoyUpdate);
            //暂停
            Time.timeScale = 0f;
        }    
    }

    /// <summary>
    /// Per-tick check during the forced tutorial: keeps the joystick visible and closes the
    /// tutorial on the first touch.
    /// </summary>
    void JoyUpdate(float _delat)
    {
        joy.SetActive(true);
        if(JoyStick.IsTouch())
        {
            ClosedJoyGuild();
        }
    }

    IEnumerator StopJoyGuild(float _time)
    {
        yield return new WaitForSeconds(_time);
        ClosedJoyGuild();
    }

    /// <summary>
    /// Shared exit for both tutorial modes: closes the guide window, stops the effects on both
    /// joystick objects, removes JoyUpdate and sets timeScale back to 1, which also ends the forced
    /// pause.
    /// </summary>
    public void ClosedJoyGuild()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin", true);
        Singleton<SFXPlay>.Instance.Stop(JoyStick.gameObject);
        if(joy!=null)
        {
            Singleton<SFXPlay>.Instance.Stop(joy);
        }
        GameTimer.Instance.UpdateCallBack.Del(JoyUpdate);
        Time.timeScale = 1f;
    }
    //播放引导箭头特效
    void GuidePreLoadEffect(int _index)
    {
        // Only index 1 is defined: three arrow positions and three rotations, one for each
        // GuidanceArrowArray slot. Co_DoOnSceneLoadEnd calls this with 1 for challenge 1001, and
        // PreLoadEffect pools three arrows and one marker for that same challenge.
        GuidanceArrowPosDict[1] = new List<Vector3>() {
            new Vector3(17f, 1.92f, -93f),
            new Vector3(16.5f, 2f, -95.1f),
            new Vector3(16f, 1.94f, -97.2f)
        };
        GuidanceArrowRotDict[1] = new List<Vector3>() {
            new Vector3(0, 194.1f, 0),
            new Vector3(0, 191, 0),
            new Vector3(0, 191, 0)
        };

        for (int i = 0; i < GuidanceArrowArray.Length; i++)
        {
            // Slot i uses entry i of the position and rotation lists for _index, so each list
            // needs at least GuidanceArrowArray.Length (3) entries.
            GuidanceArrowArray[i] = Singleton<SFXPlay>.Instance.PlayInPos(GuidanceArrowPosDict[_index][i], "E_Guidancearrow_01", 1.0f);
            GuidanceArrowArray[i].transform.eulerAngles = GuidanceArrowRotDict[_index][i];
            GuidanceArrowArray[i].gameObject.SetActive(true);
        }

        GuideMarker = Singleton<SFXPlay>.Instance.PlayInPos(new Vector3(18.7f, 1.7f, -84f), "Effect_Guide_02", 1.0f);
        GuideMarker.gameObject.SetActive(true);
    }

    //刷新引导箭头的位置
    public void MoveGuidanceArrow()
    {
        // Moves the guide marker to a fixed second spot; it does nothing if GuidePreLoadEffect
        // never created the marker.
        if(GuideMarker != null)
            GuideMarker.transform.position = new Vector3(6.7f, 1.5f, 52f);
    }
    public void HideMoveGuidanceArrow()
    {
        if (GuideMarker != null)
            GuideMarker.gameObject.SetActive(false);
    }

    //隐藏引导箭头
    void HideGuidanceArrow()
    {
        // Every slot must hold an effect, so this needs GuidePreLoadEffect to have run first.
        for (int i = 0; i < GuidanceArrowArray.Length; i++)
        {
            GuidanceArrowArray[i].gameObject.SetActive(false);
        }
    }
    #endregion

    #region Protected 保护行

    #region 事件的注册和删除

    /// <summary>
    /// Reads the guide flag here, before loading, because DoLoadPlayer, DoCreatePlayer and
    /// Co_DoOnSceneLoadEnd all branch on it.
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();
        Singleton<GameGuideManager>.Instance.UnitGuideAdd();
        isGuideCustoms = Singleton<GameGuideManager>.Instance.IsGuideCustomsFirst();
        WinMsg.RegisterMsg(WinMsgType.StoryOver, StoryOverAction);
    }

    /// <summary>
    /// Paired with OnInit: removes the StoryOver handler, ends the HP subscription and the warning,
    /// and drops the JoyUpdate and CheckTeammateArrive callbacks in case the stage is destroyed in
    /// the middle of a guide step.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        WinMsg.UnregisterMsg(WinMsgType.StoryOver, StoryOverAction);
        if (playerHpSubscribe != null)
            playerHpSubscribe.Dispose();
        Singleton<PlayerMgr>.Instance.Clear();
        SetLifeWarnning(false);
        battleWin = null;
        GuideMarker = null;
        GuidanceArrowArray = null;
        joy = null;
        BlackDrop = null;
        Singleton<GameGuideManager>.Instance.UnitGuideAdd();
        GameTimer.Instance.UpdateCallBack.Del(JoyUpdate);
        GameTimer.Instance.UpdateCallBack.Del(CheckTeammateArrive);
        playerList.Clear();
        if (guideHerolist != null)
        {
            guideHerolist.Clear();
            guideHerolist = null;
        }
    }
    #endregion

    #region 消息处理

    /// <summary>
    /// Runs when a story finishes: re-sends the stage introduction if PlotController reports a
    /// pre-plot, and restarts auto fire if auto fight is on.
    /// </summary>
    void StoryOverAction(params object[] _objs)
    {
        //剧情点结束后，播放主线流程。前提条件：上一个流程是主线流程
        if (PlotController.isPrePlot)
        {
            MsgSender.SendMsg(SendType.StageIntroduce, Challenge);
        }

        if (Singleton<AutoFightMgr>.Instance.IsAutoFire)
        {
            Singleton<AutoFightMgr>.Instance.Openfire();
        }

    }

    void OnBattleBeginStory()
    {
        // A config ID of 0 means no story exists for this challenge; only Condition 0 shows the
        // story at this point.
        RefCustomsStory refCustomsStory = RefCustomsStory.GetRefData(Challenge.id);

        if (refCustomsStory.ID != 0) //有剧情
        {
            if (refCustomsStory.Condition == 0)
            {
                ShowStoryWin(refCustomsStory.StoryID);
            }
        }

    }

    /// <summary>
    /// Opens StoryModeNewWin for the given story ids, with no callback.
    /// </summary>
    void ShowStoryWin(List<int> _story)
    {
        StoryWinBiz biz = new StoryWinBiz(_story, false, null, null, false);
        Singleton<UIWindowController>.Instance.OpenWindow("StoryModeNewWin", biz, null);
    }

    #endregion

    #region 资源加载
    protected override void DoPreLoad(OnProgress onProgress)
    {
        base.DoPreLoad(onProgress);
    }

    /// <summary>
    /// Order matters: the dungeon and base logic load first, then the extra storehouse actors and
    /// the player actors, whose creation fills playerList for DoCreatePlayer. Progress is reported
    /// at 88 and DungeonLoadFinished is sent last.
    /// </summary>
    protected override IEnumerator DoLogicLoad(OnProgress onProgress)
    {
        yield return StartCoroutine(DoDungeonLoad(onProgress));
        yield return StartCoroutine(base.DoLogicLoad(onProgress));
        Singleton<HeadUpNoticeMgr>.Instance.Init();

        DoLoadExtraStoreHouse();

        // 玩家
        DoLoadPlayer();
        onProgress(88);

        // 摄像机
        DoDungeonCameraRoam();

        MsgSender.SendMsg(SendType.DungeonLoadFinished);
    }

    /// <summary>
    /// Starts the coroutine that creates the team and begins battle; when the previous stage was
    /// role creation, it also reports a novice step and sends a statistics string.
    /// </summary>
    protected override void DoOnSceneLoadEnd()
    {
        base.DoOnSceneLoadEnd();
        StartCoroutine("Co_DoOnSceneLoadEnd");

        if (CreateRoleStage.LastStageIsCreatRoleStage)
        {
            LuaFramework.UtilGame.SendNoviceStageStepToPHP(Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 70025);
            //统计
            Singleton<ThirdPlatformManager>.Instance.statisticalInterface(StringUtil.StringBuild(new object[] { 7,
                ";_;_;",
                ThirdPlatformConfig.AccountID,
                ";_;_;",
                ThirdPlatformConfig.ServerID,
                ";_;_;",
                ThirdPlatformConfig.ServerName }));
        }

    }

    /// <summary>
    /// Waits for any intro window and pre-plot, then creates the heroes, begins battle, and starts
    /// guide steps where they apply. Player creation is deferred until these sequences finish.
    /// </summary>
    IEnumerator Co_DoOnSceneLoadEnd()
    {
        bool _advanceStoryEnd = false;
        ChapterModel chapterModel = null;
        RefChallengeStory refChallengeStory = null;

        if (challenge!=null)
        {
            refChallengeStory = RefChallengeStory.GetRefData(challenge.id);
            chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
            if (refChallengeStory != null)
            {
                // Only for config challengeID 1001 with zero stars: the OP window's callback sets
                // the flag, and the loop yields once per frame until it does.
                if(refChallengeStory.challengeID == 1001)
                {
                    if (chapterModel.GetChallengeStarData(challenge.id) == 0)
                    {
                        _advanceStoryEnd = false;
                        OPShowWin win = Singleton<UIWindowController>.Instance.OpenWindowSync("OPShowWin", null) as OPShowWin;
                        win.callBack = () =>
                        {
                            _advanceStoryEnd = true;
                        };
                        while (_advanceStoryEnd == false)
                        {
                            yield return null;
                        }
                    }
                }
            }
        }
        

        // 剧情点1
        // 玩家数据还没有发到服务器，所以这里调用的位置有点特殊
        if (refChallengeStory != null &&
           refChallengeStory.prePlotId != 0 &&
           chapterModel.GetChallengeStarData(challenge.id) == 0 &&
           RefDungeonStagePlot.GetRefData(refChallengeStory.prePlotId) != null)
        {
            // 这里直接通过PlotController开始播剧情。有可能出现这里在一个剧情播放结束的同时调用StartPlot，
            // 如果这一帧该怪物播放了死亡动作，上面的StartPlot也可能清除掉（PlotController.isStart=false），
            // 让一个剧本都没有播放，为了避免不可预料的事情，一个剧本没有播放会发生严重逻辑错误。所以增加
            // 结束判定再拉一帧
            PlotController.StartPlot(refChallengeStory.prePlotId);
            //状态变量判断，在预加载中
            while (PlotController.isLoading)
            {
                // First waits out the plot's loading phase, then waits for it to end; waiting only
                // on isEnd could pass before playback begins.
                yield return null;
            }
            //状态变量判断，准备就绪，开始播放
            while (!PlotController.isEnd)
            {
                yield return null;
            }
        }
        // Heroes are created only after any plot has ended; BattleBegin then needs the main hero
        // registered by this call.
        DoCreatePlayer();

        BattleBegin();
        // 触发武器播陆特效
        List<ActorInfo> allPlayerList = BattleMgr.GetAllActorList();
        // Player attackers show their weapon effect; the battle-begin trigger runs for every actor
        // in the battle, enemies included.
        for (int i = 0; i < allPlayerList.Count; i++)
        {
            if (allPlayerList[i].ActorType == EActorType.Player && allPlayerList[i].FighterType == EFighterType.Attacker)
            {
                allPlayerList[i].Actor.ShowWeaponEffect(allPlayerList[i].Actor.ActorData.Refdata, -1);
            }

            allPlayerList[i].StarSoulMgr.TriggerWhenBattleBegin();
        }
        if (isUsingTpsCamera)
            UseTpsCamera(false);

        if (challenge.id == 1001)
        {
            GuidePreLoadEffect(1);
        }

        // 新手引导教程
        if (isGuideCustoms)
        {
            // The wait length and camera animation are both looked up from the first team hero's
            // id; for example, hero 110 reads config "CameraShowTime110" (0 if missing) and plays
            // "CameraShow_Race_110".
            var _battleTeamBiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(
                      DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker));
            var heroList = _battleTeamBiz.HeroList;
            if (heroList.Count > 0)
            {
                // 镜头跟着英雄播放
                yield return new WaitForSeconds(RefGeneral.GetFloatValue("CameraShowTime" + heroList[0], 0));
                string cameraAnim = "CameraShow_Race_" + heroList[0];
                Singleton<CameraRoamMgr>.Instance.PlayCameraAnim(cameraAnim);
            }
            StartCoroutine("StartGuide");
        }
    }

    /// <summary>
    /// After 2.5 seconds, starts the non-forced joystick tutorial for 20 seconds and reports the
    /// novice step.
    /// </summary>
    IEnumerator StartGuide()
    {
        yield return new WaitForSeconds(2.5f);
        StartJoyGuild("$NoviceMove", 20, false);
        LuaFramework.UtilGame.SendNoviceStageStepToPHP(Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 70100);
    }

    /// <summary>
    /// Decides whether the battle opens with a story, and if it does, pre-creates the story window
    /// and loads each story actor's exhibition animator controller.
    /// </summary>
    void IsBattleBeganHaveStory()
    {
        
        var chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        RefCustomsStory refCustomStory = RefCustomsStory.GetRefData(DungeonStage.challenge.id);
        isBattleBeganHaveStory = refCustomStory.ID != 0 && chapterModel.GetChallengeStarData(DungeonStage.challenge.id) == 0;

        //主关卡剧情判断
        if (isBattleBeganHaveStory)
        {
            Singleton<UIWindowController>.Instance.PreCreateWins("StoryModeNewWin");
            PreStoryActorID.Clear();
            //预加载好时间轴中演员的动画控制器
            for (int i = 0; i < refCustomStory.StoryID.Count; ++i)
            {
                RefStoryMode refStoryMode = RefStoryMode.GetRefData(refCustomStory.StoryID[i]);
                if (!PreStoryActorID.Contains(refStoryMode.ActorID))
                {
                    RefActor refAc = RefActor.GetRefData(refStoryMode.ActorID);
                    string animPath = "Exhibition_" + refAc.ModelId + "_Animator_Controller";
                    Singleton<LocalAssetMgr>.Instance.Load_ExhibitionAnimatorController(animPath);
                    PreStoryActorID.Add(refStoryMode.ActorID);
                }
            }
        }
    }

    #endregion

    #region 创建战斗内容

    /// <summary>
    /// Starts the battle once heroes exist: stage-specific props, main-hero input, the battle UI
    /// and systems, objective trackers and reward info, then the completion subscription.
    /// </summary>
    protected override void BattleBegin()
    {
        // 特殊处理升天章
        if (DungeonStage.stageData.Id == 209)
        {
            // Stage 209 alone gets a caged exhibition monster; both the cage and the monster take
            // their position and rotation from plot performer entry 62.
            m_StoryCage = GameObject.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_SceneDoor("Ironcage"));
            m_StoryCage.GetComponent<Animator>().SetTrigger("Closed");
            RefDungeonStagePlotPerformer data = RefDungeonStagePlotPerformer.GetRefData(62);
            m_StoryCage.transform.position = data.pos;
            m_StoryCage.transform.eulerAngles = data.rot;

            var _actorGO = GameObject.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_Actor(data.modelId));
            m_StoryMonster = UGUITool.AddMissingComponent<Actor>(_actorGO);
            UGUITool.AddMissingComponent<SFXEventHelper>(m_StoryMonster);
            RefActor refActor = RefActor.GetRefData(data.modelId);
            m_StoryMonster.Exhibition(true, refActor);
            m_StoryMonster.Animator.runtimeAnimatorController =
                Singleton<LocalAssetMgr>.Instance.ChangeAnimation(refActor.Id, m_StoryMonster.Animator, "NoneShow", "Idle_1");
            m_StoryMonster.gameObject.SetActive(true);
            m_StoryMonster.Animator.Play("Show");
            m_StoryMonster.transform.position = data.pos;
            m_StoryMonster.transform.eulerAngles = data.rot;

        }

        AddHeroBattleAttributeToBattleDataInspector();

        var mianPlayer = Singleton<PlayerMgr>.Instance.GetMainHero();
        // Without a main hero, everything after this is skipped: no BattleWin, joystick enable or
        // completion subscription.
        if (mianPlayer == null)
            return;

        InputCtr.MainPlayer = mianPlayer;

        // Team heroes start inactive from DoCreatePlayer; this is where they first appear.
        foreach (TeamMateInfo teamMateInfo in Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList)
        {
            var heroActorInfo = BattleMgr.GetActor(teamMateInfo.InstID);
            if (heroActorInfo != null)
            {
                heroActorInfo.Actor.gameObject.SetActive(true);
            }
        }

        Singleton<MobaSkillManager>.Instance.Init();
        //副本开始，初始化战斗系统
        Singleton<BattleWinMgr>.Instance.Init();
        battleWin = Singleton<UIWindowController>.Instance.OpenWindowSync("BattleWin", null);
        Singleton<AutoFightMgr>.Instance.InitOpenFire();

        MsgSender.SendMsg(SendType.StageIntroduce, challenge);

        //技能引擎刷新Mechlight的随动位置
        if (SingletonMonoBehaviour<MechLightManager>.IsValid())
        {
            SingletonMonoBehaviour<MechLightManager>.Instance.centerPoint = mianPlayer.transform;
        }

        MsgSender.SendMsg(SendType.HeroComeOnTheStage,mianPlayer.ActorData);

        // 添加箭头指引
        _arrow = Singleton<LocalAssetMgr>.Instance.LoadEffectCtrl("Effect_Guide_1");
        if (_arrow != null)
        {
            UGUITool.AddMissingComponent<ArrowControler>(_arrow);
            _arrow.gameObject.SetActive(true);
        }

        InitAllStarRatingController();
        ReSetRewardsInfo();

        DealWhitRewardsInfo(Singleton<StageInfoMgr>.Instance.Mob_Reward);

        InitModeController();

        // The boss-appear handler runs at most once and is cleared afterwards.
        if (BossAppearEvent != null)
        {
            BossAppearEvent();
            BossAppearEvent = null;
        }

        JoyStick.Enable();

        MsgSender.SendMsg(SendType.EnterStage, challenge);

        // The completion handler is added to the inherited subscribe collection instead of being
        // kept in a field here.
        subscribe.Add(
            IsCompleted.Subscribe(x => { OnStageCompleted(x); })
            );
    }

    /// <summary>
    /// Clears the low-HP warning once the dungeon result is sent.
    /// </summary>
    public override void SendDungeonEnd(bool isWin)
    {
        base.SendDungeonEnd(isWin);
        SetLifeWarnning(false);
    }

    /// <summary>
    /// No iterator body, so SetLifeWarnning(false) runs as soon as this is called, not when the
    /// returned base enumerator is first advanced.
    /// </summary>
    protected override IEnumerator ChangeCompletedToTrueAndDoTimeSlow(ActorInfo _actorInfo)
    {
        SetLifeWarnning(false);
        return base.ChangeCompletedToTrueAndDoTimeSlow(_actorInfo);
    }

    /// <summary>
    /// Fills effect pools with the given counts; the arrow (3) and marker (1) pools match what
    /// GuidePreLoadEffect spawns for challenge 1001.
    /// </summary>
    protected sealed override void PreLoadEffect()
    {
        base.PreLoadEffect();
        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl("E_Coin_Hit_1", 5);
        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl("E_DropItem_Test_1", 5);
        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl("E_Coin_Test_1", 5);
        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl("E_sack_Test_1", 2);
        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl("E_UI_NewbieGuide_1", 1);
        if (DungeonStage.challenge.id == 1001)
        {
            Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl("E_Guidancearrow_01", 3);
            Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl("Effect_Guide_02", 1);
        }
    }

    // 新手引导：队友登场
    protected override void GuideTeammateEvent()
    {
        // In guide mode, freezes every actor (pathfinding stopped, AI off, standing), hides the
        // battle UI and begins the boss showcase.
        base.GuideTeammateEvent();
        if (isGuideCustoms)
        {
            InShowTime.Value = true;
            BattleMgr.GetAllActorList(actorInfoList);
            for (int i = 0; i < actorInfoList.Count; i++)
            {
                ActorInfo _info = actorInfoList[i];
                if (_info.Actor.PathFindingAI != null && _info.Actor.UsePathFinding)
                {
                    _info.Actor.PathFindingAI.Stop();
                }
                _info.Actor.EnableAIControl(false);
                _info.Actor.Stand();
            }
            HideBattleWin();
            StartCoroutine(GuideBossSkill());
        }
    }

    /// <summary>
    /// Scripted boss introduction: fade to black, reposition leader and boss from config, show the
    /// boss under the camera, then bring in the guide heroes.
    /// </summary>
    IEnumerator GuideBossSkill()
    {
        // Waits one frame after the freeze in GuideTeammateEvent.
        yield return null;
        GameObject _blackDrop = GameObject.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("BlackDrop"));
        SpriteRenderer _spriteRenderer = _blackDrop.GetComponent<SpriteRenderer>();
        _blackDrop.transform.SetParent(OrbitFollowCameraCtrl.Instance.cam.transform);
        _blackDrop.transform.localRotation = Quaternion.identity;
        // 3.2 units in front of the orbit camera and scaled 90 by 90, so the sprite fills the
        // view.
        _blackDrop.transform.localPosition = new Vector3(0f, 0f, 3.2f);
        _blackDrop.transform.localScale = new Vector3(90f, 90f, 1f);
        yield return StartCoroutine(DoShowBlackDrop(_spriteRenderer));

        float _leadingRotation = RefGeneral.GetFloatValue("LeadingRotation", 0);
        playerList[0].Actor.transform.position = RefGeneral.GetVector3("GuideCaptainShowPos");
        playerList[0].Actor.FaceDirectionImmediately(_leadingRotation);
        float _bossRotation = RefGeneral.GetFloatValue("BossRotation", 0);
        CurBoss.Actor.transform.position = RefGeneral.GetVector3("GuideBossPos");
        CurBoss.Actor.FaceDirectionImmediately(_bossRotation);
        // Full super armor and SuperArmorDmgReduction 10000 for the boss during the showcase.
        CurBoss.Properties.Set(ActorPropertyType.SuperArmor, CurBoss.Properties.MaxSuperArmor.Value, 0, 0);
        CurBoss.Properties.Set(ActorPropertyType.SuperArmorDmgReduction, 10000f, 0, 0);
        OrbitFollowCameraCtrl.Instance.SetTraceTarget(CurBoss.Actor.transform, true);
        OrbitFollowCameraCtrl.Instance.destDistance = 15f;
        OrbitFollowCameraCtrl.Instance.destCameraRotUp = 20f;
        OrbitFollowCameraCtrl.Instance.Apply();
        // Leader and boss are moved while the screen is dark, so the jump is hidden before the
        // fade-out.
        yield return StartCoroutine(DoHideBlackDrop(_spriteRenderer));

        CurBoss.Actor.InitBubble("guildbubble1", PlayBubbleType.None);
        GameObject.Destroy(_blackDrop);
        CurBoss.Actor.Play("RageSkill_4003", 0);
        yield return new WaitForSeconds(2f);

        OrbitFollowCameraCtrl.Instance.destDistance = 14f;
        OrbitFollowCameraCtrl.Instance.destCameraRotUp = 45f;
        OrbitFollowCameraCtrl.Instance.SetTraceTarget(null, true);
        Singleton<CameraRoamMgr>.Instance.PlayCameraAnimFirstFrames("Camera_Guide");
        PlayerInfo _playerInfo = Singleton<PlayerMgr>.Instance.PlayerInfo;
        // Guide heroes are playerList[1] and [2] onward; this holds only when the team list added
        // exactly one hero before guideHerolist in DoLoadPlayer.
        for (int i = 0; i < guideHerolist.Count; i++)
        {
            ActorInfo _info = playerList[i + 1];
            BattleMgr.AddActor(_info, 1, EFighterType.Attacker);
            BattleMgr.CreatPlayerBattleData(_info.InstId, _info.Refdata.Id);
            // Attack 1 and defense 500 keep the guide heroes from affecting the fight until
            // Co_TeamSkillNoCasting raises attack to 200.
            _info.InitBattleProperties(1000, 1000, 1000, 1000);
            _info.Properties.Set(ActorPropertyType.PhysAtk, 1f, 0, 0);
            _info.Properties.Set(ActorPropertyType.MagicAtk, 1f, 0, 0);
            _info.Properties.Set(ActorPropertyType.PhysDef, 500f, 0, 0);
            _info.Properties.Set(ActorPropertyType.MagicDef, 500f, 0, 0);
            _info.Actor.Direction = Vector3.zero;
            _info.Actor.transform.rotation = Quaternion.Euler(DungeonStage.stageData.playerRotation);
            _info.Actor.EnableAIControl(false);
            UGUITool.AddMissingComponent<ControledActorAI>(_info.Actor).InitAICtrl();
            _playerInfo.AddTeamHero(new TeamMateInfo(_info));
            _info.Actor.ShowModel(true, false);
            _info.Actor.AddPresetActionCmd(ActionCmd.Show());
            _info.Actor.gameObject.SetActive(true);
            if (i == 0)
            {
                _playerInfo.SecondHero = new TeamMateInfo(_info);
                _info.Actor.transform.position = RefGeneral.GetVector3("GuideTeam1Pos");
            }
            if (i == 1)
            {
                _playerInfo.ThirdHero = new TeamMateInfo(_info);
                _info.Actor.transform.position = RefGeneral.GetVector3("GuideTeam2Pos");
            }
        }
        StartCoroutine("OpenGuideStory");
    }

    /// <summary>
    /// Raises alpha by 2 per scaled second from 0 and stops once it reaches 0.8; at 60 fps that is
    /// about 0.033 a frame, roughly 24 frames, and the last step may pass 0.8 a little.
    /// </summary>
    IEnumerator DoShowBlackDrop(SpriteRenderer spriteRenderer)
    {
        float _alpha = 0f;
        spriteRenderer.color = new Color(1f, 1f, 1f, 0f);
        while (_alpha < 0.8f)
        {
            _alpha += 2f * Time.deltaTime;
            spriteRenderer.color = new Color(1f, 1f, 1f, _alpha);
            yield return null;
        }
    }

    /// <summary>
    /// Starts at alpha 1 and falls by 1 per scaled second, so about one second; the last frame can
    /// set a slightly negative alpha.
    /// </summary>
    IEnumerator DoHideBlackDrop(SpriteRenderer spriteRenderer)
    {
        float _alpha = 1f;
        while (_alpha > 0f)
        {
            _alpha -= Time.deltaTime;
            spriteRenderer.color = new Color(1f, 1f, 1f, _alpha);
            yield return null;
        }
    }

    /// <summary>
    /// After 2 seconds, opens stories 1 and 2; MoveToPos is passed into the biz and is the only
    /// path in this class to Co_MoveToPos.
    /// </summary>
    IEnumerator OpenGuideStory()
    {
        yield return new WaitForSeconds(2f);
        List<int> _storyList = new List<int> { 1, 2 };
        StoryWinBiz _biz = new StoryWinBiz(_storyList, false, null, MoveToPos, false);
        Singleton<UIWindowController>.Instance.OpenWindowSync("StoryModeNewWin", _biz);
    }

    void MoveToPos()
    {
        StartCoroutine("Co_MoveToPos");
    }

    /// <summary>
    /// After 5.5 seconds, raises the guide heroes' attack to 200, sets the game time scale to 1 and
    /// casts the team skill.
    /// </summary>
    IEnumerator Co_TeamSkillNoCasting()
    {
        yield return new WaitForSeconds(5.5f);
        for (int i = 0; i < guideHerolist.Count; i++)
        {
            ActorInfo _info = playerList[i + 1];
            _info.Properties.Set(ActorPropertyType.PhysAtk, 200f, 0, 0);
            _info.Properties.Set(ActorPropertyType.MagicAtk, 200f, 0, 0);
        }
        CatGame.CurrentTimeScale = 1f;
        TeamSkillManager.Instance.CastTeamSkill();
    }

    /// <summary>
    /// Resumes the guide camera, ends show time and sends the two teammates by pathfinding to their
    /// configured spots, then CheckTeammateArrive polls each tick. The battle UI comes back and the
    /// camera follows the leader.
    /// </summary>
    IEnumerator Co_MoveToPos()
    {
        isTeammate1Arrive = false;
        isTeammate2Arrive = false;
        Singleton<CameraRoamMgr>.Instance.PlayCameraAnimGoOn("Camera_Guide");
        yield return new WaitForSeconds(0.5f);
        playerList[1].Actor.EnableAIControl(false);
        playerList[2].Actor.EnableAIControl(false);
        InShowTime.Value = false;
        playerList[1].Actor.UsePathFinding = true;
        playerList[2].Actor.UsePathFinding = true;
        playerList[1].Actor.PushAct(ActionCmd.TrackingPosition(RefGeneral.GetVector3("GuideTeamMove1Pos")));
        playerList[2].Actor.PushAct(ActionCmd.TrackingPosition(RefGeneral.GetVector3("GuideTeamMove2Pos")));
        playerList[1].Actor.InitBubble("GuideHelp", PlayBubbleType.None);
        GameTimer.Instance.UpdateCallBack.Add(CheckTeammateArrive);
        ShowBattleWin();
        OrbitFollowCameraCtrl.Instance.traceTarget = playerList[0].Actor.transform;
    }

    /// <summary>
    /// Tick callback: a teammate within 0.5 units of its target is told to stand and flagged; the
    /// flag stays set. Once both flags are set, the callback removes itself and StopShow runs one
    /// second later.
    /// </summary>
    void CheckTeammateArrive(float _delat)
    {
        if (playerList[1].Actor.IsArrivePosition(RefGeneral.GetVector3("GuideTeamMove1Pos"), 0.5f))
        {
            playerList[1].Actor.PushAct(ActionCmd.Stand());
            isTeammate1Arrive = true;
        }
        if (playerList[2].Actor.IsArrivePosition(RefGeneral.GetVector3("GuideTeamMove2Pos"), 0.5f))
        {
            playerList[2].Actor.PushAct(ActionCmd.Stand());
            isTeammate2Arrive = true;
        }
        if (isTeammate1Arrive && isTeammate2Arrive)
        {
            GameTimer.Instance.UpdateCallBack.Del(CheckTeammateArrive);
            Invoke("StopShow", 1f);
        }
    }

    /// <summary>
    /// Ends the teammate show: starts the team-skill guide, schedules the delayed cast and restores
    /// all AI.
    /// </summary>
    void StopShow()
    {
        Singleton<GameGuideManager>.Instance.StartTeamSkill();
        StartCoroutine(Co_TeamSkillNoCasting());
        RestoreAllAI();
    }

    // 创建主角和队友
    public void DoCreatePlayer()
    {
        // Builds the battle team from playerList: index 0 is the AI-off leader at the stage spawn,
        // and indexes 1 to hero count minus 1 are AI teammates. Any guide heroes past that are
        // left for GuideBossSkill.
        Vector3 _playerPos = DungeonStage.stageData.playerPosition;
        Vector3 _leftPos, _rightPos;
        PlayerInfo _playerInfo = Singleton<PlayerMgr>.Instance.PlayerInfo;
        if (_playerInfo == null)
            return;

        List<int> _heroList = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(
                              DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker)).HeroList;
        if (_heroList.Count == 0)
            return;
        // playerList is empty if DoLoadPlayer has not run; creation is skipped then.
        if (playerList.Count == 0)
            return;

        ActorInfo _actorInfo = playerList[0];
        List<ActorInfo> _teamList = new List<ActorInfo>();
        BattleMgr.AddActor(_actorInfo, 1, EFighterType.Attacker);
        BattleMgr.CreatPlayerBattleData(_actorInfo.InstId, _actorInfo.Refdata.Id);
        // The leader's Hp subscription below is what drives the low-HP warning.
        _actorInfo.InitBattleProperties(-1, -1, -1, -1);
        playerHpSubscribe = _actorInfo.Properties.Hp.Subscribe(x => { OnHeroHpChanged(x); });

        Vector3 _pos = new Vector3(_playerPos.x, _playerPos.y, _playerPos.z);
        _actorInfo.Actor.Position = _pos;
        _actorInfo.Actor.transform.rotation = Quaternion.Euler(DungeonStage.stageData.playerRotation);
        // Teammate slots are 3 units left and right and 2 units behind the leader in its local
        // space, each moved to the nearest walkable point within the actor's radius.
        _leftPos = _actorInfo.Actor.transform.TransformPoint(-3f, 0f, -2f);
        _leftPos = PF.MovingObject.GetNearestPosition(_pos, _leftPos, _actorInfo.Actor.GetRadius(), false);
        _rightPos = _actorInfo.Actor.transform.TransformPoint(3f, 0f, -2f);
        _rightPos = PF.MovingObject.GetNearestPosition(_pos, _rightPos, _actorInfo.Actor.GetRadius(), false);
        _actorInfo.Actor.gameObject.SetActive(false);
        _actorInfo.Actor.EnableAIControl(false);
        UGUITool.AddMissingComponent<ControledActorAI>(_actorInfo.Actor).InitAICtrl();
        _playerInfo.AddTeamHero(new TeamMateInfo(_actorInfo));
        _playerInfo.SetLeaderHero(_actorInfo.InstId);
        if (isGuideCustoms)
        {
            _actorInfo.Actor.ChangeAnimationClip(new string[] { "Show_1" }, new string[] { "Show_2" });
            FMODUnity.RuntimeManager.PlayOneShot("event:/ambience/" + _heroList[0] + "_debut", default(Vector3));
        }
        _actorInfo.Actor.ShowModel(true, false);
        _actorInfo.Actor.AddPresetActionCmd(ActionCmd.Show());
        FMOD.Studio.Bus _bus = FMODUnity.RuntimeManager.GetBus(string.Format("bus:/master/sfx/actor_hero/{0}", _actorInfo.Refdata.Id));
        if (_bus != null)
        {
            // The leader's voice bus is set to fader 1.3, above the 1.0 used for teammates.
            _bus.setFaderLevel(1.3f);
        }
        _teamList.Add(_actorInfo);

        for (int i = 1; i < _heroList.Count; i++)
        {
            _actorInfo = playerList[i];
            BattleMgr.AddActor(_actorInfo, 1, EFighterType.Attacker);
            BattleMgr.CreatPlayerBattleData(_actorInfo.InstId, _actorInfo.Refdata.Id);
            _actorInfo.InitBattleProperties(-1, -1, -1, -1);
            _actorInfo.Actor.Direction = new Vector3(0f, 0f, 0f);
            _actorInfo.Actor.gameObject.SetActive(false);
            _actorInfo.Actor.transform.rotation = Quaternion.Euler(DungeonStage.stageData.playerRotation);
            _actorInfo.Actor.EnableAIControl(true);
            UGUITool.AddMissingComponent<ControledActorAI>(_actorInfo.Actor).InitAICtrl();
            _playerInfo.AddTeamHero(new TeamMateInfo(_actorInfo));
            // Only the second and third heroes get a team slot and a position; the actor already
            // holds its load-time hidden position until then.
            if (i == 1)
            {
                _playerInfo.SecondHero = new TeamMateInfo(_actorInfo);
                _actorInfo.Actor.transform.position = _leftPos;
            }
            if (i == 2)
            {
                _playerInfo.ThirdHero = new TeamMateInfo(_actorInfo);
                _actorInfo.Actor.transform.position = _rightPos;
            }
            _bus = FMODUnity.RuntimeManager.GetBus(string.Format("bus:/master/sfx/actor_hero/{0}", _actorInfo.Refdata.Id));
            if (_bus != null)
            {
                _bus.setFaderLevel(1f);
            }
            _teamList.Add(_actorInfo);
            _actorInfo.Actor.ShowModel(true, false);
            _actorInfo.Actor.AddPresetActionCmd(ActionCmd.Show());
        }
        CalculteBreak(_teamList);
        _teamList.Clear();
        _teamList = null;

        // Objective actors are created by stage type: one protect NPC (life bar and name always
        // shown), one intercept target, or a defender for each entry in TargetIDs.
        if (DungeonStage.stageData.completeType == CompleteType.ProtectMode && DungeonStage.stageData.ProtectTargetUnitID != 0)
        {
            protect_npc = RefreshProtectActor(DungeonStage.stageData.ProtectTargetUnitID, true, true);
        }
        if (DungeonStage.stageData.completeType == CompleteType.InterceptMode && DungeonStage.stageData.ProtectTargetUnitID != 0)
        {
            Intercept_target = RefreshProtectActor(DungeonStage.stageData.ProtectTargetUnitID, false, false);
        }
        if (DungeonStage.stageData.completeType == CompleteType.DefenceMode && DungeonStage.stageData.TargetIDs.Count > 0)
        {
            for (int i = 0; i < DungeonStage.stageData.TargetIDs.Count; i++)
            {
                DefendMode_targetList.Add(RefreshProtectActor(DungeonStage.stageData.TargetIDs[i], false, false));
            }
        }
    }

    //血量改变的回调函数
    private void OnHeroHpChanged(int _hp)
    {
        if (Singleton<PlayerMgr>.Instance.GetMainHero() == null)
            return;

        if (Singleton<PlayerMgr>.Instance.GetMainHero().ActorData == null)
            return;

        ActorPropertiesInfo properties = Singleton<PlayerMgr>.Instance.GetMainHero().ActorData.Properties;
        float hpPercent = (float)properties.Hp.Value / (float)properties.MaxHp.Value;
        if (hpPercent < 0.2f)
        {
            SetLifeWarnning(true);
        }
        else
        {
            SetLifeWarnning(false);
        }
    }

    /// <summary>
    /// Safe to repeat: turning on creates the effect and heartbeat sound only if they are missing;
    /// turning off stops the effect and sets the sound's "transition" parameter to 1, then drops
    /// the reference without calling stop.
    /// </summary>
    public void SetLifeWarnning(bool active)
    {
        if (active)
        {
            if (__life_less_20_per_warnning_effect == null)
            {
                __life_less_20_per_warnning_effect = Singleton<SFXPlay>.Instance.Play(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject, "E_Hongkuang", 1f, true, true);
            }
            if (life_less_20_per_warnning_sound == null)
            {
                life_less_20_per_warnning_sound = FMODUnity.RuntimeManager.CreateInstance("event:/music/heartBeat");
                life_less_20_per_warnning_sound.start();
            }
        }
        else
        {
            if (__life_less_20_per_warnning_effect != null)
            {
                Singleton<SFXPlay>.Instance.StopSfx(__life_less_20_per_warnning_effect);
                __life_less_20_per_warnning_effect = null;
            }
            if (life_less_20_per_warnning_sound != null)
            {
                life_less_20_per_warnning_sound.setParameterValue("transition", 1f);
                life_less_20_per_warnning_sound = null;
            }
        }
    }

    #endregion

    #endregion

    #region Private 私有行

    // 加载守护npc
    private ActorInfo RefreshProtectActor(int _unitID, bool _isAlwaysShowLifeBar = false, bool _isShowName = false)
    {
        // A protect target is a monster on the defender side, refreshed through the inherited
        // RefreshMonster with its third argument true.
        return RefreshMonster(_unitID, EFighterType.Defencer, true, _isAlwaysShowLifeBar, _isShowName);
    }

    void OnGUI()
    {
    }

    // 主角、队友信息是固定的
    public void DoLoadPlayer()
    {
        // Team heroes come first and guide heroes after them; the indexes used in DoCreatePlayer
        // and GuideBossSkill depend on this order.
        List<int> _playerIdList = new List<int>();    
        //引导关卡特殊加载玩家
        _playerIdList.AddRange(Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(
                               DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker)).HeroList);
        if (isGuideCustoms)
        {
            _playerIdList.AddRange(guideHerolist);
        }


        for (int i = 0; i < _playerIdList.Count; i++)
        {
            ActorInfo _act = ActorInfo.CreateActor(GenerateActorInstId(), _playerIdList[i], false);
            // New heroes wait at the hidden position until DoCreatePlayer places them.
            _act.Actor.transform.position = Constant.SPECIAL_POSITION_FOR_HIDE;
            playerList.Add(_act);
            //添加技能特效预加载
            PreLoadActorAllSkillEffect(_act.Refdata.Id);
            // 技能打击点预加载
            PreLoadAllSkillHitEvent(_act.Refdata);
            if (_act.Refdata.FootType != ActorFootEffectType.None)
            {
                // Footprint effects are preloaded for sandy ground only.
                RefFootPrint footPrint = RefFootPrint.GetHeroFootPrint(_act.Refdata.ModelId, GroundMaterial.Sandy);
                if (footPrint != null)
                {
                    if (!string.IsNullOrEmpty(footPrint.FootPrintEffectLeft))
                    {
                        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl(footPrint.FootPrintEffectLeft, 1);
                    }
                    if (!string.IsNullOrEmpty(footPrint.FootPrintEffectRight))
                    {
                        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl(footPrint.FootPrintEffectRight, 1);
                    }
                }
            }
        }
        //预加载守护目标相关资源,ActorMat,ActorController
        List<int> needRefData = new List<int>();
        // Collects actor ids of objective units (protect, intercept or every defence target) so
        // their assets load before DoCreatePlayer spawns them.
        if (DungeonStage.stageData.completeType == CompleteType.ProtectMode && DungeonStage.stageData.ProtectTargetUnitID != 0)
        {
            UnitData _data = UnitData.GetRefData(DungeonStage.stageData.ProtectTargetUnitID);
            if (_data != null)
            {
                needRefData.Add(_data.ActorId);
            }
        }
        if (DungeonStage.stageData.completeType == CompleteType.InterceptMode && DungeonStage.stageData.ProtectTargetUnitID != 0)
        {
            UnitData _data = UnitData.GetRefData(DungeonStage.stageData.ProtectTargetUnitID);
            if (_data != null)
            {
                needRefData.Add(_data.ActorId);
            }
        }
        if (DungeonStage.stageData.completeType == CompleteType.DefenceMode && DungeonStage.stageData.TargetIDs.Count > 0)
        {
            for (int i = 0; i < DungeonStage.stageData.TargetIDs.Count; i++)
            {
                UnitData _data = UnitData.GetRefData(DungeonStage.stageData.TargetIDs[i]);
                if (_data != null)
                {
                    needRefData.Add(_data.ActorId);
                }
            }
        }

        List<int> iceMatModelIds = new List<int>();
        for (int i = 0; i < needRefData.Count; i++)
        {
            RefActor _refActor = RefActor.GetRefData(needRefData[i]);
            ActorResString _actorStr = Singleton<LocalAssetMgr>.Instance.ActorResStr(_refActor.ModelId);

            // Hero models load a voice bank for both the selected language and the server config
            // language; other actors load a plain bank.
            if (Unity.IsHeroModel(_refActor.Id))
            {
                // 加载角色的声音
                string current = VoiceConfig.GetVoice(LanguageSelectedWin.currentLanguageType);
                string serverLanguage = VoiceConfig.GetVoice(Config.GetConfig().LanguageType);
                FMODBankManager.GetInstances().LoadHeroBank(_actorStr.bank_name, current, serverLanguage);
            }
            else
            {
                FMODBankManager.GetInstances().LoadBank(_actorStr.bank_name);
            }

            string _actorAnimationStr = _actorStr.actor_battle_animator_controller;
            // UGCBuild actors and model ids 860 to 865 take the UGC animator controller; all
            // others take the battle controller.
            if (_refActor.ActorType == EActorType.UGCBuild || (_refActor.ModelId >= 860 && _refActor.ModelId <= 865))
            {
                Singleton<LocalAssetMgr>.Instance.Load_UGCAnimatorController(_actorAnimationStr);
            }
            else
            {
                Singleton<LocalAssetMgr>.Instance.Load_BattleAnimatorController(_actorAnimationStr);
            }
            RefActor CombinedRefActor = null;
            // A combined part's controller name is built from its own model id, and its effects
            // and cache are preloaded below as well.
            if (_refActor.CombinedPartId > 0)
            {
                CombinedRefActor = RefActor.GetRefData(_refActor.CombinedPartId);
                _actorAnimationStr = "Actor_" + CombinedRefActor.ModelId + "_Animator_Controller";
                Singleton<LocalAssetMgr>.Instance.Load_BattleAnimatorController(_actorAnimationStr);
            }

            //添加技能特效预加载
            PreLoadActorAllSkillEffect(_refActor.Id);
            // 技能打击点预加载
            PreLoadAllSkillHitEvent(_refActor);
            Singleton<ActorGoFactory>.Instance.DirectCreateCache(_refActor.Id, 1);
            if (_refActor.FootType != ActorFootEffectType.None)
            {
                RefFootPrint footPrint = RefFootPrint.GetHeroFootPrint(_refActor.ModelId, GroundMaterial.Sandy);
                if (footPrint != null)
                {
                    if (!string.IsNullOrEmpty(footPrint.FootPrintEffectLeft))
                    {
                        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl(footPrint.FootPrintEffectLeft, 1);
                    }
                    if (!string.IsNullOrEmpty(footPrint.FootPrintEffectRight))
                    {
                        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl(footPrint.FootPrintEffectRight, 1);
                    }
                }
            }

            if (CombinedRefActor != null)
            {
                PreLoadActorAllSkillEffect(CombinedRefActor.Id);
                // 技能打击点预加载
                PreLoadAllSkillHitEvent(CombinedRefActor);
                Singleton<ActorGoFactory>.Instance.DirectCreateCache(CombinedRefActor.Id, 1);
            }

            //预加载 actormat
            if (_refActor.ModelId < 860 || _refActor.ModelId > 899)
            {
                Singleton<MaterialFactory>.Instance.DirectCreateCache(_actorStr.actor_game_mat, 1);
                Singleton<MaterialFactory>.Instance.DirectCreateCache(_actorStr.actor_dead_mat, 1);
                if (!iceMatModelIds.Contains(_refActor.ModelId))
                {
                    Singleton<MaterialFactory>.Instance.DirectCreateCache(_actorStr.actor_ice_mat, 1);
                    iceMatModelIds.Add(_refActor.ModelId);
                }
            }
        }


    }

    // 加载地图的数据
    public void DoLoadExtraStoreHouse()
    {
        // Spawns each extra storehouse entry as a defender on side 2; entries whose actor or
        // position config is missing are logged and skipped.
        for (int i = 0; i < Singleton<StageInfoMgr>.Instance.ExtraStoreHouse.Count; i++)
        {
            int _extraId = Singleton<StageInfoMgr>.Instance.ExtraStoreHouse[i].id;
            RefExtraStoreHouse _data = RefExtraStoreHouse.GetRefData(_extraId);
            if (_data == null)
            {
                CatDebugger.LogWarning("加载盗宝哥布林时RefExtraStoreHouse找不到配置为 {0} 的数据.", _extraId);
                continue;
            }
            RefExtraStorehousePos _posData = RefExtraStorehousePos.GetRefData(_data.scenePosId);
            if (_posData == null)
            {
                CatDebugger.LogWarning("加载盗宝哥布林时RefPirateGoblinSceneInfo找不到配置为 {0} 的数据.", _data.scenePosId);
                continue;
            }

            ActorInfo _actorInfo = ActorInfo.CreateActor(GenerateActorInstId(), _data.actorId, true);
            _actorInfo.InitBattleProperties(-1, -1, -1, -1);
            // The config Hp sets both MaxHp and Hp, so the actor starts at full health.
            _actorInfo.Properties.Set(ActorPropertyType.MaxHp, _data.Hp, 0, 0);
            _actorInfo.Properties.Set(ActorPropertyType.Hp, _data.Hp, 0, 0);
            // 额外处理盗宝哥布林的初始化
            if (_actorInfo.Actor is PirateGoblin)
            {
                PirateGoblin _pirateGoblin = _actorInfo.Actor as PirateGoblin;
                _pirateGoblin.Initialize(_data);
            }
            else if (_actorInfo.Actor is ChestMob)
            {
                ChestMob _chestMob = _actorInfo.Actor as ChestMob;
                _chestMob.Initialize(_data);
            }
            _actorInfo.Actor.Position = _posData.position;
            _actorInfo.Actor.transform.eulerAngles = new Vector3(0f, _posData.RotationY, 0f);
            // _actorInfo is declared inside the loop, so each death callback captures its own
            // actor and not the last one spawned.
            _actorInfo.ActionCallBack_OnDead.Add(() => { OnActorDead(_actorInfo); }, false);
            BattleMgr.AddActor(_actorInfo, 2, EFighterType.Defencer);
        }
    }

    #endregion
}

/*
 * Drives one island chapter on the world map: BindChapterId loads the chapter's reference data,
 * finds its island under "World_Static" and, for ordinary chapters, prepares a progress line and a
 * state machine that runs none, pass, draw line, unlock, new chapter and back to none. CreateAcotr
 * then spawns one StageBuilding per challenge or gameplay entry under a sibling parent object,
 * choosing locked, unlocked or passed prefabs from saved progress and placing the camera. When a
 * story ends or the player comes back from a challenge, IsNoneEnd works out whether this was a
 * first pass and fires the none-to-pass trigger. The step methods below then reveal stars, grow
 * the line, swap the next stage to its unlocked prefab and, after the last challenge, return to
 * the world view and play the next chapter's unlock animation. Static flags shared by every
 * instance carry this flow between chapters and windows.
 */
using FMODUnity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WorldMapChapter : MonoBehaviour
{
    public float cameraMinZoom;
    public float cameraMaxZoom;
    public float cameraMaxDragDist;
    public Color localOceanColor;
    public Color localSunTint;
    public Color localMoonTint;

    [NonSerialized]
    public RefChapter mRefChapter;
    /// <summary>
    /// Read-only view of mBindChapterId, which is -1 until BindChapterId is called.
    /// </summary>
    public int ChapterId
    {
        get { return mBindChapterId; }
    }
    public GameObject mWorldCamera;

    // 章节中心点
    public Vector3 CenterPoint;

    [NonSerialized]
    public static bool mOutOfChallenge = false;
    /// <summary>
    /// ExitUnlock reads this to decide whether to open StageInfoWin for the newly unlocked
    /// challenge, and resets it at the end of that path.
    /// </summary>
    public static bool mNextChallenge = false;
    public static bool isShow = false;
    /// <summary>
    /// Set by IsNoneEnd when the selected challenge is the chapter's last story challenge. While it
    /// is true OpenWroldMapChapter ignores clicks; the world-view callback in EnterNextChapter
    /// clears it.
    /// </summary>
    public static bool isShowLast = false;
    public static bool isBossInvade = false;
    /// <summary>
    /// Recomputed at the start of each BuildingAllStage run. It picks whether the camera snaps to
    /// the chapter's configured view or to the current stage.
    /// </summary>
    public static bool isChapterPass = false;

    /// <summary>
    /// Sibling object that parents every spawned StageBuilding. DestroyChapter destroys it and sets
    /// it to null.
    /// </summary>
    GameObject mGoChapterParent;
    public int mBindChapterId = -1;

    /// <summary>
    /// Buildings in the same order as the challenge id list, so index i matches list entry i.
    /// selBulildingIndex names the current stage and selBulildingIndex + 1 the one after it.
    /// </summary>
    private List<StageBuilding> stageList = new List<StageBuilding>();
    private Renderer mLineRenderer;
    private int selBulildingIndex;

    ChapterBiz mChapterBiz;
    SphereCollider mBoxcollider;
    UIEventListener mEventListener;
    Animator UnLockAnim;
    ChapterState chapterState;
    ChapterStateMgr chapterStateMgr;
    /// <summary>
    /// Id list used by the last CreateAcotr call. Co_ShowActor waits until stageList reaches its
    /// count.
    /// </summary>
    List<int> list;
    NoneState noneState;
    PassState passState;
    DrawLineState drawLineState;
    UnlockState unlockState;
    NewChapterState newChapterState;
    RefChallenge selChallenge;

    /// <summary>
    /// Pass-sequence state filled by IsNoneEnd and EnterPass and read by each later step. timer is
    /// reset on entering each step and counts seconds through it.
    /// </summary>
    bool isLast;
    bool isFristPass;
    int starNum;
    int playIndex;
    string starPath;
    float preProgress;
    float lineMoveTime;
    float timer;
    float delta;

    private void Awake()
    {
        // Both handlers are removed again in OnDestroy, so a destroyed chapter gets no more
        // broadcasts.
        WinMsg.RegisterMsg(WinMsgType.StoryOver, StoryOverAction);
        WinMsg.RegisterMsg(WinMsgType.GamePlayerIsRedPoint, GamePlayerRedPoint);
    }

    void Start()
    {
        mEventListener = UGUITool.AddMissingComponent<UIEventListener>(gameObject);
        // Clicks on this object route to OpenWroldMapChapter for the bound chapter.
        mEventListener.onClick = OnPointerClick;
        UnLockAnim = gameObject.GetComponent<Animator>();
    }

    private void OnDestroy()
    {
        // Only Chapter-type islands get a ChapterStateMgr, so gameplay chapters skip this.
        if (chapterStateMgr)
        {
            chapterStateMgr.StopFSM();
        }
        WinMsg.UnregisterMsg(WinMsgType.StoryOver, StoryOverAction);
        WinMsg.UnregisterMsg(WinMsgType.GamePlayerIsRedPoint, GamePlayerRedPoint);
    }
    /// <summary>
    /// 绑定章节信息
    /// </summary>
    public void BindChapterId(ChapterBiz chapterBiz, int chapterId)
    {
        // Order matters: InitStaticRes reads mBindChapterId, and InitChapter names the parent
        // after mRefChapter.PrefabName, which InitStaticRes loads.
        mChapterBiz = chapterBiz;
        mBindChapterId = chapterId;
        InitStaticRes();
        InitChapter();
    }

    // 鼠标点击章节区域
    public void OnPointerClick()
    {
        OpenWroldMapChapter(mBindChapterId);
    }

    // 进入章节地图
    public void OpenWroldMapChapter(int chapterId)
    {
        // During a guide the crossfade and zoom guard is skipped, so a guided click can enter
        // mid-transition. The InChapter and isShowLast checks below still apply.
        if (!Singleton<GameGuideManager>.Instance.InGuiding)
        {
            if (SingletonMonoBehaviour<CrossFadeExample>.Instance.InProgress || SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.InZoom)
            {
                return;
            }
        }
        if (SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.InChapter || isShowLast)
        {
            return;
        }

        
        // Only ordinary chapters are gated by unlock state and pick a challenge. Gameplay chapters
        // go straight to setting the current chapter.
        if (mRefChapter.ChapterType == WorldBuildType.Chapter)
        {
            if (!mChapterBiz.CheckChapterUnlock(mBindChapterId, Singleton<DungeonMgr>.Instance.ChallengeDifficulty))
            {
                GameMessage.TipsMessage(GameMessage.GetLang("preLevelReq"), 200f, 1f);
                return;
            }
            else
            {
                // Records the chapter's pass challenge for the current difficulty, then makes that
                // challenge the current one.
                mChapterBiz.mChapterData.SetChapterPassChanllenge(chapterId, Singleton<DungeonMgr>.Instance.ChallengeDifficulty);
                int idd = mChapterBiz.mChapterData.GetChapterPassChanllengeId(chapterId);
                mChapterBiz.mChapterData.SetCurChallengeId(idd);
            }
        } 

        mChapterBiz.mChapterData.SetCurChapterId(chapterId);

        // Entering a chapter is only possible while the active stage is a MainStage; otherwise
        // only the saved ids change.
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (mainStage != null)
        {
            mainStage.AreaConverter.ConvertWorldToChapter(this);
        }
    }

    public void CreateAcotr(bool isNewLevel = false)
    {
        // Gameplay chapters build synchronously. Ordinary chapters build over several frames
        // through the coroutine, using the normal or elite id list by difficulty.
        if (mRefChapter.ChapterType == WorldBuildType.GamePlay)
        {
            BuildingGamePlay();
        }
        else
        {
            if (Singleton<DungeonMgr>.Instance.ChallengeDifficulty == ChapterLevelType.Normal)
            {
                list = mRefChapter.ChallengeIds;
            }
            else
            {
                list = mRefChapter.EliteID;
            }
            StartCoroutine(BuildingAllStage(mRefChapter.ChapterId, list, isNewLevel));
        }
    }
    /// <summary>
    /// Linear search returning the first building bound to challengeId, or -1 when none matches.
    /// </summary>
    public int GetFacePointIndex(int challengeId)
    {
        for (int i = 0; i < stageList.Count; i++)
        {
            if (stageList[i].GetChallengeId() == challengeId)
                return i;    
        }
        return -1;
    }

    public void BuildChapter()
    {       
        ShowStage();
    }

    /// <summary>
    /// Clearing mGoChapterParent lets a later InitChapter create a fresh parent instead of reusing
    /// the destroyed one.
    /// </summary>
    public void DestroyChapter()
    {
        for (int i = 0; i < stageList.Count; i++)
        {
            UnityEngine.Object.Destroy(stageList[i].gameObject);
        }
        stageList.Clear();
        UnityEngine.Object.Destroy(mGoChapterParent);
        mGoChapterParent = null;
        // initState finds the line only for Chapter-type chapters, so a gameplay chapter has none.
        if (mLineRenderer)
        {
            mLineRenderer.gameObject.SetActive(false);
        }
    }

    public void HideChapter()
    {
        // Turns the chapter view's sphere collider back on, undoing what ShowStage switches off.
        mChapterBiz.mChapterView.SphereColliderOpen(true);
        for (int i = 0; i < stageList.Count; i++)
        {
            stageList[i].gameObject.SetActive(false);                    
            mLineRenderer.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 初始化静态资源
    /// </summary>
    void InitStaticRes()
    {      
        // The island is looked up by name under the root "World_Static" object, using
        // IslandResourceName from the chapter row.
        mRefChapter = RefChapter.GetRefData(mBindChapterId);

        GameObject goWorld = GameObject.Find("World_Static");
        GameObject goIsland = goWorld.transform.Find(mRefChapter.IslandResourceName).gameObject;
        mBoxcollider = goIsland.GetComponentInChildren<SphereCollider>();

        if (mRefChapter.ChapterType == WorldBuildType.Chapter)
        {
            initState(goIsland);
        }
    }

    private void initState(GameObject goIsland)
    {
        // A _ProgressShow value of 0 draws none of the path line; BuildingAllStage and
        // ActionShowLine raise it later.
        mLineRenderer = UGUITool.GetChildControl<Renderer>(goIsland, mRefChapter.LineName);
        mLineRenderer.material.SetFloat("_ProgressShow", 0);
        mLineRenderer.gameObject.SetActive(false);
        chapterStateMgr = UGUITool.AddMissingComponent<ChapterStateMgr>(goIsland);
        noneState = new NoneState(this, ChapterState.NONE, chapterStateMgr.stateMachine);
        passState = new PassState(this, ChapterState.PASS, chapterStateMgr.stateMachine);
        drawLineState = new DrawLineState(this, ChapterState.DRAWLINE, chapterStateMgr.stateMachine);
        unlockState = new UnlockState(this, ChapterState.UNLOCK, chapterStateMgr.stateMachine);
        newChapterState = new NewChapterState(this, ChapterState.NEWCHAPTER, chapterStateMgr.stateMachine);
        // Each transition is guarded by the named condition. Leaving none for pass has no
        // condition here and is fired by setting its trigger in StoryOverAction or ShowStage.
        passState.to(drawLineState).when(IsLevelPassEnd);
        drawLineState.to(unlockState).when(IsShowLineEnd);
        unlockState.to(newChapterState).when(IsUnlockEnd);
        newChapterState.to(noneState).when(IsChapterEnd);
        chapterStateMgr.stateMachine.initState = noneState;
    }

    void InitChapter()
    { 
        // The parent is created once and placed under this object's parent, so spawned stages are
        // siblings of the chapter rather than children of it.
        if (null == mGoChapterParent)
        {
            // 章节
            GameObject goAreaChapter = new GameObject(mRefChapter.PrefabName);
            UGUITool.SetParentEx(transform.parent, goAreaChapter.transform);
            mGoChapterParent = goAreaChapter;
        }
    }

    /// <summary>
    /// Spawns one stage per frame, so stageList fills gradually. Co_ShowActor waits on this.
    /// </summary>
    IEnumerator BuildingAllStage(int chapterId, List<int> challengeIdList, bool isNewLevel)
    {
        chapterStateMgr.RestartFSM();
        mChapterBiz.mChapterView.mGoAnchor.SetActive(false);

        // Index in challengeIdList of the challenge reached before the last battle. Stages before
        // it count as passed, stages after it as locked.
        int currentIndex = mChapterBiz.mChapterData.GetPassIndexBeforBattle();

        // The first challenge's type is taken as the type of the whole list, normal or elite.
        RefChallenge challenge = RefChallenge.GetRefdata(challengeIdList[0]);
        bool isPass = mChapterBiz.mChapterData.ChapterIsPass(chapterId,challenge.challengeType);
        // A pass only counts as read when the saved story record for this chapter has reached
        // currentIndex. For example, a record of 2 with currentIndex 3 gives false even if the
        // chapter is passed.
        bool isPassAndRead = (LocalSave.GetInt(ChapterModel.StoryRecord + mBindChapterId)<currentIndex) ? false : isPass;
        isChapterPass = false;

        //判断本章节第一次完成列表
        if (challenge.challengeType != ChapterLevelType.Elite)
        {   
            // The first-pass key is built from team name, server id and difficulty, and the
            // chapter id is appended when it is used, so each account, server, difficulty and
            // chapter has its own flag.
            ChapterModel.ChapterFristPass = Singleton<CharacterMgr>.Instance.TeamName + Singleton<LoginMgr>.Instance.selectedServer.id + "ChapterFristPass" + ChapterLevelType.Normal.ToString();
            if (isPassAndRead)
            {
                isChapterPass = true;

            }
        }
        else
        {
            ChapterModel.ChapterFristPass = Singleton<CharacterMgr>.Instance.TeamName+Singleton<LoginMgr>.Instance.selectedServer.id+"ChapterFristPass" + ChapterLevelType.Elite.ToString();
            if (isPass)
            {
                isChapterPass = true;
            }
        }
        // A missing key is stored as true, meaning the first completion has not been celebrated.
        // Once EnterNextChapter stores false, every later build treats the chapter as passed.
        if (!LocalSave.HasKey(ChapterModel.ChapterFristPass + chapterId))
        {
            LocalSave.SetBool(ChapterModel.ChapterFristPass + chapterId, true);          
        }
        if (!LocalSave.GetBool(ChapterModel.ChapterFristPass + chapterId))
        {
            isChapterPass = true;
        }        
        // mLineRenderer exists here because this coroutine only runs for Chapter-type chapters,
        // where initState found the line.
        mLineRenderer.gameObject.SetActive(true);
        for (int i = 0; i < challengeIdList.Count; i++)
        {
            int challengeId = challengeIdList[i];
            RefChallenge data = RefChallenge.GetRefdata(challengeId);
            StageBuilding stageBuilding = null;
            bool unlock = mChapterBiz.CheckChallengeUnlock(challengeId);
            // Battle stages: with currentIndex 2, stages 0 and 1 load as Pass, stage 2 loads as
            // Pass if it has stars and this is not a new level (otherwise Unlock), and stages 3
            // and up load as Lock.
            if (data.challengeType != ChapterLevelType.Story)
            {
                if (i == currentIndex)
                {
                    int star = mChapterBiz.GetChallengeStarData(challengeId);
                    if ((star>0)&&(!isNewLevel) )
                    {
                        stageBuilding = GetStageBuilding(challengeId, StageState.Pass);
                    }                                          
                    else
                    {
                        stageBuilding = GetStageBuilding(challengeId, StageState.Unlock);
                    }
                }
                else if(i<currentIndex)
                {
                    stageBuilding = GetStageBuilding(challengeId, StageState.Pass);
                }
                else
                {
                    stageBuilding = GetStageBuilding(challengeId, StageState.Lock);
                }
            }
            else
            {
                // Story stages load locked when they are at or past currentIndex, or are the first
                // stage, unless the chapter is passed and read or the first stage's intro has a
                // non-negative story record.
                bool isFristRead = (i==0)&&(!(LocalSave.GetInt(ChapterModel.StoryRecord + chapterId) < 0));
                stageBuilding = GetStageBuilding(challengeId, ((i >= currentIndex||i==0)&&(!isPassAndRead)&&(!isFristRead) ? StageState.Lock : StageState.Pass));
            }
            // The line is drawn up to the LineProgress of the current stage, so the path reaches
            // exactly that stage.
            if (i == currentIndex)
            {              
                mLineRenderer.material.SetFloat("_ProgressShow", data.LineProgress);
            }
            // 设置相机                
            if (i == currentIndex)
            {
                // When the chapter counts as passed, the camera takes the chapter row's position
                // and zoom. Otherwise it centres on the current stage and keeps its zoom. The
                // world manager's height is flattened to 0 in both cases.
                if (isChapterPass)
                {
                    RefChapter currentChapter=RefChapter.GetRefData(chapterId);
                    SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.destMovePos = SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.curMovePos = currentChapter.CameraPos;
                    Vector3 currentPos = new Vector3(SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.destMovePos.x, 0f, SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.destMovePos.z);
                    SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.transform.localPosition = currentPos;
                    SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.destZoomZ = currentChapter.CameraZoom;
                }
                else
                {
                    SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.destMovePos = SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.curMovePos = stageBuilding.transform.localPosition;
                    Vector3 currentPos = new Vector3(SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.destMovePos.x, 0f, SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.destMovePos.z);
                    SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.transform.localPosition = currentPos;                    
                }
            }
            stageBuilding.gameObject.SetActive(true);
            stageList.Add(stageBuilding);
            // True only on the final iteration, so OnEnterAreaMap is sent once, after the last
            // stage has been added.
            if (stageList.Count == challengeIdList.Count && i == stageList.Count - 1)
            {                
               MsgSender.SendMsg(SendType.OnEnterAreaMap, mBindChapterId);
            }
            // Waits one frame before spawning the next stage.
            yield return null;
        }
    }

    // 建造一个章节作用类型
    void BuildingGamePlay()
    {
        // Gameplay chapters store gameplay ids in ChallengeIds, and GetStageBuildingForGamePlay
        // resolves them against RefGamePlay rather than RefChallenge.
        SingletonMonoBehaviour<CrossFadeExample>.Instance.SetWorldCamPovitRot(mRefChapter.CameraZoomInRotX);
        mChapterBiz.mChapterView.mGoAnchor.SetActive(false);
        list = mRefChapter.ChallengeIds;
        for (int i = 0; i < list.Count; i++)
        {
            int gamePlayId = list[i];
            StageBuilding stageBuilding = GetStageBuildingForGamePlay(gamePlayId);

            RefGamePlay data = RefGamePlay.GetRefData(gamePlayId);
            // A tower entry moves the camera to a fixed position and zoom written here instead of
            // one read from data.
            if (data.type == PlayModeType.tower)
            {
                SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.destMovePos = SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.curMovePos = new Vector3(47.0f, 0.0f, -20.1f);
                Vector3 currentPos = new Vector3(SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.destMovePos.x, 0f, SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.destMovePos.z);
                SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.transform.localPosition = currentPos;
                SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.destZoomZ = -22.0f;
            }
            stageBuilding.gameObject.SetActive(true);
            stageList.Add(stageBuilding);
            if (stageList.Count == list.Count && i == stageList.Count - 1)
            {
                MsgSender.SendMsg(SendType.OnEnterAreaMap, mBindChapterId);
            }
        }
    }

    private void GamePlayerRedPoint(params object[] _objs)
    {
         RefChapter refChapter = RefChapter.GetRefData(mBindChapterId);
         // Only gameplay chapters have red points. The building's mBindChallengeId holds the
         // gameplay id passed to InitCtrl in GetStageBuildingForGamePlay.
         if (refChapter.ChapterType != WorldBuildType.GamePlay || stageList == null)
        {
            return;
        }
        for (int i = 0; i < stageList.Count; i++)
        {
            StageBuilding stageBuilding = stageList[i];
            RefGamePlay data = RefGamePlay.GetRefData(stageBuilding.mBindChallengeId);
            stageBuilding.nameCtrl.SetRedPoint(stageBuilding.biz.CheckRedPoint(data.type));
        }
    }

    /// <summary>
    /// 显示关卡Actor
    /// </summary>
    public void ShowActor()
    {
        // Gameplay chapters have no stage actors to show.
        if (mRefChapter.ChapterType != WorldBuildType.Chapter) { return; }
        StartCoroutine(Co_ShowActor());
    }

    IEnumerator Co_ShowActor()
    {
        // BuildingAllStage adds one building per frame, so this waits until the full list exists
        // before showing any actor.
        while (stageList.Count != list.Count)
        {
            yield return null;
        }

        // Shows one stage per frame to spread the cost.
        for (int i = 0; i < stageList.Count; i++)
        {
            StageBuilding stageBuilding = stageList[i];
            stageBuilding.ShowStage();
            yield return null;
        }      
    }

    public void ClearActor()
    {
        for (int i = 0; i < stageList.Count; i++)
        {
            StageBuilding stageBuilding = stageList[i];
            // Each building's actor is cleared before its object is destroyed, and the list is
            // emptied so later indices start at 0.
            stageBuilding.ClearActor();
            UnityEngine.Object.Destroy(stageBuilding.gameObject);
        }
        stageList.Clear();
    }

    private void StoryOverAction(params object[] _objs)
    {
        // Story endings only matter while inside a chapter, and only the instance bound to the
        // current chapter reacts.
        if (!SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.InChapter)
        {
            return;
        }
        if (mBindChapterId == mChapterBiz.mChapterData.GetCurChapterId().Value)
        {            
            // IsNoneEnd must run before the trigger, because the pass steps read the isFristPass,
            // isLast and selChallenge values it sets.
            IsNoneEnd();
            noneState.to(passState).trigger = true;
            mOutOfChallenge = true;
        }
    }

    // 特效播完后继续做连贯事件
    public void openWinAfterAni()
    {
        if (mRefChapter.ChapterType != WorldBuildType.Chapter) { return; }
        // 如果介绍关刚过，弹出介绍关对话
        if (Singleton<DungeonMgr>.Instance.ChallengeDifficulty == ChapterLevelType.Normal)
        {
            RefChallenge challenge = RefChallenge.GetRefdata(mChapterBiz.mChapterData.GetCurChallengeId().Value);
            // True when the current challenge is a story stage and this chapter's story record is
            // still negative, meaning the intro dialogue has not been recorded. The map windows
            // are closed and the story window opens instead.
            bool IsFristClearedIntroductory = LocalSave.GetInt(ChapterModel.StoryRecord + mBindChapterId) < 0 && challenge.challengeType == ChapterLevelType.Story;
            if (IsFristClearedIntroductory)
            {
                Singleton<UIWindowController>.Instance.CloseWindow("ChapterMapWin", true);
                Singleton<UIWindowController>.Instance.CloseWindow("MainWin", true);
                StoryWinBiz data = new StoryWinBiz(challenge.DialogueIndex, true);
                Singleton<UIWindowController>.Instance.OpenWindow("StoryModeWin", data);
            }
        }
        // During the FirstFightOver guide step, actors are left hidden.
        if (Singleton<GameGuideManager>.Instance.CurGuideStep == GuideType.FirstFightOver)
        {
            return;
        }
        ShowActor();
    }

    private void ShowStage()
    {
        // Turns off the chapter view's sphere collider while the stages are shown; HideChapter
        // turns it back on.
        mChapterBiz.mChapterView.SphereColliderOpen(false);
        if (mOutOfChallenge)
        {
            if (mRefChapter.ChapterType == WorldBuildType.Chapter)
            {
                // With a function guide pending, the LevelToCity guide opens and the windows
                // reopen directly, so no pass sequence plays.
                if (Singleton<GameGuideManager>.Instance.NextFuncGuideStep != GuideType.None)
                {
                    Singleton<GameGuideManager>.Instance.OpenGuide(GuideType.LevelToCity, 0, true);
                    OpenWinAfterAction(true);
                    return;
                }
                // GuideSweep is true when challenge 3001 has stars, challenge 3002 has none and
                // the sweep guide is not yet finished.
                if(GuideSweep())
                {
                    Singleton<GameGuideManager>.Instance.OpenGuide(GuideType.SaoDang, 0, true);
                }
                IsNoneEnd();
                noneState.to(passState).trigger = true;
                isShow = true;
            }
        }
    }

    private bool GuideSweep()
    {
        return mChapterBiz.mChapterData.GetChallengeStarData(3001) > 0 && 
            mChapterBiz.mChapterData.GetChallengeStarData(3002) == 0 && 
            !Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.SaoDang);
    }

    private bool CheckNewStagePass(int challengeId)
    {
        return mChapterBiz.mChapterData.CheckChallengeUnlock(challengeId);
    }

    /// <summary>
    /// Picks the prefab matching the stage state. Any other state leaves the name empty.
    /// </summary>
    private StageBuilding GetStageBuilding(int challengeId, StageState state)
    {
        RefChallenge data = RefChallenge.GetRefdata(challengeId);
        string prefabName = string.Empty;
        if (state == StageState.Lock)
        {
            prefabName = data.LockPrefabName;
        }
        else if (state == StageState.Unlock)
        {
            prefabName = data.UnlockPrefabName;
        }
        else if (state == StageState.Pass)
        {
            prefabName = data.PassPrefabName;
        }

        GameObject go = Singleton<LocalAssetMgr>.Instance.Load_Map(prefabName);
        if (go == null)
        {
            CatDebugger.LogError(string.Format("加载不到{0}.prefab,请检查map/prefab目录下是否存在{1}.prefab", prefabName, prefabName));
        }
        var goTemp = UnityEngine.Object.Instantiate(go);

        // 设置到章节挂点上
        goTemp.transform.SetParent(mGoChapterParent.transform);

        // 设置关卡参数
        goTemp.transform.localPosition = data.ChallengePos;
        goTemp.transform.eulerAngles = data.ChallengeRot;
        goTemp.transform.localScale = Vector3.one * data.ScaleFactor;

        StageBuilding stageBuilding = UGUITool.AddMissingComponent<StageBuilding>(goTemp);

        // Ordinary challenges pass -1 and no name control; only gameplay buildings get those.
        stageBuilding.InitCtrl(challengeId, mChapterBiz, -1, null);
        goTemp.name = "Challenge_" + challengeId;

        BoxCollider boxCollider = UGUITool.AddMissingComponent<BoxCollider>(goTemp);
        boxCollider.size = data.BoxColliderSize;

        goTemp.SetActive(true);
        // Stars are shown on passed battle stages only, as story stages have none.
        if (state == StageState.Pass && data.challengeType != ChapterLevelType.Story)
        {
            stageBuilding.ShowStar();
        }
        return stageBuilding;
    }

    /// <summary>
    /// Gameplay buildings are empty objects placed on an existing island child, not loaded prefabs.
    /// Their name label follows a nested child with the same name.
    /// </summary>
    StageBuilding GetStageBuildingForGamePlay(int id)
    {
        RefGamePlay refGamePlay = RefGamePlay.GetRefData(id);
        GameObject goTemp = new GameObject(refGamePlay.type.ToString());

        // 设置到章节挂点上
        goTemp.transform.SetParent(mGoChapterParent.transform);

        // 设置关卡参数
        GameObject goWorld = GameObject.Find("World_Static");
        goTemp.transform.position = goWorld.transform.Find(mRefChapter.IslandResourceName + "/" + refGamePlay.goName).position;
        goTemp.SetActive(true);
        GameObject goTarget = GameObject.Find("World_Static/" + mRefChapter.IslandResourceName + "/" + refGamePlay.goName + "/" + refGamePlay.goName);

        ChapterBuildingNameCtrl ctrl = ChapterBuildingNameCtrlMgr.RequireBuildingNameCtrl();
        string name = GameMessage.GetLang(refGamePlay.gamePlayName);
        ctrl.Init(name, goTarget.transform, Vector3.zero);
        ctrl.gameObject.name = name;

        StageBuilding stageBuilding = UGUITool.AddMissingComponent<StageBuilding>(goTemp);
        stageBuilding.InitCtrl(refGamePlay.id, mChapterBiz, id, ctrl);
        // The red point is set at creation and refreshed later by GamePlayerRedPoint.
        ctrl.SetRedPoint(stageBuilding.biz.CheckRedPoint(refGamePlay.type));

        GameObject goChild = GameObject.Find("World_Static/" + mRefChapter.IslandResourceName + "/" + refGamePlay.goName);
        // The material controller sits on the child named by refGamePlay.mesh and is only attached
        // when present.
        GamePlayChanllengeMaterialController select = goChild.transform.Find(refGamePlay.mesh).GetComponent<GamePlayChanllengeMaterialController>();
        if (select)
        {
            stageBuilding.SetMesh(select);
        }
        return stageBuilding;
    }

    public void StopMachine()
    {
        if (chapterStateMgr)
        {
            chapterStateMgr.StopFSM();
        }
    }

    /// <summary>
    /// Decides whether the selected challenge was just passed for the first time. A story stage
    /// counts when it has not been shown yet, and its index is saved as the chapter's story record.
    /// A battle stage counts when it has not been shown and has at least one star. Returns the
    /// result and leaves it in isFristPass.
    /// </summary>
    public bool IsNoneEnd()
    {
        selChallenge = RefChallenge.GetRefdata(mChapterBiz.mChapterData.GetCurChallengeId().Value);
        RefChapter refChapter = RefChapter.GetRefData(selChallenge.chapterId);
        int selIndex = mChapterBiz.mChapterData.GetSelChanllengeIndex(mBindChapterId);
        isLast = mChapterBiz.mChapterData.IsLastChallengeOfChapter(selChallenge.id);
        isFristPass = false;
        // Reset on every check so a stale last-story flag does not keep blocking
        // OpenWroldMapChapter.
        isShowLast = false;
        bool show = mChapterBiz.mChapterData.GetChallengeShow(mBindChapterId, selChallenge.id);
        if (selChallenge.challengeType == ChapterLevelType.Story)
        {
            if (!show)
            {
                isFristPass = true;
                LocalSave.SetInt(ChapterModel.StoryRecord + refChapter.ChapterId, selIndex);
            }
            if (isLast)
            {
                isShowLast = true;
            }
        }
        else
        {
            int star = mChapterBiz.mChapterData.GetChallengeStarData(selChallenge.id);
            if (!show && star > 0)
            {
                isFristPass = true;
            }
        }
        return isFristPass;
    }

    /// <summary>
    /// Caches the star count and selected building. On a first pass it swaps the building for its
    /// Pass prefab and hides the stars so ActionPass can reveal them one by one.
    /// </summary>
    public void EnterPass()
    {
        timer = 0;
        playIndex = 0;
        starNum = mChapterBiz.GetChallengeStarData(selChallenge.id);
        selBulildingIndex = mChapterBiz.mChapterData.GetSelChanllengeIndex(mBindChapterId);
        StageBuilding stageBuilding = stageList[selBulildingIndex];
        int id = stageBuilding.GetChallengeId();
        selChallenge = RefChallenge.GetRefdata(id);
        // Holds the next challenge id as text. ExitUnlock parses it back to initialise
        // StageInfoMgr.
        DebugScene.LevelId = selChallenge.posChallenge.ToString();
        if (!isFristPass)
        {
            return;
        }
        UnityEngine.Object.Destroy(stageBuilding.gameObject);
        StageBuilding newBuild = GetStageBuilding(id, StageState.Pass);
        stageList[selBulildingIndex] = newBuild;
        newBuild.gameObject.SetActive(true);
        newBuild.ShowStage();
        if (selChallenge.challengeType != ChapterLevelType.Story)
        {
            newBuild.HideStar();
            starPath = newBuild.GetStarPrefabPath();
        }
    }

    /// <summary>
    /// Reveals one star every 0.8 s until starNum are shown. With 3 stars they appear at about 0.8,
    /// 1.6 and 2.4 s, then playIndex reaches 3 and IsLevelPassEnd returns true.
    /// </summary>
    public void ActionPass()
    {
        if (selChallenge.challengeType != ChapterLevelType.Story && isFristPass)
        {
            timer += Time.deltaTime;
            if (timer >= 0.8f)
            {
                timer = 0;
                if (playIndex < starNum)
                {
                    // Star children are named starPath followed by a 1-based index.
                    GameObject star = stageList[selBulildingIndex].transform.Find(starPath + (playIndex + 1)).gameObject;
                    star.SetActive(true);
                    star.transform.localScale = Vector3.one;
                    iTween.ScaleTo(star, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.linear));

                    // The effect suffix is playIndex + 1 without an actor and playIndex + 4 with
                    // one, so the third star uses 03 or 06.
                    if (stageList[selBulildingIndex].mActor == null)
                    {
                        Singleton<SFXPlay>.Instance.Play(star, "E_Stagestar_Show_0" + (playIndex + 1));
                    }
                    else
                    {
                        Singleton<SFXPlay>.Instance.Play(star, "E_Stagestar_Show_0" + (playIndex + 4));
                    }
                    playIndex++;
                }
            }
        }
    }
    public void EixtPass()
    {

    }

    /// <summary>
    /// Only a first pass of a battle stage waits, until all its stars are revealed. Every other
    /// case moves to the line step at once.
    /// </summary>
    public bool IsLevelPassEnd()
    {
        if (selChallenge.challengeType != ChapterLevelType.Story)
        {
            if (isFristPass)
            {
                if (playIndex >= starNum)
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }
        else
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The windows reopen only when returning from a challenge, the caller allows it and the world
    /// map accepts input. mOutOfChallenge stays set otherwise, so a later call can still open them.
    /// </summary>
    public void OpenWinAfterAction(bool isOpen)
    {
        if (mOutOfChallenge)
        {
            if (isOpen && SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.isAcceptOperationForChapter)
            {
                Singleton<UIWindowController>.Instance.OpenWindow("ChapterMapWin");
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                mOutOfChallenge = false;
            }
        }
    }

    /// <summary>
    /// Sets up growing the line from the required previous challenge's progress to the next one's
    /// over LineMoveTime. For example, 0.2 to 0.5 over 1.5 s gives delta 0.2 per second. With no
    /// required challenge it starts from 0.
    /// </summary>
    public void EnterShowLine()
    {
        timer = 0;
        if (!isFristPass || isLast)
        {
            return;
        }
        int id = stageList[selBulildingIndex + 1].GetChallengeId();
        RefChallenge nextChanllenge = RefChallenge.GetRefdata(id);
        preProgress = 0;
        if (nextChanllenge.reqChallenge != 0)
        {
            RefChallenge preChallenge = RefChallenge.GetRefdata(nextChanllenge.reqChallenge);
            preProgress = preChallenge.LineProgress;
        }
        delta = (nextChanllenge.LineProgress - preProgress) / nextChanllenge.LineMoveTime;
        lineMoveTime = nextChanllenge.LineMoveTime;

        // Sends the next stage's position and sets the world camera's speed from the same
        // duration.
        MsgSender.SendMsg(SendType.AreaChallengeNewPassAniEnd, stageList[selBulildingIndex + 1].transform.localPosition);
        SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.SetCurVel(nextChanllenge.LineMoveTime);
    }

    /// <summary>
    /// The timer advances even when the line is not animated, so the step still ends through
    /// IsShowLineEnd.
    /// </summary>
    public void ActionShowLine()
    {
        timer += Time.deltaTime;
        if (!isFristPass)
        {
            return;
        }
        // Progress is linear in time and reaches the next stage's value when timer equals
        // lineMoveTime, possibly passing it by up to one frame.
        mLineRenderer.material.SetFloat("_ProgressShow", preProgress + timer * delta);
    }

    /// <summary>
    /// Skipped cases finish at once; otherwise the step lasts lineMoveTime seconds.
    /// </summary>
    public bool IsShowLineEnd()
    {
        if (!isFristPass || isLast)
        {
            return true;
        }
        if (timer >= lineMoveTime)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Restores the camera speed set in EnterShowLine, plays the next challenge's birth effect at
    /// the following stage's position plus EffectPos, replaces that stage with its Unlock prefab,
    /// and makes posChallenge the current challenge.
    /// </summary>
    public void EnterUnlock()
    {
        timer = 0;
        if (!isFristPass || isLast)
        {
            return;
        }
        SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.RestoreCurVal();
        int id = stageList[selBulildingIndex].GetChallengeId();
        RefChallenge preChanllenge = RefChallenge.GetRefdata(id);
        RefChallenge nextChanllenge = RefChallenge.GetRefdata(preChanllenge.posChallenge);

        GameObject effect = Singleton<SFXPlay>.Instance.Play(mGoChapterParent, nextChanllenge.BirthEffectName);
        effect.transform.localPosition = stageList[selBulildingIndex + 1].transform.localPosition + nextChanllenge.EffectPos;
        UnityEngine.Object.Destroy(stageList[selBulildingIndex + 1].gameObject);
        StageBuilding stageBuilding = GetStageBuilding(nextChanllenge.id, StageState.Unlock);
        stageList[selBulildingIndex + 1] = stageBuilding;
        stageBuilding.ShowStage();

        // Challenges tied to a hero also play a one-shot FMOD event at the origin.
        if (nextChanllenge.HeroId != 0)
        {
            RuntimeManager.PlayOneShot("event:/ui/vfx/E_Heroes clearance", new Vector3());
        }
        mChapterBiz.mChapterData.SetCurChallengeId(preChanllenge.posChallenge);
    }

    public void ActionUnlock()
    {
        timer += Time.deltaTime;
    }

    /// <summary>
    /// The unlock step lasts one second from EnterUnlock, since timer was reset there.
    /// </summary>
    public bool IsUnlockEnd()
    {
        if (timer >= 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// After unlocking, a battle challenge may open its info window when mNextChallenge is set,
    /// while a story challenge opens the story window straight away.
    /// </summary>
    public void ExitUnlock()
    {
        if (!isFristPass || isLast)
        {
            return;
        }
        int id = stageList[selBulildingIndex].GetChallengeId();
        RefChallenge preChanllenge = RefChallenge.GetRefdata(id);
        RefChallenge nextChanllenge = RefChallenge.GetRefdata(preChanllenge.posChallenge);
        if (nextChanllenge.challengeType != ChapterLevelType.Story)
        {
            if (mNextChallenge)
            {
                Singleton<StageInfoMgr>.Instance.Init(int.Parse(DebugScene.LevelId));                
                Singleton<UIWindowController>.Instance.OpenWindow("StageInfoWin");              
            }
        }
        else
        {
            isShow = true;
            StoryWinBiz data = new StoryWinBiz(nextChanllenge.DialogueIndex, true);
            Singleton<UIWindowController>.Instance.OpenWindow("StoryModeWin", data);
        }
        mNextChallenge = false;
    }

    /// <summary>
    /// Marks a first-pass challenge as shown so IsNoneEnd won't count it again, then reopens the
    /// map windows unless a story stage comes next. After the chapter's last challenge it returns
    /// to the world view and may unlock the following chapter.
    /// </summary>
    public void EnterNextChapter()
    {
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (mainStage != null)
        {
            bool isFinish = true;
            if (isFristPass)
            {
                if (selChallenge.posChallenge != 0 && !isLast)
                {
                    RefChallenge nextChanllenge = RefChallenge.GetRefdata(selChallenge.posChallenge);
                    // A following story stage leaves isFinish false, so the map windows stay
                    // closed for the story window opened in ExitUnlock.
                    isFinish = (nextChanllenge.challengeType != ChapterLevelType.Story ? true : false);
                }
                mChapterBiz.mChapterData.SetChallengeShow(mBindChapterId, selChallenge.id);
            }
            OpenWinAfterAction(isFinish);
            if (!isLast)
            {
                return;
            }

            // For elite, moving on needs a following chapter id and that chapter's elite unlock.
            if (selChallenge.challengeType == ChapterLevelType.Elite)
            {
                RefChapter selRefChapter = RefChapter.GetRefData(selChallenge.chapterId);
                int PostChapterId = selRefChapter.PostChapterId;
                if (PostChapterId == 0)
                    return;
                if (!mChapterBiz.mChapterData.CheckEliteChapterUnlock(PostChapterId))
                    return;
            }

            // True until the callback below stores false, so the unlock animation plays only on
            // the first completion.
            bool isFrist = LocalSave.GetBool(ChapterModel.ChapterFristPass + mRefChapter.ChapterId);
            if (isFrist)
            {
                // Hides the following chapter so its unlock animation can reveal it.
                for (int i = 0; i < mChapterBiz.mapChapterList.Count; i++)
                {
                    if (mChapterBiz.mapChapterList[i].mRefChapter.ChapterId == mRefChapter.PostChapterId)
                    {
                        mChapterBiz.mapChapterList[i].gameObject.SetActive(false);
                    }
                }
            }

            mainStage.AreaConverter.ConvertChapterToWorld(() =>
            {
                // The current chapter must change first, because GetCurWorldMapChapter then
                // returns the following chapter, which plays its unlock animation.
                if (mRefChapter.PostChapterId != 0) { mChapterBiz.mChapterData.SetCurChapterId(mRefChapter.PostChapterId); }
                if (isFrist)
                {
                    WorldMapChapter worldMapChapter = mChapterBiz.GetCurWorldMapChapter();
                    worldMapChapter.PlayUnLockAnim();
                    LocalSave.SetBool(ChapterModel.ChapterFristPass + mRefChapter.ChapterId, false);
                }
                isShowLast = false;
            });
        }
    }

    /// <summary>
    /// Returns true unconditionally, so the new-chapter step hands back to none as soon as it is
    /// checked.
    /// </summary>
    public bool IsChapterEnd()
    {
        return true;
    }

    public void PlayUnLockAnim()
    {
        // Moves the world camera toward this chapter and re-activates it, since EnterNextChapter
        // hid it before the world view returned.
        GameObject go = gameObject;
        SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.SetDestMovePos(go.transform.localPosition);
        gameObject.SetActive(true);
        StartCoroutine(Co_PlayUnLockAnim());
    }

    IEnumerator Co_PlayUnLockAnim()
    {
        // Runs the Animator for two seconds and then disables it again.
        UnLockAnim.enabled = true;
        yield return new WaitForSeconds(2f);
        UnLockAnim.enabled = false;
    }
}

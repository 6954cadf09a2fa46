/*
 * Drives scene changes for the game. LoadStage starts a coroutine that closes windows and shows a
 * loading screen. It then passes through level_Empty while asset bundles are unloaded and loads
 * the target level. Next it attaches the stage and battle-manager components for the stage and
 * dungeon type, and waits on the registered Stage's own StageLoad. All three load coroutines share
 * the __isLoading flag, and SetProgress sends progress to both an optional callback and a window
 * message. LoadSceneBg separately swaps additive background parts, and isBgLoading keeps those
 * loads and unloads one at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Arguments for LoadSceneBg: the level loaded is sceneName with partBIndex appended, and
/// partAIndex names the part removed afterwards.
/// </summary>
public class LoadSceneBgParamter
{
    public int partAIndex;
    public int partBIndex;
    public string sceneName = string.Empty;
    public string stageName = string.Empty;

    public LoadSceneBgParamter( string _sceneName, string _stageName, int _partAIndex, int _partBIndex )
    {
        sceneName = _sceneName;
        stageName = _stageName;
        partAIndex = _partAIndex;
        partBIndex = _partBIndex;
    }
}

/// <summary>
/// One shared instance through Singleton&lt;StageMgr&gt;; other code reads its loading state
/// through IsLoading, InEmptyLevel, GameScene and GetLastStage.
/// </summary>
public class StageMgr : Singleton<StageMgr>
{
    private bool _isSDKReset = true;

    //正在加载？
    private bool __isLoading;

    //当前游戏场景
    private GameStage curLoadingStage = GameStage.Launch;

    //上一个游戏场景
    private GameStage lastStage = GameStage.Launch;

    //空场景中标记是否是第一次加载
    private bool _inEmptyLevel = false;

    //游戏场景类型
    private GameStage __gameScene = GameStage.Launch;

    public delegate void StageLoadHandler();

    /// <summary>
    /// Raised after level_Empty and the bundle unload, and in LoadStage_Coroutine after the target
    /// level too, but before any stage component is added.
    /// </summary>
    public event StageLoadHandler SceneResourceLoadCompleteEvent;

    /// <summary>
    /// Raised once the stage has finished its own loading, before the loading windows close and
    /// while IsLoading is still true.
    /// </summary>
    public event StageLoadHandler SceneLoadEnd;

    // 当前场景主要名称(用于BGM)
    private string sceneMainName;

    /// <summary>
    /// Progress callback given to LoadStage, kept in a shared field, so a later LoadStage call
    /// replaces it even while an earlier load is still waiting or running; the test loaders report
    /// to whatever was stored last.
    /// </summary>
    System.Action<byte> SynLoadingProgress = null;

    private int curScenePart = 2; // 当前加载的场景部分编号

    /// <summary>
    /// During a background swap this holds the outgoing part, is reset to 0 inside UnLoadSceneBg,
    /// and ends as the part just loaded.
    /// </summary>
    private int preScenePart = 0; // 当前加载的场景部分编号

    /// <summary>
    /// Set while LoadSceneBg or UnLoadSceneBg holds the background slot; each waits frame by frame
    /// until it is clear, so only one additive load or unload runs at a time.
    /// </summary>
    private bool isBgLoading = false; // 是否正在执行场景背景卸载

    /// <summary>
    /// Set by RegistInst and cleared by UnRegistInst; LoadStage_Coroutine calls StageLoad on
    /// whatever is registered here after adding the scene's components.
    /// </summary>
    public Stage Stage { get; set; }

    /// <summary>
    /// True from the start of a load coroutine until after its loading windows have closed.
    /// </summary>
    public bool IsLoading { get { return __isLoading; } }

    public bool _IsSDKReset
    {
        set
        {
            _isSDKReset = value;
        }
    }

    /// <summary>
    /// True only between loading level_Empty and loading the target level in LoadStage_Coroutine.
    /// </summary>
    public bool InEmptyLevel { get { return _inEmptyLevel; } }

    /// <summary>
    /// LoadStage_Coroutine updates this only after Stage.StageLoad finishes; the two test loaders
    /// leave it unchanged.
    /// </summary>
    public GameStage GameScene
    {
        get { return __gameScene; }
        set
        {
            __gameScene = value;
        }
    }

    public string SceneMainName
    {
        get { return sceneMainName; }
        set { sceneMainName = value; }
    }

    //加载场景
    public bool LoadStage(GameStage _state, string sceneName = "", System.Action<byte> _synLoadingProgress = null, bool forceLoad = false, System.Action<System.Action> _onLoadingWinPreClose = null)
    {
        // Launch is refused with false; any other stage returns true at once, even while a load is
        // running, because the coroutine itself waits for it.
        if (_state == GameStage.Launch)
        {
            CatDebugger.LogError("Can't change stage to Launch");
            return false;
        }

        // An empty name falls back to the enum name, e.g. GameStage.MainCity loads the level
        // "MainCity".
        if ( string.IsNullOrEmpty(sceneName) )
            sceneName = _state.ToString();

        SynLoadingProgress = _synLoadingProgress;
        // Runs on CoDelegator, so this method returns before any loading has happened.
        CoDelegator.Coroutine(LoadStage_Coroutine(_state, sceneName, forceLoad, _onLoadingWinPreClose));

        return true;
    }

    public IEnumerator LoadUGCTestStage(string _sceneName)
    {
        // Unlike LoadStage this does not wait: a request made during any load is dropped. The
        // caller must run it as a coroutine.
        if (__isLoading)
        {
            yield break;
        }
        // Closes any LoadingWin left open and lets a frame pass before opening it again below.
        Singleton<UIWindowController>.Instance.CloseWindow("LoadingWin", true);
        yield return null;
        __isLoading = true;
        Application.targetFrameRate = 1000;
        // Records Test as the stage being loaded, which a forced LoadStage_Coroutine would copy
        // into lastStage; GameScene is not touched.
        curLoadingStage = GameStage.Test;
        Singleton<UIWindowController>.Instance.DestroyOtherSeceneWin(WindowEnvironment.Dungeon);
        Singleton<UIWindowController>.Instance.OpenWindow("LoadingWin", null);
        yield return null;
        Application.LoadLevel("level_Empty");
        // Here the event fires while still in level_Empty, before the target level is loaded,
        // unlike in LoadStage_Coroutine.
        if (this.SceneResourceLoadCompleteEvent != null)
        {
            this.SceneResourceLoadCompleteEvent();
        }
        SetProgress(10);
        Singleton<UnLoadAssetBundle>.Instance.UnLoadAllAssetBundle(true, true, true);
        yield return null;
        Application.LoadLevel(_sceneName);
        SetProgress(50);
        yield return null;
        ActorInfo.isFightScenes = true;
        // Does not use the registered Stage; StageLoad is run on the component added here,
        // reporting through SetProgress.
        GameObject gameObject = new GameObject("Stage");
        gameObject.AddMissingComponent<UGCModuleBattleManager>();
        UGCModuleDungeon ugcDungeon = gameObject.AddComponent<UGCModuleDungeon>();
        SetProgress(60);
        yield return CoDelegator.Coroutine(ugcDungeon.StageLoad(new Stage.OnProgress(this.SetProgress)));
        SetProgress(98);
        SetProgress(100);
        if (this.SceneLoadEnd != null)
        {
            this.SceneLoadEnd();
        }
        Singleton<UIWindowController>.Instance.CloseWindow("LoadingWin", true);
        lastStage = GameStage.Test;
        __isLoading = false;
        yield break;
    }

    /// <summary>
    /// Same sequence as LoadUGCTestStage, except that it doesn't first close a leftover LoadingWin
    /// and it attaches SinglePlayerBattleManager with MovingTestStage.
    /// </summary>
    public IEnumerator LoadMovingStage(string _sceneName)
    {
        if (__isLoading)
        {
            yield break;
        }
        __isLoading = true;
        Application.targetFrameRate = 1000;
        curLoadingStage = GameStage.Test;
        Singleton<UIWindowController>.Instance.DestroyOtherSeceneWin(WindowEnvironment.Dungeon);
        Singleton<UIWindowController>.Instance.OpenWindow("LoadingWin", null);
        yield return null;
        Application.LoadLevel("level_Empty");
        if (this.SceneResourceLoadCompleteEvent != null)
        {
            this.SceneResourceLoadCompleteEvent();
        }
        SetProgress(10);
        Singleton<UnLoadAssetBundle>.Instance.UnLoadAllAssetBundle(true, true, true);
        yield return null;
        Application.LoadLevel(_sceneName);
        SetProgress(50);
        yield return null;
        ActorInfo.isFightScenes = true;
        GameObject gameObject = new GameObject("Stage");
        gameObject.AddMissingComponent<SinglePlayerBattleManager>();
        MovingTestStage movingStage = gameObject.AddComponent<MovingTestStage>();
        SetProgress(60);
        yield return CoDelegator.Coroutine(movingStage.StageLoad(new Stage.OnProgress(this.SetProgress)));

        // 加载完成，隐藏下loading、显示下UI
        SetProgress(100);
        if (this.SceneLoadEnd != null)
        {
            this.SceneLoadEnd();
        }
        Singleton<UIWindowController>.Instance.CloseWindow("LoadingWin", true);
        lastStage = GameStage.Test;
        __isLoading = false;
        yield break;
    }

    //注册场景
    public void RegistInst(Stage _inst)
    {
        this.Stage = _inst;
    }

    public void UnRegistInst()
    {
        this.Stage = null;
    }

    public GameStage GetLastStage()
    {
        return lastStage;
    }

    //实时加载游戏场景的协同方法
    private IEnumerator LoadStage_Coroutine(GameStage _stageType, string _sceneName, bool forceLoad = false, System.Action<System.Action> _onLoadingWinPreClose = null)
    {
        // Input events stay off for the whole load and are switched back on only at the very end.
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShutUpEventSystem();
        Application.targetFrameRate = 1000;
        GameStage curStage = _stageType;
        // An overlapping non-forced request is logged but not dropped; it waits below until the
        // running load clears the flag.
        if (!forceLoad && __isLoading)
        {
            CatDebugger.LogError(string.Format("during loading scene, try loadStage to {0} failed", _stageType.ToString()));
        }

        if (forceLoad) // 强制加载（保留原加载业务的特例，不建议使用）
        {
            // A forced load runs alongside the one in progress, and the interrupted stage is
            // recorded as lastStage so later steps treat it as the stage being left.
            if (__isLoading)
            {
                lastStage = curLoadingStage;
            }
        }
        else // 如果该方法不是强制加载，走到这里（只有一种可能：处于加载状态）
        {
            // 阻塞退出
            while (__isLoading)
                yield return null;
        }

        // From here this load owns the flag until its final step.
        curLoadingStage = _stageType;
        __isLoading = true;

        // When both DebugScene flags are set, the requested scene name is replaced by the debug
        // one.
        if (DebugScene.ForceSceneName && DebugScene.isTestEnter)
        {
            _sceneName = DebugScene.UseSceneName;
        }
        
        string[] sceneNames = _sceneName.Split( '_' );

        // Keeps the first two underscore parts only when there are more than two: "Map_City_01"
        // gives "Map_City", while "Map_City" or "Dungeon" stay as they are.
        this.SceneMainName = ( sceneNames.Length > 2 ) ? sceneNames[0] + "_" + sceneNames[1] : _sceneName;

        //销毁UI
        DestroyWindows(_stageType);
        // Lets a frame pass after the windows are destroyed, before the loading window opens.
        yield return null;

        // 加载空关卡。序列化更新时使用(增加ClearAssetBundle操作，以保证每次进入都加载正确场景)
        OpenLoadingWin(_stageType, lastStage);
        // The loading window was chosen from the target and lastStage, which at this point still
        // names the stage being left.
        Application.LoadLevel("level_Empty");
        _inEmptyLevel = true;
        SetProgress(10);
        yield return null;

        //卸载忽略名单内的所有内存数据
        Singleton<UnLoadAssetBundle>.Instance.UnLoadAllAssetBundle(true, true, true);
        SetProgress(20);
        yield return null;

        // Debug pause: loading stops in level_Empty until other code sets
        // MJDebug.continue_next_levle to true.
        if (MJDebug.empty_level_stop)
        {
            MJDebug.continue_next_levle = false;
            while (!MJDebug.continue_next_levle)
            {
                yield return null;
            }
        }

        //正式加载场景
        Application.LoadLevel(_sceneName);
        _inEmptyLevel = false;

        // Reads the current quality level and sets it again, so its settings are applied once more
        // after the new level loads.
        QualityLevel quality_level = Singleton<CatQualitySetting>.Instance.GetQualityLevel();
        Singleton<CatQualitySetting>.Instance.SetQualityLevel(quality_level);

        SetProgress(50);
        yield return null;

        //加载资源，这个阶段一般切换窗口，创建新的Stage等
        if (!SingletonMonoBehaviour<GameBase>.Instance.plentifulMem)
        {
            // When GameBase's plentifulMem flag is false, one more bundle unload runs after the
            // target level has loaded.
            Singleton<UnLoadAssetBundle>.Instance.UnloadAssetBundleByFalse();
        }

        if (this.SceneResourceLoadCompleteEvent != null)
        {
            this.SceneResourceLoadCompleteEvent();
        }

        if (curStage == GameStage.Dungeon)
        {
            ActorInfo.isFightScenes = true;
            // Dungeon stages always get a new "Stage" object, with components chosen from
            // DungeonStage.stageData.dungeonType.
            GameObject go = new GameObject("Stage");

            switch (DungeonStage.stageData.dungeonType)
            {
                case EDungeonType.LevelChallenge:
                    {
                        go.AddMissingComponent<SinglePlayerDungeonStage>();
                        go.AddMissingComponent<SinglePlayerBattleManager>();
                        break;
                    }
                case EDungeonType.Duelist:
                case EDungeonType.N_3V3:
                case EDungeonType.N_PVE:
                case EDungeonType.BossInvade:
                case EDungeonType.GlobalDungeon:
                case EDungeonType.GuildWar5V5:
                case EDungeonType.WorldBoss:
                case EDungeonType.MeleeBattle:
                    {
                        go.AddMissingComponent<MultiDungeonStage>();
                        go.AddMissingComponent<MultiPlayerBattleManager>();
                        break;
                    }
                case EDungeonType.AsyncBattle:
                    {
                        go.AddMissingComponent<AsyncBattleDungeonStage>();
                        go.AddMissingComponent<SinglePlayerBattleManager>();
                        break;
                    }
                case EDungeonType.UGCMode:
                    {
                        go.AddMissingComponent<UGCModuleBattleManager>();
                        go.AddMissingComponent<UGCModuleDungeon>();
                        break;
                    }
                case EDungeonType.Tower:
                    {
                        go.AddMissingComponent<TowerBattleManager>();
                        go.AddMissingComponent<TowerDungeonStage>();
                        break;
                    }
                case EDungeonType.Trial:
                    {
                        go.AddMissingComponent<TrialBattleManager>();
                        go.AddMissingComponent<TrialDungeonStage>();
                        break;
                    }
                case EDungeonType.Guild:
                    {
                        // Guild and CreateRole get only a stage component and no battle manager.
                        go.AddMissingComponent<GuildStage>();
                        break;
                    }
                case EDungeonType.NewHero:
                    {
                        go.AddMissingComponent<NewHeroDungeonStage>();
                        go.AddMissingComponent<SinglePlayerBattleManager>();
                        break;
                    }
                case EDungeonType.CreateRole:
                    {
                        go.AddMissingComponent<CreateRoleStage>();
                        break;
                    }
                default:
                    {
                        // An unlisted type is logged and the new object gets no components.
                        CatDebugger.LogError("未处理的副本类型" + DungeonStage.stageData.dungeonType.ToString());
                        break;
                    }
            }
        }
        else
        {
            ActorInfo.isFightScenes = false;
            if (curStage == GameStage.MainCity)
            {
                // MainCity reuses a "Stage" object already present in the loaded level and builds
                // one with MainStage only if none exists; Login, LevelSelect and Test get no
                // object here.
                GameObject go = GameObject.Find("Stage");
                if (go == null)
                {
                    go = new GameObject("Stage");
                    go.AddMissingComponent<MainStage>();
                }
            }
        }

        // Waits for the registered Stage's own loading, which reports through SetProgress, so a
        // Stage must have been registered with RegistInst by this point.
        yield return CoDelegator.Coroutine(Stage.StageLoad(new Stage.OnProgress(this.SetProgress)));

        GameScene = _stageType;

        // 进入相应场景播放相应的BGM(非常不合理)
        PlayMusicByScene(_stageType, _sceneName);

        if (this.SceneLoadEnd != null)
        {
            this.SceneLoadEnd();
        }

        // lastStage changes only after SceneLoadEnd handlers have run, so they still see the
        // previous stage through GetLastStage.
        lastStage = _stageType;

        // 加载完成，隐藏下loading、显示下UI
        SetProgress(98);
        SetProgress(100);
        // With a pre-close callback, the loading windows stay open and IsLoading stays true until
        // the caller invokes the action it was handed; if it never does, this coroutine waits
        // forever.
        bool isLoadingClosed = false;

        if (_onLoadingWinPreClose == null)
            isLoadingClosed = true;
        else
        {
            _onLoadingWinPreClose(() => { isLoadingClosed = true; });
        }

        while (!isLoadingClosed)
            yield return null;

        // Closes every loading-screen variant, because OpenLoadingWin may have opened any of them.
        Singleton<UIWindowController>.Instance.CloseWindow("LoadingForPVPWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("LoadingForBossInvasionWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("LoadingForGuildWar5v5Win", true);
        


        Singleton<UIWindowController>.Instance.CloseWindow("LoadingWin", true);
        SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenEventSystem();
        __isLoading = false;
    }

    /// <summary>
    /// Closes all windows, then destroys those outside the target stage's window environment; Test
    /// shares the Dungeon environment, and unlisted stages only close windows.
    /// </summary>
    private void DestroyWindows(GameStage _stage)
    {
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        switch (_stage)
        {
            case GameStage.Launch:
                {
                    Singleton<UIWindowController>.Instance.DestroyOtherSeceneWin(WindowEnvironment.Launch);
                    break;
                }
            case GameStage.Login:
                {
                    Singleton<UIWindowController>.Instance.DestroyOtherSeceneWin(WindowEnvironment.Login);
                    break;
                }
            case GameStage.MainCity:
                {
                    Singleton<UIWindowController>.Instance.DestroyOtherSeceneWin(WindowEnvironment.MainCity);
                    break;
                }
            case GameStage.LevelSelect:
                {
                    Singleton<UIWindowController>.Instance.DestroyOtherSeceneWin(WindowEnvironment.LevelSelect);
                    break;
                }
            case GameStage.Dungeon:
                {
                    Singleton<UIWindowController>.Instance.DestroyOtherSeceneWin(WindowEnvironment.Dungeon);
                    break;
                }
            case GameStage.Test:
                {
                    Singleton<UIWindowController>.Instance.DestroyOtherSeceneWin(WindowEnvironment.Dungeon);
                    break;
                }
            default: break;
        }
    }

    /// <summary>
    /// Picks the loading screen from the target stage and the stage being left: Login gets
    /// LoadingWin only when coming from MainCity or Dungeon, and Launch and LevelSelect get none.
    /// </summary>
    private void OpenLoadingWin(GameStage _stage,GameStage _lastStage)
    {
        switch (_stage)
        {
            case GameStage.Launch:
                {
                }
                break;
            case GameStage.Login:
                if (_lastStage == GameStage.MainCity || _lastStage == GameStage.Dungeon)
                {
                    Singleton<UIWindowController>.Instance.OpenWindow("LoadingWin", null);
                }
                break;
            case GameStage.MainCity:
                {

                    Singleton<UIWindowController>.Instance.OpenWindow("LoadingWin", null);

                }
                break;
            case GameStage.LevelSelect:
                {

                }
                break;
            case GameStage.Dungeon:
                {

                    // Duelist shows the PVP screen with the local player and the first opponent,
                    // and needs at least one opponent; otherwise any open PVP screen is closed and
                    // no loading window is shown.
                    if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Duelist)
                    {
                        NetPlayerInfo myNetPlayer = null;
                       List<NetPlayerInfo> otherNetPlayers = null;
                        if ( Singleton<NetBattleMgr>.Instance.MyNetPlayers( out myNetPlayer ) &&
                             Singleton<NetBattleMgr>.Instance.OtherNetPlayers( out otherNetPlayers ) &&
                             myNetPlayer != null && otherNetPlayers != null && otherNetPlayers.Count > 0 )
                        {
                            NetPlayerInfo _otherNetPlayer = otherNetPlayers.Count <= 0 ? null : otherNetPlayers [ 0 ];
                            DuelistLoadingBiz duelistLoadingBiz = new DuelistLoadingBiz( myNetPlayer, _otherNetPlayer );
                            Singleton<UIWindowController>.Instance.OpenWindow( "LoadingForPVPWin", duelistLoadingBiz );
                        }
                        else
                        {
                            Singleton<UIWindowController>.Instance.CloseWindow( "LoadingForPVPWin", true );
                        }
                    }
                    else if ( Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.BossInvade )
                    {
                        // Boss invasion shows up to two other players and passes null for missing
                        // ones, e.g. one opponent gives (bossId, me, p1, null).
                        NetPlayerInfo myNetPlayer = null;
                        List<NetPlayerInfo> otherNetPlayers = null;
                        int bossId = 0;
                        if ( Singleton<NetBattleMgr>.Instance.MyNetPlayers( out myNetPlayer ) &&
                             Singleton<NetBattleMgr>.Instance.OtherNetPlayers( out otherNetPlayers ) &&
                             Singleton<NetBattleMgr>.Instance.GetBossId( out bossId ) &&
                             myNetPlayer != null && otherNetPlayers != null )
                        {
                            NetPlayerInfo _otherNetPlayer1 = otherNetPlayers.Count <= 0 ? null : otherNetPlayers[ 0 ];
                            NetPlayerInfo _otherNetPlayer2 = otherNetPlayers.Count <= 1 ? null : otherNetPlayers[ 1 ];
                            BossInvadeLoadingBiz bossInvadeLoadingBiz = new BossInvadeLoadingBiz( bossId, myNetPlayer, _otherNetPlayer1, _otherNetPlayer2 );
                            Singleton<UIWindowController>.Instance.OpenWindow( "LoadingForBossInvasionWin", bossInvadeLoadingBiz );
                        }
                        else
                        {
                            Singleton<UIWindowController>.Instance.CloseWindow( "LoadingForBossInvasionWin", true );
                        }
                    }
                    
                    else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.GuildWar5V5)
                    {
                        // Guild war passes every player NetBattleMgr reports; an empty list closes
                        // the screen and shows no loading window.
                        List< NetPlayerInfo> otherNetPlayers = Singleton<NetBattleMgr>.Instance.GetAllNetPlayerInfo();
                        if (otherNetPlayers.Count > 0)
                        {
                            LoadingForGuildWar5v5Biz guildWar5V5Loading = new LoadingForGuildWar5v5Biz(otherNetPlayers);
                            Singleton<UIWindowController>.Instance.OpenWindow("LoadingForGuildWar5v5Win", guildWar5V5Loading);
                        }
                        else
                        {
                            Singleton<UIWindowController>.Instance.CloseWindow("LoadingForGuildWar5v5Win", true);
                        }

                    }
                    else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode && DungeonStage.lastStageData != null && DungeonStage.lastStageData.Id == 110)
                    {
                        // A UGC dungeon whose previous stage data has Id 110 gets TranslateMaskWin
                        // instead of a loading screen.
                        Singleton<UIWindowController>.Instance.OpenWindow("TranslateMaskWin", null);
                    }
                    else
                    {
                        Singleton<UIWindowController>.Instance.OpenWindow("LoadingWin", null);
                    }
                }
                break;
            case GameStage.Test:
                {
                    Singleton<UIWindowController>.Instance.OpenWindow("LoadingWin", null);
                }
                break;
            default: break;
        }
    }

    private void PlayMusicByScene(GameStage _state,string _sceneName)
    {
        switch (_state)
        {
            case GameStage.MainCity:
                break;
            case GameStage.Dungeon:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Moves the main scene's background from part partAIndex to part partBIndex: loads the
    /// scene part named sceneName followed by partBIndex additively, then unloads part partAIndex.
    /// </summary>
    public IEnumerator LoadSceneBg(LoadSceneBgParamter arg)
    {
        // Waits for any background load or unload that is running before starting.
        while (isBgLoading)
        {
            yield return null;
        }
        isBgLoading = true;
        // The level name is the scene name with the part number appended, e.g. "Bg_" and
        // partBIndex 3 load "Bg_3".
        yield return Application.LoadLevelAdditiveAsync(arg.sceneName + arg.partBIndex);
        // The flag is cleared before the unload starts, because UnLoadSceneBg waits on the same
        // flag and would otherwise wait on this load.
        isBgLoading = false;
        preScenePart = arg.partAIndex;
        // The indices are swapped, so UnLoadSceneBg's partBIndex is the outgoing part: with A=2
        // and B=3 it removes the object named sceneName + "2".
        yield return UnLoadSceneBg(new LoadSceneBgParamter(arg.sceneName, arg.stageName, arg.partBIndex, arg.partAIndex));
        preScenePart = arg.partBIndex;
    }

    /// <summary>
    /// Removes a background part by finding the GameObject named sceneName followed by partBIndex
    /// and destroying it; if none is found, nothing is destroyed.
    /// </summary>
    IEnumerator UnLoadSceneBg(LoadSceneBgParamter arg)
    {
        while (isBgLoading)
        {
            CatDebugger.LogWarning(string.Format("{0}|UnLoadSceneBg: is unloading ...", TimeUtil.GetNowTimeString()));
            yield return null;
        }

        isBgLoading = true;
        yield return null;

        CatDebugger.LogWarning(string.Format("{0}|UnLoadSceneBg: UnLoad_Scene = {1}", TimeUtil.GetNowTimeString(), arg.sceneName + preScenePart));
        GameObject scenePartObject = GameObject.Find(arg.sceneName + arg.partBIndex);
        preScenePart = 0;
        if (scenePartObject != null)
        {
            scenePartObject.Destroy();
        }
        yield return null;

        CatDebugger.LogWarning(string.Format("{0}|UnLoadSceneBg: ok", TimeUtil.GetNowTimeString()));

        yield return null;

        isBgLoading = false;
    }

    //统一的加载进度设置方法(加载进度指Level的加载)
    private void SetProgress(int progress)
    {
        // Values outside 0 to 100 are dropped with a warning, so the byte cast below cannot wrap.
        if (progress < 0 || progress > 100)
        {
            CatDebugger.LogWarning(string.Format("Error Progress Index{0}!", progress));
            return;
        }
        // An exception from the callback or the message is logged and swallowed, so a failing
        // listener doesn't stop the load; a callback that throws also skips the window message.
        try
        {
            if ( SynLoadingProgress != null)
            {
                SynLoadingProgress((byte)progress);
            }
            WinMsg.SendMsg(WinMsgType.LoadResource, new object[] { progress });
        }
        catch (Exception e)
        {
            CatDebugger.LogError(e.StackTrace);
        }
    }
}

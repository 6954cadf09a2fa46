using System.Collections;
using NetClient;
using UnityEngine;

/// <summary>
/// The component on the Game/CatGame object that Launch creates: the game's central object, kept
/// across scene loads. It runs the start-up (Start: the UI root, the client and asset version
/// checks, the config, the player's managers, then the login stage) and, every frame, the
/// server sessions' message dispatch. It owns the game's time scale and the screen scale against
/// the UI's design height; switching between the main city, the guild and dungeons, and going back
/// to the login, are in CatGame.Stage.cs. A scene run on its own has no CatGame: that is a unit
/// test run.
/// </summary>
public partial class CatGame : SingletonMonoBehaviour<CatGame>
{
    /// <summary>
    /// Height of the UI's design resolution (the canvas scaler matches height).
    /// </summary>
    const float DesignHeight = 1080f;

    /// <summary>
    /// Set by the UGC test dungeon so UGC code takes its test paths.
    /// </summary>
    public static bool isUGCTest = false;

    /// <summary>
    /// Set when the application is quitting; windows then skip their closing work because the
    /// objects they would touch may be gone.
    /// </summary>
    public static bool GameQuited = false;

    /// <summary>
    /// The normal time scale, which the game returns to after a pause or a slow motion.
    /// </summary>
    public static float CachedTimeScale = 1f;

    /// <summary>
    /// The engine's time scale: 0 pauses the game, 1 is normal speed.
    /// </summary>
    public static float CurrentTimeScale
    {
        get { return Time.timeScale; }
        set { Time.timeScale = value; }
    }

    /// <summary>
    /// True when no CatGame exists, as when a scene is run on its own for testing.
    /// </summary>
    public static bool IsUnitTest()
    {
        return !IsValid();
    }

    /// <summary>
    /// Screen pixels per UI unit: 1 at 1080 pixels high, 2 at 2160.
    /// </summary>
    public float ScreenScale
    {
        get { return Screen.height / DesignHeight; }
    }

    public float ScreenScaleReciprocal
    {
        get { return DesignHeight / Screen.height; }
    }

    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// The start-up, one step after the other, each waiting for the one before: the debug config,
    /// the asset pools, the UI root (the version and download windows and message boxes show on it), the platform
    /// environment, the client version check (a newer client may be required), the asset version
    /// check, the pre-stage text, the bundles of the start priorities, the config tables and the
    /// in-game text, the player's data managers, the Lua framework, then the login stage.
    /// </summary>
    IEnumerator Start()
    {
        CatDebugger.Log(TimeUtil.GetNowTimeString() + " CatGame Start ......");
        CDebug.ApplyConfig();

        // The roots the asset manager pools effects and UI prefabs under.
        yield return CoDelegator.Coroutine(Singleton<LocalAssetMgr>.Instance.Init());

        // UI根节点
        // With it, the two waiting indicators (the logic session's and the one of window loads
        // and the fight session)
        Singleton<UIWindowMgr>.Instance.Init();
        Singleton<WaitingLink>.Instance.Init();
        WinMsg.SendMsg(WinMsgType.CreateUIRoot);

        Singleton<ThirdPlatformManager>.Instance.InitPHPServerType();
        Singleton<ThirdPlatformManager>.Instance.LaunchGame();

        // The installed bundles and the pre-stage text from them, for the boxes of the version checks
        // (region, update, failed request); both are read again once the asset version is known.
        yield return CoDelegator.Coroutine(Singleton<RefAssetVersionMgr>.Instance.WaitInit());
        bool installedLanguage = false;
        Singleton<RefDataMgr>.Instance.InitLanguage(false, true, null, () => { installedLanguage = true; });
        while (!installedLanguage)
        {
            yield return null;
        }

        // 客户端版本检查
        if (!DebugNet.CloseClientVersionUpdate)
        {
            Singleton<ClientVersionMgr>.Instance.RequestClientNewVersion();
            while (!ClientVersionMgr.sIsUpdateSuccess)
            {
                yield return null;
            }
        }

        // 资源版本检查
        Singleton<AssetVersionMgr>.Instance.RequestAssetVersion();
        while (!AssetVersionMgr.sIsProcessOK)
        {
            yield return null;
        }

        // The text shown before the config is in (download and login windows), then the bundles
        // the start needs in memory.
        bool prestageLanguage = false;
        Singleton<RefDataMgr>.Instance.InitLanguage(false, true, null, () => { prestageLanguage = true; });
        while (!prestageLanguage)
        {
            yield return null;
        }
        yield return CoDelegator.Coroutine(Singleton<DownloadMgr>.Instance.LaunchWait());

        // 配置表
        Singleton<CatConfigDataMgr>.Instance.Init();
        Singleton<RefDataMgr>.Instance.Init();
        while (!Singleton<RefDataMgr>.Instance.refdata_Loaded)
        {
            yield return null;
        }
        bool inGameLanguage = false;
        Singleton<RefDataMgr>.Instance.InitLanguage(true, false, () => { inGameLanguage = true; }, null);
        while (!inGameLanguage)
        {
            yield return null;
        }

        // The player's data: the managers that keep the server's notifies, then the models, which
        // follow the managers' values.
        Singleton<CharacterMgr>.Instance.Init();
        Singleton<CurrencyMgr>.Instance.Init();
        Singleton<ItemManager>.Instance.Initialize();
        Singleton<GameGuideManager>.Instance.Init();
        Singleton<PersistentMgr>.Instance.Init();

        // The Lua framework, as the template's AppFacade starts it: StartUpCommand registers the
        // UI and net commands and adds the Lua managers.
        LuaFramework.AppFacade.Instance.RegisterCommand("StartUp", typeof(StartUpCommand));
        LuaFramework.AppFacade.Instance.SendMessageCommand("StartUp");

        Singleton<StageMgr>.Instance.LoadStage(GameStage.Login);
        CatDebugger.Log(TimeUtil.GetNowTimeString() + " CatGame Start End !!!");
    }

    /// <summary>
    /// Once a frame, on the main thread: the server sessions hand the messages their threads
    /// received to the game, and the window controller opens the windows whose prefabs have
    /// loaded.
    /// </summary>
    void Update()
    {
        LogicSession.Instance.OnFrameUpdate();
        FightSession.Instance.OnFrameUpdate();
        Singleton<UIWindowController>.Instance.Update();
    }

    void OnApplicationQuit()
    {
        GameQuited = true;
    }
}

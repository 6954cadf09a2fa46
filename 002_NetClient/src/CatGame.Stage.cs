using System;
using NetClient;

/// <summary>
/// Switching stages: the main city, the guild scene, a dungeon by its stage id, the stage of the
/// challenge picked on the world map, and going back to the login.
/// </summary>
public partial class CatGame
{
    /// <summary>
    /// Work to run once before the next stage switch starts.
    /// </summary>
    static Action s_SwitchStageBeforeEnterCallback;

    /// <summary>
    /// Drops the work waiting for the next stage switch.
    /// </summary>
    public static void ClearSwitchStageBeforeEnterCallback()
    {
        s_SwitchStageBeforeEnterCallback = null;
    }

    /// <summary>
    /// Loads the main city. isInit is set when coming back from a battle: the normal time scale
    /// is restored first, since the battle may have left the game paused or slowed. finishComplete
    /// runs before the loading window closes and gets the action that closes it.
    /// </summary>
    public void EnterMainStage(bool isInit = false, Action<Action> finishComplete = null)
    {
        if (isInit)
        {
            CurrentTimeScale = CachedTimeScale;
        }
        BeforeSwitchStage();
        Singleton<StageMgr>.Instance.LoadStage(GameStage.MainCity, string.Empty, null, false, finishComplete);
    }

    /// <summary>
    /// Loads the guild scene, the dungeon whose stage id is the guild dungeon type.
    /// </summary>
    public void EnterGuildStage()
    {
        BeforeSwitchStage();
        DungeonStage.LoadDungeon((int)EDungeonType.Guild);
    }

    /// <summary>
    /// Loads the dungeon of a stage id; _synLoadingProgress gets the loading progress (0 to 100).
    /// </summary>
    public void EnterStage(int _stageId, Action<byte> _synLoadingProgress, Action<Action> _onLoadingWinPreClose)
    {
        BeforeSwitchStage();
        DungeonStage.LoadDungeon(_stageId, _synLoadingProgress, _onLoadingWinPreClose);
    }

    /// <summary>
    /// Goes into the level challenge picked on the world map (its id is in DebugScene.LevelId):
    /// the challenge becomes the current one and its stage window opens, from where the team is
    /// set and the fight asked of the server.
    /// </summary>
    public void EnterDefaultStage()
    {
        int challengeId = 0;
        if (!int.TryParse(DebugScene.LevelId, out challengeId))
        {
            CatDebugger.LogError("CatGame.EnterDefaultStage: no challenge picked, LevelId " + DebugScene.LevelId);
            return;
        }
        Singleton<StageInfoMgr>.Instance.Init(challengeId);
        Singleton<UIWindowController>.Instance.OpenWindow("StageInfoWin");
    }

    /// <summary>
    /// Back to the login: both server connections are closed, the time scale is restored and the
    /// login stage loads. The next main city is again the first of a login (MainStage's first
    /// creation: the guide's start, the city show that opens MainWin and ResourceWin).
    /// </summary>
    public void ReLogin()
    {
        FightSession.Instance.Destroy();
        LogicSession.Instance.Destroy();
        CurrentTimeScale = CachedTimeScale;
        MainStage.isFirstCreat = true;
        BeforeSwitchStage();
        Singleton<StageMgr>.Instance.LoadStage(GameStage.Login);
    }

    static void BeforeSwitchStage()
    {
        Action callback = s_SwitchStageBeforeEnterCallback;
        s_SwitchStageBeforeEnterCallback = null;
        if (callback != null)
        {
            callback();
        }
    }
}

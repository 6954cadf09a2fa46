/*
 * Maps game and network messages to window actions on UIWindowController, and delays the closing
 * of the network waiting window. Init subscribes the handlers and adds CountTimer to GameTimer,
 * and Clear removes the message handlers. OpenWaitting opens the waiting window at once through a
 * StartNetLinkHint message. CloseWaitting only starts a 0.4-second timer, which CountTimer checks
 * each frame before sending EndNetLinkHint, so a reopen within that time keeps the window up.
 */
using static Config;
using UnityEngine;

public class UIWindowMgr : Singleton<UIWindowMgr>, INetWaitingWin
{
    public void Init()
    {
        GameTimer.Instance.UpdateCallBack.Add(CountTimer);

        WinMsg.RegisterMsg(WinMsgType.CreateUIRoot, CreatUIRoot);
        WinMsg.RegisterMsg(WinMsgType.OpenLevelSelectWin, OnOpenLevelSelectWin);

        WinMsg.RegisterMsg(WinMsgType.CloseTeamFormWin, OnCloseTeamFormWin);
        WinMsg.RegisterMsg(WinMsgType.StartTeamEdit, OnStartTeamEdit);
        WinMsg.RegisterMsg(WinMsgType.StartNetLinkHint, OnStartNetLinkHint);
        WinMsg.RegisterMsg(WinMsgType.EndNetLinkHint, OnEndNetLinkHint);

        MsgSender.RegisterMsg(SendType.HeroComeOnTheStage, OpenBattleWin);
        MsgSender.RegisterMsg(SendType.DungeonPass, OnDungeonPass);
        MsgSender.RegisterMsg(SendType.DungeonFail, OnDungeonFail);
        MsgSender.RegisterMsg(SendType.UGCModeWin, OnUGCModeWin);
        MsgSender.RegisterMsg(SendType.UGCModeFail, OnUGCModeFail);
    }

    public void Clear()
    {
        // Each handler must be removed with the same method it was registered with in Init.
        WinMsg.UnregisterMsg(WinMsgType.CreateUIRoot, CreatUIRoot);
        WinMsg.UnregisterMsg(WinMsgType.OpenLevelSelectWin, OnOpenLevelSelectWin);

        WinMsg.UnregisterMsg(WinMsgType.CloseTeamFormWin, OnCloseTeamFormWin);
        WinMsg.UnregisterMsg(WinMsgType.StartTeamEdit, OnStartTeamEdit);
        WinMsg.UnregisterMsg(WinMsgType.StartNetLinkHint, OnStartNetLinkHint);
        WinMsg.UnregisterMsg(WinMsgType.EndNetLinkHint, OnEndNetLinkHint);

        MsgSender.UnregisterMsg(SendType.HeroComeOnTheStage, OpenBattleWin);
        MsgSender.UnregisterMsg(SendType.DungeonPass, OnDungeonPass);
        MsgSender.UnregisterMsg(SendType.DungeonFail, OnDungeonFail);
        MsgSender.UnregisterMsg(SendType.UGCModeWin, OnUGCModeWin);
        MsgSender.UnregisterMsg(SendType.UGCModeFail, OnUGCModeFail);
    }

    void CreatUIRoot(params object[] _objs)
    {
        Singleton<UIWindowController>.Instance.Init();
    }

    void OpenBattleWin(params object[] _objs)
    {
    }

    void OnUGCModeWin(params object[] _objs)
    {
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        Singleton<UIWindowController>.Instance.OpenWindow("UGCBattleWinWin");
    }
    void OnUGCModeFail(params object[] _objs)
    {
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        Singleton<UIWindowController>.Instance.OpenWindow("BattleFailureWin");
    }

    /// <summary>
    /// Stops auto-fire and arms the five-second countdown that WaitAndOpenAdvertiseWin reads.
    /// </summary>
    void OnDungeonPass(params object[] _objs)
    {
        Singleton<AutoFightMgr>.Instance.Closedfire();
        countTime = 5f;
    }

    /// <summary>
    /// Counts countTime down by the frame time and removes itself from GameTimer once it drops
    /// below zero.
    /// </summary>
    void WaitAndOpenAdvertiseWin(float _deltaTimie)
    {
        countTime -= Time.deltaTime;
        if (countTime < 0f)
        {
            GameTimer.Instance.UpdateCallBack.Del(WaitAndOpenAdvertiseWin);
           
        }
        
    }

    void OnDungeonFail(params object[] _objs)
    {
    }

    void OnOpenLevelSelectWin(params object[] _objs)
    {
        Singleton<UIWindowController>.Instance.OpenWindow("LevelSelectWin");
    }

    void OnCloseTeamFormWin(params object[] _objs)
    {
        Singleton<UIWindowController>.Instance.CloseWindow("TeamFormWin", true);
    }

    void OnStartTeamEdit(params object[] _objs)
    {
        Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin");
    }

    void OnStartNetLinkHint(params object[] _objs)
    {
        // Acts only if the window is not already open, so repeated start messages are ignored. The
        // first argument is the result code when OpenWaitting sends it. It is only logged, along
        // with the time since the last open or close.
        if (!Singleton<UIWindowController>.Instance.IsWindowOpened("WaitForNetLinkWin"))
        {
            Debug.LogWarning(string.Format("~~~~~~~~~~~~~~~~~OnStartNetLinkHint time {0}, frameTime {1}, dur {2}, durFc {3}, res {4}", Time.time, Time.frameCount, Time.time - lastOpTime, Time.frameCount - lastOpFc, _objs[0]));
            lastOpTime = Time.time;
            lastOpFc = Time.frameCount;
            
            Singleton<UIWindowController>.Instance.OpenWindow("WaitForNetLinkWin");
        }
    }

    void OnEndNetLinkHint(params object[] _objs)
    {
        if (Singleton<UIWindowController>.Instance.IsWindowOpened("WaitForNetLinkWin"))
        {
            Debug.LogWarning(string.Format("-----------------OnEndNetLinkHint time {0}, frameTime {1}, dur {2}, durFc {3}, res {4}", Time.time, Time.frameCount, Time.time - lastOpTime, Time.frameCount - lastOpFc, _objs[0]));
            lastOpTime = Time.time;
            lastOpFc = Time.frameCount;
            
            Singleton<UIWindowController>.Instance.CloseWindow("WaitForNetLinkWin", true);
        }
    }

    /// <summary>
    /// Time.time after which CountTimer may close the waiting window.
    /// </summary>
    float netLinkTimer = 0f;
    /// <summary>
    /// True from a CloseWaitting until the next OpenWaitting.
    /// </summary>
    bool checkTime = false;
    int i_res = -1;
    public float countTime = 0;

    float lastOpTime = 0f;
    int lastOpFc = 0;

    public void OpenWaitting(int _res)
    {
        //关闭记时器
        checkTime = false;
        WinMsg.SendMsg(WinMsgType.StartNetLinkHint, new object[] { _res });
    }

    /// <summary>
    /// A call at Time.time 10.0 sets the deadline to 10.4. Another call at 10.2 keeps 10.4 and only
    /// updates i_res. If OpenWaitting runs before the deadline, the pending close is cancelled.
    /// </summary>
    public void CloseWaitting(int _res)
    {
        //如果没有开始记时，则重制时间
        if (!checkTime)
        {
            netLinkTimer = Time.time + 0.4f;
        }

        i_res = _res;

        //开启计时器
        checkTime = true;
    }

    void CountTimer(float _deltime)
    {
        if (!checkTime)
            return;

        // Once the deadline has passed, the end message is sent every frame until OpenWaitting
        // clears checkTime. OnEndNetLinkHint ignores it while the window is closed.
        if (Time.time > netLinkTimer)
        {
            WinMsg.SendMsg(WinMsgType.EndNetLinkHint, new object[] { i_res });
        }

    }

}

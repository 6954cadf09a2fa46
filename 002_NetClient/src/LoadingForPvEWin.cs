/*
 * Loading window for a two-team PvE start. While open, it turns off the UI camera and event system
 * and listens for local load progress, the other team's info and that team's progress. It routes
 * each message to slot 0 for the local team or slot 1 for the other. Opening sends
 * LoadingForPveWinOpen only after the handlers are registered.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pve读条窗口
/// </summary>
public class LoadingForPvEWin : UIBaseWindow
{
    private const int TeamMaxList = 2;
    private int __progress;

    private List<Go_LoadingTeam> Go_Teammatelist = new List<Go_LoadingTeam>();

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        for (int i = 0; i < TeamMaxList; i++)
        {
            string path = string.Format("Go_Teammate/Go_Teammate_" + i);
            Go_LoadingTeam GoTeam = transform.Find(path).gameObject.GetComponent<Go_LoadingTeam>();
            Go_Teammatelist.Add(GoTeam);
        }

    }
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // Reset on each open so Progress does not report the previous load.
        __progress = 0;
        CameraManager.ShutUICamera();
        UGUITool.CloseEventSystem();
        WinMsg.RegisterMsg(WinMsgType.LoadResource, OnLoadResource);
        WinMsg.RegisterMsg(WinMsgType.LoadingPveInit, InitHeroInfo);
        WinMsg.RegisterMsg(WinMsgType.LoadingTeamProgress, OnLoadingTeamProgress);
        WinMsg.SendMsg(WinMsgType.LoadingForPveWinOpen);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        InitSelf();
    }

    /// <summary>
    /// Handlers are removed before closing so a closed window receives no further load messages.
    /// The UI camera comes back only in OnAfterClose.
    /// </summary>
    protected override void OnPreClose()
    {

        WinMsg.UnregisterMsg(WinMsgType.LoadResource, OnLoadResource);
        WinMsg.UnregisterMsg(WinMsgType.LoadingPveInit, InitHeroInfo);
        WinMsg.UnregisterMsg(WinMsgType.LoadingTeamProgress, OnLoadingTeamProgress);
        UGUITool.OpenEventSystem();
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        CameraManager.OpenUICamera();
        base.OnAfterClose();
    }

    public int Progress
    {
        get { return __progress; }
    }

    private void OnLoadResource(params object[] _objs)
    {
        // The sender must box an int here. OnLoadingTeamProgress instead unboxes a byte, because
        // an unboxing cast needs the exact boxed type.
        int progress = (int)_objs[0];
        __progress = progress;
        Go_Teammatelist[0].Slidervale(progress);
    }
    private void InitHeroInfo(params object[] _objs)
    {
        NetPlayerInfo netinfo = (NetPlayerInfo)_objs[0];
        Go_Teammatelist[1].Initinfo(false, netinfo);
    }

    private void InitSelf()
    {
        Go_Teammatelist[0].Initinfo(true);
    }

    private void OnLoadingTeamProgress(params object[] _objs)
    {
        if (_objs != null)
        {
            int progress = (byte)_objs[0];
            Go_Teammatelist[1].Slidervale(progress);
        }
    }

}

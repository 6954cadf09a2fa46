/*
 * Shows the guild log list from a GuildLogBiz and appends live entries as they arrive. OnAfterOpen
 * registers for the GuildLogNotify message, wires the close button and then fills the list from
 * the biz's query. Each notify passes its first argument to the scroll rect as a ClientGuildLog,
 * and OnPreClose unregisters the message and clears the button.
 */
using System.Collections.Generic;

using UnityEngine;

using UnityEngine.UI;





public class GuildLogWin : UIBaseWindow, IEscapeClickHandler
{
    private GuildLogScrollRect logScrollRect;
    private GuildLogBiz biz;
    private Button btnClose;

    #region 系统函数

    /// <summary>
    /// 初始化窗体
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        logScrollRect = UnityEngineExtends.GetChildControl<GuildLogScrollRect>(gameObject, "Go_LogList/Go_LogScrollRect");
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Btn_Close");
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // Direct cast, so opening this window with another biz type throws here.
        biz = (GuildLogBiz)windowBiz;
    }
    /// <summary>
    /// 窗口打开后的处理
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        WinMsg.RegisterMsg(WinMsgType.GuildLogNotify, ShowGuildLog);
        btnClose.onClick.AddListener(btnCloseonClick);

        InitInfo();
    }
    #endregion
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            btnCloseonClick();
            return true;
        }
        else return false;
    }

    #region 逻辑事件和相关函数

    private void btnCloseonClick()
    {
        // Closes through GuildNavigationWin, which is also the path the Escape handler takes.
        GuildNavigationWin.CloseGuildInfoWin();
    }

    private void ShowGuildLog(params object[] _objs)
    {
        // Only the first argument is read and it must be a ClientGuildLog, or the cast throws.
        logScrollRect.RefreshLogNotify((ClientGuildLog)_objs[0]);
    }
    #endregion
    protected override void OnPreClose()
    {
        base.OnPreClose();
        WinMsg.UnregisterMsg(WinMsgType.GuildLogNotify, ShowGuildLog);
        btnClose.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// 窗口关闭后的处理
    /// </summary>
    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    private void InitInfo()
    {
        // The list is queried from the biz once per open; later entries arrive only through
        // ShowGuildLog.
        List<ClientGuildLog> logList = biz.QueryGuildLogList();
        logScrollRect.RefreshContent(logList, biz);
    }
}

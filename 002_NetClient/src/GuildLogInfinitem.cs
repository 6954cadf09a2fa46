/*
 * Displays one guild log entry as a recycled row of a GuildLogScrollRect. SetContent binds the two
 * text controls on first use and then fills them. When the row is recycled, DoFirstToLast and
 * DoLastToFirst take the next or previous log from the scroll rect and refill the same controls.
 */
using UnityEngine.UI;

public class GuildLogInfinitem : InfiniteItem
{
    private bool isBindController = false;
    //控件变量
    private Text txtContent = null;
    private Text txtTime = null;
    private GuildLogScrollRect guildLogScrollRect
    {
        get { return scrollRect as GuildLogScrollRect; }
    }

    private ClientGuildLog logInfo;

    //绑定相关的业务逻辑
    public void SetContent(ClientGuildLog _logInfo)
    {
        // Controls are bound lazily, so the recycle handlers depend on SetContent having run at
        // least once for this row.
        if (!isBindController)
        {
            BindController();
            isBindController = true;
        }
        logInfo = _logInfo;
        RefreshInfo(logInfo);
    }

    public void Dispose()
    {

    }

    public override void DoFirstToLast()
    {
        base.DoFirstToLast();

        // GetNext moves the scroll rect's window one log onward and returns the log for this
        // recycled row.
        logInfo = guildLogScrollRect.GetNext();
        RefreshInfo(logInfo);
    }

    public override void DoLastToFirst()
    {
        base.DoLastToFirst();

        logInfo = guildLogScrollRect.GetLast();
        RefreshInfo(logInfo);
    }
    /// <summary>
    /// 刷新内容
    /// </summary>
    private void RefreshInfo(ClientGuildLog _log)
    {
        //日志显示内容
        string tempTxt = GameMessage.GetLang(RefGuildLog.GetRefData(_log.LogType).Content);
        // The log type selects a RefGuildLog template. Its localized text receives the player name
        // as the {0} placeholder.
        txtContent.text = string.Format(tempTxt, _log.PlayerName);
        // The log time goes through TimeUtil's standard time format for display.
        txtTime.text = TimeUtil.GetNormTimeFormat(_log.LogTime);
    }

    //绑定控件
    private void BindController()
    {
        txtContent = gameObject.GetChildControl<Text>("Txt_Content");
        txtTime = gameObject.GetChildControl<Text>("Txt_Time");
    }
}

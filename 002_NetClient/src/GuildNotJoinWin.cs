/*
 * Drives the window shown to a player with no guild, offering create, join and close buttons. On
 * subscribe it reads a join delay from GuildModel and runs a once-per-second countdown that both
 * sets the visible timer and blocks create and join while it stays above zero. Join chains two
 * asynchronous queries, own join requests and then the recommend list, before swapping this window
 * for the apply list window. Button listeners are attached after opening and removed before
 * closing.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

public class GuildNotJoinWin : UIBaseWindow,IEscapeClickHandler
{
    Button btnCreateGuild;
    Button btnJoinGuild;
    Button btnClose;

    GameObject goTime;
    Text txtTime;

    /// <summary>
    /// Remaining cooldown in seconds, shared by the countdown coroutine and both action buttons;
    /// any value above zero refuses create and join.
    /// </summary>
    float CdTime = 0.0f;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnCreateGuild = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildNotJoin/Go_Btn/Btn_GuildCreate");
        btnJoinGuild = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildNotJoin/Go_Btn/Btn_GuildJoin");
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildNotJoin/Btn_Close");

        goTime = transform.Find("Go_GuildNotJoin/Go_Time").gameObject;
        txtTime = UGUITool.GetChildControl<Text>(goTime, "Txt_Time");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }
    
    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        GuildModel guildModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();

        CdTime = 0.0f;
        CdTime = guildModel.GetEnableJoinDelay();
        if (CdTime > 0.0f)
        {
            goTime.SetActive(true);
            // Stopping by name first keeps a reopened window from running two countdowns that
            // would subtract two seconds per tick; the string form of StartCoroutine is what lets
            // this StopCoroutine call match it.
            StopCoroutine("ShowCountDown");
            StartCoroutine("ShowCountDown");
        }
        else
        {
            goTime.SetActive(false);
        }
    }

    IEnumerator ShowCountDown()
    {
        while (CdTime > 0.0f)
        {
            // The cast truncates, so a delay of 90.7 shows 90, then 89, down to 0 while CdTime is
            // 0.7; the next decrement gives -0.3 and ends the loop.
            txtTime.text = TimeUtil.ConvertSecondsToFormatStringHMS((int)CdTime);
            yield return new WaitForSeconds(1.0f);
            // Decrementing after the wait keeps each shown value on screen for a full second.
            CdTime--;
        }

        goTime.SetActive(false);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Pairs with RemoveAllListeners in OnPreClose so repeated opens do not stack duplicate
        // handlers.
        btnCreateGuild.onClick.AddListener(BtnCreateGuild_OnClick);
        btnJoinGuild.onClick.AddListener(BtnJoinGuild_OnClick);
        btnClose.onClick.AddListener(BtnClose_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        
        btnCreateGuild.onClick.RemoveAllListeners();
        btnJoinGuild.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    /// <summary>
    /// 按下 Escape返回到上一个窗口
    /// </summary>
    public bool OnEscapeClick()
    {
        // Returning false when the window is not open lets the escape press be handled elsewhere.
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
            return true;
        }

        return false;
    }

    /// <summary>
    /// 创建帮会
    /// </summary>
    void BtnCreateGuild_OnClick()
    {
        if (CdTime > 0.0f)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildCreateFailure01"), 200.0f, 1.0f);
            return;
        }

        // This window closes before the create window opens.
        Singleton<UIWindowController>.Instance.CloseWindow("GuildNotJoinWin", true);
        Singleton<UIWindowController>.Instance.OpenWindow("GuildCreateWin", null, null);
    }

    /// <summary>
    /// 加入帮会
    /// </summary>
    void BtnJoinGuild_OnClick()
    {
        if (CdTime > 0.0f)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinFailure03"), 200.0f, 1.0f);
            return;
        }

        GuildModel guildModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();
        // The apply list window opens only if this query and the recommend query chained in its
        // callback both succeed.
        guildModel.GuildQueryMyJoinRequestList(GuildQueryMyJoinRequestList);

    }

    /// <summary>
    /// 查看已申请列表
    /// </summary>
    private void GuildQueryMyJoinRequestList(bool _isOK)
    {
        // A failed query ends the chain with no tip shown.
        if (_isOK)
        {
            GuildModel guildModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();
            guildModel.GuildQueryRecommendList(0, QueryRecommendCallBack);

        }
    }

    /// <summary>
    /// 查看推荐列表
    /// </summary>
    private void QueryRecommendCallBack(bool _isOK)
    {
        if (_isOK)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("GuildNotJoinWin", true);

            GuildModel guildModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();
            GuildApplyListBiz guildApplyListBiz = new GuildApplyListBiz(guildModel);
            Singleton<UIWindowController>.Instance.OpenWindow("GuildApplyListWin", guildApplyListBiz, null);
        }
        else
        {
            // Only a failed recommend query shows a tip; the earlier query fails silently.
            GameMessage.TipsMessage(GameMessage.GetLang("GuildNoOneForJoining"), 200.0f, 1.0f);
        }

    }

    /// <summary>
    /// 关闭
    /// </summary>
    void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("GuildNotJoinWin", true);
    }
}

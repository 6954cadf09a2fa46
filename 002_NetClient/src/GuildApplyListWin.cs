/*
 * Lists guilds the player can apply to, with a name search and two filter buttons. AddSubscribe
 * takes the window's biz, hands it to the scroll view and refreshes the list. Each button handler
 * queries through that biz, and its callback refreshes the list only when the query succeeded.
 * Closing the window unhooks every listener and opens GuildNotJoinWin. Escape closes the window
 * only while it is in the Opened state.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildApplyListWin : UIBaseWindow, IEscapeClickHandler
{
    private Button btnClose;

    private GameObject goSearch;
    private InputField ipfAccount;
    private Button btnSearch;
    private Button btnFilterAll;
    private Button btnFilterApplied;

    private GameObject goRankList;
    private GuildApplyScrollView guildApplyScrollView;

    private GuildApplyListBiz Biz;
    private bool IsSearch;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnClose = UGUITool.GetChildControl<Button>(this.gameObject, "Btn_Close");

        goSearch = transform.Find("Go_Search").gameObject;
        ipfAccount = UGUITool.GetChildControl<InputField>(goSearch, "Ipf_Account");
        btnSearch = UGUITool.GetChildControl<Button>(goSearch, "Btn_Search");
        btnFilterAll = UGUITool.GetChildControl<Button>(goSearch, "Btn_FilterAll");
        btnFilterApplied = UGUITool.GetChildControl<Button>(goSearch, "Btn_FilterApplied");

        goRankList = transform.Find("Go_RankList").gameObject;
        guildApplyScrollView = goRankList.GetComponent<GuildApplyScrollView>();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        btnClose.onClick.AddListener(BtnCloseOnClick);
        btnSearch.onClick.AddListener(BtnSearchOnClick);
        btnFilterAll.onClick.AddListener(BtnFilterAllOnClick);
        btnFilterApplied.onClick.AddListener(BtnFilterAppliedOnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        btnClose.onClick.RemoveAllListeners();
        btnSearch.onClick.RemoveAllListeners();
        btnFilterAll.onClick.RemoveAllListeners();
        btnFilterApplied.onClick.RemoveAllListeners();

        // Every close, whether from the close button or from escape, reopens GuildNotJoinWin.
        Singleton<UIWindowController>.Instance.OpenWindow("GuildNotJoinWin");
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The window must be opened with a GuildApplyListBiz. A different biz type leaves Biz null
        // for every later query.
        Biz = windowBiz as GuildApplyListBiz;

        guildApplyScrollView.InitInfo(Biz);

        guildApplyScrollView.RefreshList();
    }

    private void InitInfo()
    {
        BtnChange(true);
    }

    /// <summary>
    /// Exactly one filter button is visible at a time. After the full list loads, the Applied
    /// button is shown; after the applied list loads, the All button is shown. The visible button
    /// therefore always switches to the other view.
    /// </summary>
    private void BtnChange(bool _isAll)
    {
        btnFilterAll.gameObject.SetActive(_isAll);
        btnFilterApplied.gameObject.SetActive(!_isAll);
    }

    private void BtnCloseOnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("GuildApplyListWin");
    }

    void BtnSearchOnClick()
    {
        // IsSearch is set before the query so the shared callback can tell a search from a filter.
        IsSearch = true;
        string name = ipfAccount.text;

        // An empty name shows a tip and falls back to the full list query. Because IsSearch is
        // true, that callback refreshes the list without swapping the filter button.
        if (string.IsNullOrEmpty(name))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("FriendSearch"), 200, 1);
            Biz.QueryGuildApplyList(0, QueryGuildApplyListCallBack);
        }
        else
        {
            Biz.QueryGuildByName(name, QueryGuildByNameCallBack);
        }
    }

    private void QueryGuildByNameCallBack(bool _isOk)
    {
        if (_isOk)
        {
            guildApplyScrollView.RefreshList();
        }
    }

    void BtnFilterAllOnClick()
    {
        IsSearch = false;
        Biz.QueryGuildApplyList(0, QueryGuildApplyListCallBack);
    }

    private void QueryGuildApplyListCallBack(bool _isOk)
    {
        if(_isOk)
        {
            // After a search, the filter buttons stay as they were. Only a query started from the
            // All filter shows the Applied button.
            if(!IsSearch)
            {
                BtnChange(false);
            }
            
            guildApplyScrollView.RefreshList();
        }
    }

    void BtnFilterAppliedOnClick()
    {
        IsSearch = false;
        Biz.QueryGuildAlreadyApplyList(QueryGuildAlreadyApplyCallBack);
    }

    private void QueryGuildAlreadyApplyCallBack(bool _isOk)
    {
        if(_isOk)
        {
            BtnChange(true);
            guildApplyScrollView.RefreshList();
        }
    }

    public bool OnEscapeClick()
    {
        // Returning true marks the escape as handled by this window. Any state other than Opened
        // returns false and leaves the window as it is.
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
            return true;
        }

        return false;
    }
}

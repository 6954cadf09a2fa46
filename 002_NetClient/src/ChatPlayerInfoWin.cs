using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Floating player-info panel with four actions. Each action that needs server data goes through
/// chatPlayerInfoWinBiz callbacks that receive a success flag, and most paths end by closing this
/// window by name.
/// </summary>
public class ChatPlayerInfoWin : UIBaseWindow, IEscapeClickHandler
{
    private Button Btn_Chat;
    private Button Btn_Check;
    private Button Btn_BlackList;
    private Button Btn_Add;
    private GameObject Go_ChatPlayerInfo;
    /// <summary>
    /// Set in AddSubscribe from windowBiz. Every click handler and SetOff dereference it, so it
    /// must be assigned before the panel is positioned or clicked.
    /// </summary>
    private ChatPlayerInfoWinBiz chatPlayerInfoWinBiz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        // The buttons are looked up under this child rather than the window root, and SetOff moves
        // this child, so the buttons move with the panel.
        Go_ChatPlayerInfo = transform.Find("Go_ChatPlayerInfo").gameObject;
        Btn_Chat = UGUITool.GetChildControl<Button>(Go_ChatPlayerInfo, "Btn_Chat");
        Btn_Check = UGUITool.GetChildControl<Button>(Go_ChatPlayerInfo, "Btn_Check");
        Btn_BlackList = UGUITool.GetChildControl<Button>(Go_ChatPlayerInfo, "Btn_BlackList");
        Btn_Add = UGUITool.GetChildControl<Button>(Go_ChatPlayerInfo, "Btn_Add");
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Listeners are added on each open and removed in OnPreClose; without that removal,
        // reopening the window would stack duplicate handlers and run each action several times
        // per click.
        Btn_Chat.onClick.AddListener(BtnChatOn_Click);
        Btn_Check.onClick.AddListener(BtnCheckOn_Click);
        Btn_BlackList.onClick.AddListener(BtnBlackList_Click);
        Btn_Add.onClick.AddListener(BtnAdd_Click);
    }

    /// <summary>
    /// Called only when the online query succeeds; on failure nothing happens and the window stays
    /// open.
    /// </summary>
    private void SetPrivateFriendCallBack(bool _isOk)
    {
        if (_isOk)
        {
            // The window is closed before the SetPrivateMessage message is sent.
            Singleton<UIWindowController>.Instance.CloseWindow("ChatPlayerInfoWin", true);
            WinMsg.SendMsg(WinMsgType.SetPrivateMessage);
        }
    }

    private void BtnChatOn_Click()
    {
        chatPlayerInfoWinBiz.QueryIsOnline(chatPlayerInfoWinBiz.playerID, SetPrivateFriendCallBack);
    }

    private void BtnCheckOn_Click()
    {
        GameMessage.TipsMessage("暂未开放", 200f, 1.0f);
    }

    private void BtnBlackList_Click()
    {
        string message = GameMessage.GetLang("BlacklistAddTips");
        GameMessage.ConfirmCancelBox(message, RefLanguage.GetLanguage("Cancel").Content, RefLanguage.GetLanguage("Confirm").Content,
            () => { return; }, () =>
            {
                QueryAndAddBlackList();
                return;
            }, GameMessage.GetLang("BlacklistAddTitle"), true);
    }

    private void QueryAndAddBlackList()
    {
        chatPlayerInfoWinBiz.QueryBlacklistList(QueryBlackListCallBack);
    }

    /// <summary>
    /// Fetches the current blacklist first so a player already on it is not sent again; in that
    /// case a tip is shown and the window closes without a request.
    /// </summary>
    private void QueryBlackListCallBack(bool _isOk)
    {
        if (_isOk)
        {
            // The scan re-reads ChatGetBlacklist on each pass; an empty list goes straight to
            // SendAddBlack.
            for (int i = 0; i < chatPlayerInfoWinBiz.ChatGetBlacklist().Count; i++)
            {
                if (chatPlayerInfoWinBiz.playerID == chatPlayerInfoWinBiz.ChatGetBlacklist()[i])
                {
                    GameMessage.TipsMessage(GameMessage.GetLang("Friend_Tips_10"), 200f, 1.0f);
                    Singleton<UIWindowController>.Instance.CloseWindow("ChatPlayerInfoWin", true);
                    return;
                }
            }
            chatPlayerInfoWinBiz.SendAddBlack(AddBlackListCallBack);
        }
    }

    private void AddBlackListCallBack(bool _isOk)
    {
        if (_isOk)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BlocklistAddTips"), 200f, 1.0f);
        }
        else
        {
            GameMessage.TipsMessage(GameMessage.GetLang("AddSuccess"), 200f, 1.0f);
        }
        // Closes on both outcomes, unlike the friend path.
        Singleton<UIWindowController>.Instance.CloseWindow("ChatPlayerInfoWin", true);
    }

    private void BtnAdd_Click()
    {
        chatPlayerInfoWinBiz.QueryBlacklistList(AddFriendInBlackListCallBack);
    }

    /// <summary>
    /// Adding a friend runs two checks in order: players on the blacklist are rejected first, then
    /// existing friends, and only then is SendAddFriend called; the window stays open after either
    /// rejection.
    /// </summary>
    private void AddFriendInBlackListCallBack(bool _isOk)
    {
        if (_isOk)
        {
            for (int i = 0; i < chatPlayerInfoWinBiz.ChatGetBlacklist().Count; i++)
            {
                if (chatPlayerInfoWinBiz.playerID == chatPlayerInfoWinBiz.ChatGetBlacklist()[i])
                {
                    GameMessage.TipsMessage(GameMessage.GetLang("Friend_Tips_10"), 200f, 1.0f);
                    return;
                }
            }
            chatPlayerInfoWinBiz.QueryFriendList(QueryFriendListCallBack);
        }
    }

    private void QueryFriendListCallBack(bool _isOk)
    {
        if (_isOk)
        {
            for (int i = 0; i < chatPlayerInfoWinBiz.ChatGetFriend().Count; i++)
            {
                // Friends are matched by their PlayerId field, while blacklist entries are
                // compared to playerID directly.
                if (chatPlayerInfoWinBiz.playerID == chatPlayerInfoWinBiz.ChatGetFriend()[i].PlayerId)
                {
                    GameMessage.TipsMessage(GameMessage.GetLang("Friend_Tips_7"), 200f, 1.0f);
                    return;
                }
            }
            chatPlayerInfoWinBiz.SendAddFriend(AddFriendListCallBack);
        }
    }

    private void AddFriendListCallBack(bool _isOk)
    {
        if (_isOk)
        {
            // On failure the window stays open.
            Singleton<UIWindowController>.Instance.CloseWindow("ChatPlayerInfoWin", true);
        }
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Chat.onClick.RemoveAllListeners();
        Btn_Check.onClick.RemoveAllListeners();
        Btn_BlackList.onClick.RemoveAllListeners();
        Btn_Add.onClick.RemoveAllListeners();
    }

    protected override void AddSubscribe()
    {
        // base.AddSubscribe runs first, then the biz is read and the panel placed.
        base.AddSubscribe();
        chatPlayerInfoWinBiz = windowBiz as ChatPlayerInfoWinBiz;
        SetOff();
    }

    void SetOff()
    {
        // Places the panel at the world position of the biz's transform, then adds offset in local
        // space and clamps local y; with top 300 and bom -300, a y of 420 becomes 300 and -350
        // becomes -300. If top were below bom, the second check wins.
        Go_ChatPlayerInfo.transform.position = chatPlayerInfoWinBiz.transform.position;
        Go_ChatPlayerInfo.transform.localPosition = Go_ChatPlayerInfo.transform.localPosition + chatPlayerInfoWinBiz.offset;
        var pos = Go_ChatPlayerInfo.transform.localPosition;
        if (pos.y > chatPlayerInfoWinBiz.top)
        {
            Go_ChatPlayerInfo.transform.localPosition = Go_ChatPlayerInfo.transform.localPosition.SetY(chatPlayerInfoWinBiz.top);
        }
        if (Go_ChatPlayerInfo.transform.localPosition.y < chatPlayerInfoWinBiz.bom)
        {
            Go_ChatPlayerInfo.transform.localPosition = Go_ChatPlayerInfo.transform.localPosition.SetY(chatPlayerInfoWinBiz.bom);
        }
    }

    public bool OnEscapeClick()
    {
        // Only handles escape when fully opened; in any other state it returns false, reporting
        // the press as not handled.
        if (windowState == WindowState.Opened)
        {
            // GetType().Name yields the class name, the same string used by the other CloseWindow
            // calls here.
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
            return true;
        }
        return false;
    }
}

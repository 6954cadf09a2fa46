/*
 * Shows a guild-war battleground preparation window with five team slots, a stage description with
 * a ready countdown, and a small pop-up strip for guild chat. Every piece of state comes from the
 * window biz. OnInitGUI caches the controls. AddSubscribe then takes the biz, fills the info and
 * slots, and hides the chat strip. OnAfterOpen wires the buttons and window messages, and
 * OnPreClose removes them again. Join, exit and stage-update messages either re-render the slots
 * or re-request competition data. The back path swaps this window for the guild scene and
 * preparation windows.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using static Config;

public class GuildWarSlotNewWin: UIBaseWindow , IEscapeClickHandler
{
    private Button btnBack;
    private Button btnEdit;
    private Button btnjoin;
    private Button btnChat;
    private Text txtBattlegroundName;
    private Text txtDes;
    private Text txtTime;
    private Text txtNum;
    private GuildCompetitionCandidateBiz biz;

    /// <summary>
    /// Fixed at five entries. OnInitGUI binds entry i to child Go_Slot_(i+1), and BattlegroundInfo
    /// indexes the biz slot list by the same i, so that list must hold at least five items.
    /// </summary>
    private Go_GuildWarSlotNewItem[] guildWarSlotItemArray = new Go_GuildWarSlotNewItem[5];
    private Button btnExtend;//聊天小窗口隐藏按钮

    private GameObject goWorldChatListNew;//世界频道聊天框
    private RectTransform goChatMaskNew;//世界频道聊天框Mask
    private NewChatWinListShow goChatLayout;//聊天框布局
    private GameObject upArrows;//上数标志
    private GameObject downArrows;//下数标志
    /// <summary>
    /// Seconds the chat strip stays visible after the latest guild message. AddSubscribe reads it
    /// from config, with a default of 0.
    /// </summary>
    private float chatShowTime;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnChat = UGUITool.GetChildControl<Button>(gameObject, "Go_Content/Btn_Chat");
        btnBack = UGUITool.GetChildControl<Button>(gameObject, "Go_Content/Go_Back/Btn_Back");
        btnEdit = UGUITool.GetChildControl<Button>(gameObject, "Go_Content/Btn_Edit");
        btnjoin = UGUITool.GetChildControl<Button>(gameObject, "Go_Content/Btn_join");


        txtBattlegroundName = UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_Info/Txt_Name");
        txtDes = UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_Info/Go_Top/Tex_Des");
        txtTime = UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_Info/Go_Top/Tex_Time");
        txtNum = UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_Info/Go_Num/Txt_Num");

        for (int i = 0; i < guildWarSlotItemArray.Length; i++)
        {
            // Child names start at 1, so index 0 binds Go_Slot_1 and index 4 binds Go_Slot_5.
            guildWarSlotItemArray[i] = this.transform.Find("Go_Content/Go_Slot/Go_Slot_" + (i + 1)).GetComponent<Go_GuildWarSlotNewItem>();
        }
        btnExtend = UGUITool.GetChildControl<Button>(gameObject, "Go_Content/Go_ChatMask/Go_WorldChatListNew/Go_Extend/Btn_Extend");
        goChatMaskNew = UGUITool.GetChildControl<RectTransform>(gameObject, "Go_Content/Go_ChatMask");
        goWorldChatListNew = this.transform.Find("Go_Content/Go_ChatMask/Go_WorldChatListNew").gameObject;
        goChatLayout = UGUITool.GetChildControl<NewChatWinListShow>(gameObject, "Go_Content/Go_ChatMask/Go_WorldChatListNew/Go_ChatLayout");
        // Which of these two images is active also serves as the chat strip's layout state, which
        // BtnExtend_OnClick reads to decide which way to toggle.
        upArrows = btnExtend.transform.Find("Img_Btn1").gameObject;
        downArrows = btnExtend.transform.Find("Img_Btn").gameObject;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnBack.onClick.AddListener(BtnCloseOnClick);
        btnEdit.onClick.AddListener(BtnEditOnClick);
        btnjoin.onClick.AddListener(BtnjoinOnClick);
        btnChat.onClick.AddListener(BtnChatOnClick);
        btnExtend.onClick.AddListener(BtnExtend_OnClick);

        // These handlers are registered only while the window is open, and OnPreClose unregisters
        // the same four, so the two lists must stay matched.
        WinMsg.RegisterMsg(WinMsgType.GuildFightPrepareExitInform, GuildFightPrepareExitInform);
        WinMsg.RegisterMsg(WinMsgType.GuildFightPrepareJoin, GuildFightPrepareJoin);
        WinMsg.RegisterMsg(WinMsgType.ReceiveShowChat, ShowChatInfo);
        WinMsg.RegisterMsg(WinMsgType.GuildFightStageUpdate, GuildFightStageUpdate);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        // Stops the countdown by its string name, which only matches because InitInfo starts it by
        // that same name.
        StopCoroutine("ShowCountDown");
        btnBack.onClick.RemoveAllListeners();
        btnEdit.onClick.RemoveAllListeners();
        btnjoin.onClick.RemoveAllListeners();
        btnChat.onClick.RemoveAllListeners();
        btnExtend.onClick.RemoveAllListeners();

        WinMsg.UnregisterMsg(WinMsgType.GuildFightPrepareExitInform, GuildFightPrepareExitInform);
        WinMsg.UnregisterMsg(WinMsgType.GuildFightPrepareJoin, GuildFightPrepareJoin);
        WinMsg.UnregisterMsg(WinMsgType.ReceiveShowChat, ShowChatInfo);
        WinMsg.UnregisterMsg(WinMsgType.GuildFightStageUpdate, GuildFightStageUpdate);
    }

    private void GuildFightStageUpdate(params object[] _objs)
    {
        if (biz != null)
        {
            // Asks for fresh competition data. The window reacts only in the callback, and only
            // when the request succeeded.
            biz.RequestCompetition(RequestCompetitionCallBack);
        }
    }

    void RequestCompetitionCallBack(bool _ok)
    {
        if (_ok)
        {
            // In the apply, rank-list or result stages, a player no longer seated in any round
            // (current round 0) leaves through the back path. During FightInfo nothing happens.
            switch (biz.GetStageType())
            {
                case GuildStageType.ApplyInfo:
                case GuildStageType.RankList:
                case GuildStageType.FightResult:
                    if (biz.GetCurbattleRround() == 0)//当前上场为0 退出战斗
                    {
                        BtnCloseOnClick();
                    }
                    break;
                case GuildStageType.FightInfo:
                    break;
            }
        }
    }

    private  void ShowChatInfo(params object[] _objs)
    {
        // Treats the first argument as a ChatData, and only guild-channel messages are shown here.
        ChatData chatData = _objs[0] as ChatData;
        if (chatData.chatType == ChatType.GuildChat)
        {
            // Resets to the compact layout only when the strip was hidden, so a strip the player
            // expanded stays expanded while messages keep arriving.
            if (!goChatMaskNew.gameObject.activeSelf)
            {
                UpChatShow();
                goChatMaskNew.gameObject.SetActive(true);
            }
            string _guildText = GameMessage.GetLang("ChatGuild");
            string _text = chatData.PlayerName;
            goChatLayout.AddContent(chatData, _guildText + _text + " :" + chatData.ChatContent);
            // Restarting the hide timer on each message makes the strip disappear chatShowTime
            // seconds after the last guild message rather than the first.
            StopCoroutine("HideChatInfo");
            StartCoroutine("HideChatInfo");

        }
    }

    IEnumerator HideChatInfo()
    {
        //聊天播放的时间
        yield return new WaitForSeconds(chatShowTime);
        goChatMaskNew.gameObject.SetActive(false);
    }


    //向上滑动聊天显示
    private void UpChatShow()
    {
        upArrows.SetActive(true);
        downArrows.SetActive(false);
        // Compact layout moves the list up to y 24 and shrinks the mask to 671x108. The expanded
        // layout in BtnExtend_OnClick uses y 0 and 671x160.
        goWorldChatListNew.transform.localPosition = goWorldChatListNew.transform.localPosition.SetY(24f);
        goChatMaskNew.sizeDelta = new Vector2(671f, 108f);
    }
    //信息初始化为隐藏
    private void InitChatShow()
    {
        // Called from AddSubscribe, so a reopened window starts with the strip hidden, in compact
        // layout, and with no pending hide timer.
        StopCoroutine("HideChatInfo");
        UpChatShow();
        goChatMaskNew.gameObject.SetActive(false);
    }

    /// <summary>
    /// Join and exit broadcasts both only re-render the buttons and slots from the biz. The title,
    /// description and countdown are not refreshed.
    /// </summary>
    private  void GuildFightPrepareExitInform(params object[] _objs)
    {
        BattlegroundInfo();
    }

    private  void GuildFightPrepareJoin(params object[] _objs)
    {
        BattlegroundInfo();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // Every later method dereferences biz, and InitInfo and BattlegroundInfo run right away,
        // so the window must be opened with a GuildCompetitionCandidateBiz.
        biz = windowBiz as GuildCompetitionCandidateBiz;
        chatShowTime = RefGeneral.GetFloatValue("ChatMainWinShowTime", 0f);
        //隐藏聊天小框
        InitChatShow();
        //日常资讯
        InitInfo();
        //日区战场信息刷新
        BattlegroundInfo();
    }

    private void InitInfo()
    {
        string _battlegroundName = string.Empty;
        // Rounds 1 to 3 map to their own name keys. Any other value leaves the title empty.
        switch (biz.GetShowbattleRround())
        {
            case 1:
                _battlegroundName = GameMessage.GetLang("$GuildWarFieldName_1");
                break;
            case 2:
                _battlegroundName = GameMessage.GetLang("$GuildWarFieldName_2");
                break;
            case 3:
                _battlegroundName = GameMessage.GetLang("$GuildWarFieldName_3");
                break;
        }
        txtBattlegroundName.text = _battlegroundName;


        //阶段描述信息  倒计时
        RefGuildWarStage _refManMadeDungeonStage = RefGuildWarStage.GetRefData(biz.GetPlanStage());
        txtDes.text = GameMessage.GetLang(_refManMadeDungeonStage.keyForWinPrepare);

        // The text is set once here, so a zero or negative ready time still shows a value even
        // though no countdown starts.
        txtTime.text = TimeUtil.ConvertSecondsToStringByActivity(biz.competitionModel.ReadyCDTime);
        if ( biz.competitionModel.ReadyCDTime>0)
        {
            StopCoroutine("ShowCountDown");
            StartCoroutine("ShowCountDown");
        }
    }

    //倒计时
    IEnumerator ShowCountDown()
    {
        // Writes the decrement back into the model's ReadyCDTime, one step after each one-second
        // wait. Starting from 3, the text shows 3, 2, 1, and the loop ends at 0 without drawing 0.
        while (biz.competitionModel.ReadyCDTime > 0)
        {

            txtTime.text = TimeUtil.ConvertSecondsToStringByActivity(biz.competitionModel.ReadyCDTime);
            yield return new WaitForSeconds(1.0f);
            biz.competitionModel.ReadyCDTime -= 1;
        }
    }

    private void BattlegroundInfo()
    {
        int _emptySlot = biz.GetEmptySlot();
        // Edit appears when the player already holds a slot. Join appears only when the player
        // holds none and GetEmptySlot reports a free one; 0 means none, as BtnjoinOnClick also
        // treats it.
        btnEdit.gameObject.SetActive(biz.isInGuildSlotInfoSlot());
        btnjoin.gameObject.SetActive(biz.GetEmptySlot() != 0 && !biz.isInGuildSlotInfoSlot());
        // Filled count over the fixed five slots, for example 3/5.
        txtNum.text = biz.GetSlotNum()+"/"+ 5;
        

        for (int i = 0; i < guildWarSlotItemArray.Length; i++)
        {
            guildWarSlotItemArray[i].InitInfo(biz, biz.GetGuildSlotInfoList()[i]);
            
        }
    }

    private void BtnExtend_OnClick()
    {
        UGUITool.IgnoreRaycast(btnExtend.gameObject, 0.5f);
        // An active up image means the compact layout, so this branch expands the strip and the
        // else branch returns it to compact.
        if (upArrows.activeSelf)
        {
            //向下拉
            downArrows.SetActive(true);
            upArrows.SetActive(false);
            goWorldChatListNew.transform.localPosition = goWorldChatListNew.transform.localPosition.SetY(0f);
            goChatMaskNew.sizeDelta = new Vector2(671f, 160f);
        }
        else
        {
            //向上
            UpChatShow();
        }
    }

    private void BtnChatOnClick()
    {
        IChatData chatDataInterface = Singleton<PersistentMgr>.Instance.GetInterface<IChatData>();
        // The chat window opens, preset to the guild channel, only after the world-channel read
        // reports success.
        chatDataInterface.ChatReadWorldChannel(BtnChatOnClickCallBack);
    }

    void BtnChatOnClickCallBack(bool _isOk)
    {
        if (_isOk)
        {
            ChatModel chatModel = Singleton<PersistentMgr>.Instance.GetInterface<ChatModel>();
            chatModel.SetChatType(ChatType.GuildChat);
            ChatWinBiz _chatWinBiz = new ChatWinBiz(false);
            Singleton<UIWindowController>.Instance.OpenWindow("WorldChatWin", _chatWinBiz, null);
        }
    }

    private void BtnCloseOnClick()
    {

        // Closes this window along with the chat and time windows, then opens the guild scene and
        // war preparation windows with new biz objects. Back, Escape and the stage-update callback
        // all use this path.
        Singleton<UIWindowController>.Instance.CloseWindow("GuildWarSlotNewWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("WorldChatWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("WorldTimeWin", true);
        GuildSceneWinBiz guildSceneWinBiz = new GuildSceneWinBiz();
        Singleton<UIWindowController>.Instance.OpenWindow("GuildSceneWin", guildSceneWinBiz, null);
        GuildCompetitionBattlePrepareBiz _guildCompetitionBattlePrepareBiz = new GuildCompetitionBattlePrepareBiz(null);
        Singleton<UIWindowController>.Instance.OpenWindow("GuildWarPrepareWin", _guildCompetitionBattlePrepareBiz, null);
    }

    public bool OnEscapeClick()
    {
        // Returns true after closing to claim the Escape press. When the window is not fully open
        // it does nothing and returns false.
        if (windowState == WindowState.Opened)
        {
            BtnCloseOnClick();
            return true;
        }
        return false;
    }

    private void BtnEditOnClick()
    {
        if (biz != null)
        {
            // Opens team editing for the 5v5 guild-war attacker side, and this window closes
            // itself from the open callback.
            TeamEditBiz teamEditData = new TeamEditBiz(true, EDungeonType.GuildWar5V5, EDungeonTeamType.Attacker, TeamEditType.GuildWar5V5,0);
            Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", teamEditData, _win =>
            {
                Singleton<UIWindowController>.Instance.CloseWindow("GuildWarSlotNewWin", true);
                
            });
        }
    }

    private void BtnjoinOnClick()
    {
        if (biz != null)
        {
            // Round 0 means the player is not seated anywhere yet. With no heroes on the team, the
            // player is sent to team editing first. Otherwise the code requests the free slot that
            // GetEmptySlot reports, or shows a tip when none is free or the player already holds
            // one.
            if (biz.GetCurbattleRround()==0)
            {
                if (biz.mBattleTeamBiz.HeroList.Count==0)
                {
                    TeamEditBiz teamEditData = new TeamEditBiz(true, EDungeonType.GuildWar5V5, EDungeonTeamType.Attacker, TeamEditType.GuildWar5V5, 0);
                    Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", teamEditData, _win =>
                    {
                        Singleton<UIWindowController>.Instance.CloseWindow("GuildWarSlotNewWin", true);
                    });
                }
                else
                {
                    if (!biz.isInGuildSlotInfoSlot())
                    {
                        int _emptyslot = biz.GetEmptySlot();
                        if (_emptyslot != 0)
                        {
                            biz.QueryGuildFightPrepareJoin(_emptyslot, QueryGuildFightPrepareJoinCallBack);
                        }
                        else
                        {
                            GameMessage.TipsMessage(GameMessage.GetLang("GuildWarSlotOpNg2_9"), 200f, 1f);
                        }
                    }
                    else
                    {
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildWarSlotOpNg2_5"), 200f, 1f);
                    }
                }
            }
            else if(biz.GetCurbattleRround() != biz.GetShowbattleRround())
            {
                GameMessage.ConfirmCancelBox(GameMessage.GetLang("GuildWarSlotJoinOther"), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), () =>
                {

                }, () =>
                {
                    biz.QueryGuildFightPrepareExit(Singleton<CharacterMgr>.Instance.PlayerId.Value, QueryGuildFightPrepareExitCallBack);
                }, string.Empty, false);
            }
            else
            {
                // The player is already seated in the round shown.
                GameMessage.TipsMessage(GameMessage.GetLang("GuildWarSlotOpNg2_5"), 200f, 1f);
            }
        }
    }

    void QueryGuildFightPrepareJoinCallBack(bool _isOk)
    {
        if (_isOk)
        {
           
        }
            
    }

    void QueryGuildFightPrepareExitCallBack(bool _isOk)
    {
        if (_isOk)
        {
            
        }
     
    }
}

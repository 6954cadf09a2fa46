/*
 * Drives the boss-challenge room screen. It finds its controls once, fills them from the
 * BossChallengeRoomBiz passed in as windowBiz, and keeps them current by handling that biz's join,
 * leave, ready, assist, destroy and reward events. Button handlers only send requests through the
 * biz or open other windows, so most visible changes arrive later through those events or through
 * request callbacks. Leaders and members see different controls: invite, kick, settings and
 * start-fight for the leader, and ready, assist and the assist reward for members. The listeners
 * and subscriptions added while opening are removed in OnPreClose, so each open is paired with one
 * close.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BossChallengeRoomWin : UIBaseWindow, IEscapeClickHandler
{

    Button btnClose;
    Button btnSetting;

    /// <summary>
    /// Invite buttons sit on the empty-seat node of the second and third seats, and both call
    /// InviteMate.
    /// </summary>
    Button btnInvite2;
    Button btnInvite3;
    Button btnKickMate2;
    Button btnKickMate3;
    Button btnEditBattleTeam;
    Button btnAssistSwitch;
    Button btnFightOrReady;
    Button btnChat;

    Text txtFightOrReady;

    Text txtBossName;
    Text txtBossLevel;

    Image imgAssistMask;

    ImageAction relationTipTrigger;
    GameObject goRelationTip;
    ImageEffect imgGuildRelation;
    ImageEffect imgFriendRelation;
    Text txtGuildRelation;
    Text txtFriendRelation;

    ItemSlotCtrl assistReward;

    /// <summary>
    /// Ready and assist markers for slots 2 and 3. Go_HeroInfo1 maps to slot 2 and Go_HeroInfo2
    /// maps to slot 3.
    /// </summary>
    GameObject goReadyState2;
    GameObject goReadyState3;

    GameObject goAssistState2;
    GameObject goAssistState3;


    /// <summary>
    /// Seat views: Go_HeroInfo0 is the leader, and the other two are slots 2 and 3. All three share
    /// this window's biz.
    /// </summary>
    BossChallengeTeammateBehavior leader;
    BossChallengeTeammateBehavior mate2;
    BossChallengeTeammateBehavior mate3;

    RectTransform goChatMaskNew;
    GameObject goWorldChatListNew;
    NewChatWinListShow goChatLayout;

    /// <summary>
    /// While upArrows is shown, the chat strip is in its short layout (mask height 108). While
    /// downArrows is shown, it is in its tall layout (mask height 160).
    /// </summary>
    GameObject upArrows;
    GameObject downArrows;
    Button btnExtend;     //展开、收起

    /// <summary>
    /// Number of seconds HideChatInfo waits after the latest message before it hides the chat
    /// strip.
    /// </summary>
    private float chatShowTime;

    BossChallengeRoomBiz biz;

    /// <summary>
    /// Resolves every control by its hierarchy path. The paths must match the prefab:
    /// transform.Find returns null for a missing node, and the chained .gameObject then throws.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btnClose               = this.GetChildControl<Button>("Go_Back");
        btnSetting             = this.GetChildControl<Button>("Go_BossChallengeRoomInfo/Btn_Setting");

        btnInvite2             = this.GetChildControl<Button>("Go_BossChallengeRoomInfo/Go_TeamInfo/Go_HeroInfo1/Go_Null");
        btnInvite3             = this.GetChildControl<Button>("Go_BossChallengeRoomInfo/Go_TeamInfo/Go_HeroInfo2/Go_Null");
        btnKickMate2           = this.GetChildControl<Button>("Go_BossChallengeRoomInfo/Go_TeamInfo/Go_HeroInfo1/Btn_Remove");
        btnKickMate3           = this.GetChildControl<Button>("Go_BossChallengeRoomInfo/Go_TeamInfo/Go_HeroInfo2/Btn_Remove");

        btnEditBattleTeam      = this.GetChildControl<Button>("Go_BossChallengeRoomInfo/Btn_TeamEdit");
        btnAssistSwitch        = this.GetChildControl<Button>("Go_BossChallengeRoomInfo/Btn_Support");
        btnFightOrReady        = this.GetChildControl<Button>("Go_BossChallengeRoomInfo/Btn_StartOrReady");
        btnChat                = this.GetChildControl<Button>("Btn_Chat");

        txtFightOrReady        = this.GetChildControl<Text>("Go_BossChallengeRoomInfo/Btn_StartOrReady/Text");

        txtBossName            = this.GetChildControl<Text>("Go_BossChallengeRoomInfo/Go_Title/Txt_Name");
        txtBossLevel           = this.GetChildControl<Text>("Go_BossChallengeRoomInfo/Go_Title/Txt_Level");

        imgAssistMask          = this.GetChildControl<Image>("Go_BossChallengeRoomInfo/Btn_Support/Img_CheckBG/Img_Checkmark");
        relationTipTrigger     = this.GetChildControl<ImageAction>("Go_BossChallengeRoomInfo/Go_AttributeBonus");
        goRelationTip          = this.transform.Find("Go_BossChallengeRoomInfo/Go_RelationTip").gameObject;
        imgGuildRelation       = this.GetChildControl<ImageEffect>("Go_BossChallengeRoomInfo/Go_AttributeBonus/Go_GuildBonus/Img_Icon");
        imgFriendRelation      = this.GetChildControl<ImageEffect>("Go_BossChallengeRoomInfo/Go_AttributeBonus/Go_FriendBonus/Img_Icon");
        txtGuildRelation       = this.GetChildControl<Text>("Go_BossChallengeRoomInfo/Go_AttributeBonus/Go_GuildBonus/Txt_Num");
        txtFriendRelation      = this.GetChildControl<Text>("Go_BossChallengeRoomInfo/Go_AttributeBonus/Go_FriendBonus/Txt_Num");

        assistReward           = this.GetChildControl<ItemSlotCtrl>("Go_BossChallengeRoomInfo/Go_Reward");

        goReadyState2          = this.transform.Find("Go_BossChallengeRoomInfo/Go_TeamInfo/Go_HeroInfo1/Go_Ready").gameObject;
        goReadyState3          = this.transform.Find("Go_BossChallengeRoomInfo/Go_TeamInfo/Go_HeroInfo2/Go_Ready").gameObject;
        goAssistState2         = this.transform.Find("Go_BossChallengeRoomInfo/Go_TeamInfo/Go_HeroInfo1/Go_Support").gameObject;
        goAssistState3         = this.transform.Find("Go_BossChallengeRoomInfo/Go_TeamInfo/Go_HeroInfo2/Go_Support").gameObject;

        leader                 = this.GetChildControl<BossChallengeTeammateBehavior>("Go_BossChallengeRoomInfo/Go_TeamInfo/Go_HeroInfo0");
        mate2                  = this.GetChildControl<BossChallengeTeammateBehavior>("Go_BossChallengeRoomInfo/Go_TeamInfo/Go_HeroInfo1");
        mate3                  = this.GetChildControl<BossChallengeTeammateBehavior>("Go_BossChallengeRoomInfo/Go_TeamInfo/Go_HeroInfo2");

        btnExtend              = UGUITool.GetChildControl<Button>(gameObject, "Go_ChatMask/Go_WorldChatListNew/Go_Extend/Btn_Extend");
        goChatMaskNew          = UGUITool.GetChildControl<RectTransform>(gameObject, "Go_ChatMask");
        goWorldChatListNew     = transform.Find("Go_ChatMask/Go_WorldChatListNew").gameObject;
        goChatLayout           = UGUITool.GetChildControl<NewChatWinListShow>(gameObject, "Go_ChatMask/Go_WorldChatListNew/Go_ChatLayout");
        // The arrow images are children of btnExtend, so btnExtend has to be resolved before these
        // two lines run.
        upArrows               = btnExtend.transform.Find("Img_Btn1").gameObject;
        downArrows             = btnExtend.transform.Find("Img_Btn").gameObject;
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // The relation tip starts hidden on each open, even if it was still shown when the window
        // last closed.
        goRelationTip.gameObject.SetActive(false);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // InitWindowInfo and every later handler read room state from this biz, so it is assigned
        // before anything else.
        biz = this.windowBiz as BossChallengeRoomBiz;

        InitWindowInfo();

        // The value is read from general config under the key ChatMainWinShowTime.
        chatShowTime = RefGeneral.GetFloatValue("ChatMainWinShowTime", 0.0f);
        InitChatShow();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        ChatModel chatM = Singleton<PersistentMgr>.Instance.GetInterface<ChatModel>();
        // Room chat is cleared both here and in OnPreClose, so messages from an earlier room do
        // not appear in this one.
        chatM.CleanRoomChat();

        btnExtend.onClick.AddListener(BtnExtend_OnClick);
        btnClose.onClick.AddListener(BackToLast);
        btnSetting.onClick.AddListener(Setting);

        btnInvite2.onClick.AddListener(InviteMate);
        btnInvite3.onClick.AddListener(InviteMate);
        btnKickMate2.onClick.AddListener(KickMate2);
        btnKickMate3.onClick.AddListener(KickMate3);

        btnEditBattleTeam.onClick.AddListener(EditBattleTeam);
        btnChat.onClick.AddListener(BtnChatOnClick);

        // The role is checked once per open. The leader's button starts the fight, and a member's
        // button toggles that member's own ready flag.
        if (this.biz.isLeader)
            btnFightOrReady.onClick.AddListener(BeginFight);
        else
            btnFightOrReady.onClick.AddListener(SwitchReady);

        btnAssistSwitch.onClick.AddListener(SwitchAssist);

        // ShowRelationTip and HideRelationTip are registered as the press pair for the bonus area.
        // Both only toggle goRelationTip.
        this.relationTipTrigger.SetPressEvent(0.3f, ShowRelationTip, HideRelationTip);

        this.biz.mateJoinEvent          += OnAddRoom;
        this.biz.mateLeaveEvent         += OnLeaveRoom;
        this.biz.mateChangeReadyEvent   += OnMateChangeReady;
        this.biz.mateChangeAssistEvent  += OnMateChangeSupport;
        this.biz.roomDestroyEvent       += OnDestroyRoom;
        this.biz.beginFightEvent        += OnBeginFight;
        this.biz.cancelFightEvent       += OnCancelFight;

        // Only members show assistReward, so only members listen for reward changes. OnPreClose
        // unsubscribes under the same isLeader test.
        if (!this.biz.isLeader)
            this.biz.updateRewardIdEvent += OnRewardChange;

        // Incoming chat pushes reach ShowChatInfo through WinMsg.
        WinMsg.RegisterMsg(WinMsgType.ReceiveShowChat, ShowChatInfo);

    }

    /// <summary>
    /// Reverses everything set up on open. It closes the world chat window opened from this room,
    /// clears room chat, drops button and press listeners, unsubscribes from the biz and disposes
    /// the seat views.
    /// </summary>
    protected override void OnPreClose()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(typeof(WorldChatWin).Name, true);

        ChatModel chatM = Singleton<PersistentMgr>.Instance.GetInterface<ChatModel>();
        chatM.CleanRoomChat();


        btnChat.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();
        btnSetting.onClick.RemoveAllListeners();

        btnInvite2.onClick.RemoveAllListeners();
        btnInvite3.onClick.RemoveAllListeners();
        btnKickMate2.onClick.RemoveAllListeners();
        btnKickMate3.onClick.RemoveAllListeners();

        btnEditBattleTeam.onClick.RemoveAllListeners();
        btnFightOrReady.onClick.RemoveAllListeners();
        btnAssistSwitch.onClick.RemoveAllListeners();
        btnExtend.onClick.RemoveAllListeners();

        this.relationTipTrigger.RemovePressEvent();

        this.biz.mateJoinEvent          -= OnAddRoom;
        this.biz.mateLeaveEvent         -= OnLeaveRoom;
        this.biz.mateChangeReadyEvent   -= OnMateChangeReady;
        this.biz.mateChangeAssistEvent  -= OnMateChangeSupport;
        this.biz.roomDestroyEvent       -= OnDestroyRoom;
        this.biz.beginFightEvent        -= OnBeginFight;
        this.biz.cancelFightEvent       -= OnCancelFight;

        if (!this.biz.isLeader)
            this.biz.updateRewardIdEvent -= OnRewardChange;


        // The seat views get their biz and are redisplayed by InitWindowInfo on the next open.
        leader.Dispose();
        mate2.Dispose();
        mate3.Dispose();

        WinMsg.UnregisterMsg(WinMsgType.ReceiveShowChat, ShowChatInfo);

        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    /// <summary>
    /// Switches the chat strip between its two layouts. Short layout: y 24, mask 671×108. Tall
    /// layout: y 0, mask 671×160.
    /// </summary>
    private void BtnExtend_OnClick()
    {
        UGUITool.IgnoreRaycast(btnExtend.gameObject, 0.5f); //防止连点
        if (upArrows.activeSelf)
        {
            downArrows.SetActive(true);
            upArrows.SetActive(false);
            goWorldChatListNew.transform.localPosition = goWorldChatListNew.transform.localPosition.SetY(0); //下移到遮罩框以内
            // The taller mask lets more chat lines show.
            goChatMaskNew.sizeDelta = new Vector2(671f, 160f);
        }
        else
        {
            UpChatShow();
        }
    }

    /// <summary>
    /// Puts the strip back into the short layout. It runs on init and every time a hidden strip
    /// reappears, so each new burst of messages starts short.
    /// </summary>
    private void UpChatShow()
    {
        upArrows.SetActive(true);
        downArrows.SetActive(false);
        goWorldChatListNew.transform.localPosition = goWorldChatListNew.transform.localPosition.SetY(24f); //上移，显示收缩按钮
        goChatMaskNew.sizeDelta = new Vector2(671f, 108f);
    }

    /// <summary>
    /// Cancels any pending hide timer, resets the layout and keeps the strip hidden until the first
    /// message arrives. StopCoroutine with a string only stops coroutines that were started with
    /// that string, which is why ShowChatInfo uses the string form.
    /// </summary>
    private void InitChatShow()
    {
        this.StopCoroutine("HideChatInfo");
        UpChatShow();
        this.goChatMaskNew.gameObject.SetActive(false);
    }

    IEnumerator HideChatInfo()
    {
        yield return new WaitForSeconds(chatShowTime);
        // Runs only if no newer message restarted the timer before it finished.
        this.goChatMaskNew.gameObject.SetActive(false);
    }

    /// <summary>
    /// Expects a ChatData in _objs[0]. It reshows a hidden strip, appends a line in the form
    /// "prefix :content", and restarts the hide timer. Example: with chatShowTime 5, messages at 0
    /// s and 1 s keep the strip visible until about 6 s.
    /// </summary>
    void ShowChatInfo(params object[] _objs)
    {
        ChatData chatData = _objs[0] as ChatData;
        if (!goChatMaskNew.gameObject.activeSelf)
        {
            UpChatShow();
            goChatMaskNew.gameObject.SetActive(true);
        }

        string sPrefix = StringUtil.GetChatPrefix(chatData.chatType, chatData.PlayerName);
        // A voice message shows a localized placeholder instead of its content.
        string sContent = chatData.specialType != ChatSpecialType.Voice ? chatData.ChatContent : GameMessage.GetLang("VoiceMsg");
        goChatLayout.AddContent(chatData, StringUtil.StringBuild(sPrefix, " :", sContent));
        // Stopping before starting keeps only one hide timer running, counted from the latest
        // message.
        this.StopCoroutine("HideChatInfo");
        this.StartCoroutine("HideChatInfo");
    }

    /// <summary>
    /// 请求聊天接口
    /// </summary>
    void BtnChatOnClick()
    {
        // Reads the world channel first. The chat window only opens from the callback, and only on
        // success.
        IChatData chatData = Singleton<PersistentMgr>.Instance.GetInterface<IChatData>();
        chatData.ChatReadWorldChannel(RequestChatInfoCallBack);
    }

    void RequestChatInfoCallBack(bool _isOk)
    {
        if (_isOk)
        {
            ChatModel chatM = Singleton<PersistentMgr>.Instance.GetInterface<ChatModel>();
            // The chat type is set to room chat before the window opens.
            chatM.SetChatType(ChatType.RoomChat); //设置聊天类型为房间聊天

            ChatWinBiz winBiz = new ChatWinBiz(false);
            Singleton<UIWindowController>.Instance.OpenWindow(typeof(WorldChatWin).Name, winBiz);
        }
    }

    void BackToLast()
    {
        // The leader sees the dissolve-team text and a member sees the exit-team text, but both
        // send the same leave request. Only the second callback acts; the first one does nothing.
        GameMessage.ConfirmCancelBox(GameMessage.GetLang(this.biz.isLeader ? "BossRaid2DissolveTeam" : "BossRaid2ExitTeam"), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"),
            () => {}, 
            () =>
            {
                this.biz.RequestLeaveRoom(RequestLeaveRoomCallBack);
            });
    }

    void Setting()
    {
        // Each open gets a fresh settings biz.
        BossChallengeSettingBiz settingBiz = new BossChallengeSettingBiz();
        Singleton<UIWindowController>.Instance.OpenWindow(typeof(BossChallengeSettingWin).Name, settingBiz);
    }

    void InviteMate()
    {
        // Both invite buttons use this method. The invite window only opens once the invitee list
        // request succeeds.
        this.biz.RequestInviteeList(true, false, RequestInviteeListCallBack);
    }

    void KickMate2()
    {
        // Kick is asked to confirm and then targets slot 2. Its callback is empty, so the seat
        // update has to come from the biz's events.
        GameMessage.ConfirmCancelBox(GameMessage.GetLang("BossRaid2KickMenber"), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"),
            () => {},
            () =>
            {
                this.biz.RequestKickMate(2, KickMate2CallBack);
            });
    }

    void KickMate3()
    {
        GameMessage.ConfirmCancelBox(GameMessage.GetLang("BossRaid2KickMenber"), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"),
            () => {},
            () =>
            {
                this.biz.RequestKickMate(3, KickMate3CallBack);
            });
    }

    void EditBattleTeam()
    {
        // The global dungeon type is set before the team editor opens. Once that window opens,
        // this room window closes, which runs OnPreClose.
        Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.BossInvade;
        TeamEditBiz teamBiz = new TeamEditBiz(true, EDungeonType.BossInvade, EDungeonTeamType.Attacker, TeamEditType.BossInvade);

        Singleton<UIWindowController>.Instance.OpenWindow(typeof(TeamEditWin).Name, teamBiz,
            (win) =>
            {
                Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);
            });
    }

    void SwitchReady()
    {
        // Requests the opposite of the current ready flag. The button label changes only when
        // OnMateChangeReady runs.
        BossChallengeTeammate myTeam = this.biz.GetMyTeammate();
        this.biz.RequestSetReady(!myTeam.ready);
    }

    void SwitchAssist()
    {
        // Requests the opposite of the current assist flag. The checkmark follows it in
        // OnMateChangeSupport.
        BossChallengeTeammate myTeam = this.biz.GetMyTeammate();
        this.biz.RequestSetAssist(!myTeam.assist);
    }

    void BeginFight()
    {
        int error;
        // A local check runs before any request is sent. On failure, the error code goes to
        // ProcessBeginFightError.
        if (this.biz.TestBeginFight(out error))
            this.biz.RequestFight(BeginFightCallBack);
        else
            ProcessBeginFightError(error);
    }

    #region 请求回调
    void KickMate2CallBack(bool _ok)
    {
    }
    void KickMate3CallBack(bool _ok)
    {
    }

    /// <summary>
    /// On success, the room window is replaced by the hall window. On failure, the room window
    /// stays open unchanged.
    /// </summary>
    void RequestLeaveRoomCallBack(bool _ok)
    {
        if (_ok)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);

            BossChallengeHallBiz hallBiz = new BossChallengeHallBiz();
            Singleton<UIWindowController>.Instance.OpenWindow(typeof(BossChallengeHallWin).Name, hallBiz);
        }
    }


    /// <summary>
    /// Opens the invite window with a fresh biz, but only if the invitee list request succeeded.
    /// </summary>
    void RequestInviteeListCallBack(bool _ok)
    {
        if (_ok)
        {
            BossChallengeInviteBiz inviteBiz = new BossChallengeInviteBiz();
            Singleton<UIWindowController>.Instance.OpenWindow(typeof(BossChallengeInviteWin).Name, inviteBiz);
        }
    }

    void BeginFightCallBack(bool _ok)
    {
    }

    #endregion

    #region 初始化信息

    /// <summary>
    /// Builds the whole view from the biz. The name skill_editable holds isLeader. Example: a
    /// leader with only slot 2 filled sees both invite buttons, sees kick only on slot 2, and sees
    /// no assist toggle or reward.
    /// </summary>
    void InitWindowInfo()
    {
        bool skill_editable = this.biz.isLeader;

        // 设置设置按钮
        btnInvite2.gameObject.SetActive(skill_editable);
        btnInvite3.gameObject.SetActive(skill_editable);
        btnKickMate2.gameObject.SetActive(skill_editable && this.biz.TeammateExists(2));
        btnKickMate3.gameObject.SetActive(skill_editable && this.biz.TeammateExists(3));
        btnFightOrReady.gameObject.SetActive(true);
        btnAssistSwitch.gameObject.SetActive(!skill_editable);
        btnSetting.gameObject.SetActive(skill_editable);

        // For members, this visibility is narrowed again just below to require rewardId > 0.
        assistReward.gameObject.SetActive(!skill_editable);

        if (!skill_editable)
        {
            assistReward.gameObject.SetActive(this.biz.rewardId > 0);
            if (this.biz.rewardId > 0)
            {
                // The reward is looked up as bounty id → reward id, and the slot shows the first
                // item at its minimum count. OnRewardChange repeats the same steps.
                RefBossRaidBounty bountyEntity = RefBossRaidBounty.GetRefData(this.biz.rewardId);
                RefReward rewardEntity = RefReward.GetRefData(bountyEntity.rewardId);
                assistReward.Init(rewardEntity.ItemList[0], rewardEntity.ItemCountMinList[0]).ShowCountAlways(true).ShowToolTip(false);
            }
        }

        // 关系加成信息显示
        this.RefreshRelationShip();

        // The boss is looked up by both id and level. The name comes from the boss's actor entry.
        RefbossRaid bossEntity  = RefbossRaid.GetRefData(biz.bossId, biz.bossLevel);
        RefActor actorEntity    = RefActor.GetRefData(bossEntity.actorId);

        // 显示BOSS等级和名字
        txtBossName.text        = GameMessage.GetLang(actorEntity.Name);
        txtBossLevel.text       = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), this.biz.bossLevel);

        // 设置开战/准备按钮文字
        txtFightOrReady.text    = skill_editable ? GameMessage.GetLang("$Win_TeamEdit_02") : GameMessage.GetLang("$Win_BossInvadePrepare_01");

        // 初始化组队成员信息
        this.leader.biz = this.biz;
        this.mate2.biz = this.biz;
        this.mate3.biz = this.biz;
        this.leader.DisplayTeammate();
        this.mate2.DisplayTeammate();
        this.mate3.DisplayTeammate();

        // 显示准备与助战状态
        BossChallengeTeammate teammate = new BossChallengeTeammate();
        // The out value replaces the new instance. An empty slot hides both of its markers.
        if (this.biz.TryGetTeammate(2, out teammate))
        {
            goReadyState2.SetActive(teammate.ready);
            goAssistState2.SetActive(teammate.assist);
        }
        else
        {
            goReadyState2.SetActive(false);
            goAssistState2.SetActive(false);
        }

        if (this.biz.TryGetTeammate(3, out teammate))
        {
            goReadyState3.SetActive(teammate.ready);
            goAssistState3.SetActive(teammate.assist);
        }
        else
        {
            goReadyState3.SetActive(false);
            goAssistState3.SetActive(false);
        }

        teammate = this.biz.GetMyTeammate();
        // The checkmark shows this player's own assist flag.
        imgAssistMask.gameObject.SetActive(teammate.assist);
    }

    /// <summary>
    /// Only slots 2 and 3 have ready markers, so any other slot skips the switch. A member's label
    /// is recomputed from their own ready flag whichever slot changed.
    /// </summary>
    void OnMateChangeReady(int _slot)
    {
        BossChallengeTeammate teammate = new BossChallengeTeammate();
        if (this.biz.TryGetTeammate(_slot, out teammate))
        {
            switch (_slot)
            {
            case 2:
                goReadyState2.SetActive(teammate.ready);
                break;
            case 3:
                goReadyState3.SetActive(teammate.ready);
                break;
            }
        }
        if (!this.biz.isLeader)
        {
            teammate = this.biz.GetMyTeammate();
            this.txtFightOrReady.text = !teammate.ready ? GameMessage.GetLang("$Win_BossInvadePrepare_01") : GameMessage.GetLang("$Win_BossInvadePrepare_02");
        }
    }

    /// <summary>
    /// Updates the assist marker for slot 2 or 3. The player's own checkmark is refreshed from
    /// their own flag on every call.
    /// </summary>
    void OnMateChangeSupport(int _slot)
    {
        BossChallengeTeammate teammate = new BossChallengeTeammate();
        if (this.biz.TryGetTeammate(_slot, out teammate))
        {
            switch (_slot)
            {
            case 2:
                goAssistState2.SetActive(teammate.assist);
                break;
            case 3:
                goAssistState3.SetActive(teammate.assist);
                break;
            }
        }
        teammate = this.biz.GetMyTeammate();
        imgAssistMask.gameObject.SetActive(teammate.assist);
    }

    /// <summary>
    /// Both kick buttons are recomputed because either seat may now be filled. Relation bonuses are
    /// refreshed, and the new mate's name is shown in a tip.
    /// </summary>
    void OnAddRoom(int _slot)
    {
        btnKickMate2.gameObject.SetActive(this.biz.isLeader && this.biz.TeammateExists(2));
        btnKickMate3.gameObject.SetActive(this.biz.isLeader && this.biz.TeammateExists(3));

        this.RefreshRelationShip();

        BossChallengeTeammate teammate = new BossChallengeTeammate();
        if (this.biz.TryGetTeammate(_slot, out teammate))
        {
            GameMessage.TipsMessage(string.Format(GameMessage.GetLang("BossInvadeTeammateEnterTeam"), teammate.name), 200f);
        }

    }

    /// <summary>
    /// Clears the leaving slot's markers. The own assist checkmark is cleared on every leave,
    /// whichever slot left.
    /// </summary>
    void OnLeaveRoom(int _slot)
    {
        btnKickMate2.gameObject.SetActive(this.biz.isLeader && this.biz.TeammateExists(2));
        btnKickMate3.gameObject.SetActive(this.biz.isLeader && this.biz.TeammateExists(3));

        this.RefreshRelationShip();

        if (_slot == 2)
        {
            goAssistState2.SetActive(false);
            goReadyState2.SetActive(false);
        }
        if (_slot == 3)
        {
            goAssistState3.SetActive(false);
            goReadyState3.SetActive(false);
        }
        this.imgAssistMask.gameObject.SetActive(false);

        // The player's own slot leaving means this player was removed, so the room is swapped for
        // the hall.
        if (_slot == this.biz.mySlot)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BossKickTeammateNotify"), 200f);

            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);

            BossChallengeHallBiz hallBiz = new BossChallengeHallBiz();
            Singleton<UIWindowController>.Instance.OpenWindow(typeof(BossChallengeHallWin).Name, hallBiz);
        }
    }

    void OnDestroyRoom()
    {
        // Only the confirm callback returns to the hall. The other callback is null.
        GameMessage.ConfirmCancelBox(GameMessage.GetLang("BossInvadeTeamDestroyNotify"), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), null,
            () =>
            {
                Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);

                BossChallengeHallBiz hallBiz = new BossChallengeHallBiz();
                Singleton<UIWindowController>.Instance.OpenWindow(typeof(BossChallengeHallWin).Name, hallBiz);
            });
    }

    void OnBeginFight()
    {
    }

    void OnCancelFight()
    {
    }

    /// <summary>
    /// Shows or hides the reward slot using the same lookup as InitWindowInfo. The tip appears on
    /// every change, including when rewardId drops to 0.
    /// </summary>
    void OnRewardChange()
    {
        assistReward.gameObject.SetActive(this.biz.rewardId > 0);
        if (this.biz.rewardId > 0)
        {
            RefBossRaidBounty bountyEntity = RefBossRaidBounty.GetRefData(this.biz.rewardId);
            RefReward rewardEntity = RefReward.GetRefData(bountyEntity.rewardId);
            assistReward.Init(rewardEntity.ItemList[0], rewardEntity.ItemCountMinList[0]).ShowCountAlways(true).ShowToolTip(false);
        }
        GameMessage.TipsMessage(GameMessage.GetLang("BossRaid2ChangeBounty"), 200f);
    }

    /// <summary>
    /// Shows each bonus as white when such a mate is in the room and gray otherwise. It is called
    /// on init, join and leave.
    /// </summary>
    void RefreshRelationShip()
    {
        bool exist_guild_mate = this.biz.ExistGuildment();
        bool exist_friend_mate = this.biz.ExistFriend();

        this.txtGuildRelation.color = exist_guild_mate ? Constant.CatColorWhite : Constant.CatColorGray;
        this.txtFriendRelation.color = exist_friend_mate ? Constant.CatColorWhite : Constant.CatColorGray;
        this.imgGuildRelation.SetGray(!exist_guild_mate);
        this.imgFriendRelation.SetGray(!exist_friend_mate);
    }

    void ProcessBeginFightError(int _error)
    {
        // Code 1 is only logged and code 2 shows the not-ready tip. Any other code does nothing.
        switch (_error)
        {
        case 1:
            // 自己不是队长，用不着遇到这个情况
            CatDebugger.Log("你不是队长！");
            break;
        case 2:
            GameMessage.TipsMessage(GameMessage.GetLang("BossRaid2NotReady"), 200f);
            break;
        }
    }

    void ShowRelationTip()
    {
        this.goRelationTip.SetActive(true);
    }

    void HideRelationTip()
    {
        this.goRelationTip.SetActive(false);
    }


    #endregion

    #region IEscapeClickHandler implementation

    /// <summary>
    /// Acts only while the window is fully opened, and runs the same confirm flow as the back
    /// button. Returns true only in that case.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (this.windowState == WindowState.Opened)
        {
            BackToLast();
            return true;
        }

        return false;
    }

    #endregion
}

/*
 * Shows a guild's summary panel (icon, name, id, level and experience, member count against the
 * level's cap, announcement, fund and skill-badge counts), its member list, and a popup menu of
 * actions on one chosen member. All data comes from a GuildBaseInfoBiz cast from windowBiz. The
 * window subscribes to its events and to two WinMsg messages when opened, and removes them all
 * before closing. The nested PlayerOperationMenu shares that biz and uses biz.operationPlayerId as
 * the selected member, resetting it to 0 when it closes. The code needs OnInitGUI to find the
 * controls, then AddSubscribe to assign biz and fill the UI, and only then OnAfterOpen to wire
 * listeners that call into biz.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class GuildBaseInfoWin : UIBaseWindow, IEscapeClickHandler
{
    private Image imgGuildIcon;
    private Text txtGuildName;
    private Text txtGuildId;
    private Text txtGuildLevel;
    private Text txtGuildExp;
    private Text txtMemberCount;
    private Text txtAnnouncement;
    private Text txtGuildMoneyCount;
    private Text txtGuildSkillBadge;
    /// <summary>
    /// The two resource ImageActions show their tooltip objects while pressed and hide them on
    /// release, through the Show/Hide callbacks registered in OnAfterOpen.
    /// </summary>
    private ImageAction imageActionGuildMoney;
    private ImageAction imageActionSkillBadge;
    private Button btnBuySkillBadge;
    private GameObject guildMoneyToolTip;
    private GameObject skillBadgeToolTip;
    private GameObject goContributionToolTip;
    private ImageAction imgActionContribution;
    private Button btnManager;
    private Button btnExitGuild;
    private Button btnClose;

    /// <summary>
    /// A plain object rather than a component; it is bound to the Go_PlayerMenu hierarchy in
    /// OnInitGUI but gets its biz only later, in AddSubscribe.
    /// </summary>
    private PlayerOperationMenu playerOperationMenu;
    private GuildMemberScrollRect guildMemberScrollRect;

    /// <summary>
    /// Null until AddSubscribe casts windowBiz, so every method that reads biz depends on
    /// AddSubscribe having run first.
    /// </summary>
    private GuildBaseInfoBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        imgGuildIcon = gameObject.GetChildControl<Image>("Go_GuildInfo/Go_GuildIcon/Img_Icon");

        txtGuildName = gameObject.GetChildControl<Text>("Go_GuildInfo/Go_GuildBaseInfo/Go_Name/Txt_Name");
        txtGuildId = gameObject.GetChildControl<Text>("Go_GuildInfo/Go_GuildBaseInfo/Go_Id/Txt_Name");
        txtGuildLevel = gameObject.GetChildControl<Text>("Go_GuildInfo/Go_GuildBaseInfo/Go_Level/Txt_Level");
        txtGuildExp = gameObject.GetChildControl<Text>("Go_GuildInfo/Go_GuildBaseInfo/Go_Exp/Txt_Exp");
        txtMemberCount = gameObject.GetChildControl<Text>("Go_GuildInfo/Go_GuildBaseInfo/Go_Number/Txt_LevelLimit");
        txtAnnouncement = gameObject.GetChildControl<Text>("Go_GuildInfo/Go_Announcement/Txt_Declaration");

        // transform.Find returns null for a missing path, so reading .gameObject here throws if
        // the prefab hierarchy is renamed.
        goContributionToolTip = transform.Find("Go_MemberList/Go_Header/Go_Contribution/Go_Tooltip").gameObject;
        imgActionContribution = gameObject.GetChildControl<ImageAction>("Go_MemberList/Go_Header/Go_Contribution");

        btnManager = gameObject.GetChildControl<Button>("Go_GuildInfo/Btn_Edit");
        btnExitGuild = gameObject.GetChildControl<Button>("Go_GuildInfo/Btn_Quit");
        btnClose = gameObject.GetChildControl<Button>("Btn_Close");

        guildMemberScrollRect = gameObject.GetChildControl<GuildMemberScrollRect>("Go_MemberList/Go_MemberList");

        // Controls are bound now because the hierarchy exists at init, while button listeners are
        // added in Init once biz is known.
        playerOperationMenu = new PlayerOperationMenu();
        playerOperationMenu.BindController(transform.Find("Go_PlayerMenu").gameObject);

        txtGuildMoneyCount = UGUITool.GetChildControl<Text>(gameObject, "Go_Resource/Go_GuildMoney/Txt_Count");
        txtGuildSkillBadge = UGUITool.GetChildControl<Text>(gameObject, "Go_Resource/Go_GuildSkillBadge/Txt_Count");
        imageActionGuildMoney = UGUITool.GetChildControl<ImageAction>(gameObject, "Go_Resource/Go_GuildMoney/Btn_Info");
        imageActionSkillBadge = UGUITool.GetChildControl<ImageAction>(gameObject, "Go_Resource/Go_GuildSkillBadge/Btn_Info");
        btnBuySkillBadge = UGUITool.GetChildControl<Button>(gameObject, "Go_Resource/Go_GuildSkillBadge/Btn_Buy");

        guildMoneyToolTip = transform.Find("Go_Resource/Go_GuildMoney/Go_Tooltip").gameObject;
        skillBadgeToolTip = transform.Find("Go_Resource/Go_GuildSkillBadge/Go_Tooltip").gameObject;
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // Starts hidden on every open; after that it is visible only while the contribution header
        // is held down (see OnAfterOpen).
        goContributionToolTip.SetActive(false);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // The cast throws InvalidCastException if the window was opened with a biz of another
        // type.
        biz = (GuildBaseInfoBiz)windowBiz;

        // Must follow the cast, since InitInfo reads biz; the menu's Init ends by calling Close,
        // which hides the menu and writes 0 into biz.operationPlayerId.
        InitInfo();
        playerOperationMenu.Init(biz, this);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        btnManager.onClick.AddListener(BtnManagement_OnClick);
        btnExitGuild.onClick.AddListener(BtnExit_OnClick);
        btnClose.onClick.AddListener(BtnClose_OnClick);
        btnBuySkillBadge.onClick.AddListener(BtnBuySkillBadge_OnClick);

        // Press shows the contribution tooltip and release hides it; the resource tooltips below
        // use the same pattern with 0.2f instead of 0f as the first argument.
        imgActionContribution.SetPressEvent(0f, () => { goContributionToolTip.SetActive(true); }, () => { goContributionToolTip.SetActive(false); });

        // Name and icon changes both redraw the whole base-info block, which also rewrites the
        // fund and skill-badge counts.
        biz.GuildNameChangedEvent += RefreshGuildBaseInfo;
        biz.GuildIconChangedEvent += RefreshGuildBaseInfo;
        biz.GuildNoticeChangedEvent += RefreshGuildAnno;
        // A job-name change redraws the whole member list, since each row can show a job title.
        biz.GuildJobNameChangeEvent += RefreshGuildMember;
        biz.DemisePresidentEvent += OnDemisePresident;
        // Raised when a member is chosen; OnOperatePlayer turns it into an opened operation menu.
        biz.SetOperatePlayerEvent += OnOperatePlayer;
        biz.ImpeachRefreshEvent += ImpeachRefresh;
        imageActionGuildMoney.SetPressEvent(0.2f, ShowGuildMoneyTip, HideGuildMoneyTip);
        imageActionSkillBadge.SetPressEvent(0.2f, ShowSkillBadgeTip, HideSkillBadgeTip);

        // The handlers ignore the message arguments and re-read the current value from biz.
        WinMsg.RegisterMsg(WinMsgType.GuildSkillBadgeChange, GuildSkillBadgeChange);
        WinMsg.RegisterMsg(WinMsgType.GuildMoneyChange, GuildMoneyChange);
    }

    public bool OnEscapeClick()
    {
        // Consumes the escape press only while fully opened; returning false leaves it unhandled.
        if (windowState == WindowState.Opened)
        {
            GuildNavigationWin.CloseGuildInfoWin();
            return true;
        }
        else
        {
            return false;
        }
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        // Mirrors every registration from OnAfterOpen; a C# delegate added twice is invoked twice,
        // so a subscription without a matching removal here would fire repeatedly after reopening.
        WinMsg.UnregisterMsg(WinMsgType.GuildSkillBadgeChange, GuildSkillBadgeChange);
        WinMsg.UnregisterMsg(WinMsgType.GuildMoneyChange, GuildMoneyChange);

        btnManager.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();
        btnExitGuild.onClick.RemoveAllListeners();
        imgActionContribution.RemovePressEvent();
        btnBuySkillBadge.onClick.RemoveAllListeners();

        biz.GuildNameChangedEvent -= RefreshGuildBaseInfo;
        biz.GuildIconChangedEvent -= RefreshGuildBaseInfo;
        biz.GuildNoticeChangedEvent -= RefreshGuildAnno;
        biz.GuildJobNameChangeEvent -= RefreshGuildMember;
        biz.DemisePresidentEvent -= OnDemisePresident;
        biz.SetOperatePlayerEvent -= OnOperatePlayer;
        biz.ImpeachRefreshEvent -= ImpeachRefresh;
        // Dispose removes the menu listeners that Init added during AddSubscribe and hides the
        // menu.
        playerOperationMenu.Dispose();
        guildMemberScrollRect.Dispose();
        imageActionGuildMoney.RemovePressEvent();
        imageActionSkillBadge.RemovePressEvent();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    #region Callbacks
    private void GuildSkillBadgeChange(params object[] _objs)
    {
        // Same text as RefreshGuildBaseInfo writes, so both paths stay consistent.
        txtGuildSkillBadge.text = biz.SkillMedal.ToString();
    }

    private void GuildMoneyChange(params object[] _objs)
    {
        txtGuildMoneyCount.text = biz.GuildFund.ToString();
    }

    private void ShowGuildMoneyTip()
    {
        guildMoneyToolTip.SetActive(true);
    }

    private void HideGuildMoneyTip()
    {
        guildMoneyToolTip.SetActive(false);
    }

    private void ShowSkillBadgeTip()
    {
        skillBadgeToolTip.SetActive(true);
    }

    private void HideSkillBadgeTip()
    {
        skillBadgeToolTip.SetActive(false);
    }

    private void BtnBuySkillBadge_OnClick()
    {
        // InitUpgradeWin is called on the same biz instance that is then handed to the exchange
        // window.
        biz.InitUpgradeWin();
        Singleton<UIWindowController>.Instance.OpenWindow("GuildItemExchangeWin", biz);
    }

    private void BtnManagement_OnClick()
    {
        // A fresh GuildManagementHingeBiz is created on every click, so that window shares no
        // state with this one.
        Singleton<UIWindowController>.Instance.OpenWindow("GuildManagementHingeWin", new GuildManagementHingeBiz());
    }

    private void BtnExit_OnClick()
    {
        // Requests leaving with the player's own member id; the outcome arrives asynchronously in
        // ExitGuildCallBack.
        biz.RequestExitGuild(biz.myGuildMemberInfo.PlayerId, ExitGuildCallBack);
    }

    private void BtnClose_OnClick()
    {
        GuildNavigationWin.CloseGuildInfoWin();
    }

    private void ExitGuildCallBack(bool _ok)
    {
        if (_ok == true)
        {
            // In the main city only the guild windows are closed; from any other stage the game
            // returns to the main stage instead.
            if (Singleton<StageMgr>.Instance.GameScene == GameStage.MainCity)
            {
                Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
                Singleton<UIWindowController>.Instance.CloseWindow("GuildNavigationWin", true);
            }
            else
            {
                CatGame.Instance.EnterMainStage();
            }
        }
        else
        {
            // On failure the window stays open and a short tip is shown.
            GameMessage.TipsMessage("退出公会失败", 200f, 1f);
        }
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// 初始化公会信息
    /// </summary>
    private void InitInfo()
    {
        // Manage and exit buttons are exclusive: managers see manage but not exit, everyone else
        // the reverse; only the President sees the badge purchase button.
        btnManager.gameObject.SetActive(biz.IsManager());
        btnExitGuild.gameObject.SetActive(!biz.IsManager());
        btnBuySkillBadge.gameObject.SetActive(biz.myGuildMemberInfo.Job == GuildJob.President);

        // Full first fill; later changes are driven by the biz events subscribed in OnAfterOpen.
        RefreshGuildBaseInfo();
        RefreshGuildAnno();
        RefreshGuildMember();
    }

    /// <summary>
    /// 刷新公会基本信息
    /// </summary>
    private void RefreshGuildBaseInfo()
    {
        RefGuildLevel refGuildLevel = null;
        // At or past GuildMaxLevel both labels read the localized "Max" and the max-level row
        // supplies the member cap, so a level above the table never looks up a missing row.
        if (biz.guildLevel >= Singleton<GeneralDefine>.Instance.GuildMaxLevel)
        {
            refGuildLevel = RefGuildLevel.GetRefData(Singleton<GeneralDefine>.Instance.GuildMaxLevel);
            txtGuildLevel.text = GameMessage.GetLang("Max");
            txtGuildExp.text = GameMessage.GetLang("Max");
        }
        else
        {
            refGuildLevel = RefGuildLevel.GetRefData(biz.guildLevel);
            txtGuildLevel.text = biz.guildLevel.ToString();
            // Below the cap experience shows as current over the row's threshold, e.g. guildExp
            // 350 with a row exp of 500 gives "350/500".
            txtGuildExp.text = StringUtil.StringBuild(biz.guildExp, "/", refGuildLevel.exp);
        }

        RefIcon.SetSprite(imgGuildIcon, biz.guildIcon);
        txtGuildName.text = biz.guildName;
        txtGuildId.text = biz.guildId.ToString();
        // The cap comes from whichever row was chosen above, e.g. 18 members with maxMember 30
        // gives "18/30".
        txtMemberCount.text = StringUtil.StringBuild(biz.GetGuildMemberCount(), "/", refGuildLevel.maxMember);
        txtGuildMoneyCount.text = biz.GuildFund.ToString();
        txtGuildSkillBadge.text = biz.SkillMedal.ToString();
    }

    /// <summary>
    ///  刷新公会公告
    /// </summary>
    private void RefreshGuildAnno()
    {
        // A null or empty notice falls back to localized default text, so the label is never
        // blank.
        txtAnnouncement.text = (biz.guildNotice != null && biz.guildNotice.Length != 0) ? biz.guildNotice : GameMessage.GetLang("$Win_GuildBaseInfo_17");
    }

    /// <summary>
    ///  刷新公会成员列表
    /// </summary>
    private void RefreshGuildMember()
    {
        // Passes the biz and the complete current member list every time; there is no incremental
        // update.
        guildMemberScrollRect.RefreshContent(biz, biz.GetGuildMemberList());
    }

    /// <summary>
    /// 操作玩家
    /// </summary>
    private void OnOperatePlayer()
    {
        int operationPlayerId = biz.operationPlayerId;
        // Both sides are resolved through biz: the local player by CharacterMgr's id and the
        // target by the selected id; the pair of jobs decides which operations are offered.
        GuildMember mineInfo = biz.GetGuildMember(Singleton<CharacterMgr>.Instance.PlayerId.Value);
        GuildMember memberInfo = biz.GetGuildMember(operationPlayerId);
        List<GuildMemberOperation> functionList = GuildBaseInfoBiz.GetMemberOperationFunctionList(mineInfo.Job, memberInfo.Job, false);
        playerOperationMenu.Open(functionList);
    }

    /// <summary>
    /// 会长转让
    /// </summary>
    private void OnDemisePresident()
    {
        // Transferring the presidency changes the local player's own job, so the role-dependent
        // buttons are recomputed and the list redrawn to show the new jobs.
        btnManager.gameObject.SetActive(biz.IsManager());
        btnBuySkillBadge.gameObject.SetActive(biz.myGuildMemberInfo.Job == GuildJob.President);
        RefreshGuildMember();
    }

    /// <summary>
    /// 弹劾成功
    /// </summary>
    private void ImpeachRefresh()
    {
        // Applies the same button visibility rules as InitInfo after the local player's role may
        // have changed; the member list is left as is.
        btnManager.gameObject.SetActive(biz.IsManager());
        btnExitGuild.gameObject.SetActive(!biz.IsManager());
        btnBuySkillBadge.gameObject.SetActive(biz.myGuildMemberInfo.Job == GuildJob.President);
    }
    #endregion

    /// <summary>
    /// 成员操作菜单
    /// </summary>
    public class PlayerOperationMenu
    {
        /// <summary>
        /// Root object of the menu; showing or hiding it is how Open and Close toggle the whole
        /// popup.
        /// </summary>
        private GameObject parent;
        private RectTransform rectMenu;
        private Button btnClose;

        private Button btnAddFriend;
        private Button btnKickOut;
        private Button btnDemise;
        private Button btnSetViceLeader;
        private Button btnSetElite;
        private Button btnSetNormal;

        private bool interactable;

        private GuildBaseInfoWin win;
        private GuildBaseInfoBiz biz;

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            // The "as" cast yields null if Go_OperationMenu lacks a RectTransform; CalShowPos then
            // fails when the menu opens.
            rectMenu = parent.transform.Find("Go_OperationMenu") as RectTransform;
            btnClose = parent.GetChildControl<Button>("Btn_Close");

            btnAddFriend = parent.GetChildControl<Button>("Go_OperationMenu/Btn_AddFriend");
            btnKickOut = parent.GetChildControl<Button>("Go_OperationMenu/Btn_KickOut");
            btnDemise = parent.GetChildControl<Button>("Go_OperationMenu/Btn_Demise");
            btnSetViceLeader = parent.GetChildControl<Button>("Go_OperationMenu/Btn_SetViceLeader");
            btnSetElite = parent.GetChildControl<Button>("Go_OperationMenu/Btn_SetElite");
            btnSetNormal = parent.GetChildControl<Button>("Go_OperationMenu/Btn_Normal");
        }

        public void Init(GuildBaseInfoBiz _biz, GuildBaseInfoWin _win)
        {
            biz = _biz;
            win = _win;
            btnClose.onClick.AddListener(BtnClose_OnClick);
            btnAddFriend.onClick.AddListener(BtnAddFriend_OnClick);
            btnKickOut.onClick.AddListener(BtnKickOut_OnClick);
            btnDemise.onClick.AddListener(BtnDemise_OnClick);
            btnSetViceLeader.onClick.AddListener(BtnSetViceLeader_OnClick);
            btnSetElite.onClick.AddListener(BtnSetElite_OnClick);
            btnSetNormal.onClick.AddListener(BtnSetNormal_OnClick);
            // Ends hidden with no selected member.
            Close();
        }

        public void Dispose()
        {
            btnClose.onClick.RemoveAllListeners();
            btnAddFriend.onClick.RemoveAllListeners();
            btnKickOut.onClick.RemoveAllListeners();
            btnDemise.onClick.RemoveAllListeners();
            btnSetViceLeader.onClick.RemoveAllListeners();
            btnSetElite.onClick.RemoveAllListeners();
            btnSetNormal.onClick.RemoveAllListeners();
            // Unlike Close, this leaves biz.operationPlayerId unchanged.
            parent.SetActiveEx(false);
            interactable = false;
        }

        public void Open(List<GuildMemberOperation> _functionList)
        {
            parent.SetActiveEx(true);
            interactable = true;
            // Each button is shown only if its operation is in the list; e.g. a list of AddFriend
            // and KickOut leaves just those two visible.
            btnAddFriend.gameObject.SetActive(_functionList.Contains(GuildMemberOperation.AddFriend));
            btnKickOut.gameObject.SetActive(_functionList.Contains(GuildMemberOperation.KickOut));
            btnDemise.gameObject.SetActive(_functionList.Contains(GuildMemberOperation.Demise));
            btnSetViceLeader.gameObject.SetActive(_functionList.Contains(GuildMemberOperation.AppointVicePresident));
            btnSetElite.gameObject.SetActive(_functionList.Contains(GuildMemberOperation.AppointElite));
            btnSetNormal.gameObject.SetActive(_functionList.Contains(GuildMemberOperation.AppointNormal));
            // Placed at the current pointer position, which is where the member was pressed.
            CalShowPos(Input.mousePosition, rectMenu);
        }

        public void Close()
        {
            parent.SetActiveEx(false);
            interactable = false;
            // Clears the selection so that 0 means no member is selected.
            biz.operationPlayerId = 0;
        }

        #region Callbacks

        private void BtnClose_OnClick()
        {
            Close();
        }

        private void BtnAddFriend_OnClick()
        {
            // The id is read at click time, before any Close can reset it.
            int playerId = biz.operationPlayerId;
            biz.RequestAddFriend(playerId, AddFriendCallBack);
        }

        private void BtnKickOut_OnClick()
        {
            int playerId = biz.operationPlayerId;
            // Copying the id into a local means the confirmed request still targets the right
            // member even if Close later resets biz.operationPlayerId; only the second callback
            // sends the request, while the first does nothing.
            GameMessage.ConfirmCancelBox(GameMessage.GetLang("GuildKickOut"), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), () => { }, () => { biz.RequestKickMember(playerId, KickOutCallBack); });
        }

        private void BtnDemise_OnClick()
        {
            int playerId = biz.operationPlayerId;
            // The prompt is formatted with the localized name of the job being granted.
            GameMessage.ConfirmCancelBox(GameMessage.GetLang("GuildSetJob", biz.GetGuildJobName(GuildJob.President)), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), () => { }, () => { biz.RequestDemisePresident(playerId, DemiseCallBack); });
        }

        private void BtnSetViceLeader_OnClick()
        {
            int playerId = biz.operationPlayerId;
            GameMessage.ConfirmCancelBox(GameMessage.GetLang("GuildSetJob", biz.GetGuildJobName(GuildJob.VicePresident)), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), () => { }, () => { biz.RequestAppointJob(playerId, GuildJob.VicePresident, SetViceLeaderCallBack); });
        }

        private void BtnSetElite_OnClick()
        {
            int playerId = biz.operationPlayerId;
            GuildMember guildMember = biz.GetGuildMember(playerId);
            GameMessage.ConfirmCancelBox(GameMessage.GetLang("GuildSetJob", biz.GetGuildJobName(GuildJob.Elite)), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), () => { }, () => { biz.RequestAppointJob(playerId, GuildJob.Elite, SetEliteCallBack); });
        }

        private void BtnSetNormal_OnClick()
        {
            int playerId = biz.operationPlayerId;
            GuildMember guildMember = biz.GetGuildMember(playerId);
            GameMessage.ConfirmCancelBox(GameMessage.GetLang("GuildSetJob", biz.GetGuildJobName(GuildJob.Normal)), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), () => { }, () => { biz.RequestAppointJob(playerId, GuildJob.Normal, SetNormalCallBack); });
        }

        /// <summary>
        /// On failure every callback leaves the menu open so the player can retry or close it.
        /// </summary>
        private void AddFriendCallBack(bool _ok)
        {
            if (_ok == true)
            {
                Close();
            }
        }

        /// <summary>
        /// The only callback that also redraws the window's member list directly, since the removed
        /// member must leave the list.
        /// </summary>
        private void KickOutCallBack(bool _ok)
        {
            if (_ok == true)
            {
                Close();
                win.RefreshGuildMember();
            }
        }

        private void DemiseCallBack(bool _ok)
        {
            if (_ok == true)
            {
                Close();
            }
        }

        private void SetViceLeaderCallBack(bool _ok)
        {
            if (_ok == true)
            {
                Close();
            }
        }

        private void SetEliteCallBack(bool _ok)
        {
            if (_ok == true)
            {
                Close();
            }
        }

        private void SetNormalCallBack(bool _ok)
        {
           if (_ok == true)
            {
                Close();
            }
        }


        #endregion

        #region Tool
        /// <summary>
        /// Positions the menu next to the press without spilling off screen. The press is converted
        /// to viewport coordinates (0 to 1), and the menu's size as a fraction of the reference
        /// sizes defines edge bands: the full relative height at the top, half of it at the bottom,
        /// and half the relative width on each side. For example, a 540-high menu gives relativeH
        /// 0.5, so a press at viewport y 0.6 falls in the top band and offY is -270, dropping the
        /// menu half its height below the press.
        /// </summary>
        private void CalShowPos(Vector3 _pressScreenPos, RectTransform _rectT)
        {
            //Win界面基于1080x1920分辨率进行设计
            float standardH = 1080;
            float standardW = 1920;

            float relativeH = _rectT.rect.height / standardH;
            float relativeW = _rectT.rect.width / standardW;

            Vector3 screenPos = CameraManager.UGUICamera.ScreenToViewportPoint(_pressScreenPos);
            float offX, offY;
            // Corners are tested before plain edges, so a press near both the top and the left
            // takes the combined offset.
            if (screenPos.y > 1 - relativeH && screenPos.x < relativeW * 0.5f)
            {
                // Up Left
                offX = _rectT.rect.width * 0.5f;
                offY = -_rectT.rect.height * 0.5f;
            }
            else if (screenPos.y > 1 - relativeH && screenPos.x > 1 - relativeW * 0.5f)
            {
                // Up Right
                offX = -_rectT.rect.width * 0.5f;
                offY = -_rectT.rect.height * 0.5f;
            }
            else if (screenPos.y < relativeH * 0.5f && screenPos.x < relativeW * 0.5f)
            {
                // Down Left
                offX = _rectT.rect.width * 0.5f;
                offY = _rectT.rect.height * 0.5f;
            }
            else if (screenPos.y < relativeH * 0.5f && screenPos.x > 1 - relativeW * 0.5f)
            {
                // Down Right
                offX = -_rectT.rect.width * 0.5f;
                offY = _rectT.rect.height * 0.5f;
            }
            else if (screenPos.y > 1 - relativeH)
            {
                // Up
                offX = 0;
                offY = -_rectT.rect.height * 0.5f;
            }
            else if (screenPos.y < relativeH * 0.5f)
            {
                // Down
                offX = _rectT.rect.width * 0.5f;
                offY = _rectT.rect.height * 0.5f;
            }
            else if (screenPos.x < relativeW * 0.5f)
            {
                // Left
                offX = _rectT.rect.width * 0.5f;
                offY = 0;
            }
            else if (screenPos.x > 1 - relativeW * 0.5f)
            {
                // Right
                offX = -_rectT.rect.width * 0.5f;
                offY = 0;
            }
            else
            {
                // Away from every edge the menu opens to the right of the press, the same as the
                // Left case.
                offX = _rectT.rect.width * 0.5f;
                offY = 0;
            }

            // First centres the menu on the press in world space, then shifts it locally by the
            // chosen offset, and subtracts the current local z so the menu sits at local z 0.
            _rectT.position = CameraManager.UGUICamera.ViewportToWorldPoint(screenPos);
            _rectT.localPosition += new Vector3(offX, offY, -_rectT.localPosition.z);
        }
        #endregion
    }
}

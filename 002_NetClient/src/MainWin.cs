/*
 * Runs the main screen HUD. It caches the screen's child widgets, wires their buttons, and keeps
 * the badges, quest tip, chat ticker, activity menu and world boss entry in step with character
 * and model state. OnInitGUI looks up the controls once and loads the world boss windows from
 * config. OnPreOpen hides the area-specific elements and may query the challenge schedules.
 * AddSubscribe hooks reactive values and model events and shows the elements for the current area.
 * OnAfterOpen adds click listeners and event handlers, and OnPreClose removes them. guildModel,
 * the schedule arrays and the red-point flags are shared between these steps and the GameTimer
 * callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

// 类说明 ：主界面
public class MainWin : UIBaseWindow
{
    /// <summary>The name the window controller knows this window by.</summary>
    public const string WinName = "MainWin";

    /// <summary>
    /// A plain helper object that drives the Go_QuestTip widget. BindController must run before any
    /// other member, because each of them dereferences the cached objects. The state chosen by
    /// SetState decides which window a click opens.
    /// </summary>
    public class QuestIndicator
    {
        public enum QuestIndicatorState
        {
            None,
            Quest,
            Achievement
        }

        /// <summary>
        /// Written by SetState and read by BtnOpen_OnClick. While it is None, a click does nothing.
        /// </summary>
        private QuestIndicatorState state = QuestIndicatorState.None;

        private GameObject goIndicator;

        private Text txtTip;
        private Button btnOpen;

        private Animator animator;

        private bool isQuest = false;

        /// <summary>
        /// _parent is the Go_QuestTip object itself, so every lookup starts under it with a
        /// Go_QuestTip/ prefix. The Animator and the text and button references are cached here for
        /// later calls.
        /// </summary>
        public void BindController(GameObject _parent)
        {
            goIndicator = _parent;

            animator = goIndicator.transform.Find("Go_QuestTip").GetComponent<Animator>();

            txtTip = UGUITool.GetChildControl<Text>(goIndicator, "Go_QuestTip/Text");
            btnOpen = UGUITool.GetChildControl<Button>(goIndicator, "Go_QuestTip/Img_Bg");
        }

        /// <summary>
        /// The listener is removed before it is re-added, so repeated calls still leave exactly one
        /// handler on btnOpen.
        /// </summary>
        public void SetActive(bool _value)
        {
            goIndicator.SetActive(_value);

            btnOpen.onClick.RemoveAllListeners();
            btnOpen.onClick.AddListener(BtnOpen_OnClick);
        }

        /// <summary>
        /// Only Quest and Achievement set a localized label. None leaves txt empty, which clears
        /// the label on screen.
        /// </summary>
        public void SetState(QuestIndicatorState _state)
        {
            state = _state;
            string txt = string.Empty;
            switch (_state)
            {
                case QuestIndicatorState.Quest:
                    {
                        txt = GameMessage.GetLang("Quest");
                    }
                    break;
                case QuestIndicatorState.Achievement:
                    {
                        txt = GameMessage.GetLang("Achievement");
                    }
                    break;
            }

            txtTip.text = txt;
        }

        /// <summary>
        /// The root is activated before Play, so the Animator below it is active when the Open
        /// state is requested.
        /// </summary>
        public void UnFlod()
        {
            goIndicator.SetActive(true);
            animator.Play("Open");
        }

        /// <summary>
        /// The object stays active here. Only the Close animation state is requested.
        /// </summary>
        public void Flod()
        {
            goIndicator.SetActive(true);
            animator.Play("Close");
        }

        private void BtnOpen_OnClick()
        {
            switch (state)
            {
                case QuestIndicatorState.Quest:
                    OpenQuestWin();
                    break;
                case QuestIndicatorState.Achievement:
                    OpenAchievementWin();
                    break;
            }
        }

        /// <summary>
        /// Closes every window first and opens QuestWin with ViewType.None. This is the same path
        /// as the menu's BtnMission_OnClick.
        /// </summary>
        private void OpenQuestWin()
        {
            Singleton<UIWindowController>.Instance.CloseAllWindow();
            QuestBiz questBiz = new QuestBiz(QuestBiz.ViewType.None);
            Singleton<UIWindowController>.Instance.OpenWindow("QuestWin", questBiz);
        }

        private void OpenAchievementWin()
        {
            // The gate needs function-open entry 42 to report open and the team level to reach its
            // TeamLevelNeed. Otherwise the FunctionOpenLevelLimit text is formatted with the
            // required level, for example 20 fills "{0}" with 20, and shown as a tip.
            RefFunctionOpen refInfo = RefFunctionOpen.GetRefData(42);
            // Level Limit
            if (RefFunctionOpen.IsFunctionOpen(42) && Singleton<CharacterMgr>.Instance.TeamLevel.Value >= refInfo.TeamLevelNeed)
            {
                Singleton<UIWindowController>.Instance.CloseAllWindow();
                AchievementBiz biz = new AchievementBiz();
                Singleton<UIWindowController>.Instance.OpenWindow("AchievementWin", biz);
            }
            else
            {
                string message = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), refInfo.TeamLevelNeed);
                GameMessage.TipsMessage(message);
            }
        }
    }

    /// <summary>
    /// Shows Btn_Invite while the boss challenge model holds any invitations. BindController must
    /// come first. Init subscribes to the model's events and Dispose removes them; MainWin calls
    /// these from OnAfterOpen and OnPreClose.
    /// </summary>
    public class BossInvadePanel
    {
        private GameObject parent;

        private Button btnInvite;

        /// <summary>
        /// Fetched from PersistentMgr on every access, so no model reference is kept between calls.
        /// </summary>
        private BossChallengeModel model { get { return Singleton<PersistentMgr>.Instance.GetInterface<BossChallengeModel>(); } }

        public void Init()
        {
            // Brings the button in line with invitations that already exist before any event
            // arrives. The argument is not read; only the invitation count matters.
            SwitchInvitationButton(1);

            model.inviteJoinEvent += SwitchInvitationButton;
            model.removeInvitationEvent += OnRemoveInvitation;
        }

        /// <summary>
        /// Hides the button, clears its listener, unhooks both model events and stops the looping
        /// effect. Init must have subscribed the same two handlers for the -= to match.
        /// </summary>
        public void Dispose()
        {
            btnInvite.gameObject.SetActive(false);
            btnInvite.onClick.RemoveAllListeners();

            model.inviteJoinEvent -= SwitchInvitationButton;
            model.removeInvitationEvent -= OnRemoveInvitation;

            Singleton<SFXPlay>.Instance.Stop(btnInvite.gameObject, "E_Win_BossInvadeOverview_1");
        }

        public void BindController(GameObject _parent)
        {
            parent = _parent;

            btnInvite = parent.GetChildControl<Button>("Btn_Invite");
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        /// <summary>
        /// The invitation total decides everything, whatever id arrives. For example, a total of 2
        /// shows the button, rebinds one click handler, and stops then restarts the looping effect
        /// so it does not stack. A total of 0 hides the button, clears the handler and stops the
        /// effect.
        /// </summary>
        private void SwitchInvitationButton(int _playerId)
        {
            int total = model.GetAllInvitations().Count;
            bool active = total > 0;

            btnInvite.gameObject.SetActive(active);

            if (active)
            {
                btnInvite.onClick.RemoveAllListeners();
                btnInvite.onClick.AddListener(BtnInvitation_OnClick);

                Singleton<SFXPlay>.Instance.Stop(btnInvite.gameObject, "E_Win_BossInvadeOverview_1");
                Singleton<SFXPlay>.Instance.Play(btnInvite.gameObject, "E_Win_BossInvadeOverview_1", 1.0f, true);
            }
            else
            {
                btnInvite.onClick.RemoveAllListeners();
                Singleton<SFXPlay>.Instance.Stop(btnInvite.gameObject, "E_Win_BossInvadeOverview_1");
            }
        }

        /// <summary>
        /// Acts only when the list has become empty. While invitations remain, the listener and the
        /// effect started by SwitchInvitationButton keep running.
        /// </summary>
        private void OnRemoveInvitation(int _playerId)
        {
            int total = model.GetAllInvitations().Count;
            bool active = total > 0;

            btnInvite.gameObject.SetActive(active);

            if (!active)
            {
                btnInvite.onClick.RemoveAllListeners();
                Singleton<SFXPlay>.Instance.Stop(btnInvite.gameObject, "E_Win_BossInvadeOverview_1");
            }
        }

        /// <summary>
        /// Opens the invitation list window on top, without closing other windows.
        /// </summary>
        private void BtnInvitation_OnClick()
        {
            BossChallengeInvitationListBiz biz = new BossChallengeInvitationListBiz();
            Singleton<UIWindowController>.Instance.OpenWindow("BossInvadeInvitationWin", biz);
        }
    }

    private GameObject goTeamInfo;
    private Button btnTeamHead;
    private Button btnVIP;
    private Image imgTeamHeadIcon;
    private Image imgTeamHeadFrame;
    private Text txtPlayerName;
    private Text txtPlayerLevel;
    private Text txtVipLevel;
    private Text txtCombatPower;
    private GameObject goMenu;
    private PopupList ppMenu;
    private Button btnHero;
    private Button btnBackpack;
    private Button btnMission;
    private Button btnFriend;
    private Button btnAchievement;
    private Button btnToAirShip;
    private Button btnToWorld;
    private Button btnWorldBoss2;
    private Button btnPowerUp;
    private Button btnChallenge;
    private Button btnGuild;
    private Button btnGlobalDungeon;
    private Button btnActivityOnline;
    private Text txtActivityOnlineCountDown;
    private Button btnActivityMenu;
    private Image imgActivityMenuPlus;
    private Image imgActivityMenuMinus;
    private Image imgActivityMenuRedPoint;
    private Image imgActivityOnlineRedPoint;
    private GameObject goActivity;
    private Button btnMyslefUgcBase;
    private GameObject btnMyslefUgcBasePointer;
    private SecretaryRemindEntrance secretaryRemindEntrance;
    private Image imgRedPointMenu;
    private Image imgRedPointHero;
    private Image imgRedPointChallengeMenu;
    private Image imgRedPointBackpack;
    private Image imgRedPointQuest;
    private Image imgRedPointAchievement;
    private Image imgRedPointFriend;
    private Image imgRedPointOpenService;
    private Image imgGuildRedPoint;
    private Image imgsecretaryRemindRedPoint;
    private GameObject goStageDifficultySelect;
    private GameObject normalEffect;
    private GameObject eliteEffect;
    private Button btnNormal;
    private Button btnElite;
    private GameObject goStageReward;
    private Button btnStageReward;
    private Text txtStageReward;
    private GameObject stageRewardRedPoint;
    private Button btnExtend;
    private GameObject upArrows;
    private GameObject downArrows;
    private GameObject goWorldChatListNew;
    private RectTransform goChatMaskNew;
    private NewChatWinListShow goChatLayout;
    private Button btnChat;
    private Text txtChannel;
    private GameObject goUserCenter;
    private Button btnUserCenter;
    private Button btnFBShare;
    private Button btnActivityHall;
    private GameObject activityHallRedPoint;
    private VipShopRedpoint vipShopRedpoint;
    private QuestGuidePanel questGuidePanel;
    private QuestIndicator questIndicator;
    private BossInvadePanel bossInvadePanel;
    /// <summary>
    /// This class only clears it. When it is true and no guide, story window or notice window is in
    /// the way, OnAfterOpen opens ActivityFlashSalesWin once.
    /// </summary>
    public static bool isOpenActivityFlashSalesWin;
    private Animator starRewardAnimator;

    /// <summary>
    /// Holds four seconds-of-day bounds from the worldBossOpenTimeRange config, as two windows: [0]
    /// to [1] and [2] to [3]. SetWorldBossTimeRange fills it, and Update reads it every frame.
    /// </summary>
    int[] worldBossTimeArray = new int[4];
    /// <summary>
    /// Start and end pairs in seconds of the day, parsed from the server's challenge schedule. Each
    /// array stays null until DailyPlayChallengeInfoCallBack2 fills it, and only then is its timer
    /// callback added.
    /// </summary>
    int[] worldBossTimeArrayByRedPopint;
    int[] duelistTimeArrayByRedPopint;
    int[] tangledWarfareTimeArrayByRedPopint;

    /// <summary>
    /// The count parsed after ';' in the world boss schedule. At 0 or below, the world boss part of
    /// the challenge badge is skipped.
    /// </summary>
    int worldBossTimes = 0;
    /// <summary>
    /// One flag per schedule. Each timer callback rewrites its own flag and ORs it with the other
    /// two, so one challenge badge reflects all three.
    /// </summary>
    bool isWorldBossNeedShowRedPoint = false;
    bool isDuelistNeedShowRedPoint = false;
    bool isTangledWarfareShowRedPoint = false;
    /// <summary>
    /// Converts client time to seconds since midnight; for example, 13:05:30 gives 13*3600 + 5*60 +
    /// 30 = 47130. The world boss button is visible only when the team level meets entry 73 and the
    /// time lies strictly inside one of the two configured windows.
    /// </summary>
    protected override void Update()
    {
        System.DateTime curTime = TimeUtil.GetCurrentTimeByClient();
        int curTimePoint = curTime.Hour * 3600 + TimeUtil.GetCurrentTimeByClient().Minute * 60 + TimeUtil.GetCurrentTimeByClient().Second;
        RefFunctionOpen refInfoWorldBoss = RefFunctionOpen.GetRefData(73);
        bool isWorldBoss = curTimePoint > worldBossTimeArray[0] && curTimePoint < worldBossTimeArray[1]
            || curTimePoint > worldBossTimeArray[2] && curTimePoint < worldBossTimeArray[3];
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value >= refInfoWorldBoss.TeamLevelNeed && isWorldBoss)
        {
            btnWorldBoss2.gameObject.SetActive(true);
            // The effect is created only on the first frame it is missing. Later hiding of the
            // button leaves it in place, and OnPreClose destroys it.
            if (worldBossBtnEffect == null)
            {
                worldBossBtnEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(btnWorldBoss2.gameObject, "E_Win_BossInvadeOverview_1", 1.0f, true, winInfo.windowType, 1999);
            }
        }
        else
        {
            btnWorldBoss2.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Runs once to cache every widget by its hierarchy path, so these paths must match the prefab.
    /// transform.Find returns null for a path that does not exist, and the .gameObject that follows
    /// then throws.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        goTeamInfo = transform.Find("Go_TeamInfo").gameObject;
        txtPlayerName = goTeamInfo.GetChildControl<Text>("Go_PlayerName/Txt_PlayerName");
        txtPlayerLevel = goTeamInfo.GetChildControl<Text>("Go_PlayerLevel/Txt_PlayerLevel");
        btnTeamHead = goTeamInfo.GetChildControl<Button>("Btn_HeadIcon");
        // The frame image is the Image on the same Btn_HeadIcon object that carries the button.
        imgTeamHeadFrame = goTeamInfo.GetChildControl<Image>("Btn_HeadIcon");
        imgTeamHeadIcon = goTeamInfo.GetChildControl<Image>("Btn_HeadIcon/Img_HeadIconMask/Img_HeadIcon");
        btnVIP = goTeamInfo.GetChildControl<Button>("Btn_VIP");
        txtVipLevel = goTeamInfo.GetChildControl<Text>("Btn_VIP/Text");

        txtCombatPower = goTeamInfo.GetChildControl<Text>("Go_Power/Txt_Num");


        goMenu = transform.Find("Go_Menu").gameObject;
        ppMenu = gameObject.GetChildControl<PopupList>("Go_Menu");
        btnHero = goMenu.GetChildControl<Button>("Msk_DisplayArea/Grid/Btn_Hero");
        btnBackpack = goMenu.GetChildControl<Button>("Msk_DisplayArea/Grid/Btn_Backpack");
        btnMission = goMenu.GetChildControl<Button>("Msk_DisplayArea/Grid/Btn_Mission");
        btnFriend = goMenu.GetChildControl<Button>("Msk_DisplayArea/Grid/Btn_Friend");
        imgRedPointFriend = btnFriend.gameObject.GetChildControl<Image>("Img_RedPoint");
        btnAchievement = goMenu.GetChildControl<Button>("Msk_DisplayArea/Grid/Btn_Achievement");


        btnPowerUp = this.GetChildControl<Button>("Go_TeamInfo/Go_Power");
        btnToAirShip = this.GetChildControl<Button>("Go_ConvertButton/Btn_ToAirShip");
        btnToWorld = this.GetChildControl<Button>("Go_ConvertButton/Btn_ToWord");
        btnChallenge = this.GetChildControl<Button>("Go_Entrance/Btn_Challenge");
        btnGuild = this.GetChildControl<Button>("Go_Entrance/Btn_Guild");

        btnActivityOnline = this.GetChildControl<Button>("Go_ActivityMask/Go_ActivityList/Btn_ActivityOnline");
        txtActivityOnlineCountDown = this.GetChildControl<Text>("Go_ActivityMask/Go_ActivityList/Btn_ActivityOnline/Text");
        btnActivityMenu = this.GetChildControl<Button>("Btn_Menu");
        imgActivityMenuPlus = this.GetChildControl<Image>("Btn_Menu/Img_Plus");
        imgActivityMenuMinus = this.GetChildControl<Image>("Btn_Menu/Img_Minus");
        imgActivityMenuRedPoint = this.GetChildControl<Image>("Btn_Menu/Img_RedPoint");

        // The activity list starts expanded, with the minus icon showing and the plus icon hidden.
        // This matches isActivityMenuRetractState starting as false.
        imgActivityMenuPlus.gameObject.SetActive(false);
        imgActivityMenuMinus.gameObject.SetActive(true);

        imgActivityOnlineRedPoint = this.GetChildControl<Image>("Go_ActivityMask/Go_ActivityList/Btn_ActivityOnline/Img_RedPoint");  // R

        vipShopRedpoint = this.GetChildControl<VipShopRedpoint>("Go_ActivityMask/Go_ActivityList/Btn_VipShop/Img_RedPoint"); // #TabShopR

        imgGuildRedPoint = this.GetChildControl<Image>("Go_Entrance/Btn_Guild/Img_RedPoint");
        imgRedPointChallengeMenu = this.GetChildControl<Image>("Go_Entrance/Btn_Challenge/Img_RedPoint");
        imgRedPointMenu = goMenu.GetChildControl<Image>("Img_RedPoint");
        imgRedPointHero = goMenu.GetChildControl<Image>("Msk_DisplayArea/Grid/Btn_Hero/Img_RedPoint");
        imgRedPointBackpack = goMenu.GetChildControl<Image>("Msk_DisplayArea/Grid/Btn_Backpack/Img_RedPoint");
        imgRedPointQuest = goMenu.GetChildControl<Image>("Msk_DisplayArea/Grid/Btn_Mission/Img_RedPoint");
        imgRedPointAchievement = goMenu.GetChildControl<Image>("Msk_DisplayArea/Grid/Btn_Achievement/Img_RedPoint");
        imgRedPointOpenService = this.GetChildControl<Image>("Go_ActivityMask/Go_ActivityList/Btn_ActivityOpenService/Img_RedPoint");

        goActivity = transform.Find("Go_ActivityMask/Go_ActivityList").gameObject;

        // The Lua calls in OnNotice, OnFirstRecharge, OnOpenServiceSwitch and OnTriggeredDiscount
        // address this object by this.name, so the name is fixed here.
        this.name = "MainWin";
        UGUITool.AddMissingComponent<LuaFramework.LuaBehaviour>(gameObject);

        btnMyslefUgcBase = this.GetChildControl<Button>("Btn_FocuseOnCastle");
        btnMyslefUgcBasePointer = btnMyslefUgcBase.transform.Find("Go_Pointer").gameObject;

        btnWorldBoss2 = this.GetChildControl<Button>("Go_WorldBoss/Btn_WorldBoss");

        goStageDifficultySelect = transform.Find("Go_StageDifficultySelect").gameObject;
        normalEffect = goStageDifficultySelect.transform.Find("Go_Pointer/Go_Normal").gameObject;
        eliteEffect = goStageDifficultySelect.transform.Find("Go_Pointer/Go_Hard").gameObject;

        btnNormal = goStageDifficultySelect.GetChildControl<Button>("Go_Pointer/Btn_Normal");
        btnElite = goStageDifficultySelect.GetChildControl<Button>("Go_Pointer/Btn_Elite");

        goStageReward = transform.Find("Go_StarReward").gameObject;
        starRewardAnimator = goStageReward.GetChildControl<Animator>("Img_Icon");
        btnStageReward = this.GetChildControl<Button>("Go_StarReward/Btn_Reward");
        txtStageReward = this.GetChildControl<Text>("Go_StarReward/Go_Star/Txt_Num");
        stageRewardRedPoint = goStageReward.transform.Find("Img_RedPoint").gameObject;

        btnChat = this.GetChildControl<Button>("Btn_Chat");

        goUserCenter = transform.Find("Go_UserCenter").gameObject;
        btnUserCenter = goUserCenter.GetChildControl<Button>("Btn_UserCenter");

        btnFBShare = this.GetChildControl<Button>("Go_ActivityMask/Go_ActivityList/Btn_Share");

        btnActivityHall = this.GetChildControl<Button>("Btn_ActivityHall");
        activityHallRedPoint = transform.Find("Btn_ActivityHall/Img_RedPoint").gameObject;

        // Both nested helpers and the guide panel are created and bound here. AddSubscribe and
        // OnAfterOpen call into them later.
        questGuidePanel = transform.Find("Go_MainQuestIntro").AddMissingComponent<QuestGuidePanel>();
        questGuidePanel.BindController();

        questIndicator = new QuestIndicator();
        questIndicator.BindController(transform.Find("Go_QuestTip").gameObject);

        bossInvadePanel = new BossInvadePanel();
        bossInvadePanel.BindController(transform.Find("Go_BossInvade").gameObject);

        btnExtend = this.GetChildControl<Button>("Go_ChatMask/Go_WorldChatListNew/Go_Extend/Btn_Extend");
        goChatMaskNew = this.GetChildControl<RectTransform>("Go_ChatMask");
        goWorldChatListNew = transform.Find("Go_ChatMask/Go_WorldChatListNew").gameObject;
        goChatLayout = this.GetChildControl<NewChatWinListShow>("Go_ChatMask/Go_WorldChatListNew/Go_ChatLayout");
        // Img_Btn1 showing means the chat ticker is collapsed, and Img_Btn means it is expanded.
        // BtnExtend_OnClick reads upArrows to tell which state it is in.
        upArrows = btnExtend.transform.Find("Img_Btn1").gameObject;
        downArrows = btnExtend.transform.Find("Img_Btn").gameObject;

        secretaryRemindEntrance = this.GetChildControl<SecretaryRemindEntrance>("Go_TaskReminder");

        // Loading the windows here gives Update valid bounds from the first frame.
        SetWorldBossTimeRange();
    }

    #region OVERRIDE_METHOD
    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        btnFBShare.gameObject.SetActive(true);

        // Clears every area-specific element. SwitchWinElement later shows the ones that fit the
        // current area.
        HideWinElement();

        CheckActivityRedPoint();

        NetClient.ProtoSend dailyPlayChallengeQuerySend = new NetClient.ProtoSend(
            NetClient.OutCodes.DailyPlayChallengeQuery,
            NetClient.MessageType.Request,
            122,
            new NetClient.DailyPlayChallengeQuery(),
            true);
        // Once the challenge button has been clicked, a flag on CharacterMgr records it; the badge
        // is then hidden and no query is sent. Otherwise the same query as
        // RequestDailyPlayChallengeInfo is sent, but its reply goes to
        // DailyPlayChallengeInfoCallBack2, which builds the badge schedules instead of opening a
        // window.
        if (Singleton<CharacterMgr>.Instance.isClickMainWinChallengeButton)
            imgRedPointChallengeMenu.gameObject.SetActive(false);
        else
            NetClient.LogicSession.Instance.Send(dailyPlayChallengeQuerySend, DailyPlayChallengeInfoCallBack2);
    }

    /// <summary>
    /// guildModel is assigned here. OnAfterOpen and OnPreClose dereference it, so this method must
    /// have run before them.
    /// </summary>
    protected override void AddSubscribe()
    {
        this.guildModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();

        // Each reactive subscription's disposable goes into subscribe. Plain events added with +=
        // in this method are removed again in OnPreClose.
        subscribe.Add(Singleton<CharacterMgr>.Instance.TeamHeadIconId.Subscribe(x =>
        {
            OnTeamHeadIconChange(x);
        }));

        subscribe.Add(Singleton<CharacterMgr>.Instance.TeamHeadFrame.Subscribe(x =>
       {
            OnTeamHeadFrameChange(x);
       }));

        subscribe.Add(Singleton<CharacterMgr>.Instance.VipLevel.Subscribe(x =>
            {
                OnVipLevelChange(x);
            }));

        subscribe.Add(Singleton<CharacterMgr>.Instance.TeamLevel.Subscribe(x =>
        {
            txtPlayerLevel.text = string.Format("{0}", x.ToString());
        }));

        // TeamLevel has four subscribers in this method: the level label, the elite selector, the
        // challenge button and the guild button.
        subscribe.Add(Singleton<CharacterMgr>.Instance.TeamLevel.Subscribe(x =>
            {
                IsOpenElite(x);
            }));

        subscribe.Add(Singleton<CharacterMgr>.Instance.TeamName.Subscribe(x =>
        {
            txtPlayerName.text = string.Format("{0}", x);
        }));

        // Folding the menu feeds two handlers. RefreshMenuRedPoint hides the menu badge while the
        // menu is unfolded, and ShowQuestIndicator collapses the tip on unfold and reopens it on
        // fold.
        subscribe.Add(ppMenu.isUnfold.Subscribe(_isFold =>
        {
            RefreshMenuRedPoint();
        }));

        subscribe.Add(this.ppMenu.isUnfold.Subscribe(x =>
        {
            ShowQuestIndicator(x);
        }));

        // The current stage must be a MainStage. With `as`, any other stage gives null, and the
        // member access then throws.
        subscribe.Add(((Singleton<StageMgr>.Instance.Stage as MainStage).HeroRedPoint.HeroListRedPointState).Subscribe(x =>
            {
                RefreshMenuRedPoint();
            }));
        HeroArrayModel heroModel = Singleton<PersistentMgr>.Instance.GetInterface<HeroArrayModel>();
        // Removed in OnPreClose.
        heroModel.redpointChangeEvent += RefreshMenuRedPoint;

        BuildingData starBuildData = Singleton<PersistentMgr>.Instance.GetInterface<MainCityModel>().GetBuildingData(BuildingType.FloatIsland);

        // All three friend sources recompute the single friend badge through
        // RefreshFriendRedPoint.
        subscribe.Add(Singleton<PersistentMgr>.Instance.GetInterface<FriendModel>().AddRequestRedPoint.Subscribe(x =>
            {
                RefreshFriendRedPoint();
            }));
        subscribe.Add(Singleton<PersistentMgr>.Instance.GetInterface<FriendModel>().RecvEnergyRedPoint.Subscribe(x =>
            {
                RefreshFriendRedPoint();
            }));
        subscribe.Add(Singleton<PersistentMgr>.Instance.GetInterface<FriendModel>().RecvInviteRedPoint.Subscribe(x =>
            {
                RefreshFriendRedPoint();
            }));
        subscribe.Add(Singleton<CharacterMgr>.Instance.isRecharge.Subscribe(x =>
        {
            OnFirstRecharge(x);
        }));
        subscribe.Add(Singleton<CharacterMgr>.Instance.OnlineRewardsSwitch.Subscribe(x =>
        {
            OnOnlineRewardsSwitchValueChange(x);
        }));

        subscribe.Add(Singleton<CharacterMgr>.Instance.isShowNotice.Subscribe(x =>
        {
            OnNotice(x);
        }));

        subscribe.Add(Singleton<CharacterMgr>.Instance.OpenServiceFlag.Subscribe(x =>
            {
                OnOpenServiceFlagChange(x);
            }));
        subscribe.Add(Singleton<CharacterMgr>.Instance.OpenServiceSwitch.Subscribe(x =>
        {
            OnOpenServiceSwitch(x);
        }));

        subscribe.Add(Singleton<CharacterMgr>.Instance.TeamLevel.Subscribe(x =>
            {
                OnOpenGamePlayChallengeBtn();
            }));

        subscribe.Add(Singleton<CharacterMgr>.Instance.isTriggeredDiscount.Subscribe(x =>
            {
                OnTriggeredDiscount(x);
            }));

        subscribe.Add(Singleton<CharacterMgr>.Instance.TeamLevel.Subscribe(x =>
            {
                OnOpenGuildBtn();
            }));

        // All five guild sources refresh the single guild badge. The cultivate model's event,
        // added in OnAfterOpen, feeds the same method.
        subscribe.Add(guildModel.joinRequest.Subscribe(x =>
            {
                RefreshGuildRedPoint();
            }));
        subscribe.Add(guildModel.heroShardHelp.Subscribe(x =>
            {
                RefreshGuildRedPoint();
            }));
        subscribe.Add(guildModel.prayExistsBless.Subscribe(x =>
            {
                RefreshGuildRedPoint();
            }));
        subscribe.Add(guildModel.prayExistsBlessReward.Subscribe(x =>
            {
                RefreshGuildRedPoint();
            }));
        subscribe.Add(guildModel.competitionModel.fightStageChage.Subscribe(x =>
            {
                RefreshGuildRedPoint();
            }));

        BtnMyslefUgcBaseIsvisible();
        MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
        // WorldMapBiz can be null, so the handler is attached only when it exists. OnPreClose
        // makes the same check before detaching.
        if (stage.WorldMapBiz != null)
            stage.WorldMapBiz.MyselfBaseInWinEvent += OnMyselfBaseInWinEvent;

        imgRedPointBackpack.gameObject.SetActive(Singleton<BackpackManager>.Instance.redpoint);

        // Applies the layout for the current area now, then follows every area change until
        // OnPreClose unhooks the handler.
        SwitchWinElement(MainStageAreaConverter.CurrentMainStageArea);
        MainStageAreaConverter.AreaConverterEvent += SwitchWinElement;

        InitQuestGuide();

        InitChatShow();

        InitKRSDK();
        
        secretaryRemindEntrance.Register();

        // The read uses a default of 0. HideChatInfo waits this many seconds before hiding the
        // chat ticker.
        chatShowTime = RefGeneral.GetFloatValue("ChatMainWinShowTime", 0);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Every listener added here is removed in OnPreClose with RemoveAllListeners.
        btnNormal.onClick.AddListener(BtnNormal_OnClick);
        btnElite.onClick.AddListener(BtnHard_onClick);
        btnHero.onClick.AddListener(this.BtnHero_OnClick);
        btnBackpack.onClick.AddListener(this.BtnBackpack_OnClick);
        btnMission.onClick.AddListener(this.BtnMission_OnClick);
        btnFriend.onClick.AddListener(this.BtnFriend_OnClick);
        btnAchievement.onClick.AddListener(this.BtnAchievement_OnClick);
        btnTeamHead.onClick.AddListener(this.BtnTeamHead_OnClick);
        btnChat.onClick.AddListener(this.BtnChat_OnClick);
        btnToAirShip.onClick.AddListener(this.BtnWorldToAirship_OnClick);
        btnToWorld.onClick.AddListener(this.BtnToWorldMap_OnClick);
        btnChallenge.onClick.AddListener(this.BtnChallengeList_OnClick);
        btnMyslefUgcBase.onClick.AddListener(this.BtnMyslefUgcBase_OnClick);
        btnVIP.onClick.AddListener(this.BtnVIP_OnClick);
        btnUserCenter.onClick.AddListener(this.BtnUserCenter_onClick);
        btnGuild.onClick.AddListener(this.BtnGuild_OnClick);
        btnWorldBoss2.onClick.AddListener(this.BtnWorldBoss_OnClick);
        // Unity's bool conversion of an object is false for null or destroyed objects, so the
        // listener is added only when this button exists.
        if (btnGlobalDungeon)
            btnGlobalDungeon.onClick.AddListener(this.BtnGlobalDungeon_OnClick);
        btnStageReward.onClick.AddListener(this.BtnStageReward_OnClick);
        
        btnExtend.onClick.AddListener(this.BtnExtend_OnClick);
        
        btnActivityOnline.onClick.AddListener(this.onBtnActivityOnlineClick);
        
        btnActivityMenu.onClick.AddListener(this.onBtnActivityMenuClick);
        btnActivityHall.onClick.AddListener(this.onBtnActivityHallClick);
        btnPowerUp.onClick.AddListener(this.BtnPowerUp_OnClick);
        // Syncs the pointers and music to the current difficulty once, then follows every change
        // through changeTypeEvent.
        OnNormalOrEliteChapter();
        Singleton<DungeonMgr>.Instance.changeTypeEvent += OnNormalOrEliteChapter;
        Singleton<BackpackManager>.Instance.BackpackRedpointEvent += OnBackpackRedpointChange;

        //red point update
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        mainStage.QMsgProcessor.MainLineQuestRefreshEvent += OnQuestRefresh;
        mainStage.QMsgProcessor.DailyQuestRefreshEvent += OnQuestRefresh;
        mainStage.QMsgProcessor.AchievementRefreshEvent += OnAchievementRefresh;
        mainStage.QMsgProcessor.QuestGuideRefreshEvent += OnQuestGuideRefresh;

        vipShopRedpoint.Init();

        bossInvadePanel.Init();
        bossInvadePanel.SetActive(true);

        guildModel.cultivateModel.GuildRedpointUpdateEvent += RefreshGuildRedPoint;

        // Add onEvent
        WinMsg.RegisterMsg(WinMsgType.ReceiveShowChat, ShowChatInfo);
        // Sends the current ActivityController.isRed right after registering, so BubbleState sets
        // the activity hall badge without waiting for the next change.
        WinMsg.RegisterMsg(WinMsgType.IsCreateActivityBubble, BubbleState);
        WinMsg.SendMsg(WinMsgType.IsCreateActivityBubble, new object[] { ActivityController.isRed.Value });

        CheckCombatPowerChange();

        CheckWaitForShowAchievement();
        OnStarRewardRedPointEvent(mainStage);

        // Asks the guide manager to update only when no function guide step is pending.
        if (Singleton<GameGuideManager>.Instance.NextFuncGuideStep == GuideType.None)
        {
            Singleton<GameGuideManager>.Instance.Update(true);
        }

        this.PlayUIEffect();

        // An open notice window clears the flash-sales flag, so the notice takes precedence.
        // Otherwise the sales window opens when no story window is open and no guide is running or
        // pending. Clearing the flag afterwards keeps later opens of this window from showing it
        // again.
        if (Singleton<UIWindowController>.Instance.IsWindowOpened("ActivityNoticeWin"))
        {
            isOpenActivityFlashSalesWin = false;
        }
        if (isOpenActivityFlashSalesWin
            && !Singleton<UIWindowController>.Instance.IsWindowOpened("StoryModeNewWin")
            && !Singleton<GameGuideManager>.Instance.InGuiding
            && Singleton<GameGuideManager>.Instance.NextFuncGuideStep == GuideType.None
            && !Singleton<UIWindowController>.Instance.IsWindowOpened("ActivityNoticeWin"))
        {
            Singleton<UIWindowController>.Instance.OpenWindow("ActivityFlashSalesWin");
            isOpenActivityFlashSalesWin = false;
        }
    }

    protected override void OnPreClose()
    {
        // Closes KoreaSDKWin for the same platform types that InitKRSDK checks.
        UnitKRSDK();

        btnNormal.onClick.RemoveAllListeners();
        btnElite.onClick.RemoveAllListeners();
        btnHero.onClick.RemoveAllListeners();
        btnBackpack.onClick.RemoveAllListeners();
        btnFriend.onClick.RemoveAllListeners();
        btnMission.onClick.RemoveAllListeners();
        btnAchievement.onClick.RemoveAllListeners();
        btnTeamHead.onClick.RemoveAllListeners();
        btnChat.onClick.RemoveAllListeners();
        btnToAirShip.onClick.RemoveAllListeners();
        btnToWorld.onClick.RemoveAllListeners();
        btnChallenge.onClick.RemoveAllListeners();
        btnGuild.onClick.RemoveAllListeners();
        btnActivityMenu.onClick.RemoveAllListeners();
        btnWorldBoss2.onClick.RemoveAllListeners();
        if (btnGlobalDungeon != null)
        {
            btnGlobalDungeon.onClick.RemoveAllListeners();
        }
        btnMyslefUgcBase.onClick.RemoveAllListeners();
        btnVIP.onClick.RemoveAllListeners();
        btnStageReward.onClick.RemoveAllListeners();
        btnExtend.onClick.RemoveAllListeners();
        btnActivityOnline.onClick.RemoveAllListeners();
        btnActivityMenu.onClick.RemoveAllListeners();
        btnActivityHall.onClick.RemoveAllListeners();
        btnPowerUp.onClick.RemoveAllListeners();


        // Stops the looping difficulty effects started by BtnNormal_OnClick and BtnHard_onClick.
        Singleton<SFXPlay>.Instance.Stop(btnNormal.gameObject, "E_UI_HardIcon_02");
        Singleton<SFXPlay>.Instance.Stop(btnNormal.gameObject, "E_UI_HardIcon_04");

        Singleton<SFXPlay>.Instance.Stop(btnElite.gameObject, "E_UI_HardIcon_01");
        Singleton<SFXPlay>.Instance.Stop(btnElite.gameObject, "E_UI_HardIcon_03");

        // Destroys the effect that Update created for the world boss button.
        if (worldBossBtnEffect != null)
            worldBossBtnEffect.gameObject.Destroy();

        Singleton<DungeonMgr>.Instance.changeTypeEvent -= OnNormalOrEliteChapter;

        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (mainStage.WorldMapBiz != null)
            mainStage.WorldMapBiz.MyselfBaseInWinEvent -= OnMyselfBaseInWinEvent;

        Singleton<SFXPlay>.Instance.Stop(btnChallenge.gameObject);

        WinMsg.UnregisterMsg(WinMsgType.ReceiveShowChat, ShowChatInfo);
        Singleton<BackpackManager>.Instance.BackpackRedpointEvent -= OnBackpackRedpointChange;
        //red point update
        mainStage.QMsgProcessor.MainLineQuestRefreshEvent -= OnQuestRefresh;
        mainStage.QMsgProcessor.DailyQuestRefreshEvent -= OnQuestRefresh;
        mainStage.QMsgProcessor.AchievementRefreshEvent -= OnAchievementRefresh;
        mainStage.QMsgProcessor.QuestGuideRefreshEvent -= OnQuestGuideRefresh;

        guildModel.cultivateModel.GuildRedpointUpdateEvent -= RefreshGuildRedPoint;

        HeroArrayModel heroModel = Singleton<PersistentMgr>.Instance.GetInterface<HeroArrayModel>();
        heroModel.redpointChangeEvent -= RefreshMenuRedPoint;

        bossInvadePanel.Dispose();

        vipShopRedpoint.Dispose();

        MainStageAreaConverter.AreaConverterEvent -= SwitchWinElement;

        //Additional Add onEvent
        WinMsg.UnregisterMsg(WinMsgType.IsCreateActivityBubble, BubbleState);

        questGuidePanel.SetActive(false);
        ShowQuestIndicator(false);
        
        secretaryRemindEntrance.UnRegister();
        // The base close runs only after all of this window's own handlers are detached.
        base.OnPreClose();

        // The coroutine was started by name, so it is stopped by name as well.
        StopCoroutine("HideChatInfo");

        // Removes the three schedule callbacks that DailyPlayChallengeInfoCallBack2 added to
        // GameTimer.
        GameTimer.Instance.UpdateCallBack.Del(duelistRedPointUpdate);
        GameTimer.Instance.UpdateCallBack.Del(worldBossRedPointUpdate);
        GameTimer.Instance.UpdateCallBack.Del(tangledWarfareRedPointUpdate);
    }
    #endregion

    /// <summary>
    /// Opens KoreaSDKWin only for the three listed access types, and only when the platform manager
    /// reports either icon.
    /// </summary>
    private void InitKRSDK()
    {
        ThirdPlatformAccessType accessType = Singleton<ThirdPlatformConfig>.Instance.GetThirdPlatformAccessType();
        if (accessType == ThirdPlatformAccessType.KRGoogleCBTForAOS ||
            accessType == ThirdPlatformAccessType.KRGoogleForAOS ||
            accessType == ThirdPlatformAccessType.KRAppStoreForIOS)
        {
            if (Singleton<ThirdPlatformManager>.Instance.IsHaveIcon2() || Singleton<ThirdPlatformManager>.Instance.IsHaveIcon1())
            {
                Singleton<UIWindowController>.Instance.OpenWindow("KoreaSDKWin");
            }
        }
    }

    /// <summary>
    /// On those access types the window is closed whether or not it was opened.
    /// </summary>
    private void UnitKRSDK()
    {
        ThirdPlatformAccessType accessType = Singleton<ThirdPlatformConfig>.Instance.GetThirdPlatformAccessType();
        if (accessType == ThirdPlatformAccessType.KRGoogleCBTForAOS ||
            accessType == ThirdPlatformAccessType.KRGoogleForAOS ||
            accessType == ThirdPlatformAccessType.KRAppStoreForIOS)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("KoreaSDKWin");
        }
    }

    /// <summary>
    /// Looks up Go_Menu lazily, so callers still get the PopupList if they ask before OnInitGUI has
    /// cached it.
    /// </summary>
    public PopupList GetPopupList()
    {
        if (ppMenu == null)
        {
            ppMenu = this.GetChildControl<PopupList>("Go_Menu");
        }
        return ppMenu;
    }

    /// <summary>
    /// Stops any pending hide, resets the ticker to its collapsed layout, and hides it until
    /// ShowChatInfo receives a message.
    /// </summary>
    private void InitChatShow()
    {
        StopCoroutine("HideChatInfo");
        UpChatShow();
        goChatMaskNew.gameObject.SetActive(false);
    }

    private void BtnExtend_OnClick()
    {
        // Calls IgnoreRaycast on the button for 0.5 before the layout is toggled.
        UGUITool.IgnoreRaycast(btnExtend.gameObject, 0.5f);
        if (upArrows.activeSelf)
        {
            downArrows.SetActive(true);
            upArrows.SetActive(false);

            goWorldChatListNew.transform.localPosition = goWorldChatListNew.transform.localPosition.SetY(0);
            // The expanded layout grows the mask from 108 to 160 high and moves the list from y 24
            // to y 0. UpChatShow reverses both changes.
            goChatMaskNew.sizeDelta = new Vector2(671, 160);
        }
        else
        {
            UpChatShow();
        }
    }

    private void onBtnActivityOnlineClick()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("OnlineRewardsWin");
    }

    //是否在收回活动菜单
    private bool isActivityMenuRetractState = false;

    //活动菜单是否在播放伸缩动画
    private bool isActivityMenuRetractIng = false;

    public bool GetIsActivityMenuRetractState()
    {
        return isActivityMenuRetractState;
    }

    /// <summary>
    /// Clicks are ignored while the slide animation runs. The state is flipped before
    /// CheckActivityRedPoint runs, so the menu badge can appear as soon as the list retracts. The
    /// coroutine is then started by name with the new direction.
    /// </summary>
    private void onBtnActivityMenuClick()
    {
        if (isActivityMenuRetractIng)
        {
            return;
        }
        if (isActivityMenuRetractState)
        {
            isActivityMenuRetractState = false;
            CheckActivityRedPoint();
            StartCoroutine("Co_ActivityMenuRetract", false);
        }
        else
        {
            isActivityMenuRetractState = true;
            CheckActivityRedPoint();
            StartCoroutine("Co_ActivityMenuRetract", true);
        }
    }

    private void onBtnActivityHallClick()
    {
        // Sends the Activity command to the Lua side, closes every window other than ActivityWin,
        // and opens ResourceWin.
        LuaFramework.AppFacade.Instance.SendMessageCommand("UIMessage", "Activity", true);
        Singleton<UIWindowController>.Instance.CloseAllOtherWindow("ActivityWin");
        Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
    }

    Vector3 ActivityMenuOriginalPos;

    /// <summary>
    /// Slides the activity list sideways by the width of its active buttons, then swaps the plus
    /// and minus icons. isActivityMenuRetractIng blocks new clicks from start to finish.
    /// </summary>
    private IEnumerator Co_ActivityMenuRetract(bool _isRetract)
    {
        //伸缩时关闭交互
        isActivityMenuRetractIng = true;
        //计算左右间隔的距离
        //btn_series_up_1 在 首个活动按钮下方
        for (int i = 0; i < goActivity.transform.childCount; i++)
        {
            if (goActivity.transform.GetChild(i).gameObject.activeInHierarchy)
            {
                ActivityMenuOriginalPos = goActivity.transform.GetChild(i).transform.position;
                break;
            }
        }
        //end 为最后一个活动界面
        Vector3 end = new Vector3(0, 0, 0);
        // Scans from the last child backward for the rightmost active button. If no child is
        // active, end stays at the origin.
        for (int i = goActivity.transform.childCount - 1; i >= 0; i--)
        {
            if (goActivity.transform.GetChild(i).gameObject.activeInHierarchy)
            {
                end = goActivity.transform.GetChild(i).transform.position;
                break;
            }
        }
        // The width is measured from Btn_Notice to the last active button, plus a margin of 2.2.
        // For example, an end x of 5.0 and a Btn_Notice x of 1.0 give a width of 6.2.
        ActivityMenuOriginalPos = transform.Find("Go_ActivityMask/Go_ActivityList/Btn_Notice").position;
        float width = end.x - ActivityMenuOriginalPos.x + 2.2f;

        float speed = 0.2f;
        // timer runs down from 0.2, so the Lerp factor timer/speed goes from 1 to 0. The list
        // therefore moves from its current position (endPos) toward startPos, which for a retract
        // with width 6.2 lies 6.2 units to the left.
        float timer = speed;

        Vector3 endPos = new Vector3(goActivity.transform.position.x, goActivity.transform.position.y, goActivity.transform.position.z);
        Vector3 startPos;
        if (_isRetract)
        {
            startPos = new Vector3(goActivity.transform.position.x - width, goActivity.transform.position.y, goActivity.transform.position.z);
        }
        else
        {
            startPos = new Vector3(goActivity.transform.position.x + width, goActivity.transform.position.y, goActivity.transform.position.z);
        }

        while (timer > 0)
        {
            goActivity.transform.position = Vector3.Lerp(startPos, endPos, timer / speed);
            timer -= Time.deltaTime;
            yield return null;
        }
        // The last frame can stop short of 0, so the position is snapped exactly to startPos.
        goActivity.transform.position = startPos;

        if (_isRetract)
        {
            imgActivityMenuPlus.gameObject.SetActive(true);
            imgActivityMenuMinus.gameObject.SetActive(false);
        }
        else
        {
            imgActivityMenuPlus.gameObject.SetActive(false);
            imgActivityMenuMinus.gameObject.SetActive(true);
        }
        //伸缩结束后打开交互
        isActivityMenuRetractIng = false;
        yield break;
    }

    /// <summary>
    /// The menu badge shows only while the list is retracted, and only when either source has
    /// something: the open-service switch and flag both true, or online rewards switched on with a
    /// reward ready. For example, a ready online reward with the list expanded still hides the
    /// badge.
    /// </summary>
    private void CheckActivityRedPoint()
    {
        if (Singleton<CharacterMgr>.Instance.OpenServiceSwitch.Value
            && Singleton<CharacterMgr>.Instance.OpenServiceFlag.Value
            && isActivityMenuRetractState)
            imgActivityMenuRedPoint.gameObject.SetActive(true);
        else if (Singleton<CharacterMgr>.Instance.OnlineRewardsSwitch.Value
            && isActivityOnlineCanGetReward
            && isActivityMenuRetractState)
            imgActivityMenuRedPoint.gameObject.SetActive(true);
        else
            imgActivityMenuRedPoint.gameObject.SetActive(false);
    }

    /// <summary>
    /// The collapsed chat layout: mask 108 high, list at y 24, up arrows showing.
    /// </summary>
    private void UpChatShow()
    {
        upArrows.SetActive(true);
        downArrows.SetActive(false);

        goWorldChatListNew.transform.localPosition = goWorldChatListNew.transform.localPosition.SetY(24);
        goChatMaskNew.sizeDelta = new Vector2(671, 108);
    }

    protected override void OnAfterClose()
    {
        HideWinElement();
        base.OnAfterClose();
    }

    /// <summary>
    /// On the airship the call returns without changes. Elsewhere the selector needs the team level
    /// to reach MLToughStageUnlockLevel and the first chapter to be unlocked at Elite. The x
    /// argument is not read; the level is taken from CharacterMgr.
    /// </summary>
    private void IsOpenElite(int x)
    {
        if (MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.AirShip)
        {
            return;
        }

        int min_stage_level = RefGeneral.GetIntValue("MLToughStageUnlockLevel", 0);
        bool isConditionOk = Singleton<CharacterMgr>.Instance.TeamLevel.Value >= min_stage_level;
        bool isElite = false;
        if (isConditionOk)
        {
            ChapterModel chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
            RefFunctionOpen refInfo = RefFunctionOpen.GetRefData(RefGeneral.GetIntValue("EliteOpen", 0));
            isElite = chapterModel.CheckChapterIsUnlock(chapterModel.GetChapterList()[0].ChapterId, ChapterLevelType.Elite);
        }
        // Changes the selector's active state only when it differs from the current one.
        if (goStageDifficultySelect.activeSelf != isElite)
        {
            goStageDifficultySelect.SetActive(isElite);
        }
    }

    private void ClosedChatWin()
    {
        if (Singleton<UIWindowController>.Instance.IsWindowOpened("WorldChatWin"))
        {
            Singleton<UIWindowController>.Instance.CloseWindow("WorldChatWin");
        }
    }

    // Header Button Config
    private void OnTeamHeadIconChange(int _iconKey)
    {
        // An id with no RefActor entry returns early and keeps the previous head icon.
        RefActor refInfo = RefActor.GetRefData(_iconKey);
        if (refInfo == null)
        {
            return;
        }
        RefIcon.SetSprite(imgTeamHeadIcon, refInfo.HeadIcon);
    }

    // Hero
    private void BtnHero_OnClick()
    {
        // Closes every window, opens the hero list, and then pre-creates HeroInfoWin.
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        Singleton<UIWindowController>.Instance.OpenWindow("HeroListWin");
        Singleton<UIWindowController>.Instance.PreCreateWins("HeroInfoWin");
    }
    // Backpack
    private void BtnBackpack_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        Singleton<UIWindowController>.Instance.OpenWindow("BackpackWin");
    }
    // Quest
    private void BtnMission_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        QuestBiz questBiz = new QuestBiz(QuestBiz.ViewType.None);
        Singleton<UIWindowController>.Instance.OpenWindow("QuestWin", questBiz);
    }
    // Achievement
    private void BtnAchievement_OnClick()
    {
        RefFunctionOpen refInfo = RefFunctionOpen.GetRefData(42);
        // Level Limit
        if (RefFunctionOpen.IsFunctionOpen(42) && Singleton<CharacterMgr>.Instance.TeamLevel.Value >= refInfo.TeamLevelNeed)
        {
            Singleton<UIWindowController>.Instance.CloseAllWindow();
            AchievementBiz biz = new AchievementBiz();
            Singleton<UIWindowController>.Instance.OpenWindow("AchievementWin", biz);
        }
        else
        {
            string message = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), refInfo.TeamLevelNeed);
            GameMessage.TipsMessage(message);
        }
    }
    // Friend
    private void BtnFriend_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        FriendModel model = Singleton<PersistentMgr>.Instance.GetInterface<FriendModel>();
        FriendListBiz biz = new FriendListBiz(model, FriendFunctionType.ViewFriend);
        Singleton<UIWindowController>.Instance.OpenWindow("FriendListWin", biz);
    }
    // ConvertAirship
    private void BtnWorldToAirship_OnClick()
    {
        // Closes the world chat window before the area conversion starts.
        ClosedChatWin();
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        mainStage.AreaConverter.ConvertWorldToAirShip();
    }
    // ConverWorldMap
    private void BtnToWorldMap_OnClick()
    {
        ClosedChatWin();
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        mainStage.AreaConverter.ConvertAirShipToWorld();
    }
    // OpenChatList
    private void BtnChat_OnClick()
    {
        IChatData chatData = Singleton<PersistentMgr>.Instance.GetInterface<IChatData>();
        // WorldChatWin opens only if reading the world channel reports success.
        chatData.ChatReadWorldChannel(RequestChatInfoCallBack);
    }
    // OpenChatList Request Call Back
    private void RequestChatInfoCallBack(bool _ok)
    {
        if (_ok)
        {
            ChatWinBiz biz = new ChatWinBiz(true);
            Singleton<UIWindowController>.Instance.OpenWindow("WorldChatWin", biz);
        }
    }

    // #Stage Difficulty Select
    private void BtnNormal_OnClick()
    {
        // Effects restart and the camera moves only when the difficulty actually changes. Clicking
        // the current difficulty just re-sets the same value.
        if (Singleton<DungeonMgr>.Instance.ChallengeDifficulty != ChapterLevelType.Normal)
        {
            Singleton<SFXPlay>.Instance.Stop(btnNormal.gameObject, "E_UI_HardIcon_02");
            Singleton<SFXPlay>.Instance.Stop(btnNormal.gameObject, "E_UI_HardIcon_04");
            Singleton<SFXPlay>.Instance.PlayUIEffect(btnNormal.gameObject, "E_UI_HardIcon_02", 1f, true, winInfo.windowType);
            Singleton<SFXPlay>.Instance.PlayUIEffect(btnNormal.gameObject, "E_UI_HardIcon_04", 1f, true, winInfo.windowType);

            ChapterModel chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
            MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
            bool isGuide = Singleton<GameGuideManager>.Instance.CurGuideStep == GuideType.JingYing;
            // Moves the camera to the newest Normal chapter. During the JingYing guide step the
            // second argument is false.
            stage.WorldMapBiz.SetCameraPosition(chapterModel.GetNewChapterId(ChapterLevelType.Normal), !isGuide);
        }
        Singleton<DungeonMgr>.Instance.ChallengeDifficulty = ChapterLevelType.Normal;
    }

    /// <summary>
    /// Shows the pointer for the current difficulty and hides the other one, changing each only
    /// when needed. Both branches play the same music key; the Elite branch passes false and 1f as
    /// extra arguments.
    /// </summary>
    private void OnNormalOrEliteChapter()
    {
        if (Singleton<DungeonMgr>.Instance.ChallengeDifficulty == ChapterLevelType.Normal)
        {
            if (!normalEffect.gameObject.activeSelf)
            {
                normalEffect.gameObject.SetActive(true);
            }
            if (eliteEffect.gameObject.activeSelf)
            {
                eliteEffect.gameObject.SetActive(false);
            }
            SoundManager.Instance.PlayMusic(RefMusic.GetStringValue("music_adventure"));
        }
        else if (Singleton<DungeonMgr>.Instance.ChallengeDifficulty == ChapterLevelType.Elite)
        {
            if (normalEffect.gameObject.activeSelf)
            {
                normalEffect.gameObject.SetActive(false);
            }
            if (!eliteEffect.gameObject.activeSelf)
            {
                eliteEffect.gameObject.SetActive(true);
            }
            SoundManager.Instance.PlayMusic(RefMusic.GetStringValue("music_adventure"), false, 1f);
        }
    }

    /// <summary>
    /// The Elite counterpart of BtnNormal_OnClick. It uses the two Elite effects and the newest
    /// Elite chapter.
    /// </summary>
    private void BtnHard_onClick()
    {
        if (Singleton<DungeonMgr>.Instance.ChallengeDifficulty != ChapterLevelType.Elite)
        {
            Singleton<SFXPlay>.Instance.Stop(btnElite.gameObject, "E_UI_HardIcon_01");
            Singleton<SFXPlay>.Instance.Stop(btnElite.gameObject, "E_UI_HardIcon_03");
            Singleton<SFXPlay>.Instance.PlayUIEffect(btnElite.gameObject, "E_UI_HardIcon_01", 1f, true, winInfo.windowType);
            Singleton<SFXPlay>.Instance.PlayUIEffect(btnElite.gameObject, "E_UI_HardIcon_03", 1f, true, winInfo.windowType);

            ChapterModel chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
            MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
            bool isGuide = Singleton<GameGuideManager>.Instance.CurGuideStep == GuideType.JingYing;
            stage.WorldMapBiz.SetCameraPosition(chapterModel.GetNewChapterId(ChapterLevelType.Elite), !isGuide);
        }
        Singleton<DungeonMgr>.Instance.ChallengeDifficulty = ChapterLevelType.Elite;
    }

    private void BtnTeamHead_OnClick()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("CharacterInfoWin");
    }

    private void BtnPowerUp_OnClick()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("PowerUpWin");
    }

    /// <summary>
    /// Sends the FirstRecharge UI command to the Lua side with a null payload.
    /// </summary>
    private void BtnFirstRecharge_OnClick()
    {
        LuaFramework.AppFacade.Instance.SendMessageCommand("UIMessage", "FirstRecharge", null);
    }

    // #TabOpenServiceR
    private void BtnActivityOpenService_OnClick()
    {
        Singleton<PersistentMgr>.Instance.GetInterface<ActivityModel>().RequestOpenServiceActivity();
    }

    private void Btn_TimeLimitedSale_OnClick()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("ActivityFlashSalesWin");
    }

    /// <summary>
    /// VipShopWin opens, and ResourceWin closes, only if the HotShop info request succeeds.
    /// </summary>
    private void BtnVipShop_OnClick()
    {
        ShopModel shopModel = Singleton<PersistentMgr>.Instance.GetInterface<ShopModel>();
        shopModel.RequestShopInfo(ShopType.HotShop, (_ok) =>
        {
            if (_ok)
            {
                VipShopBiz biz = new VipShopBiz(ShopType.HotShop);
                Singleton<UIWindowController>.Instance.OpenWindow("VipShopWin", biz);
                Singleton<UIWindowController>.Instance.CloseWindow("ResourceWin", true);
            }
        });
    }

    /// <summary>
    /// Hides the base-focus button while on the airship. It changes the button only if it is
    /// currently active.
    /// </summary>
    private void BtnMyslefUgcBaseIsvisible()
    {
        if (MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.AirShip && btnMyslefUgcBase.gameObject.activeSelf)
            btnMyslefUgcBase.gameObject.SetActive(false);
    }

    /// <summary>
    /// On the world map the focus button is shown only while the player's base is off screen. Its
    /// pointer is then turned toward the base, using viewport positions of the base under the world
    /// camera and of the button under the UI camera.
    /// </summary>
    private void OnMyselfBaseInWinEvent(bool _inWin, Transform _transform)
    {
        Transform target = _transform;
        bool inWin = _inWin;
        if (MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.WorldMap)
        {
            if (btnMyslefUgcBase.gameObject.activeSelf == inWin)
            {
                btnMyslefUgcBase.gameObject.SetActive(!inWin);
            }
            if (!inWin)
            {
                Vector3 tPosition = UI3DWidgetManager.WorldToViewPort(target.position, CameraManager.MainWorldCamera);
                tPosition.z = 0;
                Vector3 sPosition = UI3DWidgetManager.WorldToViewPort(btnMyslefUgcBase.transform.position, CameraManager.UGUICamera);
                sPosition.z = 0;
                Vector3 direction = tPosition - sPosition;
                direction = direction.normalized;
                // Converts the direction into a Z rotation. For example, straight up (0,1) gives
                // atan 0 and an angle of 270. Straight right (1,0) gives atan of infinity, 90
                // degrees, and with y not above 0 an angle of 90-90 = 0. Up and to the right
                // (0.707,0.707) gives 270-45 = 225.
                float angle = Mathf.Atan(direction.x / direction.y) * 180 / 3.1415927f;
                if (direction.y > 0)
                {
                    angle = 270 - angle;
                }
                else
                {
                    angle = 90 - angle;
                }
                btnMyslefUgcBasePointer.transform.localEulerAngles = btnMyslefUgcBasePointer.transform.localEulerAngles.SetZ(angle);
            }
        }
    }

    private void BtnMyslefUgcBase_OnClick()
    {
        QuicklySkipProcessor.GotoUgcMyselfBaseBuild(true);
    }

    private void BtnVIP_OnClick()
    {

        LuaFramework.AppFacade.Instance.SendMessageCommand("UIMessage", "Privilege");
    }

    private void BtnChallengeList_OnClick()
    {
        // Sets the flag that makes later OnPreOpen calls hide the challenge badge and skip the
        // schedule query.
        Singleton<CharacterMgr>.Instance.isClickMainWinChallengeButton = true;
        RequestDailyPlayChallengeInfo();
    }

    private void RequestDailyPlayChallengeInfo()
    {
        NetClient.ProtoSend send = new NetClient.ProtoSend(
            NetClient.OutCodes.DailyPlayChallengeQuery,
                NetClient.MessageType.Request,
                122,
                new NetClient.DailyPlayChallengeQuery(),
                true);
        NetClient.LogicSession.Instance.Send(send, DailyPlayChallengeInfoCallBack);
    }

    /// <summary>
    /// On a successful query the reply is unpacked, all windows are closed, and ShortCutWin opens
    /// with the challenge list. OpNg2 and any other code do nothing.
    /// </summary>
    private void DailyPlayChallengeInfoCallBack(NetClient.ProtoSend _send, NetClient.ProtoRecv _callBack)
    {
        switch (_callBack.InCode)
        {
            case NetClient.InCodes.DailyPlayChallengeQueryOk:
                {
                    NetClient.DailyPlayChallengeQueryOk ok = new NetClient.DailyPlayChallengeQueryOk();
                    _callBack.UnPack<NetClient.DailyPlayChallengeQueryOk>(ok);

                    ShortCutWinBiz biz = new ShortCutWinBiz(ok._challenge_info);
                    Singleton<UIWindowController>.Instance.CloseAllWindow();
                    Singleton<UIWindowController>.Instance.OpenWindow("ShortCutWin", biz);
                }
                break;
            case NetClient.InCodes.OpNg2:
                break;
        }
    }

    /// <summary>
    /// Turns each schedule entry into a seconds-of-day array and adds the matching GameTimer
    /// callback. An _info of "720,780|1140,1200;3" splits on ';' and then '|' into two ranges,
    /// giving an array of length 4: {43200, 46800, 68400, 72000}. A value that fails to parse is
    /// stored as 0.
    /// </summary>
    private void DailyPlayChallengeInfoCallBack2(NetClient.ProtoSend _send, NetClient.ProtoRecv _callBack)
    {
        switch (_callBack.InCode)
        {
            case NetClient.InCodes.DailyPlayChallengeQueryOk:
                {
                    NetClient.DailyPlayChallengeQueryOk ok = new NetClient.DailyPlayChallengeQueryOk();
                    _callBack.UnPack<NetClient.DailyPlayChallengeQueryOk>(ok);
                    try
                    {
                        for (int i = 0; i < ok._challenge_info.Count; i++)
                        {
                            // Type id 6 fills the duelist array. Types 7 and 8 below fill the
                            // world boss and tangled warfare arrays.
                            if (ok._challenge_info[i]._type_id == 6)
                            {
                                string[] timeArray = ok._challenge_info[i]._info.Split(';');
                                string[] timeRangeArray = timeArray[0].Split('|');
                                duelistTimeArrayByRedPopint = new int[timeRangeArray.Length * 2];
                                for (int j = 0; j < timeRangeArray.Length; j++)
                                {
                                    string[] time = timeRangeArray[j].Split(',');
                                    for (int k = 0; k < time.Length; k++)
                                    {
                                        int minutes = 0;
                                        int.TryParse(time[k], out minutes);
                                        // Each range writes to slot j*2+k. A range with more than
                                        // two numbers therefore writes into the next range's slot,
                                        // or past the end of the array, which throws and ends up
                                        // in the catch below.
                                        duelistTimeArrayByRedPopint[j * 2 + k] = minutes * 60;
                                    }
                                }
                                GameTimer.Instance.UpdateCallBack.Add(duelistRedPointUpdate);
                            }
                            else if (ok._challenge_info[i]._type_id == 7)
                            {
                                string[] timeArray = ok._challenge_info[i]._info.Split(';');
                                // Only the world boss entry reads a second segment, its remaining
                                // count. An _info without ';' throws at timeArray[1].
                                int.TryParse(timeArray[1], out worldBossTimes);
                                string[] timeRangeArray = timeArray[0].Split('|');
                                worldBossTimeArrayByRedPopint = new int[timeRangeArray.Length * 2];
                                for (int j = 0; j < timeRangeArray.Length; j++)
                                {
                                    string[] time = timeRangeArray[j].Split(',');
                                    for (int k = 0; k < time.Length; k++)
                                    {
                                        int minutes = 0;
                                        int.TryParse(time[k], out minutes);
                                        worldBossTimeArrayByRedPopint[j * 2 + k] = minutes * 60;
                                    }
                                }
                                GameTimer.Instance.UpdateCallBack.Add(worldBossRedPointUpdate);
                            }
                            else if (ok._challenge_info[i]._type_id == 8)
                            {
                                string[] timeArray = ok._challenge_info[i]._info.Split(';');
                                string[] timeRangeArray = timeArray[0].Split('|');
                                tangledWarfareTimeArrayByRedPopint = new int[timeRangeArray.Length * 2];
                                for (int j = 0; j < timeRangeArray.Length; j++)
                                {
                                    string[] time = timeRangeArray[j].Split(',');
                                    for (int k = 0; k < time.Length; k++)
                                    {
                                        int minutes = 0;
                                        int.TryParse(time[k], out minutes);
                                        tangledWarfareTimeArrayByRedPopint[j * 2 + k] = minutes * 60;
                                    }
                                }
                                GameTimer.Instance.UpdateCallBack.Add(tangledWarfareRedPointUpdate);
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                        // A format error is logged and parsing stops. Arrays filled and callbacks
                        // added for earlier entries stay as they are.
                        CatDebugger.LogError("快捷入口数据格式出错!!!");
                    }
                }
                break;
            case NetClient.InCodes.OpNg2:
                break;
            default:
                break;
        }
    }

    private bool isActivityOnlineCanGetReward = false;

    /// <summary>
    /// Runs each GameTimer tick once the world boss schedule has been parsed. It decides whether to
    /// badge the challenge button for world boss time.
    /// </summary>
    void worldBossRedPointUpdate(float _delta)
    {
        System.DateTime curTime = TimeUtil.GetCurrentTimeByClient();
        int curTimePoint = curTime.Hour * 3600 + TimeUtil.GetCurrentTimeByClient().Minute * 60 + TimeUtil.GetCurrentTimeByClient().Second;
        RefFunctionOpen refInfoWorldBoss = RefFunctionOpen.GetRefData(73);
        bool isTimeNeedShowRedPoint = false;
        // Below the entry 73 level, or with no world boss count left, the badge follows only the
        // duelist and tangled warfare flags.
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < refInfoWorldBoss.TeamLevelNeed || worldBossTimes <= 0)
        {
            imgRedPointChallengeMenu.gameObject.SetActive(isDuelistNeedShowRedPoint
                || isTangledWarfareShowRedPoint);
            return;
        }
        for (int i = 0; i < worldBossTimeArrayByRedPopint.Length / 2; i++)
        {
            // The bounds are strict. With a range from 43200 to 46800, 12:00:00 (43200) gives no
            // badge and 12:00:01 shows it.
            if (curTimePoint > worldBossTimeArrayByRedPopint[i * 2] && curTimePoint < worldBossTimeArrayByRedPopint[i * 2 + 1])
            {
                isTimeNeedShowRedPoint = true;
                break;
            }
        }
        isWorldBossNeedShowRedPoint = Singleton<CharacterMgr>.Instance.TeamLevel.Value < refInfoWorldBoss.TeamLevelNeed ? false : isTimeNeedShowRedPoint;
        imgRedPointChallengeMenu.gameObject.SetActive(isWorldBossNeedShowRedPoint
            || isDuelistNeedShowRedPoint
            || isTangledWarfareShowRedPoint);
    }

    /// <summary>
    /// The same pattern as the world boss callback, gated by function-open entry 44 and with no
    /// count check.
    /// </summary>
    void duelistRedPointUpdate(float _delta)
    {
        System.DateTime curTime = TimeUtil.GetCurrentTimeByClient();
        int curTimePoint = curTime.Hour * 3600 + TimeUtil.GetCurrentTimeByClient().Minute * 60 + TimeUtil.GetCurrentTimeByClient().Second;
        RefFunctionOpen refInfoWorldBoss = RefFunctionOpen.GetRefData(44);
        bool isTimeNeedShowRedPoint = false;
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < refInfoWorldBoss.TeamLevelNeed)
        {
            imgRedPointChallengeMenu.gameObject.SetActive(isWorldBossNeedShowRedPoint
                || isTangledWarfareShowRedPoint);
            return;
        }
        for (int i = 0; i < duelistTimeArrayByRedPopint.Length / 2; i++)
        {
            if (curTimePoint > duelistTimeArrayByRedPopint[i * 2] && curTimePoint < duelistTimeArrayByRedPopint[i * 2 + 1])
            {
                isTimeNeedShowRedPoint = true;
                break;
            }
        }
        isDuelistNeedShowRedPoint = Singleton<CharacterMgr>.Instance.TeamLevel.Value < refInfoWorldBoss.TeamLevelNeed ? false : isTimeNeedShowRedPoint;
        imgRedPointChallengeMenu.gameObject.SetActive(isWorldBossNeedShowRedPoint
            || isDuelistNeedShowRedPoint
            || isTangledWarfareShowRedPoint);
    }

    /// <summary>
    /// The same pattern again, gated by function-open entry 75.
    /// </summary>
    void tangledWarfareRedPointUpdate(float _delta)
    {
        System.DateTime curTime = TimeUtil.GetCurrentTimeByClient();
        int curTimePoint = curTime.Hour * 3600 + TimeUtil.GetCurrentTimeByClient().Minute * 60 + TimeUtil.GetCurrentTimeByClient().Second;
        RefFunctionOpen refInfoWorldBoss = RefFunctionOpen.GetRefData(75);
        bool isTimeNeedShowRedPoint = false;
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < refInfoWorldBoss.TeamLevelNeed)
        {
            imgRedPointChallengeMenu.gameObject.SetActive(isWorldBossNeedShowRedPoint
                || isDuelistNeedShowRedPoint);
            return;
        }
        for (int i = 0; i < tangledWarfareTimeArrayByRedPopint.Length / 2; i++)
        {
            if (curTimePoint > tangledWarfareTimeArrayByRedPopint[i * 2] && curTimePoint < tangledWarfareTimeArrayByRedPopint[i * 2 + 1])
            {
                isTimeNeedShowRedPoint = true;
                break;
            }
        }
        isTangledWarfareShowRedPoint = Singleton<CharacterMgr>.Instance.TeamLevel.Value < refInfoWorldBoss.TeamLevelNeed ? false : isTimeNeedShowRedPoint;
        imgRedPointChallengeMenu.gameObject.SetActive(isWorldBossNeedShowRedPoint
            || isDuelistNeedShowRedPoint
            || isTangledWarfareShowRedPoint);
    }

    /// <summary>
    /// Shows the guide panel. If the main line quest list has never been requested, it requests the
    /// list first and fills the guide only after success; failure shows a tip. Otherwise it fills
    /// the guide at once.
    /// </summary>
    private void OnQuestGuideRefresh()
    {
        questGuidePanel.SetActive(true);
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (mainStage != null)
        {
            if (mainStage.QMsgProcessor.NeverRequestMainLineQuestList)
            {
                mainStage.QMsgProcessor.RequestMainLineQuest((_ok) =>
                    {
                        if (_ok)
                        {
                            RefreshQuestGuide();
                        }
                        else
                        {
                            GameMessage.TipsMessage("Fail to Request MainLineQuest!");
                        }
                    });
            }
            else
            {
                RefreshQuestGuide();
            }
        }
    }

    /// <summary>
    /// On the world map this fills the star counter and badge. Any exception is logged in yellow
    /// and does not propagate. In other areas the chest animation only returns to Empty.
    /// </summary>
    private void OnStarRewardRedPointEvent(MainStage mainStage)
    {
        if (MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.WorldMap)
        {
            try
            {
                bool hasRedPoint = mainStage.StageStarRewardBiz.HaveRedPointInWorldMap();
                int stageStarRewardFlag = mainStage.StageStarRewardBiz.stageStarRewardFlag;
                int totalStar = mainStage.StageStarRewardBiz.totalStar;
                txtStageReward.gameObject.SetActive(true);
                // The counter shows the total against the next tier's star requirement. For
                // example, a total of 17 whose next entry needs 30 shows "17/30". When nextStar is
                // 0 or less there is no next tier, and the current flag value is used as the
                // denominator.
                int nextStage = RefchallengeStarReward.GetRefData(stageStarRewardFlag).nextStar;
                if (nextStage <= 0)
                {
                    txtStageReward.text = string.Format("{0}/{1}", totalStar, stageStarRewardFlag);
                }
                else
                {
                    RefchallengeStarReward nextStageData = RefchallengeStarReward.GetRefData(nextStage);
                    txtStageReward.text = string.Format("{0}/{1}", totalStar, nextStageData.stars);
                }
                if (hasRedPoint)
                {
                    if (!stageRewardRedPoint.activeSelf)
                    {
                        stageRewardRedPoint.SetActive(true);
                    }
                    // The chest shakes only while a reward can be claimed. Playing Empty in the
                    // other branch stops the shake.
                    starRewardAnimator.Play("StageStarChestShake");
                }
                else
                {
                    if (stageRewardRedPoint.activeSelf)
                    {
                        stageRewardRedPoint.SetActive(false);
                    }
                    starRewardAnimator.Play("Empty");
                }
            }
            catch (System.Exception e)
            {
                CatDebugger.Log(string.Format("<color=yellow>{0}</color>", e));
            }
        }
        else
        {
            if (starRewardAnimator != null)
            {
                starRewardAnimator.Play("Empty");
            }
        }
    }

    /// <summary>
    /// The quest badge follows the quest awards. The tip shows when any award is claimable and the
    /// menu is folded.
    /// </summary>
    private void OnQuestRefresh()
    {
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        imgRedPointQuest.gameObject.SetActive(mainStage.QMsgProcessor.CanQuestAward());
        questIndicator.SetActive(mainStage.QMsgProcessor.CanAward() && !ppMenu.isUnfold.Value);
    }

    /// <summary>
    /// The same as OnQuestRefresh, but for the achievement badge, and with a null check on the
    /// stage.
    /// </summary>
    private void OnAchievementRefresh()
    {
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (mainStage != null)
        {
            imgRedPointAchievement.gameObject.SetActive(mainStage.QMsgProcessor.CanAchieveAward());
            questIndicator.SetActive(mainStage.QMsgProcessor.CanAward() && !ppMenu.isUnfold.Value);
        }
    }
    private void OnBackpackRedpointChange()
    {
        imgRedPointBackpack.gameObject.SetActive(Singleton<BackpackManager>.Instance.redpoint);
    }

    private void OnTeamHeadFrameChange(string _iconKey)
    {
        RefIcon.SetSprite(imgTeamHeadFrame, _iconKey);
    }

    /// <summary>
    /// Lays out the HUD for an area. On the airship it shows the world button, the activity list
    /// and menu, the challenge button if open, and the guild button if the level meets entry 49. On
    /// the world map it shows only the airship button and the star reward. The user center is
    /// hidden in both.
    /// </summary>
    private void SwitchWinElement(MainStageAreaType _type)
    {
        bool _AirShip = _type == MainStageAreaType.AirShip;
        bool _WorldMap = _type == MainStageAreaType.WorldMap;
        ChapterModel chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        bool state = chapterModel.GetGamePlayChanllgeIsOpen();
        bool isReady = Singleton<CharacterMgr>.Instance.TeamLevel.Value >= RefFunctionOpen.GetRefData(49).TeamLevelNeed;
        btnToWorld.gameObject.SetActive(_AirShip);
        btnToAirShip.gameObject.SetActive(_WorldMap);
        btnChallenge.gameObject.SetActive(state && _AirShip);
        btnGuild.gameObject.SetActive(isReady && _AirShip);
        if (btnGlobalDungeon != null)
        {
            btnGlobalDungeon.gameObject.SetActive(_AirShip);
        }
        goUserCenter.SetActive(false);
        btnUserCenter.gameObject.SetActive(false);
        goActivity.SetActive(_AirShip);
        btnActivityMenu.gameObject.SetActive(_AirShip);
        goStageReward.SetActive(_WorldMap);
    }

    /// <summary>
    /// Hides every area-specific element, including the boss invade panel and the difficulty
    /// selector, before the window opens and after it closes.
    /// </summary>
    private void HideWinElement()
    {
        btnToWorld.gameObject.SetActive(false);
        btnToAirShip.gameObject.SetActive(false);
        btnChallenge.gameObject.SetActive(false);
        btnGuild.gameObject.SetActive(false);
        if (btnGlobalDungeon != null)
        {
            btnGlobalDungeon.gameObject.SetActive(false);
        }
        goUserCenter.SetActive(false);
        btnUserCenter.gameObject.SetActive(false);
        goStageReward.SetActive(false);
        goActivity.SetActive(false);
        btnActivityMenu.gameObject.SetActive(false);
        bossInvadePanel.SetActive(false);
        goStageDifficultySelect.SetActive(false);
        txtStageReward.gameObject.SetActive(false);
    }

    /// <summary>
    /// Unfolding the menu plays the tip's Close animation. Folding it picks Quest over Achievement
    /// when both have awards and plays Open. With neither, the state stays as it was and nothing
    /// plays.
    /// </summary>
    private void ShowQuestIndicator(bool _show)
    {
        if (_show)
        {
            questIndicator.Flod();
        }
        else
        {
            MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
            bool isQuest = mainStage.QMsgProcessor.CanQuestAward();
            bool isAchievement = mainStage.QMsgProcessor.CanAchieveAward();

            if (isQuest)
            {
                questIndicator.SetState(QuestIndicator.QuestIndicatorState.Quest);
            }
            else if (isAchievement)
            {
                questIndicator.SetState(QuestIndicator.QuestIndicatorState.Achievement);
            }

            if ((isQuest || isAchievement))
            {
                questIndicator.UnFlod();
            }
        }
    }

    /// <summary>
    /// Picks the guide content in priority order: a specific guided quest id above 0, then daily
    /// quests, then main line quests, and otherwise achievements.
    /// </summary>
    private void RefreshQuestGuide()
    {
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        int questGuideId = mainStage.QMsgProcessor.GetQuestGuideId();
        if (questGuideId > 0)
        {
            QuestProgress progress = mainStage.QMsgProcessor.GetQuestProgress(questGuideId);
            questGuidePanel.SetGuideContent(QuestGuidePanel.GuildMode.Accurate, questGuideId, progress);
        }
        else
        {
            int dailyCount = mainStage.QMsgProcessor.QueryQuestCountByType(QuestType.daily);
            if (dailyCount > 0)
            {
                questGuidePanel.SetGuideContent(QuestGuidePanel.GuildMode.Daily);
            }
            else
            {
                int mainLineCount = mainStage.QMsgProcessor.QueryQuestCountByType(QuestType.mainLine);
                if (mainLineCount > 0)
                {
                    questGuidePanel.SetGuideContent(QuestGuidePanel.GuildMode.MainLine);
                }
                else
                {
                    questGuidePanel.SetGuideContent(QuestGuidePanel.GuildMode.Achievement);
                }
            }
        }
    }

    // #关闭/打开按钮特效 #聊天信息
    /// <summary>
    /// 显示聊天信息
    /// </summary>
    /// <param name="_objs">ChatData.</param>
    private void ShowChatInfo(params object[] _objs)
    {
        // Expects a ChatData in slot 0. The first message shows the ticker in its collapsed
        // layout. Voice messages show the localized VoiceMsg text instead of their content.
        ChatData _data = _objs[0] as ChatData;

        if (!goChatMaskNew.gameObject.activeSelf)
        {
            UpChatShow();
            goChatMaskNew.gameObject.SetActive(true);
        }

        string chatPrefix = StringUtil.GetChatPrefix(_data.chatType, _data.PlayerName);
        string chatContent = _data.specialType == ChatSpecialType.Voice ? GameMessage.GetLang("VoiceMsg") : _data.ChatContent;
        goChatLayout.AddContent(_data, StringUtil.StringBuild(chatPrefix, " :", chatContent));

        // Restarting the hide coroutine on each message keeps the ticker up until chatShowTime
        // seconds after the latest message.
        StopCoroutine("HideChatInfo");
        StartCoroutine("HideChatInfo");
    }

    private void BubbleState(params object[] _objs)
    {
        // Slot 0 must hold a boxed bool; any other type throws on the cast.
        bool isRed = (bool)_objs[0];
        activityHallRedPoint.SetActive(isRed);
    }

    private float chatShowTime;

    private IEnumerator HideChatInfo()
    {
        yield return new WaitForSeconds(chatShowTime);
        goChatMaskNew.gameObject.SetActive(false);
    }

    /// <summary>
    /// 发送通知
    /// </summary>
    /// <param name="_value"></param>
    private void OnNotice(bool _value)
    {
        // Asks the Lua side to refresh its Notice entry on the object named by this.name.
        LuaFramework.Util.CallMethod(this.name, "UiRefurbish", new object[] { "Notice", _value });
    }

    /// <summary>
    /// 首充配置
    /// </summary>
    /// <param name="_value"></param>
    private void OnFirstRecharge(bool _value)
    {
        // The value is inverted, so the Lua FirstRecharge entry is flagged while the player has
        // not recharged.
        LuaFramework.Util.CallMethod(this.name, "UiRefurbish", new object[] { "FirstRecharge", !_value });
    }

    /// <summary>
    /// 在线活动
    /// </summary>
    /// <param name="_value"></param>
    private void OnOnlineRewardsSwitchValueChange(bool _value)
    {
        // Turning the feature off also clears the reward-ready flag and recomputes the menu badge.
        // Turning it on rebuilds the countdown.
        btnActivityOnline.gameObject.SetActive(_value);

        if (_value)
        {
            RefressActivityOnlineCountDown();
        }
        else
        {
            isActivityOnlineCanGetReward = false;
            CheckActivityRedPoint();
        }
    }

    /// <summary>
    /// Reads entries 1 through GetCount. A first pass finds any unclaimed entry whose required
    /// online time is already reached and shows CanReceive. If none is found, a second pass counts
    /// down to the first entry still ahead. For example, with 300 s online and entries of 60, 600
    /// and 1800 s, entry 1 claimed and entry 2 not reached, the countdown runs for 600-300 = 300 s.
    /// </summary>
    public void RefressActivityOnlineCountDown()
    {
        for (int i = 1; i <= RefActivityOnline.GetCount(); i++)
        {
            if (!Singleton<CharacterMgr>.Instance.GetOnlineActivityRewardsState(i) && Singleton<CharacterMgr>.Instance.GetOnlineActivityTotalTime() >= RefActivityOnline.GetRefData(i).totalTime)
            {
                txtActivityOnlineCountDown.text = GameMessage.GetLang("CanReceive");
                imgActivityOnlineRedPoint.gameObject.SetActive(true);
                isActivityOnlineCanGetReward = true;
                CheckActivityRedPoint();
                return;
            }
        }
        for (int i = 1; i <= RefActivityOnline.GetCount(); i++)
        {
            if (Singleton<CharacterMgr>.Instance.GetOnlineActivityTotalTime() < RefActivityOnline.GetRefData(i).totalTime)
            {
                isActivityOnlineCanGetReward = false;
                imgActivityOnlineRedPoint.gameObject.SetActive(false);
                CheckActivityRedPoint();
                // When the countdown ends, the callback marks a reward ready, shows CanReceive and
                // both badges.
                txtActivityOnlineCountDown.AddMissingComponent<LuaTextCountDownComponent>().Init(RefActivityOnline.GetRefData(i).totalTime-Singleton<CharacterMgr>.Instance.GetOnlineActivityTotalTime(), () =>
                    {
                        txtActivityOnlineCountDown.text = GameMessage.GetLang("CanReceive");
                        isActivityOnlineCanGetReward = true;
                        CheckActivityRedPoint();
                        imgActivityOnlineRedPoint.gameObject.SetActive(true);
                    });
                break;
            }
        }
    }

    private void OnOpenServiceSwitch(bool _value)
    {
        LuaFramework.Util.CallMethod(this.name, "UiRefurbish", new object[] { "ActivityOpenService", _value });
    }

    /// <summary>
    /// Sets the open-service badge, then recomputes the menu badge, which depends on the same flag.
    /// </summary>
    private void OnOpenServiceFlagChange(bool x)
    {
        imgRedPointOpenService.gameObject.SetActive(x);
        CheckActivityRedPoint();
    }

    /// <summary>
    /// Only on the airship, shows the guild button once the team level meets entry 49.
    /// SwitchWinElement applies the same rule when the area changes.
    /// </summary>
    private void OnOpenGuildBtn()
    {
        if (MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.AirShip)
        {
            bool isReady = Singleton<CharacterMgr>.Instance.TeamLevel.Value >= RefFunctionOpen.GetRefData(49).TeamLevelNeed;
            btnGuild.gameObject.SetActive(isReady);
        }
    }

    /// <summary>
    /// Only on the airship, shows the challenge button when the chapter model reports gameplay
    /// challenges open.
    /// </summary>
    private void OnOpenGamePlayChallengeBtn()
    {
        if (MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.AirShip)
        {
            ChapterModel chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
            bool state = chapterModel.GetGamePlayChanllgeIsOpen();
            btnChallenge.gameObject.SetActive(state);
        }
    }

    private void OnTriggeredDiscount(bool _value)
    {
        // The Lua TimeLimitedSale entry is flagged only while a discount is triggered and the
        // player is on the airship.
        LuaFramework.Util.CallMethod(this.name, "UiRefurbish", new object[] { "TimeLimitedSale", _value && MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.AirShip });
    }

    private EffectCtrl worldBossBtnEffect;
    /// <summary>
    /// Starts the looping E_Ui_Main_08 effect on the challenge button. OnPreClose stops every
    /// effect on that button.
    /// </summary>
    private void PlayUIEffect()
    {
        //#TabQMarkR
        Singleton<SFXPlay>.Instance.PlayUIEffect(btnChallenge.gameObject, "E_UI_Main_08", 1f, true, winInfo.windowType);
    }

    #region Set Character Info
    private void OnVipLevelChange(int _value)
    {
        // Unknown VIP levels keep the old label, but the upgrade check below still runs.
        RefVip refInfo = RefVip.GetRefData(_value);
        if (refInfo != null)
        {
            txtVipLevel.text = GameMessage.GetLang(refInfo.vipName);
        }

        CheckWaitForShowVipLevelChange();
    }

    private void CheckCombatPowerChange()
    {
        // Stores the total combat power of the top six heroes first, so the deviation read next
        // compares against it. A positive gain with the team info visible shows the change
        // notification from old to new; otherwise the number is written directly.
        Singleton<CharacterMgr>.Instance.ChangeCombatPower(HeroModule.BizHero.GetTopSixHeroTotalCombatPower());
        int value = Singleton<CharacterMgr>.Instance.GetCombatPowerDeviationValue();
        if (goTeamInfo.activeInHierarchy && value > 0)
        {
            GameMessage.CombatPowerChangeNotify(Singleton<CharacterMgr>.Instance.CombatPower.Value - value, Singleton<CharacterMgr>.Instance.CombatPower.Value, true);
        }
        else
        {
            txtCombatPower.text = Singleton<CharacterMgr>.Instance.CombatPower.Value.ToString();
        }
    }

    public void RefreshCombatPower()
    {
        txtCombatPower.text = Singleton<CharacterMgr>.Instance.CombatPower.Value.ToString();
    }

    private void CheckWaitForShowAchievement()
    {
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        List<int> list = mainStage.QMsgProcessor.QueryWaitForShowAchievement();
        // The achievement showcase opens only when the processor lists achievements waiting to be
        // shown.
        if (list != null && list.Count > 0)
        {
            AchievementShowBiz biz = new AchievementShowBiz();
            Singleton<UIWindowController>.Instance.OpenWindow("AchievementShowWin", biz);
        }
    }

    private void CheckWaitForShowVipLevelChange()
    {
        // A one-shot flag. It is cleared right after the upgrade window opens, so the window shows
        // once per level change.
        if (Singleton<CharacterMgr>.Instance.hasNewVipLevelBehavior)
        {
            Singleton<UIWindowController>.Instance.OpenWindow("VIPUpgradeShowWin");
            Singleton<CharacterMgr>.Instance.hasNewVipLevelBehavior = false;
        }
    }

    private void InitQuestGuide()
    {
        // Syncs the quest badge, the achievement badge and the guide panel once when subscribing.
        // The quest events handled in OnAfterOpen keep them current afterwards.
        OnQuestRefresh();
        OnAchievementRefresh();
        OnQuestGuideRefresh();
    }

    #endregion

    private void BtnUserCenter_onClick()
    {
        // Returns without opening anything when sdkUserConterList equals string.Empty.
        if (ThirdPlatformManager.sdkUserConterList == string.Empty)
        {
            return;
        }
        Singleton<UIWindowController>.Instance.OpenWindow("UserCenterWin");
    }

    private void BtnGuild_OnClick()
    {
        // Below the entry 49 level a tip names the required level. Otherwise guild info is
        // requested: success with a guild id above 0 opens the guild navigation, success without a
        // guild does nothing, and failure asks about the join delay.
        RefFunctionOpen refInfo = RefFunctionOpen.GetRefData(49);
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < refInfo.TeamLevelNeed)
        {
            string message = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), refInfo.TeamLevelNeed);
            GameMessage.TipsMessage(message);
            return;
        }
        guildModel.RequestQueryGuildInfo(RequestQueryGuildInfoCallBack);
    }

    GuildModel guildModel;


    private void BtnWorldBoss_OnClick()
    {
        Singleton<PersistentMgr>.Instance.GetInterface<WorldBossModel>().
            RequestWorldBossInfo(_isOk =>
            RequestWorldBossInfoCallBack(_isOk));
    }

    /// <summary>
    /// Only on success, calls CloseAllOtherWindow with WorldBossWin. A failed request changes
    /// nothing.
    /// </summary>
    private void RequestWorldBossInfoCallBack(bool _isOk)
    {
        if (_isOk)
        {
            Singleton<UIWindowController>.Instance.CloseAllOtherWindow("WorldBossWin");
        }
    }

    /// <summary>
    /// Closes this window and ResourceWin, sets the dungeon type, and opens team editing for the
    /// attacker side of the global dungeon.
    /// </summary>
    private void BtnGlobalDungeon_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("MainWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("ResourceWin", true);
        Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.GlobalDungeon;
        Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", new TeamEditBiz(true, EDungeonType.GlobalDungeon, EDungeonTeamType.Attacker, TeamEditType.GlobalDungeon, 0));
    }

    /// <summary>
    /// The same flow as BtnGlobalDungeon_OnClick for the GuildWar5V5 dungeon type.
    /// </summary>
    private void BtnGuildWar5V5_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("MainWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("ResourceWin", true);
        Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.GuildWar5V5;
        Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", new TeamEditBiz(true, EDungeonType.GuildWar5V5, EDungeonTeamType.Attacker, TeamEditType.GuildWar5V5, 0));
    }

    private void RequestQueryGuildInfoCallBack(bool _isOK)
    {
        if (_isOK)
        {
            if (guildModel.GetGuildBaseData().Id > 0)
            {
                GuildNavigationBiz biz = new GuildNavigationBiz(GuildNavigationBiz.ViewType.BaseInfo);
                Singleton<UIWindowController>.Instance.OpenWindow("GuildNavigationWin", biz);
            }
        }
        else
        {
            guildModel.GuildQueryEnableJoinDelay(GuildQueryEnableJoinDelayCallBack);
        }
    }

    private void GuildQueryEnableJoinDelayCallBack(bool _isOK)
    {
        // GuildNotJoinWin opens only when the join-delay query succeeds.
        if (_isOK)
        {
            Singleton<UIWindowController>.Instance.OpenWindow("GuildNotJoinWin");
        }
    }

    private void RefreshGuildRedPoint()
    {
        // A single badge reflects every guild function, as reported by guildModel.
        imgGuildRedPoint.gameObject.SetActive(guildModel.GetAllFunctionRedPoint());
    }

    private void RefreshFriendRedPoint()
    {
        FriendModel model = Singleton<PersistentMgr>.Instance.GetInterface<FriendModel>();
        RefFunctionOpen fun = RefFunctionOpen.GetRefData(72);
        // Energy gifts and add requests always badge the friend button. Invitations badge it only
        // while function-open entry 72 is open.
        bool show = model.RecvInviteRedPoint.Value && RefFunctionOpen.IsFunctionOpen(72);
        imgRedPointFriend.gameObject.SetActive(model.RecvEnergyRedPoint.Value || model.AddRequestRedPoint.Value ? true : show);
    }

    private void RefreshMenuRedPoint()
    {
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        // The hero badge is set by either the hero list state or heroes with passive skills
        // available. The menu badge repeats it only while the menu is folded, because the hero
        // badge is visible when the menu is open.
        bool isPlayerOutDecider = mainStage.HeroRedPoint.HeroListRedPointState.Value;
        var heroModel = Singleton<PersistentMgr>.Instance.GetInterface<HeroArrayModel>();
        bool isHaveCanPassivesSkillHerolList = heroModel.redpoint;
        var redpointSum = isPlayerOutDecider ? true : isHaveCanPassivesSkillHerolList;
        imgRedPointHero.gameObject.SetActive(redpointSum);
        var showMenuRedPoint = redpointSum && !ppMenu.isUnfold.Value;
        imgRedPointMenu.gameObject.SetActive(showMenuRedPoint);
    }

    /// <summary>
    /// Parses worldBossOpenTimeRange as ';'-separated bracketed minute pairs. For example,
    /// "[720,780];[1140,1200]" gives 43200, 46800, 68400 and 72000. The array has four slots, so a
    /// fifth number throws IndexOutOfRangeException, and Int32.Parse throws on text that is not a
    /// number.
    /// </summary>
    void SetWorldBossTimeRange()
    {
        string timeStr = RefGeneral.GetStringValue("worldBossOpenTimeRange");
        string[] timeArray = timeStr.Split(';');
        int tt = 0;
        for (int i = 0; i < timeArray.Length; i++)
        {
            timeArray[i] = timeArray[i].Replace("[", "");
            timeArray[i] = timeArray[i].Replace("]", "");
            string[] _timeArray = timeArray[i].Split(',');
            for (int j = 0; j < _timeArray.Length; j++)
            {
                worldBossTimeArray[tt] = System.Int32.Parse(_timeArray[j]) * 60;
                tt++;
            }
        }
    }

    private void BtnStageReward_OnClick()
    {
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;

        // Closes every window, then opens the star reward window with the stage's own
        // StageStarRewardBiz.
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        Singleton<UIWindowController>.Instance.OpenWindow("StageStarRewardWin", mainStage.StageStarRewardBiz);
    }
}

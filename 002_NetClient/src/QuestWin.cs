/*
 * Drives a quest window with main-line, daily and redemption tabs, plus a nested panel for daily
 * liveness reward chests. OnInitGUI binds the child controls once. OnPreOpen hides the liveness
 * box and blocks building and camera input. AddSubscribe takes the window's QuestBiz and runs
 * InitWindowinfo, which picks the starting tab and requests its data. OnAfterOpen wires buttons
 * and biz events, and OnPreClose undoes that and restores input. A tab click only sends a request;
 * the matching callback shows the list or opens RedemptionWin, moves the checkmark and refreshes
 * the red dots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Implements IEscapeClickHandler so that an escape press acts like the back button while the
/// window is open.
/// </summary>
public class QuestWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>
    /// 主线任务按钮
    /// </summary>
    private Button btnMainLine;

    /// <summary>
    /// 日常任务按钮
    /// </summary>
    private Button btnDaily;

    /// <summary>
    /// 兑换按钮
    /// </summary>
    private Button btnRedemption;

    /// <summary>
    /// Tab checkmarks; InitSelectType compares each one against a single view type, so at most one
    /// of them is visible at a time.
    /// </summary>
    private Image imgMainLineMask;
    private Image imgDailyMask;
    private Image imgRedemptionMask;

    /// <summary>
    /// Red dots on the tab buttons; RefreshRedPoint drives the main-line and daily ones from the
    /// biz award checks.
    /// </summary>
    private Image imgRedPointMainLine;
    private Image imgRedPointDaily;
    private Image imgRedPointRedemption;

    /// <summary>
    /// Lock visuals for the daily tab; InitWindowinfo shows either the icon or the lock and unlock
    /// text, depending on team level.
    /// </summary>
    private Image imgDailyIcon;
    private Image imgDailyUnLock;
    private Text txtDailyUnLock;

    //活跃度界面
    private GameObject goDailyLiveness;
    /// <summary>
    /// Tip box that is shown only while the main-line tab is active.
    /// </summary>
    private GameObject goMainLineTip;
    /// <summary>
    /// 活跃度奖励面板
    /// </summary>
    private LivenessPanel livenessPanel;
    /// <summary>
    /// 任务界面
    /// </summary>
    private QuestScrollRect scrollRect;

    private Button btnBack;

    /// <summary>
    /// Set from windowBiz in AddSubscribe, and every handler below reads it, so none of them may
    /// run before that point.
    /// </summary>
    private QuestBiz biz;

    /// <summary>
    /// Every control is looked up by its path under the window, so these strings must match the
    /// prefab hierarchy. The liveness panel is created and bound to the daily dialog box here, but
    /// it only receives its biz later, in InitWindowinfo.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btnMainLine = gameObject.GetChildControl<Button>("Go_Quest/Go_ButtonList/Btn_MainLine");
        btnDaily = gameObject.GetChildControl<Button>("Go_Quest/Go_ButtonList/Btn_Daily");
        btnRedemption = gameObject.GetChildControl<Button>("Go_Quest/Go_ButtonList/Btn_Redemption");

        imgMainLineMask = gameObject.GetChildControl<Image>("Go_Quest/Go_ButtonList/Btn_MainLine/Checkmark");
        imgDailyMask = gameObject.GetChildControl<Image>("Go_Quest/Go_ButtonList/Btn_Daily/Checkmark");
        imgRedemptionMask = gameObject.GetChildControl<Image>("Go_Quest/Go_ButtonList/Btn_Redemption/Checkmark");

        imgRedPointMainLine = gameObject.GetChildControl<Image>("Go_Quest/Go_ButtonList/Btn_MainLine/Img_RedPoint");
        imgRedPointDaily = gameObject.GetChildControl<Image>("Go_Quest/Go_ButtonList/Btn_Daily/Img_RedPoint");
        imgRedPointRedemption = gameObject.GetChildControl<Image>("Go_Quest/Go_ButtonList/Btn_Redemption/Img_RedPoint");

        imgDailyIcon = gameObject.GetChildControl<Image>("Go_Quest/Go_ButtonList/Btn_Daily/Img_Icon");
        imgDailyUnLock = gameObject.GetChildControl<Image>("Go_Quest/Go_ButtonList/Btn_Daily/Img_Lock");
        txtDailyUnLock = gameObject.GetChildControl<Text>("Go_Quest/Go_ButtonList/Btn_Daily/Go_LabelLayout/Txt_Unlock");

        // transform.Find returns null for a wrong path, so these two lines throw if the dialog
        // nodes are missing.
        goDailyLiveness = transform.Find("Go_Dialog/Go_DailyQuestDialogBox").gameObject;
        goMainLineTip = transform.Find("Go_Dialog/Go_MainQuestDialogBox").gameObject;

        livenessPanel = new LivenessPanel();
        livenessPanel.BindController(goDailyLiveness);

        this.scrollRect = gameObject.GetChildControl<QuestScrollRect>("Go_Quest/Go_QuestList/Go_ScrollRect");

        btnBack = gameObject.GetChildControl<Button>("Btn_Back");
    }

    /// <summary>
    /// Hides the liveness box before anything is shown and turns off input to buildings and the
    /// home camera; OnPreClose turns both back on.
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        goDailyLiveness.SetActive(false);

        BuildingController.IsAllBuildingAcceptInput = false;
        HomeCameraMgr.Instance.IsAcceptOperation = false;
    }

    /// <summary>
    /// The cast must come before InitWindowinfo, because that method hands biz to the liveness
    /// panel and sends the first tab request through it.
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        this.biz = (QuestBiz)windowBiz;
        InitWindowinfo();
    }

    /// <summary>
    /// Listeners and biz events are attached on every open and removed in OnPreClose. The two
    /// methods must stay paired, or each reopening would add another copy of every handler.
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        btnRedemption.onClick.AddListener(BtnRedemption_OnClick);
        btnMainLine.onClick.AddListener(BtnMainLine_OnClick);
        btnDaily.onClick.AddListener(BtnDaily_OnClick);
        btnBack.onClick.AddListener(BtnBack_OnClick);
        this.livenessPanel.Add();
        this.biz.DailyLivenessUpdateEvent += UpdateDailyLiveness;
        this.biz.GetQuestAwardEvent += RefreshRedPoint;
    }

    /// <summary>
    /// Restores the input blocked in OnPreOpen, detaches everything attached in OnAfterOpen and
    /// stops the chest effects. RedemptionWin is a separate window that this one opens, so it is
    /// closed here as well.
    /// </summary>
    protected override void OnPreClose()
    {
        BuildingController.IsAllBuildingAcceptInput = true;
        HomeCameraMgr.Instance.IsAcceptOperation = true;

        this.btnRedemption.onClick.RemoveAllListeners();
        this.btnMainLine.onClick.RemoveAllListeners();
        this.btnDaily.onClick.RemoveAllListeners();
        this.btnBack.onClick.RemoveAllListeners();
        this.livenessPanel.Remove();
        this.livenessPanel.StopEffect();
        this.biz.DailyLivenessUpdateEvent -= UpdateDailyLiveness;
        this.biz.GetQuestAwardEvent -= RefreshRedPoint;
        base.OnPreClose();

        Singleton<UIWindowController>.Instance.CloseWindow("RedemptionWin", true);
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    /// <summary>
    /// Acts only on a true result; on false the current tab stays as it was. On success it opens
    /// RedemptionWin with a fresh RedemptionBiz, hides the quest list, tip and liveness box, and
    /// moves the checkmark to the redemption tab.
    /// </summary>
    private void ResourceBackQueryCallBack(bool _isOK)
    {
        if (_isOK)
        {
            RedemptionBiz biz = new RedemptionBiz();
            Singleton<UIWindowController>.Instance.OpenWindow("RedemptionWin", biz);
            InitSelectType(QuestBiz.ViewType.Redemption);
            goMainLineTip.SetActive(false);
            goDailyLiveness.SetActive(false);
            scrollRect.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each tab click only sends a request and the view changes in the callback, so a failed
    /// request leaves the current tab unchanged.
    /// </summary>
    private void BtnRedemption_OnClick()
    {
        this.biz.redemptionMode.ResourceBackQuery(ResourceBackQueryCallBack);
    }

    private void BtnMainLine_OnClick()
    {
        this.biz.RequestInitMainLineQuest(RequestMainLineQuestCallBack);
    }

    private void BtnDaily_OnClick()
    {
        this.biz.RequestInitDailyQuest(RequestDailyQuestCallBack);
    }

    /// <summary>
    /// Closes this window by its own class name, then reopens the resource and main windows.
    /// </summary>
    private void BtnBack_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin", null, null);
        Singleton<UIWindowController>.Instance.OpenWindow("MainWin", null, null);
    }

    /// <summary>
    /// On success it stops the chest effects, because the liveness panel is about to be hidden. It
    /// then fills the list with main-line quest ids, shows the main-line tip, selects the tab,
    /// closes RedemptionWin (which the redemption tab may have opened) and refreshes the red dots.
    /// On failure it only writes a log line and leaves the view as it was.
    /// </summary>
    private void RequestMainLineQuestCallBack(bool _ok)
    {
        if (_ok)
        {
            this.livenessPanel.StopEffect();

            scrollRect.gameObject.SetActive(true);

            List<int> questList = biz.GetMainLineQuestList();
            scrollRect.RefreshContent(biz, questList);

            goMainLineTip.SetActive(true);
            goDailyLiveness.SetActive(false);

            InitSelectType(QuestBiz.ViewType.MainLine);

            Singleton<UIWindowController>.Instance.CloseWindow("RedemptionWin", true);

            RefreshRedPoint();
        }
        else
        {
            CatDebugger.Log("请求主线任务失败");
        }
    }

    /// <summary>
    /// Same steps as the main-line callback, except that the liveness box is shown and refreshed
    /// with current points. Its effects are not stopped first, because UpdateDailyLiveness redraws
    /// every chest through DrawChestState.
    /// </summary>
    private void RequestDailyQuestCallBack(bool _ok)
    {
        if (_ok)
        {
            scrollRect.gameObject.SetActive(true);

            List<int> questList = this.biz.GetDailyQuestList();
            scrollRect.RefreshContent(biz, questList);

            goMainLineTip.SetActive(false);
            goDailyLiveness.SetActive(true);

            InitSelectType(QuestBiz.ViewType.Daily);

            Singleton<UIWindowController>.Instance.CloseWindow("RedemptionWin", true);

            UpdateDailyLiveness();

            RefreshRedPoint();
        }
        else
        {
            CatDebugger.Log("请求日常任务失败");
        }
    }

    /// <summary>
    /// 初始化界面
    /// </summary>
    private void InitWindowinfo()
    {
        // The function-open entry with id 40 supplies TeamLevelNeed, and a team level equal to it
        // already counts as unlocked.
        RefFunctionOpen refOldMan = RefFunctionOpen.GetRefData(40);
        bool IsOpenFunction = Singleton<CharacterMgr>.Instance.TeamLevel.Value >= refOldMan.TeamLevelNeed;

        scrollRect.gameObject.SetActive(true);

        // When the daily tab is locked, its icon is hidden and the lock is shown, along with the
        // UnlockDaily message formatted with the required level.
        imgDailyIcon.gameObject.SetActive(IsOpenFunction);
        imgDailyUnLock.gameObject.SetActive(!IsOpenFunction);

        if (IsOpenFunction)
        {
            this.txtDailyUnLock.gameObject.SetActive(false);
        }
        else
        {
            this.txtDailyUnLock.gameObject.SetActive(true);
            this.txtDailyUnLock.text = GameMessage.GetLang("UnlockDaily", refOldMan.TeamLevelNeed);
        }

        // The panel needs biz before any chest click can call through it.
        livenessPanel.Init(biz);

        // The usable tab is moved to the first position among its siblings. When locked, the daily
        // button also stops receiving raycasts, so it cannot be clicked.
        if (IsOpenFunction)
        {
            this.btnDaily.transform.SetAsFirstSibling();
            UGUITool.AcceptRaycast(this.btnDaily.gameObject);
        }
        else
        {
            this.btnMainLine.transform.SetAsFirstSibling();
            UGUITool.IgnoreRaycast(this.btnDaily.gameObject);
        }

        // With no preset view, an unlocked daily tab is preferred unless only the main line has a
        // claimable award. For example, a main-line award with no daily award gives MainLine,
        // while both true or both false gives Daily. A locked daily tab always falls back to
        // MainLine, and any preset VType is used as given.
        QuestBiz.ViewType vType;

        if(biz.VType == QuestBiz.ViewType.None)
        {
            if(IsOpenFunction)
            {
                if(this.biz.CanMainLineAward() && !this.biz.CanDailyAward())
                {
                    vType = QuestBiz.ViewType.MainLine;
                }
                else
                {
                    vType = QuestBiz.ViewType.Daily;
                }

            }
            else
            {
                vType = QuestBiz.ViewType.MainLine;
            }
        }
        else
        {
            vType = biz.VType;
        }

        // Clears the list, tip boxes and checkmarks until the request below reports back; the
        // callback then restores the parts for the chosen tab. A vType of None matches no case and
        // leaves the window in this cleared state.
        scrollRect.HideContent();
        goMainLineTip.SetActive(false);
        goDailyLiveness.SetActive(false);
        InitSelectType(QuestBiz.ViewType.None);

        switch (vType)
        {
            case QuestBiz.ViewType.Daily:
                biz.RequestInitDailyQuest(RequestDailyQuestCallBack);
                break;
            case QuestBiz.ViewType.MainLine:
                biz.RequestInitMainLineQuest(RequestMainLineQuestCallBack);
                break;
            case QuestBiz.ViewType.Redemption:
                this.biz.redemptionMode.ResourceBackQuery(ResourceBackQueryCallBack);
                break;
        }
    }

    /// <summary>
    /// Passing None clears all three checkmarks, as InitWindowinfo does before its first request.
    /// </summary>
    private void InitSelectType(QuestBiz.ViewType _type)
    {
        imgMainLineMask.gameObject.SetActive(QuestBiz.ViewType.MainLine == _type);
        imgDailyMask.gameObject.SetActive(QuestBiz.ViewType.Daily == _type);
        imgRedemptionMask.gameObject.SetActive(QuestBiz.ViewType.Redemption == _type);
    }

    /// <summary>
    /// Reads current points and already-claimed points from the biz and hands both to the panel,
    /// which recomputes every chest. This method is also the handler for DailyLivenessUpdateEvent.
    /// </summary>
    private void UpdateDailyLiveness()
    {
        int _current = this.biz.GetDailyLiveness();
        livenessPanel.UpdateLiveness(_current, this.biz.GotLivenessPoint);
    }

    /// <summary>
    /// Also runs on GetQuestAwardEvent, so the dots follow each award claim.
    /// </summary>
    private void RefreshRedPoint()
    {
        imgRedPointMainLine.gameObject.SetActive(this.biz.CanMainLineAward());
        imgRedPointDaily.gameObject.SetActive(this.biz.CanDailyAward());
    }


    /// <summary>
    /// Returns true, after behaving like the back button, only while the window state is Opened. In
    /// any other state it does nothing and returns false.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (this.windowState == WindowState.Opened)
        {
            BtnBack_OnClick();
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 活跃度奖励面板
    /// </summary>
    public class LivenessPanel
    {
        /// <summary>
        /// 父对象
        /// </summary>
        private GameObject parent;

        /// <summary>
        /// 当前活跃度
        /// </summary>
        private Text txtCurrentLiveness;

        /// <summary>
        /// 滚动条
        /// </summary>
        private Slider sldLiveness;

        /// <summary>
        /// 活跃度奖励按钮01
        /// </summary>
        private Button btnLiveness01;

        /// <summary>
        /// 活跃度奖励按钮02
        /// </summary>
        private Button btnLiveness02;

        /// <summary>
        /// 活跃度奖励按钮03
        /// </summary>
        private Button btnLiveness03;

        /// <summary>
        /// 活跃度奖励按钮04
        /// </summary>
        private Button btnLiveness04;

        /// <summary>
        /// 活跃度奖励按钮05
        /// </summary>
        private Button btnLiveness05;

        /// <summary>
        /// 活跃度奖励按钮01的特效
        /// </summary>
        private ImageEffect imgEffect01;

        /// <summary>
        /// 活跃度奖励按钮02的特效
        /// </summary>
        private ImageEffect imgEffect02;

        /// <summary>
        /// 活跃度奖励按钮03的特效
        /// </summary>
        private ImageEffect imgEffect03;

        /// <summary>
        /// 活跃度奖励按钮04的特效
        /// </summary>
        private ImageEffect imgEffect04;

        /// <summary>
        /// 活跃度奖励按钮05的特效
        /// </summary>
        private ImageEffect imgEffect05;

        /// <summary>
        /// 箱子状态01(可领取)
        /// </summary>
        private bool canChestAward01;

        /// <summary>
        /// 箱子状态02(可领取)
        /// </summary>
        private bool canChestAward02;

        /// <summary>
        /// 箱子状态03(可领取)
        /// </summary>
        private bool canChestAward03;

        /// <summary>
        /// 箱子状态04(可领取)
        /// </summary>
        private bool canChestAward04;

        /// <summary>
        /// 箱子状态05(可领取)
        /// </summary>
        private bool canChestAward05;

        /// <summary>
        /// Set by Init; the chest click handlers send their claim requests through it.
        /// </summary>
        private QuestBiz biz;

        /// <summary>
        /// Binds the points text, the slider and five chest buttons with their icon effects. The
        /// prefab paths number the chests 0 to 4, while the fields use 01 to 05.
        /// </summary>
        public void BindController(GameObject _parent)
        {
            this.parent = _parent;
            this.txtCurrentLiveness = this.parent.GetChildControl<Text>("Go_ActivityPoint/Txt_Num");
            this.sldLiveness = this.parent.GetChildControl<Slider>("Pgb_Quest");
            this.btnLiveness01 = this.parent.GetChildControl<Button>("Go_QuestRewardList/Go_Reward0/Btn_Reward");
            this.btnLiveness02 = this.parent.GetChildControl<Button>("Go_QuestRewardList/Go_Reward1/Btn_Reward");
            this.btnLiveness03 = this.parent.GetChildControl<Button>("Go_QuestRewardList/Go_Reward2/Btn_Reward");
            this.btnLiveness04 = this.parent.GetChildControl<Button>("Go_QuestRewardList/Go_Reward3/Btn_Reward");
            this.btnLiveness05 = this.parent.GetChildControl<Button>("Go_QuestRewardList/Go_Reward4/Btn_Reward");
            this.imgEffect01 = this.parent.GetChildControl<ImageEffect>("Go_QuestRewardList/Go_Reward0/Img_Icon");
            this.imgEffect02 = this.parent.GetChildControl<ImageEffect>("Go_QuestRewardList/Go_Reward1/Img_Icon");
            this.imgEffect03 = this.parent.GetChildControl<ImageEffect>("Go_QuestRewardList/Go_Reward2/Img_Icon");
            this.imgEffect04 = this.parent.GetChildControl<ImageEffect>("Go_QuestRewardList/Go_Reward3/Img_Icon");
            this.imgEffect05 = this.parent.GetChildControl<ImageEffect>("Go_QuestRewardList/Go_Reward4/Img_Icon");
        }

        public void Init(QuestBiz _biz)
        {
            this.biz = _biz;
        }

        public void SetActive(bool _active)
        {

        }

        /// <summary>
        /// Called in pairs with Remove, from the window's OnAfterOpen and OnPreClose.
        /// </summary>
        public void Add()
        {
            this.btnLiveness01.onClick.AddListener(BtnLivenessAward01_OnClick);
            this.btnLiveness02.onClick.AddListener(BtnLivenessAward02_OnClick);
            this.btnLiveness03.onClick.AddListener(BtnLivenessAward03_OnClick);
            this.btnLiveness04.onClick.AddListener(BtnLivenessAward04_OnClick);
            this.btnLiveness05.onClick.AddListener(BtnLivenessAward05_OnClick);
        }

        public void Remove()
        {
            this.btnLiveness01.onClick.RemoveAllListeners();
            this.btnLiveness02.onClick.RemoveAllListeners();
            this.btnLiveness03.onClick.RemoveAllListeners();
            this.btnLiveness04.onClick.RemoveAllListeners();
            this.btnLiveness05.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Calls Stop with no effect name on each of the five chest icons; the window does this on
        /// close and when switching to the main-line tab.
        /// </summary>
        public void StopEffect()
        {
            Singleton<SFXPlay>.Instance.Stop(this.imgEffect01.gameObject);
            Singleton<SFXPlay>.Instance.Stop(this.imgEffect02.gameObject);
            Singleton<SFXPlay>.Instance.Stop(this.imgEffect03.gameObject);
            Singleton<SFXPlay>.Instance.Stop(this.imgEffect04.gameObject);
            Singleton<SFXPlay>.Instance.Stop(this.imgEffect05.gameObject);
        }

        /// <summary>
        /// Reward entries 1 to 5 hold the point thresholds of the five chests, and entry 5 fills
        /// the bar. _gotAward is treated as a points level: chest k counts as claimed once it
        /// reaches threshold k. Chest k is claimable only when current points reach threshold k and
        /// chest k-1 is already claimed. With rising thresholds, at most one chest is claimable at
        /// a time.
        /// </summary>
        public void UpdateLiveness(int _current, int _gotAward)
        {
            RefDailyPointReward reward = RefDailyPointReward.GetRefData(1);
            RefDailyPointReward reward1 = RefDailyPointReward.GetRefData(2);
            RefDailyPointReward reward2 = RefDailyPointReward.GetRefData(3);
            RefDailyPointReward reward3 = RefDailyPointReward.GetRefData(4);
            RefDailyPointReward reward4 = RefDailyPointReward.GetRefData(5);

            txtCurrentLiveness.text = _current.ToString();

            // The float cast avoids integer division; for example, 45 points against a top
            // threshold of 100 gives 0.45.
            float val = (float)_current / reward4.dailyPoint;
            sldLiveness.value = val;

            // Example with thresholds 20, 40 and 60, 45 current points and 20 already claimed.
            // Chest 2 is claimable (45 ≥ 40, 20 ≥ 20, 20 < 40), chest 1 is drawn as claimed, and
            // chest 3 is not reached because 45 < 60.
            canChestAward01 = _current >= reward.dailyPoint && _gotAward < reward.dailyPoint;
            canChestAward02 = _current >= reward1.dailyPoint && _gotAward >= reward.dailyPoint && _gotAward < reward1.dailyPoint;
            canChestAward03 = _current >= reward2.dailyPoint && _gotAward >= reward1.dailyPoint && _gotAward < reward2.dailyPoint;
            canChestAward04 = _current >= reward3.dailyPoint && _gotAward >= reward2.dailyPoint && _gotAward < reward3.dailyPoint;
            canChestAward05 = _current >= reward4.dailyPoint && _gotAward >= reward3.dailyPoint && _gotAward < reward4.dailyPoint;

            // The third argument grays and locks a chest whose threshold the claimed points
            // already cover; the fourth starts the claimable effect.
            DrawChestState(imgEffect01, btnLiveness01, _gotAward >= reward.dailyPoint, canChestAward01);
            DrawChestState(imgEffect02, btnLiveness02, _gotAward >= reward1.dailyPoint, canChestAward02);
            DrawChestState(imgEffect03, btnLiveness03, _gotAward >= reward2.dailyPoint, canChestAward03);
            DrawChestState(imgEffect04, btnLiveness04, _gotAward >= reward3.dailyPoint, canChestAward04);
            DrawChestState(imgEffect05, btnLiveness05, _gotAward >= reward4.dailyPoint, canChestAward05);
        }

        /// <summary>
        /// A full backpack blocks both claiming and previewing, and shows a tip instead. A
        /// claimable chest sends the claim, and any other chest opens a preview of its rewards. The
        /// other four handlers differ only in the flag, callback and preview index.
        /// </summary>
        private void BtnLivenessAward01_OnClick()
        {
            if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
            {
                GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200f, 1f);
                return;
            }

            if (canChestAward01)
            {
                this.biz.GetLivenessReward(LivenessAwardCallBack01);
            }
            else
            {
                PreviewAward(1);
            }
        }

        private void BtnLivenessAward02_OnClick()
        {
            if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
            {
                GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200f, 1f);
                return;
            }

            if (canChestAward02)
            {
                this.biz.GetLivenessReward(LivenessAwardCallBack02);
            }
            else
            {
                PreviewAward(2);
            }
        }

        private void BtnLivenessAward03_OnClick()
        {
            if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
            {
                GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200f, 1f);
                return;
            }

            if (canChestAward03)
            {
                this.biz.GetLivenessReward(LivenessAwardCallBack03);
            }
            else
            {
                PreviewAward(3);
            }
        }

        private void BtnLivenessAward04_OnClick()
        {
            if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
            {
                GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200f, 1f);
                return;
            }

            if (canChestAward04)
            {
                this.biz.GetLivenessReward(LivenessAwardCallBack04);
            }
            else
            {
                PreviewAward(4);
            }
        }

        private void BtnLivenessAward05_OnClick()
        {
            if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
            {
                GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200f, 1f);
                return;
            }

            if (canChestAward05)
            {
                this.biz.GetLivenessReward(LivenessAwardCallBack05);
            }
            else
            {
                PreviewAward(5);
            }
        }

        /// <summary>
        /// GetLivenessReward carries no chest index, so the callback is what ties the reply to this
        /// chest. On success it redraws all chests from fresh biz values and plays the claim effect
        /// on this chest's icon; on failure nothing changes. The other four callbacks differ only
        /// in the icon.
        /// </summary>
        private void LivenessAwardCallBack01(bool _isOk)
        {
            if (_isOk)
            {
                int _current = this.biz.GetDailyLiveness();
                UpdateLiveness(_current, this.biz.GotLivenessPoint);

                Singleton<SFXPlay>.Instance.PlayUIEffect(imgEffect01.gameObject, "E_Win_Quest_2", 1f, true, WindowType.Normal, 0);
            }
        }

        private void LivenessAwardCallBack02(bool _isOk)
        {
            if (_isOk)
            {
                int _current = this.biz.GetDailyLiveness();
                UpdateLiveness(_current, this.biz.GotLivenessPoint);

                Singleton<SFXPlay>.Instance.PlayUIEffect(imgEffect02.gameObject, "E_Win_Quest_2", 1f, true, WindowType.Normal, 0);
            }
        }

        private void LivenessAwardCallBack03(bool _isOk)
        {
            if (_isOk)
            {
                int _current = this.biz.GetDailyLiveness();
                UpdateLiveness(_current, this.biz.GotLivenessPoint);

                Singleton<SFXPlay>.Instance.PlayUIEffect(imgEffect03.gameObject, "E_Win_Quest_2", 1f, true, WindowType.Normal, 0);
            }
        }

        private void LivenessAwardCallBack04(bool _isOk)
        {
            if (_isOk)
            {
                int _current = this.biz.GetDailyLiveness();
                UpdateLiveness(_current, this.biz.GotLivenessPoint);

                Singleton<SFXPlay>.Instance.PlayUIEffect(imgEffect04.gameObject, "E_Win_Quest_2", 1f, true, WindowType.Normal, 0);
            }
        }

        private void LivenessAwardCallBack05(bool _isOk)
        {
            if (_isOk)
            {
                int _current = this.biz.GetDailyLiveness();
                UpdateLiveness(_current, this.biz.GotLivenessPoint);

                Singleton<SFXPlay>.Instance.PlayUIEffect(imgEffect05.gameObject, "E_Win_Quest_2", 1f, true, WindowType.Normal, 0);
            }
        }


        /// <summary>
        /// The looping claimable effect is stopped first, so a redraw never leaves it on a chest
        /// that is no longer claimable; it is restarted only when _awardable is true. A claimed
        /// chest is grayed and made non-interactable. Any other chest, even one not yet reached,
        /// stays clickable so it can be previewed.
        /// </summary>
        private void DrawChestState(ImageEffect _imageEffect, Button _button, bool _alreadyAward, bool _awardable)
        {
            Singleton<SFXPlay>.Instance.Stop(_imageEffect.gameObject, "E_Win_Quest_1");

            if (_alreadyAward)
            {
                _imageEffect.BeginGray();
                _button.interactable = false;
            }
            else
            {
                _imageEffect.EndGray();
                _button.interactable = true;
            }

            if (_awardable)
            {
                Singleton<SFXPlay>.Instance.PlayUIEffect(_imageEffect.gameObject, "E_Win_Quest_1", 1f, true, WindowType.Normal, 0);
            }
        }

        /// <summary>
        /// Builds the preview from the reward entry with the same 1-based index as the chest,
        /// pairing rewardId and rewardNum by position, so rewardNum needs at least as many entries
        /// as rewardId.
        /// </summary>
        private void PreviewAward(int _index)
        {
            RefDailyPointReward refReward = RefDailyPointReward.GetRefData(_index);

            Reward reward = null;
            List<Reward> rewardlist= new List<Reward>();
            for (int i = 0; i < refReward.rewardId.Count; i++)
            {
                reward = new Reward(refReward.rewardId[i], 0, refReward.rewardNum[i]);
                rewardlist.Add(reward);
            }

            QuestRewardPreviewBiz preBiz = new QuestRewardPreviewBiz(rewardlist);
            Singleton<UIWindowController>.Instance.OpenWindow("QuestRewardPreviewWin", preBiz);
        }
    }
}

/*
 * Drives the melee battle lobby window. OnInitGUI looks up every control by its hierarchy path,
 * and OnPreOpen wires the button listeners and fills the stats from TangledWarfareModel.
 * OnAfterClose removes those listeners, so a reopened window does not fire each handler twice.
 * Diamond, vigor and daily-task values arrive through subscriptions added to this.subscribe, so
 * their labels follow later changes, while the stats stay as they were at open. The start button
 * asks the model for a challenge status and then opens team editing, offers a vigor purchase or
 * shows a tip.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;

/// <summary>
/// 多人竞技场 （Melee Battle - 混战模式）
/// </summary>
public class TangledWarfareWin  : UIBaseWindow,IEscapeClickHandler
{
	/// <summary>
	/// 业务逻辑
	/// </summary>
	private TangledWarfareWinBiz _biz;

    /// <summary>
    /// 活动倒计时
    /// </summary>
    private Text m_Txt_Time;

    /// <summary>
    /// 帮助按钮
    /// </summary>
    private Button m_Btn_Help;

    /// <summary>
    /// 商店按钮
    /// </summary>
    private Button m_Btn_Shop;

    /// <summary>
    /// 排行按钮
    /// </summary>
    private Button m_Btn_Rank;

    /// <summary>
    /// 任务按钮
    /// </summary>
    private Button m_Btn_Task;

    /// <summary>
    /// 返回按钮
    /// </summary>
    private Button m_Btn_Back;

    /// <summary>
    /// 开始PK按钮
    /// </summary>
    private Button m_Btn_Start;

    /// <summary>
    /// 排位赛介绍按钮
    /// </summary>
    private Button m_Btn_Promotion;

    /// <summary>
    /// 金币图标按钮
    /// </summary>
    private Button m_img_Gold;

    /// <summary>
    /// 体力图标按钮
    /// </summary>
    private Button m_img_Energy;

    /// <summary>
    /// 战斗数据 - 积分
    /// </summary>
    private Text m_Txt_Integral;

    /// <summary>
    /// 战斗数据 - 排位
    /// </summary>
    private Text m_Txt_Grading;

    /// <summary>
    /// 战斗数据 - 名次
    /// </summary>
    private Text m_Txt_Ranking;

    /// <summary>
    /// 战斗数据 - 参与 次数
    /// </summary>
    private Text m_Txt_JoinTimes;

    /// <summary>
    /// 战斗数据 - 参与时 击杀人数
    /// </summary>
    private Text m_Txt_KillNum;

    /// <summary>
    /// 顶部 钻石数量
    /// </summary>
    private Text m_Txt_Diamond;

    /// <summary>
    /// 顶部 体力数量
    /// </summary>
    private Text m_Txt_Energy;

    /// <summary>
    /// 顶部 劲敌勋章数量
    /// </summary>
    private Text m_Txt_DulistMedal;

    /// <summary>
    /// 开始挑战的文字
    /// </summary>
    private Text m_Txt_Start;

    /// <summary>
    /// 开始挑战消耗的文字
    /// </summary>
    private Text m_Txt_StartCost;

    /// <summary>
    /// 段位文字
    /// </summary>
    private Text m_Txt_RankTitle;

    /// <summary>
    /// 段位图片
    /// </summary>
    private Image m_Img_Icon;

    /// <summary>
    /// 任务小红点
    /// </summary>
    private Image m_Img_RedPoint;

    /// <summary>
    /// 文字 活动开放 星期
    /// </summary>
    private Text m_Txt_OpenDate;

    /// <summary>
    /// 文字 活动开放 时间
    /// </summary>
    private Text m_Txt_OpenTime;

    /// <summary>
    /// 文字 活动开放时间 双倍YB
    /// </summary>
    private Text m_Txt_DoubleTime;



    /// <summary>
    /// 上一秒
    /// </summary>
    private int m_PrevTime;

    /// <summary>
    /// 每日自由pvp任务model
    /// </summary>
    private RedemptionMode redemptionMode;

    /// <summary>
    /// Paths must match the prefab hierarchy under this window's root; the diamond count label is
    /// looked up under Img_Gold, the same node that m_img_Gold is taken from.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        m_Btn_Back = UGUITool.GetChildControl<Button>(this.gameObject, "Go_MeleeBattle/Go_Back");
        m_Btn_Help = UGUITool.GetChildControl<Button>(this.gameObject, "Go_MeleeBattle/Go_Help/Btn_Help");
        m_Btn_Shop = UGUITool.GetChildControl<Button>(this.gameObject, "Go_MeleeBattle/Btn_Shop");
        m_Btn_Rank = UGUITool.GetChildControl<Button>(this.gameObject, "Go_MeleeBattle/Btn_Rank");
        m_Btn_Task = UGUITool.GetChildControl<Button>(this.gameObject, "Go_MeleeBattle/Btn_Quests");
        m_Btn_Start = UGUITool.GetChildControl<Button>(this.gameObject, "Go_MeleeBattle/Btn_Start");
        m_Btn_Promotion = UGUITool.GetChildControl<Button>(this.gameObject, "Go_MeleeBattle/Go_Icon/Btn_Icon");
        m_img_Gold = UGUITool.GetChildControl<Button>(this.gameObject, "Go_MeleeBattle/Go_Resources/Img_Gold");
        m_img_Energy = UGUITool.GetChildControl<Button>(this.gameObject, "Go_MeleeBattle/Go_Resources/Img_Energy");

        m_Txt_Time = UGUITool.GetChildControl<Text>(this.gameObject, "Go_MeleeBattle/Go_Matchtime/Img_Bg/Txt_Time");
        m_Txt_Integral = UGUITool.GetChildControl<Text>(this.gameObject, "Go_MeleeBattle/Go_Rank/Txt_Num1");
        m_Txt_Grading = UGUITool.GetChildControl<Text>(this.gameObject, "Go_MeleeBattle/Go_Rank/Txt_Num2");
        m_Txt_Ranking = UGUITool.GetChildControl<Text>(this.gameObject, "Go_MeleeBattle/Go_Rank/Txt_Num3");
        m_Txt_JoinTimes = UGUITool.GetChildControl<Text>(this.gameObject, "Go_MeleeBattle/Go_Rank/Txt_Num4");
        m_Txt_KillNum = UGUITool.GetChildControl<Text>(this.gameObject, "Go_MeleeBattle/Go_Rank/Txt_Num5");
        m_Txt_Diamond = UGUITool.GetChildControl<Text>(this.gameObject, "Go_MeleeBattle/Go_Resources/Img_Gold/Txt_Num");
        m_Txt_Energy = UGUITool.GetChildControl<Text>(this.gameObject, "Go_MeleeBattle/Go_Resources/Img_Energy/Txt_Num");
        m_Txt_DulistMedal = UGUITool.GetChildControl<Text>(this.gameObject, "Go_MeleeBattle/Go_Resources/Img_GuildIcon/Txt_Num");
        m_Txt_RankTitle = UGUITool.GetChildControl<Text>(this.gameObject, "Go_MeleeBattle/Go_Icon/Txt_Dan");
        m_Img_Icon = UGUITool.GetChildControl<Image>(this.gameObject, "Go_MeleeBattle/Go_Icon/Btn_Icon/Img_Queen");
        m_Txt_OpenDate = UGUITool.GetChildControl<Text>(this.gameObject, "Go_MeleeBattle/Go_Info/Txt_Week");
        m_Txt_OpenTime = UGUITool.GetChildControl<Text>(this.gameObject, "Go_MeleeBattle/Go_Info/Txt_Time");
        m_Txt_DoubleTime = UGUITool.GetChildControl<Text>(this.gameObject, "Go_MeleeBattle/Go_Info/Txt_Double");
        m_Txt_Start = UGUITool.GetChildControl<Text>(this.gameObject, "Go_MeleeBattle/Btn_Start/Txt_Button");
        m_Txt_StartCost = UGUITool.GetChildControl<Text>(this.gameObject, "Go_MeleeBattle/Btn_Start/Txt_Num");
        m_Img_RedPoint = UGUITool.GetChildControl<Image>(this.gameObject, "Go_MeleeBattle/Btn_Quests/Img_RedPoint");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // Listeners are added on every open and OnAfterClose removes them all; without that
        // removal each reopen would add another copy of every handler.
        this.m_img_Energy.onClick.AddListener(OnEnergyBtnClick);
        this.m_img_Gold.onClick.AddListener(OnGoldBtnClick);
        this.m_Btn_Back.onClick.AddListener(OnReturnBtnClick);
        this.m_Btn_Help.onClick.AddListener(OnRuleBtnClick);
        this.m_Btn_Shop.onClick.AddListener(OnOpenGeneralShopBtnClick);
        this.m_Btn_Rank.onClick.AddListener(OnOpenRankBtnClick);
        this.m_Btn_Start.onClick.AddListener(OnChallengeBtnClick);
        this.m_Btn_Task.onClick.AddListener(OnOpenMissionBtnClick);
        this.m_Btn_Promotion.onClick.AddListener(OnPromotionBtnClick);

        //------------ init from model ------------
        TangledWarfareModel _model = Singleton<PersistentMgr>.Instance.GetInterface<TangledWarfareModel>();
        // Called again here because InitConfig returns at once after a successful parse, so it
        // costs little when OpenTabgledWarfareWin already ran it, and it still fills the schedule
        // if that has not been parsed yet.
        _model.InitConfig();
        m_Txt_Integral.text = _model.Score.ToString();
        // Set without a check from the title key, unlike m_Txt_RankTitle below, which keeps its
        // prefab text when the key is null or empty.
        m_Txt_Grading.text = GameMessage.GetLang(_model.RankTitle);
        m_Txt_Ranking.text = _model.Ranking.ToString();
        m_Txt_JoinTimes.text = _model.WeekJoinTimes.ToString();
        m_Txt_KillNum.text = _model.WeekKillCount.ToString();
        //get rank icon from _model
        if (!string.IsNullOrEmpty(_model.RankIcon))
        {
            // The sprite is replaced only when the model holds an icon name, so the prefab sprite
            // stays until a successful scene query has set one.
            RefIcon.SetSprite(m_Img_Icon, _model.RankIcon);
        }

        //rankTitle
        if (!string.IsNullOrEmpty(_model.RankTitle))
        {
            m_Txt_RankTitle.text = GameMessage.GetLang(_model.RankTitle);
        }

        //Diamond Count
        this.subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(x =>
        {
            m_Txt_Diamond.text = x.ToString();
        }));
        //Energy
        this.subscribe.Add(Singleton<CurrencyMgr>.Instance.Vigor.Subscribe(val =>
        {
            // The label shows current vigor over the cap, such as "3/60". The cap is read only
            // when vigor changes, so a change to the cap alone does not refresh the text until
            // vigor moves.
            int upperLimit = Singleton<CurrencyMgr>.Instance.VigorUpperLimit.Value;
            m_Txt_Energy.text = string.Format("{0}/{1}", val.ToString(), upperLimit.ToString());

            // Reads the same key and default as InitConfig instead of the model's NeedVigor. With
            // a cost of 5, vigor 3 turns the start text and the cost red and vigor 5 turns them
            // white, which matches the strict less-than test in GetChallengeStatu.
            int m_NeedVigor = RefGeneral.GetIntValue("freePvPNeedVigor", 5);
            if (m_NeedVigor > Singleton<CurrencyMgr>.Instance.Vigor.Value)
            {
                m_Txt_Start.color = Constant.CatColorRed;
                m_Txt_StartCost.color = Constant.CatColorRed;
            }
            else
            {
                m_Txt_Start.color = Constant.CatColorWhite;
                m_Txt_StartCost.color = Constant.CatColorWhite;
            }
        }));
        //DuelistCoin
        m_Txt_DulistMedal.text = _model.DuelistCoin.ToString();

        //open date
        m_Txt_OpenDate.text = TimeUtil.CovertDayOfWeekToString(_model.ActivityDays);

        //open time
        m_Txt_OpenTime.text = TimeUtil.GetBeginAndEndTime(_model.BegIntTimeInt, _model.EndIntTime);

        //双倍quota时间
        string dateTimeDouble = RefGeneral.GetStringValue("MeleeBattleDoubleTime", string.Empty);
        // The double-reward setting is a plain "begin,end" pair without the brackets used by the
        // activity time. An empty or malformed value fails the length or parse test and leaves
        // m_Txt_DoubleTime with its prefab text.
        string[] dts = dateTimeDouble.Split(',');
        int dtBegin, dtEnd;
        if (dts.Length >= 2 && int.TryParse(dts[0], out dtBegin) && int.TryParse(dts[1], out dtEnd))
        {
            m_Txt_DoubleTime.text = TimeUtil.GetBeginAndEndTime(dtBegin, dtEnd);
        }
       
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // OnOpenRankBtnClick reads this field; OpenTabgledWarfareWin passes a
        // TangledWarfareWinBiz, which is the type this cast expects.
        _biz = this.windowBiz as TangledWarfareWinBiz;
        // Kept so that OnOpenMissionBtnClick queries tasks on the same instance whose red-dot
        // stream is subscribed below.
        redemptionMode = Singleton<PersistentMgr>.Instance.GetInterface<RedemptionMode>();

        //监听是否有free pvp的任务未领取奖励
        this.subscribe.Add(redemptionMode.freePvPDailyTaskRedPoint.Subscribe(x =>
        {
            // Each pushed value shows or hides the quest red dot, so the dot follows the task
            // model while the window is open.
            RefreshFreePvPDailyTaskRedPoint(x);
        }));
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();

        this.m_img_Energy.onClick.RemoveAllListeners();
        this.m_img_Gold.onClick.RemoveAllListeners();
        this.m_Btn_Back.onClick.RemoveAllListeners();
        this.m_Btn_Help.onClick.RemoveAllListeners();
        this.m_Btn_Shop.onClick.RemoveAllListeners();
        this.m_Btn_Rank.onClick.RemoveAllListeners();
        this.m_Btn_Start.onClick.RemoveAllListeners();
        this.m_Btn_Task.onClick.RemoveAllListeners();
        this.m_Btn_Promotion.onClick.RemoveAllListeners();
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// 刷新每日自由pvp任务是否有完成未领奖励小红点
    /// </summary>
    /// <param name="_isShow"></param>
    private void RefreshFreePvPDailyTaskRedPoint(bool _isShow)
    {
        m_Img_RedPoint.gameObject.SetActive(_isShow);
    }

    /// <summary>
    /// 跳转到劲敌商店
    /// </summary>
    private void OnOpenGeneralShopBtnClick()
    {
        QuicklySkipProcessor.GotoDuelistShop();
    }

    /// <summary>
    /// 打开排行榜
    /// </summary>
    private void OnOpenRankBtnClick()
    {
        // The building unlock is checked before team level, so a locked building with a low team
        // level shows the building tip.
        TangledWarfareWinBiz.E_RankStatu state = _biz.GetRankEnable();
        string msg = string.Empty;
        switch (state)
        {
            case TangledWarfareWinBiz.E_RankStatu.Ok:
                IGeneralRank m_iGeneral = Singleton<PersistentMgr>.Instance.GetInterface<IGeneralRank>();
                // The rank window opens from the query callback, after the reply arrives, without
                // looking at the _ok flag. The GeneralRankBiz here is a local variable that
                // shadows the _biz field.
                m_iGeneral.QueryMeleeRank((_ok) =>
                {
                    GeneralRankBiz _biz = new GeneralRankBiz(GeneralRankType.meleeRank);
                    Singleton<UIWindowController>.Instance.OpenWindow("GeneralRankWin", _biz);
                });
                break;
            case TangledWarfareWinBiz.E_RankStatu.BuildingLock:
                RefBuildingInfo _buildRef = RefBuildingInfo.GetRefData((int)BuildingType.Rank);
                // The localized building name is inserted into the BuildingHavenotUnLock template.
                msg = string.Format(GameMessage.GetLang("BuildingHavenotUnLock"), GameMessage.GetLang(_buildRef.Name));
                GameMessage.TipsMessage(msg);
                break;
            case TangledWarfareWinBiz.E_RankStatu.FuncClosed:
                RefFunctionOpen _ref = RefFunctionOpen.GetRefData((int)(FunctionOpenType.f_FreePvP));
                // The template receives the team level that unlocks the free PvP function, the
                // same threshold that GetRankEnable compares against.
                msg = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), _ref.TeamLevelNeed);
                GameMessage.TipsMessage(msg);
                break;
        }
    }

    /// <summary>
    /// 打开每日任务
    /// </summary>
    private void OnOpenMissionBtnClick()
    {
        // Nothing opens until the task data returns; the callback decides what happens next.
        redemptionMode.QueryFreePvPQueryDailyTask(QueryFreePvPQueryDailyTaskCallBack);
    }

    /// <summary>
    /// 请求自由pvp获取每日任务数据回调
    /// </summary>
    private void QueryFreePvPQueryDailyTaskCallBack(bool _isOk)
    {
        if (_isOk)
        {
            // All windows, this one included, are closed before the task window opens; on a false
            // result nothing changes and this window stays.
            Singleton<UIWindowController>.Instance.CloseAllWindow();

            //跳转
            MeleeBattleTaskBiz _biz = new MeleeBattleTaskBiz();
            Singleton<UIWindowController>.Instance.OpenWindow("MeleeBattleTaskWin", _biz);
        }

    }

    /// <summary>
    /// 排位赛介绍
    /// </summary>
    private void OnPromotionBtnClick()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("MeleeBattleRankPromotionWin");
    }

    /// <summary>
    /// 开始挑战
    /// </summary>
    private void OnChallengeBtnClick()
    {
        TangledWarfareModel _model = Singleton<PersistentMgr>.Instance.GetInterface<TangledWarfareModel>();

        TangledWarfareModel.E_ChallengeStatu state = _model.GetChallengeStatu();
        switch (state)
        {
            case TangledWarfareModel.E_ChallengeStatu.Ok:
                // DungeonMgr is set to melee before team editing opens, and the same type is also
                // passed to TeamEditBiz.
                Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.MeleeBattle;
                TeamEditBiz teamEditBiz = new TeamEditBiz(true,
                                                          EDungeonType.MeleeBattle,
                                                          EDungeonTeamType.Attacker,
                                                          TeamEditType.MeleeBattle);
                Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", teamEditBiz);
                // This window is closed only after the team edit window has been opened.
                Singleton<UIWindowController>.Instance.CloseWindow("TangledWarfareWin");
                break;
            case TangledWarfareModel.E_ChallengeStatu.NoEnergy:
                IShopData shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();

                // Of the two actions, the first is empty and the second opens the resource
                // purchase window with the same ItemPurchaseBiz arguments as OnEnergyBtnClick.
                GameMessage.ConfirmCancelBox(GameMessage.GetLang("VigourPurchaseTip"), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), ()=> { },
                    () =>
                    {
                        ItemPurchaseBiz _biz = new ItemPurchaseBiz(shopData, 4003);
                        Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", _biz);
                    },string.Empty, false);
                break;
            case TangledWarfareModel.E_ChallengeStatu.NoStarted:
                // Shown when the client day or time falls outside the configured schedule.
                GameMessage.TipsMessage(GameMessage.GetLang("UnlockedTips"));
                break;
        }
    }

    /// <summary>
    /// 打开规则界面
    /// </summary>
    private void OnRuleBtnClick()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("MeleeBattleRulesWin");
    }

    /// <summary>
    /// 返回按钮点击
    /// </summary>
    private void OnReturnBtnClick()
    {
        // Closing this window and opening the melee page is also what Escape does through
        // OnEscapeClick.
        Singleton<UIWindowController>.Instance.CloseWindow("TangledWarfareWin");
        Singleton<UIWindowController>.Instance.OpenWindow("MeleeBattlePageWin");
    }

    /// <summary>
    /// 打开体力界面
    /// </summary>
    private void OnEnergyBtnClick()
    {
        IShopData shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
        ItemPurchaseBiz _biz = new ItemPurchaseBiz(shopData, 4003);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", _biz);
    }

    /// <summary>
    /// 打开金币界面
    /// </summary>
    private void OnGoldBtnClick()
    {
        Singleton<ThirdPlatformManager>.Instance.OpenRechargeScreen();
    }

    private void QueryTangledWarfareCallBack(bool _isOk)
    {
        if (_isOk)
        {

        }
    }


    /// <summary>
    /// IEscape implement
    /// </summary>
    /// <returns></returns>
    public bool OnEscapeClick()
    {
        // Handles Escape only while the window is fully open and returns true then; in any other
        // state it returns false and does nothing.
        if (this.windowState == WindowState.Opened)
        {
            this.OnReturnBtnClick();
            return true;
        }

        return false;
    }
}

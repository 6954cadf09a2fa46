/*
 * Runs the summon screen, which has a gold track and a diamond track, each with a single and a
 * ten-pull button, plus an activity hero banner, a hero soul box entry, a preview and a hero shard
 * shop. OnInitGUI resolves all controls once by hierarchy path. AddSubscribe takes the
 * LuckDrawBiz, fills the activity banner and cost panels, and subscribes to the biz values so that
 * changes in free state, free count or draw totals redraw only the matching tips and panels.
 * OnAfterOpen wires the buttons and biz.luckDrawOkEvent, which needs biz already set by
 * AddSubscribe, and OnPreClose removes them again. Each draw click checks a stage requirement and
 * the backpack limit before calling the biz. The nested CostPanel shows an item icon and amount
 * and turns red while the player owns less than the amount.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Escape is handled through OnEscapeClick, which closes the window under the same conditions as
/// the close button.
/// </summary>
public class LuckDrawWin : UIBaseWindow, IEscapeClickHandler

{
    #region 界面元素

    //*******************************  标准召唤  ***********************************
    private GameObject goGoldLuckDraw;
    private Text txtGoldExtraAwardTips;//标准召唤额外奖励Tips
    private GameObject goGoldFreeCD;
    private Text txtGoldFreeCountDown;//标准召唤免费倒计时
    private GameObject goGoldFreeUseUpTip;//标准召唤免费次数用光
    private Button btnGoldLuckDrawOnce;
    private Button btnGoldLuckDrawTens;

    //标准召唤单次花费
    private CostPanel goldCostOnce;

    //标准召唤十连抽花费
    private CostPanel goldCostTens;

    //******************************* 钻石召唤 ************************************
    private GameObject goDiamondLuckDraw;
    private Text txtDiaExtraAwardTips;    //钻石召唤额外奖励Tips
    private GameObject goDiamondFreeCD;
    private Text txtDiamondFreeCountDown;//钻石召唤免费倒计时

    Text txtDiamondTenTimesExtraAwardTips;  //钻石召唤10次额外奖励获得提示


    private Button btnDiaLuckDrawOnce;
    private Button btnDiaLuckDrawTens;

    //钻石召唤单次花费
    private CostPanel diamondCostOnce;
    //钻石召唤十连抽花费
    private CostPanel diamondCostTens01;
    /// <summary>
    /// The diamond ten-pull has two cost panels because its cost comes back as two entries,
    /// costs10[0] and costs10[1], and each panel is shown only while its amount is above zero.
    /// </summary>
    private CostPanel diamondCostTens02;

    //*******************************  英雄召唤活动 ***********************************

    private Image imgDiamondBgOnce; //钻石召唤按钮的背景
    private Image imgDiamondBgTens; //钻石召唤按钮的背景

    //英雄召唤活动奖励英雄的头像
    private GameObject goActivityHeroHead;
    private Image imgActivityHeroHead;
    private Image imgActivityHeroStarLevel;

    private Text txtActivityContent;//活动英雄提示内容
    private Text txtActivityTime;       //活动时间


    // 英雄碎片商店按钮
    private Button btnHeroShop;
    private Button btnLuckDrawShop;

    private Button btnClose;

    private GameObject goHeroSoulBox;
    private Button btnHeroSoulBox;

    private Button btnPreview;
    #endregion

    /************************************************Logic*********************************************/
    #region 界面逻辑

    private LuckDrawBiz biz;

    /// <summary>
    /// Every lookup is by child path under this window, so renaming or moving a node in the prefab
    /// breaks the lookup here instead of later.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btnClose = this.GetChildControl<Button>("Btn_Close");
        btnPreview = this.GetChildControl<Button>("Btn_Preview");
        btnHeroShop = this.GetChildControl<Button>("Btn_HeroShop");

        goGoldLuckDraw = this.transform.Find("Go_NormalLuckDraw").gameObject;
        txtGoldExtraAwardTips = goGoldLuckDraw.GetChildControl<Text>("Txt_Des");
        goGoldFreeCD = this.transform.Find("Go_NormalLuckDraw/Go_FreeCD").gameObject;
        txtGoldFreeCountDown = goGoldFreeCD.GetChildControl<Text>("Txt_NormalFreeTimes");
        goGoldFreeUseUpTip = this.transform.Find("Go_NormalLuckDraw/Go_FreeUseUpTip").gameObject;
        btnGoldLuckDrawOnce = goGoldLuckDraw.GetChildControl<Button>("Go_Once/Btn_LuckDraw");
        btnGoldLuckDrawTens = goGoldLuckDraw.GetChildControl<Button>("Go_Tens/Btn_LuckDraw");

        //标准召唤
        goldCostOnce = new CostPanel();
        goldCostOnce.BindController(this.transform.Find("Go_NormalLuckDraw/Go_Once/Go_Cost").gameObject);

        goldCostTens = new CostPanel();
        goldCostTens.BindController(this.transform.Find("Go_NormalLuckDraw/Go_Tens/Go_Cost").gameObject);


        goDiamondLuckDraw = this.transform.Find("Go_DiamondlLuckDraw").gameObject;
        // These diamond tip texts sit under Go_NoticeList at the window root, not under the
        // diamond group, so they are found from this window.
        txtDiaExtraAwardTips = this.GetChildControl<Text>("Go_NoticeList/Txt_DiamondDes");
        txtDiamondTenTimesExtraAwardTips = this.GetChildControl<Text>("Go_NoticeList/Txt_DiamondTenDes");


        goDiamondFreeCD = this.transform.Find("Go_DiamondlLuckDraw/Go_FreeCD").gameObject;
        txtDiamondFreeCountDown = goDiamondFreeCD.GetChildControl<Text>("Txt_NormalFreeTimes");
        btnDiaLuckDrawOnce = goDiamondLuckDraw.GetChildControl<Button>("Go_Once/Btn_LuckDraw");
        btnDiaLuckDrawTens = goDiamondLuckDraw.GetChildControl<Button>("Go_Tens/Btn_LuckDraw");
        // The Image is taken from the same node as the button, so the sprite swap in
        // InitWindowInfo changes the button's own background.
        imgDiamondBgOnce = goDiamondLuckDraw.GetChildControl<Image>("Go_Once/Btn_LuckDraw");
        imgDiamondBgTens = goDiamondLuckDraw.GetChildControl<Image>("Go_Tens/Btn_LuckDraw");

        //钻石召唤
        diamondCostOnce = new CostPanel();
        diamondCostOnce.BindController(this.transform.Find("Go_DiamondlLuckDraw/Go_Once/Go_Cost").gameObject);

        diamondCostTens01 = new CostPanel();
        // Go_Cost0 shows costs10[0] and Go_Cost1 shows costs10[1] in RefreshDiamondLuckDrawCost.
        diamondCostTens01.BindController(this.transform.Find("Go_DiamondlLuckDraw/Go_Tens/Go_Cost0").gameObject);

        diamondCostTens02 = new CostPanel();
        diamondCostTens02.BindController(this.transform.Find("Go_DiamondlLuckDraw/Go_Tens/Go_Cost1").gameObject);

        goActivityHeroHead = transform.Find("Go_ActivityNewHeroIcon").gameObject;
        txtActivityContent = this.GetChildControl<Text>("Go_NoticeList/Txt_ActivityNewHeroContent");
        txtActivityTime = this.GetChildControl<Text>("Go_NoticeList/Txt_ActivityNewHeroTime");

        imgActivityHeroStarLevel = goActivityHeroHead.GetChildControl<Image>("HeroHeadPortraitCtrl/Img_StarLevel");
        imgActivityHeroHead = goActivityHeroHead.GetChildControl<Image>("HeroHeadPortraitCtrl/Img_Icon");

        goHeroSoulBox = this.transform.Find("Go_VIPLuckDraw").gameObject;
        btnHeroSoulBox = this.GetChildControl<Button>("Go_VIPLuckDraw/Btn_LuckDraw");

    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // The soul box group is shown only when the VIP level is at least the unlock level in
        // HeroSoulBoxModel. This is checked on each open and is not updated while the window is
        // open.
        goHeroSoulBox.SetActive(Singleton<CharacterMgr>.Instance.VipLevel.Value >= Singleton<PersistentMgr>.Instance.GetInterface<HeroSoulBoxModel>().heroSoulBoxVipUnlock);
        // Reset on open. OnGoldFreeTimesChange shows the tip again when the free count is zero or
        // less.
        goGoldFreeUseUpTip.SetActive(false);

        //加载召唤NPC
        Singleton<UIWindowController>.Instance.OpenWindow("LuckDrawResourceWin");
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Listeners are added on every open and cleared with RemoveAllListeners in OnPreClose, so
        // reopening does not stack duplicate handlers.
        btnGoldLuckDrawOnce.onClick.AddListener(BtnGoldLuckDrawOnce_OnClick);
        btnGoldLuckDrawTens.onClick.AddListener(BtnGoldLuckDrawTens_OnClick);
        btnDiaLuckDrawOnce.onClick.AddListener(BtnDiaLuckDrawOnce_OnClick);
        btnDiaLuckDrawTens.onClick.AddListener(BtnDiaLuckDrawTens_OnClick);
        btnPreview.onClick.AddListener(BtnPreview_OnClick);
        btnHeroShop.onClick.AddListener(BtnHeroShop_OnClick);
        btnHeroSoulBox.onClick.AddListener(BtnHeroSoulBox_OnClick);
        btnClose.onClick.AddListener(BtnClose_OnClick);
        // After a successful draw the cost panels are redrawn. The same handler is removed in
        // OnPreClose.
        biz.luckDrawOkEvent += RefreshDiamondLuckDrawCost;
        //播放界面弹出动画
        animator.Play("Open", 0, 1.0f);

        // Both draw groups are forced back to unit scale on every open.
        goGoldLuckDraw.transform.localScale = Vector3.one;
        goDiamondLuckDraw.transform.localScale = Vector3.one;
    }

    protected override void OnPreClose()
    {
        //关闭召唤NPC
        Singleton<UIWindowController>.Instance.CloseWindow("LuckDrawResourceWin", true);

        btnGoldLuckDrawOnce.onClick.RemoveAllListeners();
        btnGoldLuckDrawTens.onClick.RemoveAllListeners();
        btnDiaLuckDrawOnce.onClick.RemoveAllListeners();
        btnDiaLuckDrawTens.onClick.RemoveAllListeners();
        btnHeroSoulBox.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();
        btnPreview.onClick.RemoveAllListeners();
        btnHeroShop.onClick.RemoveAllListeners();

        // Activity elements are hidden on close. InitWindowInfo shows them again only when an
        // activity is running.
        txtActivityContent.gameObject.SetActive(false);
        txtActivityTime.gameObject.SetActive(false);
        goActivityHeroHead.SetActive(false);
        // base.OnPreClose runs last, after all listeners and the biz event are detached.
        biz.luckDrawOkEvent -= RefreshDiamondLuckDrawCost;
        base.OnPreClose();
    }

    #endregion

    /************************************************Actions*******************************************/
    #region 界面事件

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The as cast gives null for any other biz type, and InitWindowInfo would then fail on its
        // first use of biz.
        this.biz = windowBiz as LuckDrawBiz;

        // The banner and costs are filled before the subscriptions are added, so the handlers
        // below can assume the cost panels are populated.
        InitWindowInfo();

		// Each reactive value feeds its own handler, which redraws only the part of the screen
		// tied to that value.
		subscribe.Add(biz.goldOnceLuckDrawTotal.Subscribe(x => OnGoldOnceLuckDrawTotalChange(x)));
		subscribe.Add(biz.diamondLuckDrawTotal.Subscribe(x => OnDiamondOnceLuckDrawTotalChange(x)));

		subscribe.Add(biz.glodLukDrawFreeTimes.Subscribe(x => OnGoldFreeTimesChange(x)));

		subscribe.Add(biz.isGoldFree.Subscribe(x => OnGoldFreeableChange(x)));
		subscribe.Add(biz.isDiamondFree.Subscribe(x => OnDiamondFreeableChange(x)));
    }

    /// <summary>
    /// Starts at 1.0 so the first Update with a biz goes over the threshold at once. After that it
    /// resets to 0, so the countdowns are rewritten about once per second and not every frame.
    /// </summary>
    private float surplusTimeRefeshTimer = 1.0f;
    protected override void Update()
    {
        base.Update();
        if (biz != null)
        {
            surplusTimeRefeshTimer += Time.deltaTime;
            if (surplusTimeRefeshTimer > 1.0f)
            {
                // The remaining seconds are truncated to int. Gold uses the MS formatter and
                // diamond the HMS formatter.
                txtGoldFreeCountDown.text = TimeUtil.ConvertSecondsToFormatStringMS((int)biz.nextGoldLuckDrawFreeSurplusTime);
                txtDiamondFreeCountDown.text = TimeUtil.ConvertSecondsToFormatStringHMS((int)biz.nextDiaLuckDrawFreeSurplusTime);
                surplusTimeRefeshTimer = 0;
            }
        }
    }

    /// <summary>
    /// Checks run in order: the stage in LuckdrawUnLockStageCondition must have a star value above
    /// zero, then the item stack limit must not be exceeded. Only then does a single gold draw go
    /// out, passing the current free flag so the biz can spend a free draw.
    /// </summary>
    private void BtnGoldLuckDrawOnce_OnClick()
    {
        ChapterModel chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        bool unlock = chapterModel.GetChallengeStarData(Singleton<GeneralDefine>.Instance.LuckdrawUnLockStageCondition) > 0;
        if (!unlock)
        {
            int challengeId = Singleton<GeneralDefine>.Instance.LuckdrawUnLockStageCondition;
            var refdata = RefChallenge.GetRefdata(challengeId);
            // The tip names the required stage using its localized name from RefChallenge.
            GameMessage.TipsMessage(GameMessage.GetLang("DiamondFlashCard_Tips", GameMessage.GetLang(refdata.name)));
            return;
        }

        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())//到达上限不能召唤
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"));
            return;
        }
        biz.GoldLuckDraw(1, biz.isGoldFree.Value);
    }

    /// <summary>
    /// Same checks as the single gold draw.
    /// </summary>
    private void BtnGoldLuckDrawTens_OnClick()
    {
        ChapterModel chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        bool unlock = chapterModel.GetChallengeStarData(Singleton<GeneralDefine>.Instance.LuckdrawUnLockStageCondition) > 0;
        if (!unlock)
        {
            int challengeId = Singleton<GeneralDefine>.Instance.LuckdrawUnLockStageCondition;
            var refdata = RefChallenge.GetRefdata(challengeId);
            GameMessage.TipsMessage(GameMessage.GetLang("DiamondFlashCard_Tips", GameMessage.GetLang(refdata.name)));
            return;
        }

        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())//到达上限不能召唤
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"));
            return;
        }
		// A ten-pull never uses the free draw, so false is always passed.
		biz.GoldLuckDraw(10, false);
    }

    /// <summary>
    /// Diamond draws check their own stage, LuckdrawDiamondCondition, which can differ from the
    /// gold stage.
    /// </summary>
    private void BtnDiaLuckDrawOnce_OnClick()
    {
        int challengeId = Singleton<GeneralDefine>.Instance.LuckdrawDiamondCondition;
        ChapterModel chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        var chapterStar = chapterModel.GetChallengeStarData(challengeId);
        if (chapterStar <= 0)
        {
            var refdata = RefChallenge.GetRefdata(challengeId);
            GameMessage.TipsMessage(GameMessage.GetLang("DiamondFlashCard_Tips", GameMessage.GetLang(refdata.name)));
            return;
        }

        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())//到达上限不能召唤
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"));
            return;
        }
		biz.DiamondLuckDraw(1, biz.isDiamondFree.Value);
    }

    /// <summary>
    /// Same checks as the single diamond draw. The free flag is again always false for ten pulls.
    /// </summary>
    private void BtnDiaLuckDrawTens_OnClick()
    {
        int challengeId = Singleton<GeneralDefine>.Instance.LuckdrawDiamondCondition;
        ChapterModel chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        var chapterStar = chapterModel.GetChallengeStarData(challengeId);
        if (chapterStar <= 0)
        {
            var refdata = RefChallenge.GetRefdata(challengeId);
            GameMessage.TipsMessage(GameMessage.GetLang("DiamondFlashCard_Tips", GameMessage.GetLang(refdata.name)));
            return;
        }

        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())//到达上限不能召唤
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"));
            return;
        }
        biz.DiamondLuckDraw(10,false);
    }

    private void BtnHeroSoulBox_OnClick()
    {
        // The query is asynchronous. The window switch happens only in OnQueryHeroSoulBoxCallBack.
        biz.RequestQueryHeroSoulBox(OnQueryHeroSoulBoxCallBack);
    }

    /// <summary>
    /// On success this window closes and HeroSoulBoxWin opens with a new HeroSoulBoxBiz. On failure
    /// only a debug log is written and the summon window stays open.
    /// </summary>
    private void OnQueryHeroSoulBoxCallBack(bool _ok)
    {
        if (_ok)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, false);
            HeroSoulBoxBiz _biz = new HeroSoulBoxBiz();
            Singleton<UIWindowController>.Instance.OpenWindow("HeroSoulBoxWin", _biz);
        }
        else
            CatDebugger.Log("请求魂匣信息失败！");
    }

    #region 召唤镜头控制
    private void BtnClose_OnClick()
    {
        // The close is ignored without feedback while a server query is in flight or the first
        // current state of the summon state machine is not LuckDrawDefault, so an animation or
        // request in progress cannot be interrupted.
        if(biz.isServerQuiring == false && LuckDrawStateMachine.Instance.stateMachine.CurrentStates[0] is LuckDrawDefault)
        {
            //关闭召唤界面
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
            //摄像机返回后再打开主界面和资源条
            MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
            // MainWin and ResourceWin are opened only in this callback, after the camera has
            // stopped looking at the building named by biz.buildingType.
            stage.MainCityPresent.StopLookAtBuilding(biz.buildingType, delegate 
            {
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
            });
        }
    }
    #endregion

    private void BtnPreview_OnClick()
    {
        // The preview always opens with the Diamond type, whichever track the player was looking
        // at.
        LuckDrawPreviewBiz _biz = new LuckDrawPreviewBiz(LuckDrawPreviewBiz.PreviewType.Diamond);
        Singleton<UIWindowController>.Instance.OpenWindow("LuckdrawPreviewWin", _biz);
    }

    private void BtnHeroShop_OnClick()
    {

        // Opens the VIP shop on its hero shard exchange.
        VipShopBiz _biz = new VipShopBiz(ExchangeType.HeroShard);
        Singleton<UIWindowController>.Instance.OpenWindow("VipShopWin", _biz);
    }

    #region 封装方法

    /// <summary>
    /// Chooses between the activity layout and the normal layout for the diamond buttons and
    /// banner. In both cases it ends by redrawing the diamond and ten-pull costs.
    /// </summary>
    private void InitWindowInfo()
    {
        if (biz.isActivityLuckDraw)
        {
            goActivityHeroHead.SetActive(true);

            RefIcon.SetSprite(imgDiamondBgOnce, "DiamondActivityLuckDrawBtn");
            RefIcon.SetSprite(imgDiamondBgTens, "DiamondActivityLuckDrawBtn");

            txtActivityContent.gameObject.SetActive(true);
            txtActivityTime.gameObject.SetActive(true);

            // activityLuckDrawTime is read as three colon-separated integers: begin, end and an
            // item id. For example, a value of "b:e:i" gives begin b, end i's hero from item i,
            // and end time e. With any other number of parts, the hero icon, text and time are not
            // filled, but the activity elements stay visible.
            string[] values = biz.activityLuckDrawTime.Split(':');
            if (values != null && values.Length == 3)
            {
                // The third field is an item id, which is mapped to a hero id. That hero id then
                // drives the icon, star sprite and name.
                int heroId = LuaFramework.UtilGame.GetHeroIdForItemId(int.Parse(values[2]));
                int star = LuaFramework.UtilGame.GetHeroStar(heroId);
                RefActor heroRefdata = RefActor.GetRefData(heroId);

                RefIcon.SetSprite(imgActivityHeroHead, heroRefdata.HeadIcon);
                // Star sprites are indexed from zero, so a 1-star hero uses HeroStarKeySet[0]. A
                // star value of 0 would fall outside the array.
                RefIcon.SetSprite(imgActivityHeroStarLevel, Constant.HeroStarKeySet[star - 1]);

                string heroName = LuaFramework.UtilGame.GetHeroName(heroId);
                txtActivityContent.text = string.Format(GameMessage.GetLang("NewHeroSummonTips"), heroName);


                // Each part of the begin and end times is padded to two digits with D2, so March 5
                // at 9:07 gives "03", "05", "09", "07". Eight arguments fill the ActivityDate
                // format.
                DateTime beginDateTime = TimeUtil.GetDataTime(int.Parse(values[0]));
                DateTime endDateTime = TimeUtil.GetDataTime(int.Parse(values[1]));
                txtActivityTime.text = string.Format(GameMessage.GetLang("ActivityDate"),
                    beginDateTime.Month.ToString("D2"),
                    beginDateTime.Day.ToString("D2"),
                    beginDateTime.Hour.ToString("D2"),
                    beginDateTime.Minute.ToString("D2"),
                    endDateTime.Month.ToString("D2"),
                    endDateTime.Day.ToString("D2"),
                    endDateTime.Hour.ToString("D2"),
                    endDateTime.Minute.ToString("D2"));
            }


        }
        else
        {
            // In the normal layout the diamond buttons use the plain sprite and all activity
            // elements are hidden.
            RefIcon.SetSprite(imgDiamondBgOnce, "DiamondLuckDrawBtn");
            RefIcon.SetSprite(imgDiamondBgTens, "DiamondLuckDrawBtn");
            goActivityHeroHead.SetActive(false);
            txtActivityContent.gameObject.SetActive(false);
            txtActivityTime.gameObject.SetActive(false);
        }

        //设置钻石召唤消耗数据
		RefreshDiamondLuckDrawCost ();
    }

    /// <summary>
    /// The gold cooldown is shown only when the draw is not free right now and free draws remain.
    /// For example, free = false with 2 draws left shows the countdown, and 0 left hides it. A free
    /// draw shows the remaining-free text instead of a price.
    /// </summary>
    private void OnGoldFreeableChange(bool _value)
    {
        goGoldFreeCD.SetActive(!_value && biz.glodLukDrawFreeTimes.Value > 0);

        // The cost is always calculated for one draw, because this panel belongs to the
        // single-draw button.
        LuckDrawBiz.LuckDrawCost lcost = biz.CalculateGoldLuckDrawCost(1);
        if (_value)
        {
            string content = GameMessage.GetLang("LuckDrawFreeTimesSurplus", biz.glodLukDrawFreeTimes.Value);
            goldCostOnce.DisplayCost(lcost.id, content);
        }
        else
        {
            goldCostOnce.DisplayCost(lcost.id, lcost.num);
        }
    }

    /// <summary>
    /// The single diamond cost is chosen in this priority: free text, then costs[0] when its amount
    /// is above zero, then a discounted costs[1], then a plain costs[1]. This is the same choice
    /// RefreshDiamondLuckDrawCost makes.
    /// </summary>
    private void OnDiamondFreeableChange(bool _value)
    {
        // Unlike gold, the diamond cooldown depends only on the free flag, with no remaining-count
        // check.
        goDiamondFreeCD.SetActive(!_value);

        var costs = biz.CalculateDiamondLuckDrawCost(1);
        var diamondDiscount = biz.GetDiamondLuckDrawOnceDiscount();
        // A discount counts only when it lies strictly between 0 and 1, such as 0.8. A value of 0
        // or 1 falls back to the plain price.
        bool flg = diamondDiscount > 0 && diamondDiscount < 1f;

        if (biz.isDiamondFree.Value)
        {
            string content = string.Empty;
            content = GameMessage.GetLang("DiamondLuckDrawFree");
            diamondCostOnce.DisplayCost(costs[1].id, content);
        }
        else if (costs[0].num > 0)//经验值召唤
        {
            diamondCostOnce.DisplayCost(costs[0].id, costs[0].num);
        }
        else if (flg)
        {
            diamondCostOnce.DisplayCost(costs[1].id, costs[1].num, diamondDiscount);
        }
        else
        {
            diamondCostOnce.DisplayCost(costs[1].id, costs[1].num);
        }
    }

    /// <summary>
    /// The use-up tip and the cooldown rule out each other: times &lt;= 0 shows the tip, and times
    /// &gt; 0 with no free draw available shows the countdown.
    /// </summary>
    private void OnGoldFreeTimesChange(int _times)
    {
        goGoldFreeUseUpTip.SetActive(_times <= 0);
        goGoldFreeCD.SetActive(_times > 0 && !biz.isGoldFree.Value);

        LuckDrawBiz.LuckDrawCost lcost = biz.CalculateGoldLuckDrawCost(1);
        if (biz.isGoldFree.Value)
        {
			string content = GameMessage.GetLang("LuckDrawFreeTimesSurplus", biz.glodLukDrawFreeTimes.Value);
            goldCostOnce.DisplayCost(lcost.id, content);
        }
        else
        {
            goldCostOnce.DisplayCost(lcost.id, lcost.num);
        }
    }
    /// <summary>
    /// The tip counts toward every tenth draw. With _times % 10 == 9 the coming draw is the bonus
    /// one, and otherwise 9 - (_times % 10) draws remain. For example, 23 shows 6 remaining and 19
    /// shows the bonus tip. Zero returns early with the same bonus text.
    /// </summary>
    private void OnGoldOnceLuckDrawTotalChange(int _times)
    {
        if (_times == 0)
        {
            txtGoldExtraAwardTips.text = GameMessage.GetLang("ThisGoldLuckDrawExtraAward");
            return;
        }
        int tempTimes = _times % 10;
        if (tempTimes == 9)
        {
            txtGoldExtraAwardTips.text = GameMessage.GetLang("ThisGoldLuckDrawExtraAward");
        }
        else
        {
            txtGoldExtraAwardTips.text = GameMessage.GetLang("GoldLuckDrawExtraAwardSurplusTimes", 9 - tempTimes);
        }
    }

    /// <summary>
    /// Works like the gold tip, but (_times / 10) % 2 switches between the normal keys and the
    /// 3Star keys for each block of ten. For example, 15 gives remainder 5 and block 1, so the
    /// 3Star text with 4 remaining. 29 gives block 0 with remainder 9, so the normal bonus text.
    /// </summary>
    private void OnDiamondOnceLuckDrawTotalChange(int _times)
    {
        if (_times == 0)
        {
            txtDiaExtraAwardTips.text = GameMessage.GetLang("ThisDiaLuckDrawExtraAward");
            return;
        }
        int tempTimes = _times % 10;
        int count = _times / 10 % 2;
        if (tempTimes == 9)
        {
            txtDiaExtraAwardTips.text = GameMessage.GetLang(count == 0 ? "ThisDiaLuckDrawExtraAward" : "ThisDiaLuckDrawExtraAward3Star");
        }
        else
        {
            txtDiaExtraAwardTips.text = GameMessage.GetLang(count == 0 ? "DiaLuckDrawExtraAwardSurplusTimes" : "DiaLuckDrawExtraAwardSurplusTimes3Star", 9 - tempTimes);
        }
    }
	/// <summary>
	/// 刷新钻石召唤 价格信息
	/// </summary>
	private void RefreshDiamondLuckDrawCost()
	{
		// The ten-times bonus tip is shown only while diamondTenTimes is zero or less.
		txtDiamondTenTimesExtraAwardTips.gameObject.SetActive(biz.luckDrawData.diamondTenTimes <= 0);


		LuckDrawBiz.LuckDrawCost[] costs = biz.CalculateDiamondLuckDrawCost(1);
		var diamondDiscount = biz.GetDiamondLuckDrawOnceDiscount();
		bool flg = diamondDiscount > 0 && diamondDiscount < 1f;
		string content;

		if (biz.isDiamondFree.Value)
		{
			content = string.Empty;
			content = GameMessage.GetLang("DiamondLuckDrawFree");
			diamondCostOnce.DisplayCost(costs[1].id, content);
		}
		else if (costs[0].num > 0)//经验值召唤
		{
			diamondCostOnce.DisplayCost(costs[0].id, costs[0].num);
		}
		else if (flg)
		{
			diamondCostOnce.DisplayCost(costs[1].id, costs[1].num, diamondDiscount);
		}
		else
		{
			diamondCostOnce.DisplayCost(costs[1].id, costs[1].num);
		}

		//------------------------10连抽---------------------
		LuckDrawBiz.LuckDrawCost lcost = biz.CalculateGoldLuckDrawCost(10);
		goldCostTens.DisplayCost(lcost.id, lcost.num);

        // Each ten-pull panel is shown only when its amount is above zero. Both can show together,
        // or both can be hidden when both amounts are zero.
        var costs10 = biz.CalculateDiamondLuckDrawCost(10);
		if (costs10[0].num > 0)
		{
			diamondCostTens01.SetActive(true);
			diamondCostTens01.DisplayCost(costs10[0].id, costs10[0].num);
		}
		else

		{
			diamondCostTens01.SetActive(false);
		}

		if (costs10[1].num > 0)
		{
			diamondCostTens02.SetActive(true);
			diamondCostTens02.DisplayCost(costs10[1].id, costs10[1].num);
		}
		else
		{
			diamondCostTens02.SetActive(false);
		}
	}

    #endregion

    #endregion
    
    /// <summary>
    /// 统一的花费面板类
    /// </summary>
    private class CostPanel
    {
        /// <summary>
        /// itemId and requireNum are kept so OnItemNumChange can re-check ownership when the
        /// inventory changes after the panel is drawn.
        /// </summary>
        private GameObject parent;
        private Image imgIcon;
        private Text txtCost;
        private int itemId;
        private int requireNum;

        private Transform tranformDiscount;
        private Text txtOriginalPrice;
        private Text txtDiscountPrice;

        public CostPanel() { }

        /// <summary>
        /// Must be called before any DisplayCost. The discount group and its texts are optional,
        /// which is why DisplayCost checks them before use.
        /// </summary>
        public void BindController(GameObject _parent)
        {
            this.parent = _parent;
            this.imgIcon = this.parent.GetChildControl<Image>("Img_Icon");
            this.txtCost = this.parent.GetChildControl<Text>("Txt_Num");
            this.tranformDiscount = this.parent.transform.Find("Go_Discount");
            this.txtOriginalPrice = parent.GetChildControl<Text>("Go_Discount/Txt_Orign");
            this.txtDiscountPrice = parent.GetChildControl<Text>("Go_Discount/Txt_Num");
        }

        /// <summary>
        /// Text-only mode, used for free draws. requireNum is set to 0, the colour stays white, and
        /// the inventory handler is detached because there is no shortage to track.
        /// </summary>
        public void DisplayCost(int _costId, string _content)
        {
            this.itemId = _costId;
            this.requireNum = 0;

            RefUniformItem refdata = RefUniformItem.GetRefdata(_costId);
            RefIcon.SetSprite(imgIcon,refdata.Icon);
            txtCost.gameObject.SetActive(true);
            txtCost.text = _content;
            txtCost.color = Constant.CatColorWhite;
            if (tranformDiscount)
                tranformDiscount.gameObject.SetActive(false);
            // Removing a handler that was never added has no effect on a C# event, so this is safe
            // to call whether or not one was attached.
            Singleton<ItemManager>.Instance.ItemStackChangeEvent -= OnItemNumChange;
        }

        public void DisplayCost(int _costId, int _num)
        {
            this.itemId = _costId;
            this.requireNum = _num;

            RefUniformItem refdata = RefUniformItem.GetRefdata(_costId);
            RefIcon.SetSprite(imgIcon, refdata.Icon);
            txtCost.gameObject.SetActive(true);
            txtCost.text = _num.ToString();

            int count = Singleton<ItemManager>.Instance.GetItemNum(itemId);
            // Red means the player owns fewer than the required amount. For example, owning 50
            // with 100 required gives red.
            txtCost.color = count < requireNum ? Constant.CatColorRed : Constant.CatColorWhite;

            if (tranformDiscount)
                tranformDiscount.gameObject.SetActive(false);
            // Removing the handler before adding it keeps exactly one subscription, however many
            // times the panel is redrawn.
            Singleton<ItemManager>.Instance.ItemStackChangeEvent -= OnItemNumChange;
            Singleton<ItemManager>.Instance.ItemStackChangeEvent += OnItemNumChange;
        }

        /// <summary>
        /// Discount mode hides the plain amount and shows the discounted price next to the
        /// undiscounted price.
        /// </summary>
        public void DisplayCost(int _costId, int _num, float _discount)
        {
            itemId = _costId;
            requireNum = _num;

            RefUniformItem refdata = RefUniformItem.GetRefdata(_costId);
            RefIcon.SetSprite(imgIcon,refdata.Icon);
            int count = Singleton<ItemManager>.Instance.GetItemNum(itemId);
            txtCost.gameObject.SetActive(false);
            if (tranformDiscount)
                tranformDiscount.gameObject.SetActive(true);
            if (txtDiscountPrice)
            {
                txtDiscountPrice.text = requireNum.ToString();
                txtDiscountPrice.color = count < requireNum ? Constant.CatColorRed : Constant.CatColorWhite;
            }
            if (txtOriginalPrice)
            {
                // The original price is rebuilt as requireNum / discount, so 80 at 0.8 shows 100.
                // A zero amount or a zero discount shows 0 and avoids dividing by zero.
                float tempValue = requireNum == 0 || _discount == 0f ? 0 : requireNum / _discount;
                txtOriginalPrice.text = Mathf.RoundToInt(tempValue).ToString(); 
            }
            Singleton<ItemManager>.Instance.ItemStackChangeEvent -= OnItemNumChange;
            Singleton<ItemManager>.Instance.ItemStackChangeEvent += OnItemNumChange;
        }

        public void SetActive(bool _active)
        {
            this.parent.SetActive(_active);
        }

        /// <summary>
        /// Reacts only to changes of the tracked item. It recolours txtCost using the amount stored
        /// by the last DisplayCost.
        /// </summary>
        private void OnItemNumChange(ItemStack _itemStack)
        {
            if (_itemStack.Item.UniformRefdata.ItemID == itemId)
            {
                int count = Singleton<ItemManager>.Instance.GetItemNum(itemId);
                txtCost.color = count < requireNum ? Constant.CatColorRed : Constant.CatColorWhite;
            }
        }
    }

    /// <summary>
    /// Returns true only when it handles the key: the window is Opened, no server query is pending,
    /// and the state machine is in LuckDrawDefault. Otherwise it returns false and leaves the
    /// escape to others.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (this.windowState==WindowState.Opened && biz.isServerQuiring == false && LuckDrawStateMachine.Instance.stateMachine.CurrentStates[0] is LuckDrawDefault)
        {
            BtnClose_OnClick();
            return true;
        }
        return false;
    }
}

/*
 * Drives the boss-invasion info window, where the player picks a boss, views its 3D model and
 * rewards, and summons it, abandons it, lowers its level or buys extra kill attempts. The window
 * opens in this order: OnInitGUI finds the controls, OnPreOpen moves the background onto the 3D
 * root canvas and loads the hero exhibition stage, OnAfterOpen wires the buttons, and AddSubscribe
 * binds the biz data and the BossIndex stream. OnPreClose undoes each of these steps. Picking a
 * boss sets BossIndex, and OnBossIndexChange then refreshes the cost, the model, the buttons and
 * the rewards. Server replies and model callbacks repaint the same widgets. Update runs a
 * per-second countdown to the next reward-window boundary and asks for the server time again when
 * it reaches zero.
 */
using System.Collections.Generic;
using OtherItem2 = NetClient.OtherItem2;
using NetClient;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;
using System;

public class BossInvadeInfoWin : UIBaseWindow, IEscapeClickHandler
{
    private Button Btn_Back;
    private Button Btn_Rank;
    private Button Btn_BossShop;
    private Image Image_BG;

    private Image Img_RedPoint;

    private Button Btn_Summon;
    private Image Img_Summon;
    private Text Txt_Summon;
    private Text Txt_Num_SummonCost;
    private Image Img_SummonCostIcon;

    private Button Btn_Help;
    private Text Txt_AchievementNotYet;
    private Text Txt_AchievementGoing;
    private Text Txt_CountDown;
    private Text Txt_Times_Kill;
    
    private GameObject Go_BossBtn;
    private Button Btn_Abandon;
    private Button Btn_Reduce;
    private Button Btn_LuckyHero;
    private Button Btn_Add;
    private Button Btn_RandomReward;
    
    /// <summary>
    /// Index into biz.biDataList of the boss on show; each published value runs OnBossIndexChange
    /// through the subscription made in AddSubscribe.
    /// </summary>
    private ReactiveProperty<int> BossIndex = new ReactiveProperty<int>(0);
    /// <summary>
    /// BossId of the selected entry, sent with summon and downgrade requests; set both by
    /// ChangeSelectedBoss and by OnBossIndexChange.
    /// </summary>
    public ReactiveProperty<int> curBossId = new ReactiveProperty<int>(0);

    /// <summary>
    /// Five base-reward slots, filled from the Go_Reward0..Go_Reward4 children; a boss with fewer
    /// rewards hides the extra slots.
    /// </summary>
    private GameObject[] Go_RewardList = new GameObject[5];

    private BossInvadeInfoScrollView BossInvadeInfoScrollView;

    private BossInvadeInfoBiz biz;

    /// <summary>
    /// Seconds left until the next reward-window boundary, set by OnRecv_GetServerTime and counted
    /// down by Update.
    /// </summary>
    int serverTimeCountDown;
    /// <summary>
    /// Update ticks only while this is true; it is cleared at zero so only one server-time request
    /// goes out per boundary.
    /// </summary>
    bool startCountDown = false;
    /// <summary>
    /// Pointer relay on the boss background; its down, drag and up lists feed the model-rotation
    /// handlers.
    /// </summary>
    CPDHandler cpdHandler;
    
    Actor BossActor;
    int ActorId;
    Animator Boss_Animator;
    Transform hero_position;
    Transform panel;
    bool isStartDrag;

    /// <summary>
    /// Starts at 1 so the first Update after a countdown begins crosses the threshold and paints
    /// the text on that frame instead of one second later.
    /// </summary>
    float timeCounter = 1.0f;
    
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Btn_Back = UGUITool.GetChildControl<Button>(gameObject, "Go_BossAttackInfo/Go_Back");
        Btn_Rank = UGUITool.GetChildControl<Button>(gameObject, "Go_BossAttackInfo/Go_BtnList/Btn_Rank");
        Btn_BossShop = UGUITool.GetChildControl<Button>(gameObject, "Go_BossAttackInfo/Go_BtnList/Btn_BossShop");
        Image_BG = UGUITool.GetChildControl<Image>(gameObject, "Image_BG");

        cpdHandler = UGUITool.GetChildControl<CPDHandler>(gameObject, "Image_BG_Boss");
        
        Img_RedPoint = UGUITool.GetChildControl<Image>(Btn_Rank.gameObject, "Img_RedPoint");

        Btn_Summon = UGUITool.GetChildControl<Button>(gameObject, "Go_BossAttackInfo/Btn_Summon");
        Img_Summon = UGUITool.GetChildControl<Image>(gameObject, "Go_BossAttackInfo/Btn_Summon/Img_Btn");
        Txt_Summon = UGUITool.GetChildControl<Text>(gameObject, "Go_BossAttackInfo/Btn_Summon/Text");
        Txt_Num_SummonCost = UGUITool.GetChildControl<Text>(gameObject, "Go_BossAttackInfo/Btn_Summon/Go_Cost/Txt_Num");
        Img_SummonCostIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_BossAttackInfo/Btn_Summon/Go_Cost/Img_Icon");

        Btn_Help = UGUITool.GetChildControl<Button>(gameObject, "Go_BossAttackInfo/Go_RewardList/Btn_Help");
        Txt_AchievementNotYet = UGUITool.GetChildControl<Text>(gameObject, "Go_BossAttackInfo/Go_Achievement/Txt_AchievementNotYet");
        Txt_AchievementGoing = UGUITool.GetChildControl<Text>(gameObject, "Go_BossAttackInfo/Go_Achievement/Txt_AchievementGoing");
        Txt_CountDown = UGUITool.GetChildControl<Text>(gameObject, "Go_BossAttackInfo/Go_Achievement/Txt_CountDown");
        Txt_Times_Kill = UGUITool.GetChildControl<Text>(gameObject, "Go_BossAttackInfo/Go_BossInfoList/Go_KillTime/Txt_Time");
        
        Go_BossBtn = transform.Find("Go_BossAttackInfo/Go_BossBtn").gameObject;
        Btn_Abandon = UGUITool.GetChildControl<Button>(Go_BossBtn, "Btn_Abandon");
        Btn_Reduce = UGUITool.GetChildControl<Button>(Go_BossBtn, "Btn_Reduce");
        Btn_LuckyHero = UGUITool.GetChildControl<Button>(gameObject, "Go_BossAttackInfo/Go_BtnList/Btn_LuckyHero");
        Btn_Add = UGUITool.GetChildControl<Button>(gameObject, "Go_BossAttackInfo/Go_BossInfoList/Go_KillTime/Btn_Add");
        Btn_RandomReward = UGUITool.GetChildControl<Button>(gameObject, "Go_BossAttackInfo/Go_RewardList/Go_List/Btn_RandomReward");

        for (int i = 0; i < Go_RewardList.Length;i++)
        {
            // Slot paths are built from the loop index, so the array length must match the number
            // of Go_RewardN children in the prefab.
            Go_RewardList[i] = transform.Find(string.Format("Go_BossAttackInfo/Go_RewardList/Go_List/Go_BaseReward/Go_Reward{0}", i)).gameObject;
        }
        
        BossInvadeInfoScrollView = UGUITool.GetChildControl<BossInvadeInfoScrollView>(gameObject, "Go_BossAttackInfo/Go_BossInfoList/Go_ScrollRect");
    }

    protected override void Update()
    {
        // Accumulates frame time and fires once per whole second. The counter is reduced by 1
        // rather than reset, so extra time carries over. With a countdown of 3 the text shows 3, 2
        // and 1 on successive seconds, and the value then reaches 0.
        if (serverTimeCountDown > 0 && startCountDown)
        {
            timeCounter += Time.deltaTime;

            if (timeCounter > 1.0f)
            {
                timeCounter--;
                Txt_CountDown.text = TimeUtil.ConvertSecondsToFormatStringHMS(serverTimeCountDown);
                serverTimeCountDown--;
            }
        }
        // At zero the countdown stops and a new server time is requested; the reply picks the next
        // window and sets startCountDown again.
        if (startCountDown && serverTimeCountDown <= 0)
        {
            startCountDown = false;
            ProtoSender.Send_GetServerTime(OnRecv_GetServerTime);
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // Image_BG图片脱离当前画布
        UGUITool.SetParentEx(SingletonMonoBehaviour<UIRootThreeD>.Instance.normalCanvas.transform, Image_BG.transform);
        Image_BG.rectTransform.anchorMin = Vector2.zero;
        Image_BG.rectTransform.anchorMax = Vector2.one;

        //展示主角
        Singleton<UIWindowController>.Instance.LoadHeroExhibition();
        hero_position = GameObject.Find("HeroExhibition/Hero_Position").transform;
        CameraManager.HeroExhibitiomCamera.enabled = true;

        // The stage is looked up once and kept, because OnDrag rotates it.
        if (panel == null)
        {
            panel = GameObject.Find("HeroExhibition").transform.Find("UI_Model_Stage");
        }

        // MainWin and ResourceWin are closed while this window is up; Btn_Back_OnClick opens them
        // again.
        Singleton<UIWindowController>.Instance.CloseWindow("MainWin");
        Singleton<UIWindowController>.Instance.CloseWindow("ResourceWin");

        BossIndex.Value = 0;
        
        //判断红点
        var biModel = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
        // Paired with the unsubscribe in OnPreClose. A successful score-reward claim re-checks the
        // rank red point.
        biModel.GetScoreRewardsEvent += GetScoreRewardsCallBack;
        CheckRedPoint();
        //更新倒计时时间
        ProtoSender.Send_GetServerTime(OnRecv_GetServerTime);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Btn_Back.onClick.AddListener(Btn_Back_OnClick);
        Btn_Rank.onClick.AddListener(Btn_Rank_OnClick);
        Btn_Summon.onClick.AddListener(Btn_Summon_OnClick);
        Btn_BossShop.onClick.AddListener(Btn_BossShop_OnClick);
        Btn_Help.onClick.AddListener(Btn_Help_OnClick);
        cpdHandler.PointDownHandler.Add(OnPointerDown);
        cpdHandler.PointDragHandler.Add(OnDrag);
        cpdHandler.PointUpHandler.Add(OnPointerUp);
        Btn_Abandon.onClick.AddListener(Btn_Abandon_OnClick);
        Btn_Reduce.onClick.AddListener(Btn_Reduce_OnClick);
        Btn_LuckyHero.onClick.AddListener(Btn_LuckyHero_OnClick);
        Btn_Add.onClick.AddListener(Btn_Add_OnClick);
        Btn_RandomReward.onClick.AddListener(Btn_RandomReward_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        Btn_Back.onClick.RemoveAllListeners();
        Btn_Rank.onClick.RemoveAllListeners();
        Btn_Summon.onClick.RemoveAllListeners();
        Btn_BossShop.onClick.RemoveAllListeners();
        Btn_Help.onClick.RemoveAllListeners();
        cpdHandler.PointDownHandler.Del(OnPointerDown);
        cpdHandler.PointDragHandler.Del(OnDrag);
        cpdHandler.PointUpHandler.Del(OnPointerUp);
        Btn_Abandon.onClick.RemoveAllListeners();
        Btn_Reduce.onClick.RemoveAllListeners();
        Btn_LuckyHero.onClick.RemoveAllListeners();
        Btn_Add.onClick.RemoveAllListeners();
        Btn_RandomReward.onClick.RemoveAllListeners();

        // Image_BG切回到原画布上
        UGUITool.SetParentEx(gameObject.transform, Image_BG.transform);

        CameraManager.HeroExhibitiomCamera.enabled = false;
        
        var biModel = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
        // The handler must come off here because the model outlives the window, and a stale
        // handler would touch destroyed UI.
        biModel.GetScoreRewardsEvent -= GetScoreRewardsCallBack;

        // The boss model was leased from UIActorManager in SetBossMob and goes back under the same
        // actor id.
        if (BossActor != null)
        {
            Singleton<UIActorManager>.Instance.Release(ActorId, BossActor);
            BossActor = null;
        }
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as BossInvadeInfoBiz;
        // The list is filled before the BossIndex subscription. Under UniRx the subscription
        // publishes the current value at once, so OnBossIndexChange runs right after and reads
        // biz.
        BossInvadeInfoScrollView.RefreshContent(biz.biDataList, this);

        subscribe.Add(BossIndex.Subscribe(x => { OnBossIndexChange(x); }));

        Txt_Times_Kill.text = string.Format("{0}/{1}", biz.BossKillTimes, biz.BossCanKillTimes);
    }

    #region IEscapeClickHandler

    /// <summary>
    /// Consumes the escape key only while fully opened, routing it to the back button; during
    /// opening or closing it returns false so the key passes on.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Btn_Back_OnClick();
            return true;
        }
        return false;
    }

    #endregion

    private void Btn_Back_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);//关闭当前界面
        Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
        Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
        // The boss red point is pushed back to the world-map view only when that is the current
        // main stage area.
        if (MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.WorldMap)
        {
            WinMsg.SendMsg(WinMsgType.GamePlayerIsRedPoint, PlayModeType.boss, biz.CheckRedPoint());
        }
    }

    private void Btn_Rank_OnClick()
    {
        var riModel = Singleton<PersistentMgr>.Instance.GetInterface<IGeneralRank>(); ;
        // Opens the rank window only after the query succeeds, so the window shows fresh data.
        riModel.QueryBossRank(QueryPowerrankCallBack);
    }

    /// <summary>
    /// 战力排行榜回调
    /// </summary>
    /// <param name="_isOk"></param>
    private void QueryPowerrankCallBack(bool _isOk)
    {
        if (_isOk)
        {
            GeneralRankBiz tbiz = new GeneralRankBiz(GeneralRankType.BossRank);
            Singleton<UIWindowController>.Instance.OpenWindow("GeneralRankWin", tbiz);
        }
    }

    private void Btn_BossShop_OnClick()
    {

    }

    /// <summary>
    /// Checks run in order and stop at the first failure: an invasion already exists, the boss is
    /// not unlocked (level 0 or below), the day's kills are used up, then the material check, which
    /// shows its own prompt. The request carries curBossId, but the cost key comes from the entry
    /// at BossIndex.
    /// </summary>
    private void Btn_Summon_OnClick()
    {
        if (Singleton<BossInvadeMsgProcessor>.Instance.HasBossInavde)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BossExist"), 200, 1);
            return;
        }

        if (biz.biDataList[BossIndex.Value].BossLevel <= 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BossInvadeInactive"), 200, 1);
            return;
        }

        //次数不足
        if (biz.BossKillTimes >= biz.BossCanKillTimes)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BossInvadeNoChance"), 200, 1);
            return;
        }

        // The lookup key is BossId * 100 + BossLevel; for boss 3 at level 7 that is 307. The same
        // key is built in each place that reads summon cost.
        if (!CheckCanSunmmonBoss(biz.biDataList[BossIndex.Value].BossId * 100 + biz.biDataList[BossIndex.Value].BossLevel))
        {
            return;
        }
        ProtoSender.Send_BossSummon(curBossId.Value, OnRecv_BossSummon);
    }

    private void Btn_Help_OnClick()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("BossInvadeRuleWin", new BossInvadeRuleBiz());
    }

    private void Btn_Abandon_OnClick()//取消召唤
    {
        // Only the confirm branch sends the leave request; cancel does nothing.
        GameMessage.ConfirmCancelBox(GameMessage.GetLang("BossAbandonTip"),
            GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"),
            () => { }, () =>
            {
                var biModel = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
                biModel.RequestLeaveBossFight(RequestLeaveBossFightCallBack);
            }, string.Empty);
    }

    /// <summary>
    /// After leaving, the summon button comes back. It is greyed on the same four conditions
    /// OnBossIndexChange uses: an invasion exists, materials are short, the boss is locked, or no
    /// kills are left.
    /// </summary>
    private void RequestLeaveBossFightCallBack(bool _isOk)
    {
        if (_isOk)
        {
            BossInvadeInfoScrollView.RefreshContent(biz.biDataList, this);

            Go_BossBtn.SetActive(false);
            Btn_Summon.gameObject.SetActive(true);

            if (Singleton<BossInvadeMsgProcessor>.Instance.HasBossInavde ||
                !IsCanSummonBoss(biz.biDataList[BossIndex.Value].BossId * 100 + biz.biDataList[BossIndex.Value].BossLevel) ||
                biz.biDataList[BossIndex.Value].BossLevel <= 0 || biz.BossKillTimes >= biz.BossCanKillTimes)
            {
                RefIcon.SetSprite(Img_Summon, "Btn_02_Gray_H");
                Txt_Summon.color = Color.gray;
            }
            else
            {
                RefIcon.SetSprite(Img_Summon, "Btn_02_blue_H");
                Txt_Summon.color = Constant.CatColorWhite;
            }
        }
    }

    private void Btn_Reduce_OnClick()
    {
        //降低等级次数已用完
        var biModel = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
        // Remaining downgrades are the weekly allowance from config minus the downgrades already
        // used; zero or fewer blocks the request.
        if (RefGeneral.GetIntValue("BossWeeklyReduceLevelChance", 0) - biModel.bossDowngradeTimes <= 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BossLevelReduceLimitTip"), 200, 1);
            return;
        }

        // Level 1 is the floor, so a boss at level 1 or below cannot be lowered.
        if (biz.biDataList[BossIndex.Value].BossLevel <= 1)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BossLevelReduceLevelLimitTip"), 200, 1);
            return;
        }

        // The prompt shows how many downgrades are left, worked out the same way as above.
        GameMessage.ConfirmCancelBox(GameMessage.GetLang("BossLevelReduceTip", (RefGeneral.GetIntValue("BossWeeklyReduceLevelChance", 0) - biModel.bossDowngradeTimes)),
            GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"),
            () => { }, () => { biModel.RequestBossDownGrade(curBossId.Value, RequestBossDownGradeCallBack); },
            string.Empty);
    }

    /// <summary>
    /// On success the entry at BossIndex is replaced with a new BIProgress that copies the id and
    /// availability with the level lowered by one. The list and reward slots are then redrawn for
    /// the new level's config row.
    /// </summary>
    private void RequestBossDownGradeCallBack(bool _isOk)
    {
        if (_isOk)
        {
            //将当前的boss等级降低
            if (biz.biDataList.Count > BossIndex.Value)
            {
                var biData = new BIProgress();
                biData.BossId = biz.biDataList[BossIndex.Value].BossId;
                biData.BossLevel = biz.biDataList[BossIndex.Value].BossLevel - 1;
                biData.Available = biz.biDataList[BossIndex.Value].Available;

                biz.biDataList[BossIndex.Value] = biData;
            }

            BossInvadeInfoScrollView.RefreshContent(biz.biDataList, this);

            var biData1 = biz.biDataList[BossIndex.Value];
            var refData = RefbossRaid.GetRefData(biData1.BossId, biz.biDataList[BossIndex.Value].BossLevel);
            if (refData != null)
            {
                for (int i = 0; i < Go_RewardList.Length; i++)
                {
                    if (i < refData.baseReward.Count)
                    {
                        Go_RewardList[i].SetActive(true);
                        SetReward(Go_RewardList[i], refData.baseReward[i], refData.baseRewardNum[i]);
                    }
                    else
                    {
                        Go_RewardList[i].SetActive(false);
                    }
                }
            }
        }
    }

    private void Btn_LuckyHero_OnClick()
    {
        //查找之前保留的数据
        List<BossInvadeLuckyHeroBiz.LuckyHeroInfo> infolist = biz.QueryLuckyHeroInfoList();
        BossInvadeLuckyHeroBiz tbiz = new BossInvadeLuckyHeroBiz(infolist);
        Singleton<UIWindowController>.Instance.OpenWindow("BossInvadeLuckyHeroWin", tbiz);
    }

    private void Btn_Add_OnClick()
    {
        var biModel = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
        // Purchase prices come from a semicolon-separated config list indexed by purchases already
        // made. Past the end, the last price repeats: with "10;20;50" and 5 purchases the cost is
        // 50.
        string[] bossRewardTimes = RefGeneral.GetStringValue("bossRewardTimesCost", string.Empty).Split(';');
        int costValue = 0;

        if (biModel.bossBuyTimes >= bossRewardTimes.Length)
        {
            costValue = int.Parse(bossRewardTimes[bossRewardTimes.Length - 1]);
        }
        else
        {
            costValue = int.Parse(bossRewardTimes[biModel.bossBuyTimes]);
        }
        
        //次数已经用完
        var refData = RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value);
        if (refData == null)
        {
            return;
        }
        if (biModel.bossBuyTimes >= refData.bossPurchaseTimes)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BossBuyKillTimesLimitTip"), 200, 1);
            return;
        }

        // The balance is checked only on confirm. It compares the cost with the count of item id
        // 1, and a shortage goes to the diamond currency-lack handler instead of sending the
        // request.
        GameMessage.CostConfirmCancelBox(GameMessage.GetLang("BossBuyKillTimesTip", refData.bossPurchaseTimes - biModel.bossBuyTimes),
            () => { }, () =>
            {
                if (costValue > Singleton<ItemManager>.Instance.GetItemNum(1))
                {
                    Singleton<ItemManager>.Instance.ProcessCurrencyLack(ItemType.Diamond);
                    return;
                }
                else
                {
                    biModel.RequestBuyRewardTimes(RequestBuyRewardTimesCallBack);
                }
            }, new List<int> { 1 }, new List<int> { costValue });
    }

    private void RequestBuyRewardTimesCallBack(bool _isOk)
    {
        if (_isOk)
        {
            var biModel = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
            // Allowed kills are rebuilt as the daily base from config plus all purchased attempts,
            // then shown as "killed/allowed".
            biz.BossCanKillTimes = RefGeneral.GetIntValue("BossDailyKillChance", 0) + biModel.bossBuyTimes;

            //增加击杀boss次数显示
            Txt_Times_Kill.text = string.Format("{0}/{1}", biz.BossKillTimes, biz.BossCanKillTimes);

            // Cost colour and button state are redrawn because a new kill attempt can turn a
            // greyed summon button active.
            SetSummonBossCost(biz.biDataList[BossIndex.Value].BossId * 100 + biz.biDataList[BossIndex.Value].BossLevel);

            //召唤Boss按钮变更
            if (Singleton<BossInvadeMsgProcessor>.Instance.HasBossInavde ||
                !IsCanSummonBoss(biz.biDataList[BossIndex.Value].BossId * 100 + biz.biDataList[BossIndex.Value].BossLevel) ||
                biz.biDataList[BossIndex.Value].BossLevel <= 0 || biz.BossKillTimes >= biz.BossCanKillTimes)
            {
                RefIcon.SetSprite(Img_Summon, "Btn_02_Gray_H");
                Txt_Summon.color = Color.gray;
            }
            else
            {
                RefIcon.SetSprite(Img_Summon, "Btn_02_blue_H");
                Txt_Summon.color = Constant.CatColorWhite;
            }
        }
    }

    private void Btn_RandomReward_OnClick()
    {
        BIProgress data = new BIProgress();
        // The freshly built BIProgress is overwritten by the selected entry right away; only that
        // entry's id and level reach the reward window.
        data = biz.biDataList[BossIndex.Value];

        BossRandomRewardBiz tbiz = new BossRandomRewardBiz(data.BossId, data.BossLevel);
        Singleton<UIWindowController>.Instance.OpenWindow("BossRandomRewardWin", tbiz);
    }
    #region protocol

    /// <summary>
    /// 召唤boss协议回调
    /// </summary>
    /// <param name="_send"></param>
    /// <param name="_recv"></param>
    private void OnRecv_BossSummon(ProtoSend _send, ProtoRecv _recv)
    {
        // OpNg is shown as the boss-exists tip. OpOk opens the join confirm window with two
        // callbacks: the first creates a team, the second closes the confirm window, redraws the
        // list, swaps the summon button for the abandon/reduce group, and recolours the cost.
        switch (_recv.InCode)
        {
            case InCodes.OpNg:
                GameMessage.TipsMessage(GameMessage.GetLang("BossExist"), 200, 1);
                break;
            case InCodes.OpOk:
                //弹出是否参战窗口
                var tbiz = new BossInvadeConfirmBiz(
                    () =>
                    {
                        Singleton<BossInvadeMsgProcessor>.Instance.CreateTeam();
                    },
                    () =>
                    {
                        Singleton<UIWindowController>.Instance.CloseWindow("BossInvadeConfirmWin");
                        BossInvadeInfoScrollView.RefreshContent(biz.biDataList, this);

                        Go_BossBtn.SetActive(true);
                        Btn_Summon.gameObject.SetActive(false);
                        SetSummonBossCost(biz.biDataList[BossIndex.Value].BossId * 100 + biz.biDataList[BossIndex.Value].BossLevel);
                    });
                Singleton<UIWindowController>.Instance.OpenWindow("BossInvadeConfirmWin", tbiz);
                break;
        }
    }

    private void OnRecv_GetServerTime(ProtoSend _send, ProtoRecv _recv)
    {
        switch (_recv.InCode)
        {
            case InCodes.OpNg:

                break;
            // The reply's time of day becomes seconds since midnight. Config gives four minute
            // marks, each times 60, that bound two active windows: [0,1) and [2,3). Before,
            // between or after them the not-yet text shows, and the countdown runs to the next
            // mark. With marks 36000, 39600, 72000 and 75600 and a time of 82800, the countdown
            // wraps to tomorrow: 36000 + 86400 - 82800 = 39600.
            case InCodes.GetServerTimeOk:
                GetServerTimeOk servertime = new GetServerTimeOk();
                _recv.UnPack(servertime);

                int time = servertime._hour * 3600 + servertime._minute * 60 + servertime._second;
                string strTimeInterval = RefGeneral.GetStringValue("BossRewardFixEventTime", string.Empty);
                string[] _temp = strTimeInterval.Split(';');
                int[] _defValues = new int[4];
                int _itemIndex = 0;
                // Each ';' group has its brackets stripped and is split on ','. Every number fills
                // the next slot of _defValues in order, so the groups together must supply four
                // values.
                for (int i = 0; i < _temp.Length; i++)
                {
                    _temp[i] = _temp[i].Replace("[", string.Empty);
                    _temp[i] = _temp[i].Replace("]", string.Empty);
                    string[] _temp2 = _temp[i].Split(',');
                    for (int j = 0; j < _temp2.Length; j++)
                    {
                        _defValues[_itemIndex] = int.Parse(_temp2[j]) * 60;
                        _itemIndex++;
                    }
                }

                if (time < _defValues[0])
                {
                    Txt_AchievementNotYet.gameObject.SetActive(true);
                    Txt_AchievementGoing.gameObject.SetActive(false);
                    serverTimeCountDown = _defValues[0] - time;
                }
                else if (time >= _defValues[0] && time < _defValues[1])
                {
                    Txt_AchievementNotYet.gameObject.SetActive(false);
                    Txt_AchievementGoing.gameObject.SetActive(true);
                    serverTimeCountDown = _defValues[1] - time;
                }
                else if (time >= _defValues[1] && time < _defValues[2])
                {
                    Txt_AchievementNotYet.gameObject.SetActive(true);
                    Txt_AchievementGoing.gameObject.SetActive(false);
                    serverTimeCountDown = _defValues[2] - time;
                }
                else if (time >= _defValues[2] && time < _defValues[3])
                {
                    Txt_AchievementNotYet.gameObject.SetActive(false);
                    Txt_AchievementGoing.gameObject.SetActive(true);
                    serverTimeCountDown = _defValues[3] - time;
                }
                else if (time >= _defValues[3])
                {
                    Txt_AchievementNotYet.gameObject.SetActive(true);
                    Txt_AchievementGoing.gameObject.SetActive(false);
                    serverTimeCountDown = _defValues[0] + 86400 - time;
                }

                // Any reply other than GetServerTimeOk leaves the countdown stopped, so no further
                // refresh happens until the window reopens.
                startCountDown = true;
                break;
        }
    }
    #endregion

    /// <summary>
    /// Redraws everything tied to the chosen boss: the config row for its id and level gives the
    /// cost, the model and the rewards. An out-of-range index or a missing row leaves the previous
    /// display as it was.
    /// </summary>
    private void OnBossIndexChange(int _index)
    {
        if (biz.biDataList.Count > _index)
        {
            var biData = biz.biDataList[_index];

            RefbossRaid refData = RefbossRaid.GetRefData(biData.BossId, biz.biDataList[_index].BossLevel);
            if (refData != null)
            {
                //显示BOSS信息
                //显示召唤需要耗费的资源
                SetSummonBossCost(refData.id);

                curBossId.Value = biz.biDataList[_index].BossId;
                SetBossMob(refData.actorId);

                //改变按钮逻辑的意思是：当前选中的boss如果是自己上次召唤的boss，就显示放弃和降低难度
                //如果不是就显示召唤
                var biModel = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
                // The abandon/reduce group replaces the summon button only when the selected boss
                // is the one this player last summoned, per the model's ownBIData.
                if (biModel.ownBIData.BossId == curBossId.Value)
                {
                    Btn_Summon.gameObject.SetActive(false);
                    Go_BossBtn.SetActive(true);
                }
                else
                {
                    Go_BossBtn.SetActive(false);
                    Btn_Summon.gameObject.SetActive(true);

                    if (Singleton<BossInvadeMsgProcessor>.Instance.HasBossInavde ||
                        !IsCanSummonBoss(refData.id) ||
                        biz.biDataList[_index].BossLevel <= 0 || biz.BossKillTimes >= biz.BossCanKillTimes)
                    {
                        RefIcon.SetSprite(Img_Summon, "Btn_02_Gray_H");
                        Txt_Summon.color = Color.gray;
                    }
                    else
                    {
                        RefIcon.SetSprite(Img_Summon, "Btn_02_blue_H");
                        Txt_Summon.color = Constant.CatColorWhite;
                    }
                }

                // Slots beyond the reward count are hidden. The count entry is paired with the id
                // at the same index, so baseRewardNum must be at least as long as baseReward.
                for (int i = 0; i < Go_RewardList.Length; i++)
                {
                    if (i < refData.baseReward.Count)
                    {
                        Go_RewardList[i].SetActive(true);
                        SetReward(Go_RewardList[i], refData.baseReward[i], refData.baseRewardNum[i]);
                    }
                    else
                    {
                        Go_RewardList[i].SetActive(false);
                    }
                }
            }
        }
    }

    private void SetReward(GameObject _go, int _itemId, int quantity)
    {
        var itemSlot = _go.GetComponent<ItemSlotCtrl>();
        itemSlot.Init(_itemId, quantity);
    }
    //设置BOSS怪模型
    private void SetBossMob(int _actorId)
    {
        if (BossActor != null)
        {
            Singleton<UIActorManager>.Instance.Release(ActorId, BossActor);
            BossActor = null;
        }

        ActorId = _actorId;
        RefActor refActor = RefActor.GetRefData(ActorId);
        BossActor = Singleton<UIActorManager>.Instance.Request(ActorId);
        if (BossActor != null)
        {
            Boss_Animator = BossActor.Animator;
            BossActor.Exhibition(true, refActor, ActorMatType.InGame);
            BossActor.Animator.runtimeAnimatorController = Singleton<LocalAssetMgr>.Instance.ChangeAnimation(ActorId, BossActor.Animator, "NoneShow", "Victory_1");
            BossActor.gameObject.SetActive(true);
            BossActor.Animator.Play("Show");
            // The hero position may not be cached yet when the first BossIndex value lands, so it
            // is found again by path.
            if (hero_position == null)
            {
                hero_position = GameObject.Find("HeroExhibition/Hero_Position").transform;
            }
            BossActor.transform.SetParent(hero_position);

            BossActor.transform.localPosition = Vector3.zero;
            BossActor.transform.localScale = Vector3.one * (refActor.HeroInfoWinActorScale * 0.025f);
        }
    }

    /// <summary>
    /// 获取排行榜奖励回调函数
    /// </summary>
    /// <param name="_isOK"></param>
    /// <param name="_itemList"></param>
    /// <param name="_bossId"></param>
    private void GetScoreRewardsCallBack(bool _isOK, List<OtherItem2> _itemList, int _bossId)
    {
        if (_isOK)
            CheckRedPoint();
    }

    private void CheckRedPoint()
    {
        var biModel = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
        // The red point shows while the model's rank-award flag is positive.
        Img_RedPoint.gameObject.SetActive(biModel.bossRankAwardFlag > 0);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isStartDrag = true;
    }

    /// <summary>
    /// Releasing the pointer replays the model's "Show" animation and ends the drag.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        if (Boss_Animator != null)
        {
            Boss_Animator.Play("Show");
        }
        isStartDrag = false;
    }


    /// <summary>
    /// A horizontal drag rotates both the stage and the hero position about Y, by as many degrees
    /// as the pointer moved in x. Dragging right turns them the other way, so the model turns with
    /// the finger.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (isStartDrag)
        {
            panel.eulerAngles += new Vector3(0, -eventData.delta.x, 0);
            if (hero_position == null)
            {
                hero_position = GameObject.Find("HeroExhibition/Hero_Position").transform;
            }
            hero_position.eulerAngles += new Vector3(0, -eventData.delta.x, 0);
        }

    }

    /// <summary>
    /// Called by the list with the tapped entry; it matches on BossId and takes the first match.
    /// Tapping the boss already shown does not redraw, because ReactiveProperty only publishes
    /// changed values.
    /// </summary>
    public void ChangeSelectedBoss(BIProgress _data)
    {
        for (int i = 0; i < biz.biDataList.Count; i++)
        {
            if (biz.biDataList[i].BossId == _data.BossId)
            {
                curBossId.Value = _data.BossId;
                BossIndex.Value = i;
                break;
            }
        }
    }

    //召唤每次BOSS会变换的需要资源
    private void SetSummonBossCost(int _bossId)
    {
        var refData = RefbossRaid.GetRefData(_bossId);
        if (refData.id != 0)
        {
            RefUniformItem itemDataRef = RefUniformItem.GetRefdata(refData.summonCostItem);

            if (itemDataRef.ItemID != 0)
            {
                RefIcon.SetSprite(Img_SummonCostIcon, itemDataRef.Icon);
            }

            Txt_Num_SummonCost.text = refData.summonCostItemNum.ToString();

            //判断当前物品数量是否足够，如果不足就置为红色
            if (Singleton<ItemManager>.Instance.GetItemNum(itemDataRef.ItemID) >= refData.summonCostItemNum)
            {
                Txt_Num_SummonCost.color = Constant.CatColorWhite;
            }
            else
            {
                Txt_Num_SummonCost.color = Constant.CatColorRed;
            }
        }
    }

    //判断是否足够召唤BOSS
    private bool IsCanSummonBoss(int _bossId)
    {
        var refData = RefbossRaid.GetRefData(_bossId);
        if (refData.id != 0)
        {
            if (Singleton<ItemManager>.Instance.GetItemNum(refData.summonCostItem) >= refData.summonCostItemNum)
                return true;
        }
        return false;
    }

    //检查是否足够召唤BOSS
    private bool CheckCanSunmmonBoss(int _bossId)
    {
        var refData = RefbossRaid.GetRefData(_bossId);
        if (refData.id != 0 && Singleton<ItemManager>.Instance.GetItemNum(refData.summonCostItem) >= refData.summonCostItemNum)
            return true;

        RefUniformItem itemData = RefUniformItem.GetRefdata(refData.summonCostItem);

        //如果是钻石弹出提示框
        if (itemData.ItemType == ItemType.Diamond)
        {
            Singleton<ItemManager>.Instance.ProcessCurrencyLack(ItemType.Diamond);
        }
        else
        {
            //弹出提示
            var summonCostId = RefbossRaid.GetRefData(refData.SummonCostSource).actorId;
            var actorData = RefActor.GetRefData(summonCostId);
            GameMessage.TipsMessage(GameMessage.GetLang("BossSummonLackOfMaterial", GameMessage.GetLang(actorData.Name)), 200, 1);
        }
        return false;
    }
}

/*
 * Drives a duel-mode main screen: it finds its child controls once, adds button handlers after
 * opening and removes them before closing. It keeps the currency, score, rank, title-icon and star
 * displays in step with reactive values from CurrencyMgr and the window's DuelistMainBiz model.
 * Those subscriptions go into the inherited subscribe collection. AddSubscribe and several
 * handlers read biz, which OnPreOpen takes from windowBiz. The click handlers check team level,
 * building unlock state, backpack capacity, a server query for the open time, and vigor before
 * they close this window or open others.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class DuelistMainWin : UIBaseWindow,IEscapeClickHandler
{
    /// <summary>
    /// Public window key that other code uses to open or close this window; OnBtn_Click_Challenge
    /// closes it with the same literal string.
    /// </summary>
    public static string WinName = "DuelistMainWin";

    /// <summary>
    /// Must hold a DuelistMainBiz: the `as` cast in OnPreOpen yields null for any other biz type,
    /// and AddSubscribe dereferences it straight away.
    /// </summary>
    private DuelistMainBiz biz;

    #region UI组件
    private Button btnBack;
    private Button btnDuelistRank;
    private Button btnDuelistShop;
    private Button btnTitleAndStar;
    private Button btnRule;
    private Button btnChallenge;
    private Button btnAddDiamond;
    private Button btnAddVigor;
    private ImageEffect btnChallengeEffect;

    private Text txtChallengeCost;
    private Text txtDiamondNum;
    private Text txtDuelistIconNum;
    private Text txtVigourNum;
    private Text txtMyScoreNum;
    private GameObject goMyRank;
    private GameObject goMyRankNum;
    private Text txtMyRankNum;
    private GameObject goMyRankNumNull;
    private Text txtMyRankNumNull;
    private Text txtDailyRewardNum;
    private Image imgTitleIcon;
    private Image imgStar1;
    private Image imgStar2;
    private Image imgStar3;
    private Image imgStar4;
    private Image imgStar5;
    private Text txtOpenTimeNum;
    private Text txtOpenTimeTip;
    #endregion

    #region override
    /// <summary>
    /// Every path is relative to this window's root, so moving or renaming a node in the prefab
    /// means updating the matching string here.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnBack = UGUITool.GetChildControl<Button>(gameObject, "Go_DuelistMain/Btn_Back");
        btnDuelistRank = UGUITool.GetChildControl<Button>(gameObject, "Go_DuelistMain/Go_BtnList/Go_Rank/Btn_Rank");
        btnDuelistShop = UGUITool.GetChildControl<Button>(gameObject, "Go_DuelistMain/Go_BtnList/Go_Shop/Btn_Shop");
        btnTitleAndStar = UGUITool.GetChildControl<Button>(gameObject, "Go_DuelistMain/Go_TitleAndStar/Btn_Title");
        btnRule = UGUITool.GetChildControl<Button>(gameObject, "Go_DuelistMain/Btn_RuleDescription");
        btnChallenge = UGUITool.GetChildControl<Button>(gameObject, "Go_DuelistMain/Btn_Attack");
        btnAddDiamond = UGUITool.GetChildControl<Button>(gameObject, "Go_DuelistMain/Go_Top/Go_Diamond/Img_Base");
        btnAddVigor = UGUITool.GetChildControl<Button>(gameObject, "Go_DuelistMain/Go_Top/Go_Vigor/Img_Base");
        // The effect component sits on the challenge button itself, so it is fetched with
        // GetComponent instead of a path lookup.
        btnChallengeEffect = btnChallenge.transform.GetComponent<ImageEffect>();

        txtChallengeCost = UGUITool.GetChildControl<Text>(gameObject, "Go_DuelistMain/Btn_Attack/Txt_VigorCost");
        txtDiamondNum = UGUITool.GetChildControl<Text>(gameObject, "Go_DuelistMain/Go_Top/Go_Diamond/Txt_Num");
        txtDuelistIconNum = UGUITool.GetChildControl<Text>(gameObject, "Go_DuelistMain/Go_Top/Go_Reputation/Txt_Num");
        txtVigourNum = UGUITool.GetChildControl<Text>(gameObject, "Go_DuelistMain/Go_Top/Go_Vigor/Txt_Num");
        txtMyScoreNum = UGUITool.GetChildControl<Text>(gameObject, "Go_DuelistMain/Go_PlayerInfo/Go_MyScore/Txt_Num");
        // goMyRankNum and txtMyRankNum point at the same Txt_Num node: the GameObject is toggled
        // for visibility and the Text receives the number, and Txt_Null is paired the same way.
        // transform.Find returns null for a missing path, so .gameObject throws here.
        goMyRank = transform.Find("Go_DuelistMain/Go_PlayerInfo/Go_MyRank/Txt_MyRank").gameObject;
        goMyRankNum = transform.Find("Go_DuelistMain/Go_PlayerInfo/Go_MyRank/Txt_Num").gameObject;
        txtMyRankNum = UGUITool.GetChildControl<Text>(gameObject, "Go_DuelistMain/Go_PlayerInfo/Go_MyRank/Txt_Num");
        goMyRankNumNull = transform.Find("Go_DuelistMain/Go_PlayerInfo/Go_MyRank/Txt_Null").gameObject;
        txtMyRankNumNull = UGUITool.GetChildControl<Text>(gameObject, "Go_DuelistMain/Go_PlayerInfo/Go_MyRank/Txt_Null");
        txtDailyRewardNum = UGUITool.GetChildControl<Text>(gameObject, "Go_DuelistMain/Go_PlayerInfo/Go_DailyReward/Txt_Num");
        // The title button's own Image doubles as the title icon, so setting its sprite changes
        // the button's look.
        imgTitleIcon =UGUITool.GetChildControl<Image>(gameObject, "Go_DuelistMain/Go_TitleAndStar/Btn_Title");
        // Each star image sits under a parent of the same name; the fields count from 1 while the
        // node names count from 0.
        imgStar1 =UGUITool.GetChildControl<Image>(gameObject, "Go_DuelistMain/Go_TitleAndStar/Go_Star/Img_Star0/Img_Star0");
        imgStar2 = UGUITool.GetChildControl<Image>(gameObject, "Go_DuelistMain/Go_TitleAndStar/Go_Star/Img_Star1/Img_Star1");
        imgStar3 = UGUITool.GetChildControl<Image>(gameObject, "Go_DuelistMain/Go_TitleAndStar/Go_Star/Img_Star2/Img_Star2");
        imgStar4 = UGUITool.GetChildControl<Image>(gameObject, "Go_DuelistMain/Go_TitleAndStar/Go_Star/Img_Star3/Img_Star3");
        imgStar5 = UGUITool.GetChildControl<Image>(gameObject, "Go_DuelistMain/Go_TitleAndStar/Go_Star/Img_Star4/Img_Star4");
        txtOpenTimeNum = this.GetChildControl<Text>("Go_DuelistMain/Go_OpenTime/Txt_Num");
        txtOpenTimeTip = this.GetChildControl<Text>("Go_DuelistMain/Txt_Tips");
    }

    /// <summary>
    /// Handles escape only while the window is fully opened, with the same effect as the back
    /// button; in any other state it returns false so the press counts as unhandled.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            OnBtn_Click_Back();
            return true;
        }

        return false;
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        biz = windowBiz as DuelistMainBiz;
    }

    /// <summary>
    /// Each listener added here has a matching RemoveListener in OnPreClose; a handler added in one
    /// place but not the other would stack up on reopen and fire more than once per click.
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnBack.onClick.AddListener(OnBtn_Click_Back);
        btnDuelistRank.onClick.AddListener(OnBtn_Click_DuelistRank);
        btnDuelistShop.onClick.AddListener(OnBtn_Click_DuelistShop);
        btnTitleAndStar.onClick.AddListener(OnBtn_Click_TitleAndStar);
        btnRule.onClick.AddListener(OnBtn_Click_Rule);
        btnChallenge.onClick.AddListener(OnBtn_Click_Challenge);
        btnAddDiamond.onClick.AddListener(OnBtn_Click_AddDiamond);
        btnAddVigor.onClick.AddListener(OnBtn_Click_AddVigor);
           
        // The cost falls back to 5 when the config key is absent. The label turns red when current
        // vigor is below it: with cost 5, vigor 3 gives red and vigor 5 gives white. The Vigor
        // subscription repeats this check on every change.
        int val = RefGeneral.GetIntValue("VigorDuelistAttackCost", 5);
        txtChallengeCost.text = val.ToString();
        if (val > Singleton<CurrencyMgr>.Instance.Vigor.Value)
        {
            txtChallengeCost.color = Constant.CatColorRed;
        }
        else
        {
            txtChallengeCost.color = Constant.CatColorWhite;
        }
        // Both config values are language keys resolved through GetLang; an absent config value
        // passes an empty key.
        txtOpenTimeNum.text = GameMessage.GetLang(RefGeneral.GetStringValue("DuelOpenTime", string.Empty));
        txtOpenTimeTip.text = GameMessage.GetLang(RefGeneral.GetStringValue("DuelDoubleTime", string.Empty));
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(val =>  txtDiamondNum.text = val.ToString()));
        
        // Shows vigor as current/limit, e.g. 12/120. The limit's current value is read on each
        // vigor change, so a change to the limit alone does not refresh the text. The challenge
        // cost is re-coloured with the same default-5 rule as OnAfterOpen.
        subscribe.Add(Singleton<CurrencyMgr>.Instance.Vigor.Subscribe(val => {
            int upperLimit = Singleton<CurrencyMgr>.Instance.VigorUpperLimit.Value;
            txtVigourNum.text = string.Format("{0}/{1}", val.ToString(), upperLimit.ToString());
            int VigorDuelistAttackCost = RefGeneral.GetIntValue("VigorDuelistAttackCost", 5);
            if (VigorDuelistAttackCost > Singleton<CurrencyMgr>.Instance.Vigor.Value)
            {
                txtChallengeCost.color = Constant.CatColorRed;
            }
            else
            {
                txtChallengeCost.color = Constant.CatColorWhite;
            }
            
        }));
        
        subscribe.Add(Singleton<CurrencyMgr>.Instance.DuelistCoin.Subscribe(val => txtDuelistIconNum.text = val.ToString()));
        subscribe.Add(biz.Model.GetRpDuelistScore().Subscribe(val => txtMyScoreNum.text = val.ToString()));
        subscribe.Add(biz.Model.GetRpDuelistRank().Subscribe(val =>
        {
            // Rank 0 is treated as unranked: the number node is hidden and the localized
            // OutLeaderboard text is shown in its place.
            if (val == 0)
            {
                goMyRankNum.SetActive(false);
                goMyRankNumNull.SetActive(true);
                txtMyRankNumNull.text = RefLanguage.GetLanguage("OutLeaderboard").Content;
            }
            else
            {
                goMyRankNum.SetActive(true);
                txtMyRankNum.text = val.ToString();
                goMyRankNumNull.SetActive(false);
            }
        }));
        subscribe.Add(biz.Model.GetRpDuelistTitleIcon().Subscribe(val => RefIcon.SetSprite(imgTitleIcon, val)));

        // The daily reward is read once here, not through a subscription, so it reflects the score
        // rank at setup time. If no title row matches, the text keeps whatever it already showed.
        var refData = RefDuelistTitle.GetRefdata(biz.Model.GetScoreRank());
        if (refData != null)
        {
            txtDailyRewardNum.text = refData.DailyRewardCoin.ToString();
        }
        subscribe.Add(biz.Model.GetRpDuelistStar().Subscribe(val =>
        {
            // Lights the first val stars and hides the rest, e.g. 3 enables stars 1–3 and disables
            // 4 and 5. Values outside 0–5 match no case and leave the stars as they were.
            switch (val)
            {
                case 0:
                    imgStar1.enabled = false;
                    imgStar2.enabled = false;
                    imgStar3.enabled = false;
                    imgStar4.enabled = false;
                    imgStar5.enabled = false;
                    break;
                case 1:
                    imgStar1.enabled = true;
                    imgStar2.enabled = false;
                    imgStar3.enabled = false;
                    imgStar4.enabled = false;
                    imgStar5.enabled = false;
                    break;
                case 2:
                    imgStar1.enabled = true;
                    imgStar2.enabled = true;
                    imgStar3.enabled = false;
                    imgStar4.enabled = false;
                    imgStar5.enabled = false;
                    break;
                case 3:
                    imgStar1.enabled = true;
                    imgStar2.enabled = true;
                    imgStar3.enabled = true;
                    imgStar4.enabled = false;
                    imgStar5.enabled = false;
                    break;
                case 4:
                    imgStar1.enabled = true;
                    imgStar2.enabled = true;
                    imgStar3.enabled = true;
                    imgStar4.enabled = true;
                    imgStar5.enabled = false;
                    break;
                case 5:
                    imgStar1.enabled = true;
                    imgStar2.enabled = true;
                    imgStar3.enabled = true;
                    imgStar4.enabled = true;
                    imgStar5.enabled = true;
                    break;
            }
        }));
    }

    /// <summary>
    /// Removes the same method-group delegates added in OnAfterOpen; they compare equal, so
    /// RemoveListener finds and drops them.
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnBack.onClick.RemoveListener(OnBtn_Click_Back);
        btnDuelistRank.onClick.RemoveListener(OnBtn_Click_DuelistRank);
        btnDuelistShop.onClick.RemoveListener(OnBtn_Click_DuelistShop);
        btnTitleAndStar.onClick.RemoveListener(OnBtn_Click_TitleAndStar);
        btnRule.onClick.RemoveListener(OnBtn_Click_Rule);
        btnChallenge.onClick.RemoveListener(OnBtn_Click_Challenge);
        btnAddDiamond.onClick.RemoveListener(OnBtn_Click_AddDiamond);
        btnAddVigor.onClick.RemoveListener(OnBtn_Click_AddVigor);
    }
    #endregion

    #region Event
    /// <summary>
    /// Closes this window by its type name, then opens the resource bar and main windows.
    /// </summary>
    public void OnBtn_Click_Back()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
        Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
    }

    public void OnBtn_Click_DuelistRank()
    {
        // Function-open row 14 gates the rank view by team level. Below the required level, a
        // formatted tip is shown and the handler stops.
        RefFunctionOpen refData = RefFunctionOpen.GetRefData(14);
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < refData.TeamLevelNeed)
        {
            var content = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), refData.TeamLevelNeed);
            GameMessage.TipsMessage(content, 200, 1);
            return;
        }

        // The rank building must also be unlocked in the main city. When the current stage is not
        // a MainStage, the cast yields null and the locked-building tip is shown, naming
        // building-info row 15.
        var stage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (stage != null && stage.MainCityBiz.GetBuildingBiz(BuildingType.Rank).isUnLocked)
        {
            var interfaceData = Singleton<PersistentMgr>.Instance.GetInterface<IGeneralRank>();
            // The query result arrives in QueryPeakednessCallBack, which opens the rank window
            // only on success.
            interfaceData.QueryPeakedness(QueryPeakednessCallBack);
        }
        else
        {
            var refData1 = RefBuildingInfo.GetRefData(15);
            var tipsContent = string.Format(GameMessage.GetLang("BuildingHavenotUnLock"), GameMessage.GetLang(refData1.Name));
            GameMessage.TipsMessage(tipsContent, 200, 1);
        }
    }

    public void OnBtn_Click_DuelistShop()
    {
        GeneralShopBiz.OpenGeneraShop(ShopType.DuelistShop, DulistShopOpen, DuelistShopClose);
    }

    private void QueryPeakednessCallBack(bool _isOk)
    {
        // Opening is skipped if the rank window is already open, so a second callback does not
        // create another copy.
        if (_isOk && !Singleton<UIWindowController>.Instance.IsWindowOpened("GeneralRankWin"))
        {
            var biz = new GeneralRankBiz(GeneralRankType.Peakednessrank);
            Singleton<UIWindowController>.Instance.OpenWindow("GeneralRankWin", biz);
        }
    }

    private void DulistShopOpen(bool val)
    {
    }

    private void DuelistShopClose()
    {
    }

    public void OnBtn_Click_TitleAndStar()
    {

        // Passes this window's own biz to the reward window, so both screens read the same model.
        Singleton<UIWindowController>.Instance.OpenWindow(DuelistRewardWin.WinName, biz);
    }

    public void OnBtn_Click_Rule()
    {
        AsyncArenaRuleDescriptionBiz arenaBiz=new AsyncArenaRuleDescriptionBiz(EDungeonType.Duelist);
        Singleton<UIWindowController>.Instance.OpenWindow("AsyncArenaRuleDescriptionWin",arenaBiz);
    }

    public void OnBtn_Click_Challenge()
    {
        // Backpack capacity is checked before the server query and again inside the callback,
        // which runs only after the query answers.
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200, 1);
            return;
        }

        var duelist = biz;
        // The callback receives whether the duel is currently open; only then are backpack and
        // vigor checked and the team editor opened.
        duelist.QueryInChallengeDur((_isOpen) =>
        {
            if (_isOpen)
            {
                if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
                {
                    GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200, 1);
                    return;
                }

                var vigorValue = Singleton<CurrencyMgr>.Instance.Vigor.Value;
                // Here the cost defaults to 0 when the key is absent, so in that case any vigor
                // amount passes this check.
                if (vigorValue < RefGeneral.GetIntValue("VigorDuelistAttackCost", 0))
                {
                    //精力值数量不足（与获得方式界面关联）
                    if (vigorValue >= Singleton<GeneralDefine>.Instance.VigorAbsoluteLimit)
                    {
                        // Reached when vigor is below the cost but already at the absolute cap, so
                        // no more can be gained; the error is logged and nothing opens.
                        UnityEngine.Debug.LogError("配置错误精力不够并且精力满了");
                        return;
                    }
                    // Otherwise the shared currency-shortage flow for vigor starts and the
                    // challenge stops.
                    Singleton<ItemManager>.Instance.ProcessCurrencyLack(ItemType.Vigour);
                    return;
                }
                // This window closes and the dungeon type is set before the team editor opens for
                // the duel attacker team.
                Singleton<UIWindowController>.Instance.CloseWindow("DuelistMainWin", true);
                Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.Duelist;

                Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", 
                    new TeamEditBiz(true, EDungeonType.Duelist, EDungeonTeamType.Attacker, TeamEditType.Duelist,0));
            }
            else
            {
                GameMessage.TipsMessage(GameMessage.GetLang("OpeningTips"), 200, 1);
            }
        });
    }

    public void OnBtn_Click_AddDiamond()
    {
        Singleton<ThirdPlatformManager>.Instance.OpenRechargeScreen();
    }

    public void OnBtn_Click_AddVigor()
    {
        // Buying is refused once vigor reaches the absolute cap; otherwise the purchase window
        // opens for item id 4003, using the shop pricing interface.
        if (Singleton<CurrencyMgr>.Instance.Vigor.Value >= Singleton<GeneralDefine>.Instance.VigorAbsoluteLimit)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("VigorFullTip"), 200, 1);
            return;
        }
        var refPriceInfo = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
        var itemPurchaseModel = new ItemPurchaseBiz(refPriceInfo, 4003);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", itemPurchaseModel);
    }
    #endregion
}

/*
 * Drives the asynchronous arena screen. OnInitGUI finds every widget by its hierarchy path.
 * OnAfterOpen wires the button clicks, the session-rebuilt event and the biz opponent-refresh
 * event, and OnPreClose removes them again and stops both coroutines. AddSubscribe binds the
 * currency and refresh-count streams, takes the AsyncArenaPvpBiz from windowBiz, fills the rank,
 * reward, opponent, defence and substitute panels, and starts the per-second countdowns. Clicks
 * either open other windows or send IAsyncArenaData or IGeneralRank requests whose callbacks
 * update this window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

/// <summary>
///Async
/// </summary>
public class AsyncArenaWin : UIBaseWindow, IEscapeClickHandler
{
    //列表界面头部
    Button mBtnBack;
    Button mBtnAddDiamond;
    Button mBtnAddVigor;
    GameObject mGoImgVigor;
    UIEventListener mListener;
    Text mTxtDiamondNum;
    Text mTxtVigorNum;
    Text mTxtReputation;

    Button BtnRankInfo;
    Image Img_RankSymbol;
    Text Txt_RankGrade;
    private GameObject Go_Content;
    //Async Arena 界面
    Button Btn_RuleDescription;
    Button Btn_Rank;//排行榜
    Button Btn_Record;//战斗记录
    Button Btn_Shop;//商店

    GameObject Go_RankReward;
    Text Txt_PlayRankNum;
    Text Txt_No;//刚开始上榜没有名次时的显示
    private List<Go_Reward> _CurReward = new List<Go_Reward>();

    Text Txt_PlayPowerNum;

    GameObject Go_Team;
    Button Btn_Edit;
    List<HeroPortraitCtrl> _GoTeamList = new List<HeroPortraitCtrl>();
    /// <summary>
    /// Holds exactly three slots, filled in OnInitGUI with one index per squad member.
    /// </summary>
    Button[] GoTeamListNullImage = new Button[3];

    GameObject Go_SubstitutionTeam;

    /// <summary>
    /// The three substitute slots are fixed in size and looked up one by one, unlike the main team,
    /// whose count comes from GeneralDefine.
    /// </summary>
    HeroPortraitCtrl[] DefendheroSet;
    Button[] imgLock;
    Button[] imageDefendNullSign;
    Text Txt_LimitNum;
    Button Btn_Refresh;
    Button Btn_Clear;
    ImageEffect Btn_RefreshEffect;
    Text Txt_RefreshText;
    Button Btn_LimitAdd;

    GameObject Go_TimeLeft;
    Text Txt_TimeNum;

    GameObject Go_TargetInfo;
    private List<Go_TargetAsyncArena> _TargetAsyncArenaList = new List<Go_TargetAsyncArena>();

    private Animator mAnimator;

    AsyncArenaPvpBiz Biz;
    /// <summary>
    /// Purchases still allowed at the current VIP level, recomputed on each click of the add button
    /// and read again inside its confirm callback.
    /// </summary>
    int Buytime;
    int maxVipLevel;
    /// <summary>
    /// Seconds left on the challenge cooldown; ShowCountDown refreshes it from Biz every tick, and
    /// BtnClear_OnClick prices the clear from it.
    /// </summary>
    double RefreshTime;
    /// <summary>
    /// Seconds the refresh button stays grey; ButtonStateBack counts it down to zero.
    /// </summary>
    double ButtonTime;

    /// <summary>
    /// 界面初始化
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        // Every later lookup and every later method depends on these path-based references, so a
        // renamed child in the prefab would leave a null field.
        Go_Content = transform.Find("Go_Content").gameObject;

        Go_RankReward = Go_Content.transform.Find("Go_PlayerInfo/Go_RankReward").gameObject;
        Btn_Rank = UGUITool.GetChildControl<Button>(Go_Content, "Go_PlayerInfo/Go_Function/Go_Rank/Btn_Rank");
        Btn_Record = UGUITool.GetChildControl<Button>(Go_Content, "Go_PlayerInfo/Go_Function/Go_Record/Btn_Record");
        Btn_Shop = UGUITool.GetChildControl<Button>(Go_Content, "Go_PlayerInfo/Go_Function/Go_Shop/Btn_Shop");

        mBtnBack = UGUITool.GetChildControl<Button>(gameObject, "Btn_Back");
        Btn_RuleDescription = UGUITool.GetChildControl<Button>(gameObject, "Btn_RuleDescription");

        Txt_No = UGUITool.GetChildControl<Text>(Go_Content, "Go_PlayerInfo/Go_RankInfo/Go_Rank/Go_RankNum/Txt_No");
        Txt_PlayRankNum = UGUITool.GetChildControl<Text>(Go_Content, "Go_PlayerInfo/Go_RankInfo/Go_Rank/Go_RankNum/Txt_PlayRankNum");

        _CurReward.Clear();
        Go_Reward data;
        // One reward widget per configured reward slot, named Go_Reward_0 upward; InitInfo later
        // reads Biz.CurAward using the same indices.
        for (int i = 0; i < Singleton<GeneralDefine>.Instance.PvprewardNum; i++)
        {
            data = new Go_Reward(transform.Find(string.Format("Go_Content/Go_PlayerInfo/Go_RankReward/Go_Reward_{0}",i)).gameObject);
            _CurReward.Add(data);
        }

        _TargetAsyncArenaList.Clear();
        Go_TargetInfo = Go_Content.transform.Find("Go_TargetInfo").gameObject;
        for (int i = 0; i < Singleton<GeneralDefine>.Instance.PvpopponentNum; i++)
        {
            _TargetAsyncArenaList.Add(Go_TargetInfo.transform.Find(string.Format("OpponentInfoRect/Go_OpponentInfoRoot/Go_Target_Win_AsyncArena_{0}", i)).GetComponent<Go_TargetAsyncArena>());
        }

        Txt_PlayPowerNum = UGUITool.GetChildControl<Text>(Go_Content, "Go_DefenceTeam/Go_TeamPower/Txt_PlayPowerNum");
        Btn_Edit = UGUITool.GetChildControl<Button>(Go_Content, "Go_DefenceTeam/Btn_Edit");
        Go_Team = Go_Content.transform.Find("Go_DefenceTeam/Go_Team").gameObject; 
        _GoTeamList.Clear();
        // Fills both the portrait list and the empty-slot button array using the same index i.
        for (int i = 0; i < Singleton<GeneralDefine>.Instance.PvpSquadnumber; i++)
        {
            _GoTeamList.Add(Go_Team.transform.Find(string.Format("Go_HeroIcon_BattleSettlement_{0}/HeroHeadPortraitCtrl", i)).GetComponent<HeroPortraitCtrl>());
            GoTeamListNullImage[i] = UGUITool.GetChildControl<Button>(Go_Team, string.Format("Go_HeroIcon_BattleSettlement_{0}/Img_Null",i));
        }

        Go_SubstitutionTeam = Go_Content.transform.Find("Go_DefenceTeam/Go_SubstitutionTeam").gameObject;
        DefendheroSet = new HeroPortraitCtrl[3];
        DefendheroSet[0] = Go_SubstitutionTeam.GetChildControl<HeroPortraitCtrl>("Go_HeroIcon_BattleSettlement_0/HeroHeadPortraitCtrl");
        DefendheroSet[1] = Go_SubstitutionTeam.GetChildControl<HeroPortraitCtrl>("Go_HeroIcon_BattleSettlement_1/HeroHeadPortraitCtrl");
        DefendheroSet[2] = Go_SubstitutionTeam.GetChildControl<HeroPortraitCtrl>("Go_HeroIcon_BattleSettlement_2/HeroHeadPortraitCtrl");
        imgLock = new Button[3];
        imgLock[0] = Go_SubstitutionTeam.GetChildControl<Button>("Go_HeroIcon_BattleSettlement_0/Img_Lock");
        imgLock[1] = Go_SubstitutionTeam.GetChildControl<Button>("Go_HeroIcon_BattleSettlement_1/Img_Lock");
        imgLock[2] = Go_SubstitutionTeam.GetChildControl<Button>("Go_HeroIcon_BattleSettlement_2/Img_Lock");
        imageDefendNullSign = new Button[3];
        imageDefendNullSign[0] = Go_SubstitutionTeam.GetChildControl<Button>("Go_HeroIcon_BattleSettlement_0/Img_Null");
        imageDefendNullSign[1] = Go_SubstitutionTeam.GetChildControl<Button>("Go_HeroIcon_BattleSettlement_1/Img_Null");
        imageDefendNullSign[2] = Go_SubstitutionTeam.GetChildControl<Button>("Go_HeroIcon_BattleSettlement_2/Img_Null");

        Txt_LimitNum = UGUITool.GetChildControl<Text>(Go_Content, "Go_Limit/Go_Times/Txt_LimitNum");
        Btn_Refresh = UGUITool.GetChildControl<Button>(Go_Content, "Go_Limit/Btn_Refresh");
        Btn_RefreshEffect = Btn_Refresh.GetComponent<ImageEffect>();
        Btn_LimitAdd = UGUITool.GetChildControl<Button>(Go_Content, "Go_Limit/Go_Times/Btn_LimitAdd");

        Go_TimeLeft = Go_Content.transform.Find("Go_Limit/Go_TimeLeft").gameObject;
        Txt_TimeNum = UGUITool.GetChildControl<Text>(Go_TimeLeft, "Txt_TimeNum");

        Txt_RefreshText = UGUITool.GetChildControl<Text>(Go_Content, "Go_Limit/Btn_Refresh/Txt_RefreshText");
        Btn_Clear = UGUITool.GetChildControl<Button>(Go_Content, "Go_Limit/Go_TimeLeft/Btn_Clear");

        mAnimator = GetComponent<Animator>();

        // top UI

        var mGoTop = transform.Find("Go_Top").gameObject;

        mBtnAddDiamond = UGUITool.GetChildControl<Button>(mGoTop, "Go_Diamond/Img_Base");
        mBtnAddVigor = UGUITool.GetChildControl<Button>(mGoTop, "Go_Vigor/Img_Base");
        mGoImgVigor = mGoTop.transform.Find("Go_Vigor/Img_Vigor").gameObject;
        // Adds the listener component only if the object does not already have one.
        mListener = UGUITool.AddMissingComponent<UIEventListener>(mGoImgVigor);
        mTxtDiamondNum = UGUITool.GetChildControl<Text>(mGoTop, "Go_Diamond/Txt_Num");
        mTxtVigorNum = UGUITool.GetChildControl<Text>(mGoTop, "Go_Vigor/Txt_Num");
        mTxtReputation = UGUITool.GetChildControl<Text>(mGoTop, "Go_Reputation/Txt_Num");
        BtnRankInfo = UGUITool.GetChildControl<Button>(Go_Content, "Go_PlayerInfo/Go_RankInfo");
        Img_RankSymbol = UGUITool.GetChildControl<Image>(Go_Content, "Go_PlayerInfo/Go_RankInfo/Img_RankSymbol");
        Txt_RankGrade = UGUITool.GetChildControl<Text>(Go_Content, "Go_PlayerInfo/Go_RankInfo/Txt_RankGrade");
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Each lock button reports the unlock level for its own substitute index.
        imgLock[0].onClick.AddListener(UnlockBtn0);
        imgLock[1].onClick.AddListener(UnlockBtn1);
        imgLock[2].onClick.AddListener(UnlockBtn2);

        for (int i = 0; i < Singleton<GeneralDefine>.Instance.PvpSquadnumber; i++)
        {
            // An empty main-team slot and an empty substitute slot both open the defence team
            // editor, just like Btn_Edit.
            GoTeamListNullImage[i].onClick.AddListener(BtnEdit_OnClick);
            imageDefendNullSign[i].onClick.AddListener(BtnEdit_OnClick);
        }
       
        BtnRankInfo.onClick.AddListener(BtnRankInfo_OnClick);
        Btn_Rank.onClick.AddListener(BtnRank_OnClick);
        Btn_Shop.onClick.AddListener(BtnShop_OnClick);
        Btn_Record.onClick.AddListener(BtnRecord_OnClick);

        mBtnBack.onClick.AddListener(BtnBack_OnClick);
        mBtnAddDiamond.onClick.AddListener(BtnDiamond_OnClick);
        mBtnAddVigor.onClick.AddListener(BtnAddVigor_OnClick);

        Btn_RuleDescription.onClick.AddListener(BtnRuleDescription_OnClick);

        Btn_Refresh.onClick.AddListener(BtnRefresh_OnClick);
        Btn_Edit.onClick.AddListener(BtnEdit_OnClick);
        Btn_LimitAdd.onClick.AddListener(BtnLimitAdd_OnClick);
        Btn_Clear.onClick.AddListener(BtnClear_OnClick);
        
        // On a rebuilt network session, OnSessionRebulit asks for the opponent list again;
        // OnPreClose unregisters it.
        NetClient.LogicSession.Instance.RegSessionBuiltEvent(OnSessionRebulit); 
        
        // Biz is assigned only in AddSubscribe, so the opponent-refresh handler is attached only
        // if that has already happened.
        if(Biz != null)
        {
            Biz.RefreshOpponent += InitInfo; 
        }
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        // RemoveAllListeners mirrors every AddListener in OnAfterOpen, so reopening the window
        // does not stack duplicate click handlers.
        imgLock[0].onClick.RemoveAllListeners();
        imgLock[1].onClick.RemoveAllListeners();
        imgLock[2].onClick.RemoveAllListeners();

        for (int i = 0; i < Singleton<GeneralDefine>.Instance.PvpSquadnumber; i++)
        {
            GoTeamListNullImage[i].onClick.RemoveAllListeners();
            imageDefendNullSign[i].onClick.RemoveAllListeners();
        }

        BtnRankInfo.onClick.RemoveAllListeners();
        Btn_Rank.onClick.RemoveAllListeners();
        Btn_Shop.onClick.RemoveAllListeners();
        Btn_Record.onClick.RemoveAllListeners();

        mBtnBack.onClick.RemoveAllListeners();
        mBtnAddDiamond.onClick.RemoveAllListeners();
        mBtnAddVigor.onClick.RemoveAllListeners();

        Btn_RuleDescription.onClick.RemoveAllListeners();
        
        Btn_Refresh.onClick.RemoveAllListeners();
        Btn_Edit.onClick.RemoveAllListeners();
        Btn_LimitAdd.onClick.RemoveAllListeners();
        Btn_Clear.onClick.RemoveAllListeners();
       
        if (Biz != null)
        {
            Biz.RefreshOpponent -= InitInfo;
        }

        // The coroutines were started by name, so they have to be stopped by the same names.
        StopCoroutine("ButtonStateBack");
        StopCoroutine("ShowCountDown");

        NetClient.LogicSession.Instance.UnRegSessionBuiltEvent(OnSessionRebulit);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // Cached for the purchase button, which compares the player's VIP level against it to
        // choose between a tip and a recharge offer.
        maxVipLevel = RefGeneral.GetIntValue("VIPMaxLevel");
        subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(x =>
        {
            OnDiamondChange(x);
        }));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.Vigor.Subscribe(x =>
        {
            OnVigorChange(x);
        }));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.ReputationCount.Subscribe(x =>
        {
            OnReputationChange(x);
        }));
        subscribe.Add(Singleton<CharacterMgr>.Instance.PvpRefreshNum.Subscribe(x =>
        {
            ChallengeTime(x);
        }));

        // Every panel filled below reads from this biz, so it must be set before InitInfo and
        // InitSubstitutionTeam run.
        Biz = windowBiz as AsyncArenaPvpBiz;
        RefreshTime = Biz.Refreshtime;
        // This runs before ShowCountDown starts, so whatever SetRefreshtime does to the biz state
        // is already applied when the countdown first reads it.
        VipTimeReset();
        ButtonTime = Biz.Buttontime;

        InitInfo();
        InitSubstitutionTeam();

        StartCoroutine("ShowCountDown");
        // A positive Buttontime from the biz makes the refresh button open greyed and resume its
        // countdown; otherwise the button shows its normal label and is enabled.
        if (ButtonTime > 0)
        {
            Btn_RefreshEffect.BeginGray();
            StartCoroutine("ButtonStateBack");
        }
        else
        {
            Txt_RefreshText.text = GameMessage.GetLang("$Win_GeneralShop_04");
            Btn_RefreshEffect.EndGray();
        }
    }

    /// <summary>
    /// UnlockBtn0BtnClick
    /// </summary>
    private void UnlockBtn0()
    {
        // Shows a tip built from the localised lock message and the level needed to unlock
        // substitute slot 0.
        GameMessage.TipsMessage(GameMessage.GetLang("GeneralLock", Biz.DefenderbattleTeamBiz.UnlockSubstitutionLevel(0).ToString()), 200f, 1f);
    }

    /// <summary>
    /// UnlockBtn1BtnClick
    /// </summary>
    private void UnlockBtn1()
    {
        GameMessage.TipsMessage(GameMessage.GetLang("GeneralLock", Biz.DefenderbattleTeamBiz.UnlockSubstitutionLevel(1).ToString()), 200f, 1f);
    }

    /// <summary>
    /// UnlockBtn2BtnClick
    /// </summary>
    private void UnlockBtn2()
    {
        GameMessage.TipsMessage(GameMessage.GetLang("GeneralLock", Biz.DefenderbattleTeamBiz.UnlockSubstitutionLevel(2).ToString()), 200f, 1f);
    }

    void InitSubstitutionTeam()
    {
        // Assumes SubstitutionList has at least three entries; an id of 0 means the slot is empty.
        for (int i = 0; i < DefendheroSet.Length; i++)
        {
            if (Biz.DefenderbattleTeamBiz.SubstitutionList[i] != 0)
            {
                var data = HeroModule.BizHero.GetBoHeroData(Biz.DefenderbattleTeamBiz.SubstitutionList[i]);
                // A filled slot hides both the lock and the empty sign, so only the portrait is
                // visible.
                DefendheroSet[i].SetContent(data.id, data.rankLevel, data.level, data.starLevel);
                imageDefendNullSign[i].gameObject.SetActive(false);
                imgLock[i].gameObject.SetActive(false);
            }
            else
            {
                // 替补位没有宠物
                DefendheroSet[i].SetContent(0, 0, 0, 0);
                // An empty slot shows exactly one overlay: the lock while the slot is still
                // locked, or the empty sign (which opens the editor) once it is unlocked.
                imgLock[i].gameObject.SetActive(!Biz.DefenderbattleTeamBiz.IsUnlockSubstitutionList(i));
                imageDefendNullSign[i].gameObject.SetActive(Biz.DefenderbattleTeamBiz.IsUnlockSubstitutionList(i));
            }
        }
    }

    public bool OnEscapeClick()
    {
        // Escape is handled only while the window is fully opened; returning false in any other
        // state leaves the key to other handlers.
        if (windowState == WindowState.Opened)
        {
            // Closes the arena background together with this window, then reopens the resource bar
            // and the main window.
            Singleton<UIWindowController>.Instance.CloseWindow("ArenaBgWin", true);
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);
            Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
            Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
            return true;
        }
        return false;
    }

    void VipTimeReset()
    {
        // Acts only while a cooldown is running and the VIP level is at least 3.
        if(RefreshTime > 0 && Singleton<CharacterMgr>.Instance.VipLevel.Value >= 3)
        {
            Biz.SetRefreshtime();
        }
    }

    void ChallengeTime(int _time)
    {
        // Zero remaining refreshes turns the counter red; any other value shows it in white.
        Txt_LimitNum.color = _time == 0 ? Constant.CatColorRed : Constant.CatColorWhite;
        Txt_LimitNum.text = _time.ToString();
    }

    void InitInfo()
    {
        // Rank 0 is the unranked case: the grade text uses the Grading_6 key and the rank text
        // uses the OutLeaderboard string, while a ranked player gets Grading_{stage} and the
        // number itself.
        Txt_No.gameObject.SetActive(Biz.mMyRank != 0);
        Txt_RankGrade.text = Biz.mMyRank == 0 ? GameMessage.GetLang("Grading_6") : GameMessage.GetLang(string.Format("Grading_{0}", Biz.mMyStage));
        Txt_PlayRankNum.text = Biz.mMyRank == 0 ? GameMessage.GetLang("OutLeaderboard") : Biz.mMyRank.ToString();
        // The grade icon always follows mMyStage, even when the player is unranked.
        RefIcon.SetSprite(Img_RankSymbol, string.Format("Icon_Grade_{0}", Biz.mMyStage));

        AsyncArenaSwipeBonusData _data;
        RefUniformItem refUniformItem;
        // Walks the reward widgets, so Biz.CurAward must have at least as many entries as
        // PvprewardNum.
        for (int i = 0; i < _CurReward.Count; i++)
        {
            _data = Biz.CurAward[i];
            var refData = RefUniformItem.GetRefdata(_data.mItemId);
            refUniformItem= refData;
            Go_Reward _item = _CurReward[i];
            RefIcon.SetSprite(_item.Img_ItemIcon, refUniformItem.Icon);
            _CurReward[i].Txt_Num.text = Biz.CurAward[i].mItemNum.ToString();
        }

        // Each opponent widget gets its entry from OpponentInfoList at the same index, which
        // therefore needs at least PvpopponentNum items.
        for (int i = 0; i < Singleton<GeneralDefine>.Instance.PvpopponentNum; i++)
        {
            _TargetAsyncArenaList[i].InitInfo(Biz.OpponentInfoList[i],Biz);
        }

        int id;
        for (int i = 0; i < Singleton<GeneralDefine>.Instance.PvpSquadnumber; i++)
        {
            // Indices past the end of HeroList count as empty. For example, with two heroes and a
            // squad size of three, slot 2 gets id 0 and shows its empty button.
            id = i >= Biz.DefenderbattleTeamBiz.HeroList.Count ? 0 : Biz.DefenderbattleTeamBiz.HeroList[i];
            if (id != 0)
            {
                GoTeamListNullImage[i].gameObject.SetActive(false);
                var heroData = HeroModule.BizHero.GetBoHeroData(id);
                _GoTeamList[i].SetContent(heroData.id, heroData.rankLevel, heroData.level, heroData.starLevel);
            }
            else
            {
                GoTeamListNullImage[i].gameObject.SetActive(true);
                _GoTeamList[i].SetContent(0, 0, 0, 0);
            }
        }
        // The power shown comes from the defence team biz as a whole, not from the portraits just
        // filled in.
        Txt_PlayPowerNum.text = Biz.DefenderbattleTeamBiz.GetTeamCombatPower().ToString();
    }

    IEnumerator ShowCountDown()
    {
        // The time panel is shown only if a cooldown is running when the coroutine starts.
        Go_TimeLeft.SetActive(RefreshTime > 0);

        while (RefreshTime > 0)
        {
            // Each tick reloads the value from Biz before subtracting one. For example, a reading
            // of 61 displays 60, and the loop stops once the value reaches zero or below.
            RefreshTime = Biz.GetRefreshtime();
            RefreshTime--;
            Txt_TimeNum.text = TimeUtil.ConvertSecondsToFormatStringMS((int)RefreshTime);
            yield return new WaitForSeconds(1.0f);
        }

        // Hidden once the loop exits, including when the countdown was never running.
        Go_TimeLeft.SetActive(false);
    }

    IEnumerator ButtonStateBack()
    {
        // With ButtonTime 3, this first text is replaced in the same frame by 2; after that come 1
        // and 0, one second apart, and a final second passes before the label returns.
        Txt_RefreshText.text = TimeUtil.ConvertSecondsToFormatStringMS((int)ButtonTime);
        while (ButtonTime > 0)
        {
            ButtonTime --;
            Txt_RefreshText.text = TimeUtil.ConvertSecondsToFormatStringMS((int)ButtonTime);
            yield return new WaitForSeconds(1.0f);
        }
        Txt_RefreshText.text = GameMessage.GetLang("$Win_GeneralShop_04");
        // Reenables the refresh button that BtnRefresh_OnClick or AddSubscribe greyed out.
        Btn_RefreshEffect.EndGray();
    }

   
    void OnDiamondChange(int goldNum)
    {
        mTxtDiamondNum.text = goldNum.ToString();
    }

    void OnVigorChange(int vigorNum)
    {
        // Shows the current vigor over the present upper limit, for example "35/120".
        mTxtVigorNum.text = vigorNum + "/" + Singleton<CurrencyMgr>.Instance.VigorUpperLimit.Value;
    }

    void OnReputationChange(int reputation)
    {
        mTxtReputation.text = reputation.ToString();
    }

    /// <summary>
    /// AddLimitBtnClick购买次数
    /// </summary>
    void BtnLimitAdd_OnClick()
    {
        // Diamond price of one extra challenge; the confirm box shows it with currency type 1.
        var cost = RefGeneral.GetIntValue("ArenaPurchase");
        var vipdata = RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value);
        // Purchases left equal the VIP allowance minus purchases already made, clamped at zero.
        // For example, an allowance of 5 with 2 bought gives 3, and 6 bought gives 0.
        Buytime = Mathf.Clamp(vipdata.arenaFightTimes - Singleton<CharacterMgr>.Instance.ArenaFightCountBuy, 0, Int32.MaxValue);
        if (Buytime != 0)
        {
            var _text = GameMessage.GetLang("Arenachallengeattemptpurchase", Buytime.ToString());
            GameMessage.CostConfirmCancelBox(_text, () =>
            {
                // Cancel
            }, () =>
            {
                // Confirm
                if (Buytime <= 0)
                {
                    GameMessage.TipsMessage(GameMessage.GetLang("BuyTimesTips"), 200f, 1f);
                    return;
                }

                // Without enough diamonds, control goes to the item-lack handler with id 1 and no
                // purchase request is sent.
                if (Singleton<CurrencyMgr>.Instance.DiamondCount.Value < cost)
                {
                    Singleton<ItemManager>.Instance.ProcessItemLack(1);
                    return;
                }
                var _dataInterface = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
                // Requests one purchase at a time; the new count is expected to arrive through the
                // PvpRefreshNum subscription.
                _dataInterface.BuyChallenge(1);
            }, new List<int>() { 1 }, new List<int>() { cost });
        }
        else
        {
            // With no purchases left, a player already at the top VIP level only gets a tip;
            // anyone else is offered the recharge screen.
            if (Singleton<CharacterMgr>.Instance.VipLevel.Value == maxVipLevel)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("BuyTimesTips"), 200f, 1f);
                return;
            }
            var _text = GameMessage.GetLang("ArenaChanceByLimit2");
            GameMessage.ConfirmCancelBox(_text, GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), () =>
            {

            }, () =>
            {
                Singleton<ThirdPlatformManager>.Instance.OpenRechargeScreen();
            }, string.Empty, false);
        }
    }

    /// <summary>
    /// RefreshBtnClick
    /// </summary>
    void BtnRefresh_OnClick()
    {
        // With no refreshes left the request is not sent at all and only a tip is shown.
        if (Singleton<CharacterMgr>.Instance.PvpRefreshNum.Value <= 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ChallengeTimesTips_2"), 200f, 1f);
            return;
        }

        var _dataInterface = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
        _dataInterface.AgainRequestOpponentList();
        // Starts the three-second grey state that ButtonStateBack counts down.
        ButtonTime = 3;
        StartCoroutine("ButtonStateBack");
        //刷新按钮灰下来
        Btn_RefreshEffect.BeginGray();
        UGUITool.IgnoreRaycast(Btn_Refresh.gameObject, 3);

        // Three seconds as ticks (3 × 10,000,000), added to the current local time and stored
        // through the data interface as the moment the button becomes usable again.
        DateTime result = System.DateTime.Now + new TimeSpan(3 * TimeSpan.TicksPerSecond);
        _dataInterface.SetButtonTime(result);
    }

    /// <summary>
    /// Shared between BtnClear_OnClick and ArenaClearCD: the price is fixed when the dialog opens
    /// and checked when the player confirms. BtnLimitAdd_OnClick declares its own local cost, which
    /// hides this field inside that method.
    /// </summary>
    int cost;
    /// <summary>
    /// ClearBtnClick
    /// </summary>
    void BtnClear_OnClick()
    {
        // The price depends on the seconds left at the moment of the click.
        cost = Biz.GetCost((int)RefreshTime);
        string _text = string.Format(GameMessage.GetLang("ArenaClear"), cost);

        GameMessage.CostConfirmCancelBox(_text, () =>
        {
            //cancel
        }, () =>
        {
            //Confirm
            ArenaClearCD();
        }, new List<int>() { 1 }, new List<int>() { cost });
    }

    void ArenaClearCD()
    {
        // Short of diamonds, the player is sent to the recharge screen instead of a clear request
        // being sent.
        if (cost > Singleton<CurrencyMgr>.Instance.DiamondCount.Value)
        {
            Singleton<ThirdPlatformManager>.Instance.OpenRechargeScreen();
            return;
        }
        var _dataInterface = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
        _dataInterface.RequestArenaClearCD(ArenaClearCDCallBack);
    }

    void ArenaClearCDCallBack(bool _isok)
    {
        if (_isok)
        {
            // A successful clear only hides the time panel; RefreshTime is left to ShowCountDown,
            // which reloads it from Biz.
            Go_TimeLeft.SetActive(false);
        }
    }

    /// <summary>
    /// PvP防御队伍编辑
    /// </summary>
    void BtnEdit_OnClick()
    {
        // Opens the editor for the asynchronous-arena defender team.
        TeamEditBiz _teanBiz = new TeamEditBiz(true, EDungeonType.AsyncBattle, EDungeonTeamType.Defender, TeamEditType.DefendAsyncArena);
        Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", _teanBiz, _win =>
        {
            // The callback given to OpenWindow closes the arena background and this window, so the
            // team editor takes over the screen.
            BtnEditOnClickCallBack();
        } );
    }

    void BtnEditOnClickCallBack()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("ArenaBgWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("AsyncArenaWin", true);
    }

    void BtnRuleDescription_OnClick()
    {
        AsyncArenaRuleDescriptionBiz biz = new AsyncArenaRuleDescriptionBiz(EDungeonType.AsyncBattle);
        Singleton<UIWindowController>.Instance.OpenWindow("AsyncArenaRuleDescriptionWin", biz);
    }

    /// <summary>
    /// 回退
    /// </summary>
    void BtnBack_OnClick()
    {
        // Rolls back to the previous screen, then clears the current dungeon type.
        Singleton<RollBackKeyMgr>.Instance.RollBack();
        Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.None;
    }

    void QueryAsypvpInfoListCallBack(bool _isOk)
    {
        // Opens the leaderboard only after a successful query and only if it is not already open,
        // so repeated clicks do not stack copies.
        if (_isOk && !Singleton<UIWindowController>.Instance.IsWindowOpened("GeneralRankWin"))
        {
            var _biz = new GeneralRankBiz(GeneralRankType.Asypvprank);
            Singleton<UIWindowController>.Instance.OpenWindow("GeneralRankWin", _biz);
        }
    }

    void BtnRankInfo_OnClick()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("AsyncRankupDescriptionWin");
    }

    void BtnRank_OnClick()
    {
        // Function 14 is gated by team level. For example, if TeamLevelNeed is 20, a level 18 team
        // gets the level tip with 20 filled in.
        var refData = RefFunctionOpen.GetRefData(14);
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < refData.TeamLevelNeed)
        {
            var text = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), refData.TeamLevelNeed);
            GameMessage.TipsMessage(text, 200f, 1f);
            return;
        }

        MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
        // The building check applies only when the current stage is a MainStage; on any other
        // stage it is skipped and the query goes ahead.
        if (stage != null && !stage.MainCityBiz.GetBuildingBiz(BuildingType.Rank).isUnLocked)
        {
            var refBuilding = RefBuildingInfo.GetRefData((int)BuildingType.Rank);
            string text = string.Format(GameMessage.GetLang("BuildingHavenotUnLock"), GameMessage.GetLang(refBuilding.Name));
            GameMessage.TipsMessage(text, 200f, 1f);
            return;
        }

        var _dataInterface = Singleton<PersistentMgr>.Instance.GetInterface<IGeneralRank>();
        // The leaderboard opens from the callback, once the rank data has arrived.
        _dataInterface.QueryAsypvpInfoList(QueryAsypvpInfoListCallBack);
    }

    void BtnShop_OnClick()
    {
        GeneralShopBiz.OpenGeneraShop(ShopType.ReputationShop,OnShopReady,OnShopClose);
    }

    void OnShopReady(bool value)
    {
        // When the shop reports it is ready, this window closes so the shop takes its place.
        if (value)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("AsyncArenaWin");
        }
    }

    void OnShopClose()
    {
        var _dataInterface = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
        // When the shop closes, the opponent list is requested again, with no callback.
        _dataInterface.RequestOpponentList(null);
    }

    void BtnRecord_OnClick()
    {
        // Kept in a field so the record callback can pass the same interface to ArenaRecordBiz.
        iAsyncArenaData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
        iAsyncArenaData.RequestArenaRecord(RequestArenaRecordCallBack);      
    }

    IAsyncArenaData iAsyncArenaData;
    void RequestArenaRecordCallBack(bool _isOk)
    {
        if (_isOk)
        {
            var _biz = new ArenaRecordBiz(iAsyncArenaData);
            Singleton<UIWindowController>.Instance.OpenWindow("ArenaRecordWin", _biz);
        }
    }

    /// <summary>
    /// DiamondBtnClick
    /// </summary>
    void BtnDiamond_OnClick()
    {
        Singleton<ThirdPlatformManager>.Instance.OpenRechargeScreen();
    }

    /// <summary>
    /// AddVigorBtnClick
    /// </summary>
    void BtnAddVigor_OnClick()
    {
        // Opens the resource purchase window for item id 4003, with the shop data interface passed
        // into the biz.
        var biz = new ItemPurchaseBiz(Singleton<PersistentMgr>.Instance.GetInterface<IShopData>(), 4003);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", biz);
    }

    public void OnSessionRebulit()
    {
        var _dataInterface = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
        // Fetches opponents again after the network session is rebuilt; this handler is registered
        // only between OnAfterOpen and OnPreClose.
        _dataInterface.AgainRequestOpponentList();
    }
}

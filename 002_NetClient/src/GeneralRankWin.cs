/*
 * Shows one of ten leaderboards, each picked by its own toggle, split between a current-server
 * toggle group and a cross-server group that holds only the cross-server melee ranking.
 * AddSubscribe takes the GeneralRankBiz, shows the group matching its ranktype, draws the list and
 * subscribes the toggles, and OnAfterOpen then hooks biz.QuerySucceed and the buttons that
 * OnPreClose unhooks. A toggle change sets biz.ranktype and calls the matching biz query. Each
 * QuerySucceed runs RefreshList, which redraws the scroll view, the header, the player's own rank
 * and score. The window and the biz share ranktype, which the rule button and the header both
 * read.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;

public class GeneralRankWin : UIBaseWindow, IEscapeClickHandler
{
    #region 排行榜类型

    UnityEngine.UI.Toggle powerrank;//实力排行
    UnityEngine.UI.Toggle customspass;//通关排行
    UnityEngine.UI.Toggle asypvprank;//竞技排行
    UnityEngine.UI.Toggle climbingtower;//爬塔排行
    UnityEngine.UI.Toggle peakednessrank;//巅峰排行
    UnityEngine.UI.Toggle bossrank;//Boss排行

    UnityEngine.UI.Toggle ugcrank;//UGC排行

    UnityEngine.UI.Toggle levelRank; //等级排行
    UnityEngine.UI.Toggle meleeRank; //乱斗排行
    UnityEngine.UI.Toggle crossmeleeRank; //跨服乱斗排行

    UnityEngine.UI.Text Txt_GeneralHeaderText; //排行榜标题内容
    GameObject Go_GeneralHeader, Go_Title, Go_Score, Go_MeleeBattleScoreTitle;
    /// <summary>
    /// Its pivot y is set in InitInfo: 0 for the melee ranking, 1 for every other type.
    /// </summary>
    RectTransform Go_ToggleGroup;

    UnityEngine.UI.Button Btn_RuleDescription; //规则说明
    #endregion
    #region 服务器类型
    //总节点
    GameObject Go_CurrentServer;
    /// <summary>
    /// Parent of the cross-server toggle group; ShowCrossServer keeps exactly one of this and
    /// Go_CurrentServer active.
    /// </summary>
    GameObject Go_CrossServer;

    UnityEngine.UI.Button Btn_CrossServer; //跨服
    UnityEngine.UI.Button Btn_CurrentServer; //本服

    Image imgCrossServer;
    Image imgCurrentServer;
    Image imgCrossMarkServer;
    Image imgCurrentMarkServer;

    #endregion

    #region 赋值
    UnityEngine.UI.Text Txt_MyRankNum;  //我的排名
    UnityEngine.UI.Text Txt_CurOwnName; //我的当前积分或者等级
    UnityEngine.UI.Text Txt_CurOwnNum;
    #endregion
    /// <summary>
    /// Given the biz in AddSubscribe and redrawn by RefreshList after each successful query.
    /// </summary>
    GeneralRanklScrollView ranklScrollView;

    GeneralRankBiz biz;

    /// <summary>
    /// True while the cross-server group shows; set from ranktype on opening and by the two server
    /// buttons.
    /// </summary>
    bool IsCrossServer;

    /// <summary>
    /// GameObject name of the toggle whose ranking was last requested. OnToggleValueChanged matches
    /// toggles by name, not by reference, so the ten toggle names must all differ.
    /// </summary>
    string current_toggleName;

    /// <summary>
    /// While true, OnToggleValueChanged ignores every change, so the toggles switched on during
    /// setup request nothing. AddSubscribe sets it and OnAfterOpen clears it.
    /// </summary>
    bool IsFirstOpen = true;


    /// <summary>
    /// Looks up every control once by its hierarchy path. If a child is renamed or moved,
    /// transform.Find returns null and the following .gameObject or GetComponent call throws.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        Go_CurrentServer = transform.Find("Go_Toggle_Rank/Go_CurrentServer").gameObject;
        Go_CrossServer = transform.Find("Go_Toggle_Rank/Go_CrossServer").gameObject;

        Go_ToggleGroup = transform.Find("Go_Toggle_Rank/Go_CurrentServer/Go_ToggleGroup").GetComponent<RectTransform>();

        powerrank = UGUITool.GetChildControl<Toggle>(gameObject, "Go_Toggle_Rank/Go_CurrentServer/Go_ToggleGroup/Tog_powerrank");
        customspass = UGUITool.GetChildControl<Toggle>(gameObject, "Go_Toggle_Rank/Go_CurrentServer/Go_ToggleGroup/Tog_customspass");
        asypvprank = UGUITool.GetChildControl<Toggle>(gameObject, "Go_Toggle_Rank/Go_CurrentServer/Go_ToggleGroup/Tog_asypvprank");
        climbingtower = UGUITool.GetChildControl<Toggle>(gameObject, "Go_Toggle_Rank/Go_CurrentServer/Go_ToggleGroup/Tog_climbingtower");
        peakednessrank = UGUITool.GetChildControl<Toggle>(gameObject, "Go_Toggle_Rank/Go_CurrentServer/Go_ToggleGroup/Tog_peakednessrank");
        bossrank = UGUITool.GetChildControl<Toggle>(gameObject, "Go_Toggle_Rank/Go_CurrentServer/Go_ToggleGroup/Tog_bossinvaderank");
        ugcrank = UGUITool.GetChildControl<Toggle>(gameObject, "Go_Toggle_Rank/Go_CurrentServer/Go_ToggleGroup/Tog_ugcrank");
        levelRank = UGUITool.GetChildControl<Toggle>(gameObject, "Go_Toggle_Rank/Go_CurrentServer/Go_ToggleGroup/Tog_levelrank");
        meleeRank = UGUITool.GetChildControl<Toggle>(gameObject, "Go_Toggle_Rank/Go_CurrentServer/Go_ToggleGroup/Tog_MeleeRank");
        // The only toggle under Go_CrossServer; the other nine sit in the current-server group.
        crossmeleeRank = UGUITool.GetChildControl<Toggle>(gameObject, "Go_Toggle_Rank/Go_CrossServer/Go_ToggleGroup/Tog_CrossmeleeRank");

        Go_GeneralHeader = transform.Find("Go_Header/Go_GeneralHeader").gameObject;
        Go_Title = transform.Find("Go_Header/Go_Title").gameObject;
        Go_Score = transform.Find("Go_Header/Go_Score").gameObject;
        Go_MeleeBattleScoreTitle = transform.Find("Go_Header/Go_MeleeBattleScoreTitle").gameObject;
        Txt_GeneralHeaderText = UGUITool.GetChildControl<Text>(Go_GeneralHeader, "Txt_GeneralHeaderText");

        Btn_RuleDescription = UGUITool.GetChildControl<Button>(gameObject, "Go_Header/Btn_RuleDescription");

        Txt_MyRankNum = UGUITool.GetChildControl<Text>(gameObject, "Go_AsyncArenaInfo/Go_Layout/Go_MyRank/Txt_MyRankNum");
        Txt_CurOwnName = UGUITool.GetChildControl<Text>(gameObject, "Go_AsyncArenaInfo/Go_Layout/Go_Score/Txt_CurOwnName");
        Txt_CurOwnNum = UGUITool.GetChildControl<Text>(gameObject, "Go_AsyncArenaInfo/Go_Layout/Go_Score/Txt_CurOwnNum");
        Btn_CrossServer = UGUITool.GetChildControl<Button>(gameObject, "Go_AsyncArenaInfo/Go_BtnList/Btn_CrossServer");
        Btn_CurrentServer = UGUITool.GetChildControl<Button>(gameObject, "Go_AsyncArenaInfo/Go_BtnList/Btn_CurrentServer");

        imgCrossServer = UGUITool.GetChildControl<Image>(gameObject, "Go_AsyncArenaInfo/Go_BtnList/Btn_CrossServer/Img_Btn");
        imgCurrentServer = UGUITool.GetChildControl<Image>(gameObject, "Go_AsyncArenaInfo/Go_BtnList/Btn_CurrentServer/Img_Btn");

        imgCrossMarkServer = UGUITool.GetChildControl<Image>(gameObject, "Go_AsyncArenaInfo/Go_BtnList/Btn_CrossServer/Img_Btn1");
        imgCurrentMarkServer = UGUITool.GetChildControl<Image>(gameObject, "Go_AsyncArenaInfo/Go_BtnList/Btn_CurrentServer/Img_Btn1");

        ranklScrollView = transform.Find("Go_RankList").GetComponent<GeneralRanklScrollView>();
    }

    /// <summary>
    /// Listeners added here are removed in OnPreClose, so each opening adds them once. Without that
    /// removal, handlers would stack on every reopen.
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Every successful query started by a toggle redraws the window through RefreshList;
        // OnPreClose detaches this same handler.
        biz.QuerySucceed += RefreshList;
        // From here on, toggle changes turn into biz queries.
        IsFirstOpen = false;
          
        Btn_CrossServer.onClick.AddListener(BtnCrossServerOnClick);
        Btn_CurrentServer.onClick.AddListener(BtnCurrentServerOnClick);
        Btn_RuleDescription.onClick.AddListener(BtnRuleDescriptionOnClick);
    }

    /// <summary>
    /// The window biz must be a GeneralRankBiz; otherwise the as-cast yields null and reading
    /// ranktype throws. Ranktype CrossMeleeRank opens on the cross-server group, and any other type
    /// opens on the current-server group.
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        IsFirstOpen = true;

        biz = windowBiz as GeneralRankBiz;

        IsCrossServer = biz.ranktype == GeneralRankType.CrossMeleeRank;

        ranklScrollView.InitInfo(biz);

        ShowCrossServer(IsCrossServer);

        // Draws the list and header for the opening ranktype before InitInfo subscribes and
        // selects the matching toggle.
        RefreshList();
        InitInfo();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        biz.QuerySucceed -= RefreshList;
        Btn_CrossServer.onClick.RemoveAllListeners();
        Btn_CurrentServer.onClick.RemoveAllListeners();
        Btn_RuleDescription.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Switches to the cross-server group and selects its one toggle. In Unity, assigning isOn =
    /// true to a toggle that is already on raises no value-changed event, so that case calls
    /// OnToggleValueChanged directly. The handler still returns early if that toggle was the last
    /// one handled.
    /// </summary>
    private void BtnCrossServerOnClick()
    {
        UGUITool.IgnoreRaycast(Btn_CrossServer.gameObject, 0.5f);
        UGUITool.IgnoreRaycast(Btn_CurrentServer.gameObject, 0.5f);
        IsCrossServer = true;
        ShowCrossServer(IsCrossServer);

        if (crossmeleeRank.isOn)
        {
            OnToggleValueChanged(crossmeleeRank);
        }
        else
        {
            crossmeleeRank.isOn = true;
        }
    }


    /// <summary>
    /// Mirror of the cross-server handler, with the power ranking as the tab selected on the
    /// current server.
    /// </summary>
    private void BtnCurrentServerOnClick()
    {
        UGUITool.IgnoreRaycast(Btn_CrossServer.gameObject, 0.5f);
        UGUITool.IgnoreRaycast(Btn_CurrentServer.gameObject, 0.5f);
        IsCrossServer = false;
        ShowCrossServer(IsCrossServer);

        if (powerrank.isOn)
        {
            OnToggleValueChanged(powerrank);
        }
        else
        {
            powerrank.isOn = true;
        }
    }



    /// <summary>
    /// Opens the rule window for the current ranktype. The six cases are exactly the types for
    /// which RefreshHeaderText shows this button, and any other type opens nothing. Three cases
    /// share AsyncArenaRuleDescriptionWin and differ only in the dungeon type handed to its biz.
    /// </summary>
    private void BtnRuleDescriptionOnClick()
    {
        switch (biz.ranktype)
        {
            case GeneralRankType.Asypvprank:
                AsyncArenaRuleDescriptionBiz arenaBiz = new AsyncArenaRuleDescriptionBiz(EDungeonType.AsyncBattle);
                Singleton<UIWindowController>.Instance.OpenWindow("AsyncArenaRuleDescriptionWin", arenaBiz, null);
                break;
            case GeneralRankType.BossRank:
                BossInvadeRuleBiz bossBiz = new BossInvadeRuleBiz();
                Singleton<UIWindowController>.Instance.OpenWindow("BossInvadeRuleWin", bossBiz, null);
                break;
            case GeneralRankType.UGCRank:
                AsyncArenaRuleDescriptionBiz ugcBiz = new AsyncArenaRuleDescriptionBiz(EDungeonType.UGCMode);
                Singleton<UIWindowController>.Instance.OpenWindow("AsyncArenaRuleDescriptionWin", ugcBiz, null);
                break;
            case GeneralRankType.meleeRank:
                Singleton<UIWindowController>.Instance.OpenWindow("MeleeBattleRulesWin", null, null);
                break;
            case GeneralRankType.CrossMeleeRank:
                GameMessage.OpenGeneralRuleWin(118);
                break;
            case GeneralRankType.Peakednessrank:
                AsyncArenaRuleDescriptionBiz peakBiz = new AsyncArenaRuleDescriptionBiz(EDungeonType.Duelist);
                Singleton<UIWindowController>.Instance.OpenWindow("AsyncArenaRuleDescriptionWin", peakBiz, null);
                break;
        }
    }




    /// <summary>
    /// Keeps the two toggle groups and the two image pairs in step. With _isCross true, the cross
    /// group, imgCurrentServer and imgCrossMarkServer show; with false, the opposite three show
    /// instead.
    /// </summary>
    private void ShowCrossServer(bool _isCross)
    {
        Go_CurrentServer.SetActive(!_isCross);
        Go_CrossServer.SetActive(_isCross);

        imgCrossServer.gameObject.SetActive(!_isCross);
        imgCurrentServer.gameObject.SetActive(_isCross);
        imgCrossMarkServer.gameObject.SetActive(_isCross);
        imgCurrentMarkServer.gameObject.SetActive(!_isCross);
    }

    /// <summary>
    /// Subscribes all ten toggles to one handler, then switches on the toggle for biz.ranktype and
    /// records its name. IsFirstOpen is still true here, so this selection requests nothing, and
    /// the data shown comes from the RefreshList call just before. In two cases isOn is set before
    /// the name is recorded, so those cases rely on IsFirstOpen alone.
    /// </summary>
    private void InitInfo()
    {
        subscribe.Add(powerrank.OnValueChangedAsObservable2().Subscribe(x =>
        {
            OnToggleValueChanged(x);
        }));
        subscribe.Add(customspass.OnValueChangedAsObservable2().Subscribe(x =>
        {
            OnToggleValueChanged(x);
        }));
        subscribe.Add(asypvprank.OnValueChangedAsObservable2().Subscribe(x =>
        {
            OnToggleValueChanged(x);
        }));
        subscribe.Add(climbingtower.OnValueChangedAsObservable2().Subscribe(x =>
        {
            OnToggleValueChanged(x);
        }));
        subscribe.Add(peakednessrank.OnValueChangedAsObservable2().Subscribe(x =>
        {
            OnToggleValueChanged(x);
        }));
        subscribe.Add(bossrank.OnValueChangedAsObservable2().Subscribe(x =>
        {
            OnToggleValueChanged(x);
        }));
        subscribe.Add(ugcrank.OnValueChangedAsObservable2().Subscribe(x =>
        {
            OnToggleValueChanged(x);
        }));
        subscribe.Add(levelRank.OnValueChangedAsObservable2().Subscribe(x =>
        {
            OnToggleValueChanged(x);
        }));
        subscribe.Add(meleeRank.OnValueChangedAsObservable2().Subscribe(x =>
        {
            OnToggleValueChanged(x);
        }));
        subscribe.Add(crossmeleeRank.OnValueChangedAsObservable2().Subscribe(x =>
        {
            OnToggleValueChanged(x);
        }));

        // A pivot y of 0 pins the toggle group at its bottom edge for the melee ranking; 1 pins it
        // at its top edge for every other type.
        float pivotPostion = biz.ranktype == GeneralRankType.meleeRank ? 0 : 1;

        Go_ToggleGroup.pivot = new Vector2(0.5f, pivotPostion);


        // A ranktype with no case here leaves current_toggleName null and switches on no toggle.
        switch (biz.ranktype)
        {         
            case GeneralRankType.PowerRank:
                current_toggleName = powerrank.name;
                powerrank.isOn = true;
                break;
            case GeneralRankType.Peakednessrank:
                current_toggleName = peakednessrank.name;
                peakednessrank.isOn = true;
                break;
            case GeneralRankType.Customspass:
                customspass.isOn = true;
                current_toggleName = customspass.name;
                break;
            case GeneralRankType.Climbingtower:
                climbingtower.isOn = true;
                current_toggleName = climbingtower.name;
                break;
            case GeneralRankType.Asypvprank:
                current_toggleName = asypvprank.name;
                asypvprank.isOn = true;
                break;
            case GeneralRankType.BossRank:
                current_toggleName = bossrank.name;
                bossrank.isOn = true;
                break;
            case GeneralRankType.UGCRank:
                current_toggleName = ugcrank.name;
                ugcrank.isOn = true;
                break;
            case GeneralRankType.LevelRank:
                current_toggleName = levelRank.name;
                levelRank.isOn = true;
                break;
            case GeneralRankType.meleeRank:
                current_toggleName = meleeRank.name;
                meleeRank.isOn = true;
                break;
            case GeneralRankType.CrossMeleeRank:
                current_toggleName = crossmeleeRank.name;
                crossmeleeRank.isOn = true;
                break;
        }
    }

    /// <summary>
    /// Turns a toggle change into a query. It is ignored during setup and when the toggle is the
    /// one last handled. Otherwise it records the name, sets biz.ranktype and calls that ranking's
    /// biz query. The list is redrawn later through QuerySucceed, not here.
    /// </summary>
    private void OnToggleValueChanged(Toggle _toggle)
    {
        if (IsFirstOpen)
        {
            return;
        }

        // The name is null only before InitInfo records one, or when InitInfo's switch matched no
        // case.
        if (current_toggleName != null && current_toggleName.Equals(_toggle.name))
        {
            return;
        }

        UGUITool.IgnoreRaycast(_toggle.gameObject, 0.5f);

        current_toggleName = _toggle.name;


        if (current_toggleName.Equals(powerrank.name))
        {
            biz.ranktype = GeneralRankType.PowerRank;
            biz.GetPowerrank();
        }
        else if (current_toggleName.Equals(customspass.name))
        {
            biz.ranktype = GeneralRankType.Customspass;
            biz.GetCustomPass();
        }
        else if (current_toggleName.Equals(asypvprank.name))
        {
            biz.ranktype = GeneralRankType.Asypvprank;
            biz.GetAsypvprank();
        }
        else if (current_toggleName.Equals(climbingtower.name))
        {
            biz.ranktype = GeneralRankType.Climbingtower;
            biz.GetClimbingtower();
        }
        else if (current_toggleName.Equals(peakednessrank.name))
        {
            biz.ranktype = GeneralRankType.Peakednessrank;
            biz.GetPeakednessrank();
        }
        else if (current_toggleName.Equals(bossrank.name))
        {
            biz.ranktype = GeneralRankType.BossRank;
            biz.GetBossrank();
        }
        else if (current_toggleName.Equals(ugcrank.name))
        {
            biz.ranktype = GeneralRankType.UGCRank;
            biz.GetUgcRank();
        }
        else if (current_toggleName.Equals(levelRank.name))
        {
            biz.ranktype = GeneralRankType.LevelRank;
            biz.GetLevelRank();
        }
        else if (current_toggleName.Equals(meleeRank.name))
        {
            biz.ranktype = GeneralRankType.meleeRank;
            biz.GetMeleeRank();
        }
        else if (current_toggleName.Equals(crossmeleeRank.name))
        {
            biz.ranktype = GeneralRankType.CrossMeleeRank;
            biz.GetCrossMeleeRank();
        }
    }

    /// <summary>
    /// Runs once in AddSubscribe and again on each biz.QuerySucceed. RefreshHeaderText, which reads
    /// biz.myRank, biz.myScore and biz.GetGrade(), runs after GetRankorScore.
    /// </summary>
    private void RefreshList()
    {
        ranklScrollView.RefreshList();

        biz.GetRankorScore();
        RefreshHeaderText(biz.ranktype);// 标题  + 当前排行 当前积分
    }

    /// <summary>
    /// Chooses which header parts show for the type: the general header for all types except peak
    /// and the two melee types, the title and score only for peak, and the melee score title for
    /// both melee types. The rule button is hidden first and shown again only in the six cases that
    /// have a rule window.
    /// </summary>
    private void RefreshHeaderText(GeneralRankType _type)
    {
        Go_GeneralHeader.SetActive(_type != GeneralRankType.Peakednessrank && _type != GeneralRankType.meleeRank && _type != GeneralRankType.CrossMeleeRank);

        Go_Title.SetActive(_type == GeneralRankType.Peakednessrank);

        Go_Score.SetActive(_type == GeneralRankType.Peakednessrank);

        Go_MeleeBattleScoreTitle.SetActive(_type == GeneralRankType.meleeRank || _type == GeneralRankType.CrossMeleeRank);

        Btn_RuleDescription.gameObject.SetActive(false);

        int myRank = 0;
        // Stays empty for a type with no case below, which blanks both labels that use it.
        string Rankdata = string.Empty;//当前积分或者等级
        myRank = biz.myRank;
        switch (_type)
        {
            case GeneralRankType.PowerRank:
                Rankdata = GameMessage.GetLang("LeaderboardReason_1");
                break;
            case GeneralRankType.Customspass:
                Rankdata = GameMessage.GetLang("LeaderboardReason_2");
                break;
            case GeneralRankType.Peakednessrank:
                Btn_RuleDescription.gameObject.SetActive(true);
                Rankdata = GameMessage.GetLang("LeaderboardReason_5");
                break;
            case GeneralRankType.Asypvprank:
                Btn_RuleDescription.gameObject.SetActive(true);
                Rankdata = GameMessage.GetLang("LeaderboardReason_3");
                break;
            case GeneralRankType.Climbingtower:
                Rankdata = GameMessage.GetLang("LeaderboardReason_4");
                break;
            case GeneralRankType.BossRank:
                Btn_RuleDescription.gameObject.SetActive(true);
                Rankdata = GameMessage.GetLang("HighestDamage");
                break;
            case GeneralRankType.UGCRank:
                Btn_RuleDescription.gameObject.SetActive(true);
                Rankdata = GameMessage.GetLang("UgcCup");
                break;
            case GeneralRankType.LevelRank:
                Rankdata = GameMessage.GetLang("ActivityLevel");
                break;
            case GeneralRankType.meleeRank:
                Btn_RuleDescription.gameObject.SetActive(true);
                Rankdata = GameMessage.GetLang("LeaderboardReason_5");
                break;
            case GeneralRankType.CrossMeleeRank:
                Btn_RuleDescription.gameObject.SetActive(true);
                Rankdata = GameMessage.GetLang("LeaderboardReason_5");
                break;
        }

        Txt_GeneralHeaderText.text = Rankdata;  //排行标题
        Txt_CurOwnName.text = Rankdata;
        // A rank of 0 shows the OutLeaderboard text instead of a number; a rank of 12 shows "12".
        Txt_MyRankNum.text = myRank == 0 ? GameMessage.GetLang("OutLeaderboard") : myRank.ToString();//我的排名

        // The async arena shows a localized grade instead of a score: a GetGrade() of 3 builds the
        // key Grading_3. Every other type shows myScore as a plain number.
        Txt_CurOwnNum.text = _type == GeneralRankType.Asypvprank ? GameMessage.GetLang(string.Format("Grading_{0}", biz.GetGrade())) : biz.myScore.ToString();
    }

    /// <summary>
    /// Closes only when the window is fully opened, and then returns true to report the escape
    /// press as handled. In any other state it returns false and leaves the window alone.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);

            return true;
        }
        return false;
    }
}

/*
 * Shows the victory result for one of three battle kinds (async arena, duelist or the UGC battle),
 * picked by the runtime type of windowBiz. OnInitGUI resolves every child control by its hierarchy
 * path. AddSubscribe then calls InitInfo, which caches typed casts of windowBiz, shows only the
 * panels for that kind, fills in the names and icons, and stores the rank, score or cup gain in
 * gap. It also hides the exit buttons, blocks UI raycasts and plays the opening clip. The public
 * Start*Show methods animate each reward through CO_EnarningShrink and CO_EnarningValuceAnim, and
 * StartPrestigeShow also starts OpenReward. OpenReward runs the season, title or chest sequence,
 * and only its duelist branch and CO_DelayShowChest switch input back on here.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Every branch tests the arena cast first, then the duelist cast, then the UGC type, so the first
/// match decides which panels, texts and clips are used.
/// </summary>
public class AsyncArenaBattleWinWin : UIBaseWindow
{
    /// <summary>The name the window controller knows this window by.</summary>
    public const string WinName = "AsyncArenaBattleWinWin";

    #region 变量

    /// 特效
    private GameObject Go_Wings_Comm;
    /// <summary>
    /// PlayBoomEffect plays its burst effects on this node, and CO_DelayShowChest replaces it with
    /// the object of the chest-drop effect.
    /// </summary>
    private GameObject Go_BoomEffect_Comm;
    //退出
    private Button Btn_Quit_Comm;
    //详细战斗数据
    private Button Btn_DataStatistics_Comm;
    //金币
    private Text Txt_Coin_Comm;
    //声望
    private GameObject Go_Reputation_AArena;
    private Text Txt_Reputation_AArena;
    /// <summary>
    /// Counted up only for arena and duelist results; UGC results leave it untouched.
    /// </summary>
    private Text txtTeamExp;
    //云铁
    private Text Txt_CloudIron;

    //名次上升
    private GameObject Go_RankUp_Arena;
    /// <summary>
    /// Holds the sprite "Icon_Grade_{period}"; OpenReward switches it to the new period when the
    /// season changed.
    /// </summary>
    private Image Img_GradeIcon_Arena;
    //额外名次上升显示
    private GameObject Go_ExtraRankUp_Arena;
    private Text Txt_CurrentRankNum_Arena;
    private Text Txt_RankUpNum_Arena;

    /// <summary>
    /// UGC cup texts live under a separate Go_CupUp branch, not under Go_RankUp.
    /// </summary>
    private Text Txt_UGCCurrentRankNum_Arena;
    private Text Txt_UGCRankUpNum_Arena;
    /// <summary>
    /// The same node as Go_Chest, fetched as a Button; clicking it hides Go_Chest.
    /// </summary>
    private Button Go_UGCChestReward;
    private GameObject Go_Chest;
    private Image Img_Chest;
    private Text Txt_ChestTip;

    //竞技进度上升
    private GameObject Go_PeakBattleScoreUp_Duelist;
    private Text Txt_CurrentScoreNum_Duelist;
    private GameObject Go_ExtraScore_Duelist;
    private Text Txt_ExtraScoreNum_Duelist;
    private Text Txt_NextTitleScoreNum_Duelist;

    //赛季结束标志
    private GameObject Go_ImgMask_AArena;
    /// <summary>
    /// Shows the old period icon during the season-change sequence, then the new one.
    /// </summary>
    private Image Img_PeriodNumberIcon_AArena;

    //竞技称号显示
    private GameObject Go_PeakBattleName_Duelist;
    private Button Btn_PeakBattleName_Duelist;
    private Image Img_Title_Duelist;
    /// <summary>
    /// Star slots 0 to 4 stand for stars 1 to 5; the number of enabled images equals the star count
    /// being shown.
    /// </summary>
    private Image Img_Star0_Duelist;
    private Image Img_Star1_Duelist;
    private Image Img_Star2_Duelist;
    private Image Img_Star3_Duelist;
    private Image Img_Star4_Duelist;
    private GameObject Go_Reward_Duelist;
    private Text Txt_Num0_Duelist;
    private Text Txt_Num1_Duelist;

    //带显示头像和名字
    private Image Img_PlayerIcon_Comm;
    private Text Txt_SelfName_Comm;
    private Image Img_EnemyIcon_Comm;
    private Text Txt_EnemyName_Comm;

    //分享
    private GameObject Go_Share;

    /// <summary>
    /// Typed views of windowBiz set by InitInfo; an `as` cast leaves a field null when windowBiz is
    /// not of that type.
    /// </summary>
    AsyncBattleVictoryBiz asyncArenaBattleResBiz;
    DuelistBattleResBiz duelistBattleResBiz;
    NewUGCBattleResBiz ugcBattleResBiz;

    /// <summary>
    /// True only after InitInfo has cast an arena result; every arena branch depends on it.
    /// </summary>
    bool IsAsyncArena
    {
        get { return null != asyncArenaBattleResBiz; }
    }

    bool IsDuelist
    {
        get { return null != duelistBattleResBiz; }
    }


    /// <summary>
    /// Gain animated by StartRankShow: RankUp for arena, AddScore for duelist, CupNum for UGC. It
    /// is float because TextInfo takes the end value as a number to lerp toward.
    /// </summary>
    private float gap;
    /// <summary>
    /// Text written before each count-up starts; InitInfo resets it to 0 and nothing else in this
    /// class changes it.
    /// </summary>
    private int initialNum;

    #endregion


    #region 功能函数
    /// <summary>
    /// Each child is looked up by a fixed path, so a renamed or moved node makes the matching
    /// `.gameObject` access throw, because Transform.Find returns null.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        Go_Wings_Comm = transform.Find("Go_Vic/Go_Wings").gameObject;
        Go_BoomEffect_Comm = transform.Find("Go_Vic/Go_BoomEffect").gameObject;
        //退出
        Btn_Quit_Comm = UGUITool.GetChildControl<Button>(gameObject, "Go_BtnList/Btn_Quit");
        Btn_DataStatistics_Comm = UGUITool.GetChildControl<Button>(gameObject, "Go_BtnList/Btn_DataStatistics");

        txtTeamExp = UGUITool.GetChildControl<Text>(gameObject, "Go_Resource/Go_TeamExp/Txt_Exp");
        //资源
        Txt_Coin_Comm = UGUITool.GetChildControl<Text>(gameObject, "Go_Resource/Go_Coin/Txt_Coin");
        Txt_CloudIron = UGUITool.GetChildControl<Text>(gameObject, "Go_Resource/Go_CloudIron/Txt_CloudIron");

        Go_Reputation_AArena = transform.Find("Go_Resource/Go_Reputation").gameObject;
        Txt_Reputation_AArena = UGUITool.GetChildControl<Text>(gameObject, "Go_Resource/Go_Reputation/Txt_Reputation");

        Img_GradeIcon_Arena = UGUITool.GetChildControl<Image>(gameObject, "Go_RankUp/Img_GradeIcon");
        Go_RankUp_Arena = transform.Find("Go_RankUp").gameObject;
        Go_ExtraRankUp_Arena = Go_RankUp_Arena.transform.Find("Go_ExtraRankUp").gameObject;
        Txt_CurrentRankNum_Arena = UGUITool.GetChildControl<Text>(Go_RankUp_Arena, "Go_CurrentRank/Txt_CurrentRankNum");
        Txt_RankUpNum_Arena = UGUITool.GetChildControl<Text>(Go_RankUp_Arena, "Go_ExtraRankUp/Txt_RankUpNum");

        Go_PeakBattleScoreUp_Duelist = transform.Find("Go_PeakBattleScoreUp").gameObject;
        Txt_CurrentScoreNum_Duelist = UGUITool.GetChildControl<Text>(Go_PeakBattleScoreUp_Duelist, "Go_Current/Txt_CurrentNum");
        Go_ExtraScore_Duelist = Go_PeakBattleScoreUp_Duelist.transform.FindChild("Go_ExtraScore").gameObject;
        Txt_ExtraScoreNum_Duelist = UGUITool.GetChildControl<Text>(Go_PeakBattleScoreUp_Duelist, "Go_ExtraScore/Txt_Num");
        Txt_NextTitleScoreNum_Duelist = UGUITool.GetChildControl<Text>(Go_PeakBattleScoreUp_Duelist, "Go_NextScore/Txt_NextRankNum");

        Go_ImgMask_AArena = transform.Find("Go_ImgMask").gameObject;
        Img_PeriodNumberIcon_AArena = UGUITool.GetChildControl<Image>(Go_ImgMask_AArena, "Img_PeriodNumberIcon");
        Txt_UGCCurrentRankNum_Arena = UGUITool.GetChildControl<Text>(gameObject, "Go_CupUp/Go_CurrentCup/Txt_CurrentCupNum");
        Txt_UGCRankUpNum_Arena = UGUITool.GetChildControl<Text>(gameObject, "Go_CupUp/Go_ExtraCupUp/Txt_CupUpNum");

        // Go_Chest and Go_UGCChestReward are one node: the GameObject is toggled and the Button
        // carries the click.
        Go_Chest = transform.Find("Go_UGCChestReward").gameObject;
        Go_UGCChestReward = UGUITool.GetChildControl<Button>(gameObject, "Go_UGCChestReward");
        Img_Chest = UGUITool.GetChildControl<Image>(Go_Chest, "Img_Chest");
        Txt_ChestTip = UGUITool.GetChildControl<Text>(Go_Chest, "Txt_Tip");

        Go_PeakBattleName_Duelist = transform.Find("Go_PeakBattleName").gameObject;
        // The Button sits on the title panel root, so a click anywhere on the panel hides it
        // through On_ClickTitleShow.
        Btn_PeakBattleName_Duelist = Go_PeakBattleName_Duelist.GetComponent<Button>();
        Img_Title_Duelist = UGUITool.GetChildControl<Image>(Go_PeakBattleName_Duelist, "Img_Grade");
        // Each slot contains an image of the same name, and the inner image is the one switched on
        // and off while its parent slot is left alone.
        Img_Star0_Duelist = UGUITool.GetChildControl<Image>(Go_PeakBattleName_Duelist, "Go_Star/Img_Star0/Img_Star0");
        Img_Star1_Duelist = UGUITool.GetChildControl<Image>(Go_PeakBattleName_Duelist, "Go_Star/Img_Star1/Img_Star1");
        Img_Star2_Duelist = UGUITool.GetChildControl<Image>(Go_PeakBattleName_Duelist, "Go_Star/Img_Star2/Img_Star2");
        Img_Star3_Duelist = UGUITool.GetChildControl<Image>(Go_PeakBattleName_Duelist, "Go_Star/Img_Star3/Img_Star3");
        Img_Star4_Duelist = UGUITool.GetChildControl<Image>(Go_PeakBattleName_Duelist, "Go_Star/Img_Star4/Img_Star4");
        Go_Reward_Duelist = transform.Find("Go_PeakBattleName/Go_Reward").gameObject;
        Txt_Num0_Duelist = UGUITool.GetChildControl<Text>(Go_PeakBattleName_Duelist, "Go_Reward/Txt_Num0");
        Txt_Num1_Duelist = UGUITool.GetChildControl<Text>(Go_PeakBattleName_Duelist, "Go_Reward/Txt_Num1");

        //显示头像和名字
        Img_PlayerIcon_Comm = UGUITool.GetChildControl<Image>(gameObject, "Go_PeakBattle/Go_Player/Img_PlayerIcon");
        Txt_SelfName_Comm = UGUITool.GetChildControl<Text>(gameObject, "Go_PeakBattle/Go_Player/Go_PlayerName/Txt_SelfName");
        Img_EnemyIcon_Comm = UGUITool.GetChildControl<Image>(gameObject, "Go_PeakBattle/Go_Enemy/Img_EnemyIcon");
        Txt_EnemyName_Comm = UGUITool.GetChildControl<Text>(gameObject, "Go_PeakBattle/Go_Enemy/Go_EnemyName/Txt_EnemyName");

        Go_Share = transform.Find("Btn_Share").gameObject;
    }

    /// <summary>
    /// Listeners are added on every open, and OnPreClose removes them so that reopening does not
    /// stack duplicate handlers. The title button is wired only for duelist results and the chest
    /// button only for UGC results.
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Btn_Quit_Comm.onClick.AddListener(On_ClickBtnQuit);
        Btn_DataStatistics_Comm.onClick.AddListener(On_ClickBtnDataStatistics);

        if (IsDuelist)
        {
            Btn_PeakBattleName_Duelist.onClick.AddListener(On_ClickTitleShow);
        }
        else if (this.windowBiz is NewUGCBattleResBiz)
        {
            Go_UGCChestReward.onClick.AddListener(OnBtnChestClicked);
        }
        // The PvpGetItem message reveals the two buttons that InitInfo hid, independent of the
        // reward sequence.
        WinMsg.RegisterMsg(WinMsgType.PvpGetItem, PvpShowBtn);
    }

    /// <summary>
    /// Ignores its arguments; it only makes the exit and statistics buttons visible again.
    /// </summary>
    void PvpShowBtn(params object[] _objs)
    {
        Btn_Quit_Comm.gameObject.SetActive(true);
        Btn_DataStatistics_Comm.gameObject.SetActive(true);
    }
    /// <summary>
    /// Removing the listeners and the message handler here pairs with the adds in OnAfterOpen, so
    /// each open leaves exactly one handler behind.
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Quit_Comm.onClick.RemoveAllListeners();
        Btn_DataStatistics_Comm.onClick.RemoveAllListeners();
        Go_UGCChestReward.onClick.RemoveAllListeners();
        WinMsg.UnregisterMsg(WinMsgType.PvpGetItem, PvpShowBtn);
    }

    /// <summary>
    /// The whole result view is built from here through InitInfo.
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        InitInfo();
    }

    /// <summary>
    /// Resets the window, so all kind-specific panels start hidden before the current kind's panels
    /// are turned back on. This keeps panels from an earlier result kind from staying visible when
    /// the window instance is reused.
    /// </summary>
    void InitInfo()
    {
        asyncArenaBattleResBiz = this.windowBiz as AsyncBattleVictoryBiz;
        duelistBattleResBiz = this.windowBiz as DuelistBattleResBiz;
        ugcBattleResBiz = this.windowBiz as NewUGCBattleResBiz;

        // Reset because the window can be reused and the count-up reads initialNum and gap.
        initialNum = 0;
        gap = 0;

        Go_Share.SetActive(false);

        Go_Reputation_AArena.SetActive(false);
        Go_RankUp_Arena.SetActive(false);
        
        Go_PeakBattleScoreUp_Duelist.SetActive(false);

        Go_ImgMask_AArena.SetActive(false);

        Go_PeakBattleName_Duelist.SetActive(false);
        Go_Reward_Duelist.SetActive(false);
        if (IsAsyncArena)
        {
            Go_Reputation_AArena.SetActive(true);
            Go_RankUp_Arena.SetActive(true);
            // The share button needs the function-open entry with id 64 to be open and the team
            // level to reach its TeamLevelNeed; both conditions must hold.
            Go_Share.SetActive(RefFunctionOpen.IsFunctionOpen(64) && Singleton<CharacterMgr>.Instance.TeamLevel.Value >= RefFunctionOpen.GetRefData(64).TeamLevelNeed);
        }
        else if (IsDuelist)
        {
            Go_PeakBattleScoreUp_Duelist.SetActive(true);
        }
        else if (this.windowBiz is NewUGCBattleResBiz)
        { 
        }
        else CatDebugger.LogError("AsyncArenaBattleWinWin err");
        //头像
        string myName = string.Empty;
        string enemyName = string.Empty;

        int myIcon = 0;
        int enemyIcon = 0;

        // If no kind matches, the names stay empty and both icon ids stay 0.
        if (IsAsyncArena)
        {
            myName = asyncArenaBattleResBiz.PlayerName;
            enemyName = asyncArenaBattleResBiz.enemyAsyncTeamInfo.OpponentName;
            myIcon = asyncArenaBattleResBiz.PlayerCaptainID;
            // The enemy portrait comes from the first hero in HeroList, so at least one entry is
            // required.
            enemyIcon = asyncArenaBattleResBiz.enemyAsyncTeamInfo.HeroList[0];
        }
        else if (IsDuelist)
        {
            myName = duelistBattleResBiz.MyName;
            enemyName = duelistBattleResBiz.EnemyName;
            myIcon = duelistBattleResBiz.MyIcon;
            enemyIcon = duelistBattleResBiz.EnemyIcon;

        }
        else if (this.windowBiz is NewUGCBattleResBiz)
        {
            myName = ugcBattleResBiz.MyName;
            myIcon = ugcBattleResBiz.MyIcon;
            enemyName = ugcBattleResBiz.EnemyName;
            enemyIcon = ugcBattleResBiz.EnemyIcon;
        }

        Txt_SelfName_Comm.text = myName;
        Txt_EnemyName_Comm.text = enemyName;

        // The icon id is used as an actor id; when no actor is found, the empty string is passed
        // as the sprite name.
        RefActor actor = RefActor.GetRefData(myIcon);
        RefIcon.SetSprite(Img_PlayerIcon_Comm, actor == null ? string.Empty : actor.HeadIcon);
        actor = RefActor.GetRefData(enemyIcon);
        RefIcon.SetSprite(Img_EnemyIcon_Comm, actor == null ? string.Empty : actor.HeadIcon);



        //赛季信息
        string _iconName = string.Empty;
        if (IsAsyncArena)
        {
            // For example, OldPeriodNumber 3 gives the sprite "Icon_Grade_3". The new period is
            // applied later in OpenReward.
            _iconName = string.Format("Icon_Grade_{0}", asyncArenaBattleResBiz.OldPeriodNumber);
            RefIcon.SetSprite(Img_GradeIcon_Arena, _iconName);
            Txt_CurrentRankNum_Arena.text = asyncArenaBattleResBiz.newrank.ToString();

            // The extra-rank row appears only when RankUp is positive, e.g. 5 shows the row and
            // StartRankShow counts it up to 5. At 0 the row stays hidden, though StartRankShow
            // still animates its text.
            gap = asyncArenaBattleResBiz.RankUp;
            Go_ExtraRankUp_Arena.gameObject.SetActive(gap > 0);
        }
        else if (IsDuelist)
        {
            Txt_CurrentScoreNum_Duelist.text = duelistBattleResBiz.Score.ToString();
            Txt_NextTitleScoreNum_Duelist.text = duelistBattleResBiz.NextTitleScore.ToString();

            gap = duelistBattleResBiz.AddScore;
            Go_ExtraScore_Duelist.SetActive(gap > 0);
        }
        else if (this.windowBiz is NewUGCBattleResBiz)
        {
            // UGC shows the current total score from CharacterMgr rather than a biz value, and has
            // no extra-row toggle.
            Txt_UGCCurrentRankNum_Arena.text = Singleton<CharacterMgr>.Instance.UgcScore.Value.ToString();
            gap = ugcBattleResBiz.CupNum;
        }

        // Both buttons stay hidden until the reward sequence finishes or a PvpGetItem message
        // arrives.
        Btn_Quit_Comm.gameObject.SetActive(false);
        Btn_DataStatistics_Comm.gameObject.SetActive(false);

        //屏蔽点击
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShutUpRaycaster();

        // OpenReward disables the animator during a season change, so it is switched back on
        // before the opening clip plays. An unmatched result kind plays no clip.
        animator.enabled = true;

        if (IsAsyncArena)
        {

            animator.Play(Animator.StringToHash("AsyncArenaBattleOpen"));
        }
        else if (IsDuelist)
            animator.Play(Animator.StringToHash("DuelistBattleOpen"));
        else if (this.windowBiz is NewUGCBattleResBiz)
            animator.Play(Animator.StringToHash("UGCBattleOpen"));

    }
    //开始名次更新
    public void StartRankShow()
    {
        // Negative gains are never animated; a gain of zero still runs the count-up and ends on
        // "0".
        if (gap >= 0)
        {
            if (IsAsyncArena)
            {
                TextInfo info = new TextInfo(gap, Txt_RankUpNum_Arena);
                StartCoroutine("CO_EnarningShrink", info);
            }
            else if (IsDuelist)
            {
                TextInfo info = new TextInfo(gap, Txt_ExtraScoreNum_Duelist);
                StartCoroutine("CO_EnarningShrink", info);
            }
            else if (this.windowBiz is NewUGCBattleResBiz)
            {
                TextInfo info = new TextInfo(gap, Txt_UGCRankUpNum_Arena);
                StartCoroutine("CO_EnarningShrink", info);
            }
        }
    }
    //显示小队经验
    public void StartTeamExpShow()
    {
        // No branch exists for UGC, which has no team experience to show.
        if (IsAsyncArena)
        {
            TextInfo info = new TextInfo(asyncArenaBattleResBiz.TeamExp, txtTeamExp);
            StartCoroutine("CO_EnarningShrink", info);
        }
        else if (IsDuelist)
        {
            TextInfo info = new TextInfo(duelistBattleResBiz.TeamExp, txtTeamExp);
            StartCoroutine("CO_EnarningShrink", info);
        }
    }

    //开始金币更新
    public void StartGlodShow()
    {
        // UGC starts two independent coroutines at once, so gold and cloud iron count up in
        // parallel.
        if (IsAsyncArena)
        {
            TextInfo info = new TextInfo(asyncArenaBattleResBiz.coin, Txt_Coin_Comm);
            StartCoroutine("CO_EnarningShrink", info);
        }
        else if (IsDuelist)
        {
            TextInfo info = new TextInfo(duelistBattleResBiz.RewardGold, Txt_Coin_Comm);
            StartCoroutine("CO_EnarningShrink", info);
        }
        else if (this.windowBiz is NewUGCBattleResBiz)
        {
            TextInfo info = new TextInfo(ugcBattleResBiz.Gold, Txt_Coin_Comm);
            StartCoroutine("CO_EnarningShrink", info);
            info = new TextInfo(ugcBattleResBiz.GainIron, Txt_CloudIron);
            StartCoroutine("CO_EnarningShrink", info);
        }
    }

    //开始声望更新
    public void StartPrestigeShow()
    {
        // Prestige is counted only for arena results, but OpenReward starts for every kind, which
        // makes this call the one that moves the window into its closing sequence.
        if (IsAsyncArena)
        {
            TextInfo info = new TextInfo(asyncArenaBattleResBiz.prestige, Txt_Reputation_AArena);
            StartCoroutine("CO_EnarningShrink", info);
        }

        StartCoroutine("OpenReward");
    }

    /// <summary>
    /// Both sequence panels are hidden first, so only the panel for this result kind can appear.
    /// </summary>
    IEnumerator OpenReward()
    {
        //关闭比赛结束展示的期数
        Go_ImgMask_AArena.SetActive(false);
        Go_PeakBattleName_Duelist.SetActive(false);

        if (IsAsyncArena)
        {
            //判断是否赛季结束
            if (asyncArenaBattleResBiz.OldPeriodNumber != asyncArenaBattleResBiz.NewPeriodNumber)
            {
                // When the season changes, the timeline is: wait 2.5 s, show the old period icon
                // with its effect, wait 1.8 s, swap both icons to the new period, then wait 2.5 s
                // more. That is 6.8 s in all before the draw window opens, against 2.5 s when the
                // season is unchanged.
                yield return new WaitForSeconds(2.5f);
                animator.enabled = false;
                Go_ImgMask_AArena.SetActive(true);
                RefIcon.SetSprite(Img_PeriodNumberIcon_AArena, string.Format("Icon_Grade_{0}", asyncArenaBattleResBiz.OldPeriodNumber));
                Singleton<SFXPlay>.Instance.PlayUIEffect(Img_PeriodNumberIcon_AArena.gameObject, "E_AsyncArenaBattleWin_1", 1f, true, winInfo.windowType);
                yield return new WaitForSeconds(1.8f);
                RefIcon.SetSprite(Img_PeriodNumberIcon_AArena, string.Format("Icon_Grade_{0}", asyncArenaBattleResBiz.NewPeriodNumber));
                RefIcon.SetSprite(Img_GradeIcon_Arena, string.Format("Icon_Grade_{0}", asyncArenaBattleResBiz.NewPeriodNumber));
            }
            yield return new WaitForSeconds(2.5f);
            Go_ImgMask_AArena.SetActive(false);
            // Draw data comes from PersistentMgr rather than from the result biz. This branch
            // opens BattleDrawWin but does not reopen raycasting itself.
            IAsyncBattleResultData bizData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncBattleResultData>();
            BattleDrawBiz battleDrawBiz = new BattleDrawBiz(bizData.GetItemDraw());
            Singleton<UIWindowController>.Instance.OpenWindow("BattleDrawWin", battleDrawBiz);
        }
        else if (IsDuelist)
        {
            // The title-and-star sequence runs only when the title or the star count changed;
            // otherwise input is reopened straight away.
            if (duelistBattleResBiz.OldTitle != duelistBattleResBiz.NewTitle || duelistBattleResBiz.OldStar != duelistBattleResBiz.NewStar)
            {
                yield return new WaitForSeconds(2.5f);
                Go_PeakBattleName_Duelist.SetActive(true);
                // This is the number of stars to light. For example, OldStar 2 and NewStar 4 give
                // off 2, and the loop lights Img_Star2 and then Img_Star3. A value of zero or less
                // skips the loop.
                int off = duelistBattleResBiz.NewStar - duelistBattleResBiz.OldStar;
                int oldStar2 = duelistBattleResBiz.OldStar;
                Img_Star0_Duelist.enabled = false;
                Img_Star1_Duelist.enabled = false;
                Img_Star2_Duelist.enabled = false;
                Img_Star3_Duelist.enabled = false;
                Img_Star4_Duelist.enabled = false;
                // Pre-lights the first OldStar slots; any value outside 1 to 5 leaves all five
                // off.
                if (oldStar2 == 1)
                    Img_Star0_Duelist.enabled = true;
                else if (oldStar2 == 2)
                {
                    Img_Star0_Duelist.enabled = true;
                    Img_Star1_Duelist.enabled = true;
                }
                else if (oldStar2 == 3)
                {
                    Img_Star0_Duelist.enabled = true;
                    Img_Star1_Duelist.enabled = true;
                    Img_Star2_Duelist.enabled = true;
                }
                else if (oldStar2 == 4)
                {
                    Img_Star0_Duelist.enabled = true;
                    Img_Star1_Duelist.enabled = true;
                    Img_Star2_Duelist.enabled = true;
                    Img_Star3_Duelist.enabled = true;
                }
                else if (oldStar2 == 5)
                {
                    Img_Star0_Duelist.enabled = true;
                    Img_Star1_Duelist.enabled = true;
                    Img_Star2_Duelist.enabled = true;
                    Img_Star3_Duelist.enabled = true;
                    Img_Star4_Duelist.enabled = true;
                }

                // A changed title is shown at its old value with an effect for 1.3 s before the
                // new title replaces it. If only the stars changed, the new title is set with no
                // delay.
                if (duelistBattleResBiz.OldTitle != duelistBattleResBiz.NewTitle)
                {
                    RefIcon.SetSprite(Img_Title_Duelist, duelistBattleResBiz.OldTitle);
                    Singleton<SFXPlay>.Instance.PlayUIEffect(Img_Title_Duelist.gameObject, "E_AsyncArenaBattleWin_1", 1, true, winInfo.windowType);
                    yield return new WaitForSeconds(1.3f);
                }
                RefIcon.SetSprite(Img_Title_Duelist, duelistBattleResBiz.NewTitle);
                // Each pass plays an effect on the next unlit slot, waits 1 s, lights that slot
                // and moves oldStar2 on by one.
                for (; off > 0; off--)
                {
                    GameObject targetGo = null;
                    if (oldStar2 == 0)
                        targetGo = Img_Star0_Duelist.gameObject;
                    else if (oldStar2 == 1)
                        targetGo = Img_Star1_Duelist.gameObject;
                    else if (oldStar2 == 2)
                        targetGo = Img_Star2_Duelist.gameObject;
                    else if (oldStar2 == 3)
                        targetGo = Img_Star3_Duelist.gameObject;
                    else if (oldStar2 == 4)
                        targetGo = Img_Star4_Duelist.gameObject;
                    else
                        CatDebugger.LogError("oldStar2 err");
                    Singleton<SFXPlay>.Instance.PlayUIEffect(targetGo, "E_HeroAttribute_5", 1, true, winInfo.windowType);
                    yield return new WaitForSeconds(1);

                    if (oldStar2 == 0)
                        Img_Star0_Duelist.enabled = true;
                    else if (oldStar2 == 1)
                        Img_Star1_Duelist.enabled = true;
                    else if (oldStar2 == 2)
                        Img_Star2_Duelist.enabled = true;
                    else if (oldStar2 == 3)
                        Img_Star3_Duelist.enabled = true;
                    else if (oldStar2 == 4)
                        Img_Star4_Duelist.enabled = true;
                    oldStar2++;
                }
                // The coin and diamond reward row appears only when TitleReward is set.
                if (duelistBattleResBiz.TitleReward)
                {
                    Go_Reward_Duelist.SetActive(true);
                    Txt_Num0_Duelist.text = duelistBattleResBiz.DuelistCoin.ToString();
                    Txt_Num1_Duelist.text = duelistBattleResBiz.DuelistDiamond.ToString();
                }
                else
                {
                    Go_Reward_Duelist.SetActive(false);
                }
            }

            //开启点击
            SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenRaycaster();
            // Input and both buttons return only after the duelist sequence ends, or right away
            // when nothing changed.
            Btn_Quit_Comm.gameObject.SetActive(true);
            Btn_DataStatistics_Comm.gameObject.SetActive(true);

        }
        else if (this.windowBiz is NewUGCBattleResBiz)
        {
            //播放掉落动画
            StartCoroutine("CO_DelayShowChest");
        }
    }

    //打开箱子
    void OnBtnChestClicked()
    {
        // Hides the whole chest node, including its own button.
        Go_Chest.SetActive(false);
    }
    //退出
    void On_ClickBtnQuit()
    {

        // A duelist quit first clears MainStage.isFirstCreat and quits the dungeon stage. The
        // duelist main window then opens, and _cb is invoked from that window's callback. Any
        // other result kind sends QuitStage. For a duelist result on a stage that is not a
        // DungeonStage, the cast yields null and the click does nothing.
        if (IsDuelist)
        {
            DungeonStage stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
            if (stage)
            {
                MainStage.isFirstCreat = false;
                stage.QuitStage(-1, _cb =>
                {
                    DuelistMainBiz.OpenDuelistMainWin(() => { _cb.Invoke();});
                });
            }
        }
        else
            MsgSender.SendMsg(SendType.QuitStage);
    }
    //详细战斗数据
    void On_ClickBtnDataStatistics()
    {
        UGUITool.IgnoreRaycast(Btn_DataStatistics_Comm.gameObject, 0.5f);
        // The statistics window receives the same windowBiz, so it can read whichever result kind
        // this window shows.
        Singleton<UIWindowController>.Instance.OpenWindow("BattleDateInfoWin", this.windowBiz);
    }
    //点击称号
    void On_ClickTitleShow()
    {
        // Hides the title panel; the reward row inside it goes with it.
        Go_PeakBattleName_Duelist.SetActive(false);
    }

    /// <summary>
    /// Stops the previous burst on the node before replaying it. An index of 1 plays only the first
    /// burst, and any other index plays both.
    /// </summary>
    void PlayBoomEffect(int _index)
    {
        Singleton<SFXPlay>.Instance.Stop(Go_BoomEffect_Comm);
        Singleton<SFXPlay>.Instance.PlayUIEffect(Go_BoomEffect_Comm, "E_UI_BattleSettlement_1", 1f, true, winInfo.windowType);
        if (_index != 1)
            Singleton<SFXPlay>.Instance.PlayUIEffect(Go_BoomEffect_Comm, "E_UI_BattleSettlement_2", 1f, true, winInfo.windowType);
    }
    void PlayWingEffect()
    {
        Singleton<SFXPlay>.Instance.PlayUIEffect(Go_Wings_Comm, "E_UI_BattleSettlement_Wing", 1f, true, winInfo.windowType);
    }


    /// <summary>
    /// Writes initialNum, sets the text scale to 1.5, and lerps it down to 1 over 0.3 s. At 60
    /// frames per second that takes about 18 frames. The clamp makes the last frame land exactly on
    /// scale 1 and ends the loop.
    /// </summary>
    IEnumerator CO_EnarningShrink(TextInfo _info)
    {
        float toBig = 1.5f;
        float interval = 0.3f;
        float t = 0f;

        _info.ShowText.text = initialNum.ToString();
        toBig = 1.5f;
        _info.ShowText.transform.localScale = Vector3.one * toBig;
        interval = 0.3f;
        t = 0;
        while (t < interval)
        {
            t += Time.deltaTime;
            t = Mathf.Clamp(t, 0, interval);
            _info.ShowText.transform.localScale = Vector3.Lerp(Vector3.one * toBig, Vector3.one, t / interval);
            yield return null;
        }

        // The count-up starts only after the shrink ends, so the number never changes while it is
        // still enlarged.
        StartCoroutine("CO_EnarningValuceAnim", _info);
    }

    /// <summary>
    /// Counts from 0 to EndValue over 1 s, truncating to an int; for example, EndValue 250 at t =
    /// 0.5 shows 125.
    /// </summary>
    IEnumerator CO_EnarningValuceAnim(TextInfo _info)
    {
        float shownValue = 0;
        float duration;
        float t = 0;

        shownValue = 0;
        duration = 1f;
        t = 0;
        while (t < duration)
        {
            t += Time.deltaTime;
            t = Mathf.Clamp(t, 0, duration);
            shownValue = Mathf.Lerp(0, _info.EndValue, t / duration);
            _info.ShowText.text = ((int)shownValue).ToString();
            yield return null;
        }

        // Writes the end value once more after the loop, so the text settles on EndValue.
        _info.ShowText.text = ((int)_info.EndValue).ToString();
    }

    /// <summary>
    /// Waits 1 s, then shows the chest only when boxId is non-zero, using its closed icon, a tip
    /// and a drop effect. Input always comes back afterwards, but only the quit button is shown
    /// again.
    /// </summary>
    IEnumerator CO_DelayShowChest()
    {
        yield return new WaitForSeconds(1);
        if (ugcBattleResBiz.boxId != 0)
        {
            Go_UGCChestReward.gameObject.SetActive(true);
            RefcdBox _refBox = RefcdBox.GetRefData(ugcBattleResBiz.boxId);
            RefIcon.SetSprite(Img_Chest, _refBox.closeIcon);
            // The tip is the "UGCGainBoxTips" text with the localized box name inserted as its
            // argument.
            Txt_ChestTip.text = GameMessage.GetLang("UGCGainBoxTips", GameMessage.GetLang(_refBox.BoxName));
            Go_BoomEffect_Comm = Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, "E_UI_BuildingItemDrop_1", 1, true, winInfo.windowType).gameObject;
        }
        SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenRaycaster();
        Btn_Quit_Comm.gameObject.SetActive(true);
    }
    #endregion
}

/*
 * Drives the world boss screen. It looks up its child widgets once, adds button listeners after
 * opening and removes them before closing, and shows the boss's time windows, the remaining
 * attempts, a reward preview and a personal or guild damage ranking. Ranking data arrives two
 * ways. A request per ranking type returns a reply that fills both the player's own row and the
 * list. A rank-info notification, started in AddSubscribe and ended in OnPreClose, refreshes only
 * the list. OnAfterOpen reads biz, which is only assigned in AddSubscribe, so AddSubscribe has to
 * run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;
using NetClient;


/// <summary>
/// Implements IEscapeClickHandler so the escape key can close the window through the same path as
/// the back button.
/// </summary>
public class WorldBossWin : UIBaseWindow,IEscapeClickHandler
{
	#region Widgets
	private Button btnBack;
    private Button btnStart;

    //排行榜
    private Text txtMyRankDamage;
    private Text txtMyRank;
    private Text txtMyName;
    private Image imgMyRank;
    private Button btnPerson;
    private Button btnGuild;
    private Image imgBtnPersonCheckmark;
    private Image imgBtnGuildCheckmark;
    //敌方信息
    private Text txtBossName;
    private Text txtTime1;
    private Text txtTime2;
    private Text txtChallengeTime;
    private Button btnReward;
    private Button btnRecommend;
    private Text txtCountDown;
    private GameObject goNull;
    /// <summary>
    /// Twenty fixed row slots, found by the names Go_ListItem0 to Go_ListItem19, so ranking entries
    /// past the twentieth are never shown.
    /// </summary>
    private GameObject[] goOtherRankArray = new GameObject[20];
    /// <summary>
    /// Five reward slots; reward IDs past the fifth are not displayed.
    /// </summary>
    private ItemSlotCtrl[] itemArray = new ItemSlotCtrl[5];
	
	#endregion
	
	
	 #region Variables
    private WorldBossBiz biz;
    /// <summary>
    /// Gates the start button; it becomes true either in AddSubscribe when the event is already
    /// running or in CountDownCallBack when the countdown ends.
    /// </summary>
    private bool isOpen;
    /// <summary>
    /// 0 selects the personal ranking and 1 the guild ranking; it picks the request code (1 or 2)
    /// and decides which name the player's own row shows.
    /// </summary>
    private int RankListType;
	 #endregion

	//---------------------------------------------------
	 #region Button
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btnBack = UGUITool.GetChildControl<Button>(gameObject, "Go_Back");
        btnStart = UGUITool.GetChildControl<Button>(gameObject, "Go_Main/Go_TargetInfo/Btn_Start");
        for (int i = 0; i < goOtherRankArray.Length; i++)
        {
            // Each of the twenty list items must exist under this path, since the result is
            // dereferenced without a check.
            goOtherRankArray[i] = transform.Find(string.Format("Go_Main/Go_Rank/Go_RankList/Go_Mask/Go_List/Go_ListItem{0}", i)).gameObject;
        }
        txtMyRankDamage = UGUITool.GetChildControl<Text>(gameObject, "Go_Main/Go_Rank/Go_RankList/Go_MyRank/Txt_Damage");
        txtMyRank = UGUITool.GetChildControl<Text>(gameObject, "Go_Main/Go_Rank/Go_RankList/Go_MyRank/Txt_Rank");
        txtMyName = UGUITool.GetChildControl<Text>(gameObject, "Go_Main/Go_Rank/Go_RankList/Go_MyRank/Txt_Name");
        imgMyRank = UGUITool.GetChildControl<Image>(gameObject, "Go_Main/Go_Rank/Go_RankList/Go_MyRank/Img_Rank");
        btnPerson = UGUITool.GetChildControl<Button>(gameObject, "Go_Main/Go_Rank/Go_TogGroup/Tog_Person");
        btnGuild = UGUITool.GetChildControl<Button>(gameObject, "Go_Main/Go_Rank/Go_TogGroup/Tog_Guild");
        imgBtnPersonCheckmark = UGUITool.GetChildControl<Image>(gameObject, "Go_Main/Go_Rank/Go_TogGroup/Tog_Person/Background/Checkmark");
        imgBtnGuildCheckmark = UGUITool.GetChildControl<Image>(gameObject, "Go_Main/Go_Rank/Go_TogGroup/Tog_Guild/Background/Checkmark");
        txtBossName = UGUITool.GetChildControl<Text>(gameObject, "Go_Main/Go_TargetInfo/Go_Name/Txt_Name");
        txtTime1 = UGUITool.GetChildControl<Text>(gameObject, "Go_Main/Go_TargetInfo/Go_Time/Txt_Time0");
        txtTime2 = UGUITool.GetChildControl<Text>(gameObject, "Go_Main/Go_TargetInfo/Go_Time/Txt_Time1");
        txtChallengeTime = UGUITool.GetChildControl<Text>(gameObject, "Go_Main/Go_TargetInfo/Go_Time/Txt_ChallengeTimes/Txt_Num");
        btnReward = UGUITool.GetChildControl<Button>(gameObject, "Go_Main/Go_TargetInfo/Btn_Reward");
        btnRecommend = UGUITool.GetChildControl<Button>(gameObject, "Go_Main/Go_TargetInfo/Btn_Recommend");
        for (int i = 0; i < itemArray.Length; i++)
        {
            // Item slots are matched by index, Go_Item0 to Go_Item4.
            itemArray[i] = UGUITool.GetChildControl<ItemSlotCtrl>(gameObject, string.Format("Go_Main/Go_TargetInfo/Go_RandomReward/Go_ItemList/Go_Item{0}", i));
        }
        txtCountDown = UGUITool.GetChildControl<Text>(gameObject, "Go_Main/Go_TargetInfo/Go_CountDown/Txt_Num");
        goNull = transform.Find("Go_Main/Go_Rank/Go_RankList/Go_Null").gameObject;
    }

    /// <summary>
    /// Overrides Update without calling base, so no per-frame work from the base class runs for
    /// this window.
    /// </summary>
    protected override void Update()
    {

    }

    #endregion
    //-------------------------------------------------------
    #region Open Update Close
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // Marks the current dungeon type as WorldBoss while this window is up; Btn_Back_OnClick
        // resets it to None.
        DungeonMgr.Instance.EDungeonType = EDungeonType.WorldBoss;
        imgBtnPersonCheckmark.gameObject.SetActive(true);
        imgBtnGuildCheckmark.gameObject.SetActive(false);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Listeners are added here and all removed in OnPreClose, so reopening the window does not
        // stack duplicate handlers.
        btnBack.onClick.AddListener(Btn_Back_OnClick);
        btnStart.onClick.AddListener(Btn_Start_OnClick);
        btnPerson.onClick.AddListener(btnPersonOnClick);
        btnGuild.onClick.AddListener(btnGuildOnClick);
        btnReward.onClick.AddListener(btnRewardOnClick);
        btnRecommend.onClick.AddListener(btnRecommendOnClick);
        //打开引导
        if (biz.distanceOpenTime == 0 && !GameGuideManager.Instance.IsGuideStepFinished(GuideType.WorldBoss))
        {
            // A distanceOpenTime of 0 means the event is already running; otherwise
            // CountDownCallBack opens the guide once the countdown finishes.
            GameGuideManager.Instance.OpenGuide(GuideType.WorldBoss, 0, true);
        }
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnBack.onClick.RemoveAllListeners();
        btnStart.onClick.RemoveAllListeners();
        btnPerson.onClick.RemoveAllListeners();
        btnGuild.onClick.RemoveAllListeners();
        btnReward.onClick.RemoveAllListeners();
        btnRecommend.onClick.RemoveAllListeners();
        // Stops the notification started in AddSubscribe, so SetRankListInfo is not called after
        // the window closes.
        biz.model.EndWorldBossRankInfoNotify();
    }

    #endregion
    //------------------------------------------------------
    #region subscribeguanliyuan
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // Every later use of biz depends on windowBiz being a WorldBossBiz.
        biz = windowBiz as WorldBossBiz;
        // Starts on the personal tab and sends the first personal ranking request.
        SetRankListType(0);
        isOpen = false;
        if (biz.distanceOpenTime == 0)
        {
            txtCountDown.text = GameMessage.GetLang("WorldBossOnGoing");
            isOpen = true;
        }
        else
        {
            // The countdown starts from distanceOpenTime and is given CountDownCallBack, which
            // shows the ongoing text and sets isOpen.
            txtCountDown.AddMissingComponent<LuaTextCountDownComponent>().Init(biz.distanceOpenTime, CountDownCallBack);
        }
        // Attempts are written once here and are not refreshed elsewhere in this window.
        txtChallengeTime.text = biz.attack_times_teft.ToString();
        // Pushed rank lists go straight to SetRankListInfo, leaving the player's own row as the
        // last request reply set it.
        biz.model.StartWorldBossRankInfoNotify(SetRankListInfo);
        SetTimeRange();
        // After a reconnect the ranking for the currently selected tab is requested again.
        biz.OnAfterReconnectedCallBack = OnAfterReconnectedCallBack;
        SetReward();
    }

    private void CountDownCallBack()
    {
        txtCountDown.text = GameMessage.GetLang("WorldBossOnGoing");
        isOpen = true;
        //打开引导
        if (!GameGuideManager.Instance.IsGuideStepFinished(GuideType.WorldBoss))
        {
            GameGuideManager.Instance.OpenGuide(GuideType.WorldBoss, 0, true);
        }
    }
    #endregion
    //---------------------------------------------------------
    #region Callback
    public bool OnEscapeClick()
    {
        // Only a fully opened window handles escape; otherwise it returns false so the press is
        // not treated as handled.
        if (windowState == WindowState.Opened)
        {
        	Btn_Back_OnClick();
            return true;
        }
        else
        {
            return false;
        }
    }

    private void Btn_Back_OnClick()
    {
        // Closes itself by its own class name, then reopens ResourceWin and MainWin.
        UIWindowController.Instance.CloseWindow(GetType().Name);
        UIWindowController.Instance.OpenWindow("ResourceWin");
        UIWindowController.Instance.OpenWindow("MainWin");
        DungeonMgr.Instance.EDungeonType = EDungeonType.None;
    }

    private void Btn_Start_OnClick()
    {
        // Checks run in order: first whether the event is open, then whether attempts remain.
        if (!isOpen)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("UnlockedTips"),200,1 );
            return;
        }
        if (biz.attack_times_teft == 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("WorldBossNoTime"), 200, 1);
            return;
        }
        TeamEditBiz biz_ = new TeamEditBiz(true,EDungeonType.WorldBoss, EDungeonTeamType.Attacker, TeamEditType.WorldBoss, 0);
        // OnBtnStartClickCallBack, handed to OpenWindow, closes this window by name.
        UIWindowController.Instance.OpenWindow("TeamEditWin", biz_, _win => OnBtnStartClickCallBack());
    }

    private void OnBtnStartClickCallBack()
    {
        UIWindowController.Instance.CloseWindow("WorldBossWin");
    }

    /// <summary>
    /// 显示个人排行榜
    /// </summary>
    private void btnPersonOnClick()
    {
        SetRankListType(0);
    }

    /// <summary>
    /// 显示战队排行榜
    /// </summary>
    private void btnGuildOnClick()
    {
        SetRankListType(1);
    }

    /// <summary>
    /// 奖励预览
    /// </summary>
    private void btnRewardOnClick()
    {
        UIWindowController.Instance.OpenWindow("WorldBossRuleDescriptionWin");
    }

    /// <summary>
    /// 幸运英雄
    /// </summary>
    private void btnRecommendOnClick()
    {
        UIWindowController.Instance.OpenWindow("WorldBossLuckyHeroWin",biz);
    }

    private void WorldBossChangeListenerCallBack(WorldBossChangeListenerOk _ok)
    {
        // Damage comes as two 32-bit halves: the high half shifted left by 32 plus the low half.
        // For example, high 1 and low 5 give 4294967301.
        ulong totalDamage = _ok._hurt_high32;
        totalDamage = (totalDamage << 32) + _ok._hurt_low32;
        // Integer division truncates. 123,456,789 shows as 123 with NumAbbreviation2, 250,000
        // shows as 250 with NumAbbreviation1, and 99,999 shows as is.
        if (totalDamage >= 100000000)
        {
            txtMyRankDamage.text = StringUtil.StringBuild((totalDamage / 1000000),GameMessage.GetLang("NumAbbreviation2"));
        }
        else if (totalDamage >= 100000)
        {
            txtMyRankDamage.text = StringUtil.StringBuild((totalDamage / 1000), GameMessage.GetLang("NumAbbreviation1"));
        }
        else
        {
            txtMyRankDamage.text = totalDamage.ToString();
        }
        if (RankListType == 0)
        {
            txtMyName.text = CharacterMgr.Instance.TeamName.Value;
        }
        else
        {
            // On the guild tab, a player without a guild gets a blank name and also loses the
            // damage text set just above.
            if (CharacterMgr.Instance.GuildId.Value != 0)
            {
                txtMyName.text = CharacterMgr.Instance.GuildName.Value;
            }
            else
            {
                txtMyName.text = string.Empty;
                txtMyRankDamage.text = string.Empty;
            }
        }

        // Rank 0 shows "-". Ranks above 3 show as a number. Ranks 1 to 3 show a sprite instead of
        // text.
        if (_ok._my_rank == 0)
        {
            txtMyRank.gameObject.SetActive(true);
            imgMyRank.gameObject.SetActive(false);
            txtMyRank.text = "-";
        }
        else if (_ok._my_rank > 3)
        {
            txtMyRank.gameObject.SetActive(true);
            imgMyRank.gameObject.SetActive(false);
            txtMyRank.text = ((int)_ok._my_rank).ToString();
        }
        else
        {
            txtMyRank.gameObject.SetActive(false);
            imgMyRank.gameObject.SetActive(true);
            // For example, rank 2 loads the sprite "Adorn_Rank_02".
            RefIcon.SetSprite(imgMyRank, string.Format("Adorn_Rank_0{0}", (int)_ok._my_rank));
        }
        //设置排行信息
        SetRankListInfo(_ok._rank_infos);
    }

    /// <summary>
    /// 设排行榜
    /// </summary>
    /// <param name="_list"></param>
    private void SetRankListInfo(List<WorldBossRankInfo> _list)
    {
       
        // The placeholder shows for both a null list and an empty list.
        if (_list == null || _list.Count == 0)
        {
            goNull.SetActive(true);
        }
        else
        {
            goNull.SetActive(false);
        }
        // Slots past the end of the list are hidden, so a shorter list after a longer one leaves
        // no stale rows.
        for (int i = 0; i < goOtherRankArray.Length; i++)
        {
            if (_list != null && i<_list.Count)
            {
                goOtherRankArray[i].SetActive(true);
                ulong totalDamage = _list[i]._hurt_high32;
                totalDamage = (totalDamage << 32) + _list[i]._hurt_low32;
                SetOtherRankInfo(goOtherRankArray[i], _list[i]._name,(int)(_list[i]._rank), (long)totalDamage);
            }
            else
            {
                goOtherRankArray[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// 设排行榜人物信息
    /// </summary>
    /// <param name="_go"></param>
    /// <param name="_name"></param>
    /// <param name="_rank"></param>
    /// <param name="_damage"></param>
    private void SetOtherRankInfo(GameObject _go, string _name, int _rank, long _damage)
    {
        if (_go == null)
        {
            return;
        }
        // These locals share the field names but refer to the row's own children, not to the
        // player's row.
        Text txtMyRankDamage = UGUITool.GetChildControl<Text>(_go, "Go_Info/Txt_Damage");
        Text txtMyRank = UGUITool.GetChildControl<Text>(_go, "Go_Info/Txt_Rank");
        Text txtMyName = UGUITool.GetChildControl<Text>(_go, "Go_Info/Txt_Name");
        Image imgMyRank = UGUITool.GetChildControl<Image>(_go, "Go_Info/Img_Rank");
        Image imgMyPlayer = UGUITool.GetChildControl<Image>(_go, "Go_Info/Img_Player");
        txtMyName.text = _name;
        if (_damage >= 100000000)
        {
            txtMyRankDamage.text = StringUtil.StringBuild((_damage / 1000000),GameMessage.GetLang("NumAbbreviation2"));
        }
        else if (_damage >= 100000)
        {
            txtMyRankDamage.text = StringUtil.StringBuild((_damage / 1000), GameMessage.GetLang("NumAbbreviation1"));
        }
        else
        {
            txtMyRankDamage.text = _damage.ToString();
        }

        // The player marker lights up when the row name matches either the team name or the guild
        // name, whichever tab is shown.
        imgMyPlayer.gameObject.SetActive(_name == CharacterMgr.Instance.TeamName.Value || _name == CharacterMgr.Instance.GuildName.Value);
        // Uses the same rank display rule as the player's own row.
        if (_rank == 0)
        {
            txtMyRank.gameObject.SetActive(true);
            imgMyRank.gameObject.SetActive(false);
            txtMyRank.text = "-";
        }
        else if (_rank > 3)
        {
            txtMyRank.gameObject.SetActive(true);
            imgMyRank.gameObject.SetActive(false);
            txtMyRank.text = _rank.ToString();
        }
        else
        {
            txtMyRank.gameObject.SetActive(false);
            imgMyRank.gameObject.SetActive(true);
            RefIcon.SetSprite(imgMyRank, string.Format("Adorn_Rank_0{0}", _rank));
        }
    }

    /// <summary>
    /// 设置当前榜单类型
    /// </summary>
    /// <param name="_type"></param>
    private void SetRankListType(int _type)
    {
        RankListType = _type;
        if (_type == 0)
        {
            imgBtnPersonCheckmark.gameObject.SetActive(true);
            imgBtnGuildCheckmark.gameObject.SetActive(false);
            // Request code 1 means personal and 2 means guild; the reply is handled by
            // WorldBossChangeListenerCallBack.
            biz.model.RequestWorldBossChangeListener(1, WorldBossChangeListenerCallBack);//个人
        }
        else
        {
            imgBtnPersonCheckmark.gameObject.SetActive(false);
            imgBtnGuildCheckmark.gameObject.SetActive(true);
            biz.model.RequestWorldBossChangeListener(2, WorldBossChangeListenerCallBack);//战队
        }
    }

    private void SetTimeRange()
    {
        string str = RefGeneral.GetStringValue("worldBossOpenTimeRange", string.Empty);
        string[] strs = str.Split(';');
        int[] boundSeconds = new int[4];
        int index = 0;
        for (int i = 0; i < strs.Length; i++)
        {
            // Stripping the brackets turns a group such as "[720,780]" into "720,780" before it is
            // split on the comma.
            strs[i] = strs[i].Replace("[", string.Empty);
            strs[i] = strs[i].Replace("]", string.Empty);
            string[] subStrs = strs[i].Split(',');
            for (int j = 0; j < subStrs.Length; j++)
            {
                // Each ';'-separated group is one "[start,end]" pair given in minutes and turned
                // into seconds here. It must hold exactly two groups of two numbers: a fifth
                // number overflows boundSeconds, and fewer leave zeros that show as 00:00. For example,
                // "[720,780];[1200,1260]" gives 43200-46800 and 72000-75600 seconds.
                boundSeconds[index] = int.Parse(subStrs[j]) * 60;
                index++;
            }
        }
        // The first pair fills txtTime1 and the second pair fills txtTime2.
        txtTime1.text = TimeUtil.ConvertSecondsToFormatStringHM(boundSeconds[0]) + " - " + TimeUtil.ConvertSecondsToFormatStringHM(boundSeconds[1]);
        txtTime2.text = TimeUtil.ConvertSecondsToFormatStringHM(boundSeconds[2]) + " - " + TimeUtil.ConvertSecondsToFormatStringHM(boundSeconds[3]);
    }

    private void OnAfterReconnectedCallBack()
    {
        // Repeats the request choice from SetRankListType but leaves the tab checkmarks unchanged.
        if (RankListType == 0)//个人
        {
            biz.model.RequestWorldBossChangeListener(1, WorldBossChangeListenerCallBack);
        }
        else
        {
            biz.model.RequestWorldBossChangeListener(2, WorldBossChangeListenerCallBack);//战队
        }
    }

    private void SetReward()
    {
        List<int> itemId = new List<int>();
        // A semicolon list of item IDs; entries that fail TryParse are skipped. For example,
        // "1001;x;1002" yields 1001 and 1002.
        string[] rewards = RefGeneral.GetStringValue("WorldBossRewardPreview", String.Empty).Split(';');
        for (int i = 0; i < rewards.Length; i++)
        {
            int rewardId = 0;
            if (int.TryParse(rewards[i], out rewardId))
            {
                itemId.Add(rewardId);
            }
        }
        for (int i = 0; i < itemArray.Length; i++)
        {
            if (i < itemId.Count)
            {
                itemArray[i].gameObject.SetActive(true);
                // Each preview item is shown with a count of 1.
                itemArray[i].Init(itemId[i], 1);
            }
            else
            {
                itemArray[i].gameObject.SetActive(false);
            }
        }
    }

    #endregion
}

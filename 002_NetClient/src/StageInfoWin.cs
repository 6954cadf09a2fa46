/*
 * Drives the stage-info window for a level challenge. It shows the stage's name, description and
 * entry condition, the remaining daily runs and their cost, the star goals, the first-pass or
 * repeat rewards and the recommended heroes. It also offers a start button and single or up-to-ten
 * sweep buttons. OnInitGUI caches every control once. AddSubscribe ties the window to reactive
 * values: a new challenge runs RefreshWindowInfo, which writes the remaining-run counter that
 * OnRushTimesChange watches, and a team-level change recolours the sweep buttons. Click listeners
 * are added in OnAfterOpen and removed in OnPreClose. The reward draws share the itemList buffer,
 * which is cleared before each fill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class StageInfoWin : UIBaseWindow
{
    private Text txtStageName;
    private Text txtStageDescription;
    private StarPanel starPanel;
    private RewardPanel rewardPanel;
    private Button btnStartStage;
    private Button btnVanquish;
    private Button btnVanquishTen;
    private Button btnFirstPass;
    private Button btnRepeat;
    private Text surplusTimeText;
    private Text rushTimeText;
    private Text btnStarText;
    private Text txtStar;
    private Text txtRecommandedPowerNum;
    private Text txtRecommandedLevelNum;
    private Text txtPowerMyTeam;
    private Image imgVanquishTen;
    private Image imgVanquish;
    private GameObject goVanquishCost;
    private Text txtVanquishCost;
    private GameObject goVanquishCostTen;
    private Text txtVanquishCostTen;
    private GameObject Go_AdornNormal;
    private GameObject Go_AdornElite;
    private GameObject Go_Power;
    private GameObject Go_Level;
    private GameObject Go_Clear;
    private GameObject Go_SelFirst;
    private GameObject Go_SelRepeat;
    private GameObject Go_Img_Bonus;
    /// <summary>
    /// Holds the reward item ids for the next draw; RefreshWindowInfo and OnBntChangeInfo both
    /// clear and refill it, and OnPreClose clears it.
    /// </summary>
    private List<int> itemList = new List<int>();
    /// <summary>
    /// Six recommended-hero slots, bound to children Go_Item0 to Go_Item5; SetSuitableHero fills as
    /// many as the challenge lists and hides the rest.
    /// </summary>
    private GameObject[] Go_HeroItemArray = new GameObject[6];
    /// <summary>
    /// Each path must exist in the prefab, because Find returns null for a missing child and the
    /// following .gameObject access would throw.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        // The outer Go_StageInfo is the panel under the window root, and the inner one of the same
        // name holds the stage details.
        GameObject Go_StageInfo = transform.Find("Go_StageInfo/Go_StageInfo").gameObject;
        GameObject Go_Operate = transform.Find("Go_StageInfo/Go_Operate").gameObject;
        txtStageName = this.gameObject.GetChildControl<Text>("Go_StageInfo/Go_Title/Txt_StageName");
        txtStageDescription = Go_StageInfo.GetChildControl<Text>("Go_StageDescribe/Txt_StageDescribe");
        btnStartStage = gameObject.GetChildControl<Button>("Go_StageInfo/Btn_Start");
        btnVanquish = Go_Operate.GetChildControl<Button>("Btn_Vanquish");
        btnVanquishTen = Go_Operate.GetChildControl<Button>("Btn_VanquishTen");
        GameObject Go_Content = transform.gameObject;
        // Go_Content is the window root itself, so these paths start from the same place as the
        // transform.Find calls.
        btnFirstPass = Go_Content.GetChildControl<Button>("Go_StageInfo/Go_StageInfo/Go_Reward/Btn_Firstpass");
        btnRepeat = Go_Content.GetChildControl<Button>("Go_StageInfo/Go_StageInfo/Go_Reward/Btn_Repeat");
        Go_SelFirst = transform.Find("Go_StageInfo/Go_StageInfo/Go_Reward/Btn_Firstpass/Img_Select").gameObject;
        Go_SelRepeat = transform.Find("Go_StageInfo/Go_StageInfo/Go_Reward/Btn_Repeat/Img_Select").gameObject;
        Go_Clear = transform.Find("Go_StageInfo/Go_StageInfo/Go_Reward/Go_ScrollRect/GroupBox_Item/Go_Clear").gameObject;
        Go_Img_Bonus = transform.Find("Go_StageInfo/Go_StageInfo/Go_Reward/Img_Bonus").gameObject;
        GameObject Go_Times = transform.Find("Go_StageInfo/Go_StageInfo/Go_Reward/Go_Times").gameObject;
        surplusTimeText = UGUITool.GetChildControl<Text>(Go_Times, "Txt_Num");
        // This label sits on the ten-sweep button and shows how many runs that sweep will make.
        rushTimeText = UGUITool.GetChildControl<Text>(this.btnVanquishTen.gameObject, "Text");
        btnStarText= UGUITool.GetChildControl<Text>(this.btnStartStage.gameObject, "Text");
        // Despite its name, this is the cost number on the start button; RefreshWindowInfo fills
        // it with costActivity.
        txtStar = UGUITool.GetChildControl<Text>(this.btnStartStage.gameObject, "Go_Cost/Txt_Num");
        imgVanquish = this.btnVanquish.gameObject.GetChildControl<Image>("Img_Btn");
        imgVanquishTen = this.btnVanquishTen.gameObject.GetChildControl<Image>("Img_Btn");
        goVanquishCost = transform.Find("Go_StageInfo/Go_StageInfo/Go_Operate/Btn_Vanquish/Go_Cost").gameObject;
        goVanquishCostTen = transform.Find("Go_StageInfo/Go_StageInfo/Go_Operate/Btn_VanquishTen/Go_Cost").gameObject;
        txtVanquishCost = gameObject.GetChildControl<Text>("Go_StageInfo/Go_StageInfo/Go_Operate/Btn_Vanquish/Go_Cost/Txt_Num");
        txtVanquishCostTen = gameObject.GetChildControl<Text>("Go_StageInfo/Go_StageInfo/Go_Operate/Btn_VanquishTen/Go_Cost/Txt_Num");

        Go_Power = Go_StageInfo.transform.Find("Go_Power").gameObject;
        txtRecommandedPowerNum = Go_Power.GetChildControl<Text>("Txt_Num");
        Go_Level = Go_StageInfo.transform.Find("Go_Level").gameObject;
        txtRecommandedLevelNum = Go_Level.GetChildControl<Text>("Txt_Num");
        txtPowerMyTeam = UGUITool.GetChildControl<Text>(gameObject, "Go_StageInfo/Go_StageInfo/Go_PowerMyTeam/Txt_Num");

        // DrawReward and DrawStar rely on the child controls bound here, so both panels must be
        // bound before any refresh draws them.
        this.rewardPanel = new RewardPanel();
        this.rewardPanel.BindController(transform.Find("Go_StageInfo/Go_StageInfo/Go_Reward").gameObject);

        this.starPanel = new StarPanel();
        this.starPanel.BindController(transform.Find("Go_StageInfo/Go_StageInfo/Go_CompletionGoals").gameObject);

        this.Go_AdornNormal = transform.Find("Go_StageInfo/Go_Background/Go_AdornNormal").gameObject;
        this.Go_AdornElite = transform.Find("Go_StageInfo/Go_Background/Go_AdornElite").gameObject;
        for (int i = 0; i < Go_HeroItemArray.Length; i++)
        {
            Go_HeroItemArray[i] = transform.Find(string.Format("Go_StageInfo/Go_StageInfo/Go_Recommend/Go_Item{0}", i)).gameObject;
        }
    }


    /// <summary>
    /// Picks the normal or elite background from the dungeon difficulty and preselects a reward
    /// tab. When the stage has no stars yet (star data 0), the first-pass tab is selected; with for
    /// example 2 stars, the repeat tab is selected.
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        SetChallengeUI(DungeonMgr.Instance.ChallengeDifficulty == ChapterLevelType.Normal);
        ChapterModel chapterModelInstance = PersistentMgr.Instance.GetInterface<ChapterModel>();
        int _starData = chapterModelInstance.GetChallengeStarData(StageInfoMgr.Instance.chanllengeData.Value.id);
        bool _isVisible = _starData > 0 ? false : true;
        SetRewardInfo(_isVisible);
        this.Go_Clear.SetActive(false);
        this.Go_Img_Bonus.SetActive(false);
    }

    /// <summary>
    /// RefreshWindowInfo assigns vanquishTimes, so when that value changes the third subscription
    /// also runs OnRushTimesChange. The message handler registered here is unregistered in
    /// OnPreClose.
    /// </summary>
    protected override void AddSubscribe()
    {
        MsgSender.RegisterMsg(SendType.ResetChallangeNum, ResetTimeEvent);
        subscribe.Add(StageInfoMgr.Instance.chanllengeData.Subscribe(x => RefreshWindowInfo(x)));
        subscribe.Add(CharacterMgr.Instance.TeamLevel.Subscribe(x => OnTeamLevelChange()));
        subscribe.Add(StageInfoMgr.Instance.vanquishTimes.Subscribe(x => OnRushTimesChange()));
    }
    /// <summary>
    /// Listeners are added on every open and removed with RemoveAllListeners on close, so each
    /// open/close pair leaves one handler per button.
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        this.btnStartStage.onClick.AddListener(StartAdventure);
        this.btnVanquish.onClick.AddListener(Vanquish);
        this.btnFirstPass.onClick.AddListener(OnFirstPass);
        this.btnRepeat.onClick.AddListener(OnRepeat);
        this.btnVanquishTen.onClick.AddListener(VanquishTen);
    }
    protected override void OnPreClose()
    {
        base.OnPreClose();
        MsgSender.UnregisterMsg(SendType.ResetChallangeNum, ResetTimeEvent);
        this.btnStartStage.onClick.RemoveAllListeners();
        this.btnVanquish.onClick.RemoveAllListeners();
        this.btnVanquishTen.onClick.RemoveAllListeners();
        this.btnFirstPass.onClick.RemoveAllListeners();
        this.btnRepeat.onClick.RemoveAllListeners();
        this.itemList.Clear();
        GameMessage.ClosePressTips();
    }

    /// <summary>
    /// True highlights the first-pass tab and false the repeat tab, so exactly one highlight is
    /// visible.
    /// </summary>
    void SetRewardInfo(bool isVisible)
    {
        Go_SelFirst.SetActive(isVisible);
        Go_SelRepeat.SetActive(!isVisible);
    }

    /// <summary>
    /// Shows the normal decoration for Normal difficulty and the elite one otherwise, and calls
    /// SetActive only when the state really differs.
    /// </summary>
    void SetChallengeUI(bool isNormal)
    {
        if (this.Go_AdornNormal.activeSelf != isNormal)
        {
            this.Go_AdornNormal.SetActive(isNormal);
        }
        if (this.Go_AdornElite.activeSelf != (!isNormal))
        {
            this.Go_AdornElite.SetActive(!isNormal);
        }
    }

    /// <summary>
    /// A null challenge is ignored. Otherwise it rebuilds every section in turn: condition, texts,
    /// run counts and cost, reward tab and items, stars, sweep button colours, recommended heroes,
    /// start cost and team power.
    /// </summary>
    private void RefreshWindowInfo(RefChallenge data)
    {
        if (data != null)
        {
            ChapterModel chapterModelInstance = PersistentMgr.Instance.GetInterface<ChapterModel>();
            // 挑战条件
            ChallengeCondition(CharacterMgr.Instance.TeamLevel.Value < data.lvMin, data);
            txtStageName.text = GameMessage.GetLang(data.name);
            txtStageDescription.text = GameMessage.GetLang(data.description);
            // 挑战次数
            int remainTimes = data.enterTimes;
            // With enterTimes 5 and 2 runs used today, 3 remain. With enterTimes 0, remainTimes
            // stays 0 and the daily count is not read.
            if (data.enterTimes != 0)
            {
                remainTimes = data.enterTimes - chapterModelInstance.GetDailyChallengeTimes(data.id);
            }
            // The stored counter is unclamped, but the label and cost use the count clamped to
            // 0..10: 15 shows 10, and -1 shows 0.
            StageInfoMgr.Instance.vanquishTimes.Value = remainTimes;
            if(remainTimes>10) { remainTimes = 10; }
            remainTimes = remainTimes > 0 ? remainTimes : 0;
            rushTimeText.text = string.Format(GameMessage.GetLang("$Win_StageInfo_05"), remainTimes);

            //云息花费
            txtVanquishCost.text = data.costActivity.ToString();
            // This uses the clamped count, as OnRushTimesChange does when the counter changes.
            txtVanquishCostTen.text = (data.costActivity * remainTimes).ToString();

            ///// 三星结算
            int _starData = chapterModelInstance.GetChallengeStarData(StageInfoMgr.Instance.chanllengeData.Value.id);
            // True means no stars are earned yet, so the first-pass view applies.
            bool _isVisible = _starData > 0 ? false : true;
            SetRewardInfo(_isVisible);
            this.Go_Clear.SetActive(false);
            // The bonus image is shown only when the first-pass view is selected.
            this.Go_Img_Bonus.SetActive(_isVisible);
            // 挑战奖励
            int targetId = _starData <= 0 ? data.fistPassRewardId : data.rewardId;
            RefReward refReward = RefReward.GetRefData(targetId);
            this.itemList.Clear();
            // Pseudorandom drops go in first and only for an already starred stage, so in the
            // repeat view they appear before the fixed rewards.
            if(data.pseudorandomId!=null && _starData >0) { this.itemList.AddRange(data.pseudorandomId); }// 首通只显示固定掉落
            if(refReward.ItemList!=null) { this.itemList.AddRange(refReward.ItemList); }
            rewardPanel.DrawReward(this.itemList);
            // 达成目标星级
            List<bool> _star = chapterModelInstance.GetChallengeStarFinish(data.id);
            DrawStarInfo(_star);

            // Recolours the sweep buttons for the new stage's star state and run count.
            OnTeamLevelChange();
            // 推荐英雄
            SetSuitableHero(data);


            // Concatenating with string.Empty formats the cost as its decimal text.
            txtStar.text = string.Empty + data.costActivity;

            txtPowerMyTeam.text = HeroModule.BizHero.GetCurrentHeroTotalCombatPower().ToString();
        }
    }

    /// <summary>
    /// Exactly one of Go_Level and Go_Power is left active, and each SetActive is skipped when the
    /// object is already in that state.
    /// </summary>
    void ChallengeCondition(bool showLevel, RefChallenge data)
    {
        if (showLevel)
        {
            if (!this.Go_Level.activeSelf) { this.Go_Level.SetActive(true); }
            if (this.Go_Power.activeSelf) { this.Go_Power.SetActive(false); }
            this.txtRecommandedLevelNum.text = data.lvMin.ToString();
        }
        else
        {
            if (this.Go_Level.activeSelf) { this.Go_Level.SetActive(false); }
            if (!this.Go_Power.activeSelf) { this.Go_Power.SetActive(true); }
            this.txtRecommandedPowerNum.text = data.powerLimit.ToString();
        }
    }
    /// <summary>
    /// Builds the three condition strings from the current challenge rather than from a parameter,
    /// so entry i pairs with _star[i].
    /// </summary>
    private void DrawStarInfo(List<bool> _star)
    {
        string[] _conditionSet = new string[]{
            GameMessage.GetConditionString(StageInfoMgr.Instance.chanllengeData.Value.Star_1_Type, StageInfoMgr.Instance.chanllengeData.Value.Star_1_Condition),
            GameMessage.GetConditionString(StageInfoMgr.Instance.chanllengeData.Value.Star_2_Type, StageInfoMgr.Instance.chanllengeData.Value.Star_2_Condition),
            GameMessage.GetConditionString(StageInfoMgr.Instance.chanllengeData.Value.Star_3_Type, StageInfoMgr.Instance.chanllengeData.Value.Star_3_Condition)
        };
        this.starPanel.DrawStar(_star, _conditionSet);
    }

    /// <summary>
    /// The checks run in order: stage entry allowed, runs remaining (if none, the reset-times
    /// window opens), backpack below its stack limit. Only then does the story play, and team
    /// editing follows through StoryClosedCallBack.
    /// </summary>
    private void StartAdventure()
    {
        if (!StageInfoMgr.Instance.IsCanEnterStage())
            return;
        if (StageInfoMgr.Instance.vanquishTimes.Value <= 0)
        {
            Singleton<UIWindowController>.Instance.OpenWindow("GeneralResetTimesWin");
            return;
        }
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200f, 1f);
            return;
        }

        StageInfoMgr.Instance.ReadStory(StoryClosedCallBack);
    }

    /// <summary>
    /// Runs after the story closes and opens team editing for an attacking team in a
    /// level-challenge dungeon.
    /// </summary>
    private void StoryClosedCallBack()
    {
        TeamEditBiz _biz = new TeamEditBiz(true, EDungeonType.LevelChallenge, EDungeonTeamType.Attacker, TeamEditType.Dungeon);
        Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", _biz);
    }
    void VanquishTen()
    {
        // The ten-sweep is refused only when both thresholds fail. For example, with
        // SweepTenTimesLevel 30 and VIPPrivilege_Sweep 2, a level 20 team with VIP 3 may still
        // sweep.
        if ((CharacterMgr.Instance.TeamLevel.Value < RefGeneral.GetIntValue("SweepTenTimesLevel", 0)) &&
            CharacterMgr.Instance.VipLevel.Value < RefGeneral.GetIntValue("VIPPrivilege_Sweep", 0))
        {
            GameMessage.TipsMessage(
                GameMessage.GetLang("SweepLimitTips", RefGeneral.GetIntValue("SweepTenTimesLevel", 0),
                GameMessage.GetLang(string.Format("VipName_{0}", RefGeneral.GetIntValue("VIPPrivilege_Sweep", 0)))), 
                200f, 
                1f);
            return;
        }

        Btn_Rush(10);
    }

    void Vanquish()
    {
        // The single sweep has only a team-level gate, SweepOneTimeLevel.
        if (CharacterMgr.Instance.TeamLevel.Value < RefGeneral.GetIntValue("SweepOneTimeLevel", 0))
        {
            GameMessage.TipsMessage(string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"),
                RefGeneral.GetIntValue("SweepOneTimeLevel", 0)), 200f, 1f);
            return;
        }

        Btn_Rush(1, true);
    }

    /// <summary>
    /// Shows the first-pass rewards. If the stage already has stars, the clear mark appears and the
    /// items are drawn gray; otherwise the bonus image appears and the items are drawn normally.
    /// </summary>
    void OnFirstPass()
    {
        SetRewardInfo(true);
        ChapterModel chapterModelInstance = PersistentMgr.Instance.GetInterface<ChapterModel>();
        int _starData = chapterModelInstance.GetChallengeStarData(StageInfoMgr.Instance.chanllengeData.Value.id);
        bool _isVisible = _starData > 0;
        this.Go_Clear.SetActive(_isVisible);
        this.Go_Img_Bonus.SetActive(!_isVisible);
        OnBntChangeInfo(StageInfoMgr.Instance.chanllengeData.Value, StageInfoMgr.Instance.chanllengeData.Value.fistPassRewardId, _isVisible);
    }
    /// <summary>
    /// Shows the repeat rewards including pseudorandom drops, never gray, with both the clear mark
    /// and the bonus image hidden.
    /// </summary>
    void OnRepeat()
    {
        this.Go_Clear.SetActive(false);
        SetRewardInfo(false);
        this.Go_Img_Bonus.SetActive(false);
        OnBntChangeInfo(StageInfoMgr.Instance.chanllengeData.Value, StageInfoMgr.Instance.chanllengeData.Value.rewardId, false, true);
    }

    /// <summary>
    /// Pseudorandom ids are added only when requested and present, ahead of the reward table's
    /// items. Go_Clear shares the item container, so moving it to the last sibling keeps it after
    /// newly created reward items and drawn over them.
    /// </summary>
    void OnBntChangeInfo(RefChallenge data, int id, bool isBeginGray, bool needPseudorandomId = false)
    {
        RefReward refReward = RefReward.GetRefData(id);
        this.itemList.Clear();
        if (data.pseudorandomId != null)
        {
            if (needPseudorandomId)
                this.itemList.AddRange(data.pseudorandomId);
        }
        if (refReward.ItemList != null) { this.itemList.AddRange(refReward.ItemList); }
        rewardPanel.DrawReward(this.itemList, isBeginGray);
        this.Go_Clear.transform.SetAsLastSibling();
    }

    /// <summary>
    /// Delegates to StageInfoMgr, which decides how many runs a requested multi-sweep becomes.
    /// </summary>
    int GetRushNum(int rushCount)
    {
        return StageInfoMgr.Instance.GetRushNum(rushCount);
    }



    /// <summary>
    /// No request is sent when no runs remain or the backpack is at its stack limit. After
    /// StageInfoMgr.IsCanVanquish approves the final count, that count is stored in
    /// lastVanquishTimes and then sent.
    /// </summary>
    void Btn_Rush(int rushCount, bool oneRush = false)
    {
        if(StageInfoMgr.Instance.vanquishTimes.Value<=0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("Elite_Challenges_NoTimes"), 200f, 1f);
            return;
        }
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200f, 1f);
            return;
        }

        // The count is replaced in both branches, so the rushCount passed in only matters through
        // StageInfoMgr.GetRushNum.
        if (oneRush)
            rushCount = 1;
        else
            rushCount = GetRushNum(rushCount);

        if (!StageInfoMgr.Instance.IsCanVanquish(rushCount))
            return;
        StageInfoMgr.Instance.lastVanquishTimes = rushCount;
        StageInfoMgr.Instance.SendVanquish(rushCount);
    }

    /// <summary>
    /// Only changes sprites; the click handlers check their own gates again. A sweep button turns
    /// blue only when its level (or, for ten, VIP) threshold is met, the current challenge has
    /// stars, and at least one run remains; otherwise it is gray.
    /// </summary>
    private void OnTeamLevelChange()
    {
        ChapterModel chapterModelInstance = PersistentMgr.Instance.GetInterface<ChapterModel>();
        int _starData = chapterModelInstance.GetChallengeStarData(chapterModelInstance.GetCurChallengeId());

        var isActiveVanquish =
            CharacterMgr.Instance.TeamLevel.Value >= RefGeneral.GetIntValue("SweepOneTimeLevel", 0) && _starData > 0 && StageInfoMgr.Instance.vanquishTimes.Value > 0;
        var isActiveVanquishTen =
            (CharacterMgr.Instance.TeamLevel.Value >= RefGeneral.GetIntValue("SweepTenTimesLevel", 0) ||
            CharacterMgr.Instance.VipLevel.Value >= RefGeneral.GetIntValue("VIPPrivilege_Sweep", 0)) && _starData > 0 && StageInfoMgr.Instance.vanquishTimes.Value > 0;

        RefIcon.SetSprite(imgVanquish, isActiveVanquish ? "Btn_02_blue_H" : "Btn_02_Gray_H");
        RefIcon.SetSprite(imgVanquishTen, isActiveVanquishTen ? "Btn_02_blue_H" : "Btn_02_Gray_H");
    }
    /// <summary>
    /// Recomputes the remaining runs from enterTimes and today's count, as RefreshWindowInfo does,
    /// then refreshes the labels and buttons directly through OnRushTimesChange.
    /// </summary>
    private void ResetTimeEvent(params object[] _objs)
    {
        ChapterModel chapterModelInstance = PersistentMgr.Instance.GetInterface<ChapterModel>();
        RefChallenge data = StageInfoMgr.Instance.chanllengeData.Value;
        int remainTimes = data.enterTimes;
        if (data.enterTimes != 0)
        {
            remainTimes = data.enterTimes - chapterModelInstance.GetDailyChallengeTimes(data.id);
        }
        StageInfoMgr.Instance.vanquishTimes.Value = remainTimes;
        if (remainTimes > 10) { remainTimes = 10; }
        remainTimes = remainTimes > 0 ? remainTimes : 0;
        OnRushTimesChange();
    }

    /// <summary>
    /// With no runs left, both sweep buttons are forced gray and the start button shows the
    /// out-of-runs text. Otherwise OnTeamLevelChange decides the colours and the start text is
    /// restored.
    /// </summary>
    private void OnRushTimesChange()
    {
        if (StageInfoMgr.Instance.vanquishTimes.Value <= 0)
        {
            RefIcon.SetSprite(imgVanquish, "Btn_02_Gray_H");
            RefIcon.SetSprite(imgVanquishTen, "Btn_02_Gray_H");
            btnStarText.text = GameMessage.GetLang("$Win_StageInfo_08");//行动力不足
        }
        else 
        {
            OnTeamLevelChange();
            btnStarText.text = GameMessage.GetLang("$Win_StageInfo_07");//选择英雄出折
        }
        // The ten-sweep count is capped at 10: 14 becomes 10, and 7 stays 7.
        int vanquishTimes = StageInfoMgr.Instance.vanquishTimes.Value <= 10 ? StageInfoMgr.Instance.vanquishTimes.Value : 10;
        // The ten sweep costs the runs it makes, at most 10, as RefreshWindowInfo shows it.
        txtVanquishCostTen.text = (StageInfoMgr.Instance.chanllengeData.Value.costActivity *
            vanquishTimes).ToString();
        rushTimeText.text = string.Format(GameMessage.GetLang("$Win_StageInfo_05"), vanquishTimes);
        RefChallenge _data = StageInfoMgr.Instance.chanllengeData.Value;
        // A stage with enterTimes 0 hides the counter; otherwise it shows remaining over total,
        // such as "3/5".
        if (_data.enterTimes == 0)
        {
            this.surplusTimeText.gameObject.SetActive(false);
        }
        else if (!this.surplusTimeText.gameObject.activeSelf)
        {
            this.surplusTimeText.gameObject.SetActive(true);
        }
        this.surplusTimeText.text = StageInfoMgr.Instance.vanquishTimes.Value + "/" + _data.enterTimes;
    }

    /// <summary>
    /// Fills slots in list order and hides slots past the list's length; any heroes beyond six are
    /// not shown.
    /// </summary>
    private void SetSuitableHero(RefChallenge data)
    {
        // 推荐英雄
        for (int i = 0; i < Go_HeroItemArray.Length; i++)
        {
            if (i < data.suitablehero.Count)
            {
                Go_HeroItemArray[i].SetActive(true);
                Image imgHead = UGUITool.GetChildControl<Image>(Go_HeroItemArray[i], "Img_Icon");
                // The head icon comes from the actor data for the listed hero id.
                RefIcon.SetSprite(imgHead, RefActor.GetRefData(data.suitablehero[i]).HeadIcon);
            }
            else
            {
                Go_HeroItemArray[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Draws three star goals, bound to children Go_Condition0 to Go_Condition2, each with an icon
    /// and a condition text.
    /// </summary>
    class StarPanel
    {
        private GameObject parent;
        private Image[] starImageSet;
        private Text[] starConditionSet;
        public StarPanel() { }
        public void BindController(GameObject _parent)
        {
            this.parent = _parent;
            this.starImageSet = new Image[3];
            for (int i = 0; i < starImageSet.Length; i++)
            {
                this.starImageSet[i] = parent.GetChildControl<Image>(string.Format("Go_Condition{0}/Img_Condition", i));
            }
            this.starConditionSet = new Text[3];
            for (int i = 0; i < starConditionSet.Length; i++)
            {
                this.starConditionSet[i] = parent.GetChildControl<Text>(string.Format("Go_Condition{0}/Txt_Condition", i));
            }
        }
        /// <summary>
        /// Both arrays need at least three entries. An achieved star shows its icon and white text,
        /// while an unachieved one hides the icon and uses gray text.
        /// </summary>
        public void DrawStar(List<bool> _star, string[] _conditionSet)
        {
            for (int i = 0; i < starImageSet.Length; i++)
            {
                this.starImageSet[i].gameObject.SetActive(_star[i]);
            }
            for (int i = 0; i < starConditionSet.Length; i++)
            {
                this.starConditionSet[i].text = _conditionSet[i];
                this.starConditionSet[i].color = _star[i] ? Constant.CatColorWhite : Constant.CatColorGray;
            }
        }
    }
    /// <summary>
    /// Keeps a pool of reward item controls under GroupBox_Item that only grows; slots not needed
    /// are hidden rather than destroyed.
    /// </summary>
    class RewardPanel
    {
        private GameObject parent;
        private List<Img_ItemControl> controllerList;
        private GameObject rewardContainer;
        public RewardPanel() { }
        public void BindController(GameObject _parent)
        {
            this.parent = _parent;
            this.rewardContainer = parent.transform.Find("Go_ScrollRect/GroupBox_Item").gameObject;
        }
        /// <summary>
        /// Grows the pool to the list size, shows and initialises the first entries with count 1,
        /// and hides the rest. The gray or normal state is applied to every pooled item, hidden
        /// ones included.
        /// </summary>
        public void DrawReward(List<int> _rewardList, bool isBeginGray = false)
        {
            int _itemCount = _rewardList == null ? 0 : _rewardList.Count;
            LoadController(_itemCount, rewardContainer.transform);
            for (int i = 0; i < controllerList.Count; i++)
            {
                if (i < _rewardList.Count)
                {
                    this.controllerList[i].gameObject.SetActive(true);
                    this.controllerList[i].Init(_rewardList[i], 1);
                }
                else
                {
                    this.controllerList[i].gameObject.SetActive(false);
                }
                if (isBeginGray)
                {
                    this.controllerList[i].BeginGray();
                }
                else
                {
                    this.controllerList[i].EndGray();
                }
            }
        }
        /// <summary>
        /// Creates the list on first use and instantiates only the shortfall. With 4 pooled and 6
        /// needed, it loads the prefab once and creates 2; with 6 needed and 8 pooled, it creates
        /// none.
        /// </summary>
        private void LoadController(int _count, Transform _parent)
        {
            this.controllerList = this.controllerList ?? new List<Img_ItemControl>();
            int _delta = _count - this.controllerList.Count;
            if (_delta > 0)
            {
                GameObject item = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_StageInfoReward");
                for (int i = 0; i < _delta; i++)
                {
                    GameObject go = Instantiate(item);
                    Img_ItemControl controller = UGUITool.AddMissingComponent<Img_ItemControl>(go);
                    this.controllerList.Add(controller);
                    go.transform.SetParentEx(_parent, Vector3.zero, Quaternion.identity, Vector3.one);
                }
            }
        }
    }
}

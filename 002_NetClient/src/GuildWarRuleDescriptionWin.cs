/*
 * Fills the guild war rules window from reference data each time it opens. OnPreOpen reads
 * PlanStage from the persistent GuildCompetitionModel and picks either the local set (rule 110,
 * reward rows 1 to 7) or the cross-server set (rule 117, rows 8 to 14). It then writes up to ten
 * rule lines and fills seven reward panels through SetRewardGroup. Controls are found once in
 * OnInitGUI. The close listener lives between OnAfterOpen and OnPreClose, and closing also hides
 * any press tooltip still shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//公会战规则
public class GuildWarRuleDescriptionWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>
    /// Ten fixed slots: RuleKey entries past the tenth are not shown, and unused slots are hidden.
    /// </summary>
    private GameObject[] Go_RuleArray = new GameObject[10];
    private GameObject Go_RewardLocalWin;
    private GameObject Go_RewardLocalLose;
    /// <summary>
    /// Five rank reward panels, filled from reward rows 3 to 7 locally or 10 to 14 cross-server.
    /// </summary>
    private GameObject[] Go_RewardLocalRankArray = new GameObject[5];

    private Button Btn_Close;
    private ScrollRect Go_ScrollRect;

    private GameObject Go_Tooltip;
    private Text txtTooltip;

    private RefRule refdata;
    /// <summary>
    /// Overwritten in OnPreOpen, so the initial 110 never reaches the reference lookup.
    /// </summary>
    private int ruleId = 110;            // 110 - 公会战积分赛  117 - 公会战总决赛
    private bool isCrossServer = false;

    #region 初始化设置

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        for (int i = 0; i < Go_RuleArray.Length; i++)
        {
            Go_RuleArray[i] = transform.Find(string.Format("Go_RuleDescription/Go_ScrollRect/Go_Layout/Go_RuleList/Go_Rule{0}", i + 1)).gameObject;
        }

        Go_RewardLocalWin = transform.Find("Go_RuleDescription/Go_ScrollRect/Go_Layout/Go_RewardLocalList/Go_RewardLocalWin").gameObject;
        Go_RewardLocalLose = transform.Find("Go_RuleDescription/Go_ScrollRect/Go_Layout/Go_RewardLocalList/Go_RewardLocalLose").gameObject;
        for (int i = 0; i < Go_RewardLocalRankArray.Length; i++)
        {
            Go_RewardLocalRankArray[i] = transform.Find(string.Format("Go_RuleDescription/Go_ScrollRect/Go_Layout/Go_RewardLocalRankList/Go_RewardLocalRank_{0}", i + 1)).gameObject;
        }

        Btn_Close = UGUITool.GetChildControl<Button>(gameObject, "Go_RuleDescription/Btn_Close");
        Go_ScrollRect = UGUITool.GetChildControl<ScrollRect>(gameObject, "Go_RuleDescription/Go_ScrollRect");

        Go_Tooltip = transform.Find("Go_RuleDescription/Go_Tooltip").gameObject;
        txtTooltip = UGUITool.GetChildControl<Text>(gameObject, "Go_RuleDescription/Go_Tooltip/Txt_Count");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // 数据初始化
        GuildCompetitionModel competitionModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildCompetitionModel>();
        // Recomputed on every open, so a stage change between opens switches the rule and reward
        // set; above 18 selects rule 117 and rows 8 to 14.
        isCrossServer = competitionModel.PlanStage > 18;

        // Resets to the top, since normalized position 1 is the top of a vertical ScrollRect.
        Go_ScrollRect.verticalNormalizedPosition = 1;

        ruleId = isCrossServer ? 117 : 110;
        refdata = RefRule.GetRefData(ruleId);
        // 规则
        if (refdata != null)
        {
            for (int i = 0; i < Go_RuleArray.Length; i++)
            {
                if (i < refdata.RuleKey.Count)
                {
                    Go_RuleArray[i].SetActive(true);
                    // Numeric parameters are used only when RuleGetKey matches RuleKey one to one.
                    // If RuleKey has 4 entries and RuleGetKey 3, all four lines are shown as plain
                    // localized text.
                    if (refdata.RuleGetKey != null && refdata.RuleGetKey.Count == refdata.RuleKey.Count)
                    {
                        // The localized rule text is a format string whose {0} receives the
                        // general int value named by the matching RuleGetKey entry.
                        UGUITool.GetChildControl<Text>(Go_RuleArray[i], "Txt_Rule").text = string.Format(GameMessage.GetLang(refdata.RuleKey[i]), RefGeneral.GetIntValue(refdata.RuleGetKey[i]));
                    }
                    else
                    {
                        UGUITool.GetChildControl<Text>(Go_RuleArray[i], "Txt_Rule").text = GameMessage.GetLang(refdata.RuleKey[i]);
                    }
                }
                else
                {
                    Go_RuleArray[i].SetActive(false);
                }
            }
        }

        // Rows are paired: local row n corresponds to cross-server row n + 7, so the win reward is
        // row 1 locally and row 8 cross-server. A missing row leaves that panel as it was.
        int id = isCrossServer ? 8 : 1;
        RefguildWarReward reward = RefguildWarReward.GetRefData(id);
        if (reward != null)
        {
            SetRewardGroup(reward, Go_RewardLocalWin, reward.item, reward.itemCount);
        }

        id = isCrossServer ? 9 : 2;
        reward = RefguildWarReward.GetRefData(id);
        if (reward != null)
        {
            SetRewardGroup(reward, Go_RewardLocalLose, reward.item, reward.itemCount);
        }

        id = isCrossServer ? 10 : 3;
        reward = RefguildWarReward.GetRefData(id);
        if (reward != null)
        {
            SetRewardGroup(reward, Go_RewardLocalRankArray[0], reward.item, reward.itemCount);
        }

        id = isCrossServer ? 11 : 4;
        reward = RefguildWarReward.GetRefData(id);
        if (reward != null)
        {
            SetRewardGroup(reward, Go_RewardLocalRankArray[1], reward.item, reward.itemCount);
        }

        id = isCrossServer ? 12 : 5;
        reward = RefguildWarReward.GetRefData(id);
        if (reward != null)
        {
            // The third rank panel shows its rank range only cross-server; locally it keeps its
            // Img_Rank image instead.
            SetRewardGroup(reward, Go_RewardLocalRankArray[2], reward.item, reward.itemCount, isCrossServer, reward.min, reward.value);
        }

        id = isCrossServer ? 13 : 6;
        reward = RefguildWarReward.GetRefData(id);
        if (reward != null)
        {
            // The last two rank panels always show the range from reward.min to reward.value.
            SetRewardGroup(reward, Go_RewardLocalRankArray[3], reward.item, reward.itemCount, true, reward.min, reward.value);
        }

        id = isCrossServer ? 14 : 7;
        reward = RefguildWarReward.GetRefData(id);
        if (reward != null)
        {
            SetRewardGroup(reward, Go_RewardLocalRankArray[4], reward.item, reward.itemCount, true, reward.min, reward.value);
        }
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        Btn_Close.onClick.AddListener(onBtnCloseClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        Btn_Close.onClick.RemoveAllListeners();

        // Closes a press tooltip that a held reward icon may still be showing.
        GameMessage.ClosePressTips();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    #endregion

    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("GuildWarRuleDescriptionWin", true);
            return true;
        }

        return false;
    }

    private void onBtnCloseClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("GuildWarRuleDescriptionWin", true);
    }

    /// <summary>
    /// Both tip pairs share one tooltip object and text, so either Hide method hides whichever tip
    /// is showing.
    /// </summary>
    public void ShowTip1()
    {
        txtTooltip.text = GameMessage.GetLang("$Win_GuildBaseInfo_24");

        Go_Tooltip.SetActive(true);
    }

    public void HideTip1()
    {
        Go_Tooltip.SetActive(false);
    }

    public void ShowTip2()
    {
        txtTooltip.text = GameMessage.GetLang("$Win_GuildBaseInfo_25");

        Go_Tooltip.SetActive(true);
    }

    public void HideTip2()
    {
        Go_Tooltip.SetActive(false);
    }

    /// <summary>
    /// 设置奖励
    /// </summary>
    private void SetRewardGroup(RefguildWarReward _data, GameObject _go, List<int> _itemIdList, List<int> _itemNumList, bool _isShowRank = false, int _rankMin = 0, int _rankMax = 0)
    {
        // Fills one reward panel. Guild money and skill badge entries appear only when their
        // amounts are positive. A rank range line is optional. Up to five personal item slots take
        // ids and counts from the two parallel lists at the same index.
        GameObject Go_MoneyBg = _go.transform.FindChild("Go_GuildRewardList/Img_Item_GuildMoney").gameObject;
        GameObject Go_ItemBadgeBg = _go.transform.FindChild("Go_GuildRewardList/Img_Item_GuildSkillBadge").gameObject;

        // The press handlers are set again on every open; pressing opens the given tip and
        // releasing closes it.
        UGUITool.AddMissingComponent<ImageAction>(Go_MoneyBg).SetPressEvent(0f, () =>
        {
            GameMessage.OpenPressTips(353);
        }, GameMessage.ClosePressTips);
        UGUITool.AddMissingComponent<ImageAction>(Go_ItemBadgeBg).SetPressEvent(0f, () =>
        {
            GameMessage.OpenPressTips(354);
        }, GameMessage.ClosePressTips);
        Go_MoneyBg.SetActive(_data.guildMoney > 0);
        Go_ItemBadgeBg.SetActive(_data.guildSkillBadge > 0);

        Text Txt_MoneyNum = UGUITool.GetChildControl<Text>(Go_MoneyBg, "Txt_Num");
        Text Txt_ItemBadgeNum = UGUITool.GetChildControl<Text>(Go_ItemBadgeBg, "Txt_Num");
        Txt_MoneyNum.text = _data.guildMoney.ToString();
        Txt_ItemBadgeNum.text = _data.guildSkillBadge.ToString();

        // 优胜劣汰奖励 排名显示
        Image Img_Rank = UGUITool.GetChildControl<Image>(_go, "Img_Rank");
        // The rank image and rank range text are alternatives. When _isShowRank is false, Txt_Des
        // is not touched, so it keeps whatever state it already had.
        if (Img_Rank != null)
        {
            Img_Rank.gameObject.SetActive(!_isShowRank);
        }
        if (_isShowRank)
        {
            Text Txt_Des = UGUITool.GetChildControl<Text>(_go, "Txt_Des");
            Txt_Des.gameObject.SetActive(true);
            // For example, min 4 and value 10 fill the localized text's {0} and {1} with 4 and 10.
            Txt_Des.text = string.Format(GameMessage.GetLang("$Win_GuildWarRuleDescription_06"), _rankMin, _rankMax);
        }

        // Five fixed slots: item ids past the fifth are not shown, and _itemNumList must be at
        // least as long as _itemIdList because it is read with the same i.
        for (int i = 0; i < 5; i++)
        {
            GameObject Go_Item = _go.transform.FindChild(string.Format("Go_PersonalRewardList/Img_Item_{0}", i + 1)).gameObject;
            if (Go_Item != null)
            {
                if (i < _itemIdList.Count)
                {
                    Go_Item.SetActive(true);

                    Image Img_ItemIcon = UGUITool.GetChildControl<Image>(Go_Item, "Img_ItemIcon");
                    Image Img_QualityFrame = UGUITool.GetChildControl<Image>(Go_Item, "Img_QualityFrame");
                    Image Img_Q_Bg = Go_Item.GetComponent<Image>();
                    Text Txt_Num = UGUITool.GetChildControl<Text>(Go_Item, "Txt_Num");
                    Txt_Num.text = _itemNumList[i].ToString();
                    // The count label is hidden for a count of exactly 1, so a single item shows
                    // only its icon while 3 shows "3".
                    Txt_Num.gameObject.SetActive(_itemNumList[i] != 1);

                    RefUniformItem itemInfo = RefUniformItem.GetRefdata(_itemIdList[i]);
                    // An ItemID of 0 leaves the icon, background and frame sprites unchanged; the
                    // press handler below is still set.
                    if (itemInfo.ItemID != 0)
                    {
                        RefIcon.SetSprite(Img_ItemIcon, itemInfo.Icon);
                        // Quality indexes the key sets directly, so it must lie within their
                        // range. A frame type other than Normal or Shard leaves the frame sprite
                        // unchanged.
                        RefIcon.SetSprite(Img_Q_Bg, Constant.itemBgKeySet[itemInfo.Quality]);
                        switch ((ItemFrameType)itemInfo.FrameType)
                        {
                            case ItemFrameType.Normal:
                                RefIcon.SetSprite(Img_QualityFrame, Constant.itemFrameKeySet[itemInfo.Quality]);
                                break;
                            case ItemFrameType.Shard:
                                RefIcon.SetSprite(Img_QualityFrame, Constant.itemShardFrameKeySet[itemInfo.Quality]);
                                break;
                        }
                    }

                    // The lambda captures this iteration's itemInfo, so each slot's press shows
                    // the tip for its own item.
                    UGUITool.AddMissingComponent<ImageAction>(Img_QualityFrame).SetPressEvent(0f,
                        () => { GameMessage.OpenPressTips(itemInfo.ItemID); },
                        GameMessage.ClosePressTips);
                }
                else
                {
                    Go_Item.SetActive(false);
                }
            }
        }
    }
}

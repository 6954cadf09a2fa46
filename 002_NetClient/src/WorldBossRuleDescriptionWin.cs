/*
 * Shows the world boss rules and three reward tables (damage, personal rank, guild rank) in one
 * scrolling window. OnInitGUI caches ten slot objects for each of the four lists by hierarchy
 * path, plus the scroll rect, so it must run before OnPreOpen uses them. Each time the window
 * opens, OnPreOpen scrolls back to the top and rebuilds every list from reference data. Each fill
 * method walks its fixed ten slots and shows one slot per data row, hiding the rest. The Escape
 * key closes the window only while it is in the Opened state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class WorldBossRuleDescriptionWin : UIBaseWindow, IEscapeClickHandler
{

    private ScrollRect Go_ScrollRect;

    private RefRule refdata;

    /// <summary>
    /// Each of the four slot arrays holds exactly ten objects, so a list shows at most ten rows and
    /// any further data rows are never displayed.
    /// </summary>
    private GameObject[] Go_RuleArray = new GameObject[10];

    private GameObject[] Go_DamageRewardArray = new GameObject[10];

    private GameObject[] Go_PersonRewardArray = new GameObject[10];

    private GameObject[] Go_GuildRewardArray = new GameObject[10];

    /// <summary>
    /// Key passed to RefRule.GetRefData in SetRule to pick the rule entry whose texts fill the rule
    /// list.
    /// </summary>
    private int ruleId = 113;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        // Slot names count from 1, so index 0 finds Go_Rule1 and index 9 finds Go_Rule10; all ten
        // paths must exist in the prefab, because the Find result is used directly.
        for (int i = 0; i < Go_RuleArray.Length; i++)
        {
            Go_RuleArray[i] = transform.Find(string.Format("Go_WorldBossDescription/Go_ScrollRect/Go_Layout/Go_RuleList/Go_Rule{0}", i + 1)).gameObject;
        }

        for (int i = 0; i < Go_DamageRewardArray.Length; i++)
        {
            Go_DamageRewardArray[i] = transform.Find(string.Format("Go_WorldBossDescription/Go_ScrollRect/Go_Layout/Go_RewardList/Go_Reward{0}", i + 1)).gameObject;
        }

        for (int i = 0; i < Go_PersonRewardArray.Length; i++)
        {
            Go_PersonRewardArray[i] = transform.Find(string.Format("Go_WorldBossDescription/Go_ScrollRect/Go_Layout/Go_PersonRewardList/Go_Reward{0}", i + 1)).gameObject;
        }

        for (int i = 0; i < Go_GuildRewardArray.Length; i++)
        {
            Go_GuildRewardArray[i] = transform.Find(string.Format("Go_WorldBossDescription/Go_ScrollRect/Go_Layout/Go_GuildRewardList/Go_Reward{0}", i + 1)).gameObject;
        }

        Go_ScrollRect = UGUITool.GetChildControl<ScrollRect>(gameObject, "Go_WorldBossDescription/Go_ScrollRect");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // In Unity a normalized vertical position of 1 is the top, so every opening starts at the
        // top instead of where the last view was left.
        Go_ScrollRect.verticalNormalizedPosition = 1;
        // All four lists are rebuilt on every open rather than once in OnInitGUI, so each opening
        // reflects the reference data as it is then.
        SetRule();
        SetDamegeRewareInfo();
        SetPersonRewardInfo();
        SetGuildRewardInfo();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        GameMessage.ClosePressTips();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    public bool OnEscapeClick()
    {
        // Returns true only when it closed the window; any other state returns false, reporting
        // the key as not handled.
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("WorldBossRuleDescriptionWin", true);
            return true;
        }

        return false;
    }

    private void SetRule()
    {
        // If no rule entry is found, nothing below runs, so the rule slots keep whatever active
        // state they already had instead of being hidden.
        refdata = RefRule.GetRefData(ruleId);
        if (refdata != null)
        {
            for (int i = 0; i < Go_RuleArray.Length; i++)
            {
                // With 4 rule keys, slots 0 to 3 are shown and slots 4 to 9 are hidden.
                if (i < refdata.RuleKey.Count)
                {
                    Go_RuleArray[i].SetActive(true);
                    // Formatting is applied only when RuleGetKey has one entry per RuleKey; the
                    // i-th general value (default 0) fills {0} in the i-th localized text. If the
                    // counts differ, every rule shows its plain localized text.
                    if (refdata.RuleGetKey != null && refdata.RuleGetKey.Count == refdata.RuleKey.Count)
                    {
                        UGUITool.GetChildControl<Text>(Go_RuleArray[i], "Txt_Rule").text =
                            string.Format(GameMessage.GetLang(refdata.RuleKey[i]), RefGeneral.GetIntValue(refdata.RuleGetKey[i], 0));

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
    }

    private void SetDamegeRewareInfo()
    {
        // Rows appear in the order the list returns them; row i fills slot i.
        List<RefWorldBossPersonalDamage> list = RefWorldBossPersonalDamage.GetAllRefWorldBossPersonalDamage();
        for (int i = 0; i < Go_DamageRewardArray.Length; i++)
        {
            if (i < list.Count)
            {
                Go_DamageRewardArray[i].SetActive(true);
                Image Img_RewardGrade = UGUITool.GetChildControl<Image>(Go_DamageRewardArray[i], "Go_Rank/Img_RewardGrade");
                Text Txt_RankNum = UGUITool.GetChildControl<Text>(Go_DamageRewardArray[i], "Go_Rank/Txt_RankNum");
                Image Img_ItemIcon_1 = UGUITool.GetChildControl<Image>(Go_DamageRewardArray[i], "Img_ItemIcon_1");
                Image Img_ItemIcon_2 = UGUITool.GetChildControl<Image>(Go_DamageRewardArray[i], "Img_ItemIcon_2");
                Text Txt_ItemNum_1 = UGUITool.GetChildControl<Text>(Go_DamageRewardArray[i], "Img_ItemIcon_1/Txt_ItemNum");
                Text Txt_ItemNum_2 = UGUITool.GetChildControl<Text>(Go_DamageRewardArray[i], "Img_ItemIcon_2/Txt_ItemNum");
                // Damage rows use only the second icon: the grade image and the first icon are
                // hidden, and the rank text shows damageMax instead of a rank.
                Img_RewardGrade.gameObject.SetActive(false);
                Img_ItemIcon_2.gameObject.SetActive(true);
                Img_ItemIcon_1.gameObject.SetActive(false);
                Txt_RankNum.text = list[i].damageMax.ToString();
                // The reward item id is looked up in RefUniformItem to get the icon shown with
                // rewardItemNum.
                RefIcon.SetSprite(Img_ItemIcon_2, RefUniformItem.GetRefdata(list[i].rewardItemId).Icon);
                Txt_ItemNum_2.text = list[i].rewardItemNum.ToString();
            }
            else
            {
                Go_DamageRewardArray[i].SetActive(false);
            }
        }
    }

    private void SetPersonRewardInfo()
    {
        List<RefworldBossPersonalRank> list = RefworldBossPersonalRank.GetAllRefWorldBossPersonalRank();
        for (int i = 0; i < Go_PersonRewardArray.Length; i++)
        {
            if (i < list.Count)
            {
                Go_PersonRewardArray[i].SetActive(true);
                Image Img_RewardGrade = UGUITool.GetChildControl<Image>(Go_PersonRewardArray[i], "Go_Rank/Img_RewardGrade");
                Text Txt_RankNum = UGUITool.GetChildControl<Text>(Go_PersonRewardArray[i], "Go_Rank/Txt_RankNum");
                Image Img_ItemIcon_1 = UGUITool.GetChildControl<Image>(Go_PersonRewardArray[i], "Img_ItemIcon_1");
                Image Img_ItemIcon_2 = UGUITool.GetChildControl<Image>(Go_PersonRewardArray[i], "Img_ItemIcon_2");
                Text Txt_ItemNum_1 = UGUITool.GetChildControl<Text>(Go_PersonRewardArray[i], "Img_ItemIcon_1/Txt_ItemNum");
                Text Txt_ItemNum_2 = UGUITool.GetChildControl<Text>(Go_PersonRewardArray[i], "Img_ItemIcon_2/Txt_ItemNum");
                Img_RewardGrade.gameObject.SetActive(false);

                // A single-rank row such as 1 to 1 shows "1"; a range such as 4 to 10 shows
                // "4-10".
                if (list[i].rankMin == list[i].rankMax)
                {
                    Txt_RankNum.text = list[i].rankMin.ToString();
                }
                else
                {
                    Txt_RankNum.text = string.Format("{0}-{1}", list[i].rankMin, list[i].rankMax);
                }

                RefReward refReward = RefReward.GetRefData(list[i].rewardId);
                // With zero items both icons are hidden. With one item, it goes in the second icon
                // slot. With two or more, the first two fill both slots and later items are
                // ignored. Each count comes from ItemCountMinList at the same index as its item.
                if (refReward.ItemList.Count == 0)
                {
                    Img_ItemIcon_1.gameObject.SetActive(false);
                    Img_ItemIcon_2.gameObject.SetActive(false);
                }
                else if (refReward.ItemList.Count == 1)
                {
                    Img_ItemIcon_1.gameObject.SetActive(false);
                    RefIcon.SetSprite(Img_ItemIcon_2, RefUniformItem.GetRefdata(refReward.ItemList[0]).Icon);
                    Txt_ItemNum_2.text = refReward.ItemCountMinList[0].ToString();
                    Img_ItemIcon_2.gameObject.SetActive(true);
                }else if (refReward.ItemList.Count >= 2)
                {
                    Img_ItemIcon_1.gameObject.SetActive(true);
                    RefIcon.SetSprite(Img_ItemIcon_1, RefUniformItem.GetRefdata(refReward.ItemList[0]).Icon);
                    Txt_ItemNum_1.text = refReward.ItemCountMinList[0].ToString();
                    Img_ItemIcon_2.gameObject.SetActive(true);
                    RefIcon.SetSprite(Img_ItemIcon_2, RefUniformItem.GetRefdata(refReward.ItemList[1]).Icon);
                    Txt_ItemNum_2.text = refReward.ItemCountMinList[1].ToString();
                }
            }
            else
            {
                Go_PersonRewardArray[i].SetActive(false);
            }
        }

    }

    private void SetGuildRewardInfo()
    {
        List<RefworldBossGuildRank> list = RefworldBossGuildRank.GetAllRefWorldBossGuildRank();
        for (int i = 0; i < Go_GuildRewardArray.Length; i++)
        {
            if (i < list.Count)
            {
                Go_GuildRewardArray[i].SetActive(true);
                Image Img_RewardGrade = UGUITool.GetChildControl<Image>(Go_GuildRewardArray[i], "Go_Rank/Img_RewardGrade");
                Text Txt_RankNum = UGUITool.GetChildControl<Text>(Go_GuildRewardArray[i], "Go_Rank/Txt_RankNum");
                Image Img_ItemIcon_1 = UGUITool.GetChildControl<Image>(Go_GuildRewardArray[i], "Img_ItemIcon_1");
                Image Img_ItemIcon_2 = UGUITool.GetChildControl<Image>(Go_GuildRewardArray[i], "Img_ItemIcon_2");
                Text Txt_ItemNum_1 = UGUITool.GetChildControl<Text>(Go_GuildRewardArray[i], "Img_ItemIcon_1/Txt_ItemNum");
                Text Txt_ItemNum_2 = UGUITool.GetChildControl<Text>(Go_GuildRewardArray[i], "Img_ItemIcon_2/Txt_ItemNum");
                Img_RewardGrade.gameObject.SetActive(false);

                // Same rank text rule as the personal list: equal bounds show one number,
                // otherwise "min-max".
                if (list[i].rankMin == list[i].rankMax)
                {
                    Txt_RankNum.text = list[i].rankMin.ToString();
                }
                else 
                {
                    Txt_RankNum.text = string.Format("{0}-{1}", list[i].rankMin, list[i].rankMax);
                }

                // Guild rows always show item ids 353 and 354 with the row's guildFund and
                // guildMedal counts. Icon visibility is never changed here, so both icons keep the
                // active state they already have.
                RefIcon.SetSprite(Img_ItemIcon_1, RefUniformItem.GetRefdata(353).Icon);
                Txt_ItemNum_1.text = list[i].guildFund.ToString();
                RefIcon.SetSprite(Img_ItemIcon_2, RefUniformItem.GetRefdata(354).Icon);
                Txt_ItemNum_2.text = list[i].guildMedal.ToString();
            }
            else
            {
                Go_GuildRewardArray[i].SetActive(false);
            }
        }
    }

}

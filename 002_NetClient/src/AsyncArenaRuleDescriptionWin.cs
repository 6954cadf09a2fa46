/*
 * Displays rule text lines and reward tables for one of three modes, chosen by the window biz's
 * type: async battle, duelist, or a fallback branch for every other type. OnInitGUI caches the
 * layout nodes and wraps ten reward rows each for the rank list and the season list. AddSubscribe
 * then takes the biz and runs InitInfo, which relies on those wrappers already existing. InitInfo
 * positions the layout, toggles sections and fills rewards from config tables. It then hands a
 * rule count and key prefix to LoadRulePreset, which reuses rule rows kept in RuleList across
 * calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class AsyncArenaRuleDescriptionWin : UIBaseWindow, IEscapeClickHandler
{
    private GameObject Go_RuleList; 
    private GameObject Go_RulePrefab;   
    /// <summary>
    /// Fixed at ten entries to match the Go_Reward1 to Go_Reward10 children; InitInfo loops over
    /// this length, so every table it reads needs rows for ids 1 to 10.
    /// </summary>
    private RewardItem[] ItemList = new RewardItem[10];
    /// <summary>
    /// Pool of instantiated rule rows. It grows in LoadRulePreset but is never shrunk, and surplus
    /// rows are only hidden.
    /// </summary>
    private List<GameObject> RuleList = new List<GameObject>();

    private Transform Go_RewardList;
    private GameObject Go_DailyReward;
    private GameObject Go_SeasonReward;
    private GameObject Go_SeasonRewardList;
    private GameObject Go_Layout;
    private AsyncArenaRuleDescriptionBiz biz;
    private RewardItem[] SeasonItemList = new RewardItem[10];

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Go_RuleList = transform.Find("Go_RuleDescription/Go_ScrollRect/Go_Layout/Go_RuleList").gameObject;
        Go_RewardList = transform.Find("Go_RuleDescription/Go_ScrollRect/Go_Layout/Go_RewardList");
        // Child names are 1-based, so i = 0 finds Go_Reward1 and i = 9 finds Go_Reward10.
        for (int i = 0; i < 10; i++)
        {
            var _reward = new RewardItem(Go_RewardList.Find(string.Format("Go_Reward{0}", i + 1)).gameObject);
            ItemList[i] = _reward;
        }
        Go_DailyReward = transform.Find("Go_RuleDescription/Go_ScrollRect/Go_Layout/Go_DailyReward").gameObject;
        Go_SeasonReward = transform.Find("Go_RuleDescription/Go_ScrollRect/Go_Layout/Go_SeasonReward").gameObject;
        Go_SeasonRewardList = transform.Find("Go_RuleDescription/Go_ScrollRect/Go_Layout/Go_SeasonRewardList").gameObject;
        for (int i = 0; i < 10; i++)
        {
            var _reward = new RewardItem(Go_SeasonRewardList.transform.Find(string.Format("Go_Reward{0}", i + 1)).gameObject);
            SeasonItemList[i] = _reward;
        }
        Go_Layout = transform.Find("Go_RuleDescription/Go_ScrollRect/Go_Layout").gameObject;
    }
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
            return true;
        }
        return false;
    }
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // biz must be set here before InitInfo reads biz.type.
        biz = windowBiz as AsyncArenaRuleDescriptionBiz;
        InitInfo();
    }
    private void InitInfo()
    {
        int ruleCount = 0;
        string Prefix =null;
        if (biz.type == EDungeonType.AsyncBattle)
        {
            // The async battle and fallback layouts sit at y = -610; the duelist layout moves to
            // -1100 to make room for the extra season section.
            Go_Layout.transform.localPosition = new Vector3(Go_Layout.transform.localPosition.x, -610, Go_Layout.transform.localPosition.z);
            Go_RewardList.gameObject.SetActive(true);
            Go_DailyReward.SetActive(true);
            ruleCount = RefGeneral.GetIntValue("AsyPvpRuleNum", 0);
            Prefix = "$ArenaRule_";
            for (int i = 0; i < ItemList.Length; i++)
            {
                // Rank bonus rows are fetched by id i + 1, so ids 1 to 10 map to the ten reward
                // rows.
                RefAsyncArenaRankBonus RankBonus = RefAsyncArenaRankBonus.GetRefData(i + 1);
                string RankStr = string.Empty;
                // Only the first five rows get a rank label; rows six to ten keep an empty string.
                // A bonus with top 3 and bottom 3 shows "3", while top 4 and bottom 10 shows "4 -
                // 10".
                if (i < 5)
                {
                    RankStr = RankBonus.RankTop == RankBonus.RankBotton ? RankBonus.RankTop.ToString() : string.Format("{0} - {1}", RankBonus.RankTop, RankBonus.RankBotton);
                }
                ItemList[i].InitInfo(RankStr, RankBonus.BonusItemId, RankBonus.BonusItemNum, RankBonus.Icon);
            }
            Go_SeasonReward.SetActive(false);
            Go_SeasonRewardList.SetActive(false);
        }
        else if (biz.type == EDungeonType.Duelist)
        {
            Go_Layout.transform.localPosition = new Vector3(Go_Layout.transform.localPosition.x, -1100, Go_Layout.transform.localPosition.z);
            Go_RewardList.gameObject.SetActive(true);
            Go_DailyReward.SetActive(true);
            ruleCount = RefGeneral.GetIntValue("DuelistNum", 0);
            Prefix = "$DuelistRule_";
            List<RefDuelistTitle> ScoreRanks = new List<RefDuelistTitle>();
            // Collects every duelist title row in iteration order. The loop below indexes
            // ScoreRanks[0] to [9], so the table must hold at least ten rows.
            RefDuelistTitle.Foreach(_r =>
            {
                ScoreRanks.Add(_r);
                return false;
            });    
            for (int i = 0; i < ItemList.Length; i++)
            {
                string RankStr = string.Empty;
                // Daily duelist rows carry no rank text, only the title icon and the coin amount.
                ItemList[i].InitInfoDuelist(RankStr, ScoreRanks[i].DailyRewardCoin, ScoreRanks[i].TitleIcon);
                string RankStr2 = string.Empty;
                RefDuelistSeasonReward SeasonReward = RefDuelistSeasonReward.GetRefdata(i + 1);
                // Season rows use ids 1 to 10 and show a single rank when highest equals lowest,
                // otherwise a "highest - lowest" range.
                RankStr2 = SeasonReward.RankHighest == SeasonReward.RankLowest ? SeasonReward.RankHighest.ToString() : string.Format("{0} - {1}", SeasonReward.RankHighest, SeasonReward.RankLowest);
                // A null icon makes RewardItem hide the grade image for season rows.
                SeasonItemList[i].InitInfo(RankStr2, SeasonReward.RewardIds, SeasonReward.RewardNums, null);
            }
            Go_SeasonReward.SetActive(true);
            Go_SeasonRewardList.SetActive(true);
        }
        else
        {
            // The fallback mode hides the daily rank list and shows only season rewards and rules.
            Go_Layout.transform.localPosition = new Vector3(Go_Layout.transform.localPosition.x, -610, Go_Layout.transform.localPosition.z);
            Go_RewardList.gameObject.SetActive(false);
            Go_DailyReward.SetActive(false);
            ruleCount = RefGeneral.GetIntValue("ugcRuleNum", 0);
            // The rule keys become this prefix plus i + 1, e.g. "UgcCupRule_01" for the first row.
            Prefix = "UgcCupRule_0";
            for (int i = 0; i < ItemList.Length; i++)
            {
                string RankStr = string.Empty;
                RefUgcSeasonReward SeasonReward = RefUgcSeasonReward.GetRefdata(i + 1);
                RankStr = SeasonReward.RankHighest == SeasonReward.RankLowest ? SeasonReward.RankHighest.ToString() : string.Format("{0} - {1}", SeasonReward.RankHighest, SeasonReward.RankLowest);
                SeasonItemList[i].InitInfo(RankStr, SeasonReward.RewardIds, SeasonReward.RewardNums, null);
            }
            Go_SeasonReward.SetActive(true);
            Go_SeasonRewardList.SetActive(true);
        }
        // ruleCount comes from a config count, so the number of rule lines shown is driven by data and
        // defaults to 0 when the key is absent.
        LoadRulePreset(ruleCount, Prefix);
    }
    /// <summary>
    /// 加载规则展示
    /// </summary>
    private void LoadRulePreset(int _rule, string _keyprefix)
    {
        // The row prefab is loaded on first use and cached in the field for later calls.
        if (Go_RulePrefab == null)
            Go_RulePrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_Rule", false, true);
        if (_rule > RuleList.Count)
        {
            // Only the shortfall is instantiated, e.g. 5 rules with 3 pooled rows creates 2 new
            // rows.
            int missingRowCount = _rule - RuleList.Count;
            for (int i = 0; i < missingRowCount; i++)
            {
                GameObject go = UnityEngine.Object.Instantiate(Go_RulePrefab);
                // SetParent keeps the world position by default, so z is reset to 0 and the scale
                // to one afterwards to place the row flat at unit size in the list.
                go.transform.SetParent(Go_RuleList.transform);
                go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, 0f);
                go.transform.localScale = Vector3.one;
                RuleList.Add(go);
            }
        }
        for (int i = 0; i < RuleList.Count; ++i)
        {
            if (i < _rule)
            {
                RuleList[i].gameObject.SetActive(true);
                // Each visible row looks up its localized text by prefix plus 1-based index, e.g.
                // "$ArenaRule_1".
                RuleList[i].transform.Find("Txt_Rule").GetComponent<Text>().text = GameMessage.GetLang(string.Format("{0}{1}", _keyprefix, i + 1));
            }
            else
            {
                // Rows beyond the requested count are hidden rather than destroyed, so a later
                // call with more rules can reuse them.
                RuleList[i].gameObject.SetActive(false);
            }
        }
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }
}

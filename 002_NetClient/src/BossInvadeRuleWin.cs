/*
 * Shows the rules of the boss-invade mode: up to ten text rule lines and up to ten rank reward
 * rows, each row holding up to three item slots. OnInitGUI builds fixed pools of helper objects
 * and binds each one to a child found by an indexed path. AddSubscribe takes the window's biz
 * object and fills the pools from reference data. Rows without data are hidden rather than
 * destroyed, so the same pools are refilled on each call of InitWindowInfo. OnAfterOpen and
 * OnPreClose add and remove the close-button listener.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BossInvadeRuleWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>
    /// Wraps one rule Text whose own GameObject is the one shown or hidden; BindController must run
    /// before SetActive or SetContent.
    /// </summary>
    public class WordRuleLine
    {
        private GameObject parent;
        private Text txtContent;

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            txtContent = parent.GetComponent<Text>();
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        public void SetContent(string _content)
        {
            txtContent.text = _content;
        }
    }

    /// <summary>
    /// Wraps one rank row: a rank label plus RewardMaxCount item slots, each with an icon and a
    /// count text.
    /// </summary>
    public class RewardLine
    {
        private const int RewardMaxCount = 3;

        private GameObject parent;
        private Text txtRank;
        private GameObject[] rewardGoSet;
        private Image[] rewardIconSet;
        private Text[] rewardCountSet;
        public void BindController(GameObject _parent)
        {
            parent = _parent;
            txtRank = parent.GetChildControl<Text>("Go_Rank/Txt_RankNum");
            rewardGoSet = new GameObject[RewardMaxCount];

            for (int i = 0; i < RewardMaxCount; i++)
            {
                // Slot names are 1-based (Go_Item_1 to Go_Item_3) while the arrays are 0-based;
                // the icon and count lookups below need these slot objects, so this loop must run
                // first.
                rewardGoSet[i] = parent.transform.Find(string.Format("Go_Item_{0}/", i + 1)).gameObject;
            }
            rewardIconSet = new Image[RewardMaxCount];
            for (int i = 0; i < RewardMaxCount; i++)
            {
                rewardIconSet[i] = rewardGoSet[i].GetChildControl<Image>("Img_ItemIcon_1");
            }
            rewardCountSet = new Text[RewardMaxCount];
            for (int i = 0; i < RewardMaxCount; i++)
            {
                rewardCountSet[i] = rewardGoSet[i].GetChildControl<Text>("Txt_ItemNum");
            }
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        /// <summary>
        /// Example: SetRank(4, 4) shows "4", and SetRank(4, 10) shows "4~10".
        /// </summary>
        public void SetRank(int _min, int _max)
        {
            if (_min == _max)
                txtRank.text = _min.ToString();
            else
                txtRank.text = string.Format("{0}~{1}", _min, _max);
        }

        public void SetReward(List<int> _idList, List<int> _countList)
        {
            RefUniformItem refUni = null;
            // Only as many slots as the shorter list are filled, capped at three by the loop; with
            // 2 ids and 3 counts, two slots show and the third is hidden, and entries past the
            // third are ignored.
            var count = Mathf.Min(_idList.Count, _countList.Count);
            for (int i = 0; i < RewardMaxCount; i++)
            {
                if (i < count)
                {
                    rewardGoSet[i].SetActive(true);
                    // The item id selects the item reference row whose Icon is drawn in this slot.
                    refUni = RefUniformItem.GetRefdata(_idList[i]);
                    RefIcon.SetSprite(rewardIconSet[i], refUni.Icon);
                    rewardCountSet[i].text = _countList[i].ToString();
                }
                else
                {
                    rewardGoSet[i].SetActive(false);
                }
            }
        }
    }

    private WordRuleLine[] wordRuleLineSet;
    private RewardLine[] rewardLineSet;

    private Button btnClose;

    private BossInvadeRuleBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        // Ten rule lines bound to Txt_Rule0 to Txt_Rule9; unlike the reward slots, these names are
        // 0-based.
        wordRuleLineSet = new WordRuleLine[10];
        for (int i = 0; i < wordRuleLineSet.Length; i++)
        {
            wordRuleLineSet[i] = new WordRuleLine();
            wordRuleLineSet[i].BindController(transform.Find(string.Format("Go_RuleDescription/Go_RuleContent/Go_Layout/Go_RuleWord/Txt_Rule{0}", i)).gameObject);
        }

        // Ten reward rows bound to Go_Reward0 to Go_Reward9.
        rewardLineSet = new RewardLine[10];
        for (int i = 0; i < rewardLineSet.Length; i++)
        {
            rewardLineSet[i] = new RewardLine();
            rewardLineSet[i].BindController(transform.Find(string.Format("Go_RuleDescription/Go_RuleContent/Go_Layout/Go_RewardList/Go_Reward{0}", i)).gameObject);
        }

        btnClose = gameObject.GetChildControl<Button>("Go_RuleDescription/Btn_Close");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as BossInvadeRuleBiz;

        // InitWindowInfo reads biz, so it has to follow the cast above.
        InitWindowInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // The listener added here is removed in OnPreClose, so repeated opens don't stack click
        // handlers.
        btnClose.onClick.AddListener(BtnClose_OnClick);
    }

    protected override void OnPreClose()
    {
        btnClose.onClick.RemoveAllListeners();
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    private void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
    }

    private void InitWindowInfo()
    {
        DisplayWordRule();
        DisplayReward();
    }

    private void DisplayWordRule()
    {
        // Rule keys come from the RefRule row for biz.ruleId and are localized with
        // GameMessage.GetLang; keys beyond the tenth have no line and are not shown.
        var refData = RefRule.GetRefData(biz.ruleId);
        List<string> ruleList = refData.RuleKey;
        for (int i = 0; i < wordRuleLineSet.Length; i++)
        {
            if (i < ruleList.Count)
            {
                wordRuleLineSet[i].SetActive(true);
                wordRuleLineSet[i].SetContent(GameMessage.GetLang(ruleList[i]));
            }
            else
            {
                wordRuleLineSet[i].SetActive(false);
            }
        }
    }

    private void DisplayReward()
    {
        // Each id selects a RefbossRankReward row giving a rank range and parallel lists of item
        // ids and counts; ids beyond the tenth are not shown.
        List<int> idList = biz.GetAllBossRankRewardId();
        for (int i = 0; i < rewardLineSet.Length; i++)
        {
            if (i < idList.Count)
            {
                rewardLineSet[i].SetActive(true);

                var rewardData = RefbossRankReward.GetRefData(idList[i]);
                rewardLineSet[i].SetRank(rewardData.rankMin, rewardData.rankMax);
                rewardLineSet[i].SetReward(rewardData.rankReward, rewardData.rankRewardNum);
            }
            else
            {
                rewardLineSet[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Closes only while the window is Opened and returns true to mark the key as handled; in any
    /// other state it returns false.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            BtnClose_OnClick();
            return true;
        }
        return false;
    }
}

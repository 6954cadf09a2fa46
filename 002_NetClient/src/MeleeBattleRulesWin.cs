/*
 * Rules and season rewards window. OnInitGUI binds nine reward rows to fixed child paths.
 * AddSubscribe fills four rule lines from localized text, and fills each reward row from the bonus
 * table entry whose id equals its 1-based position. Rule lines come from a pool of prefab
 * instances that only grows.
 */
using System.Collections.Generic;



using UnityEngine;

using UnityEngine.Events;
using UnityEngine.UI;

    /// <summary>
    /// Win_MeleeBattleRules_乱斗规则界面
    /// </summary>
    public class MeleeBattleRulesWin : UIBaseWindow, IEscapeClickHandler
    {
        #region 界面组件
        /// <summary> ListRule列表集合对象 </summary>
        GameObject Go_RuleList;
        GameObject Go_RulePrefab;
        /// <summary>
        /// Pooled rule line instances are kept across opens and hidden when not needed.
        /// </summary>
        List<GameObject> RuleList = new List<GameObject>();
        /// <summary> 奖励物品控件集合 </summary>
        MeleeBattleRewardItem[] ItemList = new MeleeBattleRewardItem[9];


        #endregion


        #region 系统函数
        protected override void OnInitGUI()
        {
            base.OnInitGUI();
            Go_RuleList = transform.Find("Go_MeleebattleRules/Go_ScrollRect/Go_Layout/Go_RuleList").gameObject;
            for (int i = 0; i < ItemList.Length; i++)
            {
                MeleeBattleRewardItem item = new MeleeBattleRewardItem(transform.Find(string.Format("Go_MeleebattleRules/Go_ScrollRect/Go_Layout/Go_SeasonRewardList/Go_Reward{0}",i + 1)).gameObject);

                ItemList[i] = item;
            }
        }
        protected override void AddSubscribe()
        {
            base.AddSubscribe();
            LoadRulePreset(4, "MeleeBattleRules_0");
            for (int i = 0; i < ItemList.Length; i++)
            {
                var data = RefFreePvPRankBonus.GetRefData(i + 1);
                string txt = string.Empty;
                // A single-rank bracket shows one number, so top 3 and bottom 3 give "3".
                // Otherwise the row shows a range such as "4 - 10".
                if (data.RankTop == data.RankBotton)
                {
                    txt = data.RankTop.ToString();
                }
                else
                {
                    txt = string.Format("{0} - {1}", data.RankTop, data.RankBotton);
                }
                ItemList[i].InitInfo(txt, data.BonusItemId, data.BonusItemNum, data.Icon);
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

        #endregion

        #region 功能函数
        /// <summary>
        /// 加载滚动列表预设
        /// </summary>
        private void LoadRulePreset(int _rule, string _keyprefix)
        {
            GameObject go;

            // The prefab is loaded on the first call and reused afterwards.
            if (Go_RulePrefab == null)
            {
                Go_RulePrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_Rule", false, true);
            }

            // Only the shortfall is created: 4 lines needed with 1 pooled makes 3 new ones.
            // Surplus lines are hidden further down instead of destroyed.
            if (_rule > RuleList.Count)
            {
                int count = _rule - RuleList.Count;
                for (int i = 0; i < count; i++)
                {
                    go = GameObject.Instantiate(Go_RulePrefab);
                    go.transform.SetParent(Go_RuleList.transform);
                    // SetParent keeps the world position by default, so local z and scale are
                    // reset afterwards to sit flat in the list at normal size.
                    go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, 0);
                    go.transform.localScale = Vector3.one;
                    RuleList.Add(go);
                }
            }

            for (int i = 0; i < RuleList.Count; i++)
            {
                if (i < _rule)
                {
                    RuleList[i].gameObject.SetActive(true);
                    // Each line's text key is built from the prefix and the 1-based line number.
                    var str = GameMessage.GetLang(StringUtil.StringBuild(_keyprefix, (i + 1)));
                    // The fourth line gets an hour formatted into it. The hour is 3 plus the
                    // server time zone, wrapped into 0 to 23 with a matching label key.
                    if (i == 3)
                    {
                        int TimeInt = 3 + TimeUtil.serverTimeZone;
                        string TimeValue = "Win_MeleeBattlePage_07";
                        // Zone -5 gives -2, shown as 22 with Win_MeleeBattlePage_13. Zone +22
                        // gives 25, shown as 1 with Win_MeleeBattlePage_08. Zone +8 gives 11 with
                        // Win_MeleeBattlePage_07.
                        if (TimeInt < 0)
                        {
                            TimeInt += 24;
                            TimeValue = "Win_MeleeBattlePage_13";
                        }
                        else if (TimeInt >= 24)
                        {
                            TimeInt -= 24;
                            TimeValue = "Win_MeleeBattlePage_08";
                        }
                        str = string.Format(str, GameMessage.GetLang(TimeValue), TimeInt);

                    }
                    RuleList[i].transform.Find("Txt_Rule").GetComponent<Text>().text = str;
                }
                else
                {
                    RuleList[i].gameObject.SetActive(false);
                }
            }
        }
        #endregion

        #region Event
        public bool OnEscapeClick()
        {
            if (this.windowState == WindowState.Opened)
            {
                // Closes using the class name as the window name.
                UIWindowController.Instance.CloseWindow(GetType().Name, true);
                return true;
            }
            return false;
        }
        #endregion
    }
